/*
 * Holds the shared state of one start-level dialog: the dialog, its root frame, city and level
 * indices, callbacks, and booster, video and collectible flags. The initializers and the dialog
 * read and write these fields. LevelIdentity builds a new identity on every read from City,
 * LevelIndex, SubLevelIndex and NormalLevelTier.
 */
using System;
using Lime;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;

namespace Match.ScreensAndDialogs.StartLevelDialog;

public class StartLevelDialogData
{
	public Dialog Dialog;

	public Frame Root;

	/// <summary>
	/// The dialog's Close disposes this and sets it to null.
	/// </summary>
	internal LockingFrame Locker;

	public City City;

	public LevelInfo Info;

	/// <summary>
	/// Set to -1 for So levels; SoLevelIndex identifies those instead.
	/// </summary>
	public int LevelIndex;

	public bool Replay;

	public int CornerstoneNum;

	public Action OnPlay;

	public Action OnReopen;

	public bool Closed;

	public bool So;

	public bool EocTournamentLevel;

	public Action OnCancel;

	public Action OnGoldChanged;

	/// <summary>
	/// When null, the debug menu shows no tier items.
	/// </summary>
	public Action<int> SetTierCheatHandler;

	/// <summary>
	/// Arguments are tracking name, item count and price, in that order.
	/// </summary>
	public Action<string, int, int> SendDataTrackingBoosterPurchaseEvent;

	public bool ClearTilesGoal;

	public int DeliverStoneGoal;

	public PreLevelBoostersTracker PreLevelBoostersTracker;

	public int NormalLevelTier;

	public Task RewardedVideoTask;

	public Action OnCompleteRewardedVideo;

	public Action OnCompleteRewardedVideoExtraMoves;

	public Action<BoosterType> OnCompleteRewardedVideoBooster;

	/// <summary>
	/// A negative value means the main level rather than a branch level, as the tier cheat checks.
	/// </summary>
	public int SubLevelIndex;

	/// <summary>
	/// Zero-based: the So initializer displays it plus one.
	/// </summary>
	public int SoLevelIndex;

	public bool CanPlayVideo;

	public HighscoresPanel HighscoresPanel;

	public BoosterType? BoosterToPresent;

	public PowerUpType? PowerUpToPresent;

	public bool CloseOnPlay;

	public bool SurpriseReward;

	public bool SurpriseRewardAnimationRunning;

	public bool IsCollectiblePresent;

	public bool BoosterHighlightWasJustShown;

	public bool IsSecretLevel;

	public bool BackpackEnabled;

	public char? DailyEventSymbol;

	public string CollectibleIconTexturePath;

	public int KeyTier;

	public Tuple<string, string> CollectibleIconInfo;

	public Dialog TutorialDialog;

	public bool InitializeSODialog;

	public ExtraLevelDesc ExtraLevelDescription;

	public SecondaryLevel SecondaryLevelData;

	public LevelsGroup Levels;

	public DailyEvent DailyEvent;

	public bool RewardedVideoShown;

	public bool RewardedVideoExtraMovesShown;

	public BoosterType? RewardedVideoBooster;

	public EventIconsPanel EventIconList;

	/// <summary>
	/// For So levels this is the main level number with "a", such as "12a".
	/// </summary>
	public string LevelTitle;

	/// <summary>
	/// The reef branch comes from the event manager only for reef cities and is None otherwise.
	/// SoIndex is -1 unless So is true.
	/// </summary>
	public ExtendedLevelIdentity LevelIdentity => new ExtendedLevelIdentity
	{
		LevelIdentity = new LevelIdentity(City, LevelIndex, SubLevelIndex),
		ReefBranch = (City.IsReef() ? The.EventManager.ActualBingo.Gift.CurrentReefBranch : ReefCityMap.ReefBranch.None),
		ReskinnableCityId = City.GetReskinnableCityId(),
		Tier = NormalLevelTier,
		SoIndex = (So ? SoLevelIndex : (-1))
	};
}

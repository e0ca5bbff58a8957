/*
 * Helps the player find resources they lack and runs this city's resource port. Candidate places
 * are gathered on each request from two sources: secondary levels in the city config, and getter
 * delegates registered in `extraResourceLocations`. Each candidate is scored by how much it would
 * reduce the shortfall. The best one drives a tutorial that flies the camera to it and points at
 * it. The port part builds the port after purchase, sets the tanker animation, and routes the send
 * button to an alert, skip-boat or cargo dialog, all sharing `map`, `cityData`, `goals` and
 * `childDialog`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BFG.Consumables;
using BFG.Diagnostics;
using BFG.Inbox;
using BFG.Interface;
using BFG.Localization;
using CoolWorkflow;
using Lime;
using Match.Kontagent;
using Match.SaveSystem;
using Match.Tournament;
using Match.Tutorial;
using Sam;
using Action = System.Action;
using Exception = Lime.Exception;
using HallOfFame = BFG.Social.HallOfFame;
using BFG;
using Match.FlowElements;
using Match.Purchases.Factories;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Assigned only by `InitResourcesPort` when the map has a visible "ResourcesPort" node.
		/// `CreateResourcesPortBuilding` and the port click handlers dereference it, so they must
		/// run after that assignment.
		/// </summary>
		Lime.Widget portRoot;
		bool chestIcoShown;
		bool marathonRewardClaiming;
		static bool connectToDownloadAssetsMsgShown;
		public BuyLives.KontagentHandler KontagentEvent;
		public static System.Action<Resources> ShowResourcesHintEvent;
		public const float FlyingSpeedDampTime = .3f;

		private Lime.Widget[] kbUpgradeWidgetsCache;
		private bool infinityScroll;
		private static float? forcedScale;
		private float actualViewScale;
		Lime.Task CurrentTask;

		protected static long pendingBallonMapScore;
		protected bool balloonRaceAnimationSequence;

		protected City city;
		Map.CityEvents cityEvents;
		protected InGameMenuControl inGameMenuControl;
		protected ExclusiveButtonData exclusiveButtonData;

		protected LevelsGroup levels;
		protected Lime.Widget map;
		Lime.Widget plane;
		protected Lime.Vector2 viewSpeed;
		protected Lime.Vector2 viewPos;
		Lime.Vector2 viewTarget;
		Lime.Vector2 viewMins, viewMaxs;
		bool reachedTarget;
		internal bool flyingToViewTarget;

		internal float prevlength;
		internal float flyingSpeedDampTime;

		public float targetViewScale;
		protected bool isScalingSlow;
		protected bool dragging;
		protected internal bool lockDragging;
		Lime.Vector2 initialDragPoint;
		Lime.Vector2 dragPoint;
		Lime.Vector2[] dragHistory;
		float[] dragTimeHistory;
		bool zooming;
		float zoomDistance;

		protected int progressAdvancedBranch;

		int unlockedNewCard;
		protected int cheatShowCutscene;

		protected CityConfig cityConfig;

		bool hideGroupBulletsHidden;

		internal Lime.Widget camera;

		protected Lime.Widget coinFlyEffect;
		protected Lime.Widget coinFlyEffectSource;
		protected bool playedCoinCollectedAnim;

		Lime.ITexture borderTexture;

		public Lime.Widget flyingResourcesContainer;
		public Lime.Widget flyingTechProto;
		public Lime.Widget flyingSciProto;
		public Lime.Widget flyingArtProto;
		public Lime.Widget flyingGemProto;
		public Lime.Widget flyingGoldProto;
		public Lime.Widget flyingGoldScaledProto;
		public Lime.Widget flyingTournamentScoreProto;

		Lime.Widget lifeAddTimer;
		Lime.Widget lifePlusSign;

		PositionalSound[] positionalSounds;

		protected Lime.Widget genericGoldContainer;

		Dictionary<Lime.Button, bool> buttonsLockedByDrag;
		bool haveDailyEvent;
		Goal dailyEventGoal, currentLevelGoal;
		int numCollectGoals;

		Lime.Widget additionalDailyEventLabel;
		bool planeFlying;

		ScoreUpdater scoreArt;
		ScoreUpdater scoreTech;
		ScoreUpdater scoreScience;
		ScoreUpdater scoreGems;
		protected ScoreUpdater scoreGold;

		public Dialog childDialog;

		private bool isLotteryCheatOn;

		Action MakeResourceExchangeBuilt;

		protected bool loaded;
		bool invalid;

		bool passportIcoHighlighted = false;

		internal bool closing;

		HighlightWidget highlight;
		HighlightSettings? highlightSettings;
		float highlightTimer;

		Grid gridUnlocked, gridLocked;
		float gridTransitionFraction;
		Lime.ITexture gridTransitionFromTex;
		string gridTransitionFromMask;
		Goal logInGoal;
		bool uiSqeezed;

		protected bool connectCTATaskCreated;

		bool usingMapProgressInsteadOfCityBlocks;
		bool fromMapOrMainMenu;

		internal bool bulletsLockedByHavanaIcePiecesCollectible;

		protected internal Func<int, Lime.Node, bool> CustomBuiltKeyBuildingSetup;
		protected internal Func<int, bool> CustomKeyBuildingClick;
		protected internal Func<int, bool> OnAfterKeyBuildingContructed;

		protected BeforeGoldRewardDelegate OnBeforeGoldReward;
		protected Action OnAfterGoldReward;

		bool forceRefresh;

		Lime.Widget unlockCountdownGroup;
		Lime.Widget unlockCountdownFlash;
		Lime.Widget unlockCountdownString;
		Lime.Widget unlockCountdownAddTimeBtn;
		Lime.Widget passportStampAnimRoot;

		bool unlockedPermanently;
		bool displayingUnlockCountdown, flashingUnlockCountdown;
		bool unlockCountdownHasValue;
		bool vacationOverMessagePending;
		TimeSpan addedTimeFromPromoUnlock;

		protected Action AfterLoad;
		protected MapGoals goals;
		bool disableBackButtonHandling;
		bool claimKbStampGoalExists;
		bool isDummy;
		protected Lime.Widget rewardBullet;
		bool rewardCalendarIcoVisible;
		bool rewardCalendarTimeVisible;
		Lime.Widget rewardCalendarGroup;
		bool connectToDownloadAssetsMsgPending;

		private GameProgress currentProgress;
		private bool buildKbGoalWasClicked;
		protected GlobalMap.PlacementAfterEnter placementForNextGlobeEnter;

		private static bool shopButtonHighlight = false;
		private static bool enableShopButtonHighlightNextTime = false;

		private static bool dontShowKeyBuildingTutorials = false;

		private const int dragHistorySize = 3;
		protected const float HudSize = 64;

		public static bool EnteredWithACheat;
		public static bool? CheckInboxLimit;
		public const int AdvNone = -2;
		public const int AdvTrunk = -1;

		Lime.Sound playingVO;
		bool infiniteLivesIco;
		bool everestCompletedMsgShown;
		int kbBuildAnims;
		Lime.Widget allChars;
		TravelJar.Badge travelJarBadge;
		BuildingRush.Badge buildingRushBadge;
		BalloonRaceBadge balloonRaceBadge;
		protected bool doNotLockBulletsOnDragWorkaroundForSydneyArrival;
		public HashSet<Lime.Widget> CulledWidgets;
		ChestKind currentIconChest;
		long rewardCalendarTimeLeft;
		Goal rewardCalendarGoal;
		Lime.Widget rewardCalendarGoalTimer;
		Lime.Widget rewardCalendarGoalChestsIcon;
		Lime.Widget rewardCalendarGoalReward;
		bool rewardCalendarGoalShiny;
		protected bool leaveMusicOnClose;
		bool dontSaveOnClose;
		Lime.Task helpStuckFriendsTask;
		bool wasCoinsVisible;
		bool wasGemsVisible;
		bool wasTechVisible;
		bool wasSciVisible;
		bool wasArtVisible;
		Goal shopVideoGoal;
		Goal wheelVideoGoal;
		static CityUnlockRange? OutbackChallengeCheatRange;
		Goal buildingRushGoal;
		int lastHighlightedMarathonTarget;
		Action OnRefreshPassportGoals;

		public const int CasinoUnlockLevel = 71;
		public const int CasinoUnlockSubLevel = 2;

		protected bool resDropping;
		bool forceFlyPlane;
		Lime.Task planeTask;
		Lime.Widget animationSeqience;
		bool animationSequenceSuspended;
		protected bool handlingRunningWorker;
		Lime.Widget storeGroup;
		Lime.Vector2 longTapPosition;
		float longTapTimer;
		CoolWorkflow.Task makingTopLayerForSomeTimeTask;
		bool isLVSlotMachineShown;
		Goal marathonGoal;
		Lime.Widget passportGroup;
		Lime.Widget passportIcoGroup;
		Lime.Widget passportStateGroup;
		Lime.Widget passportBtn;
		Lime.Widget passportRewardGroup;
		Lime.Widget passportHighlightGroup;
		Map.MsgGroupStatus msgGroupStatus;
		Lime.Widget msgGroup;
		Lime.Task higlightTask;
		Lime.Widget gummyTournamentGroup;
		bool ccsPrevIsPortrait;
		bool ccsForceHide;
		bool ccsRefresh;

		/// <summary>
		/// Forwards only the first positive resource, checked in the order gold, tech, science,
		/// art, green gem. For example, Gold 0, Tech 5, Art 3 shows "+5" with the tech icon. If
		/// nothing is positive, the bubble is left untouched.
		/// </summary>
		protected static void SetupCollectibleBubbleRewardGroup(Lime.Widget characterRoot, Resources r, int level)
		{
			if (r.Gold > 0) {
				SetupCollectibleBubbleRewardGroup(characterRoot, r.Gold, ResourceBuildingType.None, level);
				return;
			}
			if (r.Tech > 0) {
				SetupCollectibleBubbleRewardGroup(characterRoot, r.Tech, ResourceBuildingType.Industrial, level);
				return;
			}
			if (r.Science > 0) {
				SetupCollectibleBubbleRewardGroup(characterRoot, r.Science, ResourceBuildingType.Science, level);
				return;
			}
			if (r.Art > 0) {
				SetupCollectibleBubbleRewardGroup(characterRoot, r.Art, ResourceBuildingType.Art, level);
				return;
			}
			if (r.GreenGem > 0) {
				SetupCollectibleBubbleRewardGroup(characterRoot, r.GreenGem, ResourceBuildingType.GreenGemFactory, level);
			}
		}

		protected static void SetupCollectibleBubbleRewardGroup(Lime.Widget characterRoot, int amount, ResourceBuildingType resType, int level)
		{
			// A missing reward group is skipped, but the tip below is still processed.
			var rg = characterRoot.TryFind<Lime.Widget>("BubbleStoryReward");
			if (rg != null) {
				string rs;
				// Maps the resource type to inline icon markup for the rich text. Any type other
				// than these five throws, so callers must pass one of them.
				switch (resType) {
					case ResourceBuildingType.Industrial:		rs = " <IconTech> </IconTech>"; break;
					case ResourceBuildingType.Science:			rs = " <IconSci> </IconSci>"; break;
					case ResourceBuildingType.Art:				rs = " <IconArt> </IconArt>"; break;
					case ResourceBuildingType.GreenGemFactory:	rs = " <IconGreenGem> </IconGreenGem>"; break;
					case ResourceBuildingType.None:				rs = " <IconCoins> </IconCoins>"; break;
					default:									throw new Lime.Exception("Invalid resource type");
				}
				// The localized amount goes before the icon, so 5 tech becomes "+5" followed by
				// the tech icon tag.
				rs = "+" + amount.Localize() + rs;
				rg["Reward"].Text = rs;
			}
			var tip = characterRoot.TryFind<Lime.SimpleText>("Tip");
			// The tip is rewritten only while it still holds the literal default text, so a
			// repeated call leaves it alone. With level 30 the range shown is 31 to 40.
			if (tip != null && tip.Text == "Collect rewards in levels 31-40 to earn this reward!") {
				tip.Text = "[6868]Collect rewards in levels {0}-{1} to earn this reward!".Localize(level + 1, level + 10);
			}
		}

		/// <summary>
		/// Lazily pairs each secondary level with the `cityConfig.ExtraLevels` entry at the same
		/// index. Locations are re-evaluated on every enumeration, so current completion and
		/// visibility state are used.
		/// </summary>
		private IEnumerable<ResourceLocation> GetResourceLocations()
		{
			var branches = city.GetBranches();
			for (int i = 0; i < cityData.SecondaryLevels.Count; i++) {
				var sl = cityData.SecondaryLevels[i];
				// Activated secondary levels have nothing left to offer and are skipped.
				if (sl.Status == SecondaryLevelStatus.Activated) {
					continue;
				}
				ExtraLevelDesc ld = cityConfig.ExtraLevels[i];
				// Config levels are 1-based; this converts to the 0-based index. The widget name
				// below converts back, so Level 12 gives index 11 and widget "SecondGoal_12".
				var level = ld.Level - 1;
				// `break`, not `continue`: once an entry points past the loaded levels, no later
				// config entry is examined.
				if (level >= cityData.Levels.Count) {
					break;
				}
				// Levels with no branch entry use branch 0.
				if (!branches.TryGetValue(level, out var br)) {
					br = 0;
				}
				var r = new ResourceLocation();
				r.Tag = ResourceLocationTag.Citizen;
				r.Resources = ld.GivesResources;
				// The tag is LockedCitizen while the level is not completed, Card once the
				// secondary level is unlocked, and stays Citizen otherwise.
				if (!cityData.IsLevelCompleted(level, br - 1)) {
					r.Tag = ResourceLocationTag.LockedCitizen;
				} else if (sl.Status == SecondaryLevelStatus.Unlocked) {
					r.Tag = ResourceLocationTag.Card;
				}
				var widget = map["SecondGoal_{0}", level + 1];
				r.CameraTarget = TryFindCameraTarget(widget);
				r.LocationRoot = widget;
				// Locations whose widget has no camera target are never offered.
				if (r.CameraTarget != null)
					yield return r;
			}
			// Registered getters are polled in registration order after the secondary levels. Each
			// yields only when it reports itself available.
			foreach (var getter in extraResourceLocations) {
				if (getter(out var x))
					yield return x;
			}
		}

		/// <summary>
		/// Registers a getter that decides availability at query time, not at registration. The
		/// node and scene are looked up again by id, so a widget replaced since registration is
		/// still found.
		/// </summary>
		private void AddExtraResourceLocation(int level, string id, Lime.Widget scene, Resources gives, ResourceLocationTag tag, string uniqueMessage = null)
		{
			extraResourceLocations.Add((out ResourceLocation l) => {
				// The out parameter must be assigned on every return path, hence the default
				// before any check.
				l = default(ResourceLocation);
				var w = map.TryFindNode(id)?.AsWidget;
				// The location widget must exist, be visible and be enabled. The scene only needs
				// to exist and be visible.
				if (w == null || w.Visible != true || !w.Enabled) {
					return false;
				}
				var s = map.TryFindNode(scene.Id)?.AsWidget;
				if (s == null || s.Visible != true) {
					return false;
				}
				// `level` is 1-based here, so level 5 reads `GoalsByLevel` key 4. The location
				// counts only if that level has an enabled "collect" goal with a click handler. A
				// missing level or missing "collect" entry falls through `?? false` to
				// unavailable.
				if (goals.GoalsByLevel.GetValueOrDefault(level - 1)?.GetValueOrDefault("collect")?.Any(g => g.Clicked != null && g.Enabled) ?? false) {
					l = new ResourceLocation {
						Tag = tag,
						Resources = gives,
						CameraTarget = TryFindCameraTarget(w),
						LocationRoot = w
					};
					l.UniqueLocationMessage = uniqueMessage;
					return true;
				}
				return false;
			});
		}

		private void AddOfferOrBoxResourceLocation(int level, string id, Lime.Widget scene, Resources gives, ResourceLocationTag tag)
		{
			AddExtraResourceLocation(level, id, scene, gives, tag);
		}

		protected void AddUniqueCitizenResourceLocation(int level, string id, Lime.Widget scene, Resources gives, string message)
		{
			// A unique citizen's hint is shown verbatim by `TryGetResourceLocationHint`, so the
			// message is required up front.
			if (message is null)
				throw new ArgumentNullException(nameof(message));

			AddExtraResourceLocation(level, id, scene, gives, tag: ResourceLocationTag.UniqueCitizen, uniqueMessage: message);
		}

		protected void AddOfferResourceLocation(int level, string id, Lime.Widget scene, Resources gives)
		{
			AddOfferOrBoxResourceLocation(level, id, scene, gives, ResourceLocationTag.Offer);
		}

		protected void AddBoxResourceLocation(int level, string id, Lime.Widget scene, Resources gives)
		{
			AddOfferOrBoxResourceLocation(level, id, scene, gives, ResourceLocationTag.Box);
		}

		/// <summary>
		/// Availability comes entirely from the caller's delegate, with no visibility or goal
		/// checks. The scene itself serves as the location root.
		/// </summary>
		protected void AddCollectibleResourceLocation(Lime.Widget scene, Resources gives, Func<bool> available, ResourceLocationTag tag = ResourceLocationTag.Collectible)
		{
			extraResourceLocations.Add((out ResourceLocation l) => {
				l = default(ResourceLocation);
				if (!available()) {
					return false;
				}
				l = new ResourceLocation {
					Tag = tag,
					Resources = gives,
					CameraTarget = TryFindCameraTarget(scene),
					LocationRoot = scene
				};
				return true;
			});
		}

		/// <summary>
		/// Convenience overload that drops the location root.
		/// </summary>
		private bool TryGetResourceLocationHint(Resources resources, out string message, out Lime.Widget cameraTarget, out ResourceLocationTag tag)
		{
			return TryGetResourceLocationHint(resources, out message, out cameraTarget, out tag, out var locationRoot);
		}

		/// <summary>
		/// Picks the location that most reduces the shortfall. The baseline is the lack for
		/// `resources` alone, and each candidate is rescored as if its resources were received.
		/// </summary>
		private bool TryGetResourceLocationHint(Resources resources, out string message, out Lime.Widget cameraTarget, out ResourceLocationTag tag, out Lime.Widget locationRoot)
		{
			ResourceLocation? bestScene = null;
			var bestScore = Resources.CalcLackUsingProgress(cityData, resources) * Resources.ImportantResourcesUnit; // lower is better
			foreach (var l in GetResourceLocations()) {
				var score = Resources.CalcLackUsingProgress(cityData, l.Resources, resources) * Resources.ImportantResourcesUnit;
				// A strict comparison: ties keep the earlier location, and a location that does
				// not beat the baseline is never chosen.
				if (score.Total < bestScore.Total) {
					bestScore = score;
					bestScene = l;
				}
			}
			message = null;

			cameraTarget = null;
			// The tag sentinel is not a valid tag. Callers should rely on the return value
			// instead.
			tag = (ResourceLocationTag)(-1);
			locationRoot = null;
			if (bestScene != null) {
				var scene = bestScene.Value;
				cameraTarget = scene.CameraTarget;
				locationRoot = scene.LocationRoot;
				tag = scene.Tag;
				// Turns the tag into a hint. A tag not listed here returns true with a null
				// message.
				switch (scene.Tag) {
					case ResourceLocationTag.UniqueCitizen:
						message = scene.UniqueLocationMessage;
						break;
					case ResourceLocationTag.Box:
						message = "[1274]Open box to get reward!";
						break;
					case ResourceLocationTag.LockedCitizen:
						message = "[5757]Collect some resources";
						break;
					case ResourceLocationTag.Offer:
						message = "[761]Accept the offer";
						break;
					case ResourceLocationTag.Citizen:
					case ResourceLocationTag.Collectible:
						message = "[72]Citizens might need your help! Take care of them, maybe they can help you with resources!";
						break;
					case ResourceLocationTag.Card:
						message = "[71]Look through resource cards from citizens, they offer great resource packs for reasonable coins.";
						break;
					case ResourceLocationTag.CitizenGift:
						message = "[6866]The citizen has a gift for you!";
						break;
				}
				return true;
			}
			// No location helped. A fallback applies only if the remaining lack, here still the
			// baseline, includes green gems. The message is assigned even on the paths that then
			// return false.
			if (bestScore.GreenGem == 0) {
				return false;
			}
			message = "[896]It looks like you could use a Green Gem, use the Green Gem Drill to get more!";
			var hasGGFactory = The.Progress.IsGreenGemFactoryConstructed();
			var hasResExchange = The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange");
			// When both the gem factory and the resource exchange (built or purchased) are
			// available, the store button is the target.
			if (hasGGFactory && hasResExchange) {
				cameraTarget = Root["BtnStore"];
				locationRoot = cameraTarget;
				return true;
			}
			// Otherwise, Tokyo with at least 30 levels points at a camera target on the map.
			// Anything else gives no hint.
			if (city == City.Tokyo && levels.Count >= 30) {
				cameraTarget = map["GGFactoryCameraTarget"];
				locationRoot = cameraTarget;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Waits one frame at a time for the camera flight to finish. It points at the character
		/// only if the flight actually reached its target.
		/// </summary>
		private IEnumerator<object> FindResourcesTutorialTaskNew(Lime.Widget w, string text)
		{
			while (flyingToViewTarget) {
				yield return 0;
			}
			if (!reachedTarget) {
				yield break;
			}
			PointOnCharacter(w, text);
		}

		/// <summary>
		/// Unlike the variant above, shows the dialog once the flight ends, whether or not the
		/// target was reached.
		/// </summary>
		private IEnumerator<object> FindResourcesTutorialTask(Match.Tutorial.TutorialData tutorialData, City city)
		{
			while (flyingToViewTarget) {
				yield return 0;
			}
			NewTutorialDialog(tutorialData, city);
		}


		/// <summary>
		/// Two tutorial systems are used: `TutorialInfo` for one city and `TutorialData` for all
		/// others. In both, a failed lookup falls back to a generic replay-levels hint.
		/// </summary>
		private void ShowGetAdditionalResourcesHint(Resources resources)
		{
			if (city == City.ComicCon) {
				Lime.Widget cameraTarget;
				ResourceLocationTag tag;
				System.Action orientationChangeHandler = null;
				TutorialInfo tutorialDialog = new TutorialInfo();
				string hint;
				if (TryGetResourceLocationHint(resources, out hint, out cameraTarget, out tag)) {
					Func<Vector2> flyPositionOffset = () => Vector2.Zero;
					Func<Vector2> arrowOffset = () => Vector2.Zero;
					bool isCitizen = (city == City.ComicCon) && (tag == ResourceLocationTag.Citizen || tag == ResourceLocationTag.CitizenGift);
					if (isCitizen) {
						tutorialDialog.Accent = TutorialAccent.CircleLarge;
						flyPositionOffset = () => new Vector2(400f, -25f);
						// The arrow offset is scaled by the target's current world scale, so it
						// keeps its place on screen as the map zoom changes.
						arrowOffset = () => cameraTarget.CalcTransformInSpaceOf(The.World).Scale * new Vector2(45f, -165f);
					} else {
						tutorialDialog.Accent = TutorialAccent.Circle;
					}
					// Map targets get a camera flight. The base offset is (-400, -120); for
					// citizens the extra (400, -25) makes the net offset (0, -145).
					if (cameraTarget.ChildOf(map)) {
						if (city == City.ComicCon) {
							// Recomputing the flight on orientation change keeps the target
							// framed. The same delegate instance is removed on release; otherwise
							// it would keep firing after the dialog closes.
							orientationChangeHandler = () => {
								ZoomAndFlyTo(cameraTarget.CalcPositionInSpaceOf(map) + new Lime.Vector2(-400, -120) + flyPositionOffset(), MapScaleMax, level1ratio: false, fast: false, withDialog: true);
							};
							orientationChangeHandler();
							The.Application.OrientationChanged += orientationChangeHandler;
							tutorialDialog.ReleaseCallback = (scene) => {
								The.Application.OrientationChanged -= orientationChangeHandler;
							};
							tutorialDialog.CalcHighlightRotationAngle = () => 0f;
							if (isCitizen) {
								tutorialDialog.ForcePlacement = TutorialPlacement.Bottom;
							}
						} else {
							ZoomAndFlyTo(cameraTarget.CalcPositionInSpaceOf(map) + new Lime.Vector2(-400, -120) + flyPositionOffset(), MapScaleMax, level1ratio: false, fast: false, withDialog: true);
						}
						tutorialDialog.CalcTargetPoint = () => cameraTarget.CalcPositionInSpaceOf(The.World) + arrowOffset();
						tutorialDialog.CloseMode = TutorialCloseMode.TapAnywhere;
					} else {
						tutorialDialog.CalcTargetPoint = () => cameraTarget.CalcCenterInSpaceOf(The.World) + arrowOffset();
						tutorialDialog.CloseMode = TutorialCloseMode.ClickThrough;
					}
					tutorialDialog.UpdateHighlightEveryFrame = true;
					tutorialDialog.Text = hint;
					tutorialDialog.Highlight = TutorialHighlight.Arrow;
					tutorialDialog.CalcHighlightOffset = () => arrowOffset();
				} else {
					tutorialDialog.Text = "[73] you can replay levels and gather more resources!";
					tutorialDialog.Accent = TutorialAccent.Fade;
				}
				ShowTutorialScene(tutorialDialog, city);
			} else {
				// In this branch the dialog is not shown at once; a task waits for the camera
				// flight started here to end.
				Lime.Widget cameraTarget, cameraTargetLocationRoot;
				string hint;
				ResourceLocationTag tag;
				Match.Tutorial.TutorialData tutorialDialog = new Match.Tutorial.TutorialData();
				if (TryGetResourceLocationHint(resources, out hint, out cameraTarget, out tag, out cameraTargetLocationRoot)) {
					if (cameraTarget.ChildOf(map)) {
						ZoomAndFlyTo(cameraTarget.CalcPositionInSpaceOf(map) + new Lime.Vector2(-400, -120), MapScaleMax, withDialog: true);
						tutorialDialog.HighlightPositionFunc = () => cameraTarget.CalcPositionInSpaceOf(The.World);
					} else {
						tutorialDialog.HighlightPositionFunc = () => cameraTarget.CalcCenterInSpaceOf(The.World);
					}
					tutorialDialog.Text = hint;
					tutorialDialog.Highlight = Match.Tutorial.Highlight.Arrow;

					// A sibling named "HighlightTarget" is preferred as the pointing target.
					// Without one, the camera target itself is used, so the value is never null.
					Lime.Widget spreadHighlightTarget = cameraTarget.Parent.Nodes.FirstOrDefault(n => n.Id != null && n.Id == "HighlightTarget") as Lime.Widget;
					if (spreadHighlightTarget == null) {
						spreadHighlightTarget = cameraTarget;
					}
					// This one city points directly at the character instead of opening the
					// tutorial dialog.
					if (city == City.Halloween2018 && spreadHighlightTarget != null) {
						Root.Tasks.Add(FindResourcesTutorialTaskNew(spreadHighlightTarget, hint));
					} else {
						Root.Tasks.Add(FindResourcesTutorialTask(tutorialDialog, city));
					}
				} else {
					tutorialDialog.Text = "[73] you can replay levels and gather more resources!";
					tutorialDialog.Highlight = Match.Tutorial.Highlight.GentleFade;
					NewTutorialDialog(tutorialDialog, city);
				}
			}
		}

		/// <summary>
		/// Prefers "CameraTarget", then "CitizenTutorialArrowTarget". Returns null if neither
		/// exists, which callers treat as having no location.
		/// </summary>
		private Lime.Widget TryFindCameraTarget(Lime.Widget scene)
		{
			return scene.TryFind<Lime.Widget>("CameraTarget") ??
				scene.TryFind<Lime.Widget>("CitizenTutorialArrowTarget");
		}

		private void InitResourcesPort()
		{
			var portNode = map.TryFindNode("ResourcesPort");
			if (portNode != null) {
				// The port is hidden here, and this return comes before `portRoot` is set and
				// before the boat-arrival task is started.
				if (city.IsSydneyNew() && The.Progress.ShouldSuppressPassports()) {
					portNode.AsWidget.Visible = false;
					return;
				}
				portRoot = portNode.AsWidget;
				portRoot["LockedIco"].Unlink();
				if (!cityData.ResourcePortConstructed) {
					// The goal sits at level 0 and only flies the camera to the build button. The
					// purchase itself happens through the button.
					var buildPortGoal = goals.CreateGoal(0, "BuildPort");
					buildPortGoal.Clicked = () => {
						ZoomAndFlyToFromGoal(portRoot["ResourcesPortButton"]);
					};
					// Bounding-rect hit testing makes the whole button area clickable, not just
					// its visible pixels.
					portRoot["ResourcesPortButton"].HitTestMethod = HitTestMethod.BoundingRect;
					portRoot["ResourcesPortButton"].DraggableClicked(() => {
						childDialog = new BuildResCargo(city, (bool built) => {
							LivesChanged();
							if (built) {
								// The flag is set before saving so the saved data records the
								// port. The building animation and goal removal happen only on a
								// successful build.
								cityData.ResourcePortConstructed = true;
								SaveViewPosAndApplicationData(true);
								RefreshPassportGoals();
								RefreshPassportIcon(animate: true);
								RefreshMoneyAndResources(false, RefreshFlags.Gold);
								CreateResourcesPortBuilding(true);
								goals.RemoveGoal(buildPortGoal);
							}
							// Runs whether or not the port was built.
							HUD.ShowResAddButtons(Root[city.UsingSmallResourceBar() ? "ResBarSmall" : "ResBar"]);
						});
					});
				} else {
					CreateResourcesPortBuilding(false);
				}
				// Outside Las Vegas the tanker shows only when no boat is out. In Las Vegas it
				// also stays hidden until the port is built, because there the tanker stands in
				// for the port building.
				if (city != City.LasVegas) {
					if (cityData.BoatSentTimeStamp == null) {
						portRoot["Tanker"].RunAnimation("Shown");
					} else {
						portRoot["Tanker"].RunAnimation("None");
					}
				} else {
					if (!cityData.ResourcePortConstructed) {
						portRoot["Tanker"].RunAnimation("None");
					} else if (cityData.BoatSentTimeStamp == null) {
						portRoot["Tanker"].RunAnimation("Shown");
					} else {
						portRoot["Tanker"].RunAnimation("None");
					}
				}
				// The arrival check starts for every city that shows a port, built or not.
				tasks.Add(CheckArrivingBoatsTask());
			}
		}

		private void CreateResourcesPortBuilding(bool withBuildingAnimation)
		{
			// New York uses its own port prototype from `cityStuff`.
			string resPortKbName = city == City.NewYork ? "NightPort" : "ResourcesPort";

			var portCraneBase = portRoot["BuildPlate"];
			Lime.Widget resourcesPortBuilding = null;

			if (city != City.LasVegas) {
				// The prototype is deep-cloned, placed at the build plate's position, and inserted
				// just before it among its siblings. The plate is then removed.
				resourcesPortBuilding = ((Lime.Node)cityStuff[resPortKbName]).DeepCloneFast() as Lime.Widget;
				resourcesPortBuilding.Visible = true;
				resourcesPortBuilding.Position = portCraneBase.Position;
				resourcesPortBuilding.InsertBefore(portCraneBase);
			}

			portCraneBase.Unlink();

			// The build button is removed so a built port cannot be bought again.
			portRoot["ResourcesPortButton"].Unlink();

			// Las Vegas has no building clone, so `resourcesPortBuilding` stays null there; this
			// guard keeps it from being used. The tanker animation and send button take its place.
			if (city != City.LasVegas) {
				resourcesPortBuilding.RunAnimation(withBuildingAnimation ? "Build" : "Builded");
			} else {
				portRoot["Tanker"].RunAnimation(withBuildingAnimation ? "Show" : "Shown");
				portRoot["BtnSendResources"].Visible = true;
				portRoot["BtnSendResources"].Parent.RunAnimation("Show");
			}

			// The send button is wired in both cases, whether the port was just built or loaded
			// already built.
			portRoot["BtnSendResources"].DraggableClicked(() => {
				SendResourcesToCurrentCityButtonClick();
			});
		}

		/// <summary>
		/// A boat is out only if both a send time and a defined destination exist. An undefined
		/// destination falls through to the send path.
		/// </summary>
		private void SendResourcesToCurrentCityButtonClick()
		{
			if (cityData.BoatSentTimeStamp != null && CityTools.IsDefined((int)cityData.BoatSentDestination)) {
				City destination = (City)cityData.BoatSentDestination;
				// Once elapsed time reaches the travel time, the player is told the boat is
				// waiting. Before that, the skip dialog is offered.
				if ((TimeServer.GetTime() - cityData.BoatSentTimeStamp.Value).TotalSeconds >= city.GetBoatTravelTimeTo(destination)) {
					childDialog = new AlertDialog(CityExtensions.BoatWaitingMessage(destination), city == City.LasVegas);
				} else {
					new SkipBoat(city, city, () => {
						// Elapsed time is checked again because time passes while the dialog is
						// open. The send time is moved back by travel time plus 10 seconds: with
						// 3600 seconds of travel it becomes now minus 3610 seconds, so the boat
						// counts as arrived.
						if ((TimeServer.GetTime() - cityData.BoatSentTimeStamp.Value).TotalSeconds < city.GetBoatTravelTimeTo(destination)) {
							cityData.BoatSentTimeStamp = TimeServer.GetTime() - new TimeSpan(0, 0, (int)city.GetBoatTravelTimeTo(destination) + 10);
							SaveViewPosAndApplicationData(true);
							RefreshMoneyAndResources(false, RefreshFlags.Gold);
						}
					}).GoldBarProvider = GetGoldBar;
				}
			} else {
				// Destinations are cities that are unlocked, not completed and not the current
				// one. When enabled, Las Vegas is added to both lists without an unlock check.
				List<City> unlockedCities = Toolbox.EnumerateAvailableCitiesInFlow()
					.Where(c => c.IsUnlockedInProgress(The.Progress)).ToList();
				List<City> cityToSendTo = unlockedCities.Where(c => !CityTools.IsCompleted(c) && c != city).ToList();

				if (The.Config.IsLasVegasEnabled()) {
					unlockedCities.Add(City.LasVegas);
					cityToSendTo.Add(City.LasVegas);
				}

				string warning = null;
				if (!cityToSendTo.Any()) {
					var cities = Toolbox.EnumerateAvailableCitiesInFlow().ToList();
					if (The.Config.IsLasVegasEnabled()) {
						cities.Add(City.LasVegas);
					}
					int cityWithNotFinishBoatIndex = -1;
					// Starting from the current city's position in the flow, it finds the first
					// later city that is not completed and stores the index before it. With [A, B,
					// C], current A, B completed and C not, j reaches 1 and the message names B.
					// If none is found, the message names the last city.
					for (int i = 0; i < cities.Count; ++i) {
						if (cities[i] == city) {
							for (int j = i; j < cities.Count - 1; ++j) {
								if (!CityTools.IsCompleted(cities[j + 1])) {
									cityWithNotFinishBoatIndex = j;
									break;
								}
							}
							break;
						}
					}

					warning = cityWithNotFinishBoatIndex != -1 ? CityExtensions.CityIsNotFinishedBoatMessage(cities[cityWithNotFinishBoatIndex]) : CityExtensions.CantSendToUnavailableTownMessage(cities.Last());
				}
				// Checked last, so with fewer than two unlocked cities this warning replaces any
				// warning above.
				if (unlockedCities.Count < 2) {
					warning = "[4241]The boat is built! You'll need to unlock other city before you can start shipping your resources!";
				}

				if (!String.IsNullOrWhiteSpace(warning)) {
					childDialog = new AlertDialog(warning, city == City.LasVegas);
				} else {
					// With a valid destination, the cargo dialog sends through
					// `SendResourcesToCurrentCity` and refreshes gold afterwards.
					childDialog = new ResCargoSend(city, this.SendResourcesToCurrentCity, () => {
						RefreshMoneyAndResources(false, RefreshFlags.Gold);
					});
					childDialog.GoldBarProvider = GetGoldBar;
				}
			}
		}

		/// <summary>
		/// Plays one of three cheering voice clips, picked at random.
		/// </summary>
		void PlaySoundForSendResources()
		{
			string[] voices = { "GirlCheering/NowYouReInIt", "GirlCheering/RowRowRow", "GirlCheering/YouCanBankOnYourBoat" };
			The.SoundManager.PlayVoice(Lime.Mathf.RandomOf(voices));
		}
	}
}

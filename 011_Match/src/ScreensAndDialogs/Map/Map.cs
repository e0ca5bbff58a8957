/*
 * A partial part of the city map dialog that holds the map's instance state, its static caches and
 * tags, and its developer cheat input. Most fields here are scene widgets, flags and goals that
 * other parts of the class read and set while the map loads, animates and closes. Cheat input
 * comes two ways: ProcessCheatKeys turns a one-second still press into a tier change under the
 * pointer, and FillKeyBoundCheatsList registers keyboard shortcuts that change resources, move the
 * camera, change level tiers or save and load a data dump. Small helpers open the shop's resource
 * page, list cheats by menu section, hide the tutorial scene and clear the Magic Hat from the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Match.AnimationAcceleration;
using Match.BuildYourIsland;
using Match.BuildYourIsland.TicketMania;
using Match.Components;
using Match.Passport;
using Match.ScreensAndDialogs.Map;
using Match.Source.Utility;
using static Match.Utility;
using TravelMatch.Types;
using TravelMatch.Types.Configs;
using Badge = Match.BuildingRush.Badge;
using FlagsAttribute = System.FlagsAttribute;
using String = System.String;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, Match.BuildYourIsland.TicketMania.IIslandBadgeHandler
	{
		private Goal backpackGoal = null;
		private bool isSkipMarathonStartAnimationButtonShown = false;
		private Goal marathonGoal = null;
		public Lime.Widget flyingTechProto;
		public Lime.Widget flyingSciProto;
		public Lime.Widget flyingArtProto;
		public Lime.Widget flyingGemProto;
		public Lime.Widget flyingGoldProto;
		public Lime.Widget flyingGoldScaledProto;
		public Lime.Widget flyingTournamentScoreProto;
		public Lime.Widget flyingTeamTournamentScoreProto;
		public Lime.Widget flyingCommunityGoalScoreProto;
		public Lime.Widget flyingMarbleScoreProto;
		public Lime.Widget flyingSecretAreaScoreProto;
		public Lime.Widget flyingDecorativeItemProto;
		public Lime.Widget flyingDecorativeLiteItemProto;
		public Lime.Widget flyingTicketManiaItemProto;
		protected bool resDropping = false;
		private int unfinishedDroppingResources = 0;
		/// <summary>
		/// A fresh object, so it is equal only to itself and works as a unique tag for the
		/// key-building build-button click. Being static, one tag is shared by every map instance.
		/// </summary>
		private static readonly object KeyBuilding_BuildButtonClickTag = new System.Object();
		/// <summary>
		/// These static flags belong to the type, not to a map, so a value set while one map is
		/// open still holds when the next one opens.
		/// </summary>
		public static bool TransitionFromStartLevelDialogEnabled = true;
		private static bool connectToDownloadAssetsMsgShown = false;
		public static bool LevelReplayForSingleTierSitiesEnabled = false;
		/// <summary>
		/// A fresh object, so comparisons against it match this exact tag and nothing else.
		/// </summary>
		public static object SignificantActivityTaskTag = new object();
		protected Lime.Frame cityStuff = null;
		/// <summary>
		/// Static delegate that gives a Lime wait predicate for a resources hint. It stays null
		/// until something assigns it, and invoking it while it is null throws.
		/// </summary>
		public static System.Func<Resources, ResourcesHintSource, bool, Lime.WaitPredicate> ShowResourcesHintEvent;
		private Lime.Widget[] kbUpgradeWidgetsCache = null;
		protected bool IsManualDragLocking;
		protected bool IsManualZoomLocking;
		private Lime.Task CurrentTask = null;
		/// <summary>
		/// Static, so a pending score set by one map instance is still there for the next.
		/// </summary>
		protected static long pendingBallonMapScore = 0;
		protected City city;
		/// <summary>
		/// Nullable and static: it is null until a city is stored, and it outlives any single map.
		/// </summary>
		public static City? LastCity;

		/// <summary>The outback challenge runs in its city's promo window.</summary>
		public static CityUnlockRange GetActiveOutbackChallengeRange() => City.OutbackChallenge.PromoUnlock();
		private CityEvents cityEvents;
		protected LevelsGroup levels;
		protected Lime.Widget map;
		public LockingFrame ForceUpdaterLockingFrame;
		private Lime.Widget plane = null;
		private bool clampWithRealRootSize = false;
		private bool clampViewTarget = true;
		internal bool handlingMarathonBeginningTask = false;
		protected int progressAdvancedBranch;
		private int unlockedNewCard = 0;
		protected int cheatShowCutscene = 0;
		public CityConfig cityConfig;
		private bool hideGroupBulletsHidden = false;
		protected Lime.Widget coinFlyEffect;
		protected Lime.Widget coinFlyEffectSource;
		protected bool playedCoinCollectedAnim = false;
		private Lime.ISprite borderSprite;
		public Lime.Widget flyingResourcesContainer;
		private List<PositionalSound> positionalSounds;
		private Lime.Sound cityMusic;
		protected Lime.Widget genericGoldContainer;
		private bool haveDailyEvent;
		private Goal dailyEventGoal;
		private Goal currentLevelGoal = null;
		private int numCollectGoals = 0;
		private Lime.Widget additionalDailyEventLabel = null;
		private bool planeFlying = false;
		private ScoreUpdater scoreArt = null;
		private ScoreUpdater scoreTech = null;
		private ScoreUpdater scoreScience = null;
		private ScoreUpdater scoreGems = null;
		protected ScoreUpdater scoreGold = null;
		public Dialog ChildDialog = null;
		private bool isLotteryCheatOn = false;
		private Action MakeResourceExchangeBuilt;
		private bool invalid;
		private bool passportIcoHighlighted;
		internal bool closing;
		internal bool reopening;
		private HighlightWidget highlight;
		private HighlightSettings? highlightSettings;
		private float highlightTimer;
		protected Grid gridUnlocked;
		private Grid gridLocked;
		protected float gridTransitionFraction;
		protected Lime.ISprite gridTransitionFromSprite;
		protected Lime.RenderTexture gridTransitionMergeTex;
		protected Lime.ISprite gridTransitionMergeSprite;
		protected string gridTransitionFromMask = "Images/UI/map/mask.png";
		private Goal logInGoal;
		private bool uiSqeezed;
		protected bool connectCTATaskCreated;
		protected bool usingMapProgressInsteadOfCityBlocks = false;
		private bool fromMapOrMainMenu;
		protected internal Func<int, Lime.Node, bool> CustomBuiltKeyBuildingSetup;
		/// <summary>
		/// Defaults to a handler that returns false for any progress id, so callers can invoke it
		/// without a null check when no custom handling is set.
		/// </summary>
		protected internal Func<int, bool> CustomKeyBuildingClick = progressId => false;
		/// <summary>
		/// Same pattern as the click hook: it returns false for every progress id until something
		/// replaces it.
		/// </summary>
		protected internal Func<int, bool> OnAfterKeyBuildingContructed = progressId => false;
		/// <summary>
		/// Starts as an empty delegate, so the gold reward code can call it and the after-reward
		/// action without checking for null.
		/// </summary>
		protected BeforeGoldRewardDelegate OnBeforeGoldReward = delegate { };
		protected Action OnAfterGoldReward = () => { };
		protected GlobalMap preloadedGlobalMap;
		private bool forceRefresh;
		protected Lime.Widget unlockCountdownGroup;
		private Lime.Widget unlockCountdownFlash;
		private Lime.Widget unlockCountdownString;
		private Lime.Widget unlockCountdownAddTimeBtn;
		private Lime.Widget passportStampAnimRoot;
		private bool unlockedPermanently;
		private bool displayingUnlockCountdown;
		private bool flashingUnlockCountdown;
		protected bool unlockCountdownHasValue;
		private bool vacationOverMessagePending;
		private TimeSpan addedTimeFromPromoUnlock = TimeSpan.Zero;
		/// <summary>
		/// Starts as a no-op, so the load path can invoke it even when nothing was queued.
		/// </summary>
		protected Action AfterLoad = () => { };
		protected MapGoals goals;
		private bool claimKbStampGoalExists;
		private bool isDummy = false;
		protected Lime.Widget rewardBullet;
		private bool connectToDownloadAssetsMsgPending;
		private GameProgress currentProgress;
		protected GlobalMap.PlacementAfterEnter placementForNextGlobeEnter;
		protected bool liveOpsLiteBegan = false;
		protected Lime.Widget skipAnimationGroup;
		protected AnimationAccelerator animationAccelerator;
		protected bool bulletClicked = false;
		private Lime.Widget scrollBoundFrame;
		private bool isHidden;
		private static bool shopButtonHighlight = false;
		private static bool enableShopButtonHighlightNextTime = false;
		private static bool dontShowKeyBuildingTutorials = false;
		public static bool LotteryTicketsEnabled = false;
		public static bool EnteredWithACheat;
		public static bool? CheckInboxLimit;
		public const int AdvNone = -2;
		public const int AdvTrunk = -1;
		private Lime.Sound playingVO = null;
		private bool everestCompletedMsgShown = false;
		protected int kbBuildAnims = 0;
		private Lime.Widget allChars;
		private TravelJar.Badge travelJarBadge;
		private Match.BuildingRush.Badge buildingRushBadge;
		protected BadgeManager badgeManager;
		protected MapFlowManager<Map> cityFlowManager = null;
		public bool IsBuildingInProgress = false;
		public System.Action<LevelTrackerPayload> LevelCompleted;
		protected LevelTrackerPayload levelTrackerPayload;
		protected bool doNotLockBulletsOnDragWorkaroundForSydneyArrival;
		/// <summary>
		/// Static unique tags: each new object is equal only to itself, so a lookup by one of these
		/// finds only what was added under that exact object.
		/// </summary>
		private static readonly object AvatarStartPointUpdateTaskTag = new System.Object();
		private static object FlyingItemTaskTag = new object();
		/// <summary>
		/// A set, so adding a widget that is already culled leaves one entry.
		/// </summary>
		public HashSet<Lime.Widget> CulledWidgets = new HashSet<Lime.Widget>();
		public bool ArrivalAnimationsAreRunning = false;
		public bool ArrivalJustWasShown = false;
		protected Lives livesComponent;
		private PassportBehaviourComponent passportComponent;
		private ShopComponent shopComponent;
		protected bool cityCompletionActive = false;
		private bool nextTownTransitionInProgress;
		private int ticketManiaRewardItemsCount;
		/// <summary>An update handler that runs the action once, on the next update of the node it is attached to.</summary>
		/// <summary>The cheats that open cheat menus registered under the section, by path.</summary>
		private static IEnumerable<KeyValuePair<string, Action>> GetSectionCheats(string section) =>
			RainbowDash.Menu.GetCheatList().Where(p => p.StartsWith("./" + section + "/", StringComparison.OrdinalIgnoreCase))
				.Select(p => new KeyValuePair<string, Action>(p, () => RainbowDash.Menu.Cheat(p)));
		/// <summary>Opens the shop's resource exchange, scrolled to the resource.</summary>
		private Dialog ShowCorporationDialog(ResourceType type) => OpenStore(ShopPages.Resources, b => b.RequestScrollToResources(type, true));
		public static bool MapIsOpened;
		protected Lime.Widget templates;
		protected int loadingProcessTotal, loadingProgress;
		/// <summary>What the map config's set-up drives on the scene; the config here holds no animations, so none.</summary>
		private object mapConfigAnimationController;
		/// <summary>The map scene's file name, under which its UI data lies.</summary>
		protected string MapUiFile => System.IO.Path.GetFileName(city.MapScenePath());
		/// <summary>Hides the medium resource bar where the scene has one; the map shows the full or small bar.</summary>
		private void ApplyHideResBarMediumLevel()
		{
			// TryFind yields null when no node has that id, so a scene with no medium bar is left
			// as it is.
			var bar = Root.TryFind<Lime.Widget>("ResBarMedium");
			if (bar != null) bar.Visible = false;
		}
		/// <summary>
		/// Each call makes its own done flag, captured by the returned handler. The first time that
		/// handler runs it sets the flag and calls the action, and later runs do nothing. The
		/// handler's argument is ignored.
		/// </summary>
		private static Lime.UpdateHandler DoAfterAnimationIsDone(Action action)
		{
			var done = false;
			return _ => { if (!done) { done = true; action(); } };
		}
		/// <summary>
		/// Per-city config caches. They are static, so entries put in by one map remain for later
		/// maps of the same city for the rest of the process.
		/// </summary>
		private static Dictionary<City, List<SoConfig>> CachedSoConfigs = new Dictionary<City, List<SoConfig>>();
		private static Dictionary<City, List<KeyBuildingConfig>> CachedKbConfigs = new Dictionary<City, List<KeyBuildingConfig>>();
		private static Dictionary<City, OrderedDictionary<string, CollectibleMetadata>> CachedCollectibleConfigs = new Dictionary<City, OrderedDictionary<string, CollectibleMetadata>>();
		private static Dictionary<City, MapConfig> CachedMapConfigConfigs = new Dictionary<City, MapConfig>();
		private NodeAssetLoader<Lime.Frame> cityStuffLoader;
		private NodeAssetLoader<Lime.Frame> innerMapLoader;
		private NodeAssetLoader<Lime.Frame> charactersLoader;
		private List<NodeAssetLoader<Lime.Frame>> separateCharactersLoaders;
		private bool isLoadStarted = false;
		private bool showManually = false;
		private static MapAssets preloadingMapAssets;
		protected bool leaveMusicOnClose = false;
		private bool dontSaveOnClose = false;
		private bool shouldTryToHelpStuckFriends = false;
		private bool wasCoinsVisible;
		private bool wasGemsVisible;
		private bool wasTechVisible;
		private bool wasSciVisible;
		private bool wasArtVisible;
		private bool ticketManiaItemCollected = false;
		private Goal shopVideoGoal;
		private bool isWheelAdvertisementSetuped = false;
		private bool wasQuestWheelAdvertisementProposed = false;
		private Goal wheelVideoGoal = null;
		private Goal buildingRushGoal = null;
		private bool isStoreOpened = false;
		private Action OnRefreshPassportGoals = () => { };
		public const int CasinoUnlockLevel = 71;
		public const int CasinoUnlockSubLevel = 2;
		protected bool introdusingSecretArea = false;
		protected bool showingFirstTimeSeeKBAnimation = false;
		private const float Magic = 0.89507f;
		private bool canShowSkipButtonsOnCityMap = true;
		protected bool shouldShowKBText = false;
		private bool secretAreaProgressBarAnimated = false;
		private bool forceFlyPlane;
		private Lime.Task planeTask;
		protected Lime.Widget animationSeqience = null;
		private bool animationSequenceSuspended = false;
		protected GiftDialog GiftDialog;
		private bool runBuilingRushIncrementAnimation = false;
		private object autoOpenPrelevelInteractionWatcherTag = new object();
		private bool autoOpenPrelevelInteractionHappend = false;
		private Lime.Vector2 longTapPosition;
		private float longTapTimer;
		private bool livesWasNotFull;
		private bool travelJarScreenShown;
		private bool mustChangeSpotCutscene;
		private MsgGroupStatus msgGroupStatus = MsgGroupStatus.None;
		private Lime.Widget msgGroup;
		private Lime.Task higlightTask;
		private Lime.Widget gummyTournamentGroup;
		private bool ccsPrevIsPortrait;
		private bool ccsForceHide;
		private bool ccsRefresh;
		private bool exchangeResourceHintPending;
		private Lime.Widget portRoot;

		/// <summary>
		/// Runs the base cheat handling first, then, while cheats are enabled, detects a long press
		/// on the first touch. The timer restarts when a touch begins, when three fingers are down,
		/// or when the pointer drifts more than 3 units. After a second of still holding it raises
		/// the tier of the level under the pointer.
		/// </summary>
		public override void ProcessCheatKeys(float delta)
		{
			base.ProcessCheatKeys(delta);
			if (Globals.CheatsEnabled)
			{
				// A new touch gives a fresh anchor point and a zeroed timer, so time from an
				// earlier press does not carry over.
				if (Dialog.Input.WasTouchBegan(0))
				{
					this.longTapPosition = Dialog.Input.MousePosition;
					this.longTapTimer = 0;
				}
				// With three fingers down the timer is held at zero, so a multi-finger gesture
				// never counts as a long press on the first finger.
				if (The.Window.Input.IsTouching(0) && The.Window.Input.IsTouching(1) && The.Window.Input.IsTouching(2))
				{
					this.longTapTimer = 0;
				}
				else if (Dialog.Input.IsTouching(0))
				{
					// The timer grows by the frame delta while the first finger stays down.
					// Example: at 60 frames per second each frame adds about 0.0167 seconds.
					this.longTapTimer += delta;
					// Moving more than 3 units from the anchor counts as a drag. The anchor moves
					// to the new point and the count starts over, so only a still press reaches
					// the threshold.
					if ((Dialog.Input.MousePosition - this.longTapPosition).Length > 3)
					{
						this.longTapPosition = Dialog.Input.MousePosition;
						this.longTapTimer = 0;
					}
					// After more than one second the timer resets before the tier change. Example:
					// a press held still for 2.5 seconds raises the tier twice, once after each
					// full second.
					if (this.longTapTimer > 1.0f)
					{
						this.longTapPosition = Dialog.Input.MousePosition;
						this.longTapTimer = 0;
						this.AdjustTierCheat(true);
					}
				}
			}
		}

		/// <summary>
		/// Runs the base registration first, then appends this map's shortcuts to KeyBoundCheats.
		/// Each resource, camera and tier cheat checks Globals.CheatsEnabled inside its action, so
		/// registering it does nothing while cheats are off. The two dump shortcuts have no such
		/// check.
		/// </summary>
		protected sealed override void FillKeyBoundCheatsList()
		{
			base.FillKeyBoundCheatsList();
			// B calls GetManyResourcesCheat, and only while cheats are enabled.
			KeyBoundCheat cheat = new KeyBoundCheatBuilder("Add great amount of resources").AddKeyCondition(k => Root.Input.WasKeyPressed(k), Lime.Key.B, true).Build(
				delegate
				{
					if (Globals.CheatsEnabled)
						GetManyResourcesCheat();
				});
			KeyBoundCheats.Add(cheat);
			// M without Shift; it differs from the next cheat only in its Shift condition and in
			// what it does.
			cheat =
				new KeyBoundCheatBuilder("Add medium amount of resources and gold").AddKeyCondition(k => Root.Input.WasKeyPressed(k), Lime.Key.M, true)
				                                                                   .AddKeyCondition(k => !Dialog.Input.IsKeyPressed(k), Lime.Key.Shift, false)
				                                                                   .Build(delegate
				                                                                          {
					                                                                          if (Globals.CheatsEnabled)
					                                                                          {
						                                                                          // Adds 20000 to each of the three city resources and
						                                                                          // 1000 gold. For any city other than Field it also
						                                                                          // adds 5 gems, and it then refreshes every resource
						                                                                          // display so the UI shows the new totals.
						                                                                          cityData.ArtResources += 20000;
						                                                                          cityData.ScienceResources += 20000;
						                                                                          cityData.TechResources += 20000;
						                                                                          The.Progress.Gold += 1000;
						                                                                          // The gem change is skipped for the Field city. The
						                                                                          // M with Shift cheat follows the same rule.
						                                                                          if (city != City.Field)
						                                                                          {
							                                                                          The.Progress.GemsResources += 5;
						                                                                          }

						                                                                          RefreshMoneyAndResources(false, RefreshFlags.All);
					                                                                          }
				                                                                          });
			KeyBoundCheats.Add(cheat);
			// M with Shift takes away 1000 of each city resource and 100 gold, plus one gem
			// outside the Field city, then refreshes all displays.
			cheat =
				new KeyBoundCheatBuilder("Remove small amount of resources and gold").AddKeyCondition(k => Root.Input.WasKeyPressed(k),
				                                                                                      Lime.Key.M, true)
				                                                                    .AddKeyCondition(k => Dialog.Input.IsKeyPressed(k), Lime.Key.Shift, true).Build(
					                                                                     delegate
					                                                                     {
						                                                                     if (Globals.CheatsEnabled)
						                                                                     {
							                                                                     cityData.ArtResources -= 1000;
							                                                                     cityData.ScienceResources -= 1000;
							                                                                     cityData.TechResources -= 1000;
							                                                                     The.Progress.Gold -= 100;
							                                                                     if (city != City.Field)
							                                                                     {
								                                                                     The.Progress.GemsResources--;
							                                                                     }

							                                                                     RefreshMoneyAndResources(false, RefreshFlags.All);
						                                                                     }
					                                                                     });
			KeyBoundCheats.Add(cheat);
			// This T shortcut is labelled as a resource cheat, but its action queues
			// StartNextTownTransition on the root task list with no tag. No resources change.
			cheat = new KeyBoundCheatBuilder("Add great amount of resources").AddKeyCondition(k => Root.Input.WasKeyPressed(k), Lime.Key.T, true).Build(
				delegate
				{
					if (Globals.CheatsEnabled)
					{
						Root.Tasks.Add(StartNextTownTransition(), null);
					}
				});
			KeyBoundCheats.Add(cheat);
			// R sets the three city resources to zero and refreshes the displays. Gold and gems
			// are left as they are.
			cheat = new KeyBoundCheatBuilder("Remove all resources").AddKeyCondition(k => Root.Input.WasKeyPressed(k), Lime.Key.R, true).Build(
				delegate
				{
					if (Globals.CheatsEnabled)
					{
						cityData.ArtResources = 0;
						cityData.ScienceResources = 0;
						cityData.TechResources = 0;
						RefreshMoneyAndResources(false, RefreshFlags.All);
					}
				});
			KeyBoundCheats.Add(cheat);
			// H takes the node under the mouse in the current widget context and, when there is
			// one, zooms and flies the camera to it as a widget.
			cheat =
				new KeyBoundCheatBuilder("Immediately zoom and fly to node under mouse").AddKeyCondition(k => Root.Input.WasKeyPressed(k), Lime.Key.H, true)
				                                                                       .Build(
					                                                                        delegate
					                                                                        {
						                                                                        if (Globals.CheatsEnabled)
						                                                                        {
							                                                                        // NodeUnderMouse can be null when the pointer is
							                                                                        // over nothing, and the null check then skips the
							                                                                        // camera move.
							                                                                        Lime.Node node = Lime.WidgetContext.Current.NodeUnderMouse;
							                                                                        if (node != null)
							                                                                        {
								                                                                        ZoomAndFlyTo(node.AsWidget, -1, true, false, true);
							                                                                        }
						                                                                        }
					                                                                        });
			KeyBoundCheats.Add(cheat);
			// Z and X call AdjustTierCheat with true and false, for the level under the mouse. The
			// long-press gesture uses the same call with true.
			cheat =
				new KeyBoundCheatBuilder("Increase tier of the level under mouse").AddKeyCondition(
					                                                                  k => Root.Input.WasKeyPressed(k),
					                                                                  Lime.Key.Z, true)
				                                                                 .Build(
					                                                                  delegate
					                                                                  {
						                                                                  if (Globals.CheatsEnabled)
						                                                                  {
							                                                                  AdjustTierCheat(true);
						                                                                  }
					                                                                  });
			KeyBoundCheats.Add(cheat);
			cheat =
				new KeyBoundCheatBuilder("Decrease tier of the level under mouse").AddKeyCondition(
					                                                                  k => Root.Input.WasKeyPressed(k),
					                                                                  Lime.Key.X, true)
				                                                                 .Build(
					                                                                  delegate
					                                                                  {
						                                                                  if (Globals.CheatsEnabled)
						                                                                  {
							                                                                  AdjustTierCheat(false);
						                                                                  }
					                                                                  });
			KeyBoundCheats.Add(cheat);
			// Control held plus S pressed saves an application data dump locally. Unlike the
			// cheats above, it does not check Globals.CheatsEnabled.
			cheat = new KeyBoundCheatBuilder("Save Application Data Dump")
				.AddKeyCondition(k => Dialog.Input.IsKeyPressed(k),
				                 Lime.Key.Control, true)
				.AddKeyCondition(k => Dialog.Input.WasKeyPressed(k),
				                 Lime.Key.S, true)
				.Build(
					delegate
					{
						DumpManager.SaveApplicationDataDumpLocally();
					});
			KeyBoundCheats.Add(cheat);
			// This one shares the save cheat's label but runs on Control plus R and applies the
			// locally stored dump, again with no cheats-enabled check.
			cheat = new KeyBoundCheatBuilder("Save Application Data Dump")
				.AddKeyCondition(k => Dialog.Input.IsKeyPressed(k),
				                 Lime.Key.Control, true)
				.AddKeyCondition(k => Dialog.Input.WasKeyPressed(k),
				                 Lime.Key.R, true)
				.Build(
					delegate
					{
						DumpManager.ApplyLocalApplicationDataDump();
					});
			KeyBoundCheats.Add(cheat);
		}

		/// <summary>
		/// The null-conditional call does nothing when no tutorial scene instance exists.
		/// </summary>
		protected void HideTutorialScene() => TutorialScene.Instance?.Close();

		/// <summary>Takes the ended Magic Hat's badge and the hat on the avatar bullet off the map.</summary>
		public void OnMagicHatEnded()
		{
			// The null-conditional calls make both steps do nothing when there is no badge manager
			// or no avatar bullet decoration. Only the first Magic Hat badge is removed.
			BadgeManager?.RemoveFirstBadgeOfType<MagicHat.Badge>();
			BulletsController.GetDecorationOfType<Bullets.FBAvatarBulletsDecoration>()?.ShowMagicHatIcon(false);
		}
	}
}

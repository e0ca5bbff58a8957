/*
 * Drives part of the global map dialog: the slide-out side panel with its city and boat lists, the
 * optional current-city navigation button, and the ordered chain of flow events that runs when the
 * map is entered. PrepareSidePanelOptions picks the side panel widget, and
 * PrepareCitySlotTemplates detaches the slot templates from it. PrepareCityListSlotsAsync then
 * pairs each listed city with a slot, and SetupSidePanel wires the SlideController.
 * RefillCityListPageTask finally consumes those pairs into the CityListView a chunk at a time.
 * Several long-lived per-frame tasks poll state instead of subscribing to changes: one for the ad
 * badges, one for the panel toggle and visibility, and one per island pin.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Match.Advertisement;
using Match.ExtraLives;

using Match.PuzzleEvent;
using Match.Events.VIPAccount;
using Match.Events;
using Match.Components;
using Match.ReskinnableCity;
using static Match.Achievements;
using Match.BuildYourIsland;
using Match.BuildYourIsland.TicketMania;
using Match.Events.FTUEJourneyEvent;
using Match.ScreensAndDialogs.Map;
using Match.Tournament;
using static Match.Tournament.EoCTournament;
using static Match.Tournament.TeamTournament;
using Match.Tutorial;
using Yuzu;
using static Match.Tournament.Tournament;

namespace Match
{
public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		/// <summary>
		/// Stays null unless SetupCurrentCityNavigationButton creates it, which is why the side
		/// panel handlers reach it through the null-conditional operator.
		/// </summary>
		CurrentCityNavigationButton currentCityNavigationButton;
		bool canShowCurrentCityButton;

		private Widget sidePanel;
		private SlideController slideController;
		private Widget citySlotTemplate;
		private Widget curCitySlot;
		private Widget nextDestinationSlot;
		private ListView boatListView;
		private CityListView cityListView;
		private Widget selectedCitySlot;
		private CityInfo selectedCityInfo;
		private bool sidePanelFlashing;
		private bool sidePanelFullyOpened;
		private bool shippingAdvertisementProposed;
		private SidePanelPage activeSidePanelPage;
		public const string AssetPath = "Shell/GlobalMapNewCamera";

		private Widget fbGroup;
		private FBGroupStatus fbStatus;
		private bool simulateConnected;

		private ScreensAndDialogs.SceneElements.IAvatarElement avatarElement;
		public Sound music;
		private bool suppressEoCTournamentPromo;

		private bool showPopups;

		private CityInfo comingSoonCityInfo;

		private Match.BuildYourIsland.Badge buildYourIslandBadge;

		private const float MinScale = 0.7f;
		private const float MaxScale = 1.25f;
		private const float CloudsScaleFactor = 2f;
		private const int TransitionButtonsLockKey = 1;
		private const int SidePanelTutorialLockKey = 2;
		private CityInfo curCityInfo;
		private CityInfo nextDestinationInfo;
		private NodeAssetLoader<Lime.Frame> introTransitionLoader;
		private const float DragDistanceThreshold = 15f;
		private Widget cityInfoPopup;
		private Viewport3D globeViewport;
		private GlobeCamera camera;
		private Mesh3D globeRoot;
		private Lime.Task currentLookTask;
		private bool cityInfoPopupShown;
		private bool closing;
		private bool manualRotationLocked;
		private bool pinsLocked;
		private bool pinchZoomLocked;
		private CityInfo lookTarget;
		private bool zoomOutLocked;
		private bool zoomLocked;
		private bool pinPickDone;
		private bool isHidden;
		private Widget globeArea;
		private WidgetInput globeInput;
		private bool selectedCityCentered;
		private bool shownFreeCityUnlockPlacement;
		private ScoreUpdater voucherCounter;
		private Widget fbAvatarsGroup;
		private int fbFrontFriend;
		private bool unityLoadingMode;
		private bool reopenAfterLoad;
		private static bool loadedSOTestBundles;
		private static List<string> bundleNames;
		public PlacementAfterEnter placementKind;
		private BadgeManager badgeManager;
		private bool showPlaygroupImmediately;
		private bool dontShowMapHelper;
		private MapFlowManager<GlobalMap> globalMapFlowManager;
		private bool keepCascadeEventScoreOnClose;
		private LockingFrame tutorialsLockingFrame;
		public bool Animating;
		private bool intro;
		private bool islandMiniGame;
		private bool showDownloadError;
		private Match.Components.Lives livesComponent;
		private Match.Components.ShopComponent shopComponent;
		private Match.Components.PassportBehaviourComponent passportComponent;
		private bool mainMenu;
		private bool requestReload;
		private bool ParisPinShownOnIntro;
		private bool allowToShowDialogs;
		private bool marathonInNextCity;
		private bool marathonIcoVisible;
		private ChestKind currentIconChest;
		private Lime.Task activeSelectCityTask;
		private const string compactTutorialTag = "CompactTutorialTag";
		private const float PlayCityMaxScale = 1.7f;
		private bool checkPlayGroupOutOfBounds;
		private bool logoHidden;
		private bool bundleDownloadCallbacksSet;
		private bool canUpdateBundles;
		private bool promoShown;
		private MsgGroupStatus msgGroupStatus;
		private Widget msgGroup;
		private Lime.Task higlightTask;
		private bool ccsPrevIsPortrait;
		private bool ccsRefresh;
		private bool ccsIsMainMenu;
		private bool coinsCloudShown;

		// Public for Tests
		public void SetupEventsBadgesFocCurrentCityNavigationButton(CurrentCityNavigationButton currentCityNavigationButton)
		{
			// A missing city, or any CityInfo that is not an ActualCityInfo, gets no event icons
			// at all.
			CityInfo cityInfo = currentCityNavigationButton.CurrentCityInfo;
			if (cityInfo == null || !(cityInfo is ActualCityInfo))
				return;

			SetupEventsIcons(cityInfo, currentCityNavigationButton.Root);
		}


		// Public for Tests
		public IEnumerator<object> PlayCityFromCurrentCityNavigationButtonIfCityNotDownloadedTask()
		{
			// Requires currentCityNavigationButton to have been created, because it is
			// dereferenced without a null check.
			CityInfo cityInfo = currentCityNavigationButton.CurrentCityInfo;
			DLCBundle bundle = cityInfo.GetBundle();
			DateTime temporarilyUnlockUntilDate = The.Progress.GetCityData(cityInfo.City).UnlockedUntil;
			// The unlock state is worked out before SelectCity runs. A city counts as temporarily
			// unlocked if it is an event city. It also counts if not every city is unlocked, the
			// city is not unlocked in the normal flow, and its UnlockedUntil date is not treated
			// as permanent.
			bool temporallyUnlocked = cityInfo.IsEventCity() ||
				(!AllCitiesAreUnlocked &&
				!cityInfo.City.IsUnlockedInFlow(The.Progress) &&
				!Toolbox.Permanently(temporarilyUnlockUntilDate));

			SelectCity(cityInfo);

			// The city is still selected when its bundle is already downloading or installed; only
			// the download step is skipped.
			if (bundle.Downloading || bundle.Installed)
				yield break;

			// Waits for the selection task to finish so the download starts only after the map has
			// settled on the city.
			yield return Task.WaitWhile(() => IsSelectCityTaskRunning);

			DownloadCity(
				cityInfo,
				bundle,
				temporallyUnlocked);
		}

		void SetupCurrentCityNavigationButton()
		{
			// The button is only built when the config flag is on and the CityList bundle is
			// installed; both are required.
			if (!The.Config.CurrentCityNavigationButtonEnable || !DLCBundles.CityList.Installed)
				return;

			currentCityNavigationButton = new CurrentCityNavigationButton(this);
		}


		public void OpenIsland()
		{
			PlayCity(buildYourIslandCityInfo);
		}

		public void ReopenWithIslandMiniGame()
		{
			TransitionScreen.Transit(ReopenGlobalMapTask(this));
		}

		void InitOnGlobalMapEnteredMapEvents()
		{
			// Registration order is significant: the comments below rely on earlier-added events
			// being placed ahead of later ones. FlowFinished is added last.
			globalMapFlowManager = new MapFlowManager<GlobalMap>(this);

			globalMapFlowManager.AddMapFlowEvent(new Match.Events.GummyOlympics.IMapInternalsFlow.GummyOlympicsEndedEvent<GlobalMap>());

			// Showing VIP Ending should be higher than Showing Top Ups
			globalMapFlowManager.AddMapFlowEvent(new VipAccountEnding<GlobalMap>());

			globalMapFlowManager.AddMapFlowEvent(new ShowDownloadError());

			globalMapFlowManager.AddMapFlowEvent(new OnBeforeTutorials());
			globalMapFlowManager.AddMapFlowEvent(new PrepareMapForPlayButtonTutorial());
			globalMapFlowManager.AddMapFlowEvent(new PinPickTutorial());
			globalMapFlowManager.AddMapFlowEvent(new GlobalMapSidePanelTutorial());
			globalMapFlowManager.AddMapFlowEvent(new PlayButtonTutorial());
			globalMapFlowManager.AddMapFlowEvent(new CheckUnlockTimeouts());
			globalMapFlowManager.AddMapFlowEvent(new RepeatedCityTimeout());

			// Showing CO badge should be higher than Cascade+ dialogs because it has scripts for improvement
			globalMapFlowManager.AddMapFlowEvent(new ConversionOffersBadgeAppearing<GlobalMap>());
			// Showing CO features dialogs should be lower than shasing Lives and Boosters and higher than rating, commercial and lootbox dialogs because it creates scripts
			globalMapFlowManager.AddMapFlowEvent(new ShowConversionOfferFeatureScreen());

			//Added here so that it is show after daily reward screen.
			globalMapFlowManager.AddMapFlowEvent(new PuzzleCollectionsPassportTutorial<GlobalMap>());
			// PuzzleCollection tutorial in puzzle event city
			globalMapFlowManager.AddMapFlowEvent(new PuzzleCollectionsPassportTutorialForOldUsers());

			// Puzzle Event solution found passport opening
			globalMapFlowManager.AddMapFlowEvent(new PuzzleEventOnCompletedOpenPassport(), true);

			globalMapFlowManager.AddMapFlowEvent(new Map.CascadeEventThresholdPassedFlow<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new Map.CascadeEventEnded<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new TimeTrialClaimUnclaimedRewards<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new TimeTrialEndedEvent<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new ShowInfiniteLivesGift());

			globalMapFlowManager.AddMapFlowEvent(new ShowMarathonEndMessage());

			// Starter Pack pop-up
			globalMapFlowManager.AddMapFlowEvents(
				new Map.StarterPackBadgeIntroductionFlow<GlobalMap>()
			);
			globalMapFlowManager.AddMapFlowEvent(new ShowStarterPackPopup());

			globalMapFlowManager.AddMapFlowEvent(new OnAfterTutorials());
			globalMapFlowManager.AddMapFlowEvent(new ShowPromoTutorial());
			globalMapFlowManager.AddMapFlowEvent(new Show400VoucherTutorial());
			globalMapFlowManager.AddMapFlowEvent(new Check50thCelebrationGift());
			globalMapFlowManager.AddMapFlowEvent(new ShowTournamentLeaderBoardFirstTime<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new ShowFinalTournamentLeaderBoard<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new ShowTournamentRewards<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new TournamentEnded<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new TeamTournamentShowLeaderBoardFirstTimeEvent<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new ShowFinalTeamTournamentLeaderBoardEvent<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new TeamTournamentShowRewardsEvent<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new TeamTournamentEndedEvent<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new ShowFinalEoCTournamentLeaderBoard<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new ShowEoCTournamentRewards<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new EoCTournamentEnded<GlobalMap>());
			// Each ExtraLives entry adds its own prolongation, first-apply and ending events, so
			// three events are registered per entry.
			foreach (var extraLives in The.EventManager.ExtraLives)
			{
				globalMapFlowManager.AddMapFlowEvent(new Map.ExtraLivesProlongationEvent<GlobalMap>(extraLives));
				globalMapFlowManager.AddMapFlowEvent(new Map.ExtraLivesFirstApplyEvent<GlobalMap>(extraLives));
				globalMapFlowManager.AddMapFlowEvent(new Map.ExtraLivesEndingEvent<GlobalMap>(extraLives));
			}

			globalMapFlowManager.AddMapFlowEvent(new Map.DecorativeEventEnded<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new Map.DecorativeEventLiteEnded<GlobalMap>());
			// The bingo ball counter badge is registered only while the board is still incomplete;
			// the win, end and diagram events are added regardless.
			if (!Bingo.IsBoardCompleted())
			{
				globalMapFlowManager.AddMapFlowEvent(new Bingo.BingoBadgeBallsCounterEvent<GlobalMap>(The.EventManager.ActualBingo, Root, this));
			}

			globalMapFlowManager.AddMapFlowEvent(new Bingo.OpenBingoEventDialogOnWinEvent<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new Bingo.BingoEventEnded<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new Bingo.BingoShowDiagramOnCompleteLastCity(this));
			globalMapFlowManager.AddMapFlowEvent(new VipAccountActivation<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new ShowPopups());

			if (The.Config.UseNewPuzzleCollections)
			{
				// Only puzzle cities whose bundle is not yet installed get an after-download
				// event. If none qualify, nothing is added.
				PuzzleCollectionsAfterDownloadEvent[] events =
					cityInfoChain
						.OfType<PuzzleCityInfo>()
						.Where(info => !info.GetBundle().Installed)
						.Select(info => new PuzzleCollectionsAfterDownloadEvent(info.City))
						.ToArray();
				if (events.Length > 0)
				{
					globalMapFlowManager.AddMapFlowEvents(events);
				}
			}

			globalMapFlowManager.AddMapFlowEvent(new Map.CascadeEventThresholdNotPassedFlow<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new Map.TicketManiaEndedEvent<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new Map.GoldenOfferPromoFlow<GlobalMap>());
			globalMapFlowManager.AddMapFlowEvent(new Map.GoldenOfferAfterPurchaseFlow<GlobalMap>());

			globalMapFlowManager.AddMapFlowEvent(new IslandMiniGameStartTutorial());
			globalMapFlowManager.AddMapFlowEvent(new TicketManiaFlyToCity());
			globalMapFlowManager.AddMapFlowEvent(new IslandNewAreaAvailiableTutorial());
			globalMapFlowManager.AddMapFlowEvent(new IslandNewMonumentStatueTutorial());
			globalMapFlowManager.AddMapFlowEvent(new IslandUpgradesReminderTutorial2());
			globalMapFlowManager.AddMapFlowEvent(new IslandReminderTutorial());

			globalMapFlowManager.AddMapFlowEvent(new EventEnded<Backpack>(The.EventManager.Backpack));
			globalMapFlowManager.AddMapFlowEvent(new EventEnded<TimeTrialEvent>(The.EventManager.TimeTrialEvent));
			globalMapFlowManager.AddMapFlowEvent(new FTUEJourneyEndedEvent<GlobalMap>());
			if (The.Config.NewAvatarsEnabled)
				globalMapFlowManager.AddMapFlowEvent(new AvatarTutorialCityFlowEvent());

			globalMapFlowManager.AddMapFlowEvent(new FlowFinished());
		}

		bool SidePanelOpened
		{
			get
			{
				return slideController.IsOpened;
			}
			set
			{
				// Assigning the current state does nothing, so Open or Close is never re-triggered
				// on a panel already in that state.
				if (slideController.IsOpened == value)
					return;

				if (value)
				{
					slideController.Open();
				}
				else
				{
					slideController.Close();
				}
			}
		}
		/// <summary>
		/// Fixed by PrepareSidePanelOptions, which also chooses between the SidePanelNew and
		/// SidePanel widgets from the same value.
		/// </summary>
		public bool IsSidePanelWithImages { get; private set; }

		void PrepareCitySlotTemplates()
		{
			// Needs sidePanel to be chosen first by PrepareSidePanelOptions.
			var itemGroup = sidePanel.Find<Lime.Frame>("ItemGroup");
			citySlotTemplate = itemGroup.Find<Widget>("CitySlotTemplate");
			curCitySlot = itemGroup.Find<Widget>("CurrentCitySlot");
			nextDestinationSlot = itemGroup.Find<Widget>("NextDestinationSlot");
			var stateLabel = nextDestinationSlot.Find<SimpleText>("StateLabel");
			stateLabel.OverflowMode = TextOverflowMode.MinifyAndCut;
			stateLabel.Layer = 3;
			nextDestinationSlot.Find<SimpleText>("Timer").OverflowMode = TextOverflowMode.MinifyAndCut;
			// The three slot widgets are unlinked from ItemGroup so they do not show as list
			// entries themselves. PrepareCityListSlotsAsync later places the current and
			// next-destination slots directly and clones the generic template for every other
			// city.
			nextDestinationSlot.Unlink();
			curCitySlot.Find<SimpleText>("Timer").OverflowMode = TextOverflowMode.MinifyAndCut;
			curCitySlot.Unlink();
			citySlotTemplate.Find<SimpleText>("Timer").OverflowMode = TextOverflowMode.MinifyAndCut;
			citySlotTemplate.Unlink();
		}

		void PrepareSidePanelOptions()
		{
			// The image list is used only if all five checks pass: the mode is not Disabled, the
			// CityList bundle is installed and attached, its stored version equals the expected
			// version, and the player prefers the image list.
			IsSidePanelWithImages = The.Config.CityListWithImagesEnabled != CityListWithImagesMode.Disabled &&
                DLCBundles.CityList.Installed &&
                DLCBundles.CityList.Attached &&
                BundleSettings.Instance.GetBundleVersion(DLCBundles.CityList.Name) == DLCBundles.CityList.Version &&
                The.Progress.CityListWithImagesPrefered;

			sidePanel = IsSidePanelWithImages ? Root["SidePanelNew"] : Root["SidePanel"];
		}

		List<CityInfo> SelectCompletedReskinnableCities()
		{
			List<CityInfo> cachedReskinnableCitiesCompleted = new List<CityInfo>();

			var cities = cityInfoChain
			.OfType<ActualCityInfo>()
			.Where(info => info.City.IsWeekendGetawayCity() || info.City.IsPuzzleEventCity());

			foreach (CityInfo city in cities)
			{
				// A city with no reskinnable config is left out, because the null-conditional
				// result is compared with true.
				if (ReskinnableCityConfig.GetConfig(city.City)?.IsCompleted() == true)
				{
					cachedReskinnableCitiesCompleted.Add(city);
				}
			}

			return cachedReskinnableCitiesCompleted;
		}

		/// <summary>
		/// Builds the list synchronously and returns it; nothing is added to the view here. The
		/// pairs are consumed later by RefillCityListPageTask.
		/// </summary>
		List<(CityInfo, Widget)> PrepareCityListSlotsAsync(List<CityInfo> cachedReskinnableCitiesCompleted)
		{
			System.Diagnostics.Stopwatch timer = System.Diagnostics.Stopwatch.StartNew();
			Logger.Write("[GlobalMap] PrepareCityListSlotsAsync");

			List<(CityInfo, Widget)> preparedSlots = new List<(CityInfo, Widget)>();

			// Iterate all cities
			foreach (CityInfo cityInfo in this.cityInfoChain)
			{
				// The island and completed weekend-getaway or puzzle-event cities get no slot, so
				// they are absent from the city list.
				if (cityInfo is BuildYourIslandCityInfo || cachedReskinnableCitiesCompleted.Contains(cityInfo))
				{
					// For Island, dont preserve equal or greater `cityInfo.Index` slot
					continue;
				}

				Widget cityInfoSlot;
				// The current city and the next destination reuse their dedicated prepared slots.
				// Every other city gets a fresh clone of the template, with the city's Id as the
				// widget Id.
				if (cityInfo == this.curCityInfo)
				{
					cityInfoSlot = this.curCitySlot;
				}
				else if (cityInfo == nextDestinationInfo)
				{
					cityInfoSlot = nextDestinationSlot;
				}
				else
				{
					cityInfoSlot = citySlotTemplate.Clone<Widget>();
					cityInfoSlot.Id = cityInfo.Id;
				}
				preparedSlots.Add((cityInfo, cityInfoSlot));
			}

			timer.Stop();
			// Logs the elapsed build time in milliseconds.
			Logger.Write($"[GlobalMap] PrepareCityListSlotsAsync completed : {timer.ElapsedMilliseconds}");

			return preparedSlots;
		}

		bool IsAdvertisementReady()
		{
			// An ad is only offered while the shipping location has an ad ready and at least one
			// boat is still travelling.
			return The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.ResourceShipping) &&
				   boats.Any(b => !b.Arrived);
		}

		/// <summary>
		/// Polls every frame for as long as the side panel's task runs. adBadgeShown remembers the
		/// last state, so show and hide animations fire only on a change. For example, if an ad
		/// becomes ready while the panel is closed, only the slider badge is shown.
		/// </summary>
		IEnumerator<object> HandleAdBadgeEnable()
		{
			bool adBadgeShown = false;
			while (true)
			{
				bool isAdReady = IsAdvertisementReady();
				if (isAdReady && !adBadgeShown)
				{
					adBadgeShown = true;
					if (sidePanelFullyOpened)
						sidePanel.RunAnimation("Show", "SidePanelAdBtnShow/Hide");
					else
						sidePanel.RunAnimation("Show", "SliderAdBtnShow/Hide");
				}
				else if (!isAdReady && adBadgeShown)
				{
					adBadgeShown = false;
					// Hiding plays both badge variants, because the panel may have been opened or
					// closed since the badge was shown.
					sidePanel.RunAnimation("Hide", "SliderAdBtnShow/Hide");
					sidePanel.RunAnimation("Hide", "SidePanelAdBtnShow/Hide");
				}

				foreach (var boat in boats)
				{
					
					// A boat that has arrived, or any boat when no ad is ready, loses its ad
					// button. The per-boat IsAdvertisementShown flag keeps the hide animation from
					// replaying each frame.
					if (!isAdReady || boat.Arrived)
					{
						if (boat.IsAdvertisementShown)
						{
							boat.IsAdvertisementShown = false;
							boat.slot.RunAnimation("Hide", "AdBtnShow/hide");
						}

						continue;
					}
					
					if (!boat.Arrived && isAdReady && !boat.IsAdvertisementShown)
					{
						boat.IsAdvertisementShown = true;
						boat.slot.RunAnimation("Show", "AdBtnShow/hide");
					}
				}

				yield return null;
			}
		}

		IEnumerator<object> SetupSidePanel()
		{
			// In Mixed mode, only the list without images plays the New state. Any other mode
			// plays Old.
			if (The.Config.CityListWithImagesEnabled == CityListWithImagesMode.Mixed) {
                if (!IsSidePanelWithImages)
					sidePanel["CityList"].RunAnimation("New", "OldAndNew");
            } else {
                sidePanel["CityList"].RunAnimation("Old", "OldAndNew");
            }
			sidePanel.Visible = true;

			var sidePanelButton = sidePanel.Find<Button>("SidePanelButton");
			var panel = sidePanel["SidePanelStuff"];
			sidePanelFullyOpened = false;
			bool sidePanelUiHidden = false;
			// The panel slides left by its own width, and sidePanelButton toggles it.
			slideController = new SlideController(panel, panel.Width, Vector2.Left, panel) {
				ToggleButton = sidePanelButton
			};
			// Opening has two subscribers added with +=, while Opened and Hidden are assigned, so
			// a later assignment would replace those handlers.
			slideController.Opening += () => {
				// The rest of the UI is hidden only the first time opening starts from closed.
				// Hidden restores it whenever it was hidden, so the two calls stay paired.
				if (!sidePanelFullyOpened) {
					Root["Ui"].RunAnimation("Hide");
					Root["ControlPanelGroup"].RunAnimation("Hide", "Show/Hide");
					currentCityNavigationButton?.HideButtonSecurely();
					sidePanelUiHidden = true;
				}
				// The slider badge is hidden as the panel starts opening. The Opened handler then
				// shows the in-panel badge once opening completes.
				if (IsAdvertisementReady()) {
					sidePanel.RunAnimation("Hide", "SliderAdBtnShow/Hide");
				}
			};


			slideController.Opening += () => OnOpenSidePanel(false);
			slideController.Dragging += () => OnOpenSidePanel(isDragging: true);
			slideController.Opened = () => {
				sidePanelFullyOpened = true;
				// Cascade event scores are applied silently both when the panel finishes opening
				// and when the hidden UI is restored.
				The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
				if (IsAdvertisementReady()) {
					sidePanel.RunAnimation("Show", "SidePanelAdBtnShow/Hide");
				}
			};
			slideController.Hidden = () => {
				if (sidePanelUiHidden) {
					Root["Ui"].RunAnimation("Show");
					Root["ControlPanelGroup"].RunAnimation("Show", "Show/Hide");
					currentCityNavigationButton?.ShowButtonSecurely();
					The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
				}
				// Reset after the check above, so the restore block runs once per hide.
				sidePanelUiHidden = false;
				sidePanelFullyOpened = false;
				// After closing, the badge moves from the panel back to the slider, mirroring the
				// Opened handler.
				if (IsAdvertisementReady()) {
					sidePanel.RunAnimation("Hide", "SidePanelAdBtnShow/Hide");
					sidePanel.RunAnimation("Show", "SliderAdBtnShow/Hide");
				}
			};
			sidePanelButton.Tasks.Add(CityListButtonTask());

			// The steps are separated by yielded frames so setup is spread over several frames.
			// The ad badge task is started only after the boat list page is set up.
			yield return SetupCityListPage();
			yield return null;
			SetupBoatListPage();
			yield return null;
			SetupCityListTypeButtons();
			sidePanel.Tasks.Add(HandleAdBadgeEnable());
		}

		IEnumerator<object> SetupCityListPage()
		{
			var itemGroup = sidePanel.Find<Lime.Frame>("ItemGroup");
			// The image list scrolls to an item at twice the velocity of the text list.
			cityListView = new CityListView(itemGroup, ScrollDirection.Vertical) {
				ScrollWhenContentFits = false,
				// It was equalto `Screen.PhysicalHeight`, but it causes the problem that it cant scroll to the city when IsSmallResolution is true
				// The real physical height are not applied at this point
				ScrollToItemVelocity = IsSidePanelWithImages ? 48000 : 24000
			};
			itemGroup.ClipChildren = ClipMethod.ScissorTest;
			sidePanel["BtnCityListPage"].Clicked = () => SelectSidePanelPage(SidePanelPage.CityList);

			yield return RefillCityListPageTask();
		}

		/// <summary>
		/// Adds the prepared slots 20 per frame. For example, 45 slots yield after the 20th and
		/// 40th and then finish. cityInfoChainSlots is emptied at the end, so it has to be filled
		/// again before another refill, since the view itself is cleared at the start.
		/// </summary>
		IEnumerator<object> RefillCityListPageTask()
		{
			cityListView.Clear();

			int chunkSize = 20;
			int i = 0;
			foreach ((CityInfo cityInfo, Widget slot) in this.cityInfoChainSlots)
			{
				SetupCitySlot(cityInfo, slot);
				cityListView.Add(slot);

				if (++i % chunkSize == 0)
				{
					yield return null;
				}
			}

			this.cityInfoChainSlots.Clear();
		}

		IEnumerator<object> CityListButtonTask()
		{
			// Collects the panel's content widgets except the toggle button and the list-type
			// button, which stay visible when the rest is hidden.
			List<Widget> content = sidePanel["SidePanelStuff"]["Widget"].Nodes.Select(n => n.AsWidget).Where(n => n != null
				&& n.Id != "SidePanelButton"
				&& n.Id != "BtnCityListType").ToList();
			Widget panel = sidePanel["SidePanelStuff"];
			bool isVisible = true;
			bool listIsOpened = false;
			while (true) {
				// Keeps the toggle's Check animation in step with the slide controller. The
				// listIsOpened flag makes each animation run once per state change.
				if (slideController.IsOpened && !listIsOpened) {
					sidePanel["SidePanelButton"]["Check"].RunAnimation("Checked");
					listIsOpened = true;
				} else if (slideController.IsClosed && listIsOpened) {
					sidePanel["SidePanelButton"]["Check"].RunAnimation("Unchecked");
					listIsOpened = false;
				}

				// The panel counts as visible while its left edge is inside the world width. Once
				// it slides fully past the right edge, its content is hidden.
				var currentlyVisible = panel.GlobalPosition.X < The.World.Size.X;
				if (isVisible != currentlyVisible) {
					isVisible = currentlyVisible;
					if (panel.CurrentAnimation != "Opened")
						panel.RunAnimation("Opened");
					foreach (var c in content)
						c.Visible = currentlyVisible;
				}

				// Too lazy to watch for changes
				yield return null;
			}
		}

		void CityListOrientationChanged()
		{
			// Only a list that is currently scrolling is reset, and it then jumps straight back to
			// the selected city slot.
			if (cityListView != null && cityListView.IsScrolling())
			{
				cityListView.ResetScroll();
				if (selectedCitySlot != null)
				{
					cityListView.ScrollToItem(selectedCitySlot, true);
				}
			}

			// The null-conditional call allows this to run before SetupSidePanel has created the
			// controller.
			slideController?.OrientationChanged();
		}

		void SetupCitySlotEvents(CityInfo cityInfo)
		{
			SetupCitySlotEventsForCityList(cityInfo, FindCitySlot(cityInfo));
		}

		void SetupCitySlotEventsWithoutImages(CityInfo cityInfo, Widget widget, bool isPlaygroup = false)
		{
			var events = widget["Events"];
			var template = events["Icon01"];

			List<string> eventIcons = GetActualEventsIconsNames(cityInfo);
			// Walks backwards so RemoveAt does not skip entries. Names without a matching marker
			// on the Icon01 template are dropped with a warning.
			for (int i = eventIcons.Count - 1; i >= 0; i--)
			{
				if (template.DefaultAnimation.Markers.TryFind(eventIcons[i]) == null)
				{
					Logger.Warn($"Failed to set up {eventIcons[i]} icon in {widget.Id} widget!");
					eventIcons.RemoveAt(i);
				}
			}

			bool foundBackpack = false;

			if (cityInfo is ActualCityInfo)
			{
				// The backpack icon is set up on the Events widget separately from the named icon
				// list, and only for actual cities where the suitable backpack is active.
				Backpack bestBackpack = Backpack.GetSuitableBackpack(cityInfo.City);
				foundBackpack = bestBackpack.IsActiveInCity(cityInfo.City, The.Progress);

				if (foundBackpack)
					bestBackpack.SetupGlobalMapIcon(events);
			}

			// Keeps at most the first two icon names and logs each extra one. For example, four
			// valid names lose indices 3 and 2.
			for (int i = eventIcons.Count - 1; i >= 2; i--)
			{
				Logger.Write($"[Warning]: Skipping {eventIcons[i]} icon on city {cityInfo.City} slot!");
				eventIcons.RemoveAt(i);
			}

			bool hasEvents = !Toolbox.IsNullOrEmpty(eventIcons);

			// The EventMode look applies only to the text-only list, never to the playgroup or the
			// image list.
			if (hasEvents && !isPlaygroup && !IsSidePanelWithImages)
				widget.RunAnimation("EventMode", "TextMode");

			// The events block follows the icon count after trimming: 0 gives None, 1 gives One
			// and 2 gives Two.
			string eventsBlock = "None";
			if (eventIcons.Count == 1)
				eventsBlock = "One";
			else if (eventIcons.Count == 2)
				eventsBlock = "Two";
			events.RunAnimation(eventsBlock);

			for (int i = 0; i < eventIcons.Count; i++)
			{
				if (i < 2)
				{
					events["Icon0" + (i + 1)].RunAnimation(eventIcons[i]);
					// The gold fever marker is shown only beside a DailyEvent icon, and it follows
					// that city's daily event state.
					if (eventIcons[i] == "DailyEvent") {
						widget["IsGoldFever"].Visible = The.Progress.GetCityData(cityInfo.City).DailyEvent.IsGoldFever;
					}
				}
			}

			Widget cityNameGroup;
			if (widget.TryFind("CityNameGroup", out cityNameGroup))
			{
				// We start hiding event icons if city only has one, and that one is city area. This is the reason for a hardcoded animation.
				if (eventIcons.Count == 1 && cityInfo.IsEventCity() && foundBackpack)
				{
					cityNameGroup.RunAnimation("NoEvents");
				}
				else
				{
					cityNameGroup.RunAnimation(hasEvents ? "HasEvents" : "NoEvents");
				}
			}
		}

		/// <summary>Takes the ended Magic Hat's badge off the map.</summary>
		public void OnMagicHatEnded() => BadgeManager.RemoveFirstBadgeOfType<MagicHat.Badge>();

		/// <summary>Keeps an island's pin shown while the island is visible, every frame.</summary>
		IEnumerator<object> IslandsPinsTracker(CityInfo cityInfo)
		{
			// The pin is looked up once. The loop never exits, so it keeps updating visibility
			// until the task running it is stopped.
			var pin = FindPin(cityInfo);
			while (true) {
				pin.Visible = IsPinVisible(cityInfo);
				yield return null;
			}
		}
	}
}

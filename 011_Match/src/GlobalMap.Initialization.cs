/*
 * Builds and rebuilds the global map dialog. Create disables config reloading and starts loading;
 * the constructor stores the mode flags, and InitializeTask builds the ordered chain of city
 * infos, prepares the city list slots on the asset thread pool and then runs Loading. Loading
 * wires the globe viewport, camera, passport button, events and per-frame handlers, then branches
 * into exactly one of four modes: intro, island minigame, main menu or the regular map. Config
 * reloads and some bundle attachments only raise a reload flag, which ReinitializationTask acts on
 * by rebuilding the chain, pins, slots and badges while keeping the selected city popup where it
 * can. HideMap and ShowHiddenMap toggle visibility, or reopen the map if it closed while hidden.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics;
using Yuzu;
using TravelMatch.Types;
using Match.ScreensAndDialogs.GameScreen;
using Match.BuildYourIsland.TicketMania;

namespace Match
{
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		private readonly List<Boat> boats = new List<Boat>();
		/// <summary>
		/// Always the first entry of cityInfoChain, because InitCityInfoChain adds it right after
		/// clearing the chain.
		/// </summary>
		private BuildYourIslandCityInfo buildYourIslandCityInfo = new BuildYourIslandCityInfo();
		/// <summary>
		/// Ordered list of every city info shown on the map; InitCityInfoChain clears and refills
		/// it on each initialization and reinitialization.
		/// </summary>
		private readonly CityInfoChain cityInfoChain = new CityInfoChain();
		/// <summary>
		/// Shared by every download watcher so that a chain rebuild can stop all of the previous
		/// watchers at once.
		/// </summary>
		private readonly object watchCityDownloadingTaskTag = new object();

		private readonly SerializableTexture PinLockedTexture = new SerializableTexture("Shell/GlobalMap/PinRed");
		private readonly SerializableTexture PinTexture = new SerializableTexture("Shell/GlobalMap/Pin");
		private readonly SerializableTexture PinPlayTexture = new SerializableTexture("Shell/GlobalMap/PinPlay");
		private readonly SerializableTexture PinGoldCheckMarkTexture = new SerializableTexture("Shell/GlobalMap/CheckGold");

		private readonly SerializableTexture PinPromoTexture = new SerializableTexture("Shell/GlobalMap/PinPromo");
		private readonly SerializableTexture PinPromoPlayTexture = new SerializableTexture("Shell/GlobalMap/PinPromoPlay");

		private readonly SerializableTexture PinVladivostokTexture = new SerializableTexture("Shell/GlobalMap/Vladivostok");
		private readonly SerializableTexture PinVladivostokLockedTexture = new SerializableTexture("Shell/GlobalMap/VladivostokLocked");
		private readonly SerializableTexture PinSeattleTexture = new SerializableTexture("Shell/GlobalMap/SeattlePin");
		private readonly SerializableTexture PinSeattleLockedTexture = new SerializableTexture("Shell/GlobalMap/SeattlePinRed");
		private readonly SerializableTexture PinKeyWestTexture = new SerializableTexture("Shell/GlobalMap/KeyWest");
		private readonly SerializableTexture PinKeyWestLockedTexture = new SerializableTexture("Shell/GlobalMap/KeyWestLocked");
		/// <summary>
		/// Pairs of city info and list widget, replaced as a whole by InitializeTask and
		/// ReinitializationTask once PrepareCityListSlotsAsync returns.
		/// </summary>
		private List<(CityInfo, Widget)> cityInfoChainSlots = new List<(CityInfo, Widget)>();
		private List<Node3D> pins = new List<Node3D>();
		/// <summary>
		/// Current globe zoom, changed through SetScale; ShowIntroTask polls it until it reaches
		/// 1.15.
		/// </summary>
		private float scale = 1f;
		/// <summary>
		/// Cleared in Loading for the intro, island minigame and main menu modes, so it stays true
		/// only on the regular map.
		/// </summary>
		private bool autoRestoreScale = true;
		private List<Social.SocialUser> fbFriends = new List<Social.SocialUser>();
		private List<Widget> fbAvatarSlots = new List<Widget>();

		List<Tuple<ITexture, bool>> preloadedTexturesHandlers = new List<Tuple<ITexture, bool>>();

		/// <summary>
		/// Shared by InitializeTask to time both the worker-thread slot preparation and Loading;
		/// each phase restarts it.
		/// </summary>
		private Stopwatch stopWatch = new Stopwatch();

		public static bool AllCitiesAreUnlocked { get; private set; }

		/// <summary>
		/// IsReinitializationInProgress reports true while any Root task carries this tag.
		/// </summary>
		private object reinitializeTag = new object();

		private object islandPinTrackerTag = new object();

		public GlobeCamera Camera { get { return camera; } }

		private List<(CityInfo, Widget)> pendingTimeoutCities = new List<(CityInfo, Widget)>();

		private Vector2 previousOffset = Vector2.Zero;
		private readonly object mutableCityPinControllerTag = new object();
		private readonly object weekendGetawayCityPinControllerTag = new object();
		private readonly object birthday7CityPinControllerTag = new object();

		public float Scale => scale;

		public PopupManager PopupManager { get; private set; }

		public bool DisableBackButtonHandling { get; set; }

		public bool RestrictConfigReload { get; set; }
		public static bool MinigameFromReopen { get; set; }

		string QAServer = "http://f2p-qa.example/WorldSaga1";
		string STServer = "http://f2p-st.example/WorldSaga";
		string ProdServer = "http://f2p.example/WorldSaga";
		string currentServer = RemoteStorage.ServerUrl;
		RenratecCrossPromoGames selectedPromo = RenratecCrossPromoGames.None;

		private readonly object ReopenAfterLoadTaskTag = new object();
		/// <summary>
		/// Read once, when the field initializer runs during construction.
		/// </summary>
		private int currentMsgCount = BFGServices.Request.GetCount();
		private string CcsUpdateTaskTag = "BFGCCS";
		private readonly object LiveOpsLiteAttractionAnimationTaskTag = new object();

		public void HideMap()
		{
			// Only hides the root and records the fact; the dialog stays open, so ShowHiddenMap
			// can bring it back.
			Root.Visible = false;
			isHidden = true;
		}

		public void ShowHiddenMap()
		{
			// Without the isHidden flag a stray call would reopen a map that was closed for
			// another reason.
			if (!isHidden)
				return;

			isHidden = false;

			// A map that closed while hidden cannot just be made visible again, so it is reopened
			// instead.
			if (closing || IsClosed)
			{
				ReopenClosedMap();
				return;
			}

			Root.Visible = true;
		}

		private void InitCityInfoChain()
		{
			// Resets comingSoonCityInfo first so a rebuild never keeps a stale entry. Chain order:
			// island, Gummy Olympics, puzzle event cities, promo cities, progression cities, then
			// the coming-soon entry.
			var stopwatch = Stopwatch.StartNew();
			Logger.Write("[GlobalMap]: InitCityInfoChain called");
			comingSoonCityInfo = null;
			cityInfoChain.Clear();
			cityInfoChain.Add(buildYourIslandCityInfo);

			// && binds tighter than ||, so this reads as (bundle attached and event active now) or
			// (event not completed and bundle downloadable).
			if (DLCBundles.GummyOlympics.Attach() && The.EventManager.GummyOlympics.IsActiveInCurrentTime()
				|| !The.EventManager.GummyOlympics.IsCompleted() && The.EventManager.GummyOlympics.CanDownloadBundle())
			{
				var cityInfo = new GummyOlympicsCityInfo();
				cityInfoChain.Add(cityInfo);
				// The tracker reloads the city state once the pin becomes viewable, for an event
				// that is in the chain but has not visibly started.
				Root.Tasks.Add(GummyOlympicsCityInfoTrackerTask(cityInfo));
			}

			// While the marble event blocks other events, no puzzle event or promo cities are
			// added at all.
			if (!The.EventManager.MarbleEvent.IsBlockingEvents())
			{
				var eventCities = from city in Toolbox.GetEnumValues<City>() where city.IsEventCity() && city.IsAvailable() select city;

				// A puzzle city stays listed while it is unlocked, or while its unlock timeout has
				// not been handled yet.
				var notReadyYetPuzzleEventCities = from city in eventCities where city.IsPuzzleEventCity() &&
					// Skip handled city
					(city.IsUnlocked() || !city.Data(The.Progress).UnlockTimeoutHandled) select city;

				var promoCities = from city in eventCities where !city.IsPuzzleEventCity() && city.IsUnlockedByPromo() select city;

				foreach (var city in notReadyYetPuzzleEventCities)
				{
					cityInfoChain.Add(new PuzzleCityInfo(city));
				}

				foreach (var city in promoCities)
				{
					cityInfoChain.Add(new ActualCityInfo(city));
				}
			}


			// Numbers progression cities from 1. After the loop it holds the count plus one, which
			// the coming-soon entry receives; with three cities they get 1, 2 and 3 and the dummy
			// gets 4.
			int unlockedCityCount = 1;
			foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow())
			{
				cityInfoChain.Add(new ProgressionCityInfo(city, unlockedCityCount));
				unlockedCityCount++;
			}

			if (CityExtensions.IsAvailable(City.Asuncion))
			{
				this.comingSoonCityInfo = new DummyCityInfo("Valencia", "[32929]Valencia", City.Asuncion, unlockedCityCount);
			}
			else
			{
				// In-flow cities in enum order. Example: with [A, B, C] and only A and B
				// available, lastIndex is 1, so C is announced as coming soon and anchored to B.
				// With none available, lastIndex is -1 and no dummy is made.
				var availableCities = Toolbox.GetEnumValues<City>().Where(c => c.IsInFlow()).ToList();
				int lastIndex = availableCities.FindLastIndex(c => c.IsAvailable());
				if (lastIndex >= 0)
				{
					var nextLaunchedCity = availableCities[lastIndex + 1];
					this.comingSoonCityInfo = new DummyCityInfo(nextLaunchedCity.Id(), nextLaunchedCity.GetLocalizationName(), availableCities[lastIndex], unlockedCityCount);
				}
			}

			cityInfoChain.Add(comingSoonCityInfo);

			// Stops the watchers from the previous build so that rebuilding the chain does not
			// leave duplicates.
			Root.Tasks.StopByTag(watchCityDownloadingTaskTag);
			foreach (var info in cityInfoChain)
			{
				var bundle = info.GetBundle();
				// Watches only bundles that are not installed, and never during the intro; puzzle
				// city infos are watched but get no completion callback.
				if (bundle != null && !bundle.Installed && !intro)
				{
					if (!(info is PuzzleCityInfo))
					{
						bundle.DownloadCompletionCallback = BundleDownloadingCompleted;
					}
					Root.Tasks.Add(WatchCityDownloadingTask(info, bundle), watchCityDownloadingTaskTag);
				}
			}

			stopwatch.Stop();
			Logger.Write($"[GlobalMap]: InitCityInfoChain completed : {stopwatch.ElapsedMilliseconds}");
		}

		IEnumerator<object> GummyOlympicsCityInfoTrackerTask(GummyOlympicsCityInfo cityInfo)
		{
			// Returns at once if the pin is already viewable. Otherwise it polls every frame and
			// calls ReloadCityState exactly once.
			if (cityInfo.CanPinBeViewed())
				yield break;

			while (true)
			{
				// Keep track when it starts actually
				if (cityInfo.CanPinBeViewed())
				{
					ReloadCityState(cityInfo.City);
					break;
				}

				yield return null;
			}
		}

		private void DisableTutorialsIfNecessary()
		{
			// When map tutorials are disabled, each map tutorial type is recorded as already
			// shown.
			if (!GlobalMapTutorialsDisabled)
				return;
			var tutorials = new[] {
				Tutorial.TutorialType.GlobalMapPlayButton,
				Tutorial.TutorialType.GlobalMapPinPick,
				Tutorial.TutorialType.GlobalMapPinchZoom,
				Tutorial.TutorialType.GlobalMapRotation,
				Tutorial.TutorialType.GlobalMapSidePanel,
				Tutorial.TutorialType.GlobalMapSidePanelPage,
				Tutorial.TutorialType.GlobalMapCitySlot,
			};
			foreach (var t in tutorials)
				The.Progress.ShownTutorials.AddOnce((int)t);
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// Templates and the city chain must exist before the current city info and the next
			// destination are looked up.
			PrepareSidePanelOptions();
			PrepareCitySlotTemplates();
			InitCityInfoChain();
			if (The.Config.NewAvatarsEnabled && The.Progress.UserAvatar.IsInvalid(The.Progress))
				The.Progress.InvalidateUserAvatar();

			curCityInfo = GetCurrentCityInfo();
			nextDestinationInfo = cityInfoChain.Next(curCityInfo);

			// Computed before the worker lambda runs, and passed into it.
			var cachedReskinnableCompleted = SelectCompletedReskinnableCities();
			yield return AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(() =>
			{
				stopWatch.Restart();
				cityInfoChainSlots = PrepareCityListSlotsAsync(cachedReskinnableCompleted);
				Logger.Debug($"LoadingAsync completed in {stopWatch.ElapsedMilliseconds}ms");
				stopWatch.Stop();
				// Re-enables config reloading only after the slots are built, undoing the
				// switch-off in Create unless reloading is restricted.
				if (!RestrictConfigReload)
					CfgManager.ReloadingConfigAllowed = true;
			});

			stopWatch.Restart();
			yield return Loading();
			InitOnGlobalMapEnteredMapEvents();
			Logger.Debug($"Loading completed in {stopWatch.ElapsedMilliseconds}ms");
			stopWatch.Stop();
		}

		public static GlobalMap Create(bool mainMenu = false, bool showPopups = true, bool intro = false, bool showManually = false, bool openedFromEoC = false, bool showDownloadError = false, Action<GlobalMap> loaded = null, bool islandMiniGame = false, bool restrictConfigReload = false)
		{
			// Config reloads stay off during loading; InitializeTask turns them back on after slot
			// preparation.
			if (!restrictConfigReload)
				CfgManager.ReloadingConfigAllowed = false;

			var gm = new GlobalMap(mainMenu, showPopups, intro, showManually, openedFromEoC, showDownloadError, islandMiniGame) { RestrictConfigReload = restrictConfigReload };
			// The optional callback receives the new map once its Loaded event fires.
			gm.Loaded += () => loaded?.Invoke(gm);
			gm.StartLoading();
			return gm;
		}

		private GlobalMap(bool mainMenu = false, bool showPopups = true, bool intro = false, bool showManually = false, bool openedFromEoC = false, bool showDownloadError = false, bool islandMiniGame = false)
			: base("Shell/GlobalMapNewCamera", null, Layer.Screen, showManually, DataTracking.PurchaseLocation.GlobalMap)
		{
			GlobalMap.MinigameFromReopen = false;

			// A NaN globe scale falls back to 1.15.
			if (Toolbox.IsNaN(The.Progress.GlobeScale))
				The.Progress.GlobeScale = 1.15f;

			this.intro = intro;
			this.islandMiniGame = islandMiniGame;
			this.showPopups = showPopups;
			this.mainMenu = mainMenu;
			// Bundle updates are allowed only when popups are not shown.
			this.canUpdateBundles = !showPopups;
			this.suppressEoCTournamentPromo = openedFromEoC;
			this.showDownloadError = showDownloadError;
			The.Progress.InvalidateCachedCurrentCity();
			// Runs on the world task list rather than Root.
			The.World.Tasks.Add(PreloadTask);
			DisableTutorialsIfNecessary();
		}

		IEnumerator<object> Loading()
		{
			globeViewport = Root.Find<Viewport3D>("Globe");
			// The near clip plane of 100 is lowered to 10 by ShowIntroTask after its zoom.
			globeViewport.Camera.NearClipPlane = 100;
			globeViewport.Camera.FarClipPlane = 700;
			globeRoot = globeViewport.Find<Mesh3D>("Globe");
			globeRoot.HitTestTarget = true;
			globeArea = Root["GlobeArea"];
			globeArea.HitTestTarget = true;
			globeInput = globeArea.Input;

			camera = new GlobeCamera(globeViewport.Camera);

			// Waits half a second whenever the periodic update check starts.
			if (UpdateForcer.RunPeriodicCheck())
				yield return 0.5f;

			RewardCalendar.UpdateProgress();

			if (!intro)
				InitFB();

			// The badge awaiter runs after event initialization, and Advance(0) executes the first
			// step immediately.
			Root.Tasks.Add(The.EventManager.InitEvents().ContinueWith(MarbleAndDecorativeEventAndDecorativeEventLiteBadgeInitAwaiter())).Advance(0);

			Root["BGGroup"].RunAnimation("Start");

			// Resets the diffuse color to opaque white on every CommonMaterial submesh in the
			// globe viewport.
			foreach (var mesh in globeViewport.DescendantsOf<Mesh3D>())
			{
				foreach (var sub in mesh.Submeshes)
				{
					if (sub.Material is CommonMaterial material)
					{
						material.DiffuseColor = new Lime.Color4(255, 255, 255, 255);
					}
				}
			}

			yield return null;

			var btnOptions = Root["Ui/BtnOptions"];
			var clouds = Root["Map/CloudsBack"];
			var cloudsFront = Root["Map/CloudsFront"];
			var passportGroup = Root["Ui/PassportGroup"];

			btnOptions.Clicked = () => new Options(false);

			clouds.RunAnimation("Start");
			cloudsFront.RunAnimation("Start");
			passportGroup.RunAnimation("Shown");

			passportComponent = passportGroup.Components.GetOrAdd<Components.PassportBehaviourComponent>();
			passportComponent.Clicked += () =>
			{
				// Ignored while closing. Otherwise it checks in order: passport available,
				// passports suppressed, passport or puzzle bundle still downloading, and finally a
				// generic unavailable alert.
				if (!closing)
				{
					if (Toolbox.IsPassportAvailable())
					{
						BeforeClose();
						TransitionScreen.Transit(PassportTransitTask(new Passport.AutoPageSelectionStrategy(null, new Passport.OpenCityStrategy(The.Progress.GetCurrentCity(), false))));
					}
					else if (The.Progress.ShouldSuppressPassports()) {
						new AlertDialog("[11233]Reach level 26 to unlock your passport!", Layer.Alert);
					}
					else if (DLCBundles.Passport?.Downloading == true || (The.Config.UseNewPuzzleCollections && DLCBundles.PuzzleEventCommon?.Downloading == true)) {
						new AlertDialog("[24846]Your passport is being downloaded. Try to open it a few seconds later.", Layer.Alert);
					}
					else {
						new AlertDialog("[19913]Passport is not available yet", Layer.Alert);
					}
				}
			};
			passportComponent.RefreshPassportIcon();
			passportComponent.RefreshRewardsCount();

			yield return null;

			// Setup voucher counter
			voucherCounter = new ScoreUpdater(Root["TravelVouchersAmount"], 0, null);
			The.SocialManager.ProgressLoaded += ProgressUpdated;
			The.SocialManager.TrySync();

			Toolbox.LogCustomPlacement("globe_enter");
			ScreensAndDialogs.Map.Map.EnteredWithACheat = false;

			globeRoot.Rotation = Quaternion.Identity;
			// The minigame starts more zoomed in (0.87) than the other modes (0.75).
			if (islandMiniGame)
				SetScale(0.87f, false, true);
			else
				SetScale(0.75f, false, true);
			if (Toolbox.IsSkinEnabled(Skins.Birthday))
			{
				var bandGroup = Root.TryFind<Widget>("MainMenuLegacy/BirthdaySkin/BirthdaySkin/BandGroup");
				bandGroup?.TryRunAnimation("Start");
			}

			// The four branches are exclusive. Only the last, the regular map, runs the map
			// animations and the voucher and sync tasks.
			if (intro)
			{
				fbGroup = Root.TryFind<Widget>("BtnFBGroup");
				fbGroup.Visible = false;
				Root["TipGroupRotation"].Visible = false;
				autoRestoreScale = false;
				Root.Tasks.Add(ShowIntroTask()).Advance(0);
				IntroGameScreen.PreloadAssets();
				// Takes over the preloaded transition and clears the static field so it is not
				// handed to a later screen.
				introTransitionLoader = IntroGameScreen.PreloadedTransition;
				IntroGameScreen.PreloadedTransition = null;
			}
			else if (islandMiniGame)
			{
				autoRestoreScale = false;
				Root.Tasks.Add(RunMinigameTask).Advance(0);
			}
			else if (mainMenu)
			{
				autoRestoreScale = false;
				Root.Tasks.Add(MainMenuTask()).Advance(0);
			}
			else
			{
				if (Toolbox.IsSkinEnabled(Skins.Birthday))
				{
					var skin = Root.TryFind<Widget>("MainMenuLegacy/BirthdaySkin/BirthdaySkin");
					skin?.TryRunAnimation("Hidden");
				}

				Root.RunAnimation("GlobalMap");
				sidePanel.RunAnimation("Shown");
				Root["ControlPanelGroup"].RunAnimation("Shown", "Show/Hide");
				Root.Tasks.Add(UpdateVacationLabelAndVouchersTask()).Advance(0);
				Root.Tasks.Add(TrySyncWithDelayTask()).Advance(0);
			}

			if (The.EventManager.BuildYourIsland.IsActive())
			{
				The.EventManager.BuildYourIsland.StarterPack.TryStartAvailabilityCountdown();
				The.EventManager.BuildYourIsland.StarterPack.TrySkipDelay();
			}

			yield return Setup(showPopups);
			yield return null;

			SelectLang.OnLanguageChanged += ReopenWithoutCrossfade;

			// Full UI, travel jar and deeplink handling apply only to the regular map.
			if (!mainMenu && !intro && !islandMiniGame)
			{
				Root["Ui"].RunAnimation("Shown");
				Root["ControlPanelGroup"].RunAnimation("Shown", "Show/Hide");
				AddCcsButton();

				InitTravelJar();
				Root.Tasks.Add(DeeplinkTask());
			}

			Root.Updating += f => { UpdateFB(); };
			Root.Updated += OnUpdated;
			bool forceUpdateDialogActivated = false;
			// The captured local flag ensures at most one UpdateForcer dialog per map instance,
			// and only when this map is the top dialog, not closing, with popups enabled.
			Root.Updating += d =>
			{
				if (!closing && !forceUpdateDialogActivated && IsTopDialog() && !UpdateForcer.IsCheckInProgress && UpdateForcer.IsGameLocked && showPopups)
				{
					forceUpdateDialogActivated = true;
					new UpdateForcer();
				}
			};
			Root.Tasks.Add(BundlesUpdateTask);

			// Both subscriptions only raise the reload flag through RequestReinitialization rather
			// than rebuilding immediately.
			CfgManager.OnConfigReload += RequestReinitialization;
			DLCBundle.BundleAttached += DLCBundle_BundleAttached;
			var storeGroup = Root["StoreGroup"];
			storeGroup["InfiniteLives"].AttachSimpleAnimationBlender();
			storeGroup["InfiniteLives"]["Fx"].AttachSimpleAnimationBlender();
			if (WidgetFocusingManager.IsEnabled())
			{
				var wfm = new WidgetFocusingManager(Root);
				wfm.Target(Root["BtnOptions"], Root["BtnMessages"], Root["BtnLives"], Root["BtnPassport"], Root["BtnStore"]);
			}
			passportComponent.RefreshSkin();
			yield return null;
			// Runs an optimized, non-blocking collection of the generation that holds this map
			// once loading is done.
			GC.Collect(GC.GetGeneration(this), GCCollectionMode.Optimized, false);
		}

		private void DLCBundle_BundleAttached(DLCBundle bundle)
		{
			// Only the puzzle event common bundle, reskinnable city bundles and the bingo bundle
			// trigger a reload.
			if (DLCBundles.PuzzleEventCommon == bundle || DLCBundles.ReskinnableCities.ContainsValue(bundle) || bundle == DLCBundles.Bingo)
			{
				RequestReinitialization();
			}
		}

		private bool IsReinitializationInProgress() => Root.Tasks.AnyTagged(reinitializeTag);

		void RequestReinitialization()
		{
			// Only sets requestReload; the rebuild itself runs in ReinitializationTask.
			Logger.Write("[GlobalMap] Request reload");
			requestReload = true;
		}

		private IEnumerator<object> ReinitializationTask()
		{
			Logger.Write("[GlobalMap]: Reinitialization started");
			The.Progress.InvalidateCachedCurrentCity();
			// Reinitialization is skipped for the intro and the island minigame, and while the map
			// is closing unless mutableCityCrashFixDisabled is set.
			if (!intro && !islandMiniGame && (!closing || mutableCityCrashFixDisabled))
			{
				// The selection is saved before the rebuild because the city info objects are
				// recreated. Dummy entries are remembered by id, all others by City value.
				var selectedCity = default(City?);
				string cityId = null;
				if (GetSelectedCity() is DummyCityInfo dummy)
				{
					cityId = dummy.Id;
				}
				else
				{
					selectedCity = GetSelectedCity()?.City;
				}
				yield return The.EventManager.InitEvents();
				InitCityInfoChain();
				SetupPins();

				var cachedReskinnableCompleted = SelectCompletedReskinnableCities();

				// Slot preparation runs on a background task; the coroutine yields until it
				// finishes, then takes its result.
				var prepareCityListSlotsTask = System.Threading.Tasks.Task.Run(() => PrepareCityListSlotsAsync(cachedReskinnableCompleted));
				yield return prepareCityListSlotsTask.YieldUntilIsCompleted();
				cityInfoChainSlots = prepareCityListSlotsTask.Result;

				// The city list page is refilled inside a LockingFrame on Root.
				using (new LockingFrame(Root))
					yield return RefillCityListPageTask();

				if (cityInfoChain.Any(c => c.IsReskinnable()))
					InitReskinnableCities();

				InitBirthday7City();

				yield return ReinitializeBadgesTask();
				yield return MarbleAndDecorativeEventAndDecorativeEventLiteBadgeInitAwaiter();
				Logger.Write("[GlobalMap]: Reinitialize badges complete");
				// Only a dummy selection is reselected, by id. The popup is closed if nothing was
				// found, if the city left the chain or if its pin can no longer be viewed; a city
				// that still qualifies keeps its popup untouched.
				if (cityInfoPopupShown)
				{
					bool cityPinFound = false;
					if (selectedCity == null && !string.IsNullOrWhiteSpace(cityId))
					{
						var info = cityInfoChain.Find(cityId);
						if (info != null)
						{
							cityPinFound = true;
							SelectCity(info, true, true, true, true);
						}
					}
					if (selectedCity == null && !cityPinFound || selectedCity != null && cityInfoChain.Contains((City)selectedCity) == false
						|| selectedCity != null && cityInfoChain[(City)selectedCity].CanPinBeViewed() == false)
					{
						Root.Tasks.Add(CloseCityInfoPopupTask(true));
						selectedCitySlot = null;
					}
				}
			}
			Logger.Write("[GlobalMap]: Reinitialization completed!");
		}

		protected override void AdjustInterfaceSize()
		{
			base.AdjustInterfaceSize();
			var btnFriendsOnMap = Root["Ui/SidePanel"]["SidePanelButton"];
			// Centers the side panel button vertically in its parent and adds 12 on iPhone X.
			// Example: a parent 200 high places it at 100, or 112.
			var skin = (btnFriendsOnMap.Parent.AsWidget.Height / 2) + (Toolbox.IsIPhoneX() ? 12f : 0);
			btnFriendsOnMap.Position = new Vector2(btnFriendsOnMap.Position.X, skin);
		}

		IEnumerator<object> ShowIntroTask()
		{
			// Hides the regular UI, then spins and zooms the globe, and finally hands off to the
			// cruise ship levels.
			Root["SidePanel"].RunAnimation("Hidden");
			Root["ControlPanelGroup"].RunAnimation("Hidden", "Show/Hide");
			Root["Vacation"].RunAnimation("Hidden");
			Root["TravelVoucherGroup"].RunAnimation("Hidden");

			Root["Airplane/Air1"].Visible = false;

			Root["TextIntro"].RunAnimation("Show");

			camera.Yaw = 3;

			Animating = true;
			manualRotationLocked = true;

			Root.RunAnimation("ShowIntro");
			Root["BtnPlay"].Visible = false;
			SetScale(MinScale, false, true);

			float speed = 0.8f;

			var citiesToShowIntro = new List<CityInfo>() {
				cityInfoChain[City.NewYork],
				cityInfoChain[City.Paris],
				cityInfoChain[City.Sydney],
				cityInfoChain[City.SanFrancisco],
			};

			ParisPinShownOnIntro = false;


			var tasksToStop = ShowCityNamesIntro(citiesToShowIntro, default);

			float rotationLeft = 5.5f;
			while (rotationLeft > 0)
			{
				// Each frame turns the globe by delta times half pi times speed. Speed drops by
				// delta/10 per frame within [0.4, 1], so from 0.8 it reaches the 0.4 floor after
				// about four seconds; the loop ends after 5.5 radians in total.
				float rotationStep = Task.Current.Delta * Mathf.HalfPi * speed;
				camera.Yaw += rotationStep;
				rotationLeft -= rotationStep;
				speed = Mathf.Clamp(speed - Task.Current.Delta / 10, 0.4f, 1.0f);
				yield return null;
			}

			currentLookTask = Root.Tasks.Add(
				CameraRotationTask(camera.Yaw, camera.Pitch, 3.85f, 1.1f,
				speed * Mathf.HalfPi / 3.0f,
				false));

			float zoomTimer = 2;
			// Stops waiting when currentLookTask becomes null or two seconds pass, whichever comes
			// first.
			while (currentLookTask != null && zoomTimer > 0)
			{
				yield return null;
				zoomTimer -= Task.Current.Delta;
			}

			Root.Tasks.Add(ZoomTask(scale, 2f, 0.3f, true));

			// Polls each frame until the zoom task has raised scale to at least 1.15.
			while (scale < 1.15f)
				yield return null;

			camera.camera.NearClipPlane = 10;

			// Disposes only the city name tasks that are still running.
			foreach (var task in tasksToStop)
			{
				if (task != null && !task.Completed)
				{
					task.Dispose();
				}
			}

			// The config flag chooses which transition leads from the clouds into the cruise ship
			// levels.
			if (The.Config.IntroToGameScreenTransitionEnabled)
				The.World.Tasks.Add(StartCruiseShipLevelsAfterCloudsOldTransition());
			else
				The.World.Tasks.Add(StartCruiseShipLevelsAfterCloudsNewTransition());
		}
	}
}

/*
 * Builds the globe map dialog and wires its behaviour. The constructor preloads textures and marks
 * the globe tutorials as seen when they are disabled. It then sets the Facebook panel and the city
 * chain, finds the globe viewport and camera, and wires the buttons. After that it either runs the
 * rotating main-menu intro or shows the map panels directly, and finally subscribes to config and
 * social events. The pinch and mouse-wheel zoom coroutines read input from globeArea and call
 * SetScale with values clamped between MinScale and MaxScale. They share the scale, the closing
 * flag and several lock flags with the rest of the class. The class also implements the tournament
 * interface, mostly by forwarding to its own state or tasks.
 */
using Lime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Match.ScreensAndDialogs.SceneElements;
using Match.Social;

namespace Match
{
	public partial class GlobalMap : Dialog, Match.Tournament.IMapInternalsForTournament
	{
		public static bool AllCitiesAreUnlocked { get; private set; }

		/// <summary>
		/// When set before construction, the constructor adds all seven globe map tutorial types to
		/// the progress's shown tutorials, so they count as already seen.
		/// </summary>
		public static bool GlobalMapTutorialsDisabled;

		/// <summary>
		/// Stored in placementKind; FadeIn logs a distinct placement event for Won and Failed,
		/// while Undefined and MainMenu log nothing there.
		/// </summary>
		public enum PlacementAfterEnter
		{
			Undefined,
			MainMenu,
			Won,
			Failed
		}

		// --- Core Properties ---

		public Lime.ModelCamera Camera { get { return camera; } }
		public float Scale { get { return scale; } }

		public bool DisableBackButtonHandling
		{
			get => disableBackButtonHandling;
			set => disableBackButtonHandling = value;
		}

		/// <summary>
		/// Setting the state the slide controller already has does nothing, so Open or Close is
		/// called only on a real change.
		/// </summary>
		private bool SidePanelOpened
		{
			get { return slideController.IsOpened; }
			set {
				if (slideController.IsOpened == value)
					return;
				if (value)
					slideController.Open();
				else
					slideController.Close();
			}
		}

		private Lime.Widget fbGroup;
		private FBGroupStatus fbStatus;
		private bool simulateConnected;
		private Match.ScreensAndDialogs.SceneElements.AvatarElement avatarElement;

		private const float LookAtCityBackwardScale = 1f;
		private CityInfo comingSoonCityInfo;
		private CityInfoChain cityInfoChain = new CityInfoChain();
		/// <summary>
		/// Pin textures by state: locked, normal and play, plus separate ones for gold, promo and
		/// specific city pins.
		/// </summary>
		private readonly SerializableTexture PinLockedTexture = new SerializableTexture("Shell/GlobalMap/PinRed");
		private readonly SerializableTexture PinTexture = new SerializableTexture("Shell/GlobalMap/Pin");
		private readonly SerializableTexture PinPlayTexture = new SerializableTexture("Shell/GlobalMap/PinPlay");
		private readonly SerializableTexture PinLasVegasTexture = new SerializableTexture("Shell/GlobalMap/PinGold");
		private readonly SerializableTexture PinGoldCheckMarkTexture = new SerializableTexture("Shell/GlobalMap/CheckGold");
		private readonly SerializableTexture PinPromoTexture = new SerializableTexture("Shell/GlobalMap/PinPromo");
		private readonly SerializableTexture PinPromoPlayTexture = new SerializableTexture("Shell/GlobalMap/PinPromoPlay");
		private readonly SerializableTexture PinVladivostokTexture = new SerializableTexture("Shell/GlobalMap/Vladivostok");
		private readonly SerializableTexture PinVladivostokLockedTexture = new SerializableTexture("Shell/GlobalMap/VladivostokLocked");
		private readonly SerializableTexture PinSeattleTexture = new SerializableTexture("Shell/GlobalMap/SeattlePin");
		private readonly SerializableTexture PinSeattleLockedTexture = new SerializableTexture("Shell/GlobalMap/SeattlePinRed");
		/// <summary>
		/// Bounds shared by every zoom path: pinch, wheel and the main menu zoom all clamp the
		/// scale into 0.7 to 1.25.
		/// </summary>
		private const float MinScale = 0.7f;
		private const float MaxScale = 1.25f;
		private const float CloudsScaleFactor = 2f;
		private const int TransitionButtonsLockKey = 1;
		private const int SidePanelTutorialLockKey = 2;
		private ListView boatListView;
		private List<Boat> boats;
		private Widget cityInfoPopup;
		private bool listOpened;
		private ModelViewport globeViewport;
		private ModelCamera camera;
		private ModelMesh globeRoot;
		private Task currentLookTask;
		private bool cityInfoPopupShown;
		private bool cityInfoPopupLocked;
		private bool closing;
		private bool manualRotationLocked;
		private bool pinsLocked;
		private bool pinchZoomLocked;
		private CityListView cityListView;
		private InGameMenuControl inGameMenuControl;
		private Widget selectedCitySlot;
		private List<ModelNode> pins;
		private SidePanelPage activeSidePanelPage;
		private float scale;
		private SlideController slideController;
		private bool sidePanelFlashing;
		private CityInfo lookTarget;
		private bool zoomDone;
		private bool zoomOutLocked;
		private bool rotationDone;
		private bool pinPickDone;
		private bool autoRestoreScale;
		private Widget globeArea;
		private WidgetInput globeInput;
		private bool disableBackButtonHandling;
		private bool selectedCityCentered;
		private bool shownFreeCityUnlockPlacement;
		private ScoreUpdater voucherCounter;
		private Widget fbAvatarsGroup;
		private List<SocialUser> fbFriends;
		private int fbFrontFriend;
		private List<Widget> fbAvatarSlots;
		private PromoEventCity promoEventCityDialog;
		private CityInfo indicatedPromoEventCity;
		private bool rewardCalendarIcoVisible;
		private bool rewardCalendarTimeVisible;
		private Widget rewardCalendarGroup;
		private bool unityLoadingMode;
		private bool reopenAfterLoad;
		private TravelJar.Badge travelJarBadge;
		private BuildingRush.Badge buildingRushBadge;
		private static bool loadedSOTestBundles;
		private static List<string> bundleNames;
		public PlacementAfterEnter placementKind;
		public bool Animating;
		private List<Tuple<ITexture, bool>> preloadedTexturesHandlers;
		private bool marathonInNextCity;
		private bool marathonIcoVisible;
		private ChestKind currentIconChest;
		private long rewardCalendarTimeLeft;
		private Task activeSelectCityTask;
		private bool checkPlayGroupOutOfBounds;
		private string QAServer = "http://f2p-qa.example/WorldSaga1";
		private string STServer = "http://f2p-st.example/WorldSaga";
		private string ProdServer = "http://f2p.example/WorldSaga";
		private string currentServer = RemoteStorage.ServerUrl;
		public static bool mutableCityCrashFixDisabled;
		private bool bundleDownloadCallbacksSet;
		private RenratecCrossPromoGames selectedPromo = RenratecCrossPromoGames.None;
		private bool canUpdateBundles;
		private bool infiniteLivesIco;
		private Widget lifeAddTimer;
		private Widget lifePlusSign;
		private MsgGroupStatus msgGroupStatus;
		private Widget msgGroup;
		/// <summary>
		/// Read once from the request count at construction; being an int it does not follow later
		/// changes by itself.
		/// </summary>
		private int currentMsgCount = Match.BFGServices.Request.GetCount();
		private Task higlightTask;
		private bool ccsPrevIsPortrait;
		private bool ccsRefresh;
		private bool ccsIsMainMenu;
		private string CcsUpdateTaskTag = "BFGCCS";
		private Widget storeGroup;
		private int storeSalePage = -1;
		private bool coinsCloudShown;

		// Tournament

		private Lime.Widget gummyTournamentGroup;
		private bool showPopups;

		/// <summary>
		/// Finds the badge by name on first access and caches it; if the lookup returns null, the
		/// ?? retries the search on the next access.
		/// </summary>
		Lime.Widget Match.Tournament.IMapInternalsForTournament.TournamentBadge
		{
			get { return gummyTournamentGroup ?? (gummyTournamentGroup = Root.TryFind<Widget>("GummyTournamentGroup")); }
		}

		/// <summary>
		/// Dialogs are allowed only while this map is the topmost dialog and allowToShowDialogs is
		/// set.
		/// </summary>
		bool Match.Tournament.IMapInternalsForTournament.CanShowDialogs
		{
			get { return IsTopDialog() && allowToShowDialogs; }
		}

		/// <summary>
		/// Mirrors the showPopups argument given to the constructor.
		/// </summary>
		bool Match.Tournament.IMapInternalsForTournament.CanShowPromo
		{
			get { return showPopups; }
		}

		/// <summary>
		/// The globe has no single city in this context, so it reports null.
		/// </summary>
		City? Match.Tournament.IMapInternalsForTournament.City
		{
			get { return null; }
		}

		void Match.Tournament.IMapInternalsForTournament.RefreshMoneyAndResources()
		{
		}

		/// <summary>
		/// Responds to the tournament promo OK button by selecting the player's current city, with
		/// the same flag pattern (false, false, true) used when returning from the passport.
		/// </summary>
		void Match.Tournament.IMapInternalsForTournament.OnPromoOkButtonPressed()
		{
			SelectCity(GetCurrentCityInfo(), false, false, true);
		}

		/// <summary>
		/// Picks the starting state of the Facebook group without transition animations. Connected
		/// needs a connection with the avatar texture already loaded, or the simulate flag;
		/// otherwise it is Connecting while syncing, else Disconnected. The choice is kept in
		/// fbStatus so UpdateFB animates only changes. The login buttons and avatar are wired even
		/// when the group is absent.
		/// </summary>
		private void InitFB()
		{
			fbGroup = Root.TryFind<Lime.Widget>("BtnFBGroup");
			if (fbGroup != null) {
				fbGroup.Find<SimpleText>("UserName").OverflowMode = TextOverflowMode.Minify;
				if ((The.SocialManager.IsConnected && The.SocialDatabase.Me.AvatarTextureLoaded) || simulateConnected) {
					fbGroup.RunAnimation("Connected");
					FillFacebookInfo();
					fbStatus = FBGroupStatus.Connected;
				} else if (The.SocialManager.IsSyncing) {
					fbGroup.RunAnimation("Connecting");
					fbStatus = FBGroupStatus.Connecting;
				} else {
					fbGroup.RunAnimation("Disconnected");
					fbStatus = FBGroupStatus.Disconnected;
				}
				The.SocialManager.LoginGameServer();
			}

			Root.SafeClicked("BtnFacebookLoggedOut", The.SocialManager.ShowLoginOrStatusDialog);
			Root.SafeClicked("BtnFacebookLoggedIn", The.SocialManager.ShowLoginOrStatusDialog);

			var avatar = ((Widget)Root)["Avatar"];
			avatarElement = new AvatarElement(avatar, The.Progress);
			avatarElement.SetCurrentUserAvatar();
			The.SocialManager.CheckFacebookStaleness();
		}

		/// <summary>
		/// Called every frame through Root.Updating and plays a transition only when the computed
		/// state differs from fbStatus. Here connected means connected and not syncing, with no
		/// avatar check. Leaving Connected plays Disconnect, while leaving Connecting plays the
		/// static Disconnected.
		/// </summary>
		private void UpdateFB()
		{
			if (fbGroup != null) {
				if ((The.SocialManager.IsConnected && !The.SocialManager.IsSyncing) || simulateConnected) {
					if (fbStatus != FBGroupStatus.Connected) {
						fbGroup.RunAnimation("Connect");
						FillFacebookInfo();
						fbStatus = FBGroupStatus.Connected;
					}
				} else if (The.SocialManager.IsSyncing) {
					if (fbStatus != FBGroupStatus.Connecting) {
						fbGroup.RunAnimation("Connecting");
						fbStatus = FBGroupStatus.Connecting;
					}
				} else {
					if (fbStatus != FBGroupStatus.Disconnected) {
						fbGroup.RunAnimation(fbStatus == FBGroupStatus.Connected ? "Disconnect" : "Disconnected");
						fbStatus = FBGroupStatus.Disconnected;
					}
				}
			}
		}

		// Calls to this method should be removed in cases Facebook updates information about avatars and names of players.
		private void FillFacebookInfo()
		{
			// The name label and the avatar are both optional; each is refreshed only if present.
			if (((Widget)Root)["UserName"] != null)
				((Widget)Root)["UserName"].Text = The.SocialDatabase.Me.LocalizedName;

			if (avatarElement != null)
				avatarElement.SetCurrentUserAvatar();
		}

		void Match.Tournament.IMapInternalsForTournament.OnDialogShown(Dialog dialog)
		{
		}

		/// <summary>
		/// Tournament coroutines are scheduled on this dialog's Root task list, next to the map's
		/// own tasks.
		/// </summary>
		void Match.Tournament.IMapInternalsForTournament.AddTask(IEnumerator<object> taskEnumerator)
		{
			Root.Tasks.Add(taskEnumerator);
		}
		// Tournament end

		private void InitCityInfoChain()
		{
			// Chain order matters. Available event cities unlocked by promo come first, then Las
			// Vegas if enabled and available, then every available city in the regular flow, and
			// finally a coming-soon entry.
			foreach (var city in Toolbox.GetEnumValues<City>().Where(c => CityExtensions.IsEventCity(c) && CityExtensions.IsAvailable(c) && CityTools.IsUnlockedByPromo(c))) {
				cityInfoChain.Add(new ActualCityInfo(city));
			}
			if (The.Config.IsLasVegasEnabled() && CityExtensions.IsLasVegasAvailable()) {
				cityInfoChain.Add(new ActualCityInfo(City.LasVegas));
			}
			foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow()) {
				cityInfoChain.Add(new ActualCityInfo(city));
			}
			// If Merida is available, the coming-soon entry is a fixed Brisbane entry tied to
			// Merida. Otherwise it is named after the city right after the last available one in
			// flow order and tied to that last available city. For example, flow A, B, C with A
			// and B available gives index 1, an entry named after C and linked to B.
			if (CityExtensions.IsAvailable(City.Merida)) {
				comingSoonCityInfo = new DummyCityInfo("Brisbane", "[16750]Brisbane".Localize(), City.Merida);
			} else {
				var citiesInFlow = Toolbox.GetEnumValues<City>().Where(c => CityExtensions.IsInFlow(c)).ToList();
				var lastAvailableIndex = citiesInFlow.FindLastIndex(c => CityExtensions.IsAvailable(c));
				if (lastAvailableIndex >= 0) {
					var nextCity = citiesInFlow[lastAvailableIndex + 1];
					comingSoonCityInfo = new DummyCityInfo(
						CityExtensions.Id(nextCity),
						CityExtensions.GetLocalizationName(nextCity, false),
						citiesInFlow[lastAvailableIndex]);
				}
			}
			cityInfoChain.Add(comingSoonCityInfo);
		}

		/// <summary>
		/// Order in the body matters. Preloading and tutorial flags come first, then Facebook, the
		/// reward calendar and the city chain. Next come the globe viewport and camera that later
		/// steps use, then the intro or direct view, then Setup. mainMenu selects the rotating
		/// intro, and canUpdateBundles is set to the opposite of showPopups.
		/// </summary>
		public GlobalMap(bool mainMenu = false, bool showPopups = true, bool showManually = false) : base(
			"Shell/GlobalMapNEWCamera",
			"Show",
			Layer.Screen,
			false,
			City.Sydney,
			showManually)
		{
			// Collections are created first because Preload, called next, adds to
			// preloadedTexturesHandlers.
			boats = new List<Boat>();
			pins = new List<ModelNode>();
			scale = 1f;
			autoRestoreScale = true;
			fbFriends = new List<SocialUser>();
			fbAvatarSlots = new List<Widget>();
			preloadedTexturesHandlers = new List<Tuple<ITexture, bool>>();

			{
				Preload();
				this.showPopups = showPopups;
				canUpdateBundles = !showPopups;
				if (GlobalMapTutorialsDisabled) {
					foreach (var tutorialType in new[] {
						Match.Tutorial.TutorialType.GlobalMapPlayButton,
						Match.Tutorial.TutorialType.GlobalMapPinPick,
						Match.Tutorial.TutorialType.GlobalMapPinchZoom,
						Match.Tutorial.TutorialType.GlobalMapRotation,
						Match.Tutorial.TutorialType.GlobalMapSidePanel,
						Match.Tutorial.TutorialType.GlobalMapSidePanelPage,
						Match.Tutorial.TutorialType.GlobalMapCitySlot
					})
						The.Progress.ShownTutorials.Add((int) tutorialType);
				}
				// For old accounts
				if (Toolbox.IsNaN(The.Progress.GlobeScale))
					The.Progress.GlobeScale = 1.15f;

				InitFB();
				RewardCalendar.UpdateProgress();
				InitCityInfoChain();
				((Widget) Root)["BGGroup"].RunAnimation("Start");

				globeViewport = Root.Find<ModelViewport>("Globe");
				// The camera is the first ModelCamera anywhere under the viewport; without one,
				// construction stops with an exception.
				globeViewport.Camera = globeViewport.Descendants.OfType<ModelCamera>().FirstOrDefault();
				if (globeViewport.Camera == null) {
					throw new Lime.Exception("Please check if you're running correct version of Orange");
				}
				globeViewport.Camera.NearClipPlane = 100;
				globeViewport.Camera.FarClipPlane = 700;
				globeRoot = globeViewport.Find<ModelMesh>("Globe");
				// The globe mesh takes part in hit tests, while globeArea's mask and Input feed
				// the pinch and wheel zoom tasks through globeInput.
				globeRoot.HitTestTarget = true;
				globeArea = ((Widget)Root)["GlobeArea"];
				globeArea.HitTestMask = 1;
				globeInput = globeArea.Input;
				camera = globeViewport.Camera;

				inGameMenuControl = new InGameMenuControl(((Widget)Root)["InGameMenu"], default(Action), true, InGameMenuControl.ExitButtonType.None, City.Sydney);
				var optionsBtn = ((Widget)Root)["Ui/BtnOptions"];
				var cloudsBack = ((Widget)Root)["Map/CloudsBack"];
				var cloudsFront = ((Widget)Root)["Map/CloudsFront"];
				var passportGroup = ((Widget) Root)["Ui/PassportGroup"];
				var optionsPassportBtn = passportGroup["BtnPassport"];
				optionsBtn.Clicked = () => new Options(true);
				cloudsBack.RunAnimation("Start");
				cloudsFront.RunAnimation("Start");
				passportGroup.RunAnimation("Shown");
				// Ignored while closing. When passports are available, the map runs BeforeClose,
				// then closes itself and opens the passport inside a crossfade; otherwise it only
				// shows an alert.
				optionsPassportBtn.Clicked = () => {
					if (closing)
						return;
					if (Toolbox.IsPassportAvailable()) {
						BeforeClose();
						new ScreenCrossfade(() => {
							Close();
							OpenPassport();
						}, true, true);
						return;
					}
					new AlertDialog("[11233]Passport is not available yet", false);
				};
				// Passing true also refreshes the unclaimed rewards counter.
				RefreshPassportIcon(true);

				voucherCounter = new ScoreUpdater(((Widget)Root)["TravelVouchersAmount"]);
				The.SoundManager.PlayMusic("Theme");

				// Every progress load reported by the social manager reopens the map through
				// ProgressUpdated.
				The.SocialManager.ProgressLoaded += ProgressUpdated;
				The.SocialManager.TrySync();

				Toolbox.LogCustomPlacement("globe_enter");
				Match.ScreensAndDialogs.Map.Map.EnteredWithACheat = false;

				globeRoot.Rotation = Quaternion.Identity;

				camera.ArcBallCamera = true;

				// Starts zoomed out at 0.75, inside MinScale to MaxScale; the main menu path later
				// zooms to the saved GlobeScale.
				SetScale(0.75f, false);
				
				if (Toolbox.BirthdaySkin()) {
					var birthdaySkin = Root.TryFind<Widget>("MainMenuLegacy/BirthdaySkin/BirthdaySkin/BandGroup");
					if (birthdaySkin != null) {
						birthdaySkin.TryRunAnimation("Start");
					}
				}
				
				// autoRestoreScale is cleared here, and MainMenuTask zooms to the saved scale
				// itself after Play. Advance(0) runs the task's first step now, so its Hidden
				// animations apply before the first frame.
				if (mainMenu) {
					autoRestoreScale = false;
					Root.Tasks.Add(MainMenuTask()).Advance(0);
				} else {
					if (Toolbox.BirthdaySkin()) {
						var branch = Root.TryFind<Widget>("MainMenuLegacy/BirthdaySkin/BirthdaySkin");
						if (branch != null) {
							branch.TryRunAnimation("Hidden");
						}
					}
					// Direct entry shows the side and control panels at once, then starts the
					// vouchers task with true and the delayed sync.
					Root.RunAnimation("GlobalMap");
					((Widget)Root)["SidePanel"].RunAnimation("Shown");
					((Widget)Root)["ControlPanelGroup"].RunAnimation("Shown");
					Root.Tasks.Add(UpdateVacationLabelAndVouchersTask(true)).Advance(0);
					Root.Tasks.Add(TrySyncWithDelayTask()).Advance(0);
				}

				Setup(showPopups);
				SelectLang.OnLanguageChanged += Reopen;

				if (!mainMenu) {
					((Widget) Root)["Ui"].RunAnimation("Shown");
					AddCcsButton();
					InitTravelJar();
					Root.Tasks.Add(DeeplinkTask());
				}

				// A zero-length update applies the animations and tasks started above before the
				// first rendered frame.
				Root.Update(0);

				Root.Updating += f => UpdateFB();
				var cpanel = ((Widget)Root)["ControlPanel"];
				// Each child's MinMaxSize is pinned to its current size so the vertical layout
				// keeps button sizes. The layout then skips children that are hidden or whose
				// first child is hidden, and it is refreshed every frame while the panel is
				// visible.
				foreach (Node n in cpanel.Nodes) {
					var ws = n as Widget;
					if (ws != null) ws.MinMaxSize = ws.Size;
				}

				cpanel.Layout = new VBoxLayout() { ChildrenFilter = w => w.Visible && w.Nodes[0].AsWidget != null && w.Nodes[0].AsWidget.Visible };
				cpanel.Layout.InvalidateConstraintsAndArrangement(cpanel);
				cpanel.Updating += (delta) => { if(cpanel.GloballyVisible) cpanel.RefreshLayout(); };

				bool forceUpdateDialogActivated = false;
				// The captured forceUpdateDialogActivated flag makes the forced-update dialog open
				// at most once per map. It opens only when the map is on top and not closing, and
				// the update check has finished and reports a locked game.
				Root.Updating += (delta) => {
					if (!closing && !forceUpdateDialogActivated && IsTopDialog() && !UpdateForcer.IsCheckInProgress() && UpdateForcer.IsGameLocked()) {
						forceUpdateDialogActivated = true;
						new UpdateForcer();
					}
				};

			}

			Root.Tasks.Add(BundlesUpdateTask());
			// Config reloads rebuild the pins and city slots through OnConfigReload.
			The.Config.OnReload += OnConfigReload;
			var storeInfos = ((Widget) Root)["StoreGroup"];
			storeInfos["InfiniteLives"].AttachSimpleAnimationBlender(3);
			storeInfos["InfiniteLives"]["Fx"].AttachSimpleAnimationBlender(2);
		}

		/// <summary>
		/// Returns early once the map is closing, unless mutableCityCrashFixDisabled is set.
		/// Otherwise it rebuilds the pins and every city slot, and re-inits the mutable city once
		/// for each mutable entry in the chain.
		/// </summary>
		private void OnConfigReload()
		{
			if (closing && !mutableCityCrashFixDisabled) {
				return;
			}
			SetupPins();
			foreach (var cityInfo in cityInfoChain) {
				SetupCitySlot(cityInfo);
				if (cityInfo.IsMutable()) {
					InitMutableCity();
				}
			}
		}

		/// <summary>
		/// Shows the counter only for a positive count, with localized text and the group resized
		/// to fit it; a zero count hides it.
		/// </summary>
		private void RefreshPassportRewardsCount()
		{
			var count = Passport.PassportController.UnclaimedRewardsCount;
			var visibl = count > 0;
			passportRewardGroup.Visible = visibl;
			if (visibl) {
				var to_show = count.Localize();
				passportRewardGroup["Counter"].Text = to_show;
				Toolbox.AdjustForLength(passportRewardGroup, to_show);
			}
			passportRewardGroup.Visible = visibl;
		}

		/// <summary>
		/// Finds the passport widgets on the first call and caches them in fields. Unsuppressed
		/// passports show Unlocked, with Def or Downloading depending on whether the bundle is
		/// installed. Suppressed ones run Locked only if it is not already current, so the
		/// animation is not restarted, and hide the counter when checkRewardsCount is set.
		/// </summary>
		protected void RefreshPassportIcon(bool checkRewardsCount = true)
		{
			if (passportGroup == null) {
				passportGroup = ((Widget) Root)["PassportGroup"];
				passportBtn = passportGroup["BtnPassport"];
				passportRewardGroup = passportGroup["CounterGroup"];
				passportIcoGroup = passportGroup["IcoGroup"];
				passportStateGroup = passportGroup["State"];
				passportHighlightGroup = passportGroup["Highlight"];
			}
			var isSuppressed = The.Progress.ShouldSuppressPassports();
			if (!isSuppressed) {
				passportIcoGroup.RunAnimation("Unlocked");
				passportStateGroup.SwitchAnimation(DLCBundles.Passport.Installed ? "Def" : "Downloading");
				if (checkRewardsCount)
					RefreshPassportRewardsCount();
			} else {
				if (checkRewardsCount) {
					passportRewardGroup.Visible = false;
				}
				if (passportIcoGroup.CurrentAnimation != "Locked") {
					passportIcoGroup.RunAnimation("Locked");
				}
			}
		}

		/// <summary>
		/// Centers the side panel button vertically in its parent, shifted down by 12 on iPhone X;
		/// a parent 400 high gives Y 200, or 212 on iPhone X.
		/// </summary>
		protected override void AdjustInterfaceSize()
		{
			base.AdjustInterfaceSize();
			var sidePanelButton = ((Widget)Root)["Ui/SidePanel"]["SidePanelButton"];
			sidePanelButton.Position = new Vector2(
				sidePanelButton.Position.X,
				sidePanelButton.Parent.AsWidget.Height / 2f + (Toolbox.IsIPhoneX() ? 12 : 0));
		}

		/// <summary>
		/// Hides the gameplay panels and spins the camera yaw at 0.3 times half pi per second,
		/// about 27 degrees, until Play is clicked outside loading mode. It then selects a promo
		/// city or the current city and zooms to the saved scale clamped into 0.7 to 1.25.
		/// Animating stays true throughout, which holds back TrySyncWithDelayTask.
		/// </summary>
		private IEnumerator<object> MainMenuTask()
		{
			((Widget)Root)["SidePanel"].RunAnimation("Hidden");
			((Widget)Root)["ControlPanelGroup"].RunAnimation("Hidden");
			((Widget)Root)["Vacation"].RunAnimation("Hidden");
			((Widget)Root)["TravelVoucherGroup"].RunAnimation("Hidden");
			Animating = true;
			Root.RunAnimation("Show");
			var btnPlay = ((Widget)Root)["BtnPlay"];
			AddCcsButton(true);

			while (unityLoadingMode || !btnPlay.WasClicked()) {
				camera.Yaw += Task.Current.Delta * Mathf.HalfPi * 0.3f;
				yield return null;
			}
			if (!TrySelectAnyPromoCity()) {
				SelectCity(GetCurrentCityInfo(), false, true, false);
			}
			The.Progress.GlobeScale = Mathf.Clamp(The.Progress.GlobeScale, MinScale, MaxScale);
			Root.Tasks.Add(ZoomTask(scale, The.Progress.GlobeScale));
			Root.RunAnimation("Continue");
			if (Toolbox.BirthdaySkin()) {
				var branch = Root.TryFind<Widget>("MainMenuLegacy/BirthdaySkin/BirthdaySkin");
				if (branch != null) {
					branch.TryRunAnimation("Hide");
				}
			}
			// Yielding the node waits for its running animation, so the panels appear only after
			// Continue has played.
			yield return Root;
			InitTravelJar();
			Root.Tasks.Add(DeeplinkTask());
			AddCcsButton();
			((Widget)Root)["SidePanel"].RunAnimation("Show");
			((Widget)Root)["ControlPanelGroup"].RunAnimation("Show");
			Root.Tasks.Add(UpdateVacationLabelAndVouchersTask()).Advance(0);
			Animating = false;
			Root.Tasks.Add(TrySyncWithDelayTask()).Advance(0);
		}

		/// <summary>
		/// Waits at least one frame, then until Animating is false, so the sync never starts during
		/// the intro.
		/// </summary>
		private IEnumerator<object> TrySyncWithDelayTask()
		{
			yield return null;
			while(Animating) {
				yield return null;
			}
			The.SocialManager.TrySync();
		}

		/// <summary>
		/// Skips paths with no .pvr file in the bundle. Otherwise it fetches the texture, calls
		/// GetHandle to force it to load, and records it with its autoDiscard flag in
		/// preloadedTexturesHandlers.
		/// </summary>
		protected void PreloadTexture(string path, bool autoDiscard = true)
		{
			Lime.Logger.Debug("Preloading {0}...", path);

			if(!Lime.AssetsBundle.Instance.FileExists(path + ".pvr")) {
				Lime.Logger.Debug("Failed to preload {0}: file not found", path);
				return;
			}
			ITexture texture = TexturePool.Instance.GetTexture(path);
			texture.GetHandle();
			preloadedTexturesHandlers.Add(new Tuple<ITexture, bool>(texture, autoDiscard));
		}
		
		/// <summary>
		/// Virtual, so subclasses can change what gets preloaded. The anniversary dialog is
		/// preloaded only inside its configured time range, and atlases passed false are recorded
		/// as not auto-discarded.
		/// </summary>
		protected virtual void Preload()
		{
			CityExtensions.GetSamSkin(The.Progress.GetCurrentCity());
			PromoEventCity.PreloadDialog(false);
			if (The.Config.AnniversaryPromoTimeRange.IsEffective(TimeServer.GetTime())) {
				AnniversaryGiftDialog.PreloadDialog();
			}
			PreloadTexture("Atlases/Renratec.000");
			PreloadTexture("Atlases/Ui.001", false);
			PreloadTexture("Atlases/Ui.002", false);
			PreloadTexture("Atlases/Particles.002", false);
			PreloadTexture("Atlases/Sam.000", false);
			PreloadTexture("Atlases/Sam.001", false);
			PreloadTexture("Atlases/EventCities.000");
			PreloadTexture("Atlases/EventCities.001");
			PreloadTexture("Atlases/EventCities.002");
		}

		private Widget passportGroup;
		private Widget passportIcoGroup;
		private Widget passportStateGroup;
		private Widget passportBtn;
		private Widget passportRewardGroup;
		private Widget passportHighlightGroup;
		private bool allowToShowDialogs;

		/// <summary>
		/// When the passport closes, a crossfade builds a new GlobalMap and selects the city
		/// selected before, or the current city if the new chain no longer contains it. firstPage
		/// opens the passport with no city.
		/// </summary>
		private void OpenPassport(bool firstPage = false)
		{
			var selectedCity = GetSelectedCity();
			PassportDialog.Open(firstPage ? null : (City?) GetCityForPassport(), delegate {
				new ScreenCrossfade(delegate {
					var gm = new GlobalMap();
					gm.SelectCity(gm.cityInfoChain.Contains(selectedCity) ? selectedCity : GetCurrentCityInfo(), true, false, true);
				});
			});
		}

		/// <summary>
		/// Prefers the first city with unclaimed rewards, otherwise the player's current city.
		/// </summary>
		private static City GetCityForPassport()
		{
			var cityWithRewards = CityTools.GetFirstCityWithUnclaimedRewards();
			return cityWithRewards != null ? (City)cityWithRewards : The.Progress.GetCurrentCity();
		}

		private void ProgressUpdated(bool manual)
		{
			Reopen(true);
		}

		/// <summary>
		/// A gesture starts when exactly two touches are down and pinch is not locked; the scale
		/// then follows the ratio of current to initial finger distance, clamped. For example,
		/// scale 1.0 with fingers going from 200 to 240 px gives 1.2, while 200 to 300 gives 1.5,
		/// clamped to 1.25. Shrinking applies only while zoomOutLocked is off.
		/// </summary>
		private IEnumerator<object> PinchZoomTask()
		{
			while (!closing) {
				while(globeInput.GetNumTouches() != 2 || pinchZoomLocked) yield return null;
				var initialDistance = (Input.GetTouchPosition(0) - Input.GetTouchPosition(1)).Length;
				var initialScale = scale;

				while(globeInput.GetNumTouches() == 2 && !pinchZoomLocked) {
					var handledDistance = (Input.GetTouchPosition(0) - Input.GetTouchPosition(1)).Length;
					var tmpScale = Mathf.Clamp(initialScale * handledDistance / initialDistance, MinScale, MaxScale);
					var scaleDelta = tmpScale - initialScale;
					if (scaleDelta >= 0 || !zoomOutLocked) {
						// zoomDone latches true once one gesture grows the scale by more than 0.35
						// or reaches MaxScale.
						zoomDone |= (scaleDelta) > 0.35f || tmpScale == MaxScale;
						SetScale(tmpScale, true);
					}
					yield return null;
				}
			}
		}

		/// <summary>
		/// Each wheel notch changes the scale by 0.1 and is clamped; wheel down is ignored while
		/// zoomOutLocked is set. zoomDone compares with the scale when this task started. From
		/// 0.75, three notches up reach 1.05, a gain of 0.30, and four reach 1.15, which counts as
		/// done.
		/// </summary>
		private IEnumerator<object> MouseWheelZoomTask()
		{
			var initialScale = scale;
			while (!closing) {
				while (!(globeInput.WasKeyPressed(Key.MouseWheelDown) && !zoomOutLocked || globeInput.WasKeyPressed(Key.MouseWheelUp)) || pinchZoomLocked) yield return null;
				var delta = 0.1f;
				if (Input.WasKeyPressed(Key.MouseWheelDown))
					delta = -delta;
				var tmpScale = Mathf.Clamp(scale + delta, MinScale, MaxScale);
				zoomDone |= (tmpScale - initialScale) >= 0.35f || tmpScale == MaxScale;
				SetScale(tmpScale, true);
				yield return null;
			}
		}

		/// <summary>
		/// Starts the fade-in task and logs a placement event when returning from a won or failed
		/// level; other placement kinds log nothing.
		/// </summary>
		public void FadeIn()
		{
			Root.Tasks.Add(FadeInTask());
			if (placementKind == PlacementAfterEnter.Failed)
				Toolbox.LogCustomPlacement("globe_after_level_failed");
			if (placementKind == PlacementAfterEnter.Won)
				Toolbox.LogCustomPlacement("globe_after_level_finished");
		}
	}
}

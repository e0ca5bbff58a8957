/*
 * Drives the world-map dialog. A 3D globe shows a pin for each city, and a sliding side panel
 * lists the cities and the boats that have been sent. The player can rotate, zoom and pick cities,
 * then play or download them. The constructor finds the viewport, camera and globe nodes. Setup
 * then builds the pins and lists and starts per-frame coroutines on Root.Tasks. These coroutines
 * share boolean locks (manualRotationLocked, pinchZoomLocked, pinsLocked, zoomOutLocked) and the
 * closing flag. Animated rotations and tutorials set these locks, and the input tasks poll them
 * every frame. Reopen rebuilds the whole dialog in place when progress reloads or the cheat menu
 * unlocks the cities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.News;
using Match.Passport;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.News
{
	/// <summary>
	/// One instance per visible map; the city chain and the coming-soon entry are static, so every
	/// instance and every Reopen shares them.
	/// </summary>
	class GlobalMap : Dialog
	{
		/// <summary>
		/// Which tab the side panel shows; the default value is CityList, so
		/// SelectSidePanelPage(CityList) on a new instance returns early.
		/// </summary>
		enum SidePanelPage
		{
			CityList,
			BoatList,
		}

		const float LookAtCityBackwardScale = 1.0f;
		/// <summary>
		/// Clamp range for pinch and mouse-wheel zoom; the animated look-at zoom in
		/// GlobeRotationTask uses its own lower bound instead.
		/// </summary>
		const float MinScale = 0.85f;
		const float MaxScale = 2;
		/// <summary>
		/// Separate keys into each Button's EnableMask let the transition lock and the side-panel
		/// tutorial lock be set and cleared independently through LockButtons and UnlockButtons.
		/// </summary>
		const int TransitionButtonsLockKey = 1;
		const int SidePanelTutorialLockKey = 2;

		/// <summary>
		/// Static so it survives Reopen; only UnlockAllCities sets it, and IsCityUnlocked treats it
		/// as unlocking every available city.
		/// </summary>
		public static bool AllCitiesAreUnlocked { get; private set; }

		ListView boatListView;

		Widget cityInfoPopup;
		/// <summary>
		/// Set by ShowCityInfoPopup once the popup group's previous animation ends, and cleared by
		/// CloseCityInfoPopup; SelectCityTask and BtnPlay use it to avoid showing the popup twice.
		/// </summary>
		bool cityInfoPopupShown = false;
		bool cityInfoPopupLocked;
		bool listOpened = false;
		/// <summary>
		/// Set by BeforeClose; the coroutine loops test it to finish, and click handlers test it to
		/// ignore input after closing has begun.
		/// </summary>
		bool closing = false;
		/// <summary>
		/// Polled by ManualRotationTask; GlobeRotationTask and the tutorials set it, and
		/// SelectCityTask and SelectCityForTutorial wait on it as the signal that an animated
		/// rotation is still running.
		/// </summary>
		bool manualRotationLocked = false;
		/// <summary>
		/// When set, PinPickerTask ignores taps on pins.
		/// </summary>
		bool pinsLocked = false;
		/// <summary>
		/// When set, both pinch and wheel zoom wait and make no change to the scale.
		/// </summary>
		bool pinchZoomLocked = false;

		ListView cityListView;

		/// <summary>
		/// Diffuse textures that SetupPin swaps onto pin materials for the locked, playable and
		/// completed states.
		/// </summary>
		readonly SerializableTexture PinLockedBG = new SerializableTexture("Shell/GlobalMap/PinRed");
		readonly SerializableTexture PinPlayTexture = new SerializableTexture("Shell/GlobalMap/PinPlay");
		readonly SerializableTexture PinDefaultCheckMarkTexture = new SerializableTexture("Shell/GlobalMap/Check");
		readonly SerializableTexture PinGoldCheckMarkTexture = new SerializableTexture("Shell/GlobalMap/CheckGold");

		Viewport3D globeViewport;
		Camera3D camera;
		Mesh3D globeRoot;

		Widget selectedCitySlot;
		InGameMenuControl inGameMenuControl;

		/// <summary>
		/// The placeholder city entry appended last in the chain; GetCurrentCityInfo returns it
		/// once the current city is completed.
		/// </summary>
		static CityInfo comingSoonCityInfo;
		/// <summary>
		/// Ordered chain of every available city plus the placeholder; Next() gives the following
		/// city for transitions, and indexing by City looks an entry up.
		/// </summary>
		static CityInfoChain cityInfoChain;

		SidePanelPage activeSidePanelPage;

		/// <summary>
		/// Owns the side-panel slide state; SidePanelOpened, CityListButtonTask,
		/// UpdatePopupPositionTask and CheckNewEventsTask all read it.
		/// </summary>
		SlideController slideController;
		/// <summary>
		/// True while the side-panel button highlight animation runs; cleared by OnOpenSidePanel.
		/// </summary>
		bool sidePanelFlashing;

		// LookAt and zoom related variables
		float? lookAtInitialScale = null;
		/// <summary>
		/// These flags record that the player has zoomed, dragged or tapped a pin; the tutorials
		/// wait on them, and pinPickDone also lets SelectCityTask open the city popup.
		/// </summary>
		bool zoomDone = false;
		bool zoomOutLocked;
		bool rotationDone = false;
		bool pinPickDone = false;
		/// <summary>
		/// True from PreTransit until the end of TransitionTask; ShowTutorialsTask waits for it to
		/// clear.
		/// </summary>
		bool animating;
		/// <summary>
		/// When true, AfterShow applies The.Progress.GlobeScale to the globe.
		/// </summary>
		bool useDefaultScale;

		Widget globeArea;
		WidgetInput globeInput;
		/// <summary>
		/// True while ShowTutorialsTask runs, so the Android back button does not leave the map
		/// mid-tutorial.
		/// </summary>
		bool disableBackButtonHandling;

		/// <summary>
		/// The running look-at rotation, if any, so LookAtCity can stop it before starting another.
		/// </summary>
		Task currentLookAtTask;
		/// <summary>
		/// The running SelectCityTask, so SelectCity can stop it; only one selection animation runs
		/// at a time.
		/// </summary>
		Task activeSelectCityTask;

		/// <summary>
		/// Filled by SetupBoatListPage with one entry per city whose progress records a sent boat.
		/// </summary>
		List<Boat> boats = new List<Boat>();

		List<Node3D> pins = new List<Node3D>();

		/// <summary>
		/// Current globe scale; it divides rotation sensitivity, so a zoomed-in globe turns less
		/// per dragged pixel, and it also scales the city popup.
		/// </summary>
		float scale = 1;

		/// <summary>
		/// The setter only calls Open or Close when the state actually changes, which keeps Reopen
		/// from replaying the slide animation.
		/// </summary>
		bool SidePanelOpened {
			get { return slideController.IsOpened; }
			set {
				if (slideController.IsOpened == value) {
					return;
				}
				if (value) {
					slideController.Open();
				} else {
					slideController.Close();
				}
			}
		}

		/// <summary>
		/// Builds the shared chain once per process, in the order of
		/// Toolbox.EnumerateAvailableCities, then appends the placeholder.
		/// </summary>
		static GlobalMap()
		{
			cityInfoChain = new CityInfoChain();
			foreach (var city in Toolbox.EnumerateAvailableCities()) {
				cityInfoChain.Add(new ActualCityInfo(city));
			}
			// The placeholder gets an index equal to the current count, so it sits right after the
			// last real city.
			comingSoonCityInfo = new DummyCityInfo("Tahiti", "[3606]Tahiti", City.Budapest, cityInfoChain.Count);
			cityInfoChain.Add(comingSoonCityInfo);
		}

		/// <param name="useDefaultScale">Set <c>false</c> to use globe scale saved to progress data</param>
		public GlobalMap(bool useDefaultScale = true) : base("Shell/GlobalMap_NEW_", "Show", Layer.Screen) {
			this.useDefaultScale = useDefaultScale;
			globeViewport = Root.Find<Viewport3D>("Globe");
			// The viewport's camera is taken to be the first Camera3D found among its descendants.
			globeViewport.Camera = globeViewport.Descendants.OfType<Camera3D>().FirstOrDefault ();
			globeRoot = globeViewport.Find<Mesh3D>("Globe");

			globeArea = Root["GlobeArea"];
			globeArea.HitTestMask = 1;
			globeInput = globeArea.Input;

			camera = globeViewport.Camera;

			inGameMenuControl = new InGameMenuControl(Root["InGameMenu"], OnBtnExitClick, false, InGameMenuControl.ExitButtonType.Cross);
			cityInfoPopup = Root["CityInfoGroup"];

			Root["CloudsBack"].RunAnimation("Start");
			Root["CloudsFront"].RunAnimation("Start");

			if (Toolbox.IsPassportAvailable()) {
				Root["PassportGroup"].RunAnimation("Shown");
				// BeforeClose runs first, so the coroutines stop and repeated taps during the
				// crossfade are ignored by the closing check.
				Root["BtnPassport"].Clicked = () => {
					if (!closing) {
						BeforeClose();
						new ScreenCrossfade(() => {
							Close();
							OpenPassport();
						}, doFadeOut: true, doFadeIn: true);
					}
				};
				Widget counter = Root["PassportRewards"];
				// Sums unclaimed rewards across all available cities; for example, 2 + 0 + 3 shows
				// 5, and a total of 0 hides the badge.
				int counterValue = Toolbox.EnumerateAvailableCities().Sum(city => city.GetUnclaimedRewardsCount());
				counter.Visible = counterValue > 0;
				if (counter.Visible) {
					string strVersion = counterValue.Localize();
					counter["Counter"].Text = strVersion;
					Toolbox.AdjustForLength(counter, strVersion);
				}
			}

			// Registers every coroutine; it runs after the passport setup and before the music
			// starts.
			Setup();

			The.SoundManager.PlayMusic("Theme", true, 1.0f);
			// Unsubscribed in Close; without that, a closed map would still be rebuilt on every
			// progress load.
			The.SocialManager.ProgressLoaded += ProgressUpdated;
		}

		/// <summary>
		/// The return callback builds a fresh GlobalMap and restores the city selected on this
		/// instance. GetSelectedCity is evaluated when the passport closes, reading this instance's
		/// last selected slot.
		/// </summary>
		void OpenPassport()
		{
			The.World.Tasks.Add(PassportDialog.Open(
				new OpenCityStrategy(GetCityForPassport(), false),
				()=>new ScreenCrossfade(()=>
				        {
				            var m = new GlobalMap();
				            if (GetSelectedCity() != null) {
				                m.SelectCity(GetSelectedCity(), immediate:true);
				            }
				        }, true, true), null));
		}

		/// <summary>
		/// Prefers the first city that has unclaimed rewards, falling back to the player's current
		/// city.
		/// </summary>
		static City GetCityForPassport()
		{
			City? city = CityTools.GetFirstCityWithUnclaimedRewards();
			if (city != null) {
				return city.Value;
			}
			return The.Progress.GetCurrentCity();
		}

		/// <summary>
		/// Any progress reload rebuilds the map so pins, slots and boats reflect the new data; the
		/// manual flag is not used.
		/// </summary>
		void ProgressUpdated(bool manual) {
			Reopen();
		}


		/// <summary>
		/// Each two-finger gesture scales relative to its own start, newScale = initialScale *
		/// distance / initialDistance, clamped. For example, at scale 1 with fingers 100 px apart
		/// spread to 150 px, the scale becomes 1.5; at 250 px it clamps to 2.
		/// </summary>
		IEnumerator<object> PinchZoomTask() {
			while (!closing) {
				// wait two touches
				while (globeInput.GetNumTouches() != 2 || pinchZoomLocked) {
					yield return null;
				}

				var vector = The.Window.Input.GetTouchPosition(0) - The.Window.Input.GetTouchPosition(1);
				var initialDistance = vector.Length;
				var initialScale = globeRoot.Scale.X;

				while (globeInput.GetNumTouches() == 2 && !pinchZoomLocked) {
					vector = The.Window.Input.GetTouchPosition(0) - The.Window.Input.GetTouchPosition(1);
					var distance = vector.Length;
					var newScale = Mathf.Clamp(initialScale * distance / initialDistance, MinScale, MaxScale);
					var scaleDelta = newScale - initialScale;
					// While zoomOutLocked, only scales at or above the gesture's starting scale
					// are applied, so the zoom tutorial can only be completed by zooming in.
					if (scaleDelta >= 0 || !zoomOutLocked) {
						// zoomDone latches true once a gesture grows the scale by more than 0.35
						// or reaches MaxScale.
						zoomDone |= scaleDelta > 0.35f || newScale == MaxScale;
						SetScale(newScale, applyToProgress: true);
					}
					yield return null;
				}
			}
		}

		/// <summary>
		/// initialScale is captured once when the task starts, so the zoomDone threshold is
		/// cumulative. For example, from 1.0, four wheel-up steps of 0.1 reach 1.4, which is at
		/// least 0.35 above the start.
		/// </summary>
		IEnumerator<object> MouseWheelZoomTask() {
			var initialScale = globeRoot.Scale.X;
			while (!closing) {
				// Waits for wheel-up, or wheel-down when zoom-out is allowed, and does nothing
				// while pinch zoom is locked.
				while (
					!(globeInput.WasKeyPressed(Key.MouseWheelDown) && !zoomOutLocked ||
					globeInput.WasKeyPressed(Key.MouseWheelUp)) ||
					pinchZoomLocked) 
				{
					yield return null;
				}
				// Each wheel step changes the scale by 0.1; it starts positive and is negated for
				// wheel-down.
				float scaleIncrease = 0.1f;
				if (The.Window.Input.WasKeyPressed(Key.MouseWheelDown)) {
					scaleIncrease = -scaleIncrease;
				}
				float newScale = Mathf.Clamp(globeRoot.Scale.X + scaleIncrease, MinScale, MaxScale);
				zoomDone |= newScale - initialScale >= 0.35f || newScale == MaxScale;
				SetScale(newScale, applyToProgress: true);
				yield return null;
			}
		}

		/// <summary>
		/// The cloud layers are scaled at twice the globe scale. Only user zoom passes
		/// applyToProgress, so animated look-at zooms are not saved to progress.
		/// </summary>
		void SetScale(float value, bool applyToProgress = false) {
			scale = value;
			globeRoot.Scale = Vector3.One * scale;
			Root["CloudsBack"].Scale = Vector2.One * scale * 2;
			Root["CloudsFront"].Scale = Vector2.One * scale * 2;
			if (applyToProgress) {
				The.Progress.GlobeScale = value;
			}
		}

		/// <summary>
		/// Polls Escape every frame; repeated presses are harmless because OnBtnExitClick checks
		/// closing.
		/// </summary>
		IEnumerator<object> HandleEscTask() 
		{
			while (true) {
				if (The.Window.Input.WasKeyPressed(Key.Escape)) {
					OnBtnExitClick();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Alternates two phases. While the mouse is up, leftover velocity keeps turning the globe;
		/// while it is down, the globe follows the drag. Both phases rotate from an orientation
		/// captured at the phase start by accumulated angles, not per-frame increments. Sensitivity
		/// is 0.003 rad per pixel divided by scale, so a 100 px horizontal drag at scale 2 turns
		/// the globe 0.15 rad about Z.
		/// </summary>
		IEnumerator<object> ManualRotationTask()
		{
			var velocity = Vector2.Zero;
			while (!closing) {
				float xRotation = 0, zRotation = 0;
				Quaternion initialOrientation = globeRoot.Rotation;
				while (!globeInput.WasMousePressed()) {
					var delta = Task.Current.Delta;
					var friction = 3.0f; // lower value for a larger stopping distance
					// Locking zeroes the velocity, so inertia cannot fight an animated rotation.
					if (manualRotationLocked) {
						velocity = Vector2.Zero;
					}
					if (velocity.Length > 1.0f) {
						// Velocity is reduced by velocity * 3 * delta each frame (about 5% per
						// frame at 60 fps); the inertia stops once its length is 1 or less.
						velocity -= velocity * friction * delta;
						zRotation += velocity.X * delta * 0.003f / scale;
						xRotation += velocity.Y * delta * 0.003f / scale;
						// When the tilt clamp kicks in, vertical velocity is dropped so inertia
						// does not keep pushing against the limit.
						RotateGlobe(initialOrientation, xRotation, zRotation, ()=>velocity.Y = 0);
					}
					yield return null;
				}
				var startPosition = globeInput.MousePosition;
				initialOrientation = globeRoot.Rotation;
				VelocityMeter velocityMeter = new VelocityMeter();
				// Only presses that start inside globeArea begin a drag.
				if (globeInput.WasMousePressed() && globeArea.HitTest(globeInput.MousePosition)) {
					while (globeInput.IsMousePressed()) {
						if (manualRotationLocked) {
							break;
						}
						velocityMeter.AddSample(globeInput.MousePosition);

						var delta = globeInput.MousePosition - startPosition;
						// A drag farther than 30 px from the press point counts as a rotation for
						// the tutorial.
						if (delta.Length > 30) {
							rotationDone = true;
						}
						zRotation = delta.X * 0.003f / scale;
						xRotation = delta.Y * 0.003f / scale;
						RotateGlobe(initialOrientation, xRotation, zRotation);
						yield return null;
					}
					// The release velocity measured over the drag feeds the next inertia phase.
					velocity = velocityMeter.CalcVelocity();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Plays the tab-switch animation only when the page actually changes.
		/// </summary>
		void SelectSidePanelPage(SidePanelPage page) {
			if (activeSidePanelPage == page) {
				return;
			}
			switch (page) 
			{
				case SidePanelPage.CityList:
					Root["SidePanelStuff"].RunAnimation("ToCity");
					break;
				case SidePanelPage.BoatList:
					Root["SidePanelStuff"].RunAnimation("ToShip");
					break;
			}
			activeSidePanelPage = page;
		}

		/// <summary>
		/// The city must be available; the cheat flag then overrides its own lock state.
		/// </summary>
		static bool IsCityUnlocked(CityInfo cityInfo)
		{
			return cityInfo.IsAvailable() && (AllCitiesAreUnlocked || cityInfo.IsUnlocked());
		}

		bool IsMouseOverUI() {
			if (cityInfoPopup.HitTest(The.Window.Input.MousePosition)) {
				return true;
			}
			return
				Root.Descendants.OfType<Button>()
					.Where(w => w.GloballyVisible && w.HitTest(The.Window.Input.MousePosition))
					.Any();
		}

		/// <summary>
		/// Hit-tests the globe mesh at a screen point and maps the hit back to a city, returning
		/// the first match in chain order, or null when no mesh or no pin is hit.
		/// </summary>
		CityInfo FindPinByScreenPoint(Vector2 point) {
			var meshHitTestResult = globeRoot.HitTest(point);
			if (meshHitTestResult.Mesh == null) {
				return null;
			}
			foreach (var cityInfo in cityInfoChain) {
				// Either the city's bounding-box mesh matches by Id, or the hit mesh or one of its
				// ancestors is the city's Pin node.
				if (meshHitTestResult.Mesh.Id == "BoundBox" + cityInfo.Id) {
					return cityInfo;
				}
				// Watch up. Either node at mesh or its parent(mesh is a submesh of node) may be tapped.
				var node = globeRoot.Find<Node3D>("Pin" + cityInfo.Id);
				// Walks up the parent chain until AsNode3D gives null, because the tap can land on
				// a submesh nested under the pin.
				for (Node3D n = meshHitTestResult.Mesh; n != null; n = n.Parent.AsNode3D) {
					if (n == node) {
						return cityInfo;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// clampAction runs only when ClampGlobeRotation had to correct the tilt.
		/// </summary>
		void RotateGlobe(Quaternion initialOrientation, float xRotation, float zRotation, Action clampAction = null)
		{
			var rotation = CalcGlobeRotation(initialOrientation, xRotation, zRotation);
			if (ClampGlobeRotation(ref rotation) && clampAction != null) {
				clampAction();
			}
			globeRoot.Rotation = rotation;
		}

		/// <summary>
		/// Measures how far the rotation tips the globe's Z axis away from +Z as acos(u.Z) and caps
		/// it at 0.8 rad. For example, a tilt of 1.0 rad is rotated back about X by 0.2 rad, with
		/// the direction taken from the sign of u.Y. Returns true when a correction was applied.
		/// </summary>
		static bool ClampGlobeRotation(ref Quaternion rotation) {
			var minRotation = 0.8f;
			var u = new Vector3(0, 0, 1) * Matrix44.CreateRotation(rotation);
			var angle = (float)Math.Acos(u.Z);
			if (angle > minRotation) {
				rotation = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), u.Y.Sign() * (angle - minRotation)) * rotation;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The Z spin and the X tilt are composed on opposite sides of initialOrientation; swapping
		/// them changes which axis each drag direction turns.
		/// </summary>
		static Quaternion CalcGlobeRotation(Quaternion initialOrientation, float xRotation, float zRotation)
		{
			var zQuat = Quaternion.CreateFromAxisAngle(new Vector3(0, 0, 1), zRotation);
			var xQuat = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), xRotation);
			return xQuat * initialOrientation * zQuat;
		}

		/// <summary>
		/// Widgets are set up before the tasks start. SetupSidePanel creates cityListView, which
		/// SetupPins does not need but SetupDailyEventMark's task and FindCitySlot do.
		/// </summary>
		void Setup() {
			SetupTreasureMark();
			SetupVouchers();
			SetupSidePanel();
			SetupPins();
			SetupDailyEventMark();
			Root.Tasks.Add(CheatMenuTask());
			Root.Tasks.Add(ManualRotationTask());
			Root.Tasks.Add(PinchZoomTask());
			Root.Tasks.Add(MouseWheelZoomTask());
			Root.Tasks.Add(HandleEscTask());
			Root.Tasks.Add(PinPickerTask());
			Root.Tasks.Add(CheckNewEventsTask());
			Root.Tasks.Add(ShowTutorialsTask());
			Root.Tasks.Add(ShowScoreTipTask(Root["TravelVoucherGroup"]));

			cityInfoPopup.Tasks.Add(UpdatePopupPositionTask());

			// Only cities with a bundle that is not yet installed get a completion callback and a
			// watcher task; built-in and installed cities are skipped.
			foreach (var cityInfo in cityInfoChain) {
				var bundle = cityInfo.GetBundle();
				if (bundle == null || bundle.Installed) {
					continue;
				}
				bundle.DownloadCompletionCallback = BundleDownloadingCompleted;
				Root.Tasks.Add(WatchCityDownloadingTask(cityInfo, bundle));
			}
		}

		void SetupVouchers() {
			// The voucher counter appears only after the voucher tutorial has been shown.
			if (TutorialType.Voucher.IsShown()) {
				Root["TravelVoucherGroup"].RunAnimation("Show");
				Root["TravelVouchersAmount"].Text = The.Progress.Vouchers.ToString();
			}
		}

		/// <summary>
		/// Hides every pin and stops bounding boxes from rendering while keeping them in the scene
		/// for FindPinByScreenPoint, then shows pins only for available cities and the placeholder.
		/// </summary>
		void SetupPins()
		{
			foreach (var n in globeRoot.Descendants.OfType<Node3D>().Where(n => n.Id.StartsWith("Pin"))) {
				n.Visible = false;
			}
			foreach (var n in globeRoot.Descendants.OfType<Mesh3D>().Where(n => n.Id.StartsWith("BoundBox"))) {
				n.SkipRender = true;
			}
			foreach (var city in Toolbox.EnumerateAvailableCities()) {
				SetupPin(cityInfoChain[city]);
			}
			SetupPin(comingSoonCityInfo);
		}

		/// <summary>
		/// Only available cities get their City stored in the pin's UserData. A fully completed
		/// city shows an enlarged gold check mark; otherwise the pin texture shows play or locked.
		/// </summary>
		void SetupPin(CityInfo cityInfo)
		{
			var isAvailable = cityInfo.IsAvailable();
			var pin = globeRoot.Find<Mesh3D>("Pin" + cityInfo.Id);
			pin.Visible = true;
			if (isAvailable) {
				pin.UserData = cityInfo.City;
			}

			var checkMark = pin.Find<Mesh3D>("Check" + cityInfo.Id);
			checkMark.Visible = isAvailable && IsCityFullyCompleted(cityInfo);
			if (checkMark.Visible) {
				checkMark.Scale = Vector3.One*1.5f;
				((CommonMaterial)checkMark.Submeshes[0].Material).DiffuseTexture = PinGoldCheckMarkTexture;
			} else {
				((CommonMaterial)pin.Submeshes[0].Material).DiffuseTexture = IsCityUnlocked(cityInfo) ? PinPlayTexture : PinLockedBG;
			}

			var selectMark = pin.Find<Node3D>("Select" + cityInfo.Id);
			selectMark.Visible = false;

			pins.Add(pin);
		}

		/// <summary>
		/// Records where each press started. A click whose release is under 15 px from the press
		/// counts as a tap on a pin; longer moves are treated as drags and ignored here.
		/// </summary>
		IEnumerator<object> PinPickerTask()
		{
			var downPosition = Vector2.Zero;
			while (!closing) {
				yield return null;
				if (globeInput.WasMousePressed()) {
					downPosition = globeInput.MousePosition;
				}
				if (!pinsLocked && globeArea.WasClicked()) {
					var delta = globeInput.MousePosition - downPosition;
					if (delta.Length < 15) {
						var cityInfo = FindPinByScreenPoint(globeInput.MousePosition);
						if (cityInfo != null) {
							SelectCity(cityInfo, false, true);
							pinPickDone = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// fullyOpened lives in the closures. While the panel is dragged open from closed, the city
		/// list stays at the top. On the first full open, it scrolls to the current city only if
		/// that slot is not already visible. Hidden resets the flag.
		/// </summary>
		void SetupSidePanel() {
			var slideButton = Root["SidePanelButton"] as Button;
			var slideWidget = Root["SidePanelStuff"];
			bool fullyOpened = false;
			slideController = new SlideController(slideWidget, slideWidget.Width, Vector2.Left, slideWidget) {
				ToggleButton = slideButton
			};
			slideController.Opening = OnOpenSidePanel;
			slideController.Dragging = () => {
				if (activeSidePanelPage == SidePanelPage.CityList && !fullyOpened) {
					cityListView.ScrollPosition = 0;
				}
			};
			slideController.Opened = () => {
				if (activeSidePanelPage == SidePanelPage.CityList) {
					var item = FindCitySlot(GetCurrentCityInfo());
					if (!fullyOpened && !IsItemShownInListView(item, cityListView)) {
						cityListView.ScrollToItem(FindCitySlot(GetCurrentCityInfo()), false);
					}
				}
				fullyOpened = true;
			};
			slideController.Hidden = () => fullyOpened = false;

			slideButton.Draggable = true;
			slideButton.Tasks.Add(CityListButtonTask());

			SetupCityListPage();
			SetupBoatListPage();
		}

		/// <summary>
		/// The current city, or the placeholder when the current city is completed, reuses the
		/// dedicated CurrentCitySlot widget after unlinking it from its place. Every other entry
		/// gets a clone of the template, in chain order.
		/// </summary>
		void SetupCityListPage() {
			cityListView = new ListView(Root.Find<Frame>("ItemGroup"), ScrollDirection.Vertical, false);
			cityListView.ScrollWhenContentFits = false;
			Root["BtnCityListPage"].Clicked = () => SelectSidePanelPage(SidePanelPage.CityList);
			var currInfo = GetCurrentCityInfo();
			var slotTemplate = Root["CitySlotTemplate"];
			var currSlot = Root["CurrentCitySlot"];
			currSlot.Unlink();

			foreach (var info in cityInfoChain) {
				var item = (info == currInfo ? currSlot : slotTemplate.DeepCloneFast<Widget>());
				SetupCitySlot(info, item);
				cityListView.Add(item);
			}
		}

		/// <summary>
		/// Plays the Checked and Unchecked animations only on state changes. Mid-slide frames,
		/// which are neither opened nor closed, keep the last state.
		/// </summary>
		IEnumerator<object> CityListButtonTask()
		{
			bool listIsOpened = false;
			while (true) {
				if (slideController.IsOpened && !listIsOpened) {
					Root["SidePanelButton"]["Check"].RunAnimation("Checked");
					listIsOpened = true;
				} else if (slideController.IsClosed) {
					if (listIsOpened) {
						Root["SidePanelButton"]["Check"].RunAnimation("Unchecked");
						listIsOpened = false;
					}
				}
				yield return null;
			}
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			if (slideController != null) {
				slideController.OrientationChanged();
			}
		}

		/// <summary>
		/// Cancelled downloads are silent; any other failure is logged and an alert is shown.
		/// </summary>
		void BundleDownloadingCompleted(DownloadResult result)
		{
			if (result.Exception != null && !result.Canceled) {
				Logger.Write("Error downloading city: " + result.Exception.Message);
				AlertDialog.ShowDownloadError(result.Exception);
			}
		}

		void SetupCitySlotEvents(CityInfo cityInfo) {
			SetupCitySlotEvents(cityInfo, FindCitySlot(cityInfo));
		}

		/// <summary>
		/// Two flags give four badge animations; the treasure appearance is applied only when this
		/// city holds the unfinished chest.
		/// </summary>
		void SetupCitySlotEvents(CityInfo cityInfo, Widget widget)
		{
			var hasEvent = CityHasDailyEvent(cityInfo.City);
			var hasTreasure = The.Progress.ChestData.Status != ChestStatus.Done && The.Progress.ChestData.City == cityInfo.City;
			if (hasTreasure && hasEvent) {
				widget["Events"].RunAnimation("Both");
			} else if (hasTreasure) {
				widget["Events"].RunAnimation("TreasureChest");
			} else if (hasEvent) {
				widget["Events"].RunAnimation("Daily");
			} else {
				widget["Events"].RunAnimation("None");
			}
			if (hasTreasure) {
				widget["TreasureMapGroup"]["BaseGroup"].RunAnimation(The.Progress.ChestData.GetAppearanceId());
			}
		}

		enum CitySlotKind
		{
			LockedOrUnlocked,
			Downloadable,
			DownloadBar,
			ComingSoon
		}


		/// <summary>
		/// Stored in each slot's UserData; FindCitySlot and GetCitySlotData cast it back, so every
		/// list item must carry one.
		/// </summary>
		class CitySlotData
		{
			public CityInfo CityInfo;
			public CitySlotKind Kind;

			public CitySlotData(CityInfo cityInfo, CitySlotKind kind)
			{
				CityInfo = cityInfo;
				Kind = kind;
			}
		}


		/// <summary>
		/// Can run again on an existing slot, as WatchCityDownloadingTask does, and overwrites its
		/// handlers and animation. The placeholder returns before the event badges are set.
		/// </summary>
		void SetupCitySlot(CityInfo cityInfo, Widget widget)
		{
			widget.Visible = true;
			widget.UserData = new CitySlotData(cityInfo, CitySlotKind.LockedOrUnlocked);
			var nameText = (IText) widget["CityName"];
			nameText.Text = cityInfo.GetLocalizedName(false);
			nameText.OverflowMode = TextOverflowMode.Ellipsis;
			var btn = widget.Find<Button>("Button");
			btn.Clicked = () => SelectCity(cityInfo);
			btn.Draggable = true;
			if (cityInfo == comingSoonCityInfo) {
				widget.RunAnimation("ComingSoon");
				return;
			} else if (IsCityUnlocked(cityInfo)) {
				widget.RunAnimation("Def");
				var bundle = cityInfo.GetBundle();
				var completion = CityTools.GetCompletionStatus(cityInfo.City).FullCompletion;
				widget["Check"]["Stuff"].Visible = true;
				// Completed cities show a gold check; others show the play group and a progress
				// bar of their completion fraction.
				if (completion.IsCompleted) {
					widget["Check"]["Stuff"].RunAnimation("Gold");
				} else {
					widget["PlayGroup"]["Stuff"].Visible = true;
					Toolbox.SetProgressBar(widget["StateProgress"], "Start", "End", Reward100Percent.GetProgressFraction(cityInfo.City));
				}

				// The first tap on an unselected slot only selects it. A tap on the selected slot
				// plays an installed or built-in city, or toggles the download, and opens the
				// popup if it is hidden.
				widget["BtnPlay"].Clicked = () => {
					if (closing) {
						return;
					}
					if (selectedCitySlot != widget) {
						SelectCity(cityInfo);
						return;
					} 
					if (!manualRotationLocked) {
						if (bundle == null || bundle.Installed) {
							PlayCity(cityInfo.City);
						} else {
							DownloadButtonClick(cityInfo, bundle);
						}
						if (!cityInfoPopupShown) {
							Root.Tasks.Add(ShowCityInfoPopup(cityInfo));
						}
					}
				};
			} else {
				widget.RunAnimation("Locked");
			}
			SetupCitySlotEvents(cityInfo, widget);
		}

		/// <summary>
		/// Polls the bundle every frame until it is installed, then starts the city at once.
		/// Progress starts at -1, so the first frame always pushes a value, and later frames push
		/// only increases. A failure is handled once and re-armed when downloading resumes.
		/// </summary>
		IEnumerator<object> WatchCityDownloadingTask(CityInfo cityInfo, DLCBundle bundle)
		{
			var slot = FindCitySlot(cityInfo);
			var partiallyDownloaded = bundle.PartiallyDownloaded;
			var progress = -1;
			var failHandled = false;

			var playGroup = Root["CityPlayGroup"];
			while (true) {
				if (bundle.Installed) {
					PlayCity(cityInfo.City);
					break;
				}
				if (bundle.DownloadFail && !failHandled) {
					playGroup["BtnPlay"]["Ico"].RunAnimation("Play");
					failHandled = true;
				}
				if (bundle.Downloading) {
					failHandled = false;
					if (!partiallyDownloaded) {
						// A download that had no partial data when the watcher started gets its
						// slot rebuilt while it is downloading.
						SetupCitySlot(cityInfo, slot);
					}
				}
				if (progress < bundle.Progress) {
					progress = bundle.Progress;
					SetDownloadProgressInCitySlot(slot, progress);

					/* Update BtnDownload bar if selected city is downloadable */
					if (selectedCitySlot == slot) {
						SetDownloadProgressInCityInfoPopup(progress);
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Progress is a percentage, so 45 fills the bar to 0.45.
		/// </summary>
		void SetDownloadProgressInCitySlot(Widget slot, int progress) {
			Toolbox.SetProgressBar(slot["ProgressBar"], "Start", "End", progress / 100.0f);
		}

		void SetDownloadProgressInCityInfoPopup(int progress)
		{
			SetDownloadProgressInCityInfoPopup(Root["CityPlayGroup"]["BtnPlay"], progress);
		}

		/// <summary>
		/// The popup's play button carries three bars, and all three get the same fraction.
		/// </summary>
		void SetDownloadProgressInCityInfoPopup(Widget playButton, int progress)
		{
			Toolbox.SetProgressBar(playButton["BigRound"], "Start", "End", progress / 100.0f);
			Toolbox.SetProgressBar(playButton["Play"], "Start", "End", progress / 100.0f);
			Toolbox.SetProgressBar(playButton["Pause"], "Start", "End", progress / 100.0f);
		}

		void SetupCitySlotBase(CityInfo cityInfo, CitySlotKind kind, Widget widget)
		{
			SetupCitySlotBase(cityInfo, kind, widget, () => SelectCity(cityInfo));
		}

		/// <summary>
		/// Sets up a slot with a caller-supplied click action and slot kind, leaving its animations
		/// unchanged.
		/// </summary>
		void SetupCitySlotBase(CityInfo cityInfo, CitySlotKind kind, Widget widget, Action onClick)
		{
			var nameText = (IText) widget["CityName"];
			nameText.Text = cityInfo.GetLocalizedName(false);
			nameText.OverflowMode = TextOverflowMode.Ellipsis;

			widget.UserData = new CitySlotData(cityInfo, kind);
			widget.Visible = true;
			widget["Button"].Clicked = onClick;
			(widget["Button"] as Button).Draggable = true;
		}

		/// <summary>
		/// Stops an unfinished selection before starting the new one, so two selections never
		/// animate the globe or popup at once.
		/// </summary>
		public void SelectCity(CityInfo cityInfo, bool immediate = false, bool scrollToCitySlot = false)
		{
			if (activeSelectCityTask != null && !activeSelectCityTask.Completed) {
				Root.Tasks.Stop(task => task == activeSelectCityTask);
			}
			activeSelectCityTask = Root.Tasks.Add(SelectCityTask(cityInfo, immediate, scrollToCitySlot));
		}

		/// <summary>
		/// When the slot changes, the old slot is deselected and the new one selected. A completed
		/// city swaps its gold check for the play group while selected and gets it back afterwards.
		/// The popup is shown only once the pin-pick tutorial has been shown or the player has
		/// picked a pin.
		/// </summary>
		IEnumerator<object> SelectCityTask(CityInfo cityInfo, bool immediate = false, bool scrollToCitySlot = false)
		{
			cityInfoPopupLocked = true;
			try {
				var slot = FindCitySlot(cityInfo);
				var slotChanged = (selectedCitySlot != slot);
				if (slotChanged) {
					if (selectedCitySlot != null) {
						selectedCitySlot["SelectionGroup"].RunAnimation("Def");
						globeRoot.Find<Node3D>("Select{0}", GetCitySlotData(selectedCitySlot).CityInfo.Id).Visible = false;
						if (selectedCitySlot["Check"]["Stuff"].CurrentAnimation == "None") {
							selectedCitySlot["Check"]["Stuff"].RunAnimation("Gold");
							selectedCitySlot["PlayGroup"]["Stuff"].Visible = false;
						}
					}

					globeRoot.Find<Node3D>("Select{0}", cityInfo.Id).Visible = true;
					selectedCitySlot = slot;
					if (selectedCitySlot["Check"]["Stuff"].CurrentAnimation == "Gold") {
						selectedCitySlot["Check"]["Stuff"].RunAnimation("None");
						selectedCitySlot["PlayGroup"]["Stuff"].Visible = true;
					}
					selectedCitySlot["SelectionGroup"].RunAnimation("Selected");
					if (scrollToCitySlot) {
						cityListView.ScrollToItem(selectedCitySlot, false);
					}
				}
				LookAtCity(cityInfo, immediate);
				if (TutorialType.GlobalMapPinPick.IsShown() || pinPickDone) {
					if (slotChanged || !cityInfoPopupShown) {
						yield return CloseCityInfoPopup();
						// GlobeRotationTask holds this lock for the whole rotation, so the popup
						// appears only after the globe stops.
						while (manualRotationLocked) {
							yield return 0;
						}
						yield return ShowCityInfoPopup(cityInfo);
					}
				}
			} finally {
				cityInfoPopupLocked = false;
			}
		}


		CitySlotData GetCitySlotData(CityInfo cityInfo) {
			return GetCitySlotData(FindCitySlot(cityInfo));
		}

		CitySlotData GetCitySlotData(Widget slot)
		{
			return (CitySlotData)slot.UserData;
		}

		CityInfo GetSelectedCity()
		{
			return selectedCitySlot == null ? null : GetCitySlotData(selectedCitySlot).CityInfo;
		}

		/// <summary>
		/// Uses First, so a city without a slot throws; SetupCityListPage adds a slot for every
		/// chain entry.
		/// </summary>
		Widget FindCitySlot(CityInfo cityInfo)
		{
			return cityListView.OfType<Widget>().Where(slot => GetCitySlotData(slot).CityInfo == cityInfo).First();
		}

		/// <summary>
		/// Opens the cheats menu whenever WasCheatsHotSpotClicked reports true.
		/// </summary>
		IEnumerator<object> CheatMenuTask()
		{
			while (true) {
				if (WasCheatsHotSpotClicked()) {
					ShowCheatsMenu();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Gets the target orientation by applying the map animation at the marker named by the
		/// city Id, reading the globe rotation, then restoring the previous frame. The animator
		/// also moves and scales the globe, so position and scale are restored afterwards.
		/// Immediate mode snaps there and resets the scale to 1 without saving it; otherwise a
		/// rotation task animates the change.
		/// </summary>
		public void LookAtCity(CityInfo cityInfo, bool immediate = true) {
			if (currentLookAtTask != null && !currentLookAtTask.Completed) {
				Root.Tasks.Stop(t => t == currentLookAtTask);
			}
			currentLookAtTask = null;

			var map = Root["Map"];
			var oldRotation = globeRoot.Rotation;

			var oldScale = globeRoot.Scale;
			var oldPosition = globeRoot.Position;

			// Animate map to the city position and ...
			var marker = map.Markers[cityInfo.Id];
			var mapAnimator = globeViewport.Animators["Frame"];
			var oldMapAnimationFrame = map.AnimationTime;
			mapAnimator.Apply(marker.Time);

			// ... store rotation amount needed to rotate the globe
			var targetRotation = globeRoot.Rotation;
			mapAnimator.Apply(oldMapAnimationFrame);

			// Restore globe root transformation
			// (globe root is under the camera)
			globeRoot.Position = oldPosition;
			globeRoot.Scale = oldScale;
			if (immediate) {
				globeRoot.Rotation = targetRotation;
				SetScale(1.0f);
			} else {
				// Restore initial globe rotation
				globeRoot.Rotation = oldRotation;

				// Rotate the globe to cityInfo
				currentLookAtTask = Root.Tasks.Add(GlobeRotationTask(cityInfo, oldRotation, targetRotation));
			}
		}

		/// <summary>
		/// Locks drag rotation and zoom for the duration; the finally block releases them even if
		/// the task is stopped.
		/// </summary>
		IEnumerator<object> GlobeRotationTask(CityInfo cityInfo, Quaternion initialRotation, Quaternion targetRotation) {
			manualRotationLocked = true;
			pinchZoomLocked = true;
			try {
				var initialScale = globeRoot.Scale.X;
				if (lookAtInitialScale == null) {
					lookAtInitialScale = initialScale;
				}
				var delta = Quaternion.Normalize(targetRotation * Quaternion.Inverse(initialRotation));
				// Angle may be over PI (e.g. 3/2 * PI) and we want Slerp to slerp shortest path
				var angle = delta.Angle;
				// For a quaternion with negative W, an angle over pi is folded to 2*pi minus the
				// angle. Here the angle only sets the durations, so a long-way angle would not
				// stretch the animation.
				if (delta.W < 0 && angle > Mathf.Pi) {
					angle = Mathf.TwoPi - angle;
				}
				if (angle > 1e-6f) {
					const float RotationSpeed = 0.8f; // rotation speed amplifier
					const float zoomInCoeff = 0.33f;
					// Duration is angle / (0.5*pi*0.8), so a quarter turn (pi/2) takes 1.25 s.
					var rotationPeriod = angle * (1 / (Mathf.HalfPi * RotationSpeed));
					// For small turns there is no dip, only a zoom back to lookAtInitialScale,
					// lasting at least 0.65 s per unit of scale difference.
					var scalePeriod = Mathf.Max(rotationPeriod, (lookAtInitialScale.Value - initialScale) * .65f);
					var minScale = initialScale;
					var zoomOutPeriod = .0f;
					var zoomInPeriod = scalePeriod;
					// Turns larger than pi/4 dip the zoom to 1 - angle*0.25/(0.5*pi), kept between
					// 0.7 and the starting scale. For example, pi/2 gives 0.75, and pi gives 0.5,
					// raised to 0.7. The zoom-out takes the first third of the rotation and the
					// zoom-in the last third.
					if (angle > (Mathf.Pi / 4)) {
						minScale = 1 - angle * 0.25f / Mathf.HalfPi;
						if (minScale > initialScale) {
							minScale = initialScale;
						} else if (minScale < 0.7f) {
							minScale = 0.7f;
						}
						zoomInPeriod = zoomOutPeriod = rotationPeriod * zoomInCoeff;
						scalePeriod = rotationPeriod;
					}
					var totalPeriod = Mathf.Max(rotationPeriod, scalePeriod);
					for (float t = 0; t < totalPeriod; t += Task.Current.Delta) {
						if (t < rotationPeriod) {
							// Easing by sin(t/period * pi/2) starts fast and slows into the
							// target.
							globeRoot.Rotation =
								Quaternion.Slerp(
									initialRotation,
									targetRotation,
									Mathf.Sin(t / rotationPeriod * Mathf.HalfPi));
						}
						if (t < zoomOutPeriod) {
							SetScale(Mathf.Lerp(Mathf.Sin(t/zoomOutPeriod*Mathf.HalfPi), initialScale, minScale));
						} else if (t > (scalePeriod - zoomInPeriod)) {
							SetScale(Mathf.Lerp(Mathf.Sin((t-scalePeriod+zoomInPeriod)/zoomInPeriod*Mathf.HalfPi), minScale, lookAtInitialScale.Value), applyToProgress: false);
						}
						yield return null;
					}
					lookAtInitialScale = null;
				}
			} finally {
				manualRotationLocked = false;
				pinchZoomLocked = false;
			}
		}

		/// <summary>
		/// UpdateChest runs first so the status and city read below are current; the mark selects
		/// the chest's city and scrolls the list to it.
		/// </summary>
		void SetupTreasureMark() {
			The.Progress.UpdateChest();
			var mark = Root["TreasureMark"];
			mark.Visible = The.Progress.ChestData.Status != ChestStatus.Done;
			if (mark.Visible) {
				var city = The.Progress.ChestData.City;
				mark["Button"].Clicked = () => {
					SelectCity(cityInfoChain[city], false, true);
					The.SoundManager.PlaySound("ButtonClick", null, 0, 50, 1.0f, 0.5f);
				};
				mark["BaseGroup"].RunAnimation(The.Progress.ChestData.GetAppearanceId());
			}
		}

		void SetupDailyEventMark() {
			((IText)Root["DailyEventTitle"]).OverflowMode = TextOverflowMode.Ellipsis;

			// To be sure that all nested nodes won't be animated (if a city in day N has an event
			// and in the day N+1 there are no cities with an event, button may be rendered:
			// node state like earlier will reuse widget state which has been saved earlier.
			Root["DailyEvent"].RunAnimation("Hidden");

			Root.Tasks.Add(RefreshDailyEventTask());
			Root.Tasks.Add(UpdateDailyEventTimerTask());
		}

		/// <summary>
		/// start is set one minute in the past, so the first frame already refreshes. After that,
		/// daily events refresh once a minute of server time, and progress is saved when a new one
		/// appears.
		/// </summary>
		IEnumerator<object> RefreshDailyEventTask() 
		{
			DateTime start = TimeServer.GetTime().Subtract(TimeSpan.FromMinutes(1.0d));
			while (!closing) {
				yield return null;
				DateTime now = TimeServer.GetTime();
				if ((now - start).TotalMinutes >= 1.0d) {
					start = now;
					if (The.Progress.RefreshDailyEvents()) //Refresh all the daily events and returns whether it has found a new one
					{
						The.ApplicationData.Save();
					}
				}
			}
		}
		
		/// <summary>
		/// Searches once a second. While a city has an active event, the button shows, the slot
		/// badge updates and the countdown text refreshes every frame, forcing a refresh and save
		/// at expiry. Afterwards the badge and button are reset and the click handler cleared.
		/// </summary>
		IEnumerator<object> UpdateDailyEventTimerTask()
		{
			while(!closing)
			{
				yield return 1;
				CityInfo cityInfo = TryFindCityWithDailyEvent();
				if (cityInfo != null) 
				{
					var dailyEvent = Root["DailyEvent"];
					dailyEvent["BtnDailyEvent"].Clicked = () => 
					{
						SelectCity(cityInfo, false, true); 
						The.SoundManager.PlaySound("ButtonClick", null, 0, 50, 1.0f, 0.5f);
					};
					dailyEvent.RunAnimation("Show");
					SetupCitySlotEvents(cityInfo);

					while (CityHasDailyEvent(cityInfo.City)) 
					{
						DailyEvent de = The.Progress.GetCityData(cityInfo.City).DailyEvent;
						dailyEvent["Timer"].Text = de.GetExpirationCountdownString();
						if (de.GetSecondsRemaining() <= 0 && The.Progress.RefreshDailyEvents()) {
							The.ApplicationData.Save();
						}
						yield return null;
					}

					SetupCitySlotEvents(cityInfo);
					dailyEvent.RunAnimation("Hide");
					dailyEvent["BtnDailyEvent"].Clicked = null; 
				}
			}
		}

		/// <summary>
		/// Returns the first city, in available-city order, with an active event, or null.
		/// </summary>
		static CityInfo TryFindCityWithDailyEvent()
		{
			foreach (City city in Toolbox.EnumerateAvailableCities()) {
				if (CityHasDailyEvent(city)) {
					return cityInfoChain[city];
				}
			}
			return null;
		}

		/// <summary>
		/// An event counts only for an unlocked city, and only while it exists, is not due to
		/// switch, has not expired and is not completed.
		/// </summary>
		static bool CityHasDailyEvent(City city) {
			CityData cityData = The.Progress.GetCityData(city);
			DailyEvent dailyEvent = cityData.DailyEvent;
			return IsCityUnlocked(cityInfoChain[city]) && dailyEvent != null && !dailyEvent.MustBeSwitched() && !dailyEvent.IsExpired() && !dailyEvent.IsCompleted();
		}


		public void Animate(string markerId)
		{
			Root["Map"].RunAnimation(markerId);
		}

		/// <summary>
		/// Must precede Transit. It parks the map animation at the start of the transition, closes
		/// the panel and locks rotation, pins and buttons; TransitionTask releases them.
		/// </summary>
		public void PreTransit(City fromCity) {
			Widget map = Root["Map"];
			var markerId = GetTransitionId(fromCity);
			var marker = map.Markers[markerId];
			map.AnimationTime = marker.Time;
			slideController.Close();

			manualRotationLocked = true;
			pinsLocked = true;
			LockButtons(TransitionButtonsLockKey);
			animating = true;
		}

		public void Transit(City fromCity)
		{
			Root.Tasks.Add(TransitionTask(fromCity));
		}

		/// <summary>
		/// World input stays locked while the map animation plays; yielding the widget waits for it
		/// to finish, then the next city in the chain is selected and the locks are released.
		/// </summary>
		IEnumerator<object> TransitionTask(City fromCity) {
			using (new LockingFrame(The.World)) {
				Root["Map"].RunAnimation(GetTransitionId(fromCity));
				yield return Root["Map"];
			}

			SelectCity(cityInfoChain.Next(cityInfoChain[fromCity]), scrollToCitySlot: true);

			UnlockButtons(TransitionButtonsLockKey);
			manualRotationLocked = false;
			pinsLocked = false;
			animating = false;
		}

		/// <summary>
		/// The marker name is "From" plus the source Id plus "To" plus the Id of the next chain
		/// entry.
		/// </summary>
		string GetTransitionId(City fromCity)
		{
			var fromInfo = cityInfoChain[fromCity];
			return String.Format("From{0}To{1}", fromInfo.Id, cityInfoChain.Next(fromInfo).Id);
		}

		void OnBtnExitClick() {
			if (!closing) {
				BeforeClose();
				new ScreenCrossfade(() => {
					Close();
					new MainMenu();
				}, doFadeOut: true, doFadeIn: true);
			}
		}

		/// <summary>
		/// Always consumes the press. It first closes an open in-game menu; otherwise it exits,
		/// unless tutorials are running.
		/// </summary>
		protected override bool HandleAndroidBackButton() {
			if (inGameMenuControl.IsOpened) {
				inGameMenuControl.Hide();
			} else if (!disableBackButtonHandling) {
				OnBtnExitClick();
			}
			return true;
		}

		/// <summary>
		/// One boat per city with a sent timestamp; the Boats or NoBoats animation picks the empty
		/// or filled list look.
		/// </summary>
		void SetupBoatListPage() {
			var resCargoList = Root["ResCargoList"];
			boatListView = new ListView(Root.Find<Frame>("ResCargoList"), ScrollDirection.Vertical, false);
			boatListView.ScrollWhenContentFits = false;
			foreach (var city in Toolbox.EnumerateAvailableCities()) {
				var cityData = The.Progress.GetCityData(city);
				if (cityData.BoatSentTimeStamp != null) {
					boats.Add(new Boat {
						cityFrom = city,
						cityTo = (City)cityData.BoatSentDestination
					});
				}
			}
			var anySent = boats.Count > 0;
			Root["BtnResCargoPage"].Clicked = () => SelectSidePanelPage(SidePanelPage.BoatList);
			resCargoList.RunAnimation(anySent ? "Boats" : "NoBoats");
			if (anySent) {
				var resCargoItem = Root["ResCargoTemplate"];
				foreach (var b in boats) {
					b.slot = resCargoItem.DeepCloneFast() as Widget;
					InitBoatSlot(b);
				}
			}
		}

		/// <summary>
		/// Arrival is polled from the slot's Updating event until the boat arrives. Skip backdates
		/// the sent timestamp to travel time plus 10 s ago, so the next update sees it as arrived.
		/// Slots for unknown resource types keep their default icon.
		/// </summary>
		void InitBoatSlot(Boat boat)
		{
			((IText)boat.slot["From"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)boat.slot["To"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)boat.slot["Timer"]).OverflowMode = TextOverflowMode.Ellipsis;

			boat.slot.Visible = true;
			boat.slot["From"].Text = "[909]<s>From:</s> {0}".Localize(boat.cityFrom.GetLocalizationName(true));
			boat.slot["To"].Text = "[1277]<s>To:</s>".Localize() + " " + boat.cityTo.GetLocalizationName(true);

			var btnGoto = boat.slot.Find<Button>("BtnGotoCity");
			btnGoto.Draggable = true;
			btnGoto.Clicked = () => SelectCity(cityInfoChain[boat.cityTo], scrollToCitySlot: true);

			boat.Arrived = UpdateBoatArrivalTime(boat, true);
			if (!boat.Arrived) {
				boat.slot.Updating += delta => {
					if (!boat.Arrived) {
						boat.Arrived = UpdateBoatArrivalTime(boat, false);
					}
				};
				boat.slot["BtnSkip"].Clicked += () => new SkipBoat(boat.cityFrom, The.Progress.GetCurrentCity(), () => {
					if (!boat.Arrived) {
						var cd = The.Progress.GetCityData(boat.cityFrom);
						cd.BoatSentTimeStamp = TimeServer.GetTime() - TimeSpan.FromSeconds(
							boat.cityFrom.GetBoatTravelTimeTo((City)cd.BoatSentDestination) + 10);
						The.ApplicationData.Save();
					}
				});
			}

			var cityData = The.Progress.GetCityData(boat.cityFrom);
			if (cityData.BoatSentResourceType == ResourceBuildingType.Industrial) {
				boat.slot["ResIco"].RunAnimation("Tech");
			} else if (cityData.BoatSentResourceType == ResourceBuildingType.Science) {
				boat.slot["ResIco"].RunAnimation("Science");
			} else if (cityData.BoatSentResourceType == ResourceBuildingType.Art) {
				boat.slot["ResIco"].RunAnimation("Art");
			}
			boat.slot.Unlink();
			boatListView.Add(boat.slot);
		}

		/// <summary>
		/// Works in whole seconds. For example, fullTime 600 with 150 passed fills 0.25 of the bar
		/// and shows 450 s left. At or past arrival it plays Completed at setup, or Complete when
		/// arrival happens live, and returns true.
		/// </summary>
		bool UpdateBoatArrivalTime(Boat boat, bool immediateCompletionAnim) {
			var data = The.Progress.GetCityData(boat.cityFrom);
			var passed = (int) (TimeServer.GetTime() - data.BoatSentTimeStamp.Value).TotalSeconds;
			var fullTime = boat.cityFrom.GetBoatTravelTimeTo((City)data.BoatSentDestination);
			if (passed >= fullTime) {
				boat.slot.RunAnimation(immediateCompletionAnim ? "Completed" : "Complete");
				boat.slot["Timer"].Text = "[910]<s>Arrival time:</s> {0}".Localize("[920]Arrived".Localize());
				return true;
			}
			Toolbox.SetProgressBar(boat.slot, "Progress", "Full", passed / (float) fullTime);
			boat.slot["Timer"].Text = "[910]<s>Arrival time:</s> {0}".Localize(
				Toolbox.GetFormattedTime(fullTime - passed));
			return false;
		}

		/// <summary>
		/// Shows the download prompt with the city's name and bundle size; onOk runs if the player
		/// agrees.
		/// </summary>
		void ShowNeedDownload(City city, Action onOk)
		{
			var bundle = CityExtensions.GetBundle(city);
			var cityName = city.GetLocalizationName(false);
			var cityBundleSize = city.GetBundleSize().ToString();
			new NeedDownload(cityName, cityBundleSize, onOk);
		}

		protected override void AfterShow() {
			base.AfterShow();
			if (useDefaultScale) {
				SetScale(The.Progress.GlobeScale);
			}
		}

		/// <summary>
		/// Shows the no-connection dialog and returns false when the network is down.
		/// </summary>
		bool CheckNetwork()
		{
			if (Toolbox.IsNetworkAvailable()) {
				return true;
			}
			new NoInternetConnectionDialog();
			return false;
		}

		/// <summary>
		/// Waits for any running popup animation first. It then sets the popup to coming-soon,
		/// downloadable, playable (progress shown full) or locked with an unlock hint. The final
		/// yield waits for the show animation.
		/// </summary>
		IEnumerator<object> ShowCityInfoPopup(CityInfo cityInfo)
		{
			var cityInfoGroup = Root["CityPlayGroup"];
			yield return cityInfoGroup;
			cityInfoPopupShown = true;

			((IText) cityInfoGroup["Tip"]["Tip"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText) cityInfoGroup["Tip"]["TipCS"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText) cityInfoGroup["CityName"]).OverflowMode = TextOverflowMode.Ellipsis;

			((IText) cityInfoGroup["CityName"]).Text = cityInfo.GetLocalizedName(false);
			cityInfoGroup.RunAnimation("Show");

			cityInfoGroup.Tasks.Add(PlayGroupControlTask(cityInfoGroup, cityInfo));
			if (cityInfo == comingSoonCityInfo) {
				cityInfoGroup["CityPlay"].RunAnimation("ComingSoon");
			} else if (IsCityUnlocked(cityInfo)) {
				var bundle = cityInfo.GetBundle();
				if (bundle != null && !bundle.Installed) {
					InitDownloadableCityPopup(cityInfo, bundle);
				} else {
					cityInfoGroup["CityPlay"].RunAnimation("Unlocked");
					cityInfoGroup["BtnPlay"]["Ico"].RunAnimation("Play");
					SetDownloadProgressInCityInfoPopup(100);
					cityInfoGroup["BtnPlay"].Clicked = () => PlayCity(cityInfo.City);
				}
			} else {
				cityInfoGroup["Tip"]["Tip"].Text = cityInfo.City.CompletePreviousCityToUnlockMessage();
				cityInfoGroup["CityPlay"].RunAnimation("Locked");
			}
			yield return cityInfoGroup;
		}

		/// <summary>
		/// A null bundle plays directly; otherwise the bundle must attach. MapLoader receives Close
		/// to run once loading allows.
		/// </summary>
		void PlayCity(City city) {
			if (closing) {
				return;
			}
			var bundle = city.GetBundle();
			if (bundle == null || bundle.Attach()) {
				BeforeClose();
				var ml = new MapLoader(city, Close);
			}
		}

		/// <summary>
		/// Keeps the popup pinned to the city's pin and scaled with the globe each frame; any press
		/// on the globe queues a popup close.
		/// </summary>
		IEnumerator<object> PlayGroupControlTask(Widget playGroup, CityInfo cityInfo)
		{
			var pin = globeRoot.Find<Node3D>("Pin" + cityInfo.Id);
			while (true) {
				if (globeInput.WasMousePressed() && globeArea.HitTest(globeInput.MousePosition)) {
					Root.Tasks.Add(CloseCityInfoPopup());
				}
				playGroup.Position = GetModelNodeScreenPosition(pin, playGroup.Parent.AsWidget);
				playGroup.Scale = Vector2.One * scale;
				yield return null;
			}
		}

		Mesh3D GetPin(CityInfo cityInfo) {
			return globeRoot.Find<Mesh3D>("Pin" + cityInfo.Id);
		}

		Vector2 GetPinScreenPosition(CityInfo cityInfo, Widget space) {
			var pin = GetPin(cityInfo);
			return GetModelNodeScreenPosition(pin, space);
		}


		/// <summary>
		/// Projects the node through its parent's global transform and the camera's view-projection
		/// to normalized coordinates, then scales by half the viewport size with Y flipped. For
		/// example, (0.5, 0.5) in an 800x600 viewport becomes (200, -150) before the viewport's
		/// position in space is added.
		/// </summary>
		Vector2 GetModelNodeScreenPosition(Node3D n, Widget space)
		{
			var matrix = n.Parent.AsNode3D.GlobalTransform * camera.ViewProjection;
			var screenCoords = (Vector2) matrix.ProjectVector(n.Position);
			screenCoords *= globeViewport.Size * globeViewport.Scale * new Vector2(0.5f, -0.5f);
			screenCoords += globeViewport.CalcPositionInSpaceOf(space);
			return screenCoords;
		}

		/// <summary>
		/// Any partial, active, cancelled or failed download shows the Downloading state; both
		/// buttons toggle the download.
		/// </summary>
		void InitDownloadableCityPopup(CityInfo cityInfo, DLCBundle bundle)
		{
			var cityPlay = Root["CityPlayGroup"]["CityPlay"];
			var downloading = bundle.PartiallyDownloaded || bundle.Downloading || bundle.DownloadCancelled ||
							  bundle.DownloadFail;

			cityPlay.RunAnimation(downloading ? "Downloading" : "Downloadable");
			cityPlay["BtnDownload"].Clicked = () => DownloadButtonClick(cityInfo, bundle);
			SetDownloadProgressInCityInfoPopup(bundle.Progress);

			cityPlay["BtnPlay"]["Ico"].RunAnimation(bundle.Downloading ? "Pause" : "Play");
			cityPlay["BtnPlay"].Clicked = () => DownloadButtonClick(cityInfo, bundle);
		}

		/// <summary>
		/// Pauses an active download, or starts one when the network is available, using ToPause
		/// when resuming. An installed bundle returns without changing the popup.
		/// </summary>
		void DownloadButtonClick(CityInfo cityInfo, DLCBundle bundle) {
			var downloading = bundle.PartiallyDownloaded || bundle.Downloading || bundle.DownloadCancelled ||
							  bundle.DownloadFail;
			var cityPlay = Root["CityPlayGroup"]["CityPlay"];
			if (bundle.Downloading) {
				bundle.StopDownload();
				cityPlay["BtnPlay"]["Ico"].RunAnimation("ToPlay");
			} else if (!bundle.Installed) {
				if (CheckNetwork()) {
					bundle.StartDownload();
					cityPlay["BtnPlay"]["Ico"].RunAnimation(downloading ? "ToPause" : "Pause");
				}
			} else {
				return;
			}
			cityPlay.RunAnimation("Downloading");
		}

		/// <summary>
		/// Waits for a running show animation so the hide does not cut it off. Clearing the group's
		/// tasks stops PlayGroupControlTask.
		/// </summary>
		IEnumerator<object> CloseCityInfoPopup()
		{
			yield return Root["CityPlayGroup"]; // wait for downloadable city popup open
			if (cityInfoPopupShown) {
				cityInfoPopupShown = false;
				Root["CityPlayGroup"].Clicked = null;
				Root["CityPlayGroup"].RunAnimation("Hide");
				yield return Root["CityPlayGroup"];
				Root["CityPlayGroup"].Tasks.Clear();
			}
		}

		/// <summary>
		/// Applies only the change since the last frame, so other moves of these widgets are kept.
		/// With a panel shift of 100, the offset is 30, moving the popup, map and background 30
		/// units along negative X.
		/// </summary>
		IEnumerator<object> UpdatePopupPositionTask()
		{
			var previousOffset = Vector2.Zero;
			while (true) {
				var offset = new Vector2(slideController.Shift * 0.3f, 0);
				cityInfoPopup.Position -= offset - previousOffset;
				Root["Map"].Position -= offset - previousOffset;
				Root["BG"].Position -= offset - previousOffset;
				previousOffset = offset;
				yield return null;
			}
		}

		void LockButtons(int key, params Node[] exceptContainers) {
			LockButtons(key, Root, exceptContainers.AsEnumerable());
		}

		/// <summary>
		/// Recursively clears the key bit on every button. Excluded containers are skipped together
		/// with their whole subtree.
		/// </summary>
		void LockButtons(int key, Node root, IEnumerable<Node> exceptContainers) {
			foreach (var node in root.Nodes.Except(exceptContainers)) {
				var btn = node as Button;
				if (btn != null) {
					btn.EnableMask[key] = false;
				}
				LockButtons(key, node, exceptContainers);
			}
		}

		/// <summary>
		/// Sets the key bit on every button under Root, including buttons that LockButtons skipped.
		/// </summary>
		void UnlockButtons(int key) {
			foreach (var button in Root.DescendantsOf<Button>()) {
				button.EnableMask[key] = true;
			}
		}

		/// <summary>
		/// A debug menu drawn at depth 99, above the dialog.
		/// </summary>
		void ShowCheatsMenu() {
			const int CheatsZ = 99;

			var menu = new RainbowDash.Menu(The.World, CheatsZ);
			var section = menu.Section("Main");
			section.Item("Reset tutorials",
				() => The.Progress.ShownTutorials.Clear()
			);
			section.Item("Unlock all towns (temporarily)",
				UnlockAllCities
			);
			section.Item("Get new Daily Event",
				() => {
					foreach (City city in Toolbox.EnumerateAvailableCities()) {
						The.Progress.GetCityData(city).DailyEvent = null;
					}
					The.Progress.RefreshDailyEvents();
				}
			);
			section.Item(
				DLCBundle.UseLocalServer ? "Use default bundle server" : "Use local bundle server (192.168.0.64)",
					() => DLCBundle.UseLocalServer = !DLCBundle.UseLocalServer
				);
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}

		/// <summary>
		/// The static flag survives the rebuild, so the new map shows every available city as
		/// unlocked.
		/// </summary>
		void UnlockAllCities() {
			AllCitiesAreUnlocked = true;
			Reopen();
		}

		public static CityInfo GetCityInfo(City city) {
			return cityInfoChain[city];
		}

		/// <summary>
		/// Once the current city is completed, the placeholder stands in as the current entry.
		/// </summary>
		public static CityInfo GetCurrentCityInfo() {
			var currCityInfo = cityInfoChain[The.Progress.GetCurrentCity()];
			return currCityInfo.IsCompleted() ? comingSoonCityInfo : currCityInfo;
		}

		/// <summary>
		/// Builds a replacement map and copies the panel state, tab, selection and scroll positions
		/// into it. It then closes this one and puts the new root at the same index in the parent
		/// to keep draw order. A hidden or detached map just closes.
		/// </summary>
		void Reopen() {
			if (!closing) {

				if (Root.Visible && Root.Parent != null) {
					var group = Root.Parent;
					var index = group.Nodes.IndexOf(Root);
					var newSelf = new GlobalMap();
					newSelf.SidePanelOpened = SidePanelOpened;
					newSelf.SelectSidePanelPage(activeSidePanelPage);
					if (GetSelectedCity() != null) {
						newSelf.SelectCity(GetSelectedCity(), immediate: true);
					}
					newSelf.cityListView.ScrollPosition = cityListView.ScrollPosition;
					newSelf.boatListView.ScrollPosition = boatListView.ScrollPosition;
					Close();
					newSelf.Root.Unlink();
					group.Nodes.Insert(index, newSelf.Root);
				} else {
					Close();
				}
			}
		}

		void BeforeClose() {
			closing = true;
		}

		/// <summary>
		/// Returns early when already closed. It saves progress, then detaches the progress and
		/// download callbacks so nothing reaches a closed map.
		/// </summary>
		public override void Close() {
			if (IsClosed) {
				return;
			}
			BeforeClose();
			The.ApplicationData.Save();
			The.SocialManager.ProgressLoaded -= ProgressUpdated;
			foreach (var bundle in cityInfoChain.Select(cityInfo => cityInfo.GetBundle()).Where(b => b != null)) {
				bundle.DownloadCompletionCallback -= BundleDownloadingCompleted;
			}
			base.Close();
		}

		/// <summary>
		/// Scrolls to at most one new item, with a daily event first, then treasure, then a newly
		/// arrived boat. It clears both flags, marks arrived boats handled and stops the button
		/// flashing.
		/// </summary>
		void OnOpenSidePanel() {
			if (The.Progress.HasNewDailyEvent) {
				var cityInfo = TryFindCityWithDailyEvent();
				if (cityInfo != null) {
					cityListView.ScrollToItem(FindCitySlot(cityInfo), true);
					SelectSidePanelPage(SidePanelPage.CityList);
				}
				The.Progress.HasNewDailyEvent = false;
			} else if (The.Progress.HasNewTreasure) {
				cityListView.ScrollToItem(FindCitySlot(cityInfoChain[The.Progress.ChestData.City]), true);
				SelectSidePanelPage(SidePanelPage.CityList);
				The.Progress.HasNewTreasure = false;
			} else {
				var boat = TryFindNewArrivedBoat();
				if (boat != null) {
					boatListView.ScrollToItem(boat.slot, true);
					SelectSidePanelPage(SidePanelPage.BoatList);
				}
			}
			The.Progress.HasNewDailyEvent = false;
			The.Progress.HasNewTreasure = false;
			foreach (var boat in boats) {
				if (boat.Arrived) {
					The.Progress.GetCityData(boat.cityFrom).BoatArrivalHandled = true;
				}
			}
			if (sidePanelFlashing) {
				sidePanelFlashing = false;
				Root["SidePanelButton"]["Highlight"].RunAnimation("Stop");
			}
		}

		bool NewArrivedBoatExists() {
			return TryFindNewArrivedBoat() != null;
		}

		Boat TryFindNewArrivedBoat() {
			// Returns the first boat that has arrived but whose arrival has not been marked
			// handled, or null.
			return boats.FirstOrDefault(boat => boat.Arrived && !The.Progress.GetCityData(boat.cityFrom).BoatArrivalHandled);
		}

		/// <summary>
		/// Starts the highlight once when anything new exists while the panel is closed;
		/// OnOpenSidePanel stops it.
		/// </summary>
		IEnumerator<object> CheckNewEventsTask() {
			while (true) {
				var hasNewEvents = The.Progress.HasNewDailyEvent || The.Progress.HasNewTreasure || NewArrivedBoatExists();
				if (hasNewEvents && !sidePanelFlashing && !slideController.IsOpened) {
					Root["SidePanelButton"]["Highlight"].RunAnimation("Start");
					sidePanelFlashing = true;
				}
				yield return null;
			}
		}

		class Boat {
			public City cityFrom;
			public City cityTo;
			public Widget slot;
			public bool Arrived;
		}

		static bool IsCityFullyCompleted(CityInfo cityInfo) {
			return cityInfo.IsAvailable() && CityTools.Is100PercentComplete(cityInfo.City);
		}

		static bool AreAllTiersCompleted(CityData cityData, int level, int subLevel) {
			return cityData.GetTier(level, subLevel) == 3;
		}

		/// <summary>
		/// Waits for any transition and adds 1.5 s when one ran. It then runs the tutorials in
		/// order under a lock, each skipping itself once shown. The back button is disabled for the
		/// whole sequence.
		/// </summary>
		IEnumerator<object> ShowTutorialsTask() {
			disableBackButtonHandling = true;
			var animatedOnOpen = animating;
			while (animating) {
				yield return null;
			}
			using (new LockingFrame(Root, RootLayer)) {
				if (animatedOnOpen) {
					yield return 1.5f;
				}
				if (!TutorialType.GlobalMapPlayButton.IsShown()) {
					yield return SelectCityForTutorial(immediate: !animatedOnOpen);
				}
				yield return ShowZoomTutorial();
				yield return ShowRotationTutorial();
				yield return ShowPinPickTutorial();
				yield return ShowSidePanelTutorial();
				yield return ShowPlayButtonTutorial();
			}
			disableBackButtonHandling = false;
		}

		/// <summary>
		/// Marks itself shown before running, so it is not repeated even if interrupted. Side-panel
		/// input is captured and all its buttons except the toggle are locked until the panel
		/// opens.
		/// </summary>
		IEnumerator<object> ShowSidePanelTutorial() {
			if (!TutorialType.GlobalMapSidePanel.IsShown()) {
				TutorialType.GlobalMapSidePanel.SetAsShown();
				var sidePanelGroup = slideController.ActiveAreaWidget.ParentWidget;
				var sidePanelBtn = sidePanelGroup["SidePanelButton"];
				sidePanelGroup.Input.CaptureAll(); // Lock pin picker input
				LockButtons(SidePanelTutorialLockKey, sidePanelGroup, new []{sidePanelBtn});
				var dialog = NewTutorialDialog(new TutorialData {
					Text = "[4036]Here is the city list. Open it.",
					Highlight = Highlight.Arrow,
					HighlightPositionFunc = () => sidePanelBtn.CalcPositionInSpaceOf(The.World),
					UnlockHandler = () => {
						UnlockButtons(SidePanelTutorialLockKey);
						sidePanelGroup.Input.ReleaseAll();
					}
				});
				while (!SidePanelOpened) {
					yield return null;
				}
				dialog.Close();
			}
		}

		IEnumerator<object> ShowPlayButtonTutorial()
		{
			// Rotates to the current city, then waits for the player to tap Play on the popup.
			if (!TutorialType.GlobalMapPlayButton.IsShown()) {
				yield return SelectCityForTutorial(immediate: false);
				TutorialType.GlobalMapPlayButton.SetAsShown();
				var cityPlayGroup = Root["CityPlayGroup"];
				yield return ShowTutorialAndWait(null,
					"[4031]Tap the Play button if you want to travel there.", cityPlayGroup,
					() => !cityPlayGroup["BtnPlay"].WasClicked());
			}
		}

		IEnumerator<object> ShowSidePanelPageTutorial()
		{
			if (!TutorialType.GlobalMapSidePanelPage.IsShown()) {
				TutorialType.GlobalMapSidePanelPage.SetAsShown();
				yield return ShowTutorialAndWaitUntilClick(null, "[4032]You can switch tabs here.",
				                                           Root["BtnResCargoPage"]);
				yield return ShowTutorialAndWaitUntilClick(null, null, Root["BtnCityListPage"]);
			}
		}

		IEnumerator<object> ShowTutorialAndWait(TutorialData td) {
			TutorialDialog dialog = NewTutorialDialog(td);
			yield return dialog.WaitForDisappear();
		}

		/// <summary>
		/// Locks rotation, pin picking and zoom-out and captures globe input, so only zooming in
		/// completes it.
		/// </summary>
		IEnumerator<object> ShowZoomTutorial()
		{
			if (!TutorialType.GlobalMapPinchZoom.IsShown()) {
				TutorialType.GlobalMapPinchZoom.SetAsShown();
				var dialog = NewTutorialDialog(new TutorialData {
					Text = "[4033]You can zoom it.",
					Highlight = Highlight.PinchOutArrow,
					HighlightPositionFunc = () => The.World.Center,
					UnlockHandler = () => {
						manualRotationLocked = false;
						pinsLocked = false;
						zoomOutLocked = false;
						globeInput.ReleaseAll();
					}
				});
				manualRotationLocked = true;
				pinsLocked = true;
				zoomOutLocked = true;
				globeInput.CaptureAll();
				while (!zoomDone) {
					yield return null;
				}
				dialog.Close();
				yield return 1f;
			}
		}

		/// <summary>
		/// Locks zoom and pin picking so only a drag of more than 30 px completes it.
		/// </summary>
		IEnumerator<object> ShowRotationTutorial()
		{
			if (!TutorialType.GlobalMapRotation.IsShown()) {
				TutorialType.GlobalMapRotation.SetAsShown();
				var dialog = NewTutorialDialog(new TutorialData {
					Text = "[4034]I know you are stuck with the Globe, stupid kid. You can rotate it.",
					Highlight = Highlight.RotationArrow,
					HighlightPositionFunc = () => The.World.Center,
					UnlockHandler = () => {
						pinchZoomLocked = false;
						pinsLocked = false;
						globeInput.ReleaseAll();
					}
				});
				pinchZoomLocked = true;
				pinsLocked = true;
				globeInput.CaptureAll();
				while (!rotationDone) {
					yield return null;
				}
				dialog.Close();
				yield return 1f;
			}
		}

		/// <summary>
		/// Needs a selected slot. The 0.5 s wait lets the rotation task start and take its lock
		/// before the loop waits for it to clear. Then zoom and rotation are locked until a pin is
		/// tapped.
		/// </summary>
		IEnumerator<object> ShowPinPickTutorial() 
		{
			if (!TutorialType.GlobalMapPinPick.IsShown()) {
				TutorialType.GlobalMapPinPick.SetAsShown();

				pinsLocked = true;
				globeInput.CaptureAll();
				LookAtCity(GetCitySlotData(selectedCitySlot).CityInfo, immediate:false);

				yield return 0.5f;
				while (manualRotationLocked) {
					yield return null;
				}
				
				pinsLocked = false;
				var dialog = NewTutorialDialog(new TutorialData {
					Text = "[4035]Choose the city.",
					Highlight = Highlight.Arrow,
					HighlightPositionFunc = () => GetPinScreenPosition(GetCitySlotData(selectedCitySlot).CityInfo, The.World),
					UnlockHandler = () => {
						pinchZoomLocked = false;
						manualRotationLocked = false;
						globeInput.ReleaseAll();
					}
				});
				pinchZoomLocked = true;
				manualRotationLocked = true;
				while (!pinPickDone) {
					yield return null;
				}
				dialog.Close();
			}
		}

		// FOR TUTORIALS
		IEnumerator<object> ShowCitySlotTutorial() 
		{
			TutorialType.GlobalMapPinPick.SetAsShown();

			// hidden = an item is somewhere beyond boundaries (up or down)
			var hidden = false;
			var slot = GetCitySlotForTutorial(out hidden);
			if (hidden) {
				cityListView.ScrollToItem(slot, false);
				while (cityListView.IsScrolling()) {
					yield return null;
				}
			}

			yield return ShowTutorialAndWaitUntilClick(TutorialType.GlobalMapCitySlot, "[4035]Choose the city.",
				slot["Button"]);
		}

		Widget GetCitySlotForTutorial(out bool hidden) {
			hidden = false;
				foreach (var slot in cityListView.OfType<Widget>()) {
				var cityInfo = GetCitySlotData(slot).CityInfo;
				if (slot != selectedCitySlot && cityInfo.IsAvailable() &&
					IsItemShownInListView(slot, cityListView) &&
					cityInfo.IsBundleInstalled() &&
					IsCityUnlocked(cityInfo)) {
					return slot;
				}
			}
			hidden = true;
			return FindCitySlot(cityInfoChain.First());
		}

		/// <summary>
		/// True only when the item lies fully inside the frame vertically. For example, with a
		/// 500-high frame, an item at y 450 with height 80 ends at 530 and is not shown.
		/// </summary>
		static bool IsItemShownInListView(Widget item, ListView listView) {
			var listViewFrame = listView.Frame;
			var itemLocalPos = item.CalcPositionInSpaceOf(listViewFrame);
			return itemLocalPos.Y >= 0 && itemLocalPos.Y + item.Height <= listViewFrame.Height;
		}

		/// <summary>
		/// Wraps ShowTutorialAndWait, waiting until the target is clicked.
		/// </summary>
		IEnumerator<object> ShowTutorialAndWaitUntilClick(TutorialType? type, string text, Widget target)
		{
			return ShowTutorialAndWait(type, text, target, () => !target.WasClicked());
		}

		IEnumerator<object> SelectCityForTutorial(bool immediate) 
		{
			SelectCity(cityInfoChain[The.Progress.GetCurrentCity()], immediate: immediate, scrollToCitySlot: true);
			if (!immediate) {
				// Gives the scheduler time to start GlobeRotationTask and set manualRotationLocked
				// before polling it.
				yield return 0.1f; // wait for GlobeRotationTask be added to tasks in scheduler
				while (manualRotationLocked) {
					yield return null;
				}
			}
		}

		/// <summary>
		/// A given type is skipped if already shown and otherwise marked shown first. Target input
		/// is captured until the dialog unlocks, and the loop waits on the predicate before
		/// closing.
		/// </summary>
		IEnumerator<object> ShowTutorialAndWait(TutorialType? type, string text, Widget target, Func<bool> waitPredicate)
		{
			if (type != null) {
				if (type.Value.IsShown()) {
					yield break;
				}
				type.Value.SetAsShown();
			}
			target.Input.CaptureAll();
			var dialog = NewTutorialDialog(new TutorialData {
				Text = text,
				Highlight = Highlight.Arrow,
				HighlightPositionFunc = () => target.CalcPositionInSpaceOf(The.World),
				UnlockHandler = () => target.Input.ReleaseAll()
			});
			while (waitPredicate()) {
				yield return null;
			}
			dialog.Close();
		}


		/// <summary>
		/// A click on the group shows the tip once its last animation ends. The next press that is
		/// not a click on the group hides it.
		/// </summary>
		IEnumerator<object> ShowScoreTipTask(Widget scoreGroup) {
			var tip = scoreGroup["Tip"];
			while (true) {
				while (!scoreGroup.WasClicked() || tip.IsRunning) {
					yield return 0;
				}
				tip.RunAnimation("Show");
				yield return tip;
				while (!The.Window.Input.WasMousePressed() || scoreGroup.WasClicked()) {
					yield return 0;
				}
				tip.RunAnimation("Hide");
			}
		}
	}
}

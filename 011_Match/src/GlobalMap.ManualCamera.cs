/*
 * Runs the globe screen's startup and camera control. In main-menu mode the globe spins until Play
 * is clicked; then a city is chosen and the globe zooms in, and a player who has not reached the
 * passport is flown to Sydney, while everyone else gets the side panel and controls. Setup builds
 * components over several frames and starts long-running coroutines for drag rotation with
 * inertia, pinch zoom, mouse-wheel zoom and pin picking. Every zoom path goes through SetScale,
 * and the coroutines cooperate through shared flags such as closing, Animating and the various
 * locks.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;
using Match.BFGServices;
using Match.Advertisement;
using Match.BuildYourIsland;
using Match.Components;
using Match.LiveOpsLite;
using Match.Passport;
using Match.Tutorial;
using Match.BuildYourIsland.TicketMania;

namespace Match
{
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		/// <summary>
		/// Main-menu intro coroutine; Animating stays true until the normal controls are revealed,
		/// and TrySyncWithDelayTask waits on it.
		/// </summary>
		private IEnumerator<object> MainMenuTask()
		{
			RemoteStorage.CanShowPopups = true;
			sidePanel.RunAnimation("Hidden");
			Root["ControlPanelGroup"].RunAnimation("Hidden", "Show/Hide");
			Root["Vacation"].RunAnimation("Hidden");
			Root["TravelVoucherGroup"].RunAnimation("Hidden");
			Animating = true;
			Root.RunAnimation("Show");
			Widget btnPlay = Root["BtnPlay"];
			AddCcsButton(true);
			// Spins the globe at 0.5 * Pi * 0.3, about 0.47 yaw per second. While unityLoadingMode
			// is set, a click on Play does not end the spin.
			while (unityLoadingMode || !btnPlay.WasClicked()) {
				camera.Yaw += Task.Current.Delta * 0.5f * Mathf.Pi * 0.3f;
				yield return null;
			}
			// Computed once and reused after the yields below, so both Sydney branches agree even
			// if progress changes meanwhile.
			bool shouldGoToSydney = ShouldGoToSydney();
			if (!shouldGoToSydney) {
				if (!The.Progress.IsPassportUnlocked() || !TutorialType.Passport.IsShown()) {
					The.Progress.NewEventMessageShownTimestamp = TimeServer.GetTime();
				}
			}
			// City priority: a promo city first, then the Build Your Island island (its flag is
			// cleared so this happens only once), then Sydney or the current city.
			if (!TrySelectAnyPromoCity()) {
				CityInfo cityInfo;
				if (The.EventManager.BuildYourIsland.IsActive() && The.EventManager.BuildYourIsland.Progress.NeedSelectIslandOnGlobe) {
					cityInfo = buildYourIslandCityInfo;
					The.EventManager.BuildYourIsland.Progress.NeedSelectIslandOnGlobe = false;
				} else {
					cityInfo = shouldGoToSydney ? GetCityInfo(City.Sydney) : GetCurrentCityInfo();
				}

				SelectCity(cityInfo);
			}
			// The saved scale is clamped before it becomes the zoom target, so an out-of-range
			// stored value cannot drive the zoom past the limits.
			The.Progress.GlobeScale = Mathf.Clamp(The.Progress.GlobeScale, MinScale, MaxScale);
			Root.Tasks.Add(ZoomTask(scale, The.Progress.GlobeScale, 1, true));
			Root.RunAnimation("Continue");
			if (Toolbox.IsSkinEnabled(TravelMatch.Types.Skins.Birthday)) {
				var birthdaySkin = Root.TryFind<Widget>("MainMenuLegacy/BirthdaySkin/BirthdaySkin");
				birthdaySkin?.TryRunAnimation("Hide");
			}
			// On the Sydney path, every Ui child whose default-animation animator has a key on the
			// "Shown" marker frame is made invisible, so those panels do not pop in during the
			// intro.
			if (shouldGoToSydney) {
				var ui = Root["Ui"];
				var animations = ui.Nodes.SelectMany(n => n.Animators.Where(a => a.AnimationId == ui.DefaultAnimation.Id));
				var shownFramedAnimations = animations.Where(a => a.ReadonlyKeys.Any(k => k.Frame == ui.DefaultAnimation.Markers["Shown"].Frame));

				foreach (var animator in shownFramedAnimations) {
					((Widget)animator.Owner).Visible = false;
				}
			}
			// In Lime, yielding a node waits until its running animation stops; here that is the
			// Show/Continue sequence.
			yield return Root;
			if (shouldGoToSydney) {
				var city = City.Sydney;
				ParisPinShownOnIntro = true;
				logoHidden = true;
				ShowCityNamesIntro(new List<CityInfo>{cityInfoChain[city]}, new Vector2(0, -17));
				// Waits for city selection to finish, pauses 0.65 seconds, then enters Sydney
				// directly. The yield break skips all the control setup below.
				yield return Task.WaitWhile(() => IsSelectCityTaskRunning);
				yield return 0.65f;
				PlayCity(GetCityInfo(city), false, false, true);
				yield break;
			}
			InitTravelJar();
			Root.Tasks.Add(DeeplinkTask());
			AddCcsButton();
			sidePanel.RunAnimation("Show");
			Root["ControlPanelGroup"].RunAnimation("Show", "Show/Hide");
			// Advance(0) runs the task's first step immediately rather than on the next frame.
			Root.Tasks.Add(UpdateVacationLabelAndVouchersTask(false)).Advance(0);
			Animating = false;
			// Added after Animating is cleared. The task still skips one frame before checking the
			// flag.
			Root.Tasks.Add(TrySyncWithDelayTask()).Advance(0);
		}

		/// <summary>
		/// True only in main-menu mode, when the passport is locked or its tutorial is unseen, and
		/// no actual event city is available, unlocked and not yet completed.
		/// </summary>
		public bool ShouldGoToSydney()
		{
			if (mainMenu) {
				if (!The.Progress.IsPassportUnlocked() || !TutorialType.Passport.IsShown()) {
					return !cityInfoChain.Any(c =>  c is ActualCityInfo && c.IsEventCity() && c.IsAvailable() && c.IsUnlocked() && !c.IsCompleted());
				}
			}
			return false;
		}

		private IEnumerator<object> TrySyncWithDelayTask()
		{
			yield return null;
			while (Animating) yield return null;
			The.SocialManager.TrySync();
		}

		/// <summary>
		/// A missing .pvr only logs a warning. Otherwise the platform texture is created now, and
		/// the texture is recorded together with its autoDiscard flag.
		/// </summary>
		protected void PreloadTexture(string path, bool autoDiscard = true)
		{
			Logger.Debug("Preloading {0}...", path);
			if (!AssetBundle.Current.FileExists(path + ".pvr")) {
				Logger.Warn("Failed to preload {0}: file not found", path);
				return;
			}
			var texture = TexturePool.Instance.GetTexture(path);
			texture.GetPlatformTexture();
			preloadedTexturesHandlers.Add(new Tuple<ITexture, bool>(texture, autoDiscard));
		}

		/// <summary>
		/// Loads one atlas per frame to spread the cost. The UI and Sam atlases are kept
		/// (autoDiscard false), and the event-city atlases use the default.
		/// </summary>
		protected virtual IEnumerator<object> PreloadTask()
		{
			yield return PromoEventCity.PreloadDialogTask();
			yield return null;
			PreloadTexture("Atlases_Data/Ui.001", autoDiscard: false);
			yield return null;
			PreloadTexture("Atlases_Data/Ui.002", autoDiscard: false);
			yield return null;
			PreloadTexture("Atlases_Data/Sam.000", autoDiscard: false);
			yield return null;
			PreloadTexture("Atlases_Data/Sam.001", autoDiscard: false);
			yield return null;
			PreloadTexture("Atlases_Data/#Shell#EventCities.000");
			yield return null;
			PreloadTexture("Atlases_Data/#Shell#EventCities.001");
			yield return null;
			PreloadTexture("Atlases_Data/#Shell#EventCities.002");
			yield return null;
		}

		public void OpenPassport()
		{
			// The passport task goes onto the World's task list, not this dialog's Root, so it is
			// not tied to the globe that is being closed.
			Close();
			The.World.Tasks.Add(OpenPassport(new AutoPageSelectionStrategy(null, new OpenCityStrategy(The.Progress.GetCurrentCity()))));
		}

		private IEnumerator<object> OpenPassport(IPageSelectionStrategy strategy)
		{
			// A dummy selection becomes null, so on return the new globe falls back to the current
			// city.
			var selectedCity = GetSelectedCity() is DummyCityInfo ? new City?() : GetSelectedCity()?.City;

			yield return PassportDialog.Open(
				strategy,
				() => TransitionScreen.Transit(
					"Shell/LoadingCrossfade",
					TransitToGlobalMapTask(selectedCity)
				),
				selectedCity
			);
		}

		/// <summary>
		/// Builds a fresh non-main-menu globe in intro mode. It reselects the previously selected
		/// city only if that city is still in the chain and its pin can be viewed; otherwise it
		/// selects the current city.
		/// </summary>
		private static IEnumerator<object> TransitToGlobalMapTask(City? selectedCity)
		{
			var gm = Create(mainMenu: false, intro: true);
			yield return gm.WaitTillLoaded();

			CityInfo cityInfo = null;
			if (selectedCity.HasValue && gm.cityInfoChain.Contains(selectedCity.Value)) {
				var c = gm.cityInfoChain[selectedCity.Value];
				if (c.CanPinBeViewed()) {
					cityInfo = c;
				}
			}
			cityInfo = cityInfo ?? gm.GetCurrentCityInfo();

			gm.SelectCity(cityInfo);
		}

		private void ProgressUpdated(bool manual)
		{
			// Any progress update rebuilds the dialog; the manual flag is ignored.
			Reopen(true);
		}

		/// <summary>
		/// The scale follows the ratio of finger distances, measured from where the pinch began.
		/// Example: start scale 1.0, fingers moving from 200 to 300 pixels apart gives 1.5, which
		/// is then clamped to MinScale–MaxScale.
		/// </summary>
		private IEnumerator<object> PinchZoomTask()
		{
			while (!closing) {
				while (globeInput.GetNumTouches() != 2 || pinchZoomLocked) {
					yield return null;
				}
				float initialDistance = (Input.GetTouchPosition(0) - Input.GetTouchPosition(1)).Length;
				float initialScale = scale;
				while (globeInput.GetNumTouches() == 2 && !pinchZoomLocked) {
					var currentDistance = (Input.GetTouchPosition(0) - Input.GetTouchPosition(1)).Length;
					var currentScale = Mathf.Clamp(initialScale * currentDistance / initialDistance, MinScale, MaxScale);
					// Zoom-out is checked against the scale at the start of the pinch, so with
					// zoomOutLocked set, shrinking below that starting scale is ignored.
					if (currentScale - initialScale >= 0 || !zoomOutLocked) {
						SetScale(currentScale, applyToProgress: true, clampScale: true);
					}
					yield return null;
				}
			}
		}

		private IEnumerator<object> MouseWheelZoomTask()
		{
			while (!closing && !intro && !islandMiniGame) {
				// Waits while pinch is locked, or while there is no wheel-up and either no
				// wheel-down or zoom-out is locked. So wheel-down is ignored while zoomOutLocked
				// is set.
				while ((!Input.MouseWheelDown || zoomOutLocked) && !Input.MouseWheelUp || pinchZoomLocked) {
					yield return null;
				}

				// Fixed step of 0.1 per wheel notch; for example, scale 1.0 with wheel-down
				// becomes 0.9 before clamping.
				var delta = 0.1f;
				if (Input.MouseWheelDown) delta = -delta;
				var scaleT = Mathf.Clamp(scale + delta, MinScale, MaxScale);

				// The scale changes only when the slide panel is closed or the mouse is over the
				// globe, and never while the pointer is over the control panel.
				if (slideController.IsClosed || globeArea.IsMouseOver()) {
					if (!Root["ControlPanelWrapper"].LocalHitTest(Root.Input.MousePosition)) {
						SetScale(scaleT, applyToProgress: true, clampScale: true);
					}
				}

				yield return null;
			}
		}

		public void FadeIn()
		{

			Root.Tasks.Add(FadeInTask());
			if (placementKind == PlacementAfterEnter.Failed) {
				Toolbox.LogCustomPlacement("globe_after_level_failed");
			}
			if (placementKind == PlacementAfterEnter.Won) {
				Toolbox.LogCustomPlacement("globe_after_level_finished");
			}
		}

		/// <summary>
		/// Animates the scale from MaxScale down to the saved GlobeScale over 0.35 seconds without
		/// writing to progress. The finally block restores the out-of-bounds check even if the task
		/// is aborted.
		/// </summary>
		private IEnumerator<object> FadeInTask()
		{
			checkPlayGroupOutOfBounds = false;
			try {
				var curveBegin = The.Progress.GlobeScale;
				foreach (var t in Task.LinearMotion(0.35f, MaxScale, curveBegin)) {
					SetScale(t);
					yield return null;
				}
			} finally {
				checkPlayGroupOutOfBounds = true;
			}
		}

		private void SetScale(float value, bool applyToProgress = false, bool clampScale = true)
		{
			const int zoomMultiplier = 500;
			// NaN values are dropped and zoomLocked freezes the scale entirely.
			if (value.IsNaN() || zoomLocked) return;
			if (clampScale) value = Mathf.Clamp(value, MinScale, MaxScale);

			scale = value;
			// Zoom is 500 * 0.6 / scale = 300 / scale; for example, scale 1.5 gives zoom 200. The
			// atmosphere and clouds grow with the scale.
			camera.Zoom = zoomMultiplier * ((1 / scale) * 0.6f);
			Root["Atmosphere"].Scale = scale * Vector2.One * 7.22f;
			Root["CloudsBack"].Scale = scale * Vector2.One * 2;
			Root["CloudsFront"].Scale = scale * Vector2.One * 2;
			if (applyToProgress)
				The.Progress.GlobeScale = value;
		}

		/// <summary>
		/// Alternates between two phases: coasting on leftover velocity until a press, then
		/// dragging until release, whose measured velocity seeds the next coast.
		/// </summary>
		private IEnumerator<object> ManualCameraRotationTask()
		{
			var velocity = Vector2.Zero;
			const float friction = 3f;

			while (!closing) {
				var initYaw = camera.Yaw;
				var initPitch = camera.Pitch;
				float cameraYaw = 0;
				float cameraPitch = 0;
				while (!globeInput.WasMousePressed(0)) {
					var dt = Task.Current.Delta;
					if (manualRotationLocked) {
						velocity = Vector2.Zero;
					}
					// Each frame, velocity shrinks by friction * dt, about 5% at 60 fps, and
					// coasting stops once its length is 1 or less. A rotation lock zeroes it.
					if (velocity.Length > 1) {
						velocity -= velocity * friction * dt;
						// Offsets accumulate from the yaw and pitch at the start of the coast and
						// are divided by scale, so a zoomed-in globe turns more slowly per pixel.
						cameraYaw += velocity.X * dt * 0.0025f / scale % 360;
						cameraPitch += velocity.Y * dt * 0.0025f / scale % 360;
						RotateCamera(initYaw - cameraYaw, initPitch - cameraPitch);
					}
					yield return null;
				}
				var mousePosition = globeInput.MousePosition;
				initYaw = camera.Yaw;
				initPitch = camera.Pitch;
				VelocityMeter vm = new VelocityMeter();
				// Only presses that land on the globe area start a drag. Other presses fall
				// through to the next frame.
				if (globeInput.WasMousePressed(0) && globeArea.NewHitTest(globeInput.MousePosition)) {
					while (globeInput.IsMousePressed(0)) {
						if (manualRotationLocked) break;
						var dragD = globeInput.MousePosition - mousePosition;
						// Dragging beyond DragDistanceThreshold while a city popup is open starts
						// closing that popup.
						if (dragD.Length > DragDistanceThreshold && cityInfoPopupShown) {
							Root.Tasks.Add(CloseCityInfoPopupTask());
						}
						vm.AddSample(globeInput.MousePosition);
						// The drag is absolute from the press point; yaw and pitch are recomputed
						// from the total displacement rather than added up.
						cameraYaw = dragD.X * 0.0025f / scale % 360;
						cameraPitch = dragD.Y * 0.0025f / scale % 360;
						RotateCamera(initYaw - cameraYaw, initPitch - cameraPitch);
						selectedCityCentered = false;
						yield return null;
					}
					// After a drag has moved the camera off the selected city, the navigation
					// button drops focus if it points at that city.
					if (!selectedCityCentered && currentCityNavigationButton != null) {
						if (currentCityNavigationButton.CurrentCityInfo == selectedCityInfo) {
							currentCityNavigationButton.OnUnfocus();
						}
					}
					velocity = vm.CalcVelocity();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Does nothing for the page that is already active. The shipping advertisement proposal is
		/// tracked at most once for each globe instance.
		/// </summary>
		private void SelectSidePanelPage(SidePanelPage page)
		{
			if (activeSidePanelPage == page) {
				return;
			}
			switch (page) {
				case SidePanelPage.CityList:
					sidePanel["SidePanelStuff"]["Widget"].RunAnimation("ToCity");
					sidePanel["BtnCityListPage/Highlight"].RunAnimation("Stop");
					break;
				case SidePanelPage.BoatList:
					sidePanel["SidePanelStuff"]["Widget"].RunAnimation("ToShip");
					sidePanel["BtnResCargoPage/Highlight"].RunAnimation("Stop");
					if (IsAdvertisementReady() && !shippingAdvertisementProposed) {
						shippingAdvertisementProposed = true;
						The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.ResourceShipping);
					}
					break;
			}
			activeSidePanelPage = page;
		}

		private static bool IsCityUnlocked(CityInfo cityInfo)
		{
			// AllCitiesAreUnlocked bypasses the unlock check but not availability.
			return cityInfo.IsAvailable() && (AllCitiesAreUnlocked || cityInfo.IsUnlocked());
		}

		private CityInfo FindPinByScreenPoint(Vector2 point)
		{
			var hitTestArgs = new HitTestArgs { Point = point };
			if (globeViewport.Presenter.PartialHitTest(globeViewport, ref hitTestArgs)) {
				// Matches the hit node to the first pinned city, in chain order, whose SafeId ends
				// the node's Id.
				return cityInfoChain.FirstOrDefault(c => c.IsUsingPin && hitTestArgs.Node.Id.EndsWith(c.SafeId));
			}
			return null;
		}

		private void RotateCamera(float yaw, float pitch)
		{
			camera.Yaw = yaw;
			camera.Pitch = pitch;
		}

		private IEnumerator<object> RefreshVouchersTask()
		{
			while (this != Dialog.Top) yield return null;
			RefreshVoucherCounter();
		}

		private void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			if (success) {
				Root.Tasks.Add(RefreshVouchersTask());
			}
		}

		/// <summary>
		/// Spreads initialization across frames with yield return null. Interaction tasks depend on
		/// mode: the full set outside intro and mini-game, and only rotation for the island
		/// mini-game.
		/// </summary>
		private IEnumerator<object> Setup(bool showPopups)
		{
			SetupMarathonIco();
			InitBadges();
			Root.Tasks.Add(The.EventManager.Tournament.MainTournamentTask(this));
			Root.Tasks.Add(The.EventManager.FTUEJourneyEvent.Tournament.MainTournamentTask(this));
			Root.Tasks.Add(The.EventManager.EoCTournament.MainTournamentTask(this));
			Root.Tasks.Add(The.EventManager.TeamTournament.MainTournamentTask(this));
			Root.Tasks.Add(The.EventManager.ActualBingo.UpdateTask);
			Root.Tasks.Add(The.EventManager.BuildYourIsland.TicketMania.UpdateDeactivationStatusTask);
			Root.Tasks.Add(CommunityGoal.Init());
			if (!islandMiniGame) {
				Root.Tasks.Add(CommunityGoal.CommunityGoalEndedWatchTask(() => !IsClosed && !closing && showPopups && IsTopDialog()));
			}
			The.EventManager.LiveOpsLite.AddTrackingTasks(Root, livesComponent, null);
			SetupPins();
			yield return null;
			livesComponent = new Lives(Root["Lives"], The.Progress.GetCurrentCity(), () => RefreshVoucherCounter(true), null, "global_map");
			shopComponent = new ShopComponent(Root["StoreGroup"], null);
			if (!islandMiniGame) {
				SetupBuildingRush();
			}
			yield return null;
			yield return SetupSidePanel();
			yield return null;
			SetupDailyEventMark();
			yield return null;
			SetupMoveButtons();
			yield return null;
			SetupCurrentCityNavigationButton();
			yield return null;
			if (!intro && !islandMiniGame) {
				Root.Tasks.Add(ManualCameraRotationTask());
				Root.Tasks.Add(PinchZoomTask());
				if (Toolbox.IsMouseWheelSupported()) {
					Root.Tasks.Add(MouseWheelZoomTask());
				}
				Root.Tasks.Add(PinPickerTask());
			} else if(islandMiniGame) {
				Root.Tasks.Add(ManualCameraRotationTask());
			}

			Root.Tasks.Add(CheckNewEventsTask());
			// Without popups, the flags that ShowPopupsTask would otherwise control are set
			// directly.
			if (showPopups) {
				Root.Tasks.Add(ShowPopupsTask());
			} else {
				canShowCurrentCityButton = true;
				allowToShowDialogs = true;
			}
			((IText)Root["BtnUseTravelVouchers"]["Title"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["BtnGoTravel"]["Title"]).OverflowMode = TextOverflowMode.Minify;
			Root["TravelVoucherGroup/Rotation/Btn"].Clicked = () => {
				new ShopBuilder()
					.SetOnExitAction((sender, auto) => RefreshVoucherCounter(true))
					.SetRequiredPages(new[] { ShopPages.Vouchers })
					.SetRequestedPage(ShopPages.Vouchers)
					.Build(ShopType.Vouchers);
			};
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
			// Using a ticket clears the kept flag and, if the popup for a still-locked selected
			// city is open, shows that popup again.
			Root["Vacation/BtnUseTicket"].Clicked = () => {
				The.Progress.UniversalTicketKept = false;
				Root["Vacation/Stuff"].RunAnimation("Vacation");
				if (cityInfoPopupShown) {
					var cityInfo = GetSelectedCity();
					if (cityInfo != null && cityInfo != comingSoonCityInfo && !cityInfo.IsUnlocked()) {
						Root.Tasks.Add(ShowCityInfoPopup(GetSelectedCity(), false));
					}
				}
			};
			Root["RenratecBtn"].Clicked += ShowRenratecInterstitial;
			UpdateRenratecInterstitial();
			InitFbAvatarSlots();
			yield return null;
			msgGroup = Root["MessagesGroup"];
			msgGroup["BtnMessages"].Clicked = BtnMessagesClicked;
			msgGroup["SocialIco"].SetupSocialButton();
			Root.Tasks.Add(RefreshMsgGroupTask());
			Match.BFGServices.Request.RequestsChanged += RefreshMsgGroup;
			Root["BtnStore"].Clicked = OnBtnStoreClick;
			livesComponent.LivesChanged();
			InitReskinnableCities();
			InitBirthday7City();
			yield return null;
			if (!islandMiniGame) {
				badgeManager.TryShowBadges(true);
				InitPopups();
				The.EventManager.LiveOpsLite.AddTrackingTasks(Root, livesComponent, () => {
					Root.Tasks.Add(ShowLiveOpsLitePromoAtEventBeginning).Advance(0);
				});
			}
			livesComponent.Update();
			shopComponent.Update();
			Root.Tasks.Add(UpdateTask()).Advance(0);
			if (!showPopups) {
				canUpdateBundles = true;
			}
			// When lives are limited, the lives display is refreshed again and the life-add effect
			// plays.
			if (The.Progress.LimitLives()) {
				livesComponent.LivesChanged();
				Root.TryFindNode("LifeAddFX").TryRunAnimation("Start");
			}
			if (!islandMiniGame) {
				SetupTrialLifeLifterTasks();
				Root.Tasks.Add(TrackLifeLifterPurchase);
			}
		}

		private void OnAcceptCityPromo(City city)
		{
			// Cities missing from the chain are ignored. Otherwise the TicketMania
			// fly-to-current-city request is cleared before the promo city is selected.
			if (cityInfoChain.Contains(city)) {
				The.EventManager.TicketMania.NeedFlyToCurrentCity = false;
				SelectCity(cityInfoChain[city]);
			}
		}
	}
}

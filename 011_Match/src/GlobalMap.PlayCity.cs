/*
 * Handles leaving the globe to play a city. Spending vouchers leads to UnlockCityTask, and
 * PlayCity queues a PlayCityTask on Root.Tasks. That task attaches the city's DLC bundle, hides
 * the UI and holds a LockingFrame. It then either crossfades into a city map through MapLoader or
 * hands off to the Build Your Island or Gummy Olympics transitions, and finally closes the globe.
 * The static transition tasks close the source dialog, free memory with CleanupTransition and
 * build the destination dialog; leaving the island creates a new GlobalMap and restores the
 * selected city there. Other members project globe pins to screen space, drive the pin-following
 * play group, lock buttons by mask key, poll deeplinks and build debug menu entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match;
using Match.BuildYourIsland;
using Match.BuildYourIsland.TicketMania;
using Match.Events;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types;

namespace Match
{
	public partial class GlobalMap : Match.AsyncDialog,
		IMapInternals,
		Match.BuildYourIsland.TicketMania.IIslandBadgeHandler
	{
		private void UseVouchersClicked(CityInfo cityInfo)
		{
			if (!Toolbox.IsTravellingEnabled()) return;

			// Initialised to null first so the callback lambda below can capture the variable; it
			// then passes the dialog to UnlockCityTask.
			SpendVouchersDialog spendVouchersDialog = null;

			City city = cityInfo.City;
			spendVouchersDialog = new SpendVouchersDialog(city, SpendVouchersDialog.Mode.Default, (spent) => {
				GlobalMap gm = this;
				// If this globe closed while the voucher dialog was open, the callback works on
				// whichever GlobalMap is visible, and does nothing if none is.
				if(IsClosed)
				{
					gm = (GlobalMap)Dialog.VisibleDialogs.FirstOrDefault(d => d is GlobalMap);
					if(gm == null)
						return;
				}

				// Only a successful spend rebuilds the city slot; the voucher counter is refreshed
				// either way.
				if(spent)
				{
					CityInfo info = gm.GetCityInfo(city);
					gm.Root.Tasks.Add(
						gm.UnlockCityTask(info, spendVouchersDialog)
					);
				}
				gm.RefreshVoucherCounter(false);
			});
		}

		IEnumerator<object> UnlockCityTask(CityInfo cityInfo, SpendVouchersDialog spendVouchersDialog = null)
		{
			// With no dialog this yields null, which only waits one frame.
			yield return spendVouchersDialog?.WaitForDisappear();

			SetupCitySlot(cityInfo);

			// The info popup is reshown only when it is open and showing this same city.
			if(GetCitySlotData(selectedCitySlot).CityInfo == cityInfo && cityInfoPopupShown)
			{
				yield return ShowCityInfoPopup(cityInfo, true);
			}

			SetupPins();
		}

		private void PlayCity(CityInfo cityInfo, bool needZoomOnPin = false, bool forcedByCurrentCityNavigationButton = false, bool hideUiImmediately = false)
		{
			// Advance(0) runs the task's first step at once, so the closing check and bundle
			// attach happen before this method returns.
			Root.Tasks.Add(PlayCityTask(cityInfo, needZoomOnPin, forcedByCurrentCityNavigationButton, hideUiImmediately)).Advance(0);
			// The navigation button is notified even when the task exits early, for example on a
			// bundle that failed to attach.
			currentCityNavigationButton?.OnPlayCity();
		}

		private void PlayCity(City city)
		{
			Root.Tasks.Add(PlayCityTask(city)).Advance(0);
			currentCityNavigationButton?.OnPlayCity();
		}

		IEnumerator<object> PlayCityTask(City city)
		{
			// Stops a second play request while the globe is already closing.
			if(closing)
				yield break;

			if(IsUnlockedByPromo(city))
			{
				The.Progress.OnTravel(city);
			}

			The.Progress.UniversalTicketKept = true;

			DLCBundle bundle = city.GetBundle();

			// A bundle that fails to attach stops the play, except for reskinnable cities, which
			// go on anyway.
			if(bundle != null && !bundle.Attach() && !city.IsReskinnableCity())
				yield break;

			BeforeClose();
			Animating = true;

			// A running city-selection task is disposed so it cannot keep acting during the
			// transition.
			if (IsSelectCityTaskRunning)
			{
				activeSelectCityTask.Dispose();
				activeSelectCityTask = null;
			}

			// The LockingFrame spans the whole transition; it is disposed when the block ends or
			// when the iterator is disposed mid-wait.
			using (new LockingFrame(Root, "PlayCityTask"))
			{
				if(city == City.BuildYourIsland)
				{
					yield return PlayBuildYourIslandCity(true);
				}
				else if (city == City.GummyOlympics)
				{
					yield return PlayGummyOlympics(true);
				}
				else
				{
					bool faded = false;
					canUpdateBundles = false;
					new MapLoader(
						"Shell/LoadingCrossfadeClouds",
						city,
						() => faded = true,
						delegate(Match.ScreensAndDialogs.Map.Map m) {
							// Once the map loads, every other non-reskinnable in-flow or event
							// bundle is detached, so only the entered city's bundle stays
							// attached.
							foreach(City c in Toolbox.GetEnumValues<City>()) {
								var d = c.GetBundle();
								if(d != null && d != bundle && !c.IsReskinnableCity() && c.IsInFlowOrEvent()) {
									d.Detach();
								}
							}

							if(!city.IsReskinnableCity()) {
								// The camera starts at MapScaleMax and targets the city's saved
								// scale clamped to the map's range; a saved 5 with range 1..3
								// gives 3.
								m.Camera.ViewScale = m.MapScaleMax;
								m.Camera.TargetViewScale = Mathf.Clamp(The.Progress.GetCityData(city).MapViewScale, m.MapScaleMin, m.MapScaleMax);
							}
						}
					);

					// Until the crossfade reports faded, the globe scale grows by each frame's
					// delta, e.g. about 0.016 per frame at 60 fps.
					while(!faded)
					{
						SetScale(scale + Task.Current.Delta);
						yield return null;
					}
				}
			}

			// Close runs only after the locking frame has been released.
			Close();
		}

		private IEnumerator<object> PlayCityTask(CityInfo cityInfo, bool needZoomOnPin, bool forcedByCurrentCityNavigationButton = false, bool hideUiImmediately = false)
		{
			if(closing)
				yield break;

			if(IsUnlockedByPromo(cityInfo))
			{
				The.Progress.OnTravel(cityInfo.City);
			}

			The.Progress.UniversalTicketKept = true;

			DLCBundle bundle = cityInfo.GetBundle();

			if (cityInfo.City.IsPuzzleEventCity())
			{
				// Puzzle event cities also need the shared PuzzleEventCommon bundle; if it fails
				// to attach, the task stops with the play group already hidden.
				HidePlayGroup();
				if (!DLCBundles.PuzzleEventCommon.Attach()) yield break;
			}

			if (bundle != null && !bundle.Attach())
			{
				// Attempt to play city that are not downloaded yet after pressing play button from current city navigation button
				if (forcedByCurrentCityNavigationButton && 
						(currentCityNavigationButton != null && currentCityNavigationButton.CurrentCityInfo == cityInfo))
				{
					// The retry runs as a separate task; this one still exits.
					Root.Tasks.Add(PlayCityFromCurrentCityNavigationButtonIfCityNotDownloadedTask());
				}
				yield break;
			}

			BeforeClose();
			Animating = true;

			if(hideUiImmediately)
			{
				HideUIImmediately();
			}
			else
			{
				HideUICarefully();
			}

			if (IsSelectCityTaskRunning)
			{
				activeSelectCityTask.Dispose();
				activeSelectCityTask = null;
			}

			using (new LockingFrame(Root, "PlayCityTask"))
			{
				// Here the island is recognised by its CityInfo type, not by the City value.
				if(cityInfo is BuildYourIslandCityInfo)
				{
					yield return PlayBuildYourIslandCity(needZoomOnPin);
				}
				else if (cityInfo.City == City.GummyOlympics)
				{
					yield return PlayGummyOlympics(needZoomOnPin);
				}
				else
				{
					bool faded = false;
					canUpdateBundles = false;
					new MapLoader(
						"Shell/LoadingCrossfadeClouds",
						cityInfo.City,
						() => faded = true,
						delegate(Match.ScreensAndDialogs.Map.Map m) {
							foreach(City c in Toolbox.GetEnumValues<City>()) {
								var d = c.GetBundle();
								if(d != null && d != bundle && !c.IsReskinnableCity() &&c.IsInFlowOrEvent())
								{
									d.Detach();
								}
							}

							if(!cityInfo.City.IsReskinnableCity())
							{
								m.Camera.ViewScale = m.MapScaleMax;
								m.Camera.TargetViewScale = Mathf.Clamp(The.Progress.GetCityData(cityInfo.City).MapViewScale, m.MapScaleMin, m.MapScaleMax);
							}
						}
					);

					while(!faded)
					{
						// Zooming happens only when needZoomOnPin is set and is capped at
						// PlayCityMaxScale; scale 1.98, delta 0.05 and max 2 give exactly 2.
						if(needZoomOnPin)
						{
							if(scale + Task.Current.Delta < PlayCityMaxScale)
								SetScale(scale + Task.Current.Delta);
							else
								SetScale(PlayCityMaxScale);
						}
						yield return null;
					}
				}
			}

			Close();
		}

		public TicketManiaPromoDialog.State PromoState {
			// The globe always reports the Globe state to the TicketMania promo dialog.
			get { return TicketManiaPromoDialog.State.Globe; }
		}

		public void OnPromoDialogClosed(bool ctaClicked)
		{
			// Dismissing the promo without the call to action leaves the selection unchanged;
			// otherwise the city chosen by TicketMania is selected.
			if(!ctaClicked)
				return;

			CityInfo cityInfo = GetCityInfo(The.EventManager.TicketMania.GetCityToFocusAfterPromo());
			SelectCity(cityInfo);
		}

		IEnumerator<object> PlayBuildYourIslandCity(bool needZoomOnPin)
		{
			// Config reloading stays off during the island session; TransitToGlobalMapTask sets it
			// back to true.
			CfgManager.ReloadingConfigAllowed = false;

			if(needZoomOnPin)
			{
				// The zoom runs as an independent task; Task.Repeat calls the delegate each frame
				// until it returns false, which happens once scale equals PlayCityMaxScale.
				Root.Tasks.Add(Task.Repeat(delegate {
					if(scale + Task.Current.Delta < PlayCityMaxScale)
						SetScale(scale + Task.Current.Delta);
					else
						SetScale(PlayCityMaxScale);
					return scale != PlayCityMaxScale;
				}));
			}

			// The transition body closes this globe itself through TransitToIslandTask(this).
			yield return TransitionScreen.Transit(
					$"{The.EventManager.BuildYourIsland.GetFolderPath()}/CrossFadeIn",
					TransitToIslandTask(this)
			);
		}

		static IEnumerator<object> CleanupTransition()
		{
			// Waits one frame, then three rendered frames before discarding textures under
			// pressure, then one more rendered frame before a full GC.
			yield return null;

			yield return TaskExtensions.WaitRendering(3);
			TexturePool.Instance.DiscardTexturesUnderPressure();
			yield return TaskExtensions.WaitRendering(1);
			GC.Collect();
		}

		/// <summary>
		/// Static so any dialog, for example a city Map, can enter the island with the same
		/// crossfade.
		/// </summary>
		public static WaitPredicate TransitToIsland(Dialog fromDialog) => TransitionScreen.Transit(
			 $"{The.EventManager.BuildYourIsland.GetFolderPath()}/CrossFadeIn",
			 TransitToIslandTask(fromDialog)
		);

		static IEnumerator<object> TransitToIslandTask(Dialog fromDialog)
		{
			// The source dialog must fully disappear before cleanup and before the island is
			// built.
			fromDialog.Close();
			yield return fromDialog.WaitForDisappear();

			City returnCity = City.BuildYourIsland;
			// When leaving a city map, that city is remembered so the globe can reselect it on
			// return; otherwise BuildYourIsland is kept.
			if (fromDialog is Match.ScreensAndDialogs.Map.Map map) returnCity = map.City;

			yield return CleanupTransition();

			var island = new Match.BuildYourIsland.IslandMap.IslandMapDialog(
										The.EventManager.BuildYourIsland,
										i => CloseIsland(i, returnCity), true, true);
			yield return island.WaitTillLoaded();

			// A second collection runs after the island has loaded, before it is shown.
			GC.Collect();

			The.SoundManager.PlayMusic(null, true, 1f, 0.5f);
			island.Show("Show");
		}

		static IEnumerator<object> TransitToGlobalMapTask(Match.BuildYourIsland.IslandMap.IslandMapDialog island, City returnCity)
		{
			// Read before Close; if a progress reload happened on the island, the island pin is
			// not reselected afterwards.
			bool islandDoomed = island.ProgressReloadHappened;
			island.Close();
			yield return island.WaitForDisappear();

			yield return CleanupTransition();

			GlobalMap gm = Create(false, true);
			yield return gm.WaitTillLoaded();

			// Open city of the island we returned from
			if(returnCity != City.BuildYourIsland && !returnCity.NotUsingPin()
				 && gm.cityInfoChain.TryGetValue(returnCity, out CityInfo info)
				 && info.IsAvailable() && info.CanPinBeViewed()) {
				gm.SelectCity(info, true, false, true, true);
			}
			else if(gm.buildYourIslandCityInfo.IsAvailable() && !islandDoomed)
			{
				// Falls back to the island pin only when it is available and no reload happened;
				// otherwise nothing is selected.
				gm.SelectCity(gm.buildYourIslandCityInfo, true, false, true, true);
			}

			// Re-enabled only after the new globe has loaded and its selection is made.
			CfgManager.ReloadingConfigAllowed = true;
		}

		static WaitPredicate CloseIsland(Match.BuildYourIsland.IslandMap.IslandMapDialog island, City returnCity)
		{
			// The iterator body does not run until Transit steps it, so the island is closed and
			// inspected during the crossfade.
			var t = TransitToGlobalMapTask(island, returnCity);
			return TransitionScreen.Transit(
					$"{The.EventManager.BuildYourIsland.GetFolderPath()}/CrossFadeOut",
					t
			);
		}

		IEnumerator<object> PlayGummyOlympics(bool needZoomOnPin)
		{
			// As with the island, config reloading is disabled before the event is entered.
			CfgManager.ReloadingConfigAllowed = false;

			if(needZoomOnPin)
			{
				Root.Tasks.Add(Task.Repeat(delegate {
					if(scale + Task.Current.Delta < PlayCityMaxScale)
						SetScale(scale + Task.Current.Delta);
					else
						SetScale(PlayCityMaxScale);
					return scale != PlayCityMaxScale;
				}));
			}

			yield return TransitToGummyOlympics(this);
		}

		public static WaitPredicate TransitToGummyOlympics(Dialog fromDialog) => TransitionScreen.Transit(
			"Shell/LoadingCrossfadeClouds",
			TransitToGummyOlympicsTask(fromDialog)
		);

		static IEnumerator<object> TransitToGummyOlympicsTask(Dialog fromDialog)
		{
			// Same order as the island entry: close and wait, clean up, load, collect, then show.
			fromDialog.Close();
			yield return fromDialog.WaitForDisappear();
			yield return CleanupTransition();

			var ceremony = new Match.Events.GummyOlympics.Dialogs.EventDialog.GummyOlympicsDialog(The.EventManager.GummyOlympics);
			yield return ceremony.WaitTillLoaded();

			GC.Collect();

			The.SoundManager.PlayMusic(null, true, 1f, 0.5f);
			ceremony.Show("Show");
		}

		IEnumerator<object> PlayGroupControlTask(Lime.Widget playGroup, CityInfo cityInfo, bool intro, Vector2 offset = new Vector2())
		{
			Lime.Widget bottom = playGroup["Region"];
			Lime.Node3D pin = globeRoot.Find<Lime.Node3D>("Pin" + cityInfo.SafeId);
			Lime.Node3D boundBox = globeRoot.Find<Lime.Node3D>("BoundBox" + cityInfo.SafeId);
			bool isPortrait = The.Application.IsPortraitOrientation;

			// The play group starts at 90 percent scale.
			playGroup.Scale = 0.9f * new Vector2(1, 1);

			bool shown = false;
			float timer = 0.5f;
			// The loop has no exit; it stops only when its owner disposes the task. Each frame it
			// places the play group over the pin plus offset.
			while (true)
			{
				playGroup.Position = GetModelNodeScreenPosition(pin, playGroup.Parent.AsWidget) + offset;

				if(intro)
				{
					// The pin's projected depth is compared with 0.52 divided by the globe scale;
					// at scale 2 the threshold is 0.26.
					if(GetModelNodeScreenPosition3(pin, The.World).Z <= (0.52f / scale))
					{
						if(!shown)
						{
							bool show = true;
							// The Sydney group waits until the Paris pin has been shown once,
							// tracked by the shared ParisPinShownOnIntro field.
							if(cityInfo.SafeId == "Sydney" && !ParisPinShownOnIntro)
							{
								show = false;
							}
							if(cityInfo.SafeId == "Paris")
							{
								ParisPinShownOnIntro = true;
							}

							if(show)
							{
								playGroup.RunAnimation("ShowIntro");
								shown = true;

								// The first group that appears also hides the birthday skin when
								// enabled, runs ContinueIntro and halves MainMenuLegacy's
								// animation speed; logoHidden keeps this to once.
								if(!logoHidden)
								{
									logoHidden = true;

									if(Toolbox.IsSkinEnabled(Skins.Birthday))
									{
										Lime.Widget birthdaySkin = Root.TryFind<Lime.Widget>("MainMenuLegacy/BirthdaySkin/BirthdaySkin");
										if(birthdaySkin != null)
											birthdaySkin.TryRunAnimation("Hide");
									}

									Root.RunAnimation("ContinueIntro");

									Root["MainMenuLegacy"].AnimationSpeed = 0.5f;
								}
							}
						}
					}
					else
					{
						if(shown)
						{
							// Sydney stays shown for 0.5 s of frames after leaving the threshold;
							// the timer is never reset, so later exits hide at once.
							if(cityInfo.SafeId == "Sydney" && timer > 0)
							{
								timer -= Task.Current.Delta;
							}
							else
							{
								playGroup.RunAnimation("HideIntro");
								shown = false;
							}
						}
					}
				}

				yield return null;
			}
		}

		Lime.Mesh3D FindPin(CityInfo cityInfo)
		{
			return FindPin(cityInfo.SafeId);
		}

		Lime.Mesh3D FindPin(string id)
		{
			return globeRoot.Find<Lime.Mesh3D>("Pin" + id);
		}

		Vector3 GetPinScreenPosition3(CityInfo cityInfo, Lime.Widget space)
		{
			return GetModelNodeScreenPosition3(FindPin(cityInfo), space);
		}
		Vector2 GetPinScreenPosition(CityInfo cityInfo, Lime.Widget space)
		{
			return GetModelNodeScreenPosition(FindPin(cityInfo), space);
		}

		Vector2 GetModelNodeScreenPosition(Lime.Node3D n, Lime.Widget space)
		{
			// The projected x and y, each in -1..1, are scaled by half the scaled viewport size
			// with y flipped; a 1000x800 viewport maps (0.5, 0.5) to (250, -200), which is then
			// added to the viewport's position in space.
			return ((n.Parent.AsNode3D.GlobalTransform * camera.ViewProjection).ProjectVector(n.Position) * (globeViewport.Size * globeViewport.Scale * new Vector2(0.5f, -0.5f)) + globeViewport.CalcPositionInSpaceOf(space));
		}

		Vector3 GetModelNodeScreenPosition3(Lime.Node3D n, Lime.Widget space)
		{
			var m = (n.Parent.AsNode3D.GlobalTransform * camera.ViewProjection);
			// The projected Z is kept alongside the screen position for the depth checks used by
			// callers.
			float z = m.ProjectVector(n.Position).Z;
			return new Vector3((m.ProjectVector(n.Position) * (globeViewport.Size * globeViewport.Scale * new Vector2(0.5f, -0.5f)) + globeViewport.CalcPositionInSpaceOf(space)), z);
		}

		void DownloadButtonClick(CityInfo cityInfo, DLCBundle bundle, bool temporallyUnlocked)
		{
			DownloadCity(cityInfo, bundle, temporallyUnlocked);
		}

		void DownloadCity(CityInfo cityInfo, DLCBundle bundle, bool temporallyUnlocked)
		{
			var playGroup = Root["CityPlayGroup"];
			var cityPlay = playGroup["CityPlay"];

			// Acts as a toggle: a running download is stopped; an uninstalled bundle starts
			// downloading if the network check passes; otherwise nothing happens and the popup is
			// not updated.
			if(!bundle.DownloadCancelling && bundle.Downloading)
			{
				bundle.StopDownload();
			}
			else if (!bundle.DownloadCancelling && !bundle.Installed && CheckNetwork())
			{
				// The icon animation depends on whether download progress is known.
				cityPlay["BtnPlay"][PlayIcoName].RunAnimation(bundle.ProgressKnown ? "ToPause" : "Pause");
				cityPlay.RunAnimation(temporallyUnlocked ? "DownloadingTmpUnlocked" : "Downloading");
				bundle.StartDownload();
			}
			else
			{
				return;
			}

			if (cityInfoPopupShown)
			{
				// Popup progress is set only when the popup shows this city, as the selected slot
				// or through the current navigation button.
				bool isSelectedCityInfo = selectedCitySlot != null && GetCitySlotData(selectedCitySlot).CityInfo == cityInfo;
				bool isCurrentCityInfo = currentCityNavigationButton != null && currentCityNavigationButton.CurrentCityInfo == cityInfo;

				if (isSelectedCityInfo || isCurrentCityInfo)
				{
					SetDownloadProgressInCityInfoPopup(bundle.Progress);
				}
			}
		}

		public void CloseCityInfoPopup(bool force = false)
		{
			Root.Tasks.Add(CloseCityInfoPopupTask(force));
		}
		IEnumerator<object> CloseCityInfoPopupTask(bool force = false)
		{
			if (!force)
			{
				// A non-forced close first waits on the CityPlayGroup widget; in Lime tasks,
				// yielding a node waits until its running animation stops.
				yield return Root["CityPlayGroup"];
			}

			// Closing an already closed popup does nothing.
			if(!cityInfoPopupShown)
				yield break;

			cityInfoPopupShown = false;

			// The click handler is removed before hiding, so taps during the hide animation do
			// nothing.
			Root["CityPlayGroup"].Clicked = null;
			Root["CityPlayGroup"].RunAnimation("Hide");

			yield return Root["CityPlayGroup"];

			// After the hide animation, all tasks attached to the play group are cleared.
			Root["CityPlayGroup"].Tasks.Clear();
		}

		void OnUpdated(float delta)
		{
			// Only the change in half the slide shift is applied; a shift of 100 then 140 moves
			// Map and Vacation left by 20.
			Vector2 currentOffset = new Vector2(slideController.Shift * 0.5f, 0);
			Root["Map"].Position -= currentOffset - previousOffset;
			Root["Vacation"].Position -= currentOffset - previousOffset;
			previousOffset = currentOffset;
		}

		void LockButtons(int key, params Lime.Node[] exceptContainers)
		{
			LockButtons(key, Root, exceptContainers.AsEnumerable());
		}

		/// <summary>
		/// Recurses through the tree, skipping excluded containers and their subtrees; each key is
		/// a separate EnableMask slot, so separate lock sources do not interfere.
		/// </summary>
		void LockButtons(int key, Lime.Node root, IEnumerable<Lime.Node> exceptContainers)
		{
			foreach (Lime.Node n in root.Nodes.Except(exceptContainers))
			{
				Lime.Button button = n as Lime.Button;

				if (button != null)
					button.EnableMask[key] = false;

				LockButtons(key, n, exceptContainers);
			}
		}

		void UnlockButtons(int key)
		{
			// Sets the key on every descendant button, including ones that were never locked.
			foreach (Lime.Button b in Root.DescendantsOf<Lime.Button>())
			{
				b.EnableMask[key] = true;
			}
		}

		IEnumerator<object> FindPinCoordinatesTask(CityInfo city, Action onFound = null)
		{
			bool found = false;

			while (!found)
			{
				var pos = GetPinScreenPosition(city, The.World);

				// First yaws the camera at 2 units per second until the pin is within 10 px of the
				// world's horizontal centre.
				while (Mathf.Abs(pos.X - The.World.Size.X / 2f) > 10)
				{
					camera.Yaw += Task.Current.Delta * 2;
					pos = GetPinScreenPosition(city, The.World);
					yield return null;
				}

				float lastPitch = 0;
				int sign = 1;

				while (Mathf.Abs(pos.Y - The.World.Size.Y / 2f) > 10)
				{
					camera.Pitch += sign * Task.Current.Delta * 2;
					// If pitch stopped changing since the last frame, the pitch direction is
					// reversed.
					if (camera.Pitch == lastPitch)
						sign *= -1;
					pos = GetPinScreenPosition(city, The.World);
					lastPitch = camera.Pitch;
					yield return null;
				}

				// A pin failing the depth check gets a 45 degree yaw turn and the search repeats.
				if (GetPinScreenPosition3(city, The.World).Z < 0.8f)
				{
					found = true;
				}
				else
				{
					camera.Yaw += (float)(Math.PI / 4);
				}
			}

			onFound?.Invoke();
		}

		void InitReskinnableCities()
		{
			// Each pin controller starts only when its resources are available, its unlock range
			// is effective now and no task with its tag exists, so repeated calls add no
			// duplicates.
			if (CityExtensions.IsResourcesAvailable(City.MutableCity, null) &&
					The.Config.MutableEventCityUnlockRange.IsEffective(TimeServer.GetTime(false), The.Progress) &&
					!Root.Tasks.Any(t => t.Tag == mutableCityPinControllerTag))
			{
				Root.Tasks.Add(ReskinnableCityPinController(City.MutableCity), mutableCityPinControllerTag);
			}

			if (CityExtensions.IsResourcesAvailable(City.WeekendGetawayCity, null) &&
					The.Config.WeekendGetawayCityUnlockRange.IsEffective(TimeServer.GetTime(false), The.Progress) &&
					!Root.Tasks.Any(t => t.Tag == weekendGetawayCityPinControllerTag))
			{
				Root.Tasks.Add(ReskinnableCityPinController(City.WeekendGetawayCity), weekendGetawayCityPinControllerTag);
			}
		}

		IEnumerator<object> Birthday7CityPinController()
		{
			// Each lookup exits quietly if the city, pin or ship is missing.
			if (!cityInfoChain.TryGetValue(City.Birthday7, out CityInfo city))
				yield break;

			var pin = FindPin(city);
			if (pin == null)
				yield break;

			var ship = pin.TryFind<Lime.Node3D>("Ship003");
			if (ship == null)
				yield break;

			yield return PinShipController(GetCameraRotationToPin(pin), new Vector3(0, 1, 0), ship);
		}

		void InitBirthday7City()
		{
			if (CityExtensions.IsResourcesAvailable(City.Birthday7, null)
					&& The.Config.Birthday7PromoUnlock.IsEffective(TimeServer.GetTime(false), The.Progress)
					&& !Root.Tasks.Any(t => t.Tag == birthday7CityPinControllerTag))
			{
				Root.Tasks.Add(Birthday7CityPinController(), birthday7CityPinControllerTag);
			}
		}

		bool InitTravelJar()
		{
			// Returns false when the event is inactive, or when the unlock range is not effective
			// at the tutorial time and the intro tutorial was not shown.
			if ((!The.Config.TravelJarUnlockRange.IsEffective(The.EventManager.TravelJar.Progress.TutorialShownTime) && !Tutorial.TutorialTypeExtensions.IsShown(Tutorial.TutorialType.TravelJarIntro)) ||
				!The.EventManager.TravelJar.IsActive())
			{
				return false;
			}

			The.EventManager.TravelJar.Activate(The.Progress);
			// A new ended-event task is added every time this returns true.
			Root.Tasks.Add(The.EventManager.TravelJar.TravelJarEndedFireEventTask());
			return true;
		}

		IEnumerator<object> DeeplinkTask()
		{
			// а ну бы его об тень отца палевого, жду пока диалог лоадинг закроется...
			yield return 1f;

			while (true)
			{
				// Polls every half second until this globe is the top dialog and not closing, then
				// runs each deeplink handler in turn and waits one frame before the next round.
				while (!IsTopDialog() || closing)
				{
					yield return 0.5f;
				}

				yield return DeepLinkManager.Instance.ProcessPendingDeeplinkPromoRewardsTask(City.Sydney, () => RefreshVoucherCounter(true));
				yield return ShowStoreDeeplink();
				yield return ShowCityDeeplink();
				yield return ShowChallengeDeeplink();
				yield return null;
			}
		}

		IEnumerator<object> LoadProfileTask(string id, bool replace = false)
		{
			var progress = new RemoteStorage.GameProgressDownloadResult();
			// The download task fills the result object passed to it.
			yield return RemoteStorage.DownloadGameProgressByUserId(currentServer,
				id, progress);

			if (progress.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.Ok)
			{
				Debug.Write("WOW progress exists: {0}", id);

				GameProgress localProgress;
				if (RemoteStorage.TryDecompressGameProgress(progress.CompressedData, out localProgress))
				{
					localProgress.Upgrade(id);
				}
				// Only when replace is set is the downloaded progress stored; otherwise it is only
				// decompressed, upgraded and logged.
				if (replace)
				{
					yield return The.ApplicationData.SetProgressSafe(localProgress);
				}
			}
			else if (progress.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.NotExists)
			{
				Debug.Write("progress not exists: {0}", id);
			}
			else if (progress.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.NetworkError)
			{
				Debug.Write("failed to download: {0}", id);
			}
		}

		IEnumerator<object> LoadProfilesTask(List<string> ids)
		{
			foreach (var id in ids)
			{
				// Profiles are loaded one after another and never replace the local progress.
				yield return LoadProfileTask(id: id);
			}
		}

		IEnumerator<object> TestConflictDialogTask()
		{
			// Builds two in-memory progress objects with different gold to show the save conflict
			// dialog, then reports the choice in an alert.
			var localProgress = new GameProgress();
			localProgress.Gold = 1234;
			localProgress.UpdatedTimeStamp = new DateTime(2015, 04, 13, 13, 22, 43);

			var stats = localProgress.GetCityData(City.Sydney).Levels;
			for (int i = 0; i < Toolbox.LogicRng.Next(2, 20); i++)
			{
				stats.Add(new LevelStats());
			}

			var remoteProgress = new GameProgress();
			remoteProgress.Gold = 3321;
			remoteProgress.UpdatedTimeStamp = new DateTime(2016, 03, 12, 05, 31, 59);

			var dialog = new SaveConflictDialog(localProgress, remoteProgress);
			yield return dialog.Run();
		
			var dummy = new AlertDialog(String.Format("Selected progress: {0}", dialog.Choice), Layer.Alert);
		}

		private RainbowDash.Section CreateReskinnableCitySection(RainbowDash.Section s, string id, City city)
		{
			// Computed on demand; while progress is known and below 100 the bundle part reads, for
			// example, "downloading 42%".
			Func<string> GetCityText = () => {
				var bundle = DLCBundles.GetReskinnableCityBundle(id);
				string resourcesStatus = city.IsResourcesAvailable(id) ? "resources available" : "resources not available";
				string bundleStatus = (bundle.ProgressKnown && bundle.Progress != 100) ? String.Format("downloading {0}%", bundle.Progress) : bundle.Installed ? "installed" : "not installed";

				string selectStatus = "not selected";
				if (city.IsMutableCity()) {
					if (The.Config.MutableEventCityId == id) {
						selectStatus = "selected" +
								(The.Config.MutableEventCityUnlockRange.IsEffective(TimeServer.GetTime(false), The.Progress) ? " and active" : ", but not active");
					}
				}
				else if (city.IsWeekendGetawayCity() && The.Config.WeekendGetawayCityId == id)  {
					selectStatus = "selected" +
							(The.Config.WeekendGetawayCityUnlockRange.IsEffective(TimeServer.GetTime(false), The.Progress) ? " and active" : ", but not active");
				}
				return String.Format("{0} ({1} :: bundle {2} :: {3})", id, resourcesStatus, bundleStatus, selectStatus);
			};
			var item = s.SubSection(GetCityText());

			// Refreshes the entry text on every Root update; the handler is removed when the debug
			// menu closes, so it stops updating.
			Lime.UpdateHandler itemUpdateHandler = (delta => {
				if(item.SetText != null) {
					item.SetText(GetCityText());
				}
			});

			this.Root.Updating += itemUpdateHandler;
			s.Menu.OnClose += () => {
				this.Root.Updating -= itemUpdateHandler;
			};

			return item;
		}
	}
}

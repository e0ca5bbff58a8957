/*
 * Drives the globe map screen. Setup wires its buttons and starts the long-running tasks on
 * Root.Tasks: camera drag with inertia, pin picking, event watchdogs and countdown timers. It also
 * prepares the pin and path meshes on the globe model. These tasks share fields such as closing,
 * scale, manualRotationLocked, pinsLocked and cityInfoPopupShown, which they read each frame to
 * stop, slow down or lock input. Inside a task, yielding null waits one frame, and yielding a
 * number spaces out polls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Banner;
using Match.Extensions;
using Match.ScreensAndDialogs.Map;
using Match.Social;
using Match.Tournament;
using Sam;
using Yuzu;
using Toolbox = Match.Extensions.Toolbox;
using Match.RewardDialogs;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using BuildingRush;
using Match.LiveEvents;
using Match.ScreensAndDialogs;
using IDependenciesHandler = Match.LiveEvents.IDependenciesHandler;

namespace Match
{
    /// <summary>
    /// Global Map
    /// </summary>
    public partial class GlobalMap : Dialog, IMapInternalsForTournament
    {
		/// <summary>
		/// Animates the globe scale between MaxScale and the saved GlobeScale over 0.35 with
		/// SetScale. The out-of-bounds check on the play group is off during the animation. The
		/// finally block turns it back on even when the task is disposed early.
		/// </summary>
		IEnumerator<object> FadeInTask()
		{
			checkPlayGroupOutOfBounds = false;
			try {
				var beginScale = The.Progress.GlobeScale;
				foreach (var progress in Task.LinearMotion(0.35f, MaxScale, beginScale)) {
					SetScale(progress);
					yield return null;
				}
			} finally {
				checkPlayGroupOutOfBounds = true;
			}
		}

		/// <summary>
		/// Derives the camera zoom and backdrop sizes from one scale value. Zoom is inversely
		/// proportional: scale 1 gives 500 * 0.6 = 300, and scale 2 gives 150. A NaN value is
		/// ignored entirely, so the previous scale stays in effect.
		/// </summary>
		void SetScale(float value, bool applyToProgress = false)
		{
			const int MaxZoom = 500;
			if (Toolbox.IsNaN(value)) {
				return;
			}

			scale = value;
			camera.Zoom = MaxZoom * (1 / scale * 0.6f);
			// The atmosphere and both cloud layers grow linearly with scale, by 7.22 and 2.0
			// respectively, so they keep their size relative to the globe as the camera zooms.
			Root["Atmosphere"].Scale = scale * Vector2.One * 7.22f;
			Root["CloudsBack"].Scale = scale * Vector2.One * 2.0f;
			Root["CloudsFront"].Scale = scale * Vector2.One * 2.0f;

			// The value is written to progress only on request, so animated zooms such as
			// FadeInTask do not overwrite the player's saved scale.
			if (applyToProgress) {
				The.Progress.GlobeScale = value;
			}
		}

		/// <summary>
		/// Runs until the map closes, alternating two phases. While the button is up, the last drag
		/// velocity keeps rotating the camera and decays. While the button is held over the globe,
		/// the camera follows the pointer, and the release velocity seeds the next inertia phase.
		/// </summary>
		IEnumerator<object> ManualCameraRotationTask()
		{
			var velocity = Vector2.Zero;
			var cityPlayGroup = Root["CityPlayGroup"];
			while (!closing) {
				// The base angles are captured once per cycle, and the inertia offsets accumulate
				// in yaw and pitch on top of them rather than on the moving camera.
				var initYaw = camera.Yaw;
				var initPitch = camera.Pitch;
				var yaw = 0f;
				var pitch = 0f;

				while (!globeInput.WasMousePressed(0)) {
					var delta = Task.Current.Delta;
					const float DampingCoefficient = 3f;

					// A lock zeroes the velocity, so coasting stops at once instead of decaying.
					if (manualRotationLocked) {
						velocity = Vector2.Zero;
					}
					
					// Coasting ends once speed drops to 1 or below. Each frame the velocity loses
					// DampingCoefficient * delta of itself, about 5% at delta 0.016.
					if (velocity.Length > 1f) {
						velocity -= velocity * DampingCoefficient * delta;

						// Dividing by scale makes rotation slower when zoomed in. For example,
						// velocity.X 1000 at delta 0.016 and scale 1 adds 0.04 of yaw this frame.
						yaw += velocity.X * delta * 0.0025f / scale % 360;
						pitch += velocity.Y * delta * 0.0025f / scale % 360;
						RotateCamera(initYaw - yaw, initPitch + pitch);
					}
					yield return null;
				}

				// The start position and camera angles are re-read here, so the drag is measured
				// from where the press happened and from the angles left after inertia.
				var startMousePosition = globeInput.MousePosition;
				initYaw = camera.Yaw;
				initPitch = camera.Pitch;

				var vm = new VelocityMeter();
				if (globeInput.WasMousePressed()) {
					// Only presses that land inside globeArea start a drag; presses elsewhere fall
					// through to the next cycle with velocity unchanged.
					if (globeArea.HitTest(globeInput.MousePosition)) {
						while (globeInput.IsMousePressed()) {
							if (manualRotationLocked) {
								break;
							}

							// Dragging the globe closes any open city popup, with animation.
							if (cityInfoPopupShown) {
								Root.Tasks.Add(CloseCityInfoPopupTask(immediately: false));
							}
							vm.AddSample(globeInput.MousePosition);
							var distance = globeInput.MousePosition - startMousePosition;
							// rotationDone is set once the pointer has moved more than 30 pixels
							// from the press point.
							if (distance.Length > 30f) {
								rotationDone = true;
							}
							// The angles come from the total displacement since the press, not
							// per-frame deltas. A 400 pixel horizontal drag at scale 1 turns yaw
							// by 1.0 from initYaw.
							yaw = distance.X * 0.0025f / scale % 360;
							pitch = distance.Y * 0.0025f / scale % 360;
							RotateCamera(initYaw - yaw, initPitch + pitch);

							// Moving the camera means the selected city is no longer centred.
							selectedCityCentered = false;
							yield return null;
						}

						// The release velocity from the sampled pointer positions becomes the
						// starting speed of the next inertia phase.
						velocity = vm.CalcVelocity();
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Switches the side panel between the city and boat pages by playing the transition
		/// animation and stopping the highlight on that page's button. Selecting the page already
		/// shown does nothing. Other values are only recorded.
		/// </summary>
		void SelectSidePanelPage(SidePanelPage page)
		{
			if (activeSidePanelPage == page) {
				return;
			}
			switch (page) {
			case SidePanelPage.CityList:
				Root["SidePanelStuff"]["Widget"].RunAnimation("ToCity");
				Root["BtnCityListPage/Highlight"].RunAnimation("Stop");
				break;
			case SidePanelPage.BoatList:
				Root["SidePanelStuff"]["Widget"].RunAnimation("ToShip");
				Root["BtnResCargoPage/Highlight"].RunAnimation("Stop");
				break;
			}
			activeSidePanelPage = page;
		}

		static bool IsCityUnlocked(CityInfo cityInfo)
		{
			// A city counts as unlocked only if it is available, and then either the global
			// AllCitiesAreUnlocked switch is on or the city itself is unlocked.
			return cityInfo.IsAvailable() && (AllCitiesAreUnlocked || cityInfo.IsUnlocked());
		}

		/// <summary>
		/// Maps a screen point to a city by hit-testing the globe model. It returns the first city
		/// in the chain whose SafeId ends the hit mesh's id; for example, a mesh named
		/// "BoundBoxRome" matches SafeId "Rome". A miss returns null.
		/// </summary>
		CityInfo FindPinByScreenPoint(Vector2 point)
		{
			var hit = globeRoot.HitTest(point);
			if (hit.Mesh == null) {
				return null;
			}
			return cityInfoChain.FirstOrDefault(c => hit.Mesh.Id.EndsWith(c.SafeId));
		}

		void RotateCamera(float yaw, float pitch)
		{
			camera.Yaw = yaw;
			camera.Pitch = pitch;
		}

		IEnumerator<object> ShowRewardCalendarPopupIfNeedTask()
		{
			// Only runs when the config value is 0. It waits until the map is the top dialog, then
			// shows the calendar only if RewardCalendar reports that an auto popup is due.
			if (The.Config.RewardCalendarTriggerAutoPopupOnLevelCompletion == 0) {
				while (!IsTopDialog()) {
					yield return null;
				}
				if (RewardCalendar.ShouldTriggerAutoPopup()) {
					ShowRewardCalendar(increaseAutoPopupCounter: true);
				}
			}
		}

		/// <summary>
		/// Opens the reward calendar; its callback refreshes the voucher counter and calendar icon
		/// after a reward is taken.
		/// </summary>
		void ShowRewardCalendar(bool increaseAutoPopupCounter = false)
		{
			if (increaseAutoPopupCounter) {
				// The auto-popup counter is capped at the per-session maximum; with a maximum of
				// 3, a counter of 3 stays 3.
				The.Progress.DailyRewardAutoPopupCounter = Math.Min(
					The.Progress.DailyRewardAutoPopupCounter + 1, The.Config.RewardCalendarMaxAutoPopUpPerSession);
			}
			new RewardCalendar(
				null,
				rewardBonus => {
					RefreshVoucherCounter();
					RefreshRewardCalendarIco();
				},
				false
			);
		}

        /// <summary>
        /// Builds the whole map: feature icons and pins first, then the input and event tasks, then
        /// buttons and timers. The showPopups flag only controls whether ShowPopupsTask is started.
        /// </summary>
        void Setup(bool showPopups)
		{
			Root.Tasks.Add(SetupTournamentTask());
			Root.Tasks.Add(Tournament.Tournament.MainTournamentTask(this));
			SetupBuildingRush();
			SetupTreasureMark();
			SetupMarathonIco();
			SetupSidePanel();
			SetupPins();
			SetupPromoEverest();
			SetupPromoReef();
			SetupPromoEvent();
			SetupDailyEventMark();
			SetupPaths();

			Root.Tasks.Add(CheatMenuTask());
			Root.Tasks.Add(ManualCameraRotationTask());
			Root.Tasks.Add(PinchZoomTask());
			Root.Tasks.Add(PinPickerTask());
			Root.Tasks.Add(CheckNewEventsTask());

			if (showPopups) {
				Root.Tasks.Add(ShowPopupsTask());
			}
			Root.Tasks.Add(UpdatePopupPositionTask());

			(Root["BtnUseTravelVouchers"]["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["BtnGoTravel"]["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["DailyEventGroup"]["TimeLeft"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Everest"]["Timer"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["DailyReward"]["TimeLeft"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["BigBarrierReef"]["Timer"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["TravelVoucherGroup/Rotation/Btn"]).Clicked = () => {
				// The store page is chosen through ApplicationData before the shop is created.
				// Buying in the shop refreshes vouchers, and a bonus-level request from the shop
				// closes the map.
				The.ApplicationData.StorePage = 3;
				var shop = new Shop(null, (sender, auto) => RefreshVoucherCounter(), isVisualTool: false, showStarterPack: true, showQuestComplete: true);
				shop.BonusLevelPlayRequested += Close;
			};

			// Each city whose bundle exists but is not installed gets a completion callback and a
			// task that watches the download.
			foreach (var city in cityInfoChain) {
				var bundle = city.GetBundle();
				if (bundle != null && !bundle.Installed) {
					bundle.DownloadCompletionCallback = BundleDownloadingCompleted;
					Root.Tasks.Add(WatchCityDownloadingTask(city, bundle));
				}
			}

			// Using the universal ticket clears the kept flag and plays the vacation animation. If
			// a locked, real city's popup is open, it is re-shown without animation so it reflects
			// the ticket.
			Root["Vacation/BtnUseTicket"].Clicked = () => {
				The.Progress.UniversalTicketKept = false;
				Root["Vacation/Stuff"].RunAnimation("Vacation");
				
				if (cityInfoPopupShown) {
					var currentCity = GetSelectedCity();
					if (currentCity != null && currentCity != comingSoonCityInfo && !currentCity.IsUnlocked()) {
						Root.Tasks.Add(ShowCityInfoPopup(GetSelectedCity(), animate: false));
					}
				}
			};

			var renratecBtn = Root["RenratecBtn"];
			renratecBtn.Clicked += ShowRenratecInterstitial;
			// The Renratec button's state is computed once here; the click handler shows the
			// interstitial.
			UpdateRenratecInterstitial();

			var cityEvent = Root["CityEvent"];
			(cityEvent["CityEventTitle"] as IText).OverflowMode = TextOverflowMode.Minify;
			(cityEvent["Timer"] as IText).OverflowMode = TextOverflowMode.Minify;

			InitFbAvatarSlots();

			new InviteFriendsCTAController(Root, "global_map", null);

			// The calendar group starts hidden. Its button opens the calendar only when
			// availability can be confirmed, and otherwise shows a connection alert.
			rewardCalendarGroup = Root["DailyReward"];
			rewardCalendarGroup.RunAnimation("Hidden");
			rewardCalendarGroup["DailyRewardBtn"].Clicked = () => {
				if (RewardCalendar.ForceCheckAvailability()) {
					ShowRewardCalendar(increaseAutoPopupCounter: false);
				} else {
					new AlertDialog("[11917]You need internet connection to access reward calendar", false);
				}
			};
			RefreshRewardCalendarIco();

			Root.Tasks.Add(UpdateRewardCalendarTask());

			// In non-social mode the messages group is hidden but still wired, so its refresh task
			// keeps running.
			msgGroup = Root["MessagesGroup"];
			if (The.Application.NonSocialMode) {
				msgGroup.Visible = false;
			}
			msgGroup["BtnMessages"].Clicked = BtnMessagesClicked;
			Social.Toolbox.SetupSocialButton(msgGroup["SocialIco"]);
			Root.Tasks.Add(RefreshMsgGroupTask());

			// The starter pack icon task only runs while the shop can offer the pack; otherwise
			// the group is hidden for this map session.
			if (The.Progress.CanOfferStarterPackInShop())
				Root.Tasks.Add(UpdateStarterPackIcon());
			else
				Root["StarterPackGroup"].Visible = false;
				
			Root ["BtnLives"].Clicked = OnBtnLivesClick;
			Root ["BtnStore"].Clicked = OnBtnStoreClick;
			Root ["BtnStarterPack"].Clicked = OnBtnStarterPackClick;

			// The lives widgets must be cached before LivesChanged, which updates them.
			lifeAddTimer = Root ["Lives"];
			lifePlusSign = Root ["LifePlusGroup"];
			LivesChanged ();

			// Advance(0) runs the first step of UpdateTask immediately instead of waiting for the
			// next frame.
			Root.Tasks.Add(UpdateTask()).Advance(0);

            InitMutableCity();
        }

        /// <summary>
        /// Waits for the balloon race dependencies, then activates the race if it is available and
        /// not yet active. Progress is saved only when activation actually happened. A pending
        /// reward starts the watchdog; the property pattern also skips a null state.
        /// </summary>
        IEnumerator<object> SetupTournamentTask()
        {
            bool isActive = false;
            bool save = false;

            while (!BalloonRace.Instance.IsAllDependenciesLoaded()) {
                yield return null;
            }

            if (BalloonRace.Instance.IsAvailable()) {
                if (BalloonRace.Instance.IsActive()) {
                    isActive = true;
                } else {
                    isActive = BalloonRace.Instance.Activate();
                    save = isActive;
                }
            }

            if (save) {
                The.ApplicationData.Save();
            }

            var state = BalloonRace.Instance.GetTournamentState();

            if (state is { PendingReward: true }) {
                Root.Tasks.Add(TournamentCompletedWatchdog);
            }
        }

        /// <summary>
        /// Polls about once per second, and each time waits until dialogs are allowed. When a
        /// reward is pending and the race is over, it shows the reward dialog and stops. It also
        /// stops when the race is neither active nor pending.
        /// </summary>
        IEnumerator<object> TournamentCompletedWatchdog()
        {
            while (true) {
                var pendingReward = BalloonRace.Instance.GetTournamentState().PendingReward;
                var isActive = BalloonRace.Instance.IsActive();

                while (!allowToShowDialogs) {
                    yield return null;
                }

                if (pendingReward && !isActive) {
                    BalloonRaceDialog dialog = null;
                    System.Action onLanguageChanged = null;

                    // A language change closes the reward dialog and unsubscribes itself, so the
                    // handler fires at most once.
                    onLanguageChanged = () => {
                        if (dialog != null) {
                            dialog.Close();
                        }

                        SelectLang.OnLanguageChanged -= onLanguageChanged;
                    };

                    SelectLang.OnLanguageChanged += onLanguageChanged;

                    dialog = new BalloonRaceDialog(
                        City.BalloonRace,
                        BalloonRaceDialogOrigin.GlobalMapReward,
                        -1, 0, () => {
                            // Claiming the reward schedules its delivery, closes the dialog and
                            // removes the language handler, so no stale subscription is left.
                            Root.Tasks.Add(GiveTournamentReward);
                            dialog.Close();
                            SelectLang.OnLanguageChanged -= onLanguageChanged;
                        });

                    break;
                }
                if (!pendingReward && !isActive) {
                    break;
                }

                yield return 1.0f;
            }
        }

        IEnumerator<object> GiveTournamentReward()
        {
            var tier = BalloonRace.Instance.GetCurrentRewardTier();
            // The reward is popped, applied and saved before the dialog appears, so the reward is
            // kept even if the dialog is dismissed early.
            var rewards = BalloonRace.Instance.PopCurrentReward();

            Match.Extensions.Toolbox.Apply(rewards);
            The.ApplicationData.Save();

            new Match.RewardDialogs.RandomReward(rewards, RewardDialog.BoxType.Super);

            yield break;
        }

        /// <summary>
        /// Starts or resumes the building rush for the current city. An inactive but available rush
        /// is activated; an active one is reset if a level was started. The completed message is
        /// scheduled now, or watched for when the rush is active. The badge appears while the rush
        /// is active or when the city-finished badge is due. Progress is saved unconditionally at
        /// the end.
        /// </summary>
        void SetupBuildingRush()
        {
            bool isActive = false;
            var currentCity   = The.Progress.GetCurrentCity();

            if(BuildingRush.BuildingRush.IsAvailable(The.Progress)) {
                if(!BuildingRush.BuildingRush.IsActive(The.Progress)) {
                    isActive = BuildingRush.BuildingRush.Activate(The.Progress, currentCity);
                } else {
                    isActive = true;
                    BuildingRush.BuildingRush.ResetIfLevelStarted(The.Progress, currentCity);

                }
            }

            if(BuildingRush.BuildingRush.RefreshCompletionState(The.Progress)) {
                The.ApplicationData.Save();
            }

            if(BuildingRush.BuildingRush.ShouldShowCompletedMessage(The.Progress)) {
                Root.Tasks.Add(ShowBuildingRushIsOverMessage);
            } else if(isActive) {
                Root.Tasks.Add(BuildingRushCompletedMessageWatchdog);
            }

            if(isActive || BuildingRush.BuildingRush.ShouldShowCityFinishedBadge(The.Progress, currentCity)) {
                
                var container = Root["BuildingRushGroupContainer"];
                var ico = container["BuildingRushGroup"];
                buildingRushBadge = new BuildingRush.Badge(currentCity, The.Progress, container, ico, () => {
                    SelectCityOrFlash(currentCity);
                });
                Root.Tasks.Add(buildingRushBadge.UpdateTask);
                Logger.Debug("Building rush is active in city {0}", The.Progress.BuildingRushState.City);
            } else {
                Logger.Debug("Building rush is inactive");
            }
            The.ApplicationData.Save();
        }

		/// <summary>
		/// When the open city popup belongs to the rush city, its slot events are rebuilt so the
		/// rush icon no longer shows there.
		/// </summary>
		void RemoveBuildingRushIcon()
		{
			var selectedCityInfo = GetSelectedCity();
			if (selectedCityInfo != null && The.Progress.BuildingRushState.City.HasValue)
			{
				if (selectedCityInfo.City == The.Progress.BuildingRushState.City && cityInfoPopup != null)
				{
					SetupCitySlotEvents(selectedCityInfo, cityInfoPopup);
				}
			}
		}

        /// <summary>
        /// Checks once per second until the completed message should show, then schedules it,
        /// updates the popup and ends.
        /// </summary>
        IEnumerator<object> BuildingRushCompletedMessageWatchdog() {
            while(true) {
                if(BuildingRush.BuildingRush.ShouldShowCompletedMessage(The.Progress)) {
                    Root.Tasks.Add(ShowBuildingRushIsOverMessage);
					RemoveBuildingRushIcon();
                    yield break;
                } else {
                    yield return 1.0f;
                }
            }
        }

        /// <summary>
        /// Waits one second, then polls every half second until the map is the top dialog, not
        /// closing and not animating, so the message never appears over another dialog or
        /// mid-transition.
        /// </summary>
        IEnumerator<object> ShowBuildingRushIsOverMessage() {
            yield return 1.0f;
            while(!IsTopDialog() || closing || Animating) {
                yield return 0.5f;
            }

            BuildingRush.BuildingRush.ShowCompletedMessage(The.Progress);
        }

        void SetupMarathonIco()
        {
            var city = The.Progress.GetCurrentCity();

			// If the current city has a bundle that cannot be attached, no marathon icon or task
			// is set up.
			if(city.GetBundle() != null && !city.GetBundle().Attach()) {
				return;
			}
			
			// The level group is loaded and its branches expanded so UpdateMarathon sees all of
			// the city's levels.
			var group = new LevelsGroup(city);
            var branches = city.GetBranches();
            group.Load();
            if(branches.Count > 0) {
                group.ExpandBranches(branches);
            }

			bool thisIsTheLastMarathon;
			The.Progress.UpdateMarathon(city, group, out thisIsTheLastMarathon);

			// The marathon continues in the next city only when this one was the last and a next
			// available flow city exists.
			marathonInNextCity = thisIsTheLastMarathon && CityTools.GetNextAvailableFlowCity(city) != null;

            var ico = Root["MarathonGroup"];
			(ico["TimeLeft"] as IText).OverflowMode = TextOverflowMode.Minify;
            ico["MarathonBtn"].Clicked = () => {
                if (The.Progress.IsMarathonActive(city)) {
                    SelectCityOrFlash(GetCurrentCityInfo());
                }
            };

            // The icon and timer tasks start only while a marathon is active in the current city.
            if(The.Progress.IsMarathonActive(city)) {
                Root.Tasks.Add(UpdateMarathonIcoTask(city));
                Root.Tasks.Add(UpdateMarathonTimerTask(ico, city));
            }
        }

        /// <summary>
        /// Plays the Show animation once when the marathon becomes active. Hiding is left to the
        /// timer task.
        /// </summary>
        IEnumerator<object> UpdateMarathonIcoTask(City city)
        {
            var ico = Root["MarathonGroup"];
            while(true) {
                if(!marathonIcoVisible && The.Progress.IsMarathonActive(city)) {
                    ico.RunAnimation("Show");
                    marathonIcoVisible = true;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Updates the countdown every frame, clamping negative remaining time to 0. When the
        /// marathon ends it rebuilds the city slot events, also on the open popup if it shows this
        /// city. It then hides the icon and schedules the end message.
        /// </summary>
        IEnumerator<object> UpdateMarathonTimerTask(Widget group, City city)
        {
            var cityInfo = cityInfoChain[city];
            while (The.Progress.IsMarathonActive(city)) {
                var seconds = (long)The.Config.MarathonTimeRange.TimeRemaining(TimeServer.GetTime()).TotalSeconds;

                if (seconds <= 0) {
                    seconds = 0;
                }
                group["TimeLeft"].Text = Extensions.Toolbox.GetFormattedTime(seconds);
                yield return null;
            }
            SetupCitySlotEvents(cityInfo);
            if (cityInfoPopupShown && GetSelectedCity() == cityInfo) {
                SetupCitySlotEvents(cityInfo, (Root["CityPlayGroup"]));
            }
            group.RunAnimation("Hide");
            
            Root.Tasks.Add(ShowMarathonEndMsgIfNeddedTask(city)).Advance(0);
        
        }

        IEnumerator<object> ShowMarathonEndMsgIfNeddedTask(City city)
        {
            // The end message shows only once, for a marathon that ended without being completed.
            // The shown flag is saved before the message so it is not repeated.
            if (!The.Progress.IsMarathonActive(city) && !The.Progress.MarathonCompleted && !The.Progress.MarathonEndMsgShown) {
                while (!IsTopDialog()) {
                    yield return null;
                }
                The.Progress.MarathonEndMsgShown = true;
                The.ApplicationData.Save();
                yield return new MapHelperMessage("[12375]Thanks for taking part in Marathon. We hope you will be able to win next time", Sam.Animation.IdleSmiling, returnMapAfterShow: true, skip: false, skin: Skin.Marathon).WaitForDisappear();
            }
        }

        /// <summary>
        /// Animates the ship and check mark on a mutable city's pin from the camera yaw. It exits
        /// early if the pin, ship or check mesh is missing.
        /// </summary>
        IEnumerator<object> MutableCityShipPinController(CityInfo info)
        {
            var group = GetPin(info);
            if (group == null) {
                yield break;
            }

            var check = group.Find<ModelMesh>("Check"+info.SafeId);
            var ship  = group.TryFind<ModelNode>("Ship");

            if (ship == null || check == null) {
                yield break;
            }

            var cinitp = check.Position;
            var cinits = check.Scale;

            var initp = ship.Position;
            var initr = ship.Rotation;
            var inits = ship.Scale;

            var pos = info.GetPinPosition();

            // The check mark follows the ship only if the mutable city was completed when this
            // task started.
            var updateCheck = MutableCity.IsCompleted();

            while (true) {
                // The squared angle difference is clamped and halved, which keeps x between 0 and
                // 1. A difference of 1 gives x = 0.5.
                var x = AngleDifference(camera.Yaw, pos.Item1);
                x = Mathf.Clamp(x*x, -2, 2) / 2;

                // With x = 0.5 the ship moves 1.75 forward, turns -0.25 in yaw and shrinks by
                // 0.125. The check mark moves the opposite way by the same offset.
                var np = Vector3.Forward * x * 3.5f;
                var nr = Quaternion.CreateFromYawPitchRoll(-x * 0.5f, 0, 0);
                var ns = Vector3.One * x * 0.25f;
                ship.Position = initp + np;
                ship.Rotation = initr + nr;
                ship.Scale    = inits - ns;

                if (updateCheck) {
                    check.Position = cinitp - np;
                    check.Scale    = cinits - ns;
                }

                yield return 0;
            }
        }

        /// <summary>
        /// Hides the calendar icon and clears its visibility flag.
        /// </summary>
        void RefreshRewardCalendarIco()
        {
            rewardCalendarIcoVisible = false;
            rewardCalendarGroup.Visible = false;
        }

        /// <summary>
        /// Every frame hides the calendar icon and shows the time left until the next reset, one
        /// day minus the current offset. An offset of 20 hours shows 14400 seconds. A negative
        /// result clamps to 0.
        /// </summary>
        IEnumerator<object> UpdateRewardCalendarTask()
        {
            var timer = rewardCalendarGroup["TimeLeft"];
            while (true) {
                RefreshRewardCalendarIco();
                var diff = RewardCalendar.CalcResetAndLocalTimeDiff();
                var seconds = (long)(TimeSpan.FromDays(1) - diff).TotalSeconds;
                if (seconds <0) {
                    seconds = 0;
                }
                rewardCalendarTimeLeft = seconds;
                timer.Text = Toolbox.GetFormattedTime(seconds);
                yield return null;
            }
        }

        /// <summary>
        /// Collects FBFriendSlot1, FBFriendSlot2 and so on until the first missing slot. Clicking
        /// any slot plays the Swap animation unless one is already running.
        /// </summary>
        void InitFbAvatarSlots()
        {
            int i = 0;
            fbAvatarSlots.Clear();
            fbAvatarsGroup = Root["BtnFBFriends/Group"];
            var container = fbAvatarsGroup["FbAvatarFriends"];
            while (true) {
                var slot = container.TryFind<Widget>("FBFriendSlot" + (i + 1));
                if (slot == null) {
                    break;
                }
                slot.Clicked = () => {
                    if (!container.IsRunning) {
                        container.RunAnimation("Swap");
                    }
                };
                fbAvatarSlots.Add(slot);
                ++i;
            }
            // At the Swapped marker the front friend advances cyclically, and each friend j is
            // drawn in slot j starting from the new front. With 3 friends and front 2, the next
            // front is 0.
            container.Markers["Swapped"].CustomAction = () => {
                fbFrontFriend ++;
                fbFrontFriend %= fbFriends.Count;
                for (int j = 0; j < fbFriends.Count; ++j) {
                    fbAvatarSlots[j]["FBAvatarImage"].Texture = fbFriends[(fbFrontFriend + j) % fbFriends.Count].AvatarTexture;
                }
            };
        }

        /// <summary>
        /// Refreshes the Renratec interstitial state once per second.
        /// </summary>
        IEnumerator<object> UpdateRenratecInterstitialTask()
        {
            while (true) {
                yield return 1.0f;
                UpdateRenratecInterstitial();
            }
        }

        /// <summary>
        /// Shows the Las Vegas promo only when it is enabled, not yet seen and available. Its
        /// action selects Las Vegas, and the task waits until the dialog is gone.
        /// </summary>
        IEnumerator<object> ShowLasVegasPromoTask()
        {
            if (
                The.Config.IsLasVegasEnabled() &&
                !The.Progress.SeenLasVegasPromo &&
                CityExtensions.IsLasVegasAvailable()
            ) {
                var dialog = new PromoLasVegas(() => SelectCity(cityInfoChain[City.LasVegas], false, true));
                yield return dialog.WaitForDisappear();
            }
        }

        /// <summary>
        /// By default the counter jumps to the current voucher count; passing false lets it
        /// animate.
        /// </summary>
        public void RefreshVoucherCounter(bool immediate = true)
        {
            voucherCounter.Set(The.Progress.Vouchers, immediate);
        }

        /// <summary>
        /// First hides every Pin and Path node. It then turns the BoundBox meshes into invisible
        /// hit-test volumes, which FindPinByScreenPoint relies on. Pins are then shown for
        /// available chain cities, for Las Vegas when enabled, and for the coming-soon city.
        /// </summary>
        void SetupPins()
        {
            foreach (var node in globeRoot.Descendants.OfType<ModelNode>().Where(n => n.Id.StartsWith("Pin") || n.Id.StartsWith("Path"))) {
                node.Visible = false;
            }

            foreach (var node in globeRoot.Descendants.OfType<ModelMesh>().Where(n => n.Id.StartsWith("BoundBox"))) {
				node.HitTestTarget = true;
				node.SkipRender = true;
            }

            foreach (var city in EnumerateAvailableCitiesFromChain()) {
                SetupPin(cityInfoChain[city]);
            }
			if (The.Config.IsLasVegasEnabled() && CityExtensions.IsLasVegasAvailable()) {
				SetupPin(cityInfoChain[City.LasVegas]);
			}
            SetupPin(comingSoonCityInfo);
        }

        void SetupPaths()
        {
            // Path meshes do not write depth, so they do not hide pins or each other behind them.
            foreach (var node in globeRoot.Descendants.OfType<ModelMesh>().Where(n => n.Id.StartsWith("Path"))) {
                node.ZWriteEnabled = false;
            }
        }

        /// <summary>
        /// Shows one city's pin and picks its look. UserData is set only for available cities. The
        /// check mark appears only for available, fully completed cities.
        /// </summary>
        void SetupPin(CityInfo cityInfo)
        {
            var cityIsAvailable = cityInfo.IsAvailable();
            var node = globeRoot.Find<ModelMesh>("Pin" + cityInfo.SafeId);
            node.Visible = true;
            if (cityIsAvailable) {
                node.UserData = cityInfo.City;
            }
            var eventCity = cityInfo.IsEventCity();
            var checkMark = node.Find<ModelMesh>("Check" + cityInfo.SafeId);
            checkMark.Visible = cityIsAvailable && (IsCityFullyCompleted(cityInfo));
            // The texture is chosen by the first matching case. Vladivostok and Seattle use their
            // own textures, and take the locked look when locked or when this is the coming-soon
            // entry. Las Vegas comes next, then promo unlocks, then normal unlocks, then the
            // locked texture. Event cities not caught earlier keep the texture they already have.
            if (cityInfo.SafeId == "Vladivostok") {
                node.Submeshes[0].Material.DiffuseTexture = (CityTools.IsUnlocked(City.Vladivostok) && cityInfo != comingSoonCityInfo) ? PinVladivostokTexture : PinVladivostokLockedTexture;
            } else if (cityInfo.Id == "Seattle") {
                node.Submeshes[0].Material.DiffuseTexture = (CityTools.IsUnlocked(City.Seattle) && cityInfo != comingSoonCityInfo) ? PinSeattleTexture : PinSeattleLockedTexture;
            } else if (IsCityInfoLasVegas(cityInfo)) {
                node.Submeshes[0].Material.DiffuseTexture = PinLasVegasTexture;
            } else if (!eventCity && IsUnlockedByPromo(cityInfo)) {
                node.Submeshes[0].Material.DiffuseTexture = checkMark.Visible ? PinPromoTexture : PinPromoPlayTexture;
            } else if (!eventCity && IsCityUnlocked(cityInfo)) {
                node.Submeshes[0].Material.DiffuseTexture = checkMark.Visible ? PinTexture : PinPlayTexture;
            } else if (!eventCity) {
                node.Submeshes[0].Material.DiffuseTexture = PinLockedTexture;
            }
            // A completed city gets an enlarged gold check mark.
            if (checkMark.Visible) {
                checkMark.Scale = 1.5f * Vector3.One;
                checkMark.Submeshes[0].Material.DiffuseTexture = PinGoldCheckMarkTexture;
            }
            // The selection highlight starts hidden, and every configured pin is recorded in pins.
            var overBoundBox = node.Find<ModelNode>("Select" + cityInfo.SafeId);
            overBoundBox.Visible = false;
            pins.Add(node);
        }

        /// <summary>
        /// Turns taps on the globe into city selection. The press position is recorded, and a click
        /// counts as a pick only if the pointer moved less than 15 pixels, so drags that rotate the
        /// globe never select a pin. Picking is skipped while pins are locked.
        /// </summary>
        IEnumerator<object> PinPickerTask()
        {
            var mouseStartPosition = Vector2.Zero;
            while (!closing) {
                // Yielding first means each check reads the input of a new frame.
                yield return null;
                if (globeInput.WasMousePressed()) {
                    mouseStartPosition = globeInput.MousePosition;
                }

                if (!pinsLocked && globeArea.WasClicked()) {
                    if ((globeInput.MousePosition - mouseStartPosition).Length < 15f) {
                        var selectedCityInfo = FindPinByScreenPoint(globeInput.MousePosition);
                        if (selectedCityInfo != null) {
							SelectCity(selectedCityInfo, false, true);
                            pinPickDone = true;
                        }
                    }
                }
            }
        }
    }
}

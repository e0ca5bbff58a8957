/*
 * Builds the globe map's sliding side panel and its city list, where each city slot is set up with
 * animations for its locked, unlocked, promo, temporary-unlock or finished state and its event
 * icons. Selecting a city goes through SelectCity, which keeps a single SelectCityTask running;
 * that task marks the slot, turns the camera through LookAtCity and reopens the city info popup.
 * Per-frame tasks (enumerators that yield null) keep the toggle button, unlock timers and download
 * progress in sync. Slots are found by the CitySlotData kept in each widget's UserData, so a slot
 * must be set up before FindCitySlot can return it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	public partial class GlobalMap : Dialog, Tournament.IMapInternalsForTournament
	{
		/// <summary>
		/// Wires the slide controller's phases. fullyOpened and uiHidden are locals captured by the
		/// lambdas, so they persist across every open and close cycle of the panel. Opening hides
		/// the main UI, and Hidden shows it again and resets both flags.
		/// </summary>
		private void SetupSidePanel()
		{
			var toggleButton = Root["SidePanelButton"] as Lime.Button;
			var panel = Root["SidePanelStuff"];
			bool fullyOpened = false;
			bool uiHidden = false;
			// The panel slides left by its own width.
			slideController = new SlideController(panel, panel.Width, Lime.Vector2.Left, panel) {
				ToggleButton = toggleButton,
			};
			// Hides the main UI only while the panel has not yet reached the fully opened state,
			// and records the hide so that Hidden can reverse it.
			slideController.Opening += () => {
				if (!fullyOpened) {
					Root["Ui"].RunAnimation("Hide");
					uiHidden = true;
				}
			};
			slideController.Opening += OnOpenSidePanel;
			slideController.Dragging = () => {
				if (activeSidePanelPage == SidePanelPage.CityList && !fullyOpened) {
					// List has propensity to keep last scroll position even on closing.
					cityListView.ScrollPosition = 0;
				}
			};
			// Only on the first full opening, and only if the current city's slot is not already
			// visible, the list scrolls to that slot. Later openings keep the position the user
			// left.
			slideController.Opened = () => {
				if (activeSidePanelPage == SidePanelPage.CityList) {
					// At first time do shortcut to not animate whole items sequence. Just scroll to item smoothly.
					var slot = FindCitySlot(GetCurrentCityInfo());
					if (!fullyOpened && !IsItemShownInListView(slot, cityListView)) {
						cityListView.ScrollToItem(FindCitySlot(GetCurrentCityInfo()));
					}
				}
				fullyOpened = true;
			};
			// Shows the UI only if it was hidden when opening started, so the hide done at the start of
			// opening is balanced.
			slideController.Hidden = () => {
				if (uiHidden) {
					Root["Ui"].RunAnimation("Show");
				}
				uiHidden = false;
				fullyOpened = false;
			};
			// The toggle button can be dragged, and its per-frame task keeps the check mark and
			// content visibility in step with the panel.
			toggleButton.Draggable = true;
			toggleButton.Tasks.Add(CityListButtonTask());
			SetupCityListPage();
			SetupBoatListPage();
		}

		/// <summary>
		/// Adds one slot per city in cityInfoChain order. The current city and the next city reuse
		/// their own prebuilt widgets, and every other city gets a deep clone of the template with
		/// the city's Id. For a chain A, B, C with A current, A takes CurrentCitySlot, B takes
		/// NextDestinationSlot and C takes a clone. The template and the two special slots are
		/// unlinked first, so they appear only where the loop adds them.
		/// </summary>
		private void SetupCityListPage()
		{
			cityListView = new CityListView(Root.Find<Lime.Frame>("ItemGroup"), Lime.ScrollDirection.Vertical) {
				ScrollWhenContentFits = false,
			};
			Root["BtnCityListPage"].Clicked = () => SelectSidePanelPage(SidePanelPage.CityList);
			var currentCityInfo = GetCurrentCityInfo();
			var nextCityInfo = cityInfoChain.Next(currentCityInfo);
			var template = Root["CitySlotTemplate"];
			var currentCitySlot = Root["CurrentCitySlot"];
			var nextCitySlot = Root["NextDestinationSlot"];
			(nextCitySlot["StateLabel"] as Lime.IText).OverflowMode = Lime.TextOverflowMode.Ellipsis;
			nextCitySlot["StateLabel"].Layer = 3;
			currentCitySlot.Unlink();
			(currentCitySlot["Timer"] as Lime.IText).OverflowMode = Lime.TextOverflowMode.Ellipsis;
			nextCitySlot.Unlink();
			(nextCitySlot["Timer"] as Lime.IText).OverflowMode = Lime.TextOverflowMode.Ellipsis;
			template.Unlink();
			(template["Timer"] as Lime.IText).OverflowMode = Lime.TextOverflowMode.Ellipsis;
			foreach (var cityInfo in cityInfoChain) {
				Lime.Widget slot;
				if (cityInfo == currentCityInfo) {
					slot = currentCitySlot;
				} else if (cityInfo == nextCityInfo) {
					slot = nextCitySlot;
				} else {
					slot = template.DeepCloneFast();
					slot.Id = cityInfo.Id;
				}
				SetupCitySlot(cityInfo, slot);
				cityListView.Add(slot);
			}
		}

		// Enumerator is used as a task fabric function.
		private IEnumerator<object> CityListButtonTask()
		{
			// content holds the panel's child widgets except the toggle button itself. The button
			// therefore stays shown when the rest of the content is hidden.
			List<Lime.Widget> content = Root["SidePanelStuff"]["Widget"].Nodes.Select(n => n.AsWidget)
				.Where(n => n != null && n.Id != "SidePanelButton").ToList();
			Lime.Widget panel = Root["SidePanelStuff"];
			bool isVisible = true;
			bool listIsOpened = false;
			while (true) {
				// Check-mark animations are edge-triggered through listIsOpened, so each one runs
				// once per change of the opened or closed state, not on every frame.
				if (slideController.IsOpened && !listIsOpened) {
					Root["SidePanelButton"]["Check"].RunAnimation("Checked");
					listIsOpened = true;
				} else if (slideController.IsClosed && listIsOpened) {
					Root["SidePanelButton"]["Check"].RunAnimation("Unchecked");
					listIsOpened = false;
				}
				// The panel counts as visible while its left edge is inside the world width. With
				// a width of 1024, an X of 1023 is visible and an X of 1024 is not.
				bool nowIsVisible = panel.GlobalPosition.X < The.World.Size.X;
				if (isVisible != nowIsVisible) {
					isVisible = nowIsVisible;
					// When visibility flips, the "Opened" animation is started unless it is
					// already the current one.
					if (panel.CurrentAnimation != "Opened") {
						panel.RunAnimation("Opened");
					}
					foreach (var item in content) {
						item.Visible = nowIsVisible;
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// A scroll that is running during rotation is stopped, and the list jumps to the selected
		/// slot without animation. ccsRefresh is raised only when the portrait flag really differs
		/// from the last value seen.
		/// </summary>
		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			if (cityListView != null && cityListView.IsScrolling()) {
				cityListView.StopScrolling();
				cityListView.ScrollToItem(selectedCitySlot, false);
			}
			if (slideController != null) {
				slideController.OrientationChanged();
			}
			if (ccsPrevIsPortrait != The.Application.IsPortraitOrientation) {
				ccsRefresh = true;
				ccsPrevIsPortrait = The.Application.IsPortraitOrientation;
			}
		}

		/// <summary>
		/// Warns and shows the error dialog only for failures that were not cancellations. The
		/// error message is printed inside the parentheses and the status code after the colon.
		/// </summary>
		private void BundleDownloadingCompleted(bool cancelled, Exception error, System.Net.HttpStatusCode status)
		{
			if ((error != null) && !cancelled) {
				Lime.Logger.Warn("Error downloading ({1}) city: {0}", status, error.Message);
				AlertDialog.ShowDownloadError(error);
			}
		}

		private void SetupCitySlotEvents(CityInfo cityInfo)
		{
			// FindCitySlot returns null when no slot holds this city.
			SetupCitySlotEvents(cityInfo, FindCitySlot(cityInfo));
		}

		/// <summary>
		/// Collects the active events in a fixed order: chest, daily event, marathon, hard hat.
		/// Only ActualCityInfo can have events, so other kinds end with "None". The event names
		/// double as marker names on Icon01. For example, chest, marathon and hard hat active gives
		/// three names, a warning that one is skipped, the "Two" animation, and the chest and
		/// marathon icons.
		/// </summary>
		private void SetupCitySlotEvents(CityInfo cityInfo, Lime.Widget widget)
		{
			const string chestIconName = "Chest";
			const string dailyEventIconName = "DailyEvent";
			const string marathonIconName = "Marathon";
			const string hardHatIconName = "HardHat";
			var events = new List<string>();
			bool dailyEventActive = false;
			bool marathonActive = false;
			bool hardHatActive = false;

			if (cityInfo is ActualCityInfo) {
				var chestData = The.Progress.ChestData;
				dailyEventActive = CityHasDailyEvent(cityInfo.City);
				// The chest counts only while it is not done and it belongs to this city.
				bool chestIsActive =
					chestData.Status != ChestStatus.Done &&
					chestData.City == (int)cityInfo.City;
				marathonActive = The.Progress.IsMarathonActive(cityInfo.City);
				hardHatActive = BuildingRush.IsActive(The.Progress, cityInfo.City);
				if (chestIsActive) {
					events.Add(chestIconName);
				}
				if (dailyEventActive) {
					events.Add(dailyEventIconName);
				}
				if (marathonActive) {
					events.Add(marathonIconName);
				}
				if (hardHatActive) {
					events.Add(hardHatIconName);
				}
			}
			var eventsNode = widget["Events"];
			var iconNode = eventsNode["Icon01"];
			// Walks backwards so that RemoveAt does not shift entries that have not been checked
			// yet. Names with no matching marker are dropped with a warning.
			for (int i = events.Count - 1; i >= 0; i--) {
				if (iconNode.Markers.TryFind(events[i]) == null) {
					Lime.Logger.Warn("Failed to set up {0} icon in {1} widget!", events[i], widget.Id);
					events.RemoveAt(i);
				}
			}
			if (events.Count > 2) {
				Lime.Logger.Write(Lime.LogLevel.Warning, $"Skipping {events.Count - 2} icons on city {cityInfo.City.ToString()} slot!");
			}
			// The gold-fever mark is touched only when a daily event is active; otherwise it keeps
			// its earlier visibility.
			if (dailyEventActive) {
				widget["IsGoldFever"].Visible = The.Progress.GetCityData(cityInfo.City).DailyEvent.IsGoldFever;
			}
			eventsNode.RunAnimation(events.Count == 0 ? "None" : events.Count == 1 ? "One" : "Two");
			for (int i = 0; i < Lime.Mathf.Min(events.Count, 2); i++) {
				eventsNode["Icon0" + (i + 1).ToString()].RunAnimation(events[i]);
			}
		}

		// Set up expandable list item in a side panel.
		// Using nodes animations does preparation for background bundle download.
		private void SetupCitySlot(CityInfo cityInfo)
		{
			SetupCitySlot(cityInfo, FindCitySlot(cityInfo));
		}

		/// <summary>
		/// Resets the slot, then picks one state: coming soon (which returns early, without event
		/// icons), finished challenge, unlocked (or Las Vegas), or locked. Timer tasks tagged with
		/// this city are stopped first, so running setup again does not stack timers.
		/// </summary>
		private void SetupCitySlot(CityInfo cityInfo, Lime.Widget widget)
		{
			widget.Visible = true;

			// UserData is written first because FindCitySlot and GetCitySlotData rely on it.
			widget.UserData = new CitySlotData(cityInfo, CitySlotKind.LockedOrUnlocked);
			widget["Check"]["Stuff"].Visible = false;
			widget["PlayGroup"]["Stuff"].Visible = false;
			var nameLabel = (Lime.IText)widget["CityName"];
			nameLabel.Text = cityInfo.GetLocalizedName();
			nameLabel.OverflowMode = Lime.TextOverflowMode.Ellipsis;
			(nameLabel as Lime.Widget).Layer = 3;
			var btn = widget.Find<Lime.Button>("Button");
			// These default handlers only select the city. The unlocked branch below replaces the
			// play button's handler.
			btn.Clicked = () => SelectCity(cityInfo, false, false, true);
			btn.Draggable = true;
			var playButton = widget["BtnPlay"] as Lime.Button;
			playButton.Clicked = () => SelectCity(cityInfo, false, false, true);
			playButton.Draggable = true;
			if (cityInfo == comingSoonCityInfo) {
				widget.RunAnimation("ComingSoon");
				return;
			} else {
				Root.Tasks.StopByTag(cityInfo.City);
				if (cityInfo.City != City.LasVegas) {
					// No passport progress bar is set for Las Vegas.
					Toolbox.SetProgressBar(widget["StateProgress"], "Start", "End", Passport.Reward100Percent.GetProgressFraction(cityInfo.City));
				}
				if ((cityInfo.City.IsEverest() || cityInfo.City.IsReef()) && CityTools.IsChallengeFinished(cityInfo.City)) {
					widget.RunAnimation("FinishedChallenge");
					widget["Check"]["Stuff"].Visible = true;
					widget["Check"]["Stuff"].RunAnimation("Done");
				} else if (cityInfo.IsMutable() && ScreensAndDialogs.Map.MutableCity.IsCompleted()) {
					widget.RunAnimation("FinishedChallenge");
					widget["Check"]["Stuff"].Visible = true;
					widget["Check"]["Stuff"].RunAnimation("Done");
				} else if (IsCityUnlocked(cityInfo) || IsCityInfoLasVegas(cityInfo)) {
					widget.RunAnimation("Def");
					var bundle = cityInfo.GetBundle();
					var unlockedUntil = The.Progress.GetCityData(cityInfo.City).UnlockedUntil;
					var completionStatus = CityTools.GetCompletionStatus(cityInfo.City).FullCompletion;
					// A city is temporarily unlocked when it is not Las Vegas, not every city is
					// unlocked, it is not unlocked by normal progress, and its unlock is not
					// permanent.
					var temporallyUnlocked = !IsCityInfoLasVegas(cityInfo) && !AllCitiesAreUnlocked && !cityInfo.City.IsUnlockedInFlow(The.Progress) && !Toolbox.Permanently(unlockedUntil);
					var isPromoUnlocked = IsUnlockedByPromo(cityInfo);
					// A promo unlock takes precedence over a temporary unlock. Both start an
					// UnlockTimerTask tagged with the city, so StopByTag can find it later.
					if (isPromoUnlocked) {
						widget.RunAnimation("PromoUnlock");
						Root.Tasks.Add(UnlockTimerTask(cityInfo, widget, true), cityInfo.City);
						if (!shownFreeCityUnlockPlacement) {
							shownFreeCityUnlockPlacement = true;
						}
					} else if (temporallyUnlocked) {
						widget.RunAnimation("TemporraryUnlocked");
						Root.Tasks.Add(UnlockTimerTask(cityInfo, widget, false), cityInfo.City);
					} else {
						widget.RunAnimation("Def");
					}
					widget["Check"]["Stuff"].Visible = true;
					if (IsCityInfoLasVegas(cityInfo)) {
						widget["PlayGroup/Stuff"].RunAnimation("Vegas");
					}
					widget["PlayGroup"]["IcoGroup"].RunAnimation(IsCityInfoLasVegas(cityInfo) ? "LasVegas" : isPromoUnlocked ? "Promo" : "Def");
					// A completed city shows the gold check unless it is selected or
					// promo-unlocked; in those cases the play group is shown instead.
					if (completionStatus.IsCompleted && selectedCitySlot != widget && !isPromoUnlocked) {
						widget["Check"]["Stuff"].RunAnimation("Gold");
					} else {
						widget["PlayGroup"]["Stuff"].Visible = true;
					}
					// The first press selects and centers the city. A press on the city that is
					// already selected and centered plays it or starts its download, unless manual
					// rotation is locked. Presses are ignored while the dialog closes. The bundle
					// is the one captured when this slot was set up.
					playButton.Clicked = () =>
					{
						if (closing) {
							return;
						}
						if (selectedCitySlot != widget || !selectedCityCentered) {
							SelectCity(cityInfo, false, false, true);
						} else if (!manualRotationLocked) {
							// A null bundle means there is nothing to download, so the city is
							// played.
							if (bundle == null || bundle.Installed) {
								PlayCity(cityInfo);
							} else {
								DownloadButtonClick(cityInfo, bundle, temporallyUnlocked);
							}
							if (!cityInfoPopupShown) {
								Root.Tasks.Add(ShowCityInfoPopup(cityInfo));
							}
						}
					};
				} else {
					widget.RunAnimation("Locked");
				}
			}
			SetupCitySlotEvents(cityInfo, widget);
		}

		/// <summary>
		/// Runs every frame. It first asks the progress data for any promo time to add; a positive
		/// amount is recorded and the data saved. When the remaining time runs out, the matching
		/// map banner is hidden. Event cities are then removed from the list and the chain and the
		/// selection moves to the current city, while other cities are set up again. The loop then
		/// ends.
		/// </summary>
		private IEnumerator<object> UnlockTimerTask(CityInfo cityInfo, Lime.Widget slot, bool unlockedByPromo)
		{
			while (true) {
				DateTime time = TimeServer.GetTime();
				var timeToAdd = cityInfo.City.Data(The.Progress).AddPromoUnlockTime(time, cityInfo.City.PromoUnlock());
				if (timeToAdd > TimeSpan.Zero) {
					new PromoTimeAdded(cityInfo.City, timeToAdd);
					The.ApplicationData.Save();
					if (!shownFreeCityUnlockPlacement) {
						shownFreeCityUnlockPlacement = true;
					}
				}
				bool inSelect = selectedCitySlot == slot;
				// The popup counts only when it shows this slot's city.
				bool inPopup = cityInfoPopupShown && inSelect;
				var timeRemaining = CityTools.GetUnlockRemainingTime(cityInfo.City);
				// Any positive remainder, even 0.4 seconds, still counts as running; zero or below
				// ends the unlock.
				if (timeRemaining.TotalSeconds <= 0) {
					if (cityInfo == indicatedPromoEventCity) {
						Root["CityEvent"].RunAnimation("Hide");
						Root["CityEvent/BtnCityEvent"].Clicked = null;
						indicatedPromoEventCity = null;
					} else if (IsCityInfoEverest(cityInfo)) {
						Root["Everest"].RunAnimation("Hide");
						Root["Everest/BtnCityEvent"].Clicked = null;
					} else if (IsCityInfoReef(cityInfo)) {
						Root["BigBarrierReef"].RunAnimation("Hide");
						Root["BigBarrierReef/BtnCityEvent"].Clicked = null;
					}
					if (cityInfo.IsEventCity()) {
						cityListView.Remove(slot);
						cityInfoChain.Remove(cityInfo);
						SetupPins();
						if (inPopup) {
							Root.Tasks.Add(CloseCityInfoPopupAndSelectCity(GetCurrentCityInfo(), 0.5f));
						} else if (inSelect) {
							SelectCity(GetCurrentCityInfo(), false, true, true);
							var tf = Toolbox.GetFormattedTime((long)timeRemaining.TotalSeconds, true);
							slot["Timer"].Text = tf;
							Root["CityPlayGroup"]["Timer"].Text = tf;
						}
					} else {
						SetupCitySlot(cityInfo, slot);
						SetupPins();
						if (inPopup) {
							Root.Tasks.Add(ShowCityInfoPopup(cityInfo));
						}
					}
					break;
				}
				// The cast drops fractions, so 59.9 seconds shows as 59.
				var timeFormatted = Toolbox.GetFormattedTime((long)timeRemaining.TotalSeconds, true);
				slot["Timer"].Text = timeFormatted;
				if (inPopup) {
					Root["CityPlayGroup"]["Timer"].Text = timeFormatted;
					(Root["CityPlayGroup"]["Timer"] as Lime.SimpleText).OverflowMode = Lime.TextOverflowMode.Ellipsis;
				}
				if (cityInfo == indicatedPromoEventCity) {
					Root["CityEvent/Timer"].Text = timeFormatted;
				}
				if (IsCityInfoEverest(cityInfo)) {
					Root["Everest"]["Timer"].Text = timeFormatted;
				}
				if (IsCityInfoReef(cityInfo)) {
					Root["BigBarrierReef"]["Timer"].Text = timeFormatted;
				}
				yield return null;
			}
		}

		/// <summary>
		/// The locking frame wraps the whole sequence of closing the popup, yielding the wait value
		/// and selecting the city.
		/// </summary>
		private IEnumerator<object> CloseCityInfoPopupAndSelectCity(CityInfo cityInfo, float waitAfterClosing)
		{
			using (new LockingFrame(Root, RootLayer)) {
				yield return CloseCityInfoPopupTask(false);
				yield return waitAfterClosing;
				SelectCity(cityInfo, false, true, true);
			}
		}

		// Watch for downloading.
		private IEnumerator<object> WatchCityDownloadingTask(CityInfo cityInfo, DLCBundle bundle)
		{
			Lime.Widget slot = FindCitySlot(cityInfo);
			// Starts at -1 so the first reading, even 0, gets drawn.
			int progress = -1;
			Lime.Widget playGroup = Root["CityPlayGroup"];
			Lime.Button btn = (Lime.Button)playGroup["BtnPlay"];
			while (true) {
				if (bundle.Installed && !bundle.BackgroundDownload) {
					if (IsTopDialog()) {
						PlayCity(cityInfo);
					} else {
						SetupCitySlot(cityInfo, slot);
						if (selectedCitySlot == slot) {
							yield return ShowCityInfoPopup(cityInfo);
						}
					}
					break;
				} else {
					if (selectedCitySlot == slot) {
						// The play button is disabled only while a cancel is in progress and not
						// yet finished.
						btn.Enabled = !bundle.DownloadCancelling || bundle.DownloadCancelled;
					}
					if (bundle.DownloadFail || bundle.DownloadCancelled) {
						if (selectedCitySlot == slot) {
							btn[PlayIcoName].RunAnimation("Play");
							var unlockedUntil = The.Progress.GetCityData(cityInfo.City).UnlockedUntil;
							bool temporallyUnlocked = !AllCitiesAreUnlocked && !cityInfo.City.IsUnlockedInFlow(The.Progress) && !Toolbox.Permanently(unlockedUntil);
							playGroup["CityPlay"].RunAnimation(temporallyUnlocked ? "TmpUnlocked" : "Unlocked");
						}
						// Resetting to -1 lets the next progress value redraw after a failure or
						// cancel, even if it is lower.
						progress = -1;
					}
					if (progress < bundle.Progress) {
						progress = bundle.Progress;
						SetDownloadProgressInCitySlot(slot, progress);
						if (selectedCitySlot == slot) {
							SetDownloadProgressInCityInfoPopup(bundle.ProgressKnown ? progress : 100);
						}
					}
					yield return null;
				}
			}
		}

		private void SetDownloadProgressInCitySlot(Lime.Widget slot, int progress)
		{
			// Turns a percentage into a fraction; for example, 45 becomes 0.45.
			Toolbox.SetProgressBar(slot["ProgressBar"], "Start", "End", progress / 100f);
		}

		private void SetDownloadProgressInCityInfoPopup(int progress)
		{
			SetDownloadProgressInCityInfoPopup(Root["CityPlayGroup"]["BtnPlay"], progress);
		}

		/// <summary>
		/// Fills the round bar and both play and pause icons, using the names chosen for the
		/// selected city.
		/// </summary>
		private void SetDownloadProgressInCityInfoPopup(Lime.Widget playButton, int progress)
		{
			Toolbox.SetProgressBar(playButton[BigRoundName], "Start", "End", progress / 100f);
			Toolbox.SetProgressBar(playButton[PlayIcoName]["Play"], "Start", "End", progress / 100f);
			Toolbox.SetProgressBar(playButton[PlayIcoName]["Pause"], "Start", "End", progress / 100f);
		}

		// Selected specific PlayButtonIcons
		private bool IsSelectedCityUnlockedByPromo
		{
			get
			{
				var city = GetSelectedCity();
				return city != null && IsUnlockedByPromo(city);
			}
		}

		private bool IsSelectedCityLasVegas
		{
			get
			{
				var city = GetSelectedCity();
				// DummyCityInfo entries never count as Las Vegas.
				return city != null && !(city is DummyCityInfo) && city.City == City.LasVegas;
			}
		}

		private void SetupCitySlotBase(CityInfo cityInfo, CitySlotKind kind, Lime.Widget widget)
		{
			SetupCitySlotBase(cityInfo, kind, widget, () => SelectCity(cityInfo, false, false, true));
		}

		/*since the design begins follow these settings LasVegasBigRound will appear for LasVegas, 
         * PromoBigRound for promo city and for all other BigRound. 
         * We should do as designed turns out we have total of six different settings:
         * Def state:
         * 1) BigRound
         * 2) PromoBigRound
         * 3) LasVegasBigRound
         * Play state:
         * 4) Ico
         * 5) PromoIco
         * 6) LasVegasIco*/
		private string PlayIcoName => IsSelectedCityLasVegas ? "LasVegasIco" : IsSelectedCityUnlockedByPromo ? "PromoIco" : "Ico";

		/// <summary>
		/// Las Vegas wins over promo when both apply.
		/// </summary>
		private string BigRoundName => IsSelectedCityLasVegas ? "LasVegasBigRound" : IsSelectedCityUnlockedByPromo ? "PromoBigRound" : "BigRound";

		private void SetupCitySlotBase(CityInfo cityInfo, CitySlotKind kind, Lime.Widget widget, Action onClick)
		{
			Lime.IText text = (Lime.IText)widget["CityName"];
			text.Text = cityInfo.GetLocalizedName();
			text.OverflowMode = Lime.TextOverflowMode.Ellipsis;
			widget.UserData = new CitySlotData(cityInfo, kind);
			widget.Visible = true;
			widget["Button"].Clicked = onClick;
			(widget["Button"] as Lime.Button).Draggable = true;
		}

		// Single point to call select city. Use this instead of calling select dialog task directly.
		public void SelectCity(CityInfo cityInfo, bool immediate = false, bool scrollToCitySlot = false, bool autoZoom = true)
		{
			// A request for the city that a running task is already selecting is ignored. Any
			// other request stops that task, and a finished task is simply replaced.
			if (activeSelectCityTask != null && !activeSelectCityTask.Completed) {
				if (GetSelectedCity() == cityInfo) {
					return;
				} else {
					Root.Tasks.Stop(task => task == activeSelectCityTask);
				}
			}
			activeSelectCityTask = Root.Tasks.Add(SelectCityTask(cityInfo, immediate, scrollToCitySlot, autoZoom));
		}

		// Select promo city that has not been yet shown in side panel
		// Returns false if a promo city is not found which means that none is discovered or
		// promo is expired
		public bool TrySelectAnyPromoCity(bool immediate = false)
		{
			// A promo counts as seen by its start time, so each promo period is offered once. The
			// first matching city in chain order is picked, finished Everest and a completed
			// mutable city are skipped, and the city is marked seen after SelectCity is called.
			Func<City, bool> wasRotateShown = (city) => city.Data(The.Progress).SeenPromoPopups.Contains(city.PromoUnlock().Begin);
			var cities = EnumerateAvailableCitiesFromChain().Where(c =>
				CityTools.IsUnlockedByPromo(c) &&
				!wasRotateShown(c) &&
				!(c.IsEverest() && CityTools.IsChallengeFinished(c)) &&
				!(c.IsMutableCity() && ScreensAndDialogs.Map.MutableCity.IsCompleted())).ToList();
			if (cities.Any()) {
				City city = cities.First();
				SelectCity(GetCityInfo(city), immediate, false, true);
				city.Data(The.Progress).SeenPromoPopups.Add(city.PromoUnlock().Begin);
			}
			return cities.Any();
		}

		// Show or hide the lines bounding this city info with its previous and next items in chain
		private void SetPathsVisible(CityInfo cityInfo, bool visible)
		{
			// Each path model is named after the city it starts from and leads to the next city.
			// So the city's own path is toggled when a next city exists, and the previous city's
			// path is toggled too.
			var prevCityInfo = cityInfoChain.Prev(cityInfo);
			if (cityInfoChain.Next(cityInfo) != null) {
				SetPathVisible(cityInfo, visible);
			}
			if (prevCityInfo != null) {
				SetPathVisible(prevCityInfo, visible);
			}
		}

		private void SetPathVisible(CityInfo cityInfo, bool visible)
		{
			// A missing path model is skipped.
			Lime.ModelNode path = globeRoot.TryFind<Lime.ModelNode>("Path" + cityInfo.Id);
			if (path != null) {
				path.Visible = visible;
			}
		}

		/// <summary>
		/// Holds cityInfoPopupLocked for the whole task and clears it in finally, including on
		/// yield break. A city with no slot logs a warning and stops. The popup is shown only after
		/// the pin-pick tutorial has been shown or pinPickDone is set, and only when the city
		/// changed or the popup is closed; it waits while manual rotation is locked.
		/// </summary>
		private IEnumerator<object> SelectCityTask(CityInfo cityInfo, bool immediate, bool scrollToCitySlot, bool autoZoom = true)
		{
			cityInfoPopupLocked = true;
			try {
				Lime.Widget slot = FindCitySlot(cityInfo);
				if (slot == null) {
					Lime.Logger.Write(Lime.LogLevel.Warning, "Trying to open not available city: " + (cityInfo == null ? "Unknown city" : cityInfo.City.ToString()));
					yield break;
				}
				bool changed = (selectedCitySlot != slot);
				if (changed) {
					if (selectedCitySlot != null) {
						selectedCitySlot["SelectionGroup"].RunAnimation("Def");
						globeRoot.Find<Lime.ModelNode>("Select{0}", GetCitySlotData(selectedCitySlot).CityInfo.SafeId).Visible = false;
						// Undoes the swap made when the slot was selected: a "None" check returns
						// to "Gold" and the play group is hidden again.
						if (selectedCitySlot["Check"]["Stuff"].CurrentAnimation == "None") {
							selectedCitySlot["Check"]["Stuff"].RunAnimation("Gold");
							selectedCitySlot["PlayGroup"]["Stuff"].Visible = false;
						}
						SetPathsVisible(GetCitySlotData(selectedCitySlot).CityInfo, false);
					}
					globeRoot.Find<Lime.ModelNode>("Select{0}", cityInfo.SafeId).Visible = true;
					selectedCitySlot = slot;
					// Selection turns a gold check into "None" and shows the play group, so the
					// play button is reachable.
					if (selectedCitySlot["Check"]["Stuff"].CurrentAnimation == "Gold") {
						selectedCitySlot["Check"]["Stuff"].RunAnimation("None");
						selectedCitySlot["PlayGroup"]["Stuff"].Visible = true;
					}
					selectedCitySlot["SelectionGroup"].RunAnimation("Selected");
					if (scrollToCitySlot) {
						cityListView.ScrollToItem(selectedCitySlot);
					}
				}
				LookAtCity(cityInfo, immediate, autoZoom: autoZoom);
				selectedCityCentered = true;
				if (Tutorial.TutorialTypeExtensions.IsShown(Tutorial.TutorialType.GlobalMapPinPick) || pinPickDone) {
					if (changed || !cityInfoPopupShown) {
						yield return CloseCityInfoPopupTask(false);
						while (manualRotationLocked) {
							yield return null;
						}
						yield return ShowCityInfoPopup(cityInfo);
						SetPathsVisible(cityInfo, true);
					}
				}
			} finally {
				cityInfoPopupLocked = false;
			}
		}

		private CitySlotData GetCitySlotData(CityInfo cityInfo)
		{
			return GetCitySlotData(FindCitySlot(cityInfo));
		}

		private CitySlotData GetCitySlotData(Lime.Widget slot)
		{
			return (CitySlotData)slot.UserData;
		}

		private CityInfo GetSelectedCity()
		{
			return selectedCitySlot != null ? GetCitySlotData(selectedCitySlot).CityInfo : null;
		}

		private Lime.Widget FindCitySlot(CityInfo cityInfo)
		{
			// Linear scan that returns the first match, or null when no slot holds this city.
			return cityListView.Where(slot => GetCitySlotData(slot).CityInfo == cityInfo).FirstOrDefault();
		}

		private IEnumerator<object> CheatMenuTask()
		{
			while (true) {
				// LShift with Tilde reloads the config, and M resets the camera's yaw and pitch to
				// zero.
				if (Input.IsKeyPressed(Lime.Key.LShift) && Input.WasKeyPressed(Lime.Key.Tilde)) {
					The.Config.Reload();
				}
				if (Input.WasKeyPressed(Lime.Key.M)) {
					camera.Yaw = 0;
					camera.Pitch = 0;
				}
				if (WasCheatsHotSpotClicked()) {
					ShowCheatsMenu();
				}
				yield return null;
			}
		}

		// Kind of public interfaces...
		public void LookAtCity(CityInfo city, bool immediate = true, float speed = 0, bool autoZoom = false, bool backward = false)
		{
			// A non-immediate call for the same target returns while any look task exists, even a
			// finished one, so repeated clicks cannot restart the spin. In all other cases an
			// unfinished task is stopped.
			if (currentLookTask != null) {
				if (!immediate && lookTarget == city) {
					// Wait to complete task that is going right to this city target.
					// Otherwise hot clicking will produce quickly-looped long spin as tasks will be changed too quick.
					return;
				} else {
					if (!currentLookTask.Completed) {
						Root.Tasks.Stop(task => task == currentLookTask);
					}
				}
			}
			// Item1 is the yaw and Item2 the pitch.
			var targetRotation = city.GetPinPosition();
			if (immediate) {
				camera.Yaw = targetRotation.Item1;
				camera.Pitch = targetRotation.Item2;
				SetScale(The.Progress.GlobeScale, false);
			} else {
				lookTarget = city;
				currentLookTask = Root.Tasks.Add(CameraRotationTask(camera.Yaw, camera.Pitch, targetRotation.Item1, targetRotation.Item2, speed, autoZoom, backward));
			}
		}

		/// <summary>
		/// Eases with sin(progress·π/2). Zooming from 1 to 2, progress 0.5 gives about 0.707, so
		/// the scale is near 1.707. The last step lands exactly on the target, because sin(π/2) is
		/// 1.
		/// </summary>
		private IEnumerator<object> ZoomTask(float from, float to, float speed = 1f)
		{
			float cur = from;
			float progress = 0;
			while (true) {
				cur = Lime.Mathf.Lerp(Lime.Mathf.Sin(progress * Lime.Mathf.HalfPi), from, to);
				SetScale(cur, false);
				if (cur == to || progress == 1) {
					break;
				}
				// Clamping makes progress reach exactly 1, so the loop stops on the next pass.
				progress = Lime.Mathf.Clamp(progress + Lime.Task.Current.Delta * speed, 0, 1);
				yield return null;
			}
		}

		// Call version with full parameter set to not make huge argument inputs.
		private IEnumerator<object> CameraRotationTask(float initYaw, float initPitch, float targetYaw, float targetPitch)
		{
			// Forwards with speed 0 and autoZoom true, leaving the other parameters at their
			// defaults.
			yield return CameraRotationTask(initYaw, initPitch, targetYaw, targetPitch, 0, true);
		}
	}
}

/*
 * Builds and refreshes the global map's side panel. It covers city slots in a list view, with
 * progress bars, lock and unlock states, event badges and unlock timers. It also covers a boat
 * list of resource shipments with live arrival timers, and buttons that switch between the image
 * and plain city lists. SetupCitySlot drives each slot: it stores CitySlotData in the widget's
 * UserData, which FindCitySlot later matches on, stops the slot's old timer task, then fills
 * progress, play state and event icons in that order. Timers and refreshes run as tasks on
 * Root.Tasks or the slot's own Tasks. Unlock timers are tagged with the city Id so one city has at
 * most one. The same class implements the map-facing interface members used by dialogs, badges and
 * flow, and keeps the social account group's animation in step with connection state.
 */
namespace Match
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Lime;
	using Match.BuildYourIsland;
	using Match.BuildYourIsland.TicketMania;
	using Match.Components;
	using Match.ScreensAndDialogs;
	using Match.ScreensAndDialogs.SceneElements;

	/// <summary>
	/// Controller for global map.
	/// </summary>
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		#region Globe

        public event Action OnAfterMapShow;
        public event Action TransitionFinished;

        #endregion

        #region SidePanel

        /// <summary>
        /// The image list gets its badge icons from SetupEventsIcons; the plain list is handled by
        /// SetupCitySlotEventsWithoutImages.
        /// </summary>
        private void SetupCitySlotEventsForCityList(CityInfo cityInfo, Widget widget)
        {
            if (!IsSidePanelWithImages) {
                SetupCitySlotEventsWithoutImages(cityInfo, widget);
            } else {
                SetupEventsIcons(cityInfo, widget);
            }
        }

		/// <summary>
		/// Shows up to three event icons on the slot. If any icon is shown, it adds a task that
		/// waits and calls this method again, so the badges keep refreshing while at least one icon
		/// remains.
		/// </summary>
		private void SetupEventsIcons(CityInfo cityInfo, Widget widget)
		{
			var eventsBadges = widget["EventsBadges"];
			// The backpack badge is set up apart from the icon list; its active state also decides
			// the city-name animation at the end.
			var backpack = Backpack.GetSuitableBackpack(cityInfo.City);
			var isBackpackActive = backpack.IsActiveInCity(cityInfo.City, The.Progress);
			if (isBackpackActive) {
				backpack.SetupGlobalMapIcon(eventsBadges);
			}

			var iconsCount = 0;
			var iconPrefab = eventsBadges["Icon01"];

			var iconNames = GetActualEventsIconsNames(cityInfo);
			// Walks backwards so RemoveAt does not shift entries not yet checked. Names with no
			// matching marker in the Icon01 prefab are dropped.
			for (var i = iconNames.Count - 1; i >= 0; i--) {
				if (iconPrefab.DefaultAnimation.Markers.TryFind(iconNames[i]) == null) {
					Logger.Warn($"Failed to set up {iconNames[i]} icon in {widget.Id} widget!");
					iconNames.RemoveAt(i);
				}
			}
			// With five valid names this logs "Skipping 2 icons", and only the first three are
			// placed.
			if (iconNames.Count > 3) {
				Logger.Write($"[Warning]: Skipping {iconNames.Count - 3} icons on city {cityInfo.City} slot!");
			}

			iconsCount = Math.Min(iconNames.Count, 3);

			if (iconsCount > 0) {
				// The badge animations are named by count, "1" to "3".
				eventsBadges.RunAnimation(iconsCount.ToString());
				widget.Tasks.Add(UpdateEventMarkersTask(cityInfo, widget));
			} else {
				eventsBadges.RunAnimation("Def");
			}
			for (int i = 0; i < iconsCount; ++i) {
				// Slots are named Event01 to Event03, so i = 0 gives "Event01"; the cap of three
				// keeps the index to one digit.
				var widgetToAnimate = eventsBadges["Event0" + (i + 1)]["Icon01"];

				// Skipping an unchanged animation stops the one-second refresh from restarting it
				// each time.
				if (widgetToAnimate.CurrentAnimation != iconNames[i]) {
					widgetToAnimate.RunAnimation(iconNames[i]);
				}
				if (iconNames[i] == "DailyEvent"
				    && The.Progress.GetCityData(cityInfo.City).DailyEvent.IsGoldFever) {
					widgetToAnimate["IsGoldFever"].Visible = true;
				}
			}

			var cityNameGroup = widget.TryFind<Widget>("CityNameGroup");

			if (cityNameGroup != null) {
				// This uses the filtered count, which may exceed three. "NoEvents" shows when
				// there are no icons, or when the only icon belongs to an event city whose
				// backpack is active.
				bool cityHasEvents = iconNames.Count > 0;
				bool cityIsEventCity = (iconNames.Count == 1 && cityInfo.IsEventCity()) && isBackpackActive;
				var showEventsName = cityHasEvents && !cityIsEventCity ? "HasEvents" : "NoEvents";
                cityNameGroup.RunAnimation(showEventsName);
			}
		}

		/// <summary>
		/// Yields 1.0f before redoing the icon setup for the same slot.
		/// </summary>
		private IEnumerator<object> UpdateEventMarkersTask(CityInfo cityInfo, Widget widget)
		{
			yield return 1.0f;
			SetupEventsIcons(cityInfo, widget);
		}

		/// <summary>
		/// Only ActualCityInfo slots get icons. Providers are checked in a fixed order: marathon,
		/// building rush, backpack, time trial, then daily event. Nulls and providers whose
		/// ShouldShowGlobalMapIcon is false are dropped, so this order is the order the icons
		/// appear in.
		/// </summary>
		private List<string> GetActualEventsIconsNames(CityInfo cityInfo)
		{
			var cityInfoActual = cityInfo as ActualCityInfo;
			if (cityInfoActual == null) {
				return new List<string>();
			}
			var events = new List<IGlobalMapIconProvider> { The.EventManager.Marathon, The.EventManager.BuildingRush,
				Backpack.GetSuitableBackpack(cityInfo.City), The.EventManager.TimeTrialEvent,
				The.Progress.GetCityData(cityInfo.City).DailyEvent}.Where(@event => (@event != null && @event.ShouldShowGlobalMapIcon(cityInfoActual)));
			return events.Select(@event => @event.GetGlobalMapIconName()).ToList();
		}

		private void SetupProgressBarForCitySlot(CityInfo cityInfo, Widget widget)
		{
			// The island-building city has no completion bar.
			if (cityInfo.City == City.BuildYourIsland) {
				return;
			}

			Widget progressBar = widget["StateProgress"];
			// Bar fill is the city's Reward100Percent progress fraction.
			Toolbox.SetProgressBar(progressBar, "Start", "End", Passport.Reward100Percent.GetProgressFraction(cityInfo.City));
		}

		/// <summary>
		/// Chooses the slot state by priority: a finished streak challenge, then a completed
		/// reskinnable config, then unlocked (promo, temporary or default), else locked. The two
		/// finished cases return early with the "Done" check, keeping the button click that
		/// SetupCitySlot set.
		/// </summary>
		private void SetupPlaygroupForCitySlot(CityInfo cityInfo, Widget widget, Button playButton)
		{
			if (cityInfo.City.IsStreakEventCity() && CityTools.IsChallengeFinished(cityInfo.City)) {
				widget["SlotGroup"].RunAnimation("FinishedChallenge");	
				widget["Check"]["Stuff"].Visible = true;
				widget["Check"]["Stuff"].RunAnimation("Done");
				return;
			}
			if (cityInfo.IsReskinnable()) {
				if (Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(cityInfo.City)?.IsCompleted() ?? false) {
					widget["SlotGroup"].RunAnimation("FinishedChallenge");
					widget["Check"]["Stuff"].Visible = true;
					widget["Check"]["Stuff"].RunAnimation("Done");
					return;
				}
			}
			if (IsCityUnlocked(cityInfo)) {
				widget["SlotGroup"].RunAnimation("Def");
				var bundle = cityInfo.GetBundle();
				DateTime unlimitedTime = The.Progress.GetCityData(cityInfo.City).UnlockedUntil;
				// Temporarily unlocked means not all cities are unlocked, not unlocked by normal
				// flow, and UnlockedUntil is not permanent.
				bool temporallyUnlocked = !AllCitiesAreUnlocked && !cityInfo.City.IsUnlockedInFlow(The.Progress) && !unlimitedTime.Permanently();

				var unlockedByPromo = IsUnlockedByPromo(cityInfo);

				if (unlockedByPromo && !(cityInfo is BuildYourIslandCityInfo)) {
					widget["SlotGroup"].RunAnimation("PromoUnlock");
					// Timers are tagged with the city Id; this check keeps one timer per city, and
					// SetupCitySlot stops it before a rebuild.
					if (!Root.Tasks.Any(t => t.Tag as string == cityInfo.Id)) {
						Root.Tasks.Add(UnlockTimerTask(cityInfo, widget), cityInfo.Id);
					}
					if (!shownFreeCityUnlockPlacement) {
						shownFreeCityUnlockPlacement = true;
					}
				} else if (temporallyUnlocked && !(cityInfo is BuildYourIslandCityInfo)) {
					widget["SlotGroup"].RunAnimation("TemporraryUnlocked");
					if (!Root.Tasks.Any(t => t.Tag as string == cityInfo.Id)) {
						Root.Tasks.Add(UnlockTimerTask(cityInfo, widget), cityInfo.Id);
					}
				} else {
					widget["SlotGroup"].RunAnimation("Def");
				}

				widget["Check"]["Stuff"].Visible = true;
				widget["PlayGroup"]["IcoGroup"].RunAnimation(unlockedByPromo ? "Promo" : "Def");
				// The gold check replaces the play icon only for completed, non-island cities that
				// are not the selected slot. Promo-unlocked cities get it only if they are legacy
				// event cities.
				if (cityInfo.City != City.BuildYourIsland
				    && CityTools.GetCompletionStatus(cityInfo.City).FullCompletion.IsCompleted
				    && selectedCitySlot != widget
				    && (!unlockedByPromo || cityInfo.City.IsLegacyEventCity())) {
					widget["Check"]["Stuff"].RunAnimation("Gold");
				} else {
					widget["PlayGroup"]["Stuff"].Visible = true;
				}
				// Replaces the click set in SetupCitySlot, so an unlocked city's button goes
				// through the select-then-popup flow.
				playButton.Clicked = () => SetupCityInfoPopupForCitySlot(cityInfo, unlockedByPromo, widget);
			} else {
				widget["SlotGroup"].RunAnimation("Locked");
			}
		}

        /// <summary>
        /// Advance(0) runs the first step of the close task at once instead of on the next update.
        /// </summary>
        private void HidePlayGroup()
        {
            // Hide Selection GM from previous selected Cities.
            if (selectedCitySlot != null) {
                var selectionGM = globeRoot.Find<Node3D>("Select{0}", GetCitySlotData(selectedCitySlot).CityInfo.SafeId);
                selectionGM.Visible = false;
            }

            // Close popup panel with city details.
            Root.Tasks.Add(CloseCityInfoPopupTask()).Advance(0);
        }

		private void SetupCitySlot(CityInfo cityInfo)
		{
			SetupCitySlot(cityInfo, FindCitySlot(cityInfo));
		}

		/// <summary>
		/// Rebuilds one slot from scratch. Fresh CitySlotData is stored first, because FindCitySlot
		/// and GetCitySlotData read it. Both the check and play icons start hidden; later steps
		/// turn one back on.
		/// </summary>
		private void SetupCitySlot(CityInfo cityInfo, Widget widget)
		{
			if (widget == null) {
				return;
			}
			widget.Visible = cityInfo.IsCitySlotVisible();
			widget.UserData = new CitySlotData(cityInfo);
			widget["Check"]["Stuff"].Visible = false;
			widget["PlayGroup"]["Stuff"].Visible = false;
			var title = widget.Find<SimpleText>("CityName");
			var cityName = cityInfo.GetLocalizedName();

		    // Progression cities get a numbered title, so number 3 gives "3. Name".
		    if (cityInfo is IProgressionCity progressionCity) {
		        cityName = $"{progressionCity.ProgressionNumber}. {cityName}";
		    }

			title.Text = cityName;
			title.OverflowMode = TextOverflowMode.Minify;
			title.AsWidget.Layer = 3;

			if (IsSidePanelWithImages) {
				// Falls back to the generic CitySpot image when the city's own spot is not in the
				// current bundle; the coming-soon image is not checked.
				var imageName = cityInfo == comingSoonCityInfo ? $"Shell/Spots/ComingSoonSpot" : $"Shell/Spots/{cityInfo.Id}Spot";
				if (imageName != "Shell/Spots/ComingSoonSpot" && !Toolbox.ImageExistsInCurrentAssetBundle(imageName)) {
					imageName = "Shell/Spots/CitySpot";
				}
				widget["ImagePlaceholder/Image"].Sprite = new SerializableSprite(imageName);
			}
			var playButton = widget.Find<Button>("BtnPlay");
			// Non-dummy cities without a map pin (other than the island) select the city on tap;
			// the rest just hide the play group and popup.
			if (!(cityInfo is DummyCityInfo ) && cityInfo.City.NotUsingPin() && cityInfo.City != City.BuildYourIsland) {
				widget.Clicked = () => SelectCity(cityInfo, true);
				playButton.Clicked = () => SelectCity(cityInfo, true);
			} else {
				widget.Clicked = () => HidePlayGroup();
				playButton.Clicked = () => HidePlayGroup();
			}

			// The coming-soon slot stops here, with no progress, play or event setup.
			if (cityInfo == comingSoonCityInfo) {
				widget["SlotGroup"].RunAnimation("ComingSoon");
				return;
			}

			// Stops this city's tagged unlock timer so the play-state step can start a new one.
			Root.Tasks.Stop(t => t.Tag is string && (t.Tag as string) == cityInfo.Id);

			SetupProgressBarForCitySlot(cityInfo, widget);
			SetupPlaygroupForCitySlot(cityInfo, widget, playButton);
			SetupCitySlotEventsForCityList(cityInfo, widget);
		}

		private void SetDownloadProgressInCitySlot(Widget slot, int progress)
		{
			Widget progressBar = slot["ProgressBar"];
			// Progress is a percentage, so 50 becomes 0.5.
			Toolbox.SetProgressBar(progressBar, "Start", "End", progress / 100.0f);
		}

		private Widget FindCitySlot(CityInfo cityInfo)
		{
			// Matches the CityInfo stored in each slot's data by reference; returns null if no
			// slot matches.
			return cityListView.OfType<Widget>().FirstOrDefault(slot => GetCitySlotData(slot).CityInfo == cityInfo);
		}

		/// <summary>
		/// Does nothing when the city is not in the chain or has no slot.
		/// </summary>
		public void HideCitySlot(City city)
		{
			CityInfo cityInfo;
			if (cityInfoChain.TryGetValue(city, out cityInfo)) {
				var slot = FindCitySlot(cityInfo);
				if (slot != null) {
					slot.Visible = false;
				}
			}
		}

		public void ScrollCityListToCurrentCity(bool instantly = false)
		{
			cityListView.ScrollToItem(FindCitySlot(GetCurrentCityInfo()), instantly);
		}

		/// <summary>
		/// Yields 1.0f per check until the city list bundle is installed, attached and at the
		/// expected version, then calls the callback. These are the same conditions
		/// SetupCityListTypeButtons checks.
		/// </summary>
		private IEnumerator<object> WaitForCityListBundleDownloadTask(Action bundleDownloaded)
		{
			while (!DLCBundles.CityList.Installed
				|| !DLCBundles.CityList.Attached
				|| BundleSettings.Instance.GetBundleVersion(DLCBundles.CityList.Name) != DLCBundles.CityList.Version) {
				yield return 1.0f;
			}
			bundleDownloaded();
		}

		/// <summary>
		/// A config value of 0 hides the switch. Otherwise a loading animation runs until the
		/// bundle is ready. Each panel variant disables the button for its own list type and wires
		/// the other to save the preference and reopen.
		/// </summary>
		private void SetupCityListTypeButtons()
		{
			if (The.Config.CityListWithImagesEnabled == 0) {
				sidePanel["BtnCityListType"].Visible = false;
				return;
			}

			if (!DLCBundles.CityList.Installed
				|| !DLCBundles.CityList.Attached
				|| BundleSettings.Instance.GetBundleVersion(DLCBundles.CityList.Name) != DLCBundles.CityList.Version) {
				sidePanel["BtnCityListType"].RunAnimation("Loading");
				sidePanel["BtnCityListType/LoadingGroup/Frame"].RunAnimation("Loop");
				Root.Tasks.Add(WaitForCityListBundleDownloadTask(() => {
						sidePanel["BtnCityListType"].RunAnimation("Def");
					}));
			}

			// Both panels share the inner path; the prefix "SidePanelNew/" or "SidePanel/" picks
			// the variant.
			const string btnNewPath = "SidePanelStuff/Widget/BtnCityListType/BtnGroup/BtnNew";
			const string btnOldPath = "SidePanelStuff/Widget/BtnCityListType/BtnGroup/BtnOld";

			Root["SidePanelNew/" + btnNewPath].Enabled = false;
			Root["SidePanelNew/" + btnOldPath].Clicked += () => {
				The.Progress.CityListWithImagesPrefered = false;
				Reopen();
			};

			Root["SidePanel/" + btnOldPath].Enabled = false;
			Root["SidePanel/" + btnNewPath].Clicked += () => {
				The.Progress.CityListWithImagesPrefered = true;
				Reopen();
			};
		}

		/// <summary>
		/// Moves forward through the chain to the next pin-using city whose pin is visible. If the
		/// chain ends first, it returns null, since the loop exits only on null.
		/// </summary>
		private CityInfo GetNextCityInfoWithPin(CityInfo item)
		{
			CityInfo result = item;
			while (result != null) {
				result = cityInfoChain.Next(result);
				if (result != null && result.IsUsingPin) {
					if (FindPin(result).Visible) {
						return result;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same walk as GetNextCityInfoWithPin, but backward.
		/// </summary>
		private CityInfo GetPrevCityInfoWithPin(CityInfo item)
		{
			CityInfo result = item;
			while (result != null) {
				result = cityInfoChain.Prev(result);
				if (result != null && result.IsUsingPin) {
					if (FindPin(result).Visible) {
						return result;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Carries an open side panel over to a replacement map: opens it instantly, updates once,
		/// hides the UI and control panel, and sets flags so the play group shows at once and the
		/// map helper is skipped.
		/// </summary>
		private void SyncSidePanelOnNewGlobalMap(GlobalMap gm)
		{
			if (SidePanelOpened) {
				gm.slideController.OpenImmediately();
				gm.Root.Update(0);
				gm.Root["Ui"].RunAnimation("Hidden");
				gm.Root["ControlPanelGroup"].RunAnimation("Hidden", "Show/Hide");
				gm.showPlaygroupImmediately = true;
				gm.dontShowMapHelper = true;
			}
		}

		/// <summary>
		/// Scales scroll speed by normalized distance, with a floor of 500. With default speed 1000
		/// and positions 0.2 and 0.9, speed is 700. Update(0) runs with the raised speed before the
		/// default is restored.
		/// </summary>
		private void ScrollToItemWithDynamicSpeed(Widget widget, bool instantly = false)
		{
			var projectedNewItemPosition = cityListView.ProjectToScrollAxis(widget.CalcPositionInSpaceOf(cityListView.Content)) / cityListView.MaxScrollPosition;
			var currentScrollPosition = cityListView.ScrollPosition / cityListView.MaxScrollPosition;
			var defaultScrollSpeed = cityListView.ScrollToItemVelocity;
			cityListView.ScrollToItemVelocity = Math.Max(500, Math.Abs(projectedNewItemPosition - currentScrollPosition) * defaultScrollSpeed);
			cityListView.ScrollToItem(widget, instantly);
			Root.Update(0);
			cityListView.ScrollToItemVelocity = defaultScrollSpeed;		
		}

		/// <summary>
		/// Chooses what to reveal on opening. A new daily event goes to its city. Otherwise, a
		/// newly arrived boat goes to the boat list, but not while dragging. Otherwise an
		/// off-screen selected city is scrolled back into view. Scrolls are instant while the panel
		/// is not fully open.
		/// </summary>
		private void OnOpenSidePanel(bool isDragging)
		{
			var firstItemShouldBeSelectedOnlyInOldList = false;
			if (The.Progress.HasNewDailyEvent) {
				var cityInfo = TryFindCityWithDailyEvent();
				if (cityInfo != null) {
					cityListView.ScrollToItem(FindCitySlot(cityInfo), !sidePanelFullyOpened);
					SelectSidePanelPage(SidePanelPage.CityList);
				}

				The.Progress.HasNewDailyEvent = false;
			} else {
				Boat boat;
				if (!isDragging && TryFindNewArrivedBoat(out boat)) {
					boatListView.ScrollToItem(boat.slot, !sidePanelFullyOpened);
					SelectSidePanelPage(SidePanelPage.BoatList);
					firstItemShouldBeSelectedOnlyInOldList = true;
				} else if (activeSidePanelPage == SidePanelPage.CityList && selectedCitySlot != null) {
					var selectedCitySlotData = GetCitySlotData(selectedCitySlot);
					var selectedCityInfo = selectedCitySlotData != null ? selectedCitySlotData.CityInfo : GetCurrentCityInfo();
					var widgetToFind = FindCitySlot(selectedCityInfo);
					if (!sidePanelFullyOpened && widgetToFind != null && !IsItemShownInListView(widgetToFind, cityListView)) {
						cityListView.ResetScroll();
						cityListView.ScrollToItem(FindCitySlot(selectedCityInfo), !sidePanelFullyOpened);
					}
				}
			}

			// Highlights the resources tab when a boat was found but the boat page is not active.
			if (firstItemShouldBeSelectedOnlyInOldList && activeSidePanelPage != SidePanelPage.BoatList) {
				sidePanel["BtnResCargoPage/Highlight"].RunAnimation("Start");
			}

			// Cleared here too, for the branches that did not clear it.
			The.Progress.HasNewDailyEvent = false;
			// Marks every arrived boat as handled, undoing the flag the arrival handler in
			// InitBoatSlot cleared.
			foreach (var boat in boats.Where(boat => boat.Arrived)) {
				The.Progress.GetCityData(boat.cityFrom).BoatArrivalHandled = true;
			}

			if (sidePanelFlashing) {
				sidePanelFlashing = false;
				sidePanel["SidePanelButton"]["Highlight"].RunAnimation("Stop");
			}
			// Reapplies cascade event scores each time the panel opens, as OnDialogClosed does.
			The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
		}

		/// <summary>
		/// Collects a boat for each available city whose progress has a send timestamp and a
		/// defined destination. With none, the list shows "NoBoats"; otherwise each boat gets its
		/// own template clone.
		/// </summary>
		private void SetupBoatListPage()
		{
			var frame = sidePanel.Find<Frame>("ResCargoList");
			boatListView = new ListView(frame) { ScrollWhenContentFits = false };
			frame.ClipChildren = ClipMethod.StencilBuffer;

			foreach (var city in EnumerateAvailableCitiesFromChain().ToList()) {
				var cityData = The.Progress.GetCityData(city);
				if (cityData.BoatSentTimeStamp.HasValue && ((CityTools.IsDefined(cityData.BoatSentDestination)))) {
					var boat = new Boat {
						cityFrom = city,
						cityTo = (City) cityData.BoatSentDestination
					};
					boats.Add(boat);
				}
			}

			bool isCollectionNotEmpty = boats.Count > 0;
			sidePanel["BtnResCargoPage"].Clicked = () => SelectSidePanelPage(SidePanelPage.BoatList);
			sidePanel["ResCargoList"].RunAnimation(isCollectionNotEmpty ? "Boats" : "NoBoats");

			if (isCollectionNotEmpty) {
				var template = sidePanel["ResCargoTemplate"];

				foreach (var boat in boats) {
					boat.slot = template.Clone() as Widget;
					InitBoatSlot(sidePanel, boat);
				}
			}
		}

		/// <summary>
		/// Fills the slot's texts and go-to button, sets the first arrival state, hooks a
		/// per-update timer for boats still in transit, picks the resource icon, then moves the
		/// slot into boatListView.
		/// </summary>
		private void InitBoatSlot(Widget sidePanelWidget, Boat boat)
		{
			boat.slot.Find<RichText>("From").OverflowMode = TextOverflowMode.Minify;
			boat.slot.Find<RichText>("To").OverflowMode = TextOverflowMode.Minify;
			boat.slot.Find<RichText>("Timer").OverflowMode = TextOverflowMode.Minify;
			boat.slot.Visible = true;
			boat.slot["From"].Text = "[909]<s>From:</s> {0}".Localize(boat.cityFrom.GetLocalizationName());
			boat.slot["To"].Text = "[1277]<s>To:</s>".Localize() + " " + boat.cityTo.GetLocalizationName();

			SetupBoatSlot(boat, sidePanelWidget);
			boat.slot.Find<Button>("BtnGotoCity").Clicked = () => {
					CityInfo boatCityInfo;
					// Scrolls only if the destination has a slot, but selects the city whenever it
					// is in the chain.
					if (cityInfoChain.TryGetValue(boat.cityTo, out boatCityInfo)) {
						var boatCitySlot = FindCitySlot(boatCityInfo);
						if (boatCitySlot != null) {
							cityListView.ScrollToItem(boatCitySlot);
						}
						SelectCity(boatCityInfo, true);
					}
				};

			// The "Completed" animation shows already-arrived boats in their final state without
			// the transition.
			boat.Arrived = UpdateBoatArrivalTime(boat, immediateCompletionAnim: true);

			// Timer only for not arrived
			if (!boat.Arrived) {
				// This handler stays attached after arrival, but its own flag makes it raise the
				// highlights only once (boat.Arrived is set first by SetupBoatSlot's handler).
				var arrivalRaised = false;
				boat.slot.Updating += dt => {
						if (!arrivalRaised && UpdateBoatArrivalTime(boat, immediateCompletionAnim: false)) {
							arrivalRaised = true;
							// Marks the arrival unhandled so the highlights stay due until
							// OnOpenSidePanel marks it handled.
							The.Progress.GetCityData(boat.cityFrom).BoatArrivalHandled = false;
							The.Progress.GetCityData(boat.cityFrom).HighlightArrivedBoat = true;
							HighlightArrivedBoat();
							HighlightResourcesTab();
						}
					};
			}
			var cityData = The.Progress.GetCityData(boat.cityFrom);
			// Other resource types leave ResIco's animation as it was.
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

		private void HighlightArrivedBoat()
		{
			// The flag keeps "Start" from rerunning until OnOpenSidePanel stops the flashing.
			if (!sidePanelFlashing) {
				sidePanel["SidePanelButton"]["Highlight"].RunAnimation("Start");
				sidePanelFlashing = true;
			}
		}

		private void HighlightResourcesTab()
		{
			if (activeSidePanelPage != SidePanelPage.BoatList) {
				sidePanel["BtnResCargoPage/Highlight"].RunAnimation("Start");
			}
		}

		/// <summary>A first tap on a slot not selected or not yet centered selects its city; the next opens its info popup.</summary>
		private void SetupCityInfoPopupForCitySlot(CityInfo cityInfo, bool unlockedByPromo, Widget slot)
		{
			// Taps are ignored while the map is closing.
			if (closing) {
				return;
			}
			if (selectedCitySlot != slot || !selectedCityCentered) {
				SelectCity(cityInfo, false, false, true);
			} else if (!cityInfoPopupShown) {
				Root.Tasks.Add(ShowCityInfoPopup(cityInfo));
			}
		}

		/// <summary>
		/// Returns true once the seconds since the send timestamp reach the travel time. With
		/// travel 3600 and 900 elapsed, the bar is 0.25 and the timer shows 2700 seconds. With no
		/// timestamp it returns false and leaves the slot unchanged.
		/// </summary>
		private bool UpdateBoatArrivalTime(Boat boat, bool immediateCompletionAnim)
		{
			var cityData = The.Progress.GetCityData(boat.cityFrom);
			if (cityData.BoatSentTimeStamp.HasValue) {
				var passedTime = (int) (TimeServer.GetTime(false) - cityData.BoatSentTimeStamp.Value).TotalSeconds;
				var maxTime = boat.cityFrom.GetBoatTravelTimeTo((City) cityData.BoatSentDestination);
				if (passedTime >= maxTime) {
					boat.slot.RunAnimation(immediateCompletionAnim ? "Completed" : "Complete");
					boat.slot["Timer"].Text = "[910]<s>Arrival time:</s> {0}".Localize("[920]Arrived".Localize());
					return true;
				} else {
					Toolbox.SetProgressBar(boat.slot, "Progress", "Full", passedTime / (float) maxTime);
					boat.slot["Timer"].Text = "[910]<s>Arrival time:</s> {0}".Localize(
						Toolbox.GetFormattedTime(maxTime - passedTime)
					);
				}
			}
			return false;
		}

		#endregion SidePanel

        #region BadgeManager

        T IMapInternals.GetBadge<T>()
        {
            return badgeManager.GetFirstBadgeOfType<T>();
        }

        /// <summary>
        /// Dialogs are allowed only when this is the top dialog and allowToShowDialogs is set.
        /// </summary>
        bool IMapInternals.CanShowDialogs => IsTopDialog() && allowToShowDialogs;

        bool IMapInternals.CanShowPromo => showPopups;
        bool IMapInternals.SuppressPromoDialog => suppressEoCTournamentPromo;

        bool IMapInternals.CanShowBadge => true;

        /// <summary>
        /// The global map reports not being a city map, and its City is null.
        /// </summary>
        bool IMapInternals.IsCityMap => false;

		public bool HasBadgeManager => true;

        public BadgeManager BadgeManager => badgeManager;

        #endregion

		Lives IMapInternals.LivesComponent => livesComponent;

		void IMapInternals.ShowPopups()
		{
			// Sets the flag that CanShowPromo reads before starting the popup task.
			showPopups = true;
			Root.Tasks.Add(ShowPopupsTask);
		}

		bool IMapInternals.CanShowMapFlowEvents()
		{
			// Flow events wait until the map is on top, open, not closing, not creating and not in
			// a screen transition.
			return IsTopDialog() && !IsClosed && !closing && !AnyCreating && !TransitionScreen.IsTransitionTaskRunning();
		}

		City? IMapInternals.City => null;

		TaskList IMapInternals.Tasks => Root.Tasks;

	    public bool IsHidden => isHidden;

	    public bool IsClosingOrClosed => closing || IsClosed;

        public PassportBehaviourComponent PassportComponent => passportComponent;

		void IMapInternals.RefreshMoneyAndResources()
		{
		}

		void IMapInternals.OnPromoOkButtonPressed()
		{
			// Reselects the current city with the extra flags after the promo's OK button.
			SelectCity(GetCurrentCityInfo(), false, false, true, true);
		}

		#region Facebook

		/// <summary>
		/// Picks the group's first state. Since &amp;&amp; binds tighter than ||, simulateConnected
		/// alone gives "Connected"; otherwise it needs a connection and a loaded avatar. Both login
		/// buttons open the same dialog.
		/// </summary>
		private void InitFB()
		{
			fbGroup = Root.TryFind<Widget>("BtnFBGroup");
			if (fbGroup != null) {
				fbGroup.Find<SimpleText>("UserName").OverflowMode = TextOverflowMode.Minify;
				if (The.SocialManager.IsConnected && The.SocialDatabase.Me.AvatarTextureLoaded || simulateConnected) {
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
			}
			Root.SafeClicked("BtnFacebookLoggedOut", () => {
				The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.GlobalMapAvatar);
			});
			Root.SafeClicked("BtnFacebookLoggedIn", () => {
				The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.GlobalMapAvatar);
			});
		    avatarElement = AvatarElement.Create(Root["Avatar"]);
			The.SocialManager.CheckFacebookStaleness();
		}

		/// <summary>
		/// Plays a transition only when the derived status differs from fbStatus, so repeat calls
		/// change nothing. Unlike InitFB, "connected" here does not need the avatar texture, but
		/// does need syncing to be over.
		/// </summary>
		private void UpdateFB()
		{
			if (fbGroup != null) {
				if (The.SocialManager.IsConnected && !The.SocialManager.IsSyncing || simulateConnected) {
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
						// "Disconnect" animates away from connected; from connecting it jumps
						// straight to "Disconnected".
						fbGroup.RunAnimation(fbStatus == FBGroupStatus.Connected ? "Disconnect" : "Disconnected");
						fbStatus = FBGroupStatus.Disconnected;
					}
				}
			}
		}

		private void FillFacebookInfo()
		{
			if (Root["UserName"] != null) {
				Root["UserName"].Text = The.SocialDatabase.Me.LocalizedName;
			}

		    if (avatarElement != null) {
		        avatarElement.UpdateWithProgress(The.Progress);
		    }
		}

		#endregion

		#region IMapInternals Impl

		/// <summary>
		/// Any dialog except the tournament promo lifts the lives display limits, stops the
		/// attraction animation and, if that event is active, records it as shown. Music drops to
		/// half for every dialog.
		/// </summary>
		void IMapInternals.OnDialogShown(Dialog dialog)
		{
			if (!(dialog is PromoEoCTournament)) {
				livesComponent.RemoveDisplayRestrictions();

				if (Root.Tasks.AnyTagged(LiveOpsLiteAttractionAnimationTaskTag)) {
					Root.Tasks.StopByTag(LiveOpsLiteAttractionAnimationTaskTag);
				}

				if (The.EventManager.LiveOpsLite.IsActive()) {
					The.Progress.LiveOpsLiteProgress.AttractionAnimationShown = true;
				}
			}

			if (music != null) {
				music.Volume = 0.5f;
			}
		}

		/// <summary>
		/// Once the map is closing or closed this does nothing. Otherwise it undoes OnDialogShown's
		/// volume cut, refreshes lives and resumes the map flow.
		/// </summary>
		void IMapInternals.OnDialogClosed()
		{
			if (closing || IsClosed) {
				return;
			}

			livesComponent.LivesChanged();
			globalMapFlowManager.ResumeFlow();

			if (music != null) {
				music.Volume = 1;
			}
			The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
		}

		void IMapInternals.AddTask(IEnumerator<object> taskEnumerator, object tag)
		{
			Root.Tasks.Add(taskEnumerator, tag);
		}

		#endregion
	}
}

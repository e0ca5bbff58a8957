using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static System.Math;
using Lime;
using TravelMatch.Types.Sam;
using Match.BuildYourIsland;
using Match.BuildYourIsland.TicketMania;
using static Match.Cheats;
using Match.Events;
using Match.Events.GummyOlympics;
using Match.ReskinnableCity;
using Match.SocialManager;
#if ENABLE_TUTORMSGS
using Match.PlayersTips;
#endif

namespace Match
{
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		private List<Badge> InitEventCityBadges()
		{
			var list = new List<Badge>();
			foreach (var city in GetPromoCities(true))
			{
				Badge badge = null;
				badge = new EventCityBadge(
					city.City,
					() => SelectCityOrFlash(city),
					() => PlayCity(city),
					"PromoBadge");
				list.Add(badge);
			}
			return list;
		}

		private void SetupBuildingRush()
		{
			var buildingRushIsActive = false;
			var currentCity = The.Progress.GetCurrentCity();
			if (The.EventManager.BuildingRush.RefreshCompletionState(The.Progress))
			{
				The.ApplicationData.Save();
			}
			if (The.EventManager.BuildingRush.IsAvailable(The.Progress))
			{
				if (!The.EventManager.BuildingRush.IsActive(The.Progress))
				{
					buildingRushIsActive = The.EventManager.BuildingRush.Activate(The.Progress, currentCity);
				}
				else
				{
					buildingRushIsActive = true;
					The.EventManager.BuildingRush.ResetIfLevelStarted(The.Progress, currentCity);
				}
			}
			if (The.EventManager.BuildingRush.ShouldShowCompletedMessage(The.Progress))
			{
				Root.Tasks.Add(ShowBuildingRushIsOverMessage);
			}
			else
			{
				if (buildingRushIsActive)
				{
					Root.Tasks.Add(BuildingRushCompletedMessageWatchdog);
				}
			}
			if (buildingRushIsActive || The.EventManager.BuildingRush.ShouldShowCityFinishedBadge(The.Progress, currentCity))
			{
				Logger.Debug("Building rush is active in city {0}", The.Progress.BuildingRushState.City);
			}
			else
			{
				Logger.Debug("Building rush is inactive");
			}
			The.ApplicationData.Save();
		}

		private void RemoveBuildingRushIcon()
		{
			var selectedCityInfo = GetSelectedCity();
			if (The.Progress.BuildingRushState.City.HasValue)
			{
				var buildingRushCity = The.Progress.BuildingRushState.City.Value;
				if (selectedCityInfo != null && selectedCityInfo.City == buildingRushCity && cityInfoPopup != null)
				{
					SetupCitySlotEventsWithoutImages(selectedCityInfo, cityInfoPopup, false);
				}
				var cityInfo = GetCityInfo(buildingRushCity);
				if (cityInfo != null)
				{
					SetupCitySlotEvents(cityInfo);
				}
			}
		}

		private IEnumerator<object> BuildingRushCompletedMessageWatchdog()
		{
			while (true)
			{
				if (The.EventManager.BuildingRush.ShouldShowCompletedMessage(The.Progress))
				{
					Root.Tasks.Add(ShowBuildingRushIsOverMessage);
					yield return Task.WaitWhile(IsReinitializationInProgress);
					RemoveBuildingRushIcon();
					break;
				}
				yield return 1f;
			}
		}

		private IEnumerator<object> ShowBuildingRushIsOverMessage()
		{
			yield return 1f;
			while (!IsTopDialog() || closing || Animating)
			{
				yield return 0.5f;
			}
			yield return The.EventManager.BuildingRush.ShowCompletedMessage(The.Progress);
		}

		void SetupMarathonIco()
		{
			var currentCity = The.Progress.GetCurrentCity();
			if (currentCity.GetBundle() != null && !currentCity.GetBundle().Attach())
			{
				return;
			}
			var group = LevelsGroup.GetOrAddFromCache(currentCity);
			bool marathonForceExit;
			The.EventManager.Marathon.UpdateMarathon(currentCity, group, The.Progress, out marathonForceExit);
			marathonInNextCity = marathonForceExit && currentCity.GetNextAvailableFlowCity().HasValue;
			if (The.EventManager.Marathon.IsActiveAt(currentCity))
			{
				Root.Tasks.Add(UpdateMarathonTimerTask(currentCity));
			}
		}
		
		IEnumerator<object> UpdateMarathonIcoTask(Widget widget, City city)
		{
			while (true)
			{
				if (!marathonIcoVisible && The.EventManager.Marathon.IsActiveAt(city))
				{
					widget.RunAnimation("Show");
					marathonIcoVisible = true;
				}
				yield return null;
			}
		}
		
		IEnumerator<object> UpdateMarathonTimerTask(City city)
		{
			var cityInfo = cityInfoChain[city];
			while (The.EventManager.Marathon.IsActiveAt(city))
			{
				yield return null;
			}
			if (ShouldShowMarathonEndMessageTask(city))
			{
				Root.Tasks.Add(ShowMarathonEndMsgIfNeddedTask(city)).Advance();
			}
			yield return Task.WaitWhile(IsReinitializationInProgress);
			SetupCitySlotEvents(cityInfo);
			if (cityInfoPopupShown && GetSelectedCity() == cityInfo)
			{
				SetupCitySlotEventsWithoutImages(cityInfo, Root["CityPlayGroup"], false);
			}
		}
		
		bool ShouldShowMarathonEndMessageTask(City city)
		{
			return !The.EventManager.Marathon.IsActiveAt(city) &&
				!The.Progress.MarathonCompleted &&
				!The.Progress.MarathonEndMsgShown &&
				DLCBundles.Marathon.Installed &&
				DLCBundles.Marathon.Attached &&
				The.EventManager.Marathon.IsEnabled();
		}
		
		IEnumerator<object> ShowMarathonEndMsgIfNeddedTask(City city)
		{
			while (!IsTopDialog())
			{
				yield return null;
			}
			The.Progress.MarathonEndMsgShown = true;
			The.ApplicationData.Save();
			if (The.EventManager.Marathon.DisabledForcefully || The.Config.MarathonTimeRange.End < TimeServer.GetSessionStartTime())
			{
				yield break;
			}
			string txt = The.Progress.MarathonType == MarathonType.Long ? "[16869] Long!" : "[12375]Thanks for taking part in Marathon. We hope you will be able to win next time";
			var samSkin = The.EventManager.Marathon.GetSamSkin(The.Progress.MarathonType);
			yield return new MapHelperMessage(txt, samSkin: samSkin, samAnimation: SamAnimation.Lose).WaitForDisappear();
		}

		IEnumerator<object> PinShipController(Tuple<float, float> pos, Vector3 moveVector, Node3D ship)
		{
			var initp = ship.Position;
			var initr = ship.Rotation;
			var inits = ship.Scale;
			while (true)
			{
				var angleDiff = AngleDifference(camera.Yaw, pos.Item1);
				angleDiff = Mathf.Clamp(angleDiff * angleDiff, -2, 2) / 2f;
				var mv = moveVector * angleDiff * 3.5f;
				var rot = Quaternion.CreateFromYawPitchRoll(-angleDiff * 0.6f, 0, 0);
				var scaleV = Vector3.One * angleDiff * 0.25f;
				ship.Position = initp + mv;
				ship.Rotation = initr * rot;
				ship.Scale = inits - scaleV;
				yield return null;
			}
		}

		IEnumerator<object> ReskinnableCityPinController(City city)
		{
			var config = ReskinnableCityConfig.GetConfig(city);
			if (config.IsUnknown)
				yield break;
			if (city.NotUsingPin())
				yield break;
			var pin = FindPin(config.PinName);
			if (pin == null)
				yield break;
			var check = pin.Find<Mesh3D>("Check" + config.PinName);
			var ship = pin.TryFind<Node3D>("Ship");
			if (city.IsWeekendGetawayCity() && config.IsCompleted())
			{
				pin.Visible = false;
				if (check != null)
					check.Visible = false;
				if (ship != null)
					ship.Visible = false;
			}
			if (ship == null)
				yield break;
			yield return PinShipController(GetCameraRotationToPin(pin), new Vector3(0f, 0f, 1f), ship);
		}

		void InitFbAvatarSlots()
		{
			int i = 0;
			fbAvatarSlots.Clear();
			fbAvatarsGroup = Root["BtnFBFriends/Group"];
			var container = fbAvatarsGroup["FbAvatarFriends"];
			while (true)
			{
				var slot = container.TryFind<Widget>("FBFriendSlot" + (i + 1));
				if (slot != null)
				{
					slot.Clicked = () =>
					{
						if (!container.DefaultAnimation.IsRunning)
						{
							container.RunAnimation("Swap");
						}
					};
					fbAvatarSlots.Add(slot);
					i++;
				}
				else
				{
					break;
				}
			}
			container.DefaultAnimation.Markers["Swapped"].CustomAction = () =>
			{
				fbFrontFriend++;
				fbFrontFriend = fbFrontFriend % fbFriends.Count;
				for (int j = 0; j < fbFriends.Count; j++)
				{
					fbAvatarSlots[j]["FBAvatarImage"].Sprite =
						fbFriends[(fbFrontFriend + j) % fbFriends.Count].AvatarSprite;
				}
			};
		}

		IEnumerator<object> UpdateRenratecInterstitialTask()
		{
			while (true)
			{
				yield return 1f;
				UpdateRenratecInterstitial();
			}
		}

		public void RefreshVoucherCounter(bool immediate = true)
		{
			voucherCounter.Set(The.Progress.Vouchers, immediate);
		}

		void SetupPins()
		{
			var timer = Stopwatch.StartNew();
			Logger.Write("[GlobalMap] SetupPins");

			foreach (var pin in globeRoot.Descendants.OfType<Node3D>().Where(n => n.Id.StartsWith("Pin")))
			{
				if (pin.Id == "PinIslandMiniGame" && islandMiniGame)
				{
					pin.Find<Mesh3D>("IslandHighlightAnimation").Visible = false;
				}
				else
				{
					pin.Visible = false;
				}
			}
			foreach (var boundBox in globeRoot.Descendants.OfType<Mesh3D>().Where(n => n.Id.StartsWith("BoundBox")))
			{
				boundBox.SkipRender = true;
				boundBox.HitTestTarget = true;
			}
			foreach (var city in EnumerateAvailableCitiesFromChain())
			{
				if (!city.NotUsingPin())
				{
					SetupPin(cityInfoChain[city]);
				}
			}
			SetupPin(comingSoonCityInfo);
			SetupPin(buildYourIslandCityInfo);

			var pinSydneyCity002 = globeRoot.Descendants.OfType<Node3D>().FirstOrDefault(n => n.Id == "PinSydneyCity002");
			var pathSydneyCity002 = globeRoot.Descendants.OfType<Node3D>().FirstOrDefault(n => n.Id == "PathSydneyCity002");
			pathSydneyCity002.Opaque = false;
			if (intro)
			{
				pinSydneyCity002.Visible = true;
				pinSydneyCity002.Find<Mesh3D>("CheckSydneyCity002").Visible = false;
				pinSydneyCity002.Find<Mesh3D>("BoundBoxSydneyCity002").Visible = false;
				pinSydneyCity002.Find<Mesh3D>("SelectSydneyCity002").Visible = false;
				pathSydneyCity002.Visible = true;
			}
			else
			{
				pathSydneyCity002.Visible = false;
			}

			timer.Stop();
			Logger.Write($"[GlobalMap] SetupPins completed : {timer.ElapsedMilliseconds}");
		}

		void SetupPin(CityInfo cityInfo)
		{
			var available = cityInfo.IsAvailable();
			var pinVisible = IsPinVisible(cityInfo);
			var pin = FindPin(cityInfo);
			pin.Visible = pinVisible;
			pin.Opaque = true;
			if (available)
			{
				pin.UserData = cityInfo.City;
			}
			var byiInfo = cityInfo as BuildYourIslandCityInfo;
			// check for 'bi visible', because city pins don't need this functionality
			if (byiInfo != null && !islandMiniGame)
			{
				Root.Tasks.StopByTag(islandPinTrackerTag);
				Root.Tasks.Add(IslandsPinsTracker(cityInfo), islandPinTrackerTag);
			}
			var isEventCity = cityInfo.IsEventCity();
			if(cityInfo is Match.Events.GummyOlympics.GummyOlympicsCityInfo)
				isEventCity = true;
			var check = pin.Find<Mesh3D>("Check" + cityInfo.SafeId);
			var pinChecker = IsCityFullyCompleted(cityInfo);
			check.Visible = available && pinChecker;
			check.Opaque = false;

			if (cityInfo.SafeId == "Vladivostok")
			{
				(pin.Submeshes[0].Material as CommonMaterial).DiffuseTexture = (CityTools.IsUnlocked(City.Vladivostok) && cityInfo != comingSoonCityInfo) ? PinVladivostokTexture : PinVladivostokLockedTexture;
			}
			else if (cityInfo.Id == "Seattle")
			{
				(pin.Submeshes[0].Material as CommonMaterial).DiffuseTexture = (CityTools.IsUnlocked(City.Seattle) && cityInfo != comingSoonCityInfo) ? PinSeattleTexture : PinSeattleLockedTexture;
			}
			else if (cityInfo.Id == "KeyWest")
			{
				(pin.Submeshes[0].Material as CommonMaterial).DiffuseTexture = (CityTools.IsUnlocked(City.KeyWest) && cityInfo != comingSoonCityInfo) ? PinKeyWestTexture : PinKeyWestLockedTexture;
			}
			else if (!isEventCity && IsUnlockedByPromo(cityInfo))
			{
				(pin.Submeshes[0].Material as CommonMaterial).DiffuseTexture = check.Visible ? PinPromoTexture : PinPromoPlayTexture;
			}
			else if (!isEventCity && IsCityUnlocked(cityInfo))
			{
				(pin.Submeshes[0].Material as CommonMaterial).DiffuseTexture = check.Visible ? PinTexture : PinPlayTexture;
			}
			else if (!isEventCity)
			{
				(pin.Submeshes[0].Material as CommonMaterial).DiffuseTexture = PinLockedTexture;
			}

			if (check.Visible && cityInfo.Id != "KeyWest")
			{
				check.Scale = 1.5f * Vector3.One;
				(check.Submeshes[0].Material as CommonMaterial).DiffuseTexture = PinGoldCheckMarkTexture;
			}
			var selection = pin.Find<Node3D>("Select" + cityInfo.SafeId);
			selection.Visible = false;
			selection.Opaque = false;

			pins.Add(pin);
		}

		bool IsPinVisible(CityInfo cityInfo)
		{
			if (islandMiniGame)
				return false;
			return cityInfo.CanPinBeViewed();
		}

		public void ReloadCityState(City city)
		{
			if (cityInfoChain.Contains(city))
			{
				var cityInfo = cityInfoChain[city];
				if (!city.NotUsingPin())
				{
					SetupPin(cityInfo);
				}
				SetupCitySlot(cityInfo);
			}
		}

		IEnumerator<object> PinPickerTask()
		{
			var mouseStartPosition = Vector2.Zero;
			while (!closing)
			{
				yield return null;
				if (globeInput.WasMousePressed(0))
				{
					mouseStartPosition = globeInput.MousePosition;
				}
				if (!pinsLocked && globeArea.WasClicked() && (globeInput.MousePosition - mouseStartPosition).Length < DragDistanceThreshold)
				{
					var pickedCity = FindPinByScreenPoint(globeInput.MousePosition);
					if (pickedCity != null)
					{
						SelectCity(pickedCity, false, true);
						pinPickDone = true;
					}
					else if (cityInfoPopupShown)
					{
						Root.Tasks.Add(CloseCityInfoPopupTask());
					}
				}
			}
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			CityListOrientationChanged();
			if (ccsPrevIsPortrait != The.Application.IsPortraitOrientation)
			{
				ccsRefresh = true;
				ccsPrevIsPortrait = The.Application.IsPortraitOrientation;
			}
			badgeManager?.OrientationChanged();
		}

		void BundleDownloadingCompleted(DownloadResult result)
		{
			if (result.Exception != null && !result.Canceled)
			{
				Logger.Warn("Error downloading ({1}) city: {0}", result.HttpStatusCode, result.Exception.Message);
				AlertDialog.ShowDownloadError(result.Exception);
			}
		}

		IEnumerator<object> UnlockTimerTask(CityInfo cityInfo, Widget slot)
		{
			while (true)
			{
				yield return Task.WaitWhile(IsReinitializationInProgress);

				// Bug 166140: Event cities unlock via purchase should not be updated with real time
				if (!CityExtensions.IsPuzzleEventCity(cityInfo.City))
				{
					// Update promo-unlocks
					var now = TimeServer.GetTime(false);
					var update = cityInfo.City.Data(The.Progress).AddPromoUnlockTime(now, CityExtensions.PromoUnlock(cityInfo.City));
					if (update > TimeSpan.Zero)
					{
						new PromoTimeAdded(cityInfo.City, update);
						The.ApplicationData.Save();

						if (!shownFreeCityUnlockPlacement)
						{
							shownFreeCityUnlockPlacement = true;
						}
					}
				}

				var cityIsSelectedAndOpen = selectedCityInfo?.Equals(cityInfo) == true && cityInfoPopupShown;
				var remainingTime = CityTools.GetUnlockRemainingTime(cityInfo.City);
				if (remainingTime.TotalSeconds <= 0)
				{
					if (cityInfo.IsEventCity() || cityInfo is GummyOlympicsCityInfo)
					{
						pendingTimeoutCities.Add((cityInfo, slot));
					}
					else
					{
						SetupCitySlot(cityInfo, slot);
						SetupPins();
						if (cityIsSelectedAndOpen)
						{
							Root.Tasks.Add(ShowCityInfoPopup(cityInfo));
						}
					}
					yield break;
				}
				var timerString = Toolbox.GetFormattedTime((long)(int)remainingTime.TotalSeconds);
				slot["Timer"].Text = timerString;
				// Also update during city-info-open
				if (cityIsSelectedAndOpen)
				{
					Root["CityPlayGroup"]["Timer"].Text = timerString;
					(Root["CityPlayGroup"]["Timer"] as SimpleText).OverflowMode = TextOverflowMode.Minify;
				}
				yield return null;
			}
		}

		IEnumerator<object> WatchCityDownloadingTask(CityInfo cityInfo, DLCBundle bundle)
		{
			var slot = FindCitySlot(cityInfo);
			var progress = -1;
			var playGroup = Root["CityPlayGroup"];
			var btn = (Button)playGroup["BtnPlay"];
			while (true)
			{
				if (slot?.Parent == null)
				{
					yield return null;
					slot = FindCitySlot(cityInfo);
					if (slot == null)
					{
						yield return 1f;
					}
				}
				else if (closing || IsClosed)
				{
					break;
				}
				else if (bundle.Installed)
				{
					// Bug 93189: When puzzle intro is shown, we should start city only when selectmenu task is finished
					// Bug 161240: When puzzle events epilogue is shown, we should prevent city intro to be shown when player clicks on map
					if (IsTopDialog() && !bundle.BackgroundDownload && !(cityInfo is PuzzleCityInfo))
					{
						PlayCity(cityInfo);
					}
					else
					{
						SetupCitySlot(cityInfo, slot);
						if(selectedCitySlot == slot)
							yield return ShowCityInfoPopup(cityInfo);
					}
					yield break;
				}
				else
				{
					if (selectedCitySlot == slot)
					{
						btn.Enabled = !bundle.DownloadCancelling || bundle.DownloadCancelled;
					}
					if (bundle.DownloadFail || bundle.DownloadCancelled)
					{
						if (selectedCitySlot == slot)
						{
							btn[PlayIcoName].RunAnimation("Play");
							var unlockUntil = The.Progress.GetCityData(cityInfo.City).UnlockedUntil;
							var tmpUnlocked = !AllCitiesAreUnlocked && !CityExtensions.IsUnlockedInFlow(cityInfo.City, The.Progress) && !unlockUntil.Permanently();
							playGroup["CityPlay"].RunAnimation(tmpUnlocked ? "TmpUnlocked" : "Unlocked");
						}
						progress = -1;
					}
					if (progress < bundle.Progress)
					{
						progress = bundle.Progress;
						SetDownloadProgressInCitySlot(slot, progress);
						if (selectedCitySlot == slot)
						{
							SetDownloadProgressInCityInfoPopup(bundle.ProgressKnown ? progress : 100);
						}
					}
					yield return null;
				}
			}
		}

		private void SetDownloadProgressInCityInfoPopup(int progress)
		{
			SetDownloadProgressInCityInfoPopup(Root["CityPlayGroup"]["BtnPlay"], progress);
		}

		private void SetDownloadProgressInCityInfoPopup(Widget playButton, int progress)
		{
			playButton[BigRoundName].SetProgressBar("Start", "End", progress / 100f);
			playButton[PlayIcoName]["Play"].SetProgressBar("Start", "End", progress / 100f);
			playButton[PlayIcoName]["Pause"].SetProgressBar("Start", "End", progress / 100f);
		}

		bool IsSelectedCityUnlockedByPromo
		{
			get
			{
				var cityInfo = GetSelectedCity();
				return cityInfo != null && IsUnlockedByPromo(cityInfo);
			}
		}

		string PlayIcoName
		{
			get
			{
				return IsSelectedCityUnlockedByPromo ? "PromoIco" : "Ico";
			}
		}

		string BigRoundName
		{
			get
			{
				return IsSelectedCityUnlockedByPromo ? "PromoBigRound" : "BigRound";
			}
		}
		
		public bool IsSelectCityTaskRunning => activeSelectCityTask != null && !activeSelectCityTask.Completed;
		
		public void SelectCity(CityInfo cityInfo, bool immediate = false, bool scrollToCitySlot = false, bool autoZoom = true, bool showPlayButton = true)
		{
			if (IsSelectCityTaskRunning)
			{
				if (GetSelectedCity() == cityInfo)
					return;

				Root.Tasks.Stop(task => task == activeSelectCityTask);
			}
			activeSelectCityTask = Root.Tasks.Add(SelectCityTask(cityInfo, immediate, scrollToCitySlot, autoZoom, showPlayButton));
		}

		public bool TrySelectAnyPromoCity(bool immediate = false)
		{
			Func<City,bool> wasPromoPopupShown = (c => c.Data(The.Progress).SeenPromoPopups.Contains(c.PromoUnlock().Begin));
			var CitiesWithoutPopup = EnumerateAvailableCitiesFromChain().Where(c =>  c.IsUnlockedByPromo() && !wasPromoPopupShown(c) && !c.NotUsingPin() && (!c.IsEverest() || !c.IsChallengeFinished()) && (!c.IsReskinnableCity() || !ReskinnableCity.ReskinnableCityConfig.GetConfig(c).IsCompleted())).ToList();
			if (CitiesWithoutPopup.Any())
			{
				var city = CitiesWithoutPopup.First();
				SelectCity(GetCityInfo(city), immediate, false);
				city.Data(The.Progress).SeenPromoPopups.Add(city.PromoUnlock().Begin);
			}
			return CitiesWithoutPopup.Any();
		}

		IEnumerator<object> SelectCityTask(CityInfo cityInfo, bool immediate, bool scrollToCitySlot, bool autoZoom = true, bool showPlayButton = true)
		{
			var slot = FindCitySlot(cityInfo);
			var citySlotChanged = selectedCitySlot != slot;
			if (citySlotChanged)
			{
				if (selectedCitySlot != null)
				{
					selectedCitySlot["SelectionGroup"].RunAnimation("Def");
					if (selectedCitySlot["Check"]["Stuff"].CurrentAnimation == "None")
					{
						selectedCitySlot["Check"]["Stuff"].RunAnimation("Gold");
						selectedCitySlot["PlayGroup"]["Stuff"].Visible = false;
					}
				}
				if (selectedCityInfo != null)
				{
					globeRoot.Find<Node3D>($"Select{selectedCityInfo.SafeId}").Visible = false;
				}
				globeRoot.Find<Node3D>($"Select{cityInfo.SafeId}").Visible = true;

				selectedCitySlot = slot;
				if (selectedCitySlot != null)
				{
					if (selectedCitySlot["Check"]["Stuff"].CurrentAnimation == "Gold")
					{
						selectedCitySlot["Check"]["Stuff"].RunAnimation("None");
						selectedCitySlot["PlayGroup"]["Stuff"].Visible = true;
					}
					selectedCitySlot["SelectionGroup"].RunAnimation("Selected");
					if (scrollToCitySlot)
					{
						ScrollToItemWithDynamicSpeed(selectedCitySlot, immediate || !sidePanelFullyOpened);
					}
				}
			}

			if (currentCityNavigationButton != null && currentCityNavigationButton.CurrentCityInfo == selectedCityInfo && currentCityNavigationButton.CurrentCityInfo != cityInfo)
			{
				currentCityNavigationButton.OnUnfocus();
			}
			selectedCityInfo = cityInfo;
			LookAtCity(cityInfo, immediate, 0, autoZoom, false);
			selectedCityCentered = true;
			if (currentCityNavigationButton != null)
			{
				if(currentCityNavigationButton.CurrentCityInfo == selectedCityInfo)
				{
					currentCityNavigationButton.OnFocus();
				}
				else
				{
					currentCityNavigationButton.OnUnfocus();
				}
			}
			if (showPlayButton)
            {
                if (Tutorial.TutorialTypeExtensions.IsShown(Tutorial.TutorialType.GlobalMapPinPick) || pinPickDone)
                {
                    if (citySlotChanged || !cityInfoPopupShown)
                    {
                        yield return CloseCityInfoPopupTask(false);
                        while (Root.Tasks.AnyTagged(rotationTaskTag))
                        {
                            yield return null;
                        }
                        yield return ShowCityInfoPopup(cityInfo);
                    }
                }
            }
		}

		CitySlotData GetCitySlotData(CityInfo cityInfo)
		{
			return GetCitySlotData(FindCitySlot(cityInfo));
		}

		CitySlotData GetCitySlotData(Widget slot)
		{
			return (CitySlotData)slot.UserData;
		}
		
		public CityInfo GetSelectedCity()
		{
			return selectedCitySlot != null ? GetCitySlotData(selectedCitySlot).CityInfo : selectedCityInfo;
		}
	}
}

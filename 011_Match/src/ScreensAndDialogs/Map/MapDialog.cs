/*
 * Runs the map dialog's upkeep: closing and teardown, pulsing highlights, resource-bar visibility
 * and counters, the countdown for time-limited cities, key-building upgrade widgets, async loading
 * of the map scene, and rewarded-video goal slots. Close detaches every handler it lists from
 * global and static events, then disposes owned helpers before base.Close.
 * RefreshMoneyAndResources always runs RefreshHud first and then updates only the counters chosen
 * by its flags. ShowHighlight only stores a request; the long-running UpdateHighlightTask picks it
 * up later. UpdateUnlockCountdown raises vacationOverMessagePending, which a later call turns into
 * CheckVacationIsOver, and SetupControlsAsync fills KBUpgrades for Minsk before SetupKBUpgrades
 * reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.Achievements;
using Match.Advertisement;
using Match.BFGServices;
using Match.Bullets;
using Match.BuildYourIsland;
using Match.BuildYourIsland.TicketMania;
using Match.Components;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.Narrative;
using Match.ReskinnableCity;
using Match.RewardDialogs;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.SocialManager;
using Match.Tutorial;
using TravelMatch.Types.Configs;
using TravelMatch.Types.Sam;
using Yuzu;
using Thread = System.Threading.Thread;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
		/// <summary>
		/// Fires ten resource icons, one every 0.5/10 = 0.05 s, so the burst lasts about half a
		/// second. The start point is re-read on each step, so it follows MessagesGroup if that
		/// widget moves during the burst.
		/// </summary>
		private IEnumerator<object> FlyResourcesTask(FlyResourceType resourceType)
		{
			const int amount = 10;
			var delay = 0.5f / amount;
			for (var i = 0; i < amount; ++i)
			{
				var sourceLocalPosition = Root["MessagesGroup"].Position;
				// Shifts the start from the group's position by minus half its height on Y.
				sourceLocalPosition += new Vector2(0, -(Root["MessagesGroup"].Size / 2).Y);
				FlyResource(sourceLocalPosition, Vector2.One, resourceType);
				yield return delay;
			}
		}

		public override void Close()
		{
			// Guards against closing twice and against dummy maps, which never subscribed to the
			// events removed below.
			if (IsClosed || isDummy)
			{
				return;
			}

			StartLevelPreloadedAsyncAssetDialog.DisposeAsset();
			TryCloseChildDialog();
			OnClosing();
			BulletsController.Decorations.Dispose();
			// These unsubscriptions mirror global and static events, so a closed map is no longer
			// called back by them after it is gone.
			The.SocialManager.ProgressLoaded -= ProgressUpdated;
			CfgManager.OnConfigReload -= ConfigUpdated;
			The.SocialManager.Synced -= FacebookSynced;
			Request.RequestsChanged -= RefreshMsgGroup;
			The.Application.OrientationChanged -= OrientationChanged;
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			Inbox.OnLifeAdded -= livesComponent.LivesChanged;
			ShowResourcesHintEvent -= ShowGetAdditionalResourcesHint;

			if (playingVO != null && !playingVO.IsStopped)
			{
				playingVO.Stop(0.5f);
			}

			// Saves the camera without a social sync (false); callers that set dontSaveOnClose
			// keep the last saved view instead.
			if (!dontSaveOnClose)
			{
				SaveViewPosAndApplicationData(false);
			}

			if (!leaveMusicOnClose)
			{
				// Passes a null track to the music manager unless the caller asked to keep the
				// current music playing past this close.
				The.SoundManager.PlayMusic(null, true, 1);
			}

			TogglePositionalSounds(false);

			// Releases every texture handler preloaded for this map; the city flow and badge
			// managers may never have been created, hence the null checks.
			preloadedTexturesHandlers.ForEach(t => t.Dispose());

			cityFlowManager?.Dispose();

			badgeManager?.Dispose();

			base.Close();
		}

		private IEnumerator<object> ProcessAfterLevelTutorials()
		{
			// ждем окончания анимации перелета к линку
			yield return 0.2f;

			// Polls once per frame until no other dialog sits above the map.
			while (!IsTopDialog())
			{
				yield return null;
			}

			// Stops if a progress branch has advanced (anything other than -1) or the map is
			// closing.
			if (progressAdvancedBranch != -1 || closing)
			{
				yield break;
			}

			// With Count levels the last index is Count-1, so this branch fires only for SPb once
			// exactly 26 levels exist, and only the first time.
			var levelIndex = cityData.Levels.Count - 1;
			if (city == City.SPb && levelIndex == 25 && !TutorialType.SecondaryLevelOpened.IsShown())
			{
				TutorialType.SecondaryLevelOpened.SetAsShown();
			}
		}

		protected void ShowHighlight(Vector2 position, float radius, bool showUnderOtherDialogs)
		{
			// Only stores the request; UpdateHighlightTask does the drawing. If the request cannot
			// be shown before highlightTimer reaches 0, that task drops it.
			if (CanShowHighlight())
			{
				highlightSettings = new HighlightSettings { Target = position, Radius = radius, ShowUnderOtherDialogs = showUnderOtherDialogs };
				highlightTimer = 5;
			}
		}

		private IEnumerator<object> UpdateHighlightTask()
		{
			var baseColor = highlight.Color;
			// Starts fully transparent by multiplying alpha by 0; the fade-in later restores
			// baseColor.
			highlight.Color = baseColor * Color4.FromFloats(1, 1, 1, 0);

			while (true)
			{
				// The null check must stay first: HighlightIsInView reads highlightSettings.Value,
				// so the short-circuit is what keeps it from running without a request.
				if (highlightSettings == null || !CanShowHighlight() || !HighlightIsInView())
				{
					if (highlightSettings.HasValue && highlightTimer == 0)
					{
						highlightSettings = null;
					}

					yield return null;
					continue;
				}

				var settings = highlightSettings.Value;
				highlight.Target = settings.Target;
				highlight.Radius = settings.Radius;
				// Clears the request so that a new ShowHighlight during display becomes visible to
				// the wait loop below and ends the current pulse early.
				highlightSettings = null;

				yield return highlight.FadeIn(baseColor, 0.5f);
				highlightTimer = 3;
				// The pulse lasts until highlightTimer reaches zero, the mouse is pressed, or a
				// new request arrives.
				while (highlightTimer > 0 && !Input.WasMousePressed() && highlightSettings == null)
				{
					yield return null;
				}

				// Interrupted pulses (timer still above zero) fade out in 0.25 s, expired ones in
				// 0.8 s, then the task pauses 0.5 s before taking the next request.
				yield return highlight.FadeOut(highlightTimer > 0 ? 0.25f : 0.8f);
				yield return 0.5f;
			}
		}

		private bool CanShowHighlight()
		{
			// Allowed when the map is on top with no tutorial scene, or when the pending request
			// asks to show under other dialogs; in both cases no camera target widget may be set
			// and the map must not be closing.
			return ((IsTopDialog() && TutorialScene.Instance == null) ||
			        (highlightSettings.HasValue && highlightSettings.Value.ShowUnderOtherDialogs)) &&
			       Camera.CameraTargetWidget == null &&
			       !closing;
		}

		private bool HighlightIsInView()
		{
			// Expands the target point by the radius on both axes into a square; e.g. target
			// (100,200) and radius 30 gives the box (70,170)-(130,230).
			var settings = highlightSettings.Value;
			var diff = new Vector2(settings.Radius, settings.Radius);
			return IsBoxInView(settings.Target - diff, settings.Target + diff);
		}

		protected void SaveViewPosAndApplicationData(bool syncFacebook = true)
		{
			// Stores the camera's target scale and current position into the city data so the view
			// can be restored, then writes the application data.
			cityData.MapViewScale = Camera.TargetViewScale;
			cityData.MapViewPos = Camera.ViewPos;
			The.ApplicationData.Save();
			if (syncFacebook)
			{
				The.SocialManager.TrySync();
			}
		}

		protected virtual void FacebookSynced()
		{
			// Stamps the lottery time once, the first time an access token exists and no stamp was
			// stored yet.
			if (The.SocialDatabase.AccessToken != null && !The.Progress.LatestLotteryTimeStamp.HasValue)
			{
				The.Progress.LatestLotteryTimeStamp = TimeServer.GetTime();
				The.ApplicationData.Save();
			}

			// These refreshes run even when the map is invalid; only the stuck-friends flag below
			// depends on validity.
			RefreshAvatar();
			livesComponent.LivesChanged();
			InitPlane();
			UpdateLogInGoal();
			if (invalid)
			{
				Logger.Write("[Map]: FacebookSynced while map is invalid");
				return;
			}

			shouldTryToHelpStuckFriends = true;
		}

		private void RefreshAvatar()
		{
			var decoration = BulletsController.GetDecorationOfType<FBAvatarBulletsDecoration>();
			decoration?.Update();
		}

		/// <summary>
		/// Sticky visibility: once a resource has been shown, it stays shown even at zero.
		/// </summary>
		private bool IsResVisible(int count, bool wasVisible) => count > 0 || wasVisible;

		/// <summary>
		/// While the icon is visible and the building dialog is still open, the resource counts as
		/// seen. Otherwise it stays seen if it was seen before, or becomes seen once its count is
		/// above zero. Example: gold 0 and never seen gives false and the icon hides; gold 5 then
		/// gives true, and a later drop to 0 keeps it shown.
		/// </summary>
		private bool WasResourceVisible(bool oldWasVisible, int count, bool currentVisibility)
		{
			if (currentVisibility && !isBuildingDialogClosed)
			{
				return true;
			}

			return oldWasVisible || count > 0;
		}

		private void RefreshHud()
		{
			if (closing || IsClosed)
			{
				return;
			}

			// The small bar holds only coins, so the gems, tech, science and art block below is
			// skipped for it.
			var resBar = Root[CityExtensions.UsingSmallResourceBar(city) ? "ResBarSmall" : "ResBar"];

			wasCoinsVisible = WasResourceVisible(wasCoinsVisible, The.Progress.Gold, resBar["CoinsIcon"].Visible);

			var coinsSubstractVisible = resBar["CoinsSubstract"];

			resBar["CoinsIcon"].Visible = resBar["CoinsAmount"].Visible =
				coinsSubstractVisible.Visible = IsResVisible(The.Progress.Gold, wasCoinsVisible);

			if (!CityExtensions.UsingSmallResourceBar(city))
			{
				wasGemsVisible = WasResourceVisible(wasGemsVisible, The.Progress.GemsResources, resBar["GemsIcon"].Visible);
				wasTechVisible = WasResourceVisible(wasTechVisible, cityData.TechResources, resBar["TechIcon"].Visible);
				wasSciVisible = WasResourceVisible(wasSciVisible, cityData.ScienceResources, resBar["ScienceIcon"].Visible);
				wasArtVisible = WasResourceVisible(wasArtVisible, cityData.ArtResources, resBar["ArtIcon"].Visible);

				var gemsSubstractVisible = resBar["GemsSubstract"];
				resBar["GemsIcon"].Visible = resBar["GemsAmount"].Visible =
					gemsSubstractVisible.Visible = IsResVisible(The.Progress.GemsResources, wasGemsVisible);

				var techSubstractVisible = resBar["TechSubstract"];
				resBar["TechIcon"].Visible = resBar["TechAmount"].Visible =
					techSubstractVisible.Visible = IsResVisible(cityData.TechResources, wasTechVisible);

				var scienceSubstractVisible = resBar["ScienceSubstract"];
				resBar["ScienceIcon"].Visible = resBar["ScienceAmount"].Visible =
					scienceSubstractVisible.Visible = IsResVisible(cityData.ScienceResources, wasSciVisible);

				var artSubstractVisible = resBar["ArtSubstract"];
				resBar["ArtIcon"].Visible = resBar["ArtAmount"].Visible =
					artSubstractVisible.Visible = IsResVisible(cityData.ArtResources, wasArtVisible);

				// Plus buttons follow their Substract widget's visibility, but only while no child
				// dialog is open; otherwise their current state is left untouched.
				if (ChildDialog == null)
				{
					resBar["BtnGems"].Visible = resBar["GemsSubstract"].Visible;
					resBar["BtnTech"].Visible = resBar["TechSubstract"].Visible;
					resBar["BtnScience"].Visible = resBar["ScienceSubstract"].Visible;
					resBar["BtnArt"].Visible = resBar["ArtSubstract"].Visible;
				}
			}

			if (ChildDialog == null)
			{
				resBar["BtnCoins"].Visible = resBar["CoinsSubstract"].Visible;
			}

			uiSqeezed = false;
		}

		public void RefreshMoneyAndResources() => RefreshMoneyAndResources(true);

		public void RefreshMoneyAndResourcesAnimated() => RefreshMoneyAndResources(false);

		/// <summary>
		/// immediate is passed to each counter's Set, and the animated public wrapper passes false.
		/// Everest and small-bar cities update only gold.
		/// </summary>
		protected void RefreshMoneyAndResources(bool immediate = true, RefreshFlags flags = RefreshFlags.All)
		{
			if (closing || IsClosed)
			{
				return;
			}

			RefreshHud();

			if (!CityExtensions.IsEverest(city) && !CityExtensions.UsingSmallResourceBar(city))
			{
				if ((flags & RefreshFlags.Art) != 0)
				{
					scoreArt.Set(cityData.ArtResources, immediate);
				}

				if ((flags & RefreshFlags.Tech) != 0)
				{
					scoreTech.Set(cityData.TechResources, immediate);
				}

				if ((flags & RefreshFlags.Science) != 0)
				{
					scoreScience.Set(cityData.ScienceResources, immediate);
				}

				if ((flags & RefreshFlags.Gems) != 0)
				{
					scoreGems.Set(The.Progress.GemsResources, immediate);
				}
			}

			if ((flags & RefreshFlags.Gold) != 0)
			{
				scoreGold.Set(The.Progress.Gold, immediate);
			}

			// Key-building hints are refreshed only while refreshKbOnResourceUpdate is set.
			if (refreshKbOnResourceUpdate)
			{
				UpdateKeyBuildingHintState();
			}

			// The passport is refreshed only on a full refresh, not when a single resource
			// changes.
			if (flags == RefreshFlags.All)
			{
				passportComponent.RefreshPassportIcon();
				passportComponent.RefreshRewardsCount();
			}
		}

		/// <summary>
		/// Maps a flying resource to its single counter flag; any type not listed, gold included,
		/// falls through to the gold counter.
		/// </summary>
		private void RefreshMoneyAndResources(FlyResourceType type, bool immediate = true)
		{
			if (type == FlyResourceType.Art)
			{
				RefreshMoneyAndResources(immediate, RefreshFlags.Art);
			}
			else if (type == FlyResourceType.Tech)
			{
				RefreshMoneyAndResources(immediate, RefreshFlags.Tech);
			}
			else if (type == FlyResourceType.Science)
			{
				RefreshMoneyAndResources(immediate, RefreshFlags.Science);
			}
			else if (type == FlyResourceType.GreenGem)
			{
				RefreshMoneyAndResources(immediate, RefreshFlags.Gems);
			}
			else
			{
				RefreshMoneyAndResources(immediate, RefreshFlags.Gold);
			}
		}

		protected void RefreshDecorativeEventItemsCount(bool immediate)
		{
			if (!The.EventManager.DecorativeEvent.IsActiveAndNotCompleted())
			{
				return;
			}

			// When the event is active, the badge manager is expected to hold this badge, because
			// the result is used without a null check; hidden badges are not refreshed.
			var badge = badgeManager.GetFirstBadgeOfType<DecorativeEvent.Badge>();
			if (badge.Shown)
			{
				badge.RefreshItemsCount(immediate);
			}
		}

		protected void RefreshDecorativeEventLiteItemsCount(bool immediate)
		{
			if (!The.EventManager.DecorativeEventLite.CanSpawnBoardItems())
			{
				return;
			}

			var badge = badgeManager.GetFirstBadgeOfType<DecorativeEventLite.Badge>();
			if (badge.Shown)
			{
				badge.RefreshItemsCount(immediate);
			}
		}

		protected void StartTicketManiaClaimAni()
		{
			var @event = The.EventManager.TicketMania;
			// Nothing to do when the event cannot spawn items or no reward is pending.
			if (!@event.CanSpawnBoardItems() || ticketManiaRewardItemsCount == 0)
			{
				return;
			}

			var badge = badgeManager.GetFirstBadgeOfType<global::Match.BuildYourIsland.TicketMania.MapBadge>();
			// A task already running under this tag means the claim animation is in progress, so a
			// second one is not started.
			if (badge.Root.Tasks.AnyTagged(ticketManiaBadgeTaskTag))
			{
				return;
			}

			IEnumerator<object> task()
			{
				badge.RefreshItemsCount(true, ticketManiaRewardItemsCount);
				badge.AddPostLoadJunk();
				badge._FX.AddIcon(ticketManiaRewardItemsCount);
				yield return badge.LockedContainer.FadeOut(0.2f);
				yield return badge.FadeIn(0.5f);

				yield return badge.ReceiveItemAndAnimate();
				// The pending count is cleared only after the item has been received and animated.
				ticketManiaRewardItemsCount = 0;

				// First throws if no child of ChestContainer is currently on the "Item" animation.
				var newWidget = badge.Root["ChestContainer"].Nodes.First(wgt =>
					wgt.CurrentAnimation == "Item");
				badge.SetupAnimation(newWidget, "Show");
				badge.RefreshMessage();
				badge.Root.Tasks.Add(badge._FX.AnimateItemPack(ticketManiaRewardItemsCount));
				if (badge is { IsEnoughFriendsForEvent: true, LockedContainer.Shown: true })
				{
					yield return badge.LockedContainer.FadeOut(0.2f);
				}
			}

			var t = badge.Root.Tasks.Add(task, ticketManiaBadgeTaskTag);
			// Advancing by zero runs the task up to its first yield right away, so the counts and
			// icons change in this same frame.
			t.Advance(0);
		}

		protected bool CheckVacationIsOver(bool automatic = false)
		{
			// Returns true whenever the city is neither permanently unlocked nor currently
			// unlocked, even if no dialog is opened. A manual check leaves to the menu, and an
			// automatic one picks vouchers, a puzzle offer or a one-time end message.
			if (!unlockedPermanently && !CityTools.IsUnlocked(city))
			{
				vacationOverMessagePending = false;
				// Reads the city data again from progress for this city instead of using the
				// field.
				var cityData = city.Data(The.Progress);
				if (!automatic)
				{
					OnBtnExitToMenuClick();
				}
				else if (Toolbox.IsTravellingEnabled() && !CityExtensions.IsEventCity(city))
				{
					ChildDialog = new SpendVouchersDialog(city, SpendVouchersDialog.Mode.VacationIsOver);
				}
				else if (!cityData.EndMessageShown)
				{
					if (CityExtensions.IsPuzzleEventCity(city) && The.Config.IsPuzzlePurchaseEnabled(city))
					{
						// Hides the plus sign while the offer is open, and the Closed handler
						// shows it again.
						var plusGroup = unlockCountdownGroup["BtnIncreasing/PlusGroup"];
						plusGroup.RunAnimation("Hide", "PlusShowHide");
						var puzzlePurchase =
							new global::Match.PuzzleEvent.PuzzleOfferDialog(city,
								global::Match.PuzzleEvent.PuzzleOfferDialog.Type.Prolongation, true);
						puzzlePurchase.OnPurchase += _ => { RefreshMoneyAndResources(); };
						puzzlePurchase.Closed += () =>
						{
							plusGroup.RunAnimation("Show", "PlusShowHide");
							// Closing the offer without buying ends the visit.
							if (!puzzlePurchase.IsPurchased)
							{
								OnBtnExitToMenuClick();
							}
						};

						ChildDialog = puzzlePurchase;
					}
					else
					{
						ChildDialog = new MapHelperMessage(
							CityExtensions.UnlockTimeoutMessageForEventCity(city, 0),
							null, null, null, city,
							SamSkin.Available,
							SamAnimation.Happiness);
						// Marks the message as shown so that later automatic checks for this city
						// return true without opening it again.
						cityData.EndMessageShown = true;
						ChildDialog.Closed += OnBtnExitToMenuClick;
					}
				}

				return true;
			}

			return false;
		}

		private void AddMoreTimeBtnClick()
		{
			vacationOverMessagePending = false;
			if (Toolbox.IsTravellingEnabled())
			{
				ChildDialog = new SpendVouchersDialog(city, SpendVouchersDialog.Mode.AddMoreTime);
			}
		}

		private void UpdateUnlockCountdown(bool force = false)
		{
			// The add-time button exists only when travelling is enabled.
			if (unlockCountdownAddTimeBtn != null)
			{
				unlockCountdownAddTimeBtn.Visible = Toolbox.IsTravellingEnabled();
			}

			if (!unlockedPermanently)
			{
				if (!CityExtensions.IsPuzzleEventCity(city))
				{
					// Puzzle event cities get no promo unlock time.
					var promoUnlock = CityExtensions.PromoUnlock(city);
					var addTime = cityData.AddPromoUnlockTime(TimeServer.GetTime(), promoUnlock);
					if (addTime > TimeSpan.Zero)
					{
						// аккумулируем, чтобы не было сотни диалогов мобзором в одной сессии
						addedTimeFromPromoUnlock += addTime;
						SaveViewPosAndApplicationData();
					}
				}

				var remainingTime = CityTools.GetUnlockRemainingTime(city);
				var needShowCountdown = !cityData.UnlockedUntil.Permanently();
				// Uses the displayed state from before this call, so flashing starts one update
				// after the countdown first appears. Example: the countdown is already shown and
				// 9:30 remains, which is under 10 minutes, so it switches to "Alarm".
				var needFlashCountdown = displayingUnlockCountdown &&
				                         remainingTime < new TimeSpan(0, 10, 0);
				var hasValue = remainingTime != TimeSpan.Zero;
				if (displayingUnlockCountdown != needShowCountdown || force)
				{
					displayingUnlockCountdown = needShowCountdown;
					// A forced update jumps straight to the "Shown" or "Hidden" state instead of
					// playing the "Show" or "Hide" transition.
					if (force)
					{
						unlockCountdownGroup.RunAnimation(displayingUnlockCountdown ? "Shown" : "Hidden");
					}
					else
					{
						unlockCountdownGroup.RunAnimation(displayingUnlockCountdown ? "Show" : "Hide");
					}
				}

				if (flashingUnlockCountdown != needFlashCountdown || force)
				{
					flashingUnlockCountdown = needFlashCountdown;
					unlockCountdownFlash.RunAnimation(flashingUnlockCountdown ? "Alarm" : "Def");
				}

				// The pending message is raised only when the remaining time goes from non-zero to
				// zero, not on every update at zero.
				if (!hasValue && unlockCountdownHasValue)
				{
					vacationOverMessagePending = true;
				}

				unlockCountdownHasValue = hasValue;

				if (needShowCountdown)
				{
					unlockCountdownString.Text = remainingTime.GetFormattedTime();
				}
			}

			if (CanShowPopups() && ShouldShowEndVacationOverMessage())
			{
				// Only event cities act on the pending flag here; the passport is refreshed before
				// the check may open an end dialog.
				if (vacationOverMessagePending && CityExtensions.IsEventCity(city))
				{
					passportComponent.RefreshPassportIcon();
					passportComponent.RefreshRewardsCount();
					vacationOverMessagePending = false;
					CheckVacationIsOver(true);
				}

				if (addedTimeFromPromoUnlock > TimeSpan.Zero)
				{
					// Shows all promo time collected since the last popup in one dialog, then
					// resets the total.
					ChildDialog = new PromoTimeAdded(city, addedTimeFromPromoUnlock);
					addedTimeFromPromoUnlock = TimeSpan.Zero;
				}
			}
		}

		protected virtual bool ShouldShowEndVacationOverMessage() => true;

		protected Vector2 GetViewPosForPosition(Vector2 position)
		{
			// Clamps the requested position into the scroll range computed for the current view
			// scale, so the camera cannot be sent past the map edges.
			var viewScale = RealRootSize() * Camera.ViewScale;
			CalcScrollMinMax(viewScale, out var scrollMin, out var scrollMax);
			position.X = position.X.Clamp(scrollMin.X, scrollMax.X);
			position.Y = position.Y.Clamp(scrollMin.Y, scrollMax.Y);
			return position;
		}

		public Widget GetResBar() => Root[CityExtensions.UsingSmallResourceBar(city) ? "ResBarSmall" : "ResBar"];

		private int CalcNumberOfUpgrades()
		{
			if (KBUpgrades == null)
			{
				return 0;
			}

			var res = 0;
			foreach (var kv in KBUpgrades)
			{
				// An entry counts only if its secondary-level index is in range and that level is
				// Activated; out-of-range indices are skipped instead of throwing.
				var slvl = kv.Item2; // index+1 
				if (slvl >= cityData.SecondaryLevels.Count || cityData.SecondaryLevels[slvl].Status !=
				    SecondaryLevelStatus.Activated) continue;
				res += 1;
			}

			return res;
		}

		private List<string> CalcActiveKBUpgrades()
		{
			var activeKBUpgrades = new List<string>();
			if (KBUpgrades == null)
			{
				return activeKBUpgrades;
			}
			
			foreach (var kv in KBUpgrades)
			{
				var slvl = kv.Item2;
				if (slvl >= cityData.SecondaryLevels.Count || cityData.SecondaryLevels[slvl].Status !=
				    SecondaryLevelStatus.Activated)
				{
					continue;
				}
				
				activeKBUpgrades.Add(kv.Item1);
			}

			return activeKBUpgrades;
		}
		
		private void SetupKBUpgrades()
		{
			if (KBUpgrades == null)
			{
				return;
			}

			// Caches one widget per upgrade, in KBUpgrades order.
			kbUpgradeWidgetsCache = KBUpgrades.Select(kv => Root[kv.Item1]).ToArray();

			// Minsk matches upgrades to widgets by id. Other cities show the first N widgets in
			// order, so there the n-th activation is taken to mean the n-th widget.
			if (city == City.Minsk)
			{
				var activeKBUpgrades = CalcActiveKBUpgrades();
				foreach (var activeUpgrade in activeKBUpgrades)
				{
					for (var i = 0; i < kbUpgradeWidgetsCache.Length; ++i)
					{
						if (kbUpgradeWidgetsCache[i].Id == activeUpgrade)
						{
							kbUpgradeWidgetsCache[i].RunAnimation("Shown");
							break;
						}
					}
				}
			}
			else
			{
				var activeCount = CalcNumberOfUpgrades();

				for (var i = 0; i < activeCount; ++i)
				{
					kbUpgradeWidgetsCache[i].RunAnimation("Shown");
				}
			}
		}

		public void InitResAddButtons(Widget resBar, Action<ShopPages, Action<ShopBuilder>> openShop, bool showVouchers = false)
		{
			// Each binding pairs a shop-opening click with a getter for the count that decides
			// whether the button is shown.
			ResourceBindings["BtnCoins"] = new ResourceBinding(() => openShop.Invoke(ShopPages.Coins, null),
				() => The.Progress.Gold);

			ResourceBindings["BtnGems"] = new ResourceBinding(
				() => openShop.Invoke(ShopPages.Resources, builder => builder.RequestScrollToResources(ResourceType.Gems, false)),
				() => The.Progress.GemsResources);

			ResourceBindings["BtnTech"] = new ResourceBinding(
				() => openShop.Invoke(ShopPages.Resources, builder => builder.RequestScrollToResources(ResourceType.Tech, false)),
				() => cityData.TechResources);

			ResourceBindings["BtnScience"] = new ResourceBinding(
				() => openShop.Invoke(ShopPages.Resources, builder => builder.RequestScrollToResources(ResourceType.Science, false)),
				() => cityData.ScienceResources);

			ResourceBindings["BtnArt"] = new ResourceBinding(
				() => openShop.Invoke(ShopPages.Resources, builder => builder.RequestScrollToResources(ResourceType.Art, false)),
				() => cityData.ArtResources);

			// The vouchers binding is built with a click action only.
			ResourceBindings["BtnVouchers"] = new ResourceBinding(
				() => openShop.Invoke(ShopPages.Vouchers, null));

			EnableResAddButtons(resBar, showVouchers);
		}

		public void EnableResAddButtons(Widget resBar, bool showVouchers = false)
		{
			// Each call adds the click handler again, so calling this twice without
			// DisableResAddButtons in between subscribes the handler twice.
			foreach (var node in ResourceBindings.Keys)
			{
				if (node == "BtnVouchers" && !showVouchers)
				{
					continue;
				}

				// A button is shown only while its resource count is above zero.
				var exist = ResourceBindings[node].GetCount() > 0;
				EnableResAddButton(resBar.TryFind<Widget>(node), ResourceBindings[node].ButtonClick, exist);
			}
		}

		public void DisableResAddButtons(Widget resBar)
		{
			// Unhooks the click handlers for every binding, vouchers included, but leaves the
			// buttons' visibility unchanged.
			foreach (var node in ResourceBindings.Keys)
			{
				var widget = resBar.TryFind<Widget>(node);
				if (widget != null)
				{
					widget.Clicked -= ResourceBindings[node].ButtonClick;
				}
			}
		}

		public void EnableResAddButton(Widget button, Action handler, bool showButton = true)
		{
			if (button != null)
			{
				button.Visible = showButton;
				button.Clicked += handler;
			}
		}

		protected virtual IEnumerator<object> SetupControlsAsync()
		{
			// Runs one zero-time update before loading starts.
			Update(0.0f);
			var uiData = $"Maps/{city}/{MapUiFile}@Data";

			var loadDataTask = new NodeAssetLoader<Widget>(uiData);
			loadDataTask.LoadAsync();
			yield return loadDataTask.WaitLoadedTask();
			Match.ScreensAndDialogs.MapHelperMessageAppearancePositioner.ApplyMessageAppearancePosition(city);
			ApplyHideResBarMediumLevel();
			// The map may be used only after the wait on the loader above.
			map = loadDataTask.Asset;
			map.LoadExternalScenes();
			MapBubblePositionCalculator.GetInstance().Clear();
			templates = map.TryFind<Widget>(MapUIStructure.WidgetPathToTemplates);
			if (templates != null)
			{
				// Template widgets stay in the scene but are hidden.
				templates.Visible = false;
			}

			DeferredDataOrganizer.ScheduleMapItemsSorting(map);
			if (city == City.Minsk)
			{
				// Nine entries, "KeyBuilding95" to "KeyBuilding103", each paired with its number
				// plus one (96 to 104), which CalcNumberOfUpgrades uses as a secondary-level
				// index.
				KBUpgrades = new Tuple<string, int>[9];
				for (var i = 95; i < 104; ++i)
				{
					KBUpgrades[i - 95] = Tuple.Create("KeyBuilding" + i, i + 1);
				}
			}

			// Puts the loaded map first among Root's children.
			Root.Nodes.PushFront(map);

			var mapConfig = GetMapConfig(city);
			if (mapConfig != null)
			{
				// With a map config, the scene is cleaned and its external scenes reloaded before
				// the config sets itself up on this map.
				MapConfig.CleanupMapScene();
				map.LoadExternalScenes();
				mapConfigAnimationController = mapConfig.Setup(this);
			}

			// Marks loading as complete: progress equals the total of 1.
			loadingProcessTotal = 1;
			loadingProgress = 1;

			OnAfterInnerMapLoaded();
			// The interface is resized only if this map is the top dialog.
			if (this == Dialog.Top)
			{
				AdjustInterfaceSize();
			}
		}

		protected virtual void OnAfterInnerMapLoaded()
		{
		}

		private IEnumerator<object> VideoGoalsTask()
		{
			var wheelVideoEnabled = false;
			var shopVideoEnabled = false;
			var indicatorEnabled = false;
			// Polls every 0.5 s. A goal is added when its ad becomes ready and removed when it
			// stops being ready; a failed setup is simply retried on the next poll.
			while (true)
			{
				if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.QuestWheel))
				{
					if (!wheelVideoEnabled)
					{
						wheelVideoEnabled = isWheelAdvertisementSetuped = TrySetupWheelVideoGoal();
					}
				}
				else
				{
					if (wheelVideoEnabled)
					{
						wheelVideoEnabled = false;
						if (wheelVideoGoal != null)
						{
							goals.RemoveGoal(wheelVideoGoal);
						}
					}
				}

				if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.ShopAdCoinPayout))
				{
					if (!shopVideoEnabled)
					{
						shopVideoEnabled = TrySetupShopVideoGoal();
					}
				}
				else
				{
					if (shopVideoEnabled)
					{
						shopVideoEnabled = false;
						if (shopVideoGoal != null)
						{
							goals.RemoveGoal(shopVideoGoal);
							// Removing the shop goal also closes the goals panel.
							goals.Opened = false;
						}
					}
				}

				var needEnableIndicator = wheelVideoEnabled || shopVideoEnabled;
				// The indicator is shown or hidden only when the need for it changes.
				if (needEnableIndicator && !indicatorEnabled)
				{
					indicatorEnabled = true;
					Root["WatchVideoIndicator"].RunAnimation("Show");

					// When the show animation reaches its "Shown" marker, the icon animation
					// starts, and the goals highlight too if a goal is flashing.
					Root["WatchVideoIndicator"].DefaultAnimation.Markers["Shown"].CustomAction = () =>
					{
						Root["WatchVideoIndicator/IcoGroup"].RunAnimation("Start");
						if (goals.IsFlashing())
						{
							((Root["GlobalGoalsHighlightGroup"])).RunAnimation("Start");
						}
					};
				}
				else if (!needEnableIndicator && indicatorEnabled)
				{
					indicatorEnabled = false;
					Root["WatchVideoIndicator"].RunAnimation("Hide");
				}

				yield return 0.5f;
			}
		}

		bool TrySetupShopVideoGoal()
		{
			if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.ShopAdCoinPayout))
			{
				shopVideoGoal = goals.CreateGoal(Goal.Priorities.AdSlots, "ShopVideo");
				shopVideoGoal.Slot.RunAnimation("Default");
				shopVideoGoal.Clicked += ShopVideoGoalClicked;
				((IText)shopVideoGoal.Slot["Description"]).OverflowMode = TextOverflowMode.Minify;
				return true;
			}

			return false;
		}

		private void ShopVideoGoalClicked()
		{
			OpenStore(ShopPages.Coins);
		}

		bool TrySetupWheelVideoGoal()
		{
			// Sydney has its own reward list; with no list configured, no goal is created.
			var rewards = The.Progress.GetCurrentCity() == City.Sydney ? The.Config.RewardedVideoQuestWheelRewardsForSydney : The.Config.RewardedVideoQuestWheelRewards;
			if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.QuestWheel) &&
			    rewards != null)
			{
				wheelVideoGoal = goals.CreateGoal(Goal.Priorities.AdSlots, "WatchVideo");
				var rootWidget = wheelVideoGoal.Slot["Item1Group"];

				for (var i = 0; i < rewards.Count; i++)
				{
					// Slots are named from the index as Reward01, Reward02 and so on.
					var rewardSlot = rootWidget["Reward" + (i + 1).ToString("00")];
					// Each reward gets a fresh clone of the template.
					var realRewardTemplate = rootWidget["RewardTemplate"].DeepCloneFast<Frame>();
					RewardDialog.SetupRewardTemplate(realRewardTemplate, new ChestBonus(rewards[i].Type, 0, rewards[i].StatueId)); //в конфиге нет рельных значений наград
					realRewardTemplate.Update(0.016f); //баг в фантазии, надо обновить анимации на одну итерацию, чтобы не мигал рекламный слот
					HideCounter(realRewardTemplate);
					// The clone takes the slot's id and is placed inside the slot and centered on
					// it.
					realRewardTemplate.Id = rewardSlot.Id;
					realRewardTemplate.AddToNode(rewardSlot);
					realRewardTemplate.CenterOnParent();
				}

				wheelVideoGoal.Slot.RunAnimation("Default");
				wheelVideoGoal.Clicked += WatchVideoGoalClicked;
				((IText)wheelVideoGoal.Slot["Description"]).OverflowMode = TextOverflowMode.Minify;
				return true;
			}

			return false;
		}

		private void HideCounter(Widget widget)
		{
			widget["Value"].Visible = false;
			widget["CounterGroup"].Visible = false;
			widget["TimerGroup"].Visible = false;
			widget["EffectTimeGroup"].Visible = false;
			widget["BarGroup"].Visible = false;
		}

		private void WatchVideoGoalClicked()
		{
			Root.Tasks.Add(ShowQuestWheelAdvertisementTask());
		}

		/// <summary>
		/// Нужны ли маски на figure widgets на карте.
		/// </summary>
		public bool EnableMasks()
		{
			// Reskinnable cities take the setting from their own config. Other cities use their
			// map config, and masks are on when the city has none.
			if (CityExtensions.IsReskinnableCity(City))
			{
				return ReskinnableCityConfig.GetConfig(city).MasksEnabled;
			}

			var mapConfig = GetMapConfig(city);
			return mapConfig == null || mapConfig.EnableMasks;
		}

		protected virtual float GetMainThemeFadeInDuration()
		{
			var mapConfig = GetMapConfig(city);
			if (mapConfig != null)
			{
				return mapConfig.MainThemeFadeInDuration;
			}

			// Default fade-in time when the city has no map config.
			return .5f;
		}

		protected virtual bool ShouldCreateUnlockedGrid() => false;

		void Render()
		{
		}

		public void RenderOutline(Vector2 min, Vector2 max, Color4 color, int thickness = 6)
		{
			// The projection state is pushed and then popped, so the transform set here does not
			// leak into later drawing.
			RendererWrapper.Current.PushState(RenderState.Projection);
			// min and max are given in the space of the map's "Map" node for BigBarrierReef and
			// Yucatan, and of its "Common" node for all other cities.
			var worldWidget = city == City.BigBarrierReef || city == City.Yucatan ? map["Map"] : map["Common"];
			RendererWrapper.Current.Transform1 = worldWidget.CalcTransitionToSpaceOf(The.World);
			RendererWrapper.Current.DrawRectOutline(min, max, color, thickness);
			RendererWrapper.Current.PopState();
		}
	}
}

/*
 * Handles the city map's level bullets, spots, offers and tutorials. A bullet click passes through
 * lives, key-building-lock and branch checks, then builds a NormalLevelTracker. TrackerPlay opens
 * the start-level dialog, and its play callback runs OnPlayTask, which plays the level and then
 * closes the map. Cutscene and resource spots use a per-level offer id in AcceptedMapOffers to
 * pick their animation state and to pay out each gift at most once. The file also covers purchase
 * refreshes, the message counter polling and the IMapInternals members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BFGServices;
using Match.BuildYourIsland.TicketMania;
using Match.Components;
using Match.Passport;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.Map.Offers;
using Match.Social;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
		protected virtual void BulletClicked(int level, int subLevel, ReefCityMap.ReefBranch reefBranch)
		{
			// Set before the early-return checks, so the branch is recorded even when the click is
			// then ignored.
			The.EventManager.ActualBingo.Gift.CurrentReefBranch = reefBranch;

			if (closing ||
				CheckVacationIsOver() ||
				ChildDialog != null)
				return;

			// With no lives and no infinite lives, the NeedLives dialog opens instead. Its
			// callback calls BulletClicked(level, subLevel) again, but only if lives rose above
			// zero while the dialog was open.
			if (The.Progress.Lives == 0 && !The.Progress.InfiniteLives()) {
				Action needMoreLivesCallback = () => {
					if (The.Progress.Lives > 0) {
						livesComponent.LivesChanged();
						RefreshMoneyAndResources(false, RefreshFlags.Gold);
						BulletClicked(level, subLevel);
					}
				};
				ChildDialog = NeedLives.Show (city, needMoreLivesCallback, null, false, (level + 1).ToString(), subLevel);
				return;
			}

			if (BulletsController[level]?.IsLockedByKb ?? false) {
				// The number of fully built key buildings picks the resource button to highlight.
				// For example, two built buildings lead to a search for "BtnResourse_2"; if that
				// widget is absent, the locked-bullet handler runs instead.
				var keyBuildingsConstructed = cityConfig.KeyBuildings.Where((_, i) => CityTools.IsKeybuildingFullyConstructed(city, i)).Count();
				var resNode = map.TryFind<Widget>("BtnResourse_{0}", keyBuildingsConstructed);
				if (resNode != null) {
					map.Tasks.Add(ShowKBHintHighlightTask(keyBuildingsConstructed, resNode));
				} else {
					ClickedOnLockedBullet(level);
				}
				return;
			}

			// Uses the first uncompleted collectible tied to this level, as a (marker name, icon
			// path) pair; it stays null when there is none.
			var itemNameIconTuple =
				basicCollectibles
					.Where(collectible => !collectible.Completed && collectible.RelatedToLevel(level))
					.Select(collectible => new Tuple<string, string>(collectible.GetDialogMarkerName(), collectible.GetIconTexturePath()))
					.FirstOrDefault();

			// Rating stays 0 when the level index is past the recorded levels. A negative subLevel
			// means the main level; otherwise the matching branch entry is used if it exists.
			int rating = 0;
			if (level < cityData.Levels.Count) {
				var levelStats = cityData.Levels[level];
				if (subLevel < 0) {
					rating = levelStats.rating;
				} else if (levelStats.BranchLevels != null && subLevel < levelStats.BranchLevels.Count) {
					rating = levelStats.BranchLevels[subLevel].rating;
					// A branch bullet on level 0 in a city with a secret branch ends the click
					// here, after the rating lookup, without starting play.
					if (city.IsContainsSecretBranch() && level == 0) {
						return;
					}
				}
			}

			// Only main levels are checked. The first collectible whose range
			// BaseLevel..BaseLevel+10 (inclusive) holds the level counts as full at exactly 10
			// items. For example, BaseLevel 20, level 25 and 7 items gives false. When no
			// collectible matches, the default of 10 gives true, and branch levels always stay
			// true.
			var isBasicCollectiblesFull = true;
			if (subLevel < 0) {
				isBasicCollectiblesFull = (basicCollectibles.FirstOrDefault(c => {
					return level >= c.BaseLevel && level <= c.BaseLevel + 10;
				})?.ItemsCount ?? 10) == 10;
			}
			
			// Cascade scores are applied before the tracker is built and play starts.
			The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
			bulletClicked = true;
			var tracker = new NormalLevelTracker(city, levels, level, subLevel, rating, haveDailyEvent, itemNameIconTuple, isBasicCollectiblesFull);
			TrackerPlay(tracker);
		}

		public virtual IEnumerator<object> OnPlayTask(NormalLevelTracker tracker, Dialog startLevelDialog, Action onPlay = null)
		{
			// Runs the caller's hook first, then keeps the map music playing past close and pauses
			// social updates during the level.
			onPlay?.SafeInvoke();
			leaveMusicOnClose = true;
			SocialActionsManager.PauseUpdate = true;
			if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city)) {
				// In the transition branch, PlayTask runs inside the crossfade and this coroutine
				// does not wait for it. The start dialog closes once the fade-in has finished.
				TransitionScreen.Transit(
					CityExtensions.CrossfadeToGameScenePath(city),
					PlayTask(null, tracker),
					afterFadeIn: () => {
						startLevelDialog?.Close();
					}
				);
			} else {
				// Without a transition, the level plays to completion here, and only after that
				// does the start dialog close.
				yield return PlayTask(null, tracker);
				startLevelDialog?.Close();
			}
		}
		protected IEnumerator<object> PlayTask(TaskResult<Lime.Image> taskResult, NormalLevelTracker tracker, ISprite backgroundSprite = null)
		{
			leaveMusicOnClose = true;
			yield return tracker.PlayAsync(backgroundSprite);
			// Disposes the image held by the task result, if one was given; OnPlayTask passes
			// null. The map closes only after the tracker's play has returned.
			taskResult?.Value?.UnlinkAndDispose();
			Close();
		}


		public void TrackerPlay(NormalLevelTracker tracker, Action onPlay = null)
		{
			// needReopen is shared by two closures: the dialog calls needReopenAfterPlay to set
			// it, and the map reopens after the promotion shopper only when it is set.
			bool needReopen = false;
			Action refreshMoney = () => RefreshMoneyAndResources(false, RefreshFlags.Gold);
			Action reopenAfterNeedPromotionShopper = () => {
				if (needReopen)
				{
					Reopen();
				}
			};
			Action needReopenAfterPlay = () => {
				needReopen = true;
			};
			// Declared as null first so the play lambda can capture the variable; it is assigned
			// before any play callback can run.
			Dialog startLevelDialog = null;
			startLevelDialog = ChildDialog = tracker.ShowStartLevelDialog(() => {
				// Hides the map UI and calls OnClosing before play. OnPlayTask is queued on
				// The.World's task list rather than on the map root.
				Root["UI"].Visible = false;
				Root["ControlPanelGroup"].Visible = false;
				OnClosing();
				The.World.Tasks.Add(OnPlayTask(tracker, startLevelDialog,onPlay));
			}, refreshMoney, reopenAfterNeedPromotionShopper, needReopenAfterPlay);
			// The whole map root stays hidden while the start dialog is shown and becomes visible
			// again when the dialog closes.
			startLevelDialog.OnAfterShow += () => Root.Visible = false;
			startLevelDialog.Closed += () => Root.Visible = true;
		}
		
		public ScoreUpdater PrepareTravelJarAnimation(int reward)
		{
			// Returns null when there is nothing to animate: a zero reward, or no travel jar badge
			// on screen.
			if (reward == 0 || travelJarBadge?.Root == null) {
				return null;
			}
			travelJarBadge.UpdateBalance = false;
			// The badge is set back to its pre-reward state and stops updating its own balance.
			// For example, a balance of 500 with a reward of 50 shows the state and value for 450,
			// and the returned updater can then move the display.
			string newStateId = travelJarBadge.GetRelevantState(The.Progress.PiggyBankBalance - reward);
			travelJarBadge.SetState(newStateId);
			
			var updater = new ScoreUpdater(travelJarBadge.Root["TravelJar/Value"].AsWidget, 0);
			updater.Set(The.Progress.PiggyBankBalance - reward, true, -1f);
			return updater;
		}

		IEnumerator<object> ShowTravelJarTutorial()
		{
			// Polls every frame until popups are allowed, the camera has stopped, goals are
			// closed, no key-building animations are running and the badge exists.
			while (!CanShowPopups() || IsCameraFlyingToViewTarget || goals?.Opened == true || kbBuildAnims > 0 || travelJarBadge?.Root == null) {
				yield return null;
			}
			// The shown time and level are saved before the tutorial appears, so they stay
			// recorded even if the map closes during it.
			The.Progress.PiggyBankTutorialShownTime = TimeServer.GetTime();
			The.Progress.PiggyBankTutorialShownLevel = The.Progress.TotalLevelsCompleted;
			The.ApplicationData.Save();

			badgeManager.ScrollTo(travelJarBadge, false);
			var travelJarInfo = new TutorialInfo {
				Text = "[14582]Piggy bank tutorial",
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				CircleAccentRadius = 80,
				CalcTargetPoint = () => travelJarBadge.Root["TravelJar"].CalcCenterInSpaceOf(The.World),
				CalcHighlightOffset = () => new Vector2(100, 0),
				CalcHighlightRotationAngle = () => 90,
				UpdateHighlightEveryFrame = true,
				AccentAreaHitCallback = scene => {
					scene.Close();
					travelJarScreenShown = true;
					new TravelJar.TravelJarScreen();
				},
			};
			var tutorial = ShowTutorialScene(travelJarInfo, city);
			// If the badge hides, the tutorial closes too, which ends the wait below.
			travelJarBadge.OnHide += () => tutorial?.Close();
			yield return tutorial.Dialog.WaitForDisappear();
		}

		private IEnumerator<object> ShowBuildingRushTutorial()
		{
			// The shown date is saved up front, so a missing bullet or an early close does not
			// bring the tutorial back.
			The.Progress.BuildingRushTutorialShownDate = TimeServer.GetTime();
			The.ApplicationData.Save();
			var level = The.Progress.BuildingRushState.LastLevel;
			var bullet = CurrentBulletButton;
			if (bullet == null) {
				Logger.Warn("Failed to find building rush bullet and cancel showing tutorial.");
				yield break;
			}
			// Zooms to the bullet at maximum scale and keeps the root locked until the camera has
			// finished flying.
			ZoomAndFlyTo(bullet, MapScaleMax);
			using (new LockingFrame(Root, "ShowBuildingRushTutorial"))
				yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget);
			var firstStepTutorialInfo = new TutorialInfo {
				Text = "[15389]Building rush tutorial part 1",
				CloseMode = TutorialCloseMode.TapAnywhere,
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				CalcTargetPoint = () => bullet.CalcCenterInSpaceOf(The.World),
				CalcHighlightRotationAngle = () => 0,
				CalcHighlightOffset = () => new Vector2(0, -50),
				CircleAccentRadius = 100 ,
				UpdateHighlightEveryFrame = true,
			};
			var firstStepTutorialDialog = ShowTutorialScene(firstStepTutorialInfo, city).Dialog;
			yield return firstStepTutorialDialog.WaitTillClosed();
			// If the map started closing during step one, the second step is skipped and the
			// tutorial is not marked as shown.
			if (closing || IsClosed)
				yield break;
			
			badgeManager.ScrollTo(buildingRushBadge, false);
			
			var badgeTutorialInfo = new TutorialInfo {
				Text = "[15390]Building rush tutorial part 2",
				CloseMode = TutorialCloseMode.TapAnywhere,
				ForcePlacement = TutorialPlacement.Bottom,
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Badge,
				CalcTargetPoint = () => buildingRushBadge.Root["IconGroup"].CalcCenterInSpaceOf(The.World),
				CalcHighlightOffset = () => new Vector2(100, 0),
				CalcHighlightRotationAngle = () => 90,
				UpdateHighlightEveryFrame = true,
				AccentAreaHitCallback = scene => {
					scene.Close();
					// Tapping the badge opens the building rush state dialog for the saved level.
					// When that dialog closes, the camera flies back to the bullet at minimum
					// scale, unless the map is closing.
					The.EventManager.BuildingRush.ShowStateDialog(The.Progress, level, () => {
						if (closing || IsClosed) {
							return;
						}
						ZoomAndFlyTo(bullet, MapScaleMin);
					});
				}
			};
			var tutorial = ShowTutorialScene(badgeTutorialInfo, city);
			buildingRushBadge.OnHide += () => tutorial?.Close();
			yield return tutorial.Dialog.WaitForDisappear();
			// The tutorial is marked as shown only after the second step's dialog has disappeared.
			Tutorial.TutorialTypeExtensions.SetAsShown(Tutorial.TutorialType.BuildingRush);
		}

		protected IEnumerator<object> ShowMapTutorialTask(string text, Widget highlight, bool bottom = true)
		{
			var info = new TutorialInfo {
				Text = text,
				CalcTargetPoint = () => highlight.CalcCenterInSpaceOf(The.World),
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.Typewrite,
				Highlight = TutorialHighlight.Arrow,
				Accent = TutorialAccent.Circle,
				UpdateHighlightEveryFrame = true,
				ForcePlacement = bottom ? TutorialPlacement.Bottom : TutorialPlacement.Top,
				CloseMode = TutorialCloseMode.TapAnywhere
			};
			var dialog = ShowTutorialScene(info, city).Dialog;
			// Polls once per frame until the tutorial dialog reports that it is closed.
			while (!dialog.IsClosed)
				yield return 0;
		}

		public bool IsBoxInView(Vector2 mins, Vector2 maxs)
		{
			Vector2 viewMaxs = Camera.ViewMaxs;
			Vector2 viewMins = Camera.ViewMins;
			// The view scale is clamped to the map's zoom range before it scales the notch offset.
			float viewScale = Mathf.Clamp(Camera.ViewScale, MapScaleMin, MapScaleMax);
			
			// On notch devices viewMins moves down and left by NotchOffset times the scale, which
			// widens the area that counts as visible.
			if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
				viewMins -= new Vector2(NotchOffset * viewScale, NotchOffset * viewScale);
			
			// A strict axis-aligned overlap test, so a box that only touches a view edge counts as
			// not in view.
			return mins.X < viewMaxs.X && maxs.X > viewMins.X && mins.Y < viewMaxs.Y && maxs.Y > viewMins.Y;
		}

		private void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
		{
			if (success) {
				// Coin packs refresh gold only. The special pack waits until the wheel of fortune
				// is hidden and passes false, while other coin packs refresh right away with true.
				if (Purchases.GetCoinPackIndex(id) >= 0) {
					if (Purchases.IsPlayHeavenPack (id)) {
						Root.Tasks.Add (Toolbox.RunOnWheelOfFortuneHiddenTask(() => RefreshMoneyAndResources(false, RefreshFlags.Gold)));

					} else {
						RefreshMoneyAndResources(true, RefreshFlags.Gold);
					}
				} else if (id == Purchases.StarterPackProductId) {
					RefreshMoneyAndResources(true, RefreshFlags.All);
				} else {
					RefreshMoneyAndResources(false, RefreshFlags.All);
				}

				// Only a restored resource-exchange purchase updates the exchange state.
				if (restoring && id == Purchases.AbilityResourceExchangeProductId) {
					UpdateResourceExchangeState();
				}
			}
		}

		protected void AddOffer(OfferConfig config, string widgetId)
		{
			// The spot config for this level replaces the offered and required resources, but only
			// where its totals are above zero.
			var spot = cityConfig.SpotByLevel(config.Level);
			if (spot != null)
			{
				if (spot.OfferedResources.Total > 0)
				{
					config.OfferedResources = spot.OfferedResources;
				}

				if (spot.RequiredResources.Total > 0)
				{
					config.RequiredResources = spot.RequiredResources;
				}
			}

			var offer = new Offer(config, Root[widgetId], city, branches, GetResBar());
			offers.Add(config);

			hideOfferBubbles += offer.HideBubble;
			OnAfterKeyBuildingContructed += offer.ShowAfterKeyBuildingBuilt;
			// The unavailable-click handler receives the offer's level minus one, with the
			// character button.
			offer.ClickedWhenUnavailable += CreateUnreachedThingClickHandler(offer.Config.Level - 1, offer.CharacterButton);
			offer.AdditionalResourcesHintRequested += (level, requiredResources) => ShowGetAdditionalResourcesHint(requiredResources, new ResourcesHintSource($"Offer {level}", level, ResourcesHintSourceType.Offer));
			offer.HandleLackOfResourcesRequested += lack => HandleLackOfResources(lack, "map_offer", 0f);
			// After acceptance: resources and passport goals are refreshed, resources drop from
			// the container, the camera flies there, and a key-building offer pack may then be
			// offered.
			offer.OfferAccepted += (dropContainer, offeredResources) => {
				RefreshMoneyAndResources(false, RefreshFlags.All);
				DropResources(dropContainer, offeredResources);
				RefreshPassportGoals();
				ZoomAndFlyTo(dropContainer, MapScaleMin);

				The.EventManager.CityResourceOfferPack.TryMakeOfferForCurrentKB(this);
			};
			
			if (offer.IsValidResorceLocation()) {
				AddOfferResourceLocation(offer.Config.Level, offer.Id, offer.Widget, offer.Config.OfferedResources);
			}
		}
		
		protected void HandleLackOfResources(Resources lack, string shopSource = null, float delay = 0.8f)
		{
			// Runs after the delay, which is 0.8 s by default and 0 from offers. It acts only if
			// the map is still the top dialog and open.
			Root.Tasks.Add(Toolbox.RunWithDelayTask(delay, () => {
				if (IsTopDialog() && !IsClosed && !closing) {
					// When gold is the only thing missing (Total minus Gold is 0), the coin shop
					// is asked for current gold plus the lack. For example, 200 gold held and 300
					// lacking asks for 500. Any other shortage opens the resources page.
					if (lack.Total - lack.Gold == 0) {
						CompactShopBuilder.ShowCoinsOrDefault (city, lack.Gold + The.Progress.Gold, null, "map_offer");
					} else {
						OpenStore(ShopPages.Resources);
					}
				}
			}));
		}

		protected void PrepareSpotWidget(Widget spotRoot)
		{
			Widget cut;
			Widget cut2;
			// When both cutscene variants exist, one is kept and the other is disposed. The kept
			// one alternates between calls through mustChangeSpotCutscene: the first call keeps
			// "CutScene", the next keeps "CutScene_", renamed and made visible.
			if (spotRoot.TryFind("CutScene", out cut) && spotRoot.TryFind("CutScene_", out cut2)) {
				Widget toR = cut;
				Widget toL = cut2;
				if (mustChangeSpotCutscene) {
					toR = cut2;
					toL = cut;
					toR.Id = "CutScene";
					toR.Visible = true;
				}
				toL.UnlinkAndDispose();
				mustChangeSpotCutscene = !mustChangeSpotCutscene;
			}
			// Assumes a "CutScene" child exists after the swap.
			spotRoot.Nodes["CutScene"].Layer = 9;
		}

		protected void PrepareCutSceneAnimations(int level, string spotRoot, string aniRoot, Resources gives)
		{
			Widget widgetRoot = map[spotRoot];
			PrepareSpotWidget(widgetRoot);

			Widget aniRootWidget = map[aniRoot];
			int cutSceneSubLevel;
			// The branch chosen for the previous level, or -1 when none is recorded.
			// IsLevelCompleted receives this value minus one.
			if (!branches.TryGetValue(level - 1, out cutSceneSubLevel))
				cutSceneSubLevel = -1;

			var totalLevels = cityData.Levels.Count;
			// The cutscene plays when progress has just advanced on the previous level and that
			// level is complete. It also plays when there is no branch, no advance, and the level
			// equals the total level count.
			if (progressAdvancedBranch == level - 1 && cityData.IsLevelCompleted(level - 1, cutSceneSubLevel - 1) ||
			    cutSceneSubLevel == -1 && progressAdvancedBranch == -1 && level == totalLevels) {
				// The camera is snapped once to the cutscene's "Camera" widget and then released
				// before the animation runs.
				this.Camera.CameraTargetWidget = aniRootWidget["Camera"];
				this.Camera.Updated();
				this.Camera.CameraTargetWidget = null;
				Root.RunAnimation("Cutscene");
				return;
			}

			// The same "<city>Level<n>Present" id that the spot methods check in
			// AcceptedMapOffers.
			string offerId = city.Id() + "Level" + level + "Present";
			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				widgetRoot.RunAnimation("Done");
				widgetRoot.AttachViewCuller(150);
			} else if (cityData.IsLevelCompleted(level - 1, cutSceneSubLevel - 1) && progressAdvancedBranch != level - 1) {
				widgetRoot.RunAnimation("Waiting");
				aniRootWidget.RunAnimation("Stopped");
			} else {
				widgetRoot.RunAnimation("Unwatched");
				widgetRoot.AttachViewCuller(150);
			}
		}

		private void AddCutSceneSpot(int level, string spotRoot, string aniRoot, Resources gives)
		{
			OfferConfig config = cityConfig.SpotByLevel(level);
			// A spot config with a positive total overrides the default gift.
			if (config != null && config.OfferedResources.Total > 0)
				gives = config.OfferedResources;
			string offerId = city.Id() + "Level" + level + "Present";
			Widget widgetRoot = map[spotRoot];
			PrepareSpotWidget(widgetRoot);
			Widget aniRootWidget = map[aniRoot];
			AddBoxResourceLocation(level, offerId, widgetRoot, gives);

			// An already claimed gift shows "Done", and the animated root is removed from the map.
			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				widgetRoot.RunAnimation("Done");
				widgetRoot.AttachViewCuller(150);
				aniRootWidget.Unlink();
				return;
			}
			int cutSceneSubLevel;
			if (!branches.TryGetValue(level - 1, out cutSceneSubLevel))
				cutSceneSubLevel = -1;
			if (cityData.IsLevelCompleted(level - 1, cutSceneSubLevel - 1)) {
				// open box when clicked
				aniRootWidget["BtnOpenBox"].Clicked = () => {
					widgetRoot["BtnOpenBox"].Unlink();
					aniRootWidget.RunAnimation("TakeBonus");
					aniRootWidget.AnimationStopped += () => {
						if (The.Progress.AcceptedMapOffers.Add(offerId)) {
							DropResources(aniRootWidget["DropContainer"], gives);
							RefreshPassportGoals();
							// The "Check" animation and view culler start 3 seconds after the
							// drop.
							Root.Tasks.Add(Task.Delay(3, () => {
								widgetRoot.RunAnimation("Check");
								widgetRoot.AttachViewCuller(150);
							}));

							The.EventManager.CityResourceOfferPack.TryMakeOfferForCurrentKB(this);

							DataTracking.FireEventCollectSoft(gives.Art, gives.Tech, gives.Science, gives.GreenGem, "spot", city, level.ToString());

							EconomyTracker.NewEvent(level.ToString(), EconomyTracker.EconomyEventType.CollectSpot, gives, city, The.Progress);
						}
					};
				};
				// Right after progress on the previous level, the start sequence plays once and
				// then switches the spot to "Watch"; otherwise the spot waits.
				if (progressAdvancedBranch == level - 1) {
					widgetRoot.RunAnimation("Unwatched");
					StartAnimatedSequenceWithCallback(aniRootWidget, () => {
						StopAnimatedSequence();
						widgetRoot.RunAnimation("Watch");
					}, "Start");
				} else {
					widgetRoot.RunAnimation("Waiting");
					aniRootWidget.RunAnimation("Stopped");
				}
			} else {
				// Previous level not completed: the spot is shown as unwatched and the animated
				// root is removed.
				widgetRoot.RunAnimation("Unwatched");
				widgetRoot.AttachViewCuller(150);
				aniRootWidget.Unlink();
			}
		}

		private void AddSpot(int level, string root, Resources gives)
		{
			int subLevel;
			OfferConfig config = cityConfig.SpotByLevel(level);
			if (config != null && config.OfferedResources.Total > 0)
				gives = config.OfferedResources;
			string offerId = city.Id() + "Level" + level + "Present";

			Widget offerRoot = map[root];
			// Attached with a 300 view-culling value, compared with 150 for the cutscene spots.
			offerRoot.AttachViewCuller(300);
			AddOfferOrBoxResourceLocation(level, offerId, offerRoot, gives, ResourceLocationTag.CitizenGift);

			if (!branches.TryGetValue(level - 1, out subLevel))
				subLevel = -1;

			// already obtained
			if (The.Progress.AcceptedMapOffers.Contains(offerId)) {
				offerRoot.RunAnimation("Done");
			} else {
				// Spot is done but not obtained
				if (cityData.IsLevelCompleted(level - 1, subLevel - 1)) {
					offerRoot.RunAnimation("Waiting");
					// widget clicked -> move resources and animate
					offerRoot["Btn"].DraggableClicked(() => {
						// The DraggableClicked handler drops the gift only if the offer id was not
						// already in AcceptedMapOffers.
						if (The.Progress.AcceptedMapOffers.Add(offerId)) {
							DropResources(offerRoot["DropContainer"], gives);
							RefreshPassportGoals();
							offerRoot.RunAnimation("Check");
							DataTracking.FireEventCollectSoft(gives.Art, gives.Tech, gives.Science, gives.GreenGem, "spot", city, level.ToString());

							EconomyTracker.NewEvent(level.ToString(), EconomyTracker.EconomyEventType.CollectSpot, gives, city, The.Progress);
						}
					});
					// When the first gold bunch is awarded for the matching level and branch (both
					// minus one), the spot plays "Unwatched" and then "Watch" after the gold
					// reward. subLevel here is the value captured when the spot was added.
					OnBeforeGoldReward += delegate(int lvl, int subLvl, int goldBunch, bool completedKeyTier, Match.RewardDialogs.ClaimRewards dialog) {
						if (lvl == level - 1 && subLvl == subLevel -1 && goldBunch == 1) {
							offerRoot.RunAnimation("Unwatched");
							OnAfterGoldReward += () => {
								offerRoot.RunAnimation("Watch");
							};
						}
					};
				} else {
					offerRoot.RunAnimation("Unwatched");
				}
			}
		}

		protected virtual IPageSelectionStrategy GetPageSelectionStrategy()
		{
			// By default, the passport opens on this city's page.
			return new OpenCityStrategy(city);
		}

		public void OpenBuildYourIsland()
		{
			// Ignored while the map is already closing.
			if (closing) return;
			OnClosing();
			GlobalMap.TransitToIsland(this);
		}

		public void OpenPassport()
		{
			OpenPassport(GetPageSelectionStrategy());
		}

		public int LockButtons()
		{
			return LockButtons(new[] { (Node)Root });
		}

		private void OpenPassport(IPageSelectionStrategy strategy)
		{
			if (closing) return;
			// Without passport access nothing transitions. The alert appears only when popups are
			// allowed.
			if (!Toolbox.IsPassportAvailable ()) {
				if (CanShowPopups ())
					new AlertDialog("[6491]An Internet connection is required to use Passport. Please try again later.", Layer.Alert);
				return;
			}

			OnClosing();
			leaveMusicOnClose = true;
			The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
			TransitionScreen.Transit(() =>
				new PassportDialog(strategy, (PassportDialog passport) => {
					// The callback refreshes whatever scene is on top at that moment, because this
					// map started closing before the transition. A map refreshes goals and then
					// either money (after purchases) or lives; an island screen refreshes only
					// goals.
					var lastScene = Dialog.Top;
					var map = lastScene as Map;
					if (map != null) {
						map.RefreshPassportGoals();
						if (passport.ResourcesWerePurchased || passport.SuccessfulWorldEventPurchase) {
							map.RefreshMoneyAndResources(false);
						} else {
							map.livesComponent.LivesChanged();
						}
					} else {
						var b = lastScene as IBuildYourIslandScreen;
						if (b != null) {
							b.RefreshGoals();
						}
					}
				})
			);
		}

		private void OpenPassportAtThisCity()
		{
			OpenPassport(GetPageSelectionStrategy());
		}

		protected override void AdjustInterfaceSize()
		{
			base.AdjustInterfaceSize();
			var globalGoalsButton = Root.TryFind<Widget>("UI/GlobalGoalsGroup/BtnGlobalGoals");
			if (globalGoalsButton != null) {
				// The goals button is centred vertically in its parent and moved down 12 units on
				// notch devices.
				globalGoalsButton.Position = new Vector2(
					globalGoalsButton.Position.X,
					globalGoalsButton.Parent.AsWidget.Height / 2f + ((Toolbox.IsIPhoneX() || Toolbox.IsIPhone14()) ? 12 : 0)
				);
			}
		}

		private IEnumerator<object> RefreshMsgGroupTask()
		{
			// Refreshes the message group every 5 seconds for as long as the task is on a task
			// list.
			while (true) {
				RefreshMsgGroup();
				yield return 5.0f;
			}
		}

		private IEnumerator<object> HighlightMessagesTask()
		{
			msgGroup["BtnMessagesGroup"].RunAnimation("NMShow");
			// Yields the group widget between the show animation and the highlight start.
			yield return msgGroup["BtnMessagesGroup"];
			msgGroup["BtnMessagesGroup/Highlight"].RunAnimation("Start");
		}

		private void RefreshMsgGroup()
		{
			// The group is switched to "Connected" only once and then tracked through
			// msgGroupStatus.
			if (msgGroupStatus != MsgGroupStatus.Connected)
			{
				msgGroup.RunAnimation("Connected");
				msgGroupStatus = MsgGroupStatus.Connected;
			}

			var count = Request.GetCount();
			// A higher count starts a highlight, but never while an earlier highlight task is
			// still running.
			if (count > currentMsgCount)
			{
				if (higlightTask == null || higlightTask.Completed)
				{
					higlightTask = Root.Tasks.Add(HighlightMessagesTask());
				}
			}

			currentMsgCount = count;
			msgGroup["CounterGroup"].Visible = count > 0;
			msgGroup["Counter"].Text = count.ToString();
		}

		public List<BasicCollectible> BasicCollectibles => basicCollectibles;
		public bool CanShowDialogs => CanShowPopups();
		public bool CanShowPromo => true;
		public bool SuppressPromoDialog => false;
		public bool CanShowBadge => canShowEoCTournamentBadge;

		public event Action<int, int> KbBuilt;

		bool IMapInternals.IsCityMap => true;

		T IMapInternals.GetBadge<T>()
		{
			return badgeManager.GetFirstBadgeOfType<T>();
		}

		Lives IMapInternals.LivesComponent => livesComponent;

		void IMapInternals.ShowPopups()
		{
		}

		bool IMapInternals.CanShowMapFlowEvents()
		{
			// Map flow events need an open, settled map: not closing, camera still, no arrival or
			// building animations, popups allowed and no async dialog being created.
			return !IsClosed && !closing && !IsCameraFlyingToViewTarget && !ArrivalAnimationsAreRunning && !IsBuildingInProgress && CanShowPopups() && !AsyncDialog.AnyCreating;
		}

		City? IMapInternals.City => city;

		TaskList IMapInternals.Tasks => Root.Tasks;

		protected bool AreAllCollectiblesCompleted()
		{
			// Returns true for an empty collectible list.
			foreach (var c in basicCollectibles) {
				if (!c.Completed) {
					return false;
				}
			}
			return true;
		}

		protected IEnumerator<object> PointOnCharacter(Widget charWidget, string text)
		{
			var aabb = charWidget.CalcAABBInSpaceOf(The.World);
			var diameter = Mathf.Max(aabb.Width, aabb.Height);

			var info = new TutorialInfo {
				Text = text,
				Highlight = TutorialHighlight.Arrow,
				ForcePlacement = TutorialPlacement.Bottom,
				Accent = TutorialAccent.Circle,
				CalcCircleAccentRadius = () => {
					aabb = charWidget.CalcAABBInSpaceOf(The.World);
					diameter = Mathf.Max(aabb.Width, aabb.Height);
					return diameter;
				},
				CalcHighlightRotationAngle = () => 0,
				CalcTargetPoint = () => charWidget.CalcPositionInSpaceOf(The.World),
				CalcHighlightOffset = () => new Vector2(0, -diameter / 2),
				UpdateHighlightEveryFrame = true,
				CloseMode = TutorialCloseMode.TapAnywhere
			};

			yield return ShowTutorialScene(info, city).WaitForDisappear();
		}
	}
}

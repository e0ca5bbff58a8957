/*
 * Adds time gates to the event city map. The level bullets after a built key building stay hidden
 * until the promo unlock start plus the next key building's UnlockedAfter seconds, and a
 * BulletTimer shows the wait. WatchLockedLevels runs once controls are set up: it polls each frame
 * until the gate opens, closes the timer and then asks for the bullets to be shown. The
 * AllBulletsUnhidden override starts the gift animation and a camera task, and that task releases
 * the control lock and the popup block. Building a key building runs a long coroutine that grants
 * rewards, plays the build and map animations and shows the timer again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;
using TravelMatch.Types.Sam;
using ChestBonusExtensions = Match.ChestBonusExtensions;
using NumericExtensions = Lime.NumericExtensions;
using Task = Lime.Task;

namespace Match.ScreensAndDialogs.Map
{
	public class TimedGatesCityMap : EventCityMap
	{
		/// <summary>
		/// The one countdown popup. It is null before the first click and after WatchLockedLevels
		/// clears it, and it may still be set after the popup has closed itself.
		/// </summary>
		private BulletTimer bulletTimer;
		/// <summary>
		/// Set when bullets are shown after a gate opens. CanShowPopups returns false while it is
		/// true, and only ReturnToLastBullet and ShowAvatarJumpTask clear it.
		/// </summary>
		private bool blockedByTimegateAnimations;
		/// <summary>
		/// Input blocker shared by every LockControls and UnlockControls call. At most one exists,
		/// so the first UnlockControls releases it however many locks were requested.
		/// </summary>
		private LockingFrame locker;
		/// <summary>
		/// Set by the build coroutine when every key building is built, and read by MapScaleMax.
		/// </summary>
		private bool isLastKeyBuildingAndRewardSequence;

		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			// Runs as a Root task so it keeps polling frames after setup returns.
			Root.Tasks.Add(WatchLockedLevels);
			SetupLockedKBTutorials();
		}

		private void SetupLockedKBTutorials()
		{
			// Starts at 1, so key building 0 gets no locked-marker tutorial. Key building i maps
			// to the widget RewardAni(i+1), e.g. i=2 gives RewardAni3/Locked.
			for (int i = 1; i < cityConfig.KeyBuildings.Count; i++)
			{
				Node node;
				if (map.TryFind("RewardAni" + (i + 1) + "/Locked", out node))
				{
					var widget = node as Widget;
					widget.Clicked += ShowLockedKBTutorial;
				}
			}
		}

		private void ShowLockedKBTutorial()
		{
			var info = new TutorialInfo()
			{
				Text = "[17657]Reach this spot to receive the gift!",
				CloseMode = TutorialCloseMode.TapAnywhere,
				SamAnimation = TravelMatch.Types.Sam.SamAnimation.OpenClose,
			};
			ShowTutorialScene(info, city);
		}

		protected override void ClickedOnLockedBullet(int level)
		{
			// A negative level comes from GetLastNotBuiltKBIndex when every key building is built,
			// and then no timer is shown.
			if (level < 0)
			{
				return;
			}
			// Integer division picks the key building that gates the next levels, e.g. 23 entries
			// in Levels give index 2.
			int keyBuildingIndex = cityData.Levels.Count / 10;
			KeyBuildingDesc keyBuildingDesc = cityConfig.KeyBuildings[keyBuildingIndex];
			var current = TimeServer.GetTime(false);
			CityUnlockRange unlockRange = city.PromoUnlock();
			// Past this deadline the gate is already open and no timer is needed.
			var until = unlockRange.Begin.AddSeconds(keyBuildingDesc.UnlockedAfter);
			if (current > until)
			{
				return;
			}
			// Clicks toggle the popup: each click opens a new one over the first fading bullet or
			// closes the open one.
			if (bulletTimer == null || bulletTimer.IsClosed)
			{
				bulletTimer = new BulletTimer(city, keyBuildingDesc, map, currentFadingPartBullets.First());
			}
			else
			{
				bulletTimer.Close();
			}
		}

		public override bool AreUncompletedBulletsShouldBeHidden()
		{
			int keyBuildingId = cityData.Levels.Count / 10;
			// keyBuildingId is the next key building; keyBuildingIndex is the one before it, moved
			// up by one for cities with a key building 0. E.g. with 20 levels the id is 2, and the
			// index is 1 without KB0 and 2 with it.
			int keyBuildingIndex = keyBuildingId - 1 + (city.IsCityWithKB0() ? 1 : 0);
			// Null when no later key building is configured, which turns off the time check below.
			var nextKeyBuildingDesc = keyBuildingId <= cityConfig.KeyBuildings.Count - 1 ? cityConfig.KeyBuildings[keyBuildingId] : null;
			if (IsBuildingInProgress)
			{
				return true;
			}
			// Bullets stay hidden while the preceding key building is unbuilt, or while the next
			// one's delay has not passed since the promo unlock start. A zero delay never hides
			// them.
			if (keyBuildingIndex >= 0 && keyBuildingIndex < cityData.KeyBuildings.Count)
			{
				if (!cityData.KeyBuildings[keyBuildingIndex])
				{
					return true;
				}
				if (nextKeyBuildingDesc != null
					&& nextKeyBuildingDesc.UnlockedAfter > 0
					&& TimeServer.GetTime(false) < city.PromoUnlock().Begin.AddSeconds(nextKeyBuildingDesc.UnlockedAfter))
				{
					return true;
				}
			}
			return false;
		}

		private int GetLastNotBuiltKBIndex()
		{
			// Gives the index of the first unbuilt key building, or -1 when all are built.
			int index = -1;
			for (int i = 0; i < cityData.KeyBuildings.Count; i++)
			{
				if (!cityData.KeyBuildings[i])
				{
					index = i;
					break;
				}
			}
			return index;
		}

		private bool IsLastOpenedKBBuilt()
		{
			int keyBuildingLevelId = cityData.Levels.Count / 10;
			// With fewer than 10 levels the id is 0 and the result is false.
			if (keyBuildingLevelId > 0 && cityData.KeyBuildings[keyBuildingLevelId])
			{
				return true;
			}

			return false;
		}

		private IEnumerator<object> WatchLockedLevels()
		{
			// Ends at once unless key building 0 is built.
			if (!cityData.KeyBuildings.Any(item => item) || !cityData.KeyBuildings[0])
			{
				yield break;
			}
			// Waits for any running build so the gate checks below see the final key building
			// state.
			while (IsBuildingInProgress)
			{
				yield return null;
			}
			// Read once. It later decides whether popups are held for the reveal animations.
			bool bulletsAreHidden = (currentFadingPartBullets != null && currentFadingPartBullets.Count != 0);
			// If the gate is closed on entry, the timer opens on its own. Here
			// GetLastNotBuiltKBIndex only needs to give a non-negative level.
			if (IsLastOpenedKBBuilt() && AreUncompletedBulletsShouldBeHidden() && bulletsAreHidden)
			{
				ClickedOnLockedBullet(GetLastNotBuiltKBIndex());
			}
			// Polls every frame until the gate opens.
			while (AreUncompletedBulletsShouldBeHidden())
			{
				yield return null;
			}
			if (bulletsAreHidden)
			{
				// Holds popups until one of the camera tasks started from AllBulletsUnhidden
				// clears the flag.
				blockedByTimegateAnimations = true;
			}
			if (bulletTimer != null)
			{
				bulletTimer.Close();
				bulletTimer = null;
			}
			// Short pause, then waits until no child dialog is open before the bullets are shown.
			yield return 0.5f;
			while (ChildDialog != null)
			{
				yield return null;
			}
			ShowUncompleteBulletsIfNecessary();
		}

		protected override void BulletClicked(int level, int subLevel)
		{
			if (city.IsSingleTierCity() && level < cityData.Levels.Count && !Map.LevelReplayForSingleTierSitiesEnabled)
			{
				// Город с одноуровневыми переходами - не реплеим пройденные уровни,
				// если репеи не включены с нагеса
				return;
			}
			base.BulletClicked(level, subLevel);
		}

		protected override void AllBulletsUnhidden()
		{
			int keyBuildingLevelId = -1;
			// Finds the first unbuilt key building. If none is left, there is no gift to animate
			// and no camera task starts.
			for (int i = 0; i < cityData.KeyBuildings.Count; i++)
			{
				if (!cityData.KeyBuildings[i])
				{
					keyBuildingLevelId = i;
					break;
				}
			}
			if (keyBuildingLevelId == -1)
			{
				return;
			}
			Widget giftButton;
			if (map.TryFind("RewardAni" + (keyBuildingLevelId + 1), out giftButton))
			{
				giftButton.RunAnimation("Start");
			}
			// Until key building 1 is built, the avatar is flown to the first bullet and jumps
			// there; otherwise the camera goes back to the current bullet. Both tasks unlock
			// controls and clear blockedByTimegateAnimations.
			if (!cityData.KeyBuildings[1])
			{
				Root.Tasks.Add(ShowAvatarJumpTask(1f));
			}
			else
			{
				Root.Tasks.Add(ReturnToLastBullet(1f));
			}
		}

		private IEnumerator<object> ReturnToLastBullet(float delay)
		{
			yield return delay;
			var bullet = CurrentBulletButton;
			// The bullet's centre, at half its size, taken into the Map widget's space as the
			// camera target.
			var bulletScreenCoords = bullet.CalcTransitionToSpaceOf(map["Map"]) * (bullet.Size / 2);
			FlyTo(bulletScreenCoords, 60);
			yield return 1f;
			Camera.UnlockDragging();
			UnlockControls();
			blockedByTimegateAnimations = false;
		}

		private IEnumerator<object> ShowAvatarJumpTask(float delay)
		{
			yield return delay;
			var bullet = Root["Bullet_1"];
			var bulletScreenCoords = bullet.CalcTransitionToSpaceOf(map["Map"]) * (bullet.Size / 2);
			FlyTo(bulletScreenCoords, 60);
			yield return 1f;
			Widget arrivalAnimationRoot;
			if (Root.TryFind(ArrivalAnimationName, out arrivalAnimationRoot))
			{
				arrivalAnimationRoot.RunAnimation("JumpAvatarHere");
			}
			yield return 1f;
			Camera.UnlockDragging();
			UnlockControls();
			// Calls the base version directly, so this class's override, which restarts the gift
			// animation and locks controls, does not run.
			base.ArrivalAnimationFinished();
			blockedByTimegateAnimations = false;
		}

		protected override void SetupKeyBuilding_ClickedOnLockedKB(int id)
		{
			List<ChestBonusConfig> rewards = cityConfig.KeyBuildings[id].Reward;
			// Makes the bonuses from the key building's configured rewards, replacing event
			// bonuses where needed, and passes them to a new CityRewardInfo.
			var dialog = new CityRewardInfo(city, ChestBonusExtensions.GenerateBonuses(rewards, false, true).ReplaceEventBonusesIfNeeded());
		}

		protected override IEnumerator<object> ShowHelperKeyBuildingTextTask(int id, Widget anim, bool skipShownCheck = false)
		{
			yield return 0.1f;
			// Waits until the coin effect is gone, this map is the top dialog and no build
			// sequence is running.
			while (coinFlyEffect != null || !IsTopDialog() || kbBuildAnims > 0)
			{
				yield return 0;
			}
			if (!closing)
			{
				// The helper is shown only for key buildings that are unbuilt or past the end of
				// the stored list.
				if (cityData.KeyBuildings.Count <= id || !cityData.KeyBuildings[id])
				{
					Root["RewardAni" + (id + 1)].TryRunAnimation("RewardAnim", "RewardAnimation");
					yield return ShowHelperTextForKeyBuilding(id, anim, skipShownCheck);
				}
			}
		}

		protected override Widget SetupKeyBuilding_CreateBuildButton(int id, Widget buildAnim, Vector2 position, bool seeFirstTime, bool freeKBWithGift)
		{
			// For gift key buildings the GiftBox child of the RewardAni widget serves as the build
			// button, and no new button is made.
			if (!freeKBWithGift)
			{
				return base.SetupKeyBuilding_CreateBuildButton(id, buildAnim, position, seeFirstTime, freeKBWithGift);
			}
			// Reads the city data from progress into a local that hides the field of the same
			// name.
			var cityData = The.Progress.GetCityData(city);
			var giftButton = Root["RewardAni" + (id + 1)];
			var switchWidget = giftButton["GiftBox"];
			// The gift animation plays for key building 0 once arrival has been shown, and for
			// later ones once the previous key building is built.
			if ((cityData.ArrivalShown && id == 0) || (id > 0 && cityData.KeyBuildings[id - 1]))
			{
				giftButton.RunAnimation("Gift");
			}
			if (seeFirstTime)
			{
				showingFirstTimeSeeKBAnimation = true;
			}

			return switchWidget;
		}

		protected override void BulletUnhidden(Widget w)
		{
			base.BulletUnhidden(w);
			// Each shown bullet locks input and dragging while the camera flies to it. The camera
			// tasks started from AllBulletsUnhidden undo both.
			LockControls();
			Camera.LockDragging();
			var bulletScreenCoords = w.CalcTransitionToSpaceOf(map["Map"]) * (w.Size / 2);
			FlyTo(bulletScreenCoords, 60);
		}

		private void LockControls()
		{
			// A second call keeps the existing frame.
			if (locker == null)
			{
				locker = new LockingFrame(Root, Root.Layer, "LockControls", 266);
			}
		}

		private void UnlockControls()
		{
			if (locker != null)
			{
				locker.Dispose();
				locker = null;
			}
		}

		public override float MapScaleMax
		{
			get
			{
				// The maximum scale is doubled only for this one city, and only after its final
				// key building sequence starts.
				if (city == City.TwelveDaysOfChristmas2024 && isLastKeyBuildingAndRewardSequence)
				{
					return base.MapScaleMax * 2f;
				}
				return base.MapScaleMax;
			}
		}

		protected override IEnumerator<object> SetupKeyBuilding_BuildButtonClick(Widget button, int buildingId
			, Widget buildAnimation, Widget cityblockAnimation, Goal goal, List<Widget> descButtons)
		{
			// Input stays locked for the whole build sequence until the UnlockControls call at the
			// end.
			LockControls();
			var desc = cityConfig.KeyBuildings[buildingId];
			if (TutorialScene.Instance != null)
			{
				TutorialScene.Instance.Close(false);
			}
			Widget resourceBar = Root[city.UsingSmallResourceBar() ? "ResBarSmall" : "ResBar"];
			OnBuildBuildingClicked(buildingId);
			// While this is true, WatchLockedLevels waits and AreUncompletedBulletsShouldBeHidden
			// returns true; it is reset after the info dialog.
			IsBuildingInProgress = true;
			StopPlane();
			// Counts running build sequences. ShowHelperKeyBuildingTextTask waits while it is
			// positive.
			kbBuildAnims++;
			// Removing the handler stops a second click. The built flag is set before the rewards,
			// so every later check sees the new state.
			button.Clicked = null;
			cityData.KeyBuildings[buildingId] = true;
			List<ChestBonus> rewardsForKB = null;
			// Rewards are applied at once. Lives updates stay off until the reward dialog has
			// shown, and the loop below waits for that dialog to close.
			if (desc.Reward != null && desc.Reward.Any())
			{
				rewardsForKB = ChestBonusExtensions.GenerateBonuses(desc.Reward, false, true).ReplaceEventBonusesIfNeeded();
				Toolbox.Apply(rewardsForKB, null);
				livesComponent.DisableLivesChanged();
				DataTracking.FireEventCollectChestBonus(rewardsForKB, "kb_reward", city);
				ChildDialog = new CityCompletionRewardDialog(city, rewardsForKB, GiftBoxType.Tier0, true)
				{
					AutoOpen = true,
					Description = "   ",
				};
				ChildDialog.OnAfterShow = () =>
				{
					livesComponent.EnableLivesChanged();
					livesComponent.LivesChanged();
				};
				ChildDialog.Closed += () =>
				{
					(button.Parent.AsWidget).UnlinkAndDispose();
					if (bulletTimer != null)
					{
						bulletTimer.Hide();
					}
					PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(null), rewardsForKB);
				};
				yield return (ChildDialog as AsyncDialog).WaitTillLoaded();
			}
			while (ChildDialog != null && !ChildDialog.IsClosed)
			{
				yield return null;
			}
			goals?.RemoveGoal(goal);
			// Анимация строительства
			int builtKBCount = 0;
			bool isAllKeyBuildingsBuilt = true;
			foreach (var isKeyBuildingBuilt in cityData.KeyBuildings)
			{
				if (isKeyBuildingBuilt)
				{
					builtKBCount++;
				}
				else
				{
					isAllKeyBuildingsBuilt = false;
				}
			}
			var common = map["Common"];
			Widget mapCamera = null;
			string animName = $"{builtKBCount - 1}to{builtKBCount}";
			// Default camera target: the maximum scale at a point 100 units above the build
			// animation.
			float camScale = MapScaleMax;
			var camPos = buildAnimation.CalcPositionInSpaceOf(map) - new Vector2(0, 100);
			// If the map has a Camera node, its Scale and Position keys at the marker's frame
			// replace the target. The scale is the mean of X and Y, clamped to the map's range,
			// e.g. (1.2, 1.4) gives 1.3.
			if (usingMapProgressInsteadOfCityBlocks)
			{
				var foundCamera = common.Nodes.FirstOrDefault(t => t.Id == "Camera");
				if (foundCamera != null)
				{
					mapCamera = foundCamera.AsWidget;
					int frame = common.DefaultAnimation.Markers[animName].Frame;
					if (mapCamera.Animators.TryFind("Scale", out IAnimator scaleAnimator, null))
					{
						var val = scaleAnimator.Keys.FirstOrDefault(f => f.Frame == frame);
						if (val != null)
						{
							var scaleVec = (Vector2)val.Value;
							camScale = NumericExtensions.Clamp((scaleVec.X + scaleVec.Y) / 2f, MapScaleMin, MapScaleMax);
						}
					}
					if (mapCamera.Animators.TryFind("Position", out IAnimator positionAnimator, null))
					{
						var val = positionAnimator.Keys.FirstOrDefault(f => f.Frame == frame);
						if (val != null)
						{
							var pos = (Vector2)val.Value;
							var posInWorld = mapCamera.CalcTransitionToSpaceOf(map["Common"]);
							camPos = common.CalcTransitionToSpaceOf(map).TransformVector(pos);
						}
					}
				}
			}
			SydneySeamanMethod(buildingId);
			SaveViewPosAndApplicationData(true);
			RefreshPassportGoals();

			if (desc.Cost.Any())
			{
				RefreshMoneyAndResources(flags: RefreshFlags.All);
			}
			// Set before ZoomAndFlyTo so that MapScaleMax already uses it.
			isLastKeyBuildingAndRewardSequence = isAllKeyBuildingsBuilt;
			if (!city.UsingNewKeyBuildingAnimation())
			{
				if (city == City.TwelveDaysOfChristmas2024)
				{
					ZoomAndFlyTo(camPos, MapScaleMax, true);
				}
				else
				{
					ZoomAndFlyTo(camPos, camScale, mapCamera == null, false, true, mapCamera == null, false);
				}
			}

			// The skip button appears only after ShowSkipButton is clicked. SkipAniButton speeds
			// up the running animation through animationAccelerator.
			bool skipButtownShown = false;
			skipAnimationGroup.RunAnimation("Def");
			var showSkipWidget = skipAnimationGroup["ShowSkipButton"];
			showSkipWidget.Clicked += () =>
			{
				skipButtownShown = true;
				skipAnimationGroup.RunAnimation("Show");
			};
			var skipWidget = skipAnimationGroup["SkipAniButton"];
			skipWidget.Clicked += () =>
			{
				skipButtownShown = false;
				animationAccelerator.Accelerate();
				skipAnimationGroup.RunAnimation("Hide");
			};
			// Input is limited to the skip group while the build animation plays, and released
			// after it.
			skipAnimationGroup.Input.RestrictScope();
			animationAccelerator.RunAnimation(buildAnimation, "Start");
			OnKeyBuildingBuildAnim(buildingId);

			DisableBackButtonHandling = true;
			yield return buildAnimation;
			foreach (var buildingDescBtn in descButtons)
			{
				buildingDescBtn.Visible = true;
			}
			DisableBackButtonHandling = false;
			skipAnimationGroup.Input.DerestrictScope();
			if (skipButtownShown)
			{
				skipButtownShown = false;
				skipAnimationGroup.RunAnimation("Hide");
			}
			else
			{
				skipAnimationGroup.RunAnimation("Hidden");
			}
			// For the final key building the map animation runs before the info dialog; otherwise
			// it runs after the block animation starts.
			if (isAllKeyBuildingsBuilt)
			{
				yield return AnimateMapAfterKeyBuildingBuilt(buildingId, cityblockAnimation, common, animName);
			}
			if (!city.IsTwoStageKeybuildingConstruction(buildingId))
			{
				yield return ShowBuildingInfoAfterConstructionTask(buildingId, rewardsForKB);
			}
			InitPlane();
			if (city == City.MagicalTbilisi)
			{
				Toolbox.LogCustomPlacement($"sydney_kb{buildingId}_built");
			}
			IsBuildingInProgress = false;
			yield return AfterKeyBuildingConstructedTask(buildingId, isAllKeyBuildingsBuilt);
			if (EnableMasks() && city != City.Casablanca)
			{
				gridTransitionFromSprite = gridUnlocked.MaskSprite;
				gridTransitionFromMask = gridUnlocked.CellMask;
				gridTransitionFraction = 1f;
				UpdateGridMask();
			}
			// цветение
			if (cityblockAnimation != null)
			{
				cityblockAnimation.RunAnimation("Ani");
				// After the block animation ends, the hidden timer is shown again, or a new one
				// opens for the next gate. Level buildingId*10 is never negative, so
				// ClickedOnLockedBullet does not return early on it.
				cityblockAnimation.AnimationStopped += () =>
				{
					if (bulletTimer != null)
					{
						bulletTimer.Show();
					}
					else if (currentFadingPartBullets != null && currentFadingPartBullets.Any())
					{
						ClickedOnLockedBullet(buildingId * 10);
					}
				};
			}
			if (!isAllKeyBuildingsBuilt)
			{
				yield return AnimateMapAfterKeyBuildingBuilt(buildingId, cityblockAnimation, common, animName);
			}
			kbBuildAnims--;
			UnlockControls();
		}

		protected override IEnumerator<object> AnimateMapAfterKeyBuildingBuilt(int buildingId, Widget cityblockAnimation, Widget common, string animName)
		{
			// With a camera target widget the sequence runs without waiting. Otherwise the
			// coroutine waits for the Common animation, then shows the timer the same way as the
			// block animation handler.
			if (usingMapProgressInsteadOfCityBlocks)
			{
				if (Camera.CameraTargetWidget != null)
				{
					StartAnimatedSequence(common, () => StopAnimatedSequence(), animName);
				}
				else
				{
					common.RunAnimation(animName);
					yield return common;
					if (bulletTimer != null)
					{
						bulletTimer.Show();
					}
					else if (currentFadingPartBullets != null && currentFadingPartBullets.Any())
					{
						ClickedOnLockedBullet(buildingId * 10);
					}
				}
			}
		}

		public override IEnumerator<object> ShowBuildingInfoAfterConstructionTask(int buildingId, List<ChestBonus> rewards = null)
		{
			// Tries again each frame until popups are allowed, and stops when the map is closing.
			// If a BuildingInfo is already open, it only waits for that dialog to disappear.
			while (!closing)
			{
				if (ChildDialog != null && ChildDialog is BuildingInfo)
				{
					yield return ChildDialog.WaitForDisappear();
					break;
				}
				var hasRewardsToCollect = true;
				if (CanShowPopups())
				{
					ChildDialog = new BuildingInfoNew(city, buildingId, () => OnKeyBuildingInfoDialogClosed(buildingId, true), hasRewardsToCollect);
					yield return 0.25f;
					OnBuildingInfoOpenedAfterConstruction(buildingId);
					// A null ChildDialog after the short delay ends the task without waiting.
					if (ChildDialog == null)
					{
						break;
					}
					yield return ChildDialog.WaitForDisappear();
					break;
				}
				else
				{
					yield return 0;
				}
			}
		}

		protected override bool SetupArrival()
		{
			bool firstTime = base.SetupArrival();
			// first key building
			if (!firstTime && !cityData.KeyBuildings[0])
			{
				HighlightKeyBuilding(0);
			}
			return firstTime;
		}

		protected override void ArrivalAnimationBegun()
		{
			// Key building 0's gift button is turned off and reset to its default pose while
			// arrival plays; the Gift marker action turns it back on.
			Root["RewardAni1"].Enabled = false;
			Root["RewardAni1"].RunAnimation("Def");
			Root["RewardAni1"].ApplyAnimationImmediately();
			base.ArrivalAnimationBegun();
		}

		protected override void ArrivalAnimationFinished()
		{
			var giftButton = Root["RewardAni1"];
			giftButton.RunAnimation("Start");
			LockControls();
			// Controls stay locked until the Start animation reaches the Gift marker. The marker
			// action then highlights key building 0 and unlocks controls.
			giftButton.DefaultAnimation.Markers["Gift"].CustomAction = () =>
			{
				Root["RewardAni1"].TryRunAnimation("RewardAnim", "RewardAnimation");
				HighlightKeyBuilding(0);
				giftButton.Enabled = true;
				UnlockControls();
			};
		}

		public bool HighlightKeyBuilding(int id)
		{
			var animation = map[$"RewardAni{id + 1}"];
			if (TutorialScene.Instance != null)
			{
				return false;
			}
			string helperMessage = city.BuildingHelperMessage(id);
			if (helperMessage == null)
			{
				throw new Exception("No message found for kb: " + id);
			}
			List<bool> shownKbs = cityData.ShownKeyBuildingsInvitations;
			// Pads the list with false so index id exists, e.g. Count 1 and id 2 add two entries.
			while (id >= shownKbs.Count)
			{
				shownKbs.Add(false);
			}
			shownKbs[id] = true;
			TutorialInfo info = new TutorialInfo
			{
				Text = helperMessage,
				Highlight = TutorialHighlight.Arrow,
				CalcHighlightOffset = () => new Vector2(0, -60),
				Accent = TutorialAccent.Circle,
				ForcePlacement = TutorialPlacement.Bottom,
				UpdateHighlightEveryFrame = true,
				CalcTargetPoint = () => animation.CalcPositionInSpaceOf(The.World),
				CloseMode = TutorialCloseMode.ClickThrough,
				ReleaseCallback = tutorial => animation.Input.DerestrictScope(),
				CalcHighlightRotationAngle = () => 0,
				SamAnimation = SamAnimation.OpenClose,
				CalcCircleAccentRadius = () =>
				{
					var aabb = animation.CalcAABBInSpaceOf(The.World);
					return Mathf.Max(aabb.Width, aabb.Height);
				},
			};
			ZoomAndFlyTo(animation, -1f);
			// Input is limited to the building until the tutorial's ReleaseCallback releases it.
			animation.Input.RestrictScope();
			ShowTutorialScene(info, city);
			return true;
		}

		protected override bool HandleAndroidBackButton()
		{
			if (!cityData.KeyBuildings[0])
			{
				// Не закрываем диалог города до закрытия первого КС
				return true;
			}

			return base.HandleAndroidBackButton();
		}

		protected override IEnumerator<object> CityCompletionTask()
		{
			yield return null;
			Camera.ResetDragging();
			yield return StartNextTownTransition();
			// The reward is marked claimed only after the next-town transition finishes.
			cityData.ClaimedReward = true;
			FireEventCityEnd();
		}

		protected override IEnumerator<object> HighlightKbWithTutorialTask(Widget anim, string text)
		{
			LockControls();
			var info = new TutorialInfo()
			{
				Text = text,
				Highlight = TutorialHighlight.None,
				CalcHighlightOffset = () => new Vector2(0, -60),
				CalcTargetPoint = () => anim.CalcPositionInSpaceOf(The.World),
				Accent = TutorialAccent.Circle,
				CloseMode = TutorialCloseMode.TapAnywhere,
				UpdateHighlightEveryFrame = true,
				ReleaseCallback = _ =>
				{
					// On release the lock is lifted and the building's click handler runs, unless
					// the map is closing.
					if (!closing && anim != null)
					{
						UnlockControls();
						anim.Clicked.SafeInvoke();
					}
				},
				CalcCircleAccentRadius = () =>
				{
					var aabb = anim.CalcAABBInSpaceOf(The.World);
					return Mathf.Max(aabb.Width, aabb.Height);
				},
				SamAnimation = SamAnimation.OpenClose,
			};
			ZoomAndFlyToFromGoal(anim);
			// The tutorial appears only after the camera has finished flying.
			yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget);
			TutorialScene tutorial = ShowTutorialScene(info, city);
			yield return null;
			yield return tutorial.Dialog.WaitForDisappear();
		}

		public override bool CanShowPopups()
		{
			// The time gate flag blocks popups on top of the base checks.
			return base.CanShowPopups() && !blockedByTimegateAnimations;
		}
	}
}

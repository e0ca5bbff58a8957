/*
 * Runs the map's side of a finished level. HandleGoldReward rewinds the gold counter, picks which
 * coin sprites fly, decides whether a build plate unlocks, and attaches closures to the reward
 * dialog's afterClose that run the worker, plate or marathon sequences. Marathon rewards are
 * claimed by coroutine tasks that wait until the map is on top and idle. They share the
 * marathonRewardClaiming flag so the catch-up task waits while a claim is running. The rest covers
 * key-building hint state, spline retiming for the worker run, scale limits with rubber-band
 * damping, character clicks and a queue that runs tasks one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Sam;
using D = Match.DataTracking;
using Match.HintsAndTutorials;
using Match.RewardDialogs;
using Match.Sounds;
using Match.Tournament;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		protected void HandleGoldReward (ClaimRewards dialog, int level, int subLevel, int goldBunch, int extraCoins, int rewardedVideoPercentage)
		{
			// Stays 0 for any goldBunch outside 1..3, so such a call adds no base gold.
			int nonBoostedCoreReward = 0;
			if (goldBunch == 1) {
				nonBoostedCoreReward = 10;
			} else if (goldBunch == 2) {
				nonBoostedCoreReward = 30;
			} else if (goldBunch == 3) {
				nonBoostedCoreReward = 60;
			}
			if (rewardedVideoPercentage != 0) {
				// The animation task is given the unboosted amount, because the boost is only
				// added on the next line.
				Root.Tasks.Add (AnimateRewardDialogRewardVideoPercentageTask (dialog, goldBunch, nonBoostedCoreReward, rewardedVideoPercentage));
				// Example: 30 coins at 50% gives 30 + (int)15.0 = 45. Truncation drops fractions,
				// so 10 coins at 25% gives 12, not 12.5.
				nonBoostedCoreReward += (int)(nonBoostedCoreReward * (rewardedVideoPercentage / 100f));
			}
			// In a locked tier the dialog shows zero bunches, even though the counter below still
			// rewinds.
			dialog.SetGoldReward (NormalLevelTracker.TierLocked (city, level) ? 0 : goldBunch);
			// The counter starts at the balance minus the boosted reward and the extra coins. This
			// is the pre-reward balance if The.Progress.Gold already includes them.
			scoreGold.Reset (The.Progress.Gold - nonBoostedCoreReward - extraCoins);
			// Cleared so the coin-collected animation can play again for this reward.
			playedCoinCollectedAnim = false;
			this.coinFlyEffect = Root ["CoinFlyEffect"];
			this.coinFlyEffectSource = GetBullet (level, subLevel) ["Gold"] ["Gold" + goldBunch];
			// Sprites Gold1..Gold6 are toggled: bunch 1 shows only Gold4, bunch 2 shows
			// Gold3–Gold5, and bunch 3 shows Gold1–Gold6. Gold7 is never shown, and any other
			// bunch hides them all.
			for (int i = 1; i < 8; i++) {
				this.coinFlyEffect ["Gold" + i].Visible =
					(goldBunch == 1 && i == 4) ||
				(goldBunch == 2 && i >= 3 && i <= 5) ||
				(goldBunch == 3 && i >= 1 && i <= 6);
			}
			// A plate is only considered for main-path bullets (subLevel < 0) whose bunch equals
			// key tier + 1. Example: key tier 1 needs exactly 2 bunches.
			bool showPlate = (subLevel < 0) && (goldBunch == ((levels.GetKeyTier (level)) + 1));
			bool playBulletAnimation = goldBunch == 3;
			// Both marathon values are -1 unless this is a main bullet's first bunch. At -1 the
			// medal and flag animations are skipped and ClaimMarathonRewardTask does nothing.
			int marathonLevel = IsMarathonActive() && subLevel < 0 && goldBunch == 1 ? GetMarathonLevel(level) : -1;
			int marathonTarget = IsMarathonActive() && subLevel < 0 && goldBunch == 1 ? GetMarathonTarget(level) : -1;
			Widget plate = null;
			Widget plateRoad = null;
			bool unlockPlate = false;
			ResourceBuildingType buildType = GetResourceBuildingTypeForLevel(level);
			int resourceBuildingId = GetResourceBuildingIdForLevel(level);
			// A negative id means the level has no resource building, so only the later checks can
			// clear showPlate.
			ResourceBuilding resourceBuilding = resourceBuildingId >= 0 ? cityData.ResourceBuildings[resourceBuildingId] : null;
			if (showPlate && resourceBuilding != null && resourceBuilding.AlreadyBuilt) {
				showPlate = false;
			}
			// Resource Exchange has a separate Building
			if (showPlate && IsResourceExchangeLevel(level)) {
				if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange")) {
					showPlate = false;
				}
			}
			if (showPlate && buildType == ResourceBuildingType.GreenGemFactory && The.Progress.IsGreenGemFactoryConstructed()) {
				showPlate = false;
			}
			// This runs after every other check, so it forces the plate on even when an earlier
			// step cleared it.
			if (city == City.Tokyo && !Toolbox.TokyoReplacedWithShanghai() && level == CasinoUnlockLevel && subLevel == 2 && goldBunch == 1) {
				//  We remove the casino in Tokyo, so cheat to show a plate in it's place on level 71
				showPlate = true;
			}
			// Subscribers see the final showPlate value before any plate widget is touched.
			if (OnBeforeGoldReward != null) {
				OnBeforeGoldReward (level, subLevel, goldBunch, showPlate, dialog);
			}
			if (showPlate) {
				// Levels are grouped in tens. Example: level 37 uses ExtendedBuildPlate3 and road
				// node "35".
				int plateRoadId = level / 10;
				var plateWidget = map.TryFindNode (string.Format ("ExtendedBuildPlate{0}", plateRoadId));
				// If the plate node is missing, unlockPlate stays false and afterClose takes the
				// bullet and marathon branch instead.
				if (plateWidget != null) {
					if (IsResourceExchangeLevel(level) || buildType == ResourceBuildingType.ResourceExchange)
						dialog.SetTierReward ("ExchangeMarket");
					else if (buildType == ResourceBuildingType.Casino)
						dialog.SetTierReward ("SlotMachine");
					else if (buildType == ResourceBuildingType.GreenGemFactory)
						dialog.SetTierReward ("GreenGem");
					else
						dialog.SetTierReward ("ResourceBuilding");
					plate = plateWidget as Widget;
					// Swaps the Counter and CounterNew texts on the plate.
					string temp = plate ["Counter"].Text; plate ["Counter"].Text = plate ["CounterNew"].Text; plate ["CounterNew"].Text = temp;
					var roads = map.TryFindNode ("Roads");
					if (roads != null) {
						plateRoad = roads.Find<Widget> ((plateRoadId * 10 + 5).ToString ());
					}
					// Only a plate currently in "Unlocked" advances and drives the unlock
					// sequence. handlingRunningWorker is set for any found plate, whether or not
					// it unlocks.
					if (plate.CurrentAnimation == "Unlocked") {
						plate.RunAnimation ("Enabled");
						unlockPlate = true;
						if (plateRoad != null) {
							plateRoad.RunAnimation ("Unwatched");
						}
					}
					handlingRunningWorker = true;
				}
			}
			System.Action afterBulletAnimation = delegate
			{
				ShowHintAfterLevelCompleted (subLevel);
			};
			Widget bullet = GetBullet (level, subLevel);
			Widget bulletGroup = bullet["BulletGroup"];
			if (playBulletAnimation) {
				bulletGroup.RunAnimation ("Normal");
			}
			// Medal and flag are put in Idle here so AutoHideMarathonBullet can later play their
			// Hide animation.
			if (marathonTarget >= 0) {
				string medalNormalAnimation = GetMarathonMedalName (marathonTarget);
				Widget medalGroup = bullet ["Marathon"] ["MedalGroup"];
				medalGroup ["Medal"].RunAnimation (medalNormalAnimation);
				medalGroup.RunAnimation ("Idle");
			}
			if (marathonLevel > 0) {
				string flagNormalAnimation = GetMarathonFlagNameByLevel (level);
				Widget flagGroup = bullet ["Marathon"] ["FlagGroup"];
				flagGroup ["Flag"].RunAnimation (flagNormalAnimation);
				flagGroup.RunAnimation ("Idle");
			}
			// Passed to the marathon claim and skips the hint check when a plate was shown.
			Action afterMarathonReward = delegate
			{
				if (!showPlate) {
					CheckForNextHints ();
				}
			};
			// Coin Click etc. is blocked by dialog, so we have to follow some paths due to limitations.
			dialog.afterClose   += delegate {
				if (unlockPlate) {
					int plateRoadId = level / 10;
					// Bunches below the configured minimum skip the worker walk and reveal the
					// building at once.
					if (goldBunch >= The.Config.PlateShowWorkerMinimalStars) {
						System.Action workerRunStopHandler = null;
						Action completed = delegate {
							// The worker variant cycles 1..3 by key tier. Example: tier 4 gives (4
							// % 3) + 1 = 2.
							var workerGroup = GetWorkerForPlate (plate, (levels.GetKeyTier (level) % 3) + 1);
							int plateLocalVar = plateRoadId;
							workerRunStopHandler = delegate {
								plate.RunAnimation ("ShowLabel");
								var builtBuilding = new Highlight (cityData.ResourceBuildings [plateLocalVar]);
								builtBuilding.ShowPlusOne (city);
								builtBuilding.MarkAsWatched (city);
								// The transfer task ends with CheckForNextHints, so hints appear
								// only after the worker finishes.
								tasks.Add (new TransferWorkerTask (workerGroup, buildType, CheckForNextHints));
								AnimateProgressInHud ();
								FireKontagentEventOnLevelComplete (level);
							};
							RunLittleWorker (workerGroup, level, subLevel, plate, workerRunStopHandler);
						};
						// Deferred until the map is the top dialog with no tutorial and no camera,
						// polled by WaitForUnlockTask.
						WaitForUnlock (completed);
					} else {
						plate.RunAnimation ("ShowLabel");
						New ();
						BrandNewBuilding (city, new Hint (plate.TryFindNode ("Building")), cityData.ResourceBuildings [plateRoadId],
							CheckForNextHints);
						AnimateProgressInHud ();
						FireKontagentEventOnLevelComplete (level);
					}
				} else {
					if (playBulletAnimation) {
						ShowPlusOne (bullet, level, afterBulletAnimation);
					}
					// Queued even with -1 marathon values; in that case the task only takes and
					// releases the locking frame.
					tasks.Add (ClaimMarathonRewardTask (bullet, marathonTarget, marathonLevel, level, afterMarathonReward));
					CheckForMarathonCompletedHint ();
					CheckForNextHints ();
				}
			};
		}

		/// <summary>
		/// Returns null for an out-of-range or already-built index, otherwise whether the cost is
		/// fully covered.
		/// </summary>
		private System.Nullable<bool> IsEnoughResourcesToBuildKb(int kbIndex) {
			if (kbIndex >= 0 && kbIndex < cityData.KeyBuildings.Count && kbIndex < cityConfig.KeyBuildings.Count &&
				!cityData.KeyBuildings[kbIndex]) {
				var kb = cityConfig.KeyBuildings[kbIndex];
				Resources lack = Resources.CalcLack(cityData.Resources, kb.Cost);
				if (lack.Any()) {
					return false;
				}

				return true;
			}
			return null;
		}

		/// <summary>
		/// When the level count is a multiple of 10, the newest key building is at count/10 − 1.
		/// Example: 30 levels gives index 2, and new Sydney adds 10 first, so 20 levels also gives
		/// index 2. If that building is unbuilt and affordable, the goal gets priority 8, its
		/// highlights start, and the method returns true. Otherwise the goal drops to 0, highlights
		/// stop, and it returns false.
		/// </summary>
		private bool UpdateKeyBuildingHintState() {
			var levelsCount = cityData.Levels.Count;
			if (city.IsSydneyNew()) levelsCount += 10;
			int btnIndex = -1;
			if (levelsCount % 10 == 0) {
				// That mean kb unlocked 
				var kbIndex = levelsCount / 10 - 1;
				btnIndex = kbIndex;
				if (kbIndex >= 0 && kbIndex < cityData.KeyBuildings.Count && kbIndex < cityConfig.KeyBuildings.Count &&
					!cityData.KeyBuildings[kbIndex]) {
					var kb = cityConfig.KeyBuildings[kbIndex];
					var lack = Resources.CalcLack(cityData.Resources, kb.Cost);
					if (!lack.Any()) {
						// Enough resources
						if (goals != null) {
							goals.EnoughResourcesToBuildKb = true;
							Goal goal = goals.GetGoals("BuildKB").FirstOrDefault();
							if (goal != null) {
								goal.priority = 8f;
								goals.Resize();
								var feedbackNode = goal.Slot.TryFind<Widget>("BuildReadyHighlight");
								if (feedbackNode != null) feedbackNode.TryRunAnimation("Start");
							}
						}

						Widget readyPlate = Root.TryFind<Widget>("BtnResourse_{0}", kbIndex);
						if (readyPlate != null && readyPlate.Parent != null) {
							Widget readyBg = readyPlate.Parent.TryFind<Widget>("BuildReadyHighlight");
							// Restarts the highlight only when it is not already running, so
							// repeated calls don't replay it.
							if (readyBg != null && readyBg.CurrentAnimation != "Start") {
								readyBg.RunAnimation("Start");
							}
						}
						return true;
					}
				}
			}
			// Reached when the count is not a multiple of 10, the index is out of range, the
			// building is built, or resources are short.
			if (goals != null) {
				goals.EnoughResourcesToBuildKb = false;
				Goal buildNewKBGoal = goals.GetGoals("BuildKB").FirstOrDefault();
				if (buildNewKBGoal != null) {
					buildNewKBGoal.priority = 0f;
					goals.Resize();
					var feedbackNode = buildNewKBGoal.Slot.TryFind<Widget>("BuildReadyHighlight");
					if (feedbackNode != null) feedbackNode.TryRunAnimation("Stop");
				}
			}

			// btnIndex is only set on a multiple of 10, so the plate highlight is stopped only in
			// that case.
			if (btnIndex != -1) {
				Widget kbplate = Root.TryFind<Widget>("BtnResourse_{0}", btnIndex);
				if (kbplate != null && kbplate.Parent != null) {
					Widget kbbg = kbplate.Parent.TryFind<Widget>("BuildReadyHighlight");
					if (kbbg != null) {
						kbbg.RunAnimation("Stop");
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Shows the "enough resources" message at most once per key-building level. It is recorded
		/// by the 1-based kbLevel and saved immediately. It is blocked while progressAdvancedBranch
		/// is -1, and returns true only when the message task was added.
		/// </summary>
		private bool TryShowKeyBuildingHint() {
			var levelsCount = cityData.Levels.Count;
			if (city.IsSydneyNew()) levelsCount += 10;
			if (levelsCount % 10 == 0) {
				// That mean kb unlocked 
				int kbLevel = levelsCount / 10;
				int kbIndex = kbLevel - 1;
				if (kbIndex >= 0 && kbIndex < cityData.KeyBuildings.Count && kbIndex < cityConfig.KeyBuildings.Count) {
					var built = cityData.KeyBuildings[kbIndex];
					var shownForKB = cityData.KeyBuildingEnoughResourcesMessageShownFor.Contains(kbLevel);
					if (!built && !shownForKB) {
						var kb = cityConfig.KeyBuildings[kbIndex];
						Resources lack = Resources.CalcLack(cityData.Resources, kb.Cost);
						bool messageLocked = progressAdvancedBranch == -1;
						if (!lack.Any() && !messageLocked && map != null) {
							var kbbutton = map.TryFind<Widget>("BtnResourse_{0}", kbIndex);
							if (kbbutton != null) {
								Root.Tasks.Add(ShowEnoughResourcesForKbMessage(kbbutton));
								cityData.KeyBuildingEnoughResourcesMessageShownFor.Add(kbLevel);
								The.ApplicationData.Save();
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		private void ShowMarathonShare() {
			string caption = "[12011]I've completed marathon in {0}".Localize(city.GetLocalizationName("P"));
			string confirmationText = "[37]Yeah!".Localize();

			const string spreadFacebookMessage = "[15022]Congratulations! Would you like to share with your friends on Facebook?";
			// The share prompt only appears when the social manager returns an id.
			if (The.SocialManager.GetFacebookId() != null) {
				new MapHelperMessage(spreadFacebookMessage, Animation.HappyJump, image: "Marathon.png", confirmationText: confirmationText, caption: caption,
					map: city, autoHide: false, bubbleMessage: false);
			}
		}

		/// <summary>
		/// A catch-up claim: it waits one second, then while another claim runs. It then claims,
		/// one after another, each unrewarded target whose level was passed. Example: start 11 and
		/// target 5 need 11 + 5 − 1 = 15 &lt; level count, i.e. at least 16 levels. With a null
		/// bullet, no bullet animation plays and money is refreshed directly.
		/// </summary>
		private IEnumerator<object> ClaimUnclaimedMarathonRewardTask() {
			yield return 1.0f;
			while (marathonRewardClaiming) {
				yield return null;
			}
			if (IsMarathonActive()) {
				int[] targets = The.Config.GetMarathonTargets();
				for (int i = 0; i < targets.Length; i++) {
					if (!The.Progress.RewardedMarathonTargets.Contains(i) && The.Progress.MarathonStartLevel + targets[i] - 1 < cityData.Levels.Count) {
						yield return ClaimMarathonRewardTask(null, i, -1, -1, null);
					}
				}
			}
		}

		/// <summary>
		/// Holds a LockingFrame for its whole run. With a bullet it locks bullets and buttons
		/// around a 1.5 s pause, the hide animation and 0.5 s. Only a target ≥ 0 pays out, after
		/// waiting for an idle, top-most map.
		/// </summary>
		private IEnumerator<object> ClaimMarathonRewardTask(Widget bullet, int marathonTarget, int marathonLevel, int level, Action onFinish) {
			using (new LockingFrame (Root, Root.Layer)) {
				if (marathonTarget >= 0 || marathonLevel > 0) {
					if (marathonTarget >= 0) {
						// Set before any waiting so ClaimUnclaimedMarathonRewardTask holds off
						// until this claim ends.
						marathonRewardClaiming = true;
					}
					if (bullet != null) {
						LockBullets (BulletLockKey.MarathonRewardSequence);
						int lockButtonsKey = LockButtons ();
						yield return 1.5f;
						// Yields whichever node AutoHideMarathonBullet started hiding last, or the
						// bullet itself.
						yield return AutoHideMarathonBullet (bullet, level);
						yield return 0.5f;
						UnlockBullets (BulletLockKey.MarathonRewardSequence);
						UnlockButtons (lockButtonsKey);
					}
					if (marathonTarget >= 0) {
						while (
							!IsTopDialog () || camera != null || lockDragging || flyingToViewTarget || closing
						) {
							yield return null;
						}
						// Guards against paying the same target twice, for example when both claim
						// tasks reach it.
						if (!The.Progress.RewardedMarathonTargets.Contains (marathonTarget)) {
							List<ChestBonus> reward = The.Config.GetMarathonReward(marathonTarget).Select(b => b.TryGenerateBonus()).ToList();
							Resources resources = Resources.Zero;
							List<ChestBonus> otherBonuses = new List<ChestBonus>();
							// Currency bonuses are summed into one Resources value; any other
							// bonus type is applied separately through Toolbox.Apply.
							foreach (ChestBonus bonus in reward) {
								switch (bonus.Type) {
									case ChestBonusType.Coins:
										resources.Gold += bonus.Amount;
										break;
									case ChestBonusType.Tech:
										resources.Tech += bonus.Amount;
										break;
									case ChestBonusType.Science:
										resources.Science += bonus.Amount;
										break;
									case ChestBonusType.Art:
										resources.Art += bonus.Amount;
										break;
									case ChestBonusType.GreenGems:
										resources.GreenGem += bonus.Amount;
										break;
									default:
										otherBonuses.Add(bonus);
										break;
								}
							}
							Toolbox.Apply(otherBonuses);
							ApplyResources(resources, true);
							// Target index 2 is the last one, so claiming it marks the marathon
							// completed and bumps the count.
							if (marathonTarget == 2) {
								The.Progress.MarathonCompleted = true;
								The.Progress.MarathonCompleteCount++;
							}
							The.Progress.RewardedMarathonTargets.Add (marathonTarget);
							// Progress is saved before the reward dialog appears, so the claim
							// persists even if the dialog is never closed.
							The.ApplicationData.Save();
							foreach (ChestBonus bonus in reward) {
								Kontagent.FireEvent (bonus.Type.ToString (), bonus.Amount, 1, "economy", "marathon", "", new bf<string>(marathonTarget.ToString ()));
							}
							D.FireEventCollectChestBonus(reward, "marathon", city);
							// The callback drops resources from 50 units above the bullet, or just
							// refreshes counters when there is no bullet.
							yield return new MarathonReward (city, GetMarathonMedalName(marathonTarget), reward, () => {
								if (bullet != null) {
									SetupGenericGoldContainer (bullet, new Vector2 (0, -50));
									DropResources (genericGoldContainer, resources, Resources.One*30, false, true);
								} else {
									RefreshMoneyAndResources();
								}
								LivesChanged ();
							}).WaitForDisappear ();
						}
						// Also reached when the target was already rewarded, so the flag always
						// clears and onFinish still runs.
						marathonRewardClaiming = false;
						onFinish.SafeInvoke ();
					}
				}
			}
		}

		/// <summary>
		/// Hides the flag, then the medal. It returns the medal group if both apply, the flag group
		/// if only the flag does, else the bullet.
		/// </summary>
		private Widget AutoHideMarathonBullet(Widget bullet, int level) {
			int marathonLevel = GetMarathonLevel(level);
			int marathonTarget = GetMarathonTarget(level);
			Widget lastNode = null;
			if (marathonLevel > 0) {
				string flagNormalAnimation = GetMarathonFlagNameByLevel(level);
				Widget flagGroup = bullet["Marathon"]["FlagGroup"];
				flagGroup["Flag"].RunAnimation(flagNormalAnimation);
				flagGroup.RunAnimation("Hide");
				lastNode = flagGroup;
			}
			if (marathonTarget >= 0) {
				string medalNormalAnimation = GetMarathonMedalName(marathonTarget);
				Widget medalGroup = bullet["Marathon"]["MedalGroup"];
				medalGroup["Medal"].RunAnimation(medalNormalAnimation);
				medalGroup.RunAnimation("Hide");
				lastNode = medalGroup;
			}
			return lastNode ?? bullet;
		}

		private bool IsMarathonActive() {
			return The.Progress.IsMarathonActive (city);
		}

		/// <summary>
		/// The start level and marathon level MarathonTarget3 − 1 show "Start", and a negative
		/// marathon level gives null. Below that, levels under Target1 are Bronze, under Target2
		/// Silver, and the rest Gold. Example: with Target1 5 and Target2 10, marathon level 7 is
		/// Silver.
		/// </summary>
		private string GetMarathonFlagNameByLevel(int level) {
			if (level == The.Progress.MarathonStartLevel) {
				return "Start";
			}
			int marathonLevel = GetMarathonLevel (level);
			if (marathonLevel < 0) {
				return null;
			}
			if (marathonLevel == (The.Config.MarathonTarget3 - 1)) {
				return "Start";
			}
			if (marathonLevel >= 0 && marathonLevel < The.Config.MarathonTarget1) {
				return "Bronze";
			} else if (marathonLevel >= The.Config.MarathonTarget1 && marathonLevel < The.Config.MarathonTarget2) {
				return "Silver";
			} else {
				return "Gold";
			}
		}

		/// <summary>
		/// Target indices 1 and 2 map to Silver and Golden; 0, -1 and any other value give Bronze.
		/// </summary>
		private string GetMarathonMedalName(int target) {
			switch(target) {
				case 1:
					return "Silver";
				case 2:
					return "Golden";
				default:
					return "Bronze";
			}
		}

		private int GetMarathonTarget(int level) {
			return The.Progress.GetMarathonTarget (city, level);
		}

		private int GetMarathonLevel(int level) {
			return The.Progress.GetMarathonLevel (city, level);
		}


		// Setup Spline and adjust AnimGroup: scale Markers when spline length change.
		protected Vector2 SetupSplinyThing(Widget animGroup, Vector2? from, Vector2? to) {
			// Keeps the run speed while moving the spline ends: newDuration = oldDuration /
			// oldLength × newLength. Example: 20 frames over 100 px stretched to 250 px gives 50
			// frames, so keys and markers at or after End shift by 30. Shorter paths keep the old
			// timing. Points are stored normalized, hence the scaling by spline.Size. The returned
			// value is the new start-to-end vector.
			Widget spline = animGroup["Spline"];
			SplinePoint sp1 = spline.Find<SplinePoint>("Start");
			SplinePoint sp2 = spline.Find<SplinePoint>("End");
			int splineBegin = animGroup.Markers.Find("Begin").Frame;
			int splineEnd = animGroup.Markers.Find("End").Frame;
			int oldDuration = splineEnd - splineBegin;
			float oldLength = (sp2.Position * spline.Size - sp1.Position * spline.Size).Length;
			Vector2 sp1NewPos = from ?? sp1.Position * spline.Size;
			Vector2 sp2NewPos = to ?? sp2.Position * spline.Size;
			Vector2 newLengthSize = sp2NewPos - sp1NewPos;
			int newDuration = (int)(oldDuration / oldLength * newLengthSize.Length);
			if (newDuration > oldDuration) {
				int deltaDuration = newDuration - oldDuration;
				foreach (Node child in animGroup.Nodes) {
					foreach (var animator in child.Animators) {
						foreach (var key in animator.Keys) {
							if (key.Frame >= splineEnd) key.Frame += deltaDuration;
						}
					}
				}
				foreach (var marker in animGroup.Markers) {
					if (marker.Frame >= splineEnd) marker.Frame += deltaDuration;
				}
			}
			sp1.Position = sp1NewPos / spline.Size;
			sp2.Position = sp2NewPos / spline.Size;
			return newLengthSize;
		}

		/// <summary>
		/// Polls every frame and invokes completed exactly once, when the map is on top with no
		/// tutorial or camera.
		/// </summary>
		private IEnumerator<object> WaitForUnlockTask(Action completed) {
			while (!IsTopDialog () || TutorialDialog.Instance != null || camera != null) {
				yield return 0;
			}
			completed();
		}

		private void WaitForUnlock(Action completed) {
			tasks.Add(WaitForUnlockTask(completed));
		}

		private void RunLittleWorker(Widget workerGroup, int level, int subLevel, 
			Widget plate, Action workerRunStopHandler)
		{
			// The start point is the main bullet, or a branch bullet when subLevel ≥ 0.
			Widget bullet = subLevel < 0 ? bullets [level] : branchBullets [level] [subLevel];
			// Move and rotate little man
			Vector2 delta = SetupSplinyThing(workerGroup, bullet.Position, plate.Position);
			String state;
			// Rotating by +90 makes up 0°, with y pointing down. Wrapping to 0..360 and adding
			// 22.5 centres each 45° sector on a direction. Example: delta (0, −1) gives −90 + 90 =
			// 0, then 22.5, which is "Up". Delta (1, 0) gives 112.5, which is "Right".
			float a = delta.Atan2Deg + 90;
			if (a < 0)
				a += 360;
			a += 22.5f;
			if (a < 45) {
				state = "Up";
			} else if (a < 90) {
				state = "RightUp";
			} else if (a < 135) {
				state = "Right";
			} else if (a < 180) {
				state = "RightDown";
			} else if (a < 225) {
				state = "Down";
			} else if (a < 270) {
				state = "LeftDown";
			} else if (a < 315) {
				state = "Left";
			} else {
				state = "LeftUp";
			}
			// Only the chosen facing sprite and the "Sh" node stay visible.
			foreach (var node in workerGroup ["Runner"].Nodes.OfType<Widget>()) {
				node.Visible = node.Id == state || node.Id == "Sh";
			}
			workerGroup.RunAnimation ("Start");
			// The stop handler fires when the Start run animation stops.
			workerGroup.AnimationStopped += workerRunStopHandler;
		}

		/// <summary>
		/// Horizontal maps fit the map height to the root height. Mixed mode keeps the configured
		/// minimum from exceeding MapScaleMax.
		/// </summary>
		public virtual float MapScaleMin {
			get {
				if (ScrollingMode == ScrollMode.Horizontal) {
					return map.Height / RealRootSize ().Y;
				} else if (ScrollingMode == ScrollMode.HorizontalMixed) {
					return Mathf.Min (MapScaleMax, The.Config.MapScaleMin);
				} else {
					return The.Config.MapScaleMin;
				}
			}
		}

		public virtual float MapScaleMax {
			get {
				if (ScrollingMode == ScrollMode.Horizontal || ScrollingMode == ScrollMode.HorizontalMixed) {
					float mapScale = map.Height / RealRootSize ().Y;
					// In horizontal modes, the maximum is the smaller of the width and height fit
					// ratios.
					return Math.Min (map.Width / RealRootSize ().X, mapScale);
				} else {
					return The.Config.MapScaleMax;
				}
			}
		}

		public float MapScaleMiddle { get {
				return (MapScaleMin + MapScaleMax) * .5f;
			}
		}

		public float MapScaleBubble {
			get {
				// Example: min 0.5 and max 1.5 give 0.75.
				return MapScaleMin + (MapScaleMax - MapScaleMin) / 4;
			}
		}

		protected Vector2 AddScrollArea() {
			return new Vector2(The.Config.MapAddScrollArea, The.Config.MapAddScrollArea);
		}

		/// <summary>
		/// With no lives and no infinite lives, the lives dialog opens and retries this click if
		/// lives were bought. Otherwise the start dialog crossfades to the game, closes the map and
		/// plays the level.
		/// </summary>
		private void MapCharacterClicked(int id) {
			if (closing || CheckVacationIsOver ())
				return;
			if (The.Progress.Lives == 0 && !The.Progress.InfiniteLives()) {
				childDialog = NeedLives.Show (city, delegate {
					if (The.Progress.Lives > 0) {
						LivesChanged ();
						RefreshMoneyAndResources(false, RefreshFlags.Gold);
						MapCharacterClicked (id);
					}
				}, BuyLivesKontagentEventHandler);
			} else {
				var tracker = new SecondaryLevelTracker(city, levels, id, SuppressCarnival);
				Dialog startLevelDialog = null;
				childDialog = startLevelDialog = tracker.ShowStartLevelDialog(delegate {
					OnClosing();
					inGameMenuControl.DisableClicks = true;
					new ScreenCrossfadeScene (city.CrossfadeToGameScenePath (), delegate {
						if (TransitionFromStartLevelDialogEnabled && startLevelDialog != null) {
							// If we reserved the level for the transition blur effect, we have to clean it up
							// before we close this map to avoid a lock screen
							startLevelDialog.Close();
						}
						Close();
						tracker.Play();
					});
				}, delegate {
					RefreshMoneyAndResources(false, RefreshFlags.Gold);
				}, null, !TransitionFromStartLevelDialogEnabled);
			}
		}

		/// <summary>
		/// Logarithmic damping: Slow(0) is about 0, Slow(1) about 0.32, and it keeps growing ever
		/// more slowly.
		/// </summary>
		private static float Slow(double x) {
			return (float)((Math.Log10(x * 3 + .3) / Math.Log10(20)) + .4) * .4f;
		}

		/// <summary>
		/// Scales inside the limits pass unchanged. Overshoot is replaced by a damped amount, and
		/// big-reef landscape and Everest maps divide the overshoot by 30 before damping.
		/// </summary>
		private float AdjustViewScale(float viewScale) {
			float ret = viewScale;
			// Slow down scrolling further from some scale
			if (ret < MapScaleMin) {
				ret = MapScaleMin - Slow(MapScaleMin - ret);
			} else if (ret > MapScaleMax) {
				if (city == City.BigBarrierReef && !The.Application.IsPortraitOrientation || city == City.BigBarrierReef2 && !The.Application.IsPortraitOrientation || city.IsEverest()) {
					//  Changing the multiplier to reduce the slow on H for BBR & Everest Maps
					ret = MapScaleMax + Slow((ret - MapScaleMax) / 30f);
				} else {
					ret = MapScaleMax + Slow(ret - MapScaleMax);
				}
			}
			return ret;
		}

		/// <summary>
		/// Closes the map and reopens it through Create with level − 1.
		/// </summary>
		private void CheatShowCutscene (int level) {
			Close();
			Create (city, -2, -1, level - 1, false, true);
		}

		private bool WasTouchKeyPressed(Widget w, Key key) {
			return w.Input.WasKeyPressed(key);
		}

		private bool WasTouchKeyReleased(Widget w, Key key) {
			return w.Input.WasKeyReleased(key);
		}

		private Vector2 GetTouchPosition(Widget w, int i) {
			return w.Input.GetTouchPosition(i);
		}

		/// <summary>
		/// Queued tasks start one at a time through UpdateTasksQueue.
		/// </summary>
		private void AddToQueue (System.Collections.Generic.IEnumerator<object> task) {
			TasksQueue.Enqueue (new Lime.Task(task));
		}

		private void AddToQueue (Lime.Task task) {
			TasksQueue.Enqueue (task);
		}

		/// <summary>
		/// Meant to be called each update. It disposes a finished current task, then starts at most
		/// one queued task per call by adding it to Root.Tasks.
		/// </summary>
		private void UpdateTasksQueue () {
			if (CurrentTask != null && CurrentTask.Completed) {
				CurrentTask.Dispose ();
				CurrentTask = null;
			}
			if (CurrentTask == null && TasksQueue.Count > 0) {
				CurrentTask = TasksQueue.Dequeue ();
				Root.Tasks.Add (CurrentTask);
			}
		}
	}
}

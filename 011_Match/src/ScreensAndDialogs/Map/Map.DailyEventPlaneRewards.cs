/*
 * Keeps the map's daily-event goal, message plane, cutscene playback, button locking and
 * post-level reward flow in step with game state. InitDailyEventAsync refreshes the event and
 * rebuilds the goal widget, and UpdateDailyEvent reruns it on expiry while keeping timer labels
 * current. Cutscenes set animationSeqience, lock bullets under the AnimationSequence key and,
 * through HandleAnimationSequence, end in onFinish or StopAnimatedSequence, which unlocks them.
 * ShowRewards drives the claim dialog and raises RewardsShown on every path, and the auto-open
 * prelevel tasks pair with an interaction watcher so that a user click cancels the automatic
 * opening.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Lime;
using Match.Analytics;
using Match.AnimationAcceleration;
using Match.Bullets;
using Match.BuildYourIsland.TicketMania;
using Match.Events;
using static Match.Events.CascadeEvent;
using Match.RewardDialogs;
using Match.Shop;
using TravelMatch.Types;
using Debug = System.Diagnostics.Debug;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
		private IEnumerator<object> InitDailyEventAsync(TaskResult<bool> taskResult)
		{
			// Both fields are reset before the refresh so that an early exit never leaves a stale
			// event flag or label.
			haveDailyEvent = false;
			additionalDailyEventLabel = null;
			TaskResult<bool> refreshDailyEventsAsyncTaskResult = new TaskResult<bool>();
			yield return The.Progress.RefreshDailyEventsAsync(refreshDailyEventsAsyncTaskResult);
			bool listUpdatedFromServer = refreshDailyEventsAsyncTaskResult.Value;
			// The event counts as active only when it exists, needs no switch, has not expired, is
			// not completed and the marble event is not blocking events.
			haveDailyEvent = cityData.DailyEvent != null && !cityData.DailyEvent.MustBeSwitched() && !cityData.DailyEvent.IsExpired() && !cityData.DailyEvent.IsCompleted() && !The.EventManager.MarbleEvent.IsBlockingEvents();
			if (listUpdatedFromServer)
			{
				The.ApplicationData.Save();
			}
			// Runs before the early exit so the bullets' symbol decoration also refreshes when the
			// event has just ended.
			BulletsController.GetDecorationOfType<DailyEventBulletsDecoration>()?.Update();
			if (!haveDailyEvent)
			{
				// Without an active event, any goal left from an earlier call is removed so the
				// goals panel stops showing it.
				if (dailyEventGoal != null)
				{
					goals.RemoveGoal(dailyEventGoal);
					dailyEventGoal = null;
				}
				taskResult.Value = listUpdatedFromServer;
				yield break;
			}
			List<DailyEventSymbol> symbols = cityData.DailyEvent.Symbols;
			if (dailyEventGoal == null)
			{
				dailyEventGoal = goals.CreateGoal(Goal.Priorities.DailyEvent, "DailyEvent");
				dailyEventGoal.Slot.RunAnimation("Def");
				((IText)dailyEventGoal.Slot["Timer"]).OverflowMode = TextOverflowMode.Minify;
			}
			// Seven letter slots are always walked: slots beyond the symbol list play "Empty", so
			// a shorter word clears letters left over from a longer one.
			for (int i = 0; i < 7; i++)
			{
				Widget widget = dailyEventGoal.Slot["Letter" + (i + 1)];
				if (symbols != null && i < symbols.Count)
				{
					widget.RunAnimation(symbols[i].Collected ? "LetterGot" : "Letter");
					widget["Letter"].Text = symbols[i].Symbol.ToString();
				}
				else
				{
					widget.RunAnimation("Empty");
				}
			}
			// Box size follows the symbol count: 6 or 7 symbols give "Large", 4 or 5 give
			// "Medium", and 3 or fewer give "Small".
			if (symbols.Count > 5)
			{
				dailyEventGoal.Slot["BoxGroup"].RunAnimation("Large");
			}
			else if (symbols.Count > 3)
			{
				dailyEventGoal.Slot["BoxGroup"].RunAnimation("Medium");
			}
			else
			{
				dailyEventGoal.Slot["BoxGroup"].RunAnimation("Small");
			}
			dailyEventGoal.Slot["IsGoldFever"].Visible = cityData.DailyEvent.IsGoldFever;
			// The index is captured by the click delegate and grows by one per click, so repeated
			// clicks pass 0, 1, 2… to Wrap over the bullet index range and step through the
			// bullets that carry symbols.
			int zoomLevelIndex = 0;
			dailyEventGoal.Clicked = delegate
			{
				if (!Camera.IsDraggingLocked && cityData.DailyEvent != null)
				{
					List<global::Match.Bullets.Bullet> bulletsWithSymbols = BulletsController.Decorations.GetDecorationOfType<DailyEventBulletsDecoration>().GetBulletsWithSymbols();
					if (bulletsWithSymbols.Any())
					{
						ZoomAndFlyToFromGoal(bulletsWithSymbols[NumericExtensions.Wrap(zoomLevelIndex, 0, bulletsWithSymbols.Count - 1)].Button);
						zoomLevelIndex++;
					}
				}
			};
			// Progress is the collected fraction; for example, 3 collected of 5 symbols gives 0.6.
			dailyEventGoal.Progress = (float)symbols.Count((DailyEventSymbol sym) => sym.Collected) / (float)symbols.Count;
			UpdateDailyEventLabels();
			taskResult.Value = listUpdatedFromServer;
		}

		private void UpdateDailyEvent()
		{
			// A refresh is needed when an event that was active has expired, or when the event
			// must be switched, whatever its state.
			if (cityData.DailyEvent != null && ((haveDailyEvent && cityData.DailyEvent.IsExpired()) || cityData.DailyEvent.MustBeSwitched()))
			{
				TaskResult<bool> taskResult = new TaskResult<bool>();
				// The task is advanced with zero time until it completes, so the refresh finishes
				// inside this call before the labels update.
				Task task = The.World.Tasks.Add(InitDailyEventAsync(taskResult));
				while (!task.Completed)
				{
					task.Advance(0f);
				}
				// A true result means the list came from the server, which is what triggers the
				// social sync.
				if (taskResult.Value)
				{
					The.SocialManager.TrySync();
				}
			}
			UpdateDailyEventLabels();
		}

		private void UpdateDailyEventLabels()
		{
			if (!haveDailyEvent || cityData.DailyEvent == null)
			{
				return;
			}
			// The goal timer is written only while the goals panel is open; the extra label, when
			// set, is always kept current.
			if (goals.Opened)
			{
				dailyEventGoal.Slot["Timer"].Text = cityData.DailyEvent.GetExpirationCountdownString();
			}
			if (additionalDailyEventLabel != null)
			{
				additionalDailyEventLabel.Text = cityData.DailyEvent.GetExpirationCountdownString();
			}
		}

		private IEnumerator<object> InitPlaneTask()
		{
			// The plane needs a plane widget, no flight already running, and a social access token
			// unless forceFlyPlane overrides it.
			if (planeFlying || plane == null || (The.SocialDatabase.AccessToken == null && !forceFlyPlane))
			{
				yield break;
			}
			string message;
			// Reads of the social database are done under a lock on the database object.
			lock (The.SocialDatabase)
			{
				message = The.SocialDatabase.GetUserEvent(city);
			}
			if (string.IsNullOrEmpty(message))
			{
				if (!forceFlyPlane)
				{
					yield break;
				}
				// With forceFlyPlane and no pending user event, the plane flies this fixed text
				// instead of ending.
				message = "TESTzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzzz!!!";
			}
			Logger.Write("Message: " + message);
			Widget planeAni = map["MessagePlaneAni"];
			RichText planeMessage = planeAni["PlaneMessage"] as RichText;
			planeMessage.Text = message;
			planeAni.Visible = true;
			planeAni.Layer = 11;
			// The banner is sized to the measured message width plus 120 units so that the text
			// fits on it.
			planeAni["AirLogo"].Width = planeMessage.MeasureText().Width + 120f;
			planeAni.RunAnimation("Start");
			planeFlying = true;
			// Yielding the widget holds the task while its animation runs; InitPlane is then
			// called again so the next user event, if any, can fly.
			yield return planeAni;
			planeFlying = false;
			InitPlane();
		}

		protected void InitPlane()
		{
			if (!city.IsEventCity() && !city.IsStreakEventCity() && !city.IsReskinnableCity())
			{
				planeTask = Root.Tasks.Add(InitPlaneTask());
				// Advancing by zero runs the task's first step at once instead of waiting for the
				// next update.
				planeTask.Advance(0f);
			}
		}

		protected void StopPlane()
		{
			if (planeFlying)
			{
				planeFlying = false;
				// Disposing the task stops it mid-flight, so the InitPlane call after the
				// animation never runs and the plane loop ends.
				planeTask.Dispose();
				map["MessagePlaneAni"].Visible = false;
			}
		}

		///  AnimatedSequence anim player with callback
		protected internal virtual void StartAnimatedSequenceWithCallback(Widget ani, Action onFinish, string markerId = "Start")
		{
			// The widget is stored so that IsAnimationSequencePlaying, SuspendAnimationSequence
			// and ResumeAnimationSequence act on it; those last two must only be called while a
			// sequence is set.
			animationSeqience = ani;
			ani.Visible = true;
			// Starting the animation is left to HandleAnimationSequence, which calls this action
			// only when the map is top dialog or the sequence is suspended.
			Action action = delegate
			{
				ani.RunAnimation(markerId);
			};
			// A child named "Camera" inside the sequence becomes the camera target until
			// StopAnimatedSequence clears it.
			if (ani.TryFind<Widget>("Camera", out var result))
			{
				Camera.CameraTargetWidget = result;
			}
			Root.Tasks.Add(HandleAnimationSequence(ani, onFinish, action));
			LockBullets(BulletLockKey.AnimationSequence, null, lockingKB: true);
		}

		/// AnimatedSequence anim player
		protected internal virtual void StartAnimatedSequence(Widget ani, Action onFinish, string markerId = "Start")
		{
			animationSeqience = ani;
			ani.Visible = true;
			animationAccelerator.RunAnimation(ani, markerId);
			if (ani.TryFind<Widget>("Camera", out var result))
			{
				Camera.CameraTargetWidget = result;
			}
			Root.Tasks.Add(HandleAnimationSequence(ani, onFinish));
			LockBullets(BulletLockKey.AnimationSequence, null, lockingKB: true);
		}

		protected bool IsAnimationSequencePlaying()
		{
			if (animationSeqience == null)
			{
				return false;
			}
			return animationSeqience.DefaultAnimation.IsRunning;
		}

		protected void SuspendAnimationSequence()
		{
			animationSequenceSuspended = true;
			animationSeqience.DefaultAnimation.IsRunning = false;
		}

		protected void ResumeAnimationSequence()
		{
			animationSequenceSuspended = false;
			animationSeqience.DefaultAnimation.IsRunning = true;
		}

		protected IEnumerator<object> HandleAnimationSequence(Widget ani, Action onFinish)
		{
			// Waits for the "Break" marker to pass or the animation to stop, and keeps waiting
			// while the sequence is suspended.
			while (animationSequenceSuspended || !ani.HasAnimationPassedMarkerOrStopped("Break"))
			{
				// Speed is 0 while the sequence is not suspended and the map is not top dialog,
				// and 1 otherwise.
				ani.AnimationSpeed = ((!animationSequenceSuspended && !IsTopDialog()) ? 0 : 1);
				yield return 0;
			}
			ani.AnimationSpeed = 1f;
			if (onFinish != null)
			{
				onFinish();
			}
			else
			{
				StopAnimatedSequence();
			}
		}

		protected IEnumerator<object> HandleAnimationSequence(Widget ani, Action onFinish, Action startAnimationCallback)
		{
			// Keeps retrying the start callback each frame until the default animation is running
			// and no suspension is set.
			while (animationSequenceSuspended || !ani.DefaultAnimation.IsRunning)
			{
				if (animationSequenceSuspended || IsTopDialog())
				{
					startAnimationCallback.SafeInvoke();
				}
				yield return 0;
			}
			// After the animation starts, yielding the widget waits for it to play out before
			// onFinish or the default stop runs.
			yield return ani;
			ani.AnimationSpeed = 1f;
			if (onFinish != null)
			{
				onFinish();
			}
			else
			{
				StopAnimatedSequence();
			}
		}

		/// <summary>
		/// Resets sequence state, optionally plays an animation on Root, clears the camera target
		/// and releases the AnimationSequence lock bit.
		/// </summary>
		protected internal void StopAnimatedSequence(string animation)
		{
			animationSeqience = null;
			animationSequenceSuspended = false;
			if (animation != null)
			{
				Root.RunAnimation(animation);
			}
			Camera.CameraTargetWidget = null;
			UnlockBullets(BulletLockKey.AnimationSequence);
		}

		protected internal void StopAnimatedSequence()
		{
			StopAnimatedSequence("CutsceneEnd");
		}

		protected virtual void LockBullets(BulletLockKey lockKey, Button exclusiveButton = null, bool lockingKB = false)
		{
			// Each lock key takes its own mask bit from the queue on its first lock; locking again
			// with the same key reuses that bit and skips the disabling pass.
			if (!bulletLockBits.TryGetValue(lockKey, out var value))
			{
				value = buttonsLockKeyQueue.Dequeue();
				bulletLockBits[lockKey] = value;
				foreach (Button button in BulletsController.EnumerateAllBullets().Select((global::Match.Bullets.Bullet b) => b.Button))
				{
					Widget widget = button.TryFind<Widget>("BulletAdd");
					if (widget != null)
					{
						widget.Visible = false;
					}
					// Clearing this key's bit in EnableMask disables the bullet button without
					// touching bits held by other keys.
					button.EnableMask[value] = false;
				}
				for (int i = 0; i < cityConfig.ExtraLevels.Count; i++)
				{
					Widget secondGoal = map.TryFind<Widget>("SecondGoal_" + cityConfig.ExtraLevels[i].Level);
					if (secondGoal != null)
					{
						secondGoal.SafeEnabled("ScientistBtn", enabled: false, value);
						secondGoal.SafeEnabled("Cardbtn", enabled: false, value);
					}
				}
				Widget common = map.TryFind<Widget>("Common");
				if (lockingKB && common != null)
				{
					for (int keyBuildingIndex = 0; keyBuildingIndex < cityConfig.KeyBuildings.Count; keyBuildingIndex++)
					{
						if (cityData.IsKeyBuildingConstructed(keyBuildingIndex))
						{
							// Constructed buildings use one-based ids; for index 2 the code tries
							// "BuildBtn3" and otherwise "BuildBtn3_1" through "BuildBtn3_4",
							// stopping at the first missing part.
							Widget buildButton = common.TryFind<Widget>($"BuildBtn{keyBuildingIndex + 1}");
							if (buildButton == null)
							{
								for (int part = 1; part < 5; part++)
								{
									Widget partButton = common.TryFind<Widget>($"BuildBtn{keyBuildingIndex + 1}_{part}");
									if (partButton == null)
									{
										break;
									}
									common.SafeEnabled(partButton.Id, enabled: false, value);
								}
							}
							else
							{
								common.SafeEnabled(buildButton.Id, enabled: false, value);
							}
						}
						else
						{
							// Unbuilt buildings use the zero-based index, so index 0 maps to
							// "BtnResourse_0".
							string id = $"BtnResourse_{keyBuildingIndex}";
							common.SafeEnabled(id, enabled: false, value);
						}
					}
				}
			}
			// The exclusive button is handled even when the key was already locked, and is passed
			// to LockButtons with the key's bit.
			if (exclusiveButton != null)
			{
				LockButtons(value, map, new Button[1]
				{
					exclusiveButton
				});
			}
		}

		protected virtual void UnlockBullets(BulletLockKey lockKey)
		{
			// Unlocking a key that holds no bit does nothing.
			if (!bulletLockBits.TryGetValue(lockKey, out var value))
			{
				return;
			}
			bulletLockBits.Remove(lockKey);
			UnlockButtons(value);
			foreach (Button button in BulletsController.EnumerateAllBullets().Select((global::Match.Bullets.Bullet b) => b.Button))
			{
				Widget widget = button.TryFind<Widget>("BulletAdd");
				if (widget != null)
				{
					widget.Visible = true;
				}
			}
		}

		protected int GetTier(int levelId)
		{
			return GetTier(levelId, cityData);
		}

		protected int GetTier(int levelId, CityData cityData)
		{
			// Single-tier cities and level ids past the end of the level list both report tier 0;
			// otherwise the level's rating is the tier.
			if (city.IsSingleTierCity())
			{
				return 0;
			}
			if (levelId >= cityData.Levels.Count)
			{
				return 0;
			}
			return cityData.Levels[levelId].rating;
		}

		private bool IsResourceExchangeLevel(int level)
		{
			if (city == City.Main)
			{
				// Only the main city has these levels: 40 through 49.
				return level >= 40 && level < 50;
			}
			return false;
		}

		public void DoCheckInboxLimit()
		{
			if (CheckInboxLimit.HasValue && CheckInboxLimit.Value)
			{
				int count = BFGServices.Request.GetCount();
				// The alert fires from five below the limit; with a limit of 100 it shows at 95 or
				// more messages. The flag is then cleared, so it shows once per request.
				if (count >= The.Config.InboxLimit - 5)
				{
					new AlertDialog("[6493]You have {0} messages in your envelope and the limit is {1}".Localize(count, The.Config.InboxLimit), Layer.Alert).WaitForDisappear();
				}
				CheckInboxLimit = false;
			}
		}

		public virtual void OnLevelCompleted(LevelTrackerPayload payload)
		{
			// Rewards are shown for both outcomes; only a win raises LevelCompleted.
			ShowRewards(payload.Rewards);
			if (!payload.Won)
			{
				Toolbox.LogCustomPlacement("map_after_level_failed");
				The.LeanplumManager.PostTrackingEvent("navigateFailLevel");
				placementForNextGlobeEnter = global::Match.GlobalMap.PlacementAfterEnter.Failed;
			}
			else
			{
				placementForNextGlobeEnter = global::Match.GlobalMap.PlacementAfterEnter.Won;
				LevelCompleted?.Invoke(payload);
			}
		}

		public bool TryFindSecondaryObjectLevelInBranch(int level, out int secondaryObjectLevel)
		{
			secondaryObjectLevel = -1;
			for (int i = 0; i < cityConfig.ExtraLevels.Count; i++)
			{
				// An extra level matches the level just before it; an extra level of 12 matches
				// level 11, and the output is the list index, not the level.
				if (cityConfig.ExtraLevels[i].Level - 1 == level)
				{
					secondaryObjectLevel = i;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// With no predicate the task ends at once; otherwise it polls every 0.1 s.
		/// </summary>
		protected IEnumerator<object> WaitForRewardScreenTask(Func<bool> getIsDone = null)
		{
			if (getIsDone != null)
			{
				while (!getIsDone())
				{
					yield return 0.1f;
				}
			}
			Logger.Debug("Done");
		}

		protected event Action RewardsShown;

		protected void InvokeRewardsShownEvent()
		{
			this.RewardsShown?.Invoke();
		}

		protected virtual void ShowRewards(Rewards rewards)
		{
			runBuilingRushIncrementAnimation = false;
			if (buildingRushBadge != null && rewards.BuildingRushMultiplierApplied)
			{
				int forcedMultiplier = 1;
				global::Match.BuildingRush.BuildingRushState buildingRushState = The.Progress.BuildingRushState;
				// The multiplier counts as pending when there is no per-level table, or when the
				// last level's table value is above the current multiplier.
				bool multiplierPending = buildingRushState.LevelMultipliers == null || (buildingRushState.LevelMultipliers.TryGetValue(buildingRushState.LastLevel, out var value) && buildingRushState.GetCurrentMultiplier() < value);
				// When not pending, the badge is forced one step below the current value and the
				// increment animation runs; a current value of 3 shows 2 and then animates up,
				// while a pending value of 3 shows 3 without the animation.
				forcedMultiplier = (int)(The.Progress.BuildingRushState.GetCurrentMultiplier() - (multiplierPending ? 0 : 1));
				if (forcedMultiplier >= 1)
				{
					runBuilingRushIncrementAnimation = !multiplierPending;
					buildingRushBadge.ForceMultiplier = forcedMultiplier;
				}
			}
			// Every return path raises RewardsShown: directly when there are no rewards or no
			// bullet, otherwise after the dialog closes.
			if (rewards.AreEmpty())
			{
				DoCheckInboxLimit();
				InvokeRewardsShownEvent();
				return;
			}
			Button bullet = GetBullet(rewards.level, rewards.subLevel);
			if (bullet == null)
			{
				InvokeRewardsShownEvent();
				return;
			}
			rewardBullet = bullet;
			ClaimRewards dialog = levelTrackerPayload.ClaimRewardsDialog;
			// The dialog uses its crossfade variant when any visible node with id
			// "TransitionScreen" exists.
			bool underCrossfade = The.World.Nodes.Any((Node n) => n.AsWidget.GloballyVisible && n.Id == "TransitionScreen");
			TimeTrialEvent timeTrialEvent = The.EventManager.TimeTrialEvent;
			if (timeTrialEvent.ShouldShowCompleteReward())
			{
				// The last level of the time trial is the start index plus the level count minus
				// one; a start of 10 with 5 levels gives 14.
				int lastLevel = timeTrialEvent.Progress.StartLevel.Index + timeTrialEvent.Config.LevelsToComplete - 1;
				Button lastLevelBullet = GetBullet(lastLevel, -1);
				ZoomAndFlyTo(lastLevelBullet, -1f);
			}
			dialog.Show(underCrossfade ? "ShowUnderCrossfade" : "Show");
			dialog.afterClose += delegate
			{
				Toolbox.LogCustomPlacement("map_after_level_finished");
				DoCheckInboxLimit();
				if (UpdateForcer.IsGameLocked)
				{
					ForceUpdaterLockingFrame = new LockingFrame(map, "ShowRewards", 7111);
				}
				InvokeRewardsShownEvent();
			};
			// Queues a wait that finishes only when the claim dialog is closed.
			AddToQueue(WaitForRewardScreenTask(() => dialog.IsClosed));
			bool communityGoalShown = false;
			if (rewards.HasAnyResource())
			{
				HandleResourceReward(rewards.gotArt, rewards.gotTech, rewards.gotSci);
			}
			int goldFeverBonus = ((rewards.dailyEvent != null && rewards.dailyEvent.IsCompleted() && rewards.dailyEvent.IsGoldFever) ? rewards.dailyEvent.GoldFeverReward : 0);
			if (rewards.goldBunch > 0)
			{
				int goldFeverReward = goldFeverBonus;
				HandleGoldReward(dialog, rewards.level, rewards.subLevel, rewards.goldBunch, goldFeverReward, rewards.RewardedVideoPercentageBonus, rewards.RewardedVideoFixedGoldBonus);
			}
			else if (goldFeverBonus > 0)
			{
				// The gold counter starts at the balance minus the bonus and is refreshed after
				// the dialog closes, so the bonus appears as a gain.
				scoreGold.Reset(The.Progress.Gold - goldFeverBonus);
				dialog.afterClose += delegate
				{
					RefreshMoneyAndResources(false, RefreshFlags.Gold);
				};
			}
			if (rewards.CommunityGoalContribution > 0 && CommunityGoal.ShouldShowCommunityGoalAtClaimRewardDialog())
			{
				if (!communityGoalShown)
				{
					Widget widget = ((Widget)dialog.Root)["CommunityGoalGroup"];
					communityGoalShown = true;
					widget.Visible = true;
				}
				dialog.afterClose += delegate
				{
					SetupGenericGoldContainer(bullet, new Vector2(0f, -50f));
					// The number of flying items is half the contribution, clamped to 1–20: 7
					// gives 3, 1 gives 1, and 100 gives 20.
					DropResourcesHelper(genericGoldContainer, NumericExtensions.Clamp(rewards.CommunityGoalContribution / 2, 1, 20), FlyResourceType.CommunityGoal);
				};
			}
			if (rewards.dailyEvent != null)
			{
				dialog.SetDailyEventReward(rewards.dailyEvent);
			}
			ChildDialog = dialog;
			// The connect call-to-action task is added at most once per map instance.
			if (!connectCTATaskCreated)
			{
				connectCTATaskCreated = true;
				Root.Tasks.Add(ShowConnectCTATask);
			}
		}

		public void StartAutoOpenPrelevelInteractionWatcher()
		{
			// Each start gets a fresh tag so StopByTag ends only this watcher.
			autoOpenPrelevelInteractionWatcherTag = new object();
			autoOpenPrelevelInteractionHappend = false;
			Root.Tasks.Add(new Task(AutoOpenPrelevelInteractionWatcherTask(), autoOpenPrelevelInteractionWatcherTag));
		}

		private IEnumerator<object> AutoOpenPrelevelInteractionWatcherTask()
		{
			Node nodeUnderMouse;
			bool isEmptyNode;
			bool isCascadeOverlay;
			bool isBubbleClose;
			do
			{
				yield return WaitClickTask(Root);
				nodeUnderMouse = WidgetContext.Current.NodeUnderMouse;
				// Clicks on nodes with no id, on the cascade overlay or its direct children, or on
				// the bubble close button do not count; the first other click marks an
				// interaction.
				isEmptyNode = nodeUnderMouse == null || StringExtensions.IsNullOrWhiteSpace(nodeUnderMouse.Id);
				isCascadeOverlay = nodeUnderMouse != null && (nodeUnderMouse.Id == "CascadeEventUIOverlay" || (nodeUnderMouse.Parent != null && nodeUnderMouse.Parent.Id == "CascadeEventUIOverlay"));
				isBubbleClose = nodeUnderMouse != null && nodeUnderMouse.Id == "BubbleXRed";
			}
			while (isEmptyNode || isCascadeOverlay || isBubbleClose);
			autoOpenPrelevelInteractionHappend = true;
		}

		private void StopAutoOpenPrelevelInteractionWatcher()
		{
			if (autoOpenPrelevelInteractionWatcherTag != null)
			{
				Root.Tasks.StopByTag(autoOpenPrelevelInteractionWatcherTag);
			}
			autoOpenPrelevelInteractionWatcherTag = null;
			autoOpenPrelevelInteractionHappend = false;
		}

		public void InitAutoOpenPrelevelTask(int level, int subLevel)
		{
			Root.Tasks.Add(AutoOpenPrelevelTask(level, subLevel));
		}

		protected IEnumerator<object> AutoOpenPrelevelTask(int level, int subLevel = -1)
		{
			Action openPrelevelAction = delegate
			{
				BulletClicked(level, subLevel);
			};
			// Opening waits until the level can be played and the reward calendar will not
			// auto-open.
			Func<bool> func = () => CanPlayLevel(level) && !RewardCalendar.ShouldTriggerAutoPopup();
			yield return AutoOpenPrelevelHelperTask(openPrelevelAction, func);
		}

		public void InitAutoOpenSecondaryObjectPrelevelTask(int characterId)
		{
			Root.Tasks.Add(AutoOpenSecondaryObjectPrelevelTask(characterId));
		}

		protected IEnumerator<object> AutoOpenSecondaryObjectPrelevelTask(int characterId)
		{
			Action openPrelevelAction = delegate
			{
				MapCharacterClicked(characterId);
			};
			Func<bool> func = () => CanPlaySecondaryObjectLevel() && !RewardCalendar.ShouldTriggerAutoPopup();
			yield return AutoOpenPrelevelHelperTask(openPrelevelAction, func);
		}

		protected IEnumerator<object> AutoOpenPrelevelHelperTask(Action openPrelevelAction, Func<bool> canPlayLevelPredicate)
		{
			// If a bullet has already been clicked, no waiting is done and nothing is opened.
			if (!bulletClicked)
			{
				if (canPlayLevelPredicate == null)
				{
					canPlayLevelPredicate = () => true;
				}
				// Polls every 0.5 s; a user interaction during the wait cancels the auto-open.
				while (!canPlayLevelPredicate())
				{
					if (autoOpenPrelevelInteractionHappend)
					{
						StopAutoOpenPrelevelInteractionWatcher();
						yield break;
					}
					yield return 0.5f;
				}
			}
			if (!bulletClicked && !autoOpenPrelevelInteractionHappend)
			{
				openPrelevelAction?.Invoke();
			}
			// The watcher is stopped on every exit, so the next auto-open starts with a cleared
			// interaction flag.
			StopAutoOpenPrelevelInteractionWatcher();
		}

		protected virtual bool CanPlayLevel(int level)
		{
			// The level must be clickable, or the city must not be in a flow; a missing Building
			// Rush badge counts as not animating.
			if (cityFlowManager.IsNonRepeatableFlowFinished && CanShowPopups() && !IsCameraFlyingToViewTarget && !resDropping && coinFlyEffect == null && AllCollectiblesAreStatic() && (BulletsController.IsBulletClickable(level) || !city.IsInFlow()) && badgeManager.GetFirstBadgeOfType<global::Match.BuildingRush.Badge>()?.IsShowingAnimation() != true)
			{
				return true;
			}
			return false;
		}

		protected virtual bool CanPlaySecondaryObjectLevel()
		{
			if (cityFlowManager.IsNonRepeatableFlowFinished && CanShowPopups() && !IsCameraFlyingToViewTarget && !resDropping && coinFlyEffect == null && AllCollectiblesAreStatic())
			{
				return badgeManager.GetFirstBadgeOfType<global::Match.BuildingRush.Badge>()?.IsShowingAnimation() != true;
			}
			return false;
		}

		private void TryShowBuildingRushCityFinishedNotification(float multiplier)
		{
			global::Match.BuildingRush.BuildingRushState buildingRushState = The.Progress.BuildingRushState;
			// The message counts as already shown when its shown time is later than the rush's
			// activation time.
			bool messageAlreadyShown = buildingRushState.CityFinishedMessageShownTime > buildingRushState.ActivationTime;
			bool inUnlockRange = The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(TimeServer.GetTime());
			if ((buildingRushState.IsCompletedWithCityFinished() && !messageAlreadyShown) && inUnlockRange && The.Config.BuildingRushEnableMove != 0)
			{
				Root.Tasks.Add(ShowBuildingRushCityFinishedNotification(multiplier));
			}
		}

		private IEnumerator<object> ShowBuildingRushCityFinishedNotification(float multiplier)
		{
			string notificationText = "[]Get a new hard hat in the next city and continue a Building Rush!";
			BuildingRush.BuildingRushNotificationState state = BuildingRush.BuildingRushNotificationState.NextCity;
			// Polls every 0.5 s until the map is top dialog, the arrival screen is shown, popups
			// are allowed and any travel jar badge has UpdateBalance set.
			while (!IsTopDialog() || !cityData.ArrivalShown || !CanShowPopups() || (travelJarBadge != null && !travelJarBadge.UpdateBalance))
			{
				yield return 0.5f;
			}
			BuildingRush.Notification dialog = new BuildingRush.Notification(notificationText, false, true, false, state, multiplier);
			while (!dialog.IsClosed)
			{
				yield return 0f;
			}
		}

		protected Widget SetupGenericGoldContainer(Widget target, Vector2 offset)
		{
			if (genericGoldContainer == null)
			{
				// The container is cloned once and then moved between targets on later calls.
				genericGoldContainer = ((Widget)cityStuff)["GenericGoldContainer"].DeepCloneFast() as Widget;
			}
			genericGoldContainer.Unlink();
			genericGoldContainer.Position = target.Position + offset;
			// Inserting at the target's index puts the container just before the target among its
			// siblings.
			target.Parent.Nodes.Insert(target.Parent.Nodes.IndexOf(target), genericGoldContainer);
			return genericGoldContainer;
		}

		protected void HandleResourceReward(int gotArt, int gotTech, int gotSci)
		{
			if (scoreArt != null)
			{
				// Counters are reset to the amount before the reward, so the gained resources can
				// be shown as an increase.
				scoreArt.Reset(cityData.ArtResources - gotArt);
			}
			if (scoreTech != null)
			{
				scoreTech.Reset(cityData.TechResources - gotTech);
			}
			if (scoreScience != null)
			{
				scoreScience.Reset(cityData.ScienceResources - gotSci);
			}
		}

		public int GetResourceBuildingIdForLevel(int level)
		{
			int index = 0;
			foreach (ResourceBuildingDesc resourceBuilding in cityConfig.ResourceBuildings)
			{
				// Each resource building covers ten levels starting at Levels × 10; with Levels 4
				// it owns levels 40–49. The first match wins, and -1 means none.
				int firstLevel = resourceBuilding.Levels * 10;
				if (level >= firstLevel && level < firstLevel + 10)
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		private ResourceBuildingDesc GetResourceBuildingDescForLevel(int level)
		{
			int resourceBuildingIdForLevel = GetResourceBuildingIdForLevel(level);
			if (resourceBuildingIdForLevel < 0)
			{
				return null;
			}
			return CityTools.GetConfig(city).ResourceBuildings[resourceBuildingIdForLevel];
		}

		private ResourceBuildingType GetResourceBuildingTypeForLevel(int level)
		{
			// Levels with no resource building report None.
			return GetResourceBuildingDescForLevel(level)?.SpecificType ?? ResourceBuildingType.None;
		}
	}
}

/*
 * Defines the map flow events of the city map. Each event pairs a ShouldShow test, built from
 * progress, config and event-manager state, with a PlayEventTask coroutine that yields tasks,
 * delays or nulls to show a dialog, tutorial, notification or badge animation. Several events take
 * their inputs from constructor arguments, or compute them there. Others read live state through
 * The.Progress, The.Config and The.EventManager. Some write progress flags and save, so that a
 * later ShouldShow returns false.
 */
using Lime;
using Match;
using static Match.Marathon;
using Match.Social;
using Match.Tutorial;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Match.Bullets;
using Match.DecorativeEvents;
using System.Diagnostics.CodeAnalysis;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		public partial class AutoOpenPrelevelDialogCityFlowEvent : MapFlowEvent<Map>
		{
			/// <summary>
			/// Kind of prelevel dialog that ShouldShow picks. CommonLevel targets a plain level or
			/// sub-level; SecondaryObjectLevel targets the character found by
			/// TryFindSecondaryObjectLevelInBranch.
			/// </summary>
			private enum AutoOpenPrelevelDialogType
			{
				None,
				CommonLevel,
				SecondaryObjectLevel
			}

			/// <summary>
			/// Decides whether to auto-open a prelevel dialog after a level result. As a side
			/// effect, it stores the chosen dialog type and the target level or character in this
			/// event's fields. When nothing is shown, it stops the map's auto-open interaction
			/// watcher.
			/// </summary>
			public override bool ShouldShow(Map map)
			{
				if (payload == null)
					return false;

				// Checks a new-Sydney case: the player has lives, the city has fewer levels than
				// the NewSydneyAutoPlayNumLevels config, and the payload level is that city's last
				// level.
				bool ShouldShowPrelevelDialogInOldSydneyFTUE()
				{
					CityData cityData = map.cityData;

					bool hasWon = payload.Won;
					// A loss with at least one lose recorded. In that case the last-level test
					// compares against Levels.Count rather than Count - 1.
					bool firstTimeInPrison = payload.LoseCount > 0 && !payload.Won;

					bool lastLevel = false;
					// Example with a five-level city: a win counts as last at payload level 4; a
					// counted loss counts as last at level 5.
					if (hasWon) {
						lastLevel = payload.Level == cityData.Levels.Count - 1;
					} else if (firstTimeInPrison) {
						lastLevel = payload.Level == cityData.Levels.Count;
					}
					bool isInFTUE = The.Progress.Lives > 0 && cityData.Levels.Count < The.Config.NewSydneyAutoPlayNumLevels;
					bool showLevel = isInFTUE && lastLevel;

					if (showLevel) {
						// KeyBuildings holds flags, and only the true entries are counted. With
						// three true flags the limit is 30, and the dialog opens only while the
						// nextLevel field is below 30.
						int showOnlyDuration = cityData.KeyBuildings.Count(kb => kb) * 10;
						return nextLevel < showOnlyDuration;
					}

					return false;
				}
				
				bool show = false;
				var city = map.city;
				
				if (city.IsPrelevelSpeedUpEnabledInCity()) {
					// With speed-up enabled, the dialog only follows a won top-level result while
					// the player still has lives.
					bool gameJustStarted = The.Progress.Lives > 0;
					bool levelWon = payload.Won && payload.IsTopLevel;
					if (!gameJustStarted || !levelWon)
						return false;
				
					// A SubLevel of -1 marks a main-path level; any other value means the result
					// came from a branch.
					bool isInBranch = payload.SubLevel != -1;
					bool levelWithoutBulletFlow = city.IsInFlow() || city.IsEventCity();
				
					if (isInBranch && levelWithoutBulletFlow) {
						int nextLevel = payload.Level;
						int nextSubLevel = payload.SubLevel + 1;
						// Example: a branch with three sub-levels and a finished SubLevel of 2
						// gives nextSubLevel 3, which is at least 3, so the branch has ended.
						bool isEndOfBranch = nextSubLevel >= map.levels.tier[0][nextLevel].branch.Count;
						if (isEndOfBranch) {
							int characterId;
							// At the end of a branch there is no next sub-level, so the dialog
							// opens only if a secondary-object level is found in that branch.
							bool secondaryObjectInNextLevelButIsNotCurrent = map.TryFindSecondaryObjectLevelInBranch(nextLevel, out characterId);
							if (secondaryObjectInNextLevelButIsNotCurrent) {
								show = true;
								autoOpenPrelevelDialogType = AutoOpenPrelevelDialogType.SecondaryObjectLevel;
								secondaryObjectLevelCharacterId = characterId;
							}
						} else {
							show = true;
							autoOpenPrelevelDialogType = AutoOpenPrelevelDialogType.CommonLevel;
							this.nextLevel = nextLevel;
							this.nextSubLevel = nextSubLevel;
						}
					} else {
						// In weekend-getaway cities the dialog is suppressed while the city's time
						// gate is locked.
						bool isWeekendGetaway = city.IsWeekendGetawayCity();
						if (isWeekendGetaway)
							show = !WeekendGetaway.LockedByTimeGate(city.Data(The.Progress), The.Config, city);
						else
							show = true;
						
						// After a win the target is the following level; after a loss the same
						// level is replayed.
						int nextLevel = payload.Won ? payload.Level + 1 : payload.Level;
						bool isLastLevel = false;
						// Reef cities end when the selected branch is completed, while other
						// cities end when the target index reaches the level count.
						if (city.IsReef()) {
							isLastLevel = ReefCityMap.IsBranchCompleted(ReefCityMap.GetSelectedBranch(city), city);
						} else {
							isLastLevel = nextLevel >= map.levels.Count;
						}
						// If there is no bullet at nextLevel, the null-conditional makes this
						// false instead of blocking the dialog.
						bool isKeyBuilding = map.BulletsController[nextLevel]?.IsLockedByKb ?? false;
						// Cancels a time-gate or default true when there is no level left to open
						// or the next level is locked by a key building.
						show &= !isLastLevel && !isKeyBuilding;
						
						if (show) {
							autoOpenPrelevelDialogType = AutoOpenPrelevelDialogType.CommonLevel;
							this.nextLevel = nextLevel;
							if (city.IsReef()) {
								// Reef cities store the selected branch, cast to int, as the
								// target sub-level.
								nextSubLevel = (int)ReefCityMap.GetSelectedBranch(city);
							}
						}
					}
				} else if (city.IsSydneyNew() && ShouldShowPrelevelDialogInOldSydneyFTUE()) {
					show = true;
					autoOpenPrelevelDialogType = AutoOpenPrelevelDialogType.CommonLevel;
					nextLevel = payload.Won ? payload.Level + 1 : payload.Level;
				}
				
				if (!show) map.StopAutoOpenPrelevelInteractionWatcher();
				
				return show;
			}
		}
		
		public class MarbleEventTutorial : MapFlowEvent<Map>
		{
			readonly City city;

			public MarbleEventTutorial(City city)
			{
				this.city = city;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield return map.ShowMarbleEventTutorial();
			}

			/// <summary>
			/// Shows the marble tutorial only if its badge tutorial hasn't been marked shown, the
			/// event is available on this city map, and the event manager still wants the tutorial.
			/// </summary>
			public override bool ShouldShow(Map map)
			{
				return !TutorialType.MarbleEventBadge.IsShown() 
					&& MarbleEvent.IsAvailableOnCityMap(map.city)
				    && The.EventManager.MarbleEvent.ShouldShowTutorial();
			}
		}

		public class MarbleEventsThresholdReached : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// The two callbacks stop the map's positional sounds and start them again. The
				// restart is skipped once the map is closed or closing, so a map on its way out
				// does not resume audio.
				yield return The.EventManager.MarbleEvent.ShowDialogTask(The.Progress.MarbleEventProgress,
				                                                         true,
				                                                         map,
				                                                         null,
				                                                         () => { if (map.positionalSounds != null) foreach (var s in map.positionalSounds) s.Stop(); },
				                                                         () => {
					                                                         if (!(map.IsClosed || map.closing)) {
						                                                         if (map.positionalSounds != null) foreach (var s in map.positionalSounds) s.Start();
					                                                         }
																		 });
			}

			/// <summary>
			/// Excludes the moment while the marble tutorial is still due, so the tutorial event
			/// runs before this dialog.
			/// </summary>
			public override bool ShouldShow(Map map)
			{
				return MarbleEvent.IsAvailableOnCityMap(map.city) 
				    && !The.EventManager.MarbleEvent.ShouldShowTutorial()
				    && The.EventManager.MarbleEvent.ShouldShowDialog(The.Progress.MarbleEventProgress);
			}
		}

		public class MarbleEventEnded : MapFlowEvent<Map>
		{
			readonly MarbleEvent.MarbleEventEndedPopup popup;

			public override bool ShowOnce => false;

			/// <summary>
			/// The popup is built once here, so ShouldShow and PlayEventTask work with the same
			/// popup instance.
			/// </summary>
			public MarbleEventEnded()
			{
				popup = new MarbleEvent.MarbleEventEndedPopup(The.EventManager.MarbleEvent);
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield return popup.ShowTask();
			}

			public override bool ShouldShow(Map map)
			{
				return MarbleEvent.IsAvailableOnCityMap(map.city) 
				    && popup.ShouldShow(false, TimeServer.GetTime(false), true);
			}
		}

		public class BuildingRushTutorial : MapFlowEvent<Map>
		{
			readonly City city;

			public BuildingRushTutorial(City city)
			{
				this.city = city;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield return map.ShowBuildingRushTutorial();
			}

			public override bool ShouldShow(Map map)
			{
                // True when the stored tutorial-shown date falls inside the configured unlock
                // range. The tutorial is then treated as already seen for the current rush.
                var isNecessaryTutorialDateRange = The.Config.BuildingRushUnlockRange.IsEffective(The.Progress.BuildingRushTutorialShownDate);
				return The.EventManager.BuildingRush.IsActive(The.Progress, city)
					&& isNecessaryTutorialDateRange == false
					&& !TutorialType.BuildingRush.IsShown();
			}
		}

		public class BuildingRushIncrementAnimation : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// Scrolls to the badge and locks the badge manager on it while the plus animation
				// runs. The lock is released only after the polling loop sees that the animation
				// has finished.
				var badge = map.buildingRushBadge;
				yield return map.BadgeManager.ScrollToTask(badge);
				map.BadgeManager.LockOnBadge(badge);
				// When the plus animation ends, ForceMultiplier is cleared so the badge goes back
				// to showing its regular multiplier.
				badge.RunPlusAnimation(() => {
					badge.ForceMultiplier = null;
				});
				while (badge.IsShowingAnimation())
					yield return null;
				map.BadgeManager.DisableLockOnBadge();
			}

			public override bool ShouldShow(Map map)
			{
				return map.runBuilingRushIncrementAnimation;
			}
		}

		public class BuildingRushEnded<T> : MapFlowEvent<T> where T : IMapInternals
		{
			readonly BuildingRush @event;

			public override bool ShowOnce => false;

			public BuildingRushEnded()
			{
				@event = The.EventManager.BuildingRush;
			}

			/// <summary>
			/// Goal removal and hiding the avatar decoration's icon apply only when the internals
			/// are a Map. Other IMapInternals implementations go straight to the completed message.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(T mapInternals)
			{
				var map = mapInternals as Map;
				if (map != null) {
					if (map.buildingRushGoal != null)
						map.goals.RemoveGoal(map.buildingRushGoal);

					map.BulletsController.GetDecorationOfType<FBAvatarBulletsDecoration>()?.HideBuildingRushIcon();
				}
				
				yield return @event.ShowCompletedMessage(The.Progress);
			}

			public override bool ShouldShow(T mapInternals)
			{
				return this.@event.ShouldShowCompletedMessage(The.Progress);;
			}
		}

		public class BuildingRushCityFinished : MapFlowEvent<Map>
		{
			readonly float multiplier;
			
			public BuildingRushCityFinished(float multiplier)
			{
				this.multiplier = multiplier;
			}
			
			public override IEnumerator<object> PlayEventTask(Map map)
			{
		        var buildingRushNotificationTextTR = "[]Get a new hard hat in the next city and continue a Building Rush!";
		        var buildingRushNotificationState = BuildingRush.BuildingRushNotificationState.NextCity;
				// Builds the next-city notification with the NextCity state and the multiplier
				// passed at construction, then waits until it disappears.
				var notification =  new BuildingRush.Notification(buildingRushNotificationTextTR, false, true, false,
				                                                   buildingRushNotificationState, multiplier);
				yield return notification.WaitForDisappear();
			}

			public override bool ShouldShow(Map map)
			{
				var progress = The.Progress.BuildingRushState;
				// The message counts as shown only if it was shown after the current activation.
				// Example: activation at time 10 and message at time 5 gives false, so the message
				// is due again.
				bool cityFinishedMessageShown = progress.CityFinishedMessageShownTime > progress.ActivationTime;
				var unlockTimeRangeForRequiredMessage = The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(TimeServer.GetTime());
				// Also requires the rush to be completed with a finished city, the current time to
				// be inside the inclusive unlock range, and the BuildingRushEnableMove config to
				// be nonzero.
				return progress.IsCompletedWithCityFinished() && !cityFinishedMessageShown && unlockTimeRangeForRequiredMessage && The.Config.BuildingRushEnableMove != 0;
			}
		}

		public class TravelJarTutorial : MapFlowEvent<Map>
		{
			readonly City city;

			public TravelJarTutorial(City city)
			{
				this.city = city;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield return map.ShowTravelJarTutorial();
			}

			public override bool ShouldShow(Map map)
			{
				// True when the tutorial-shown time falls inside the jar's current unlock range;
				// the tutorial is then not repeated within that range.
				var isInsideUnlockRangeAndNecessaryTutorialDate = The.EventManager.TravelJar.Progress.GetCurrentUnlockRange().IsEffective(The.EventManager.TravelJar.Progress.TutorialShownTime);
				return The.EventManager.TravelJar.IsActive()
					&& !isInsideUnlockRangeAndNecessaryTutorialDate
					&& !TutorialType.TravelJarIntro.IsShown()
					&& city.IsEligibleForTravelJar();
			}
		}

		public class TravelJarUpdateBalance : MapFlowEvent<Map>
		{
			readonly int reward;

			public TravelJarUpdateBalance(int reward)
			{
				this.reward = reward;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var badge = map.travelJarBadge;
				yield return map.BadgeManager.ScrollToTask(badge);
				map.BadgeManager.LockOnBadge(badge);
				// The balance counter and the add-coins widget are driven by the timing of the
				// widget's animation markers.
				var su = map.PrepareTravelJarAnimation(reward);
				var anim = map.travelJarBadge.Root["TravelJar/AddCoinsAni"].AsWidget;
				anim["Value"].Text = "+" + reward.ToString();
				var addMarker = anim.DefaultAnimation.Markers["Add"];
				// The hide point is the first Stop marker after the Add marker's frame, and the
				// span between the two sets the duration.
				var hideMarker = anim.DefaultAnimation.Markers.First(m => m.Frame > addMarker.Frame && m.Action == MarkerAction.Stop);
				double duration = hideMarker.Time - addMarker.Time;
				anim.RunAnimation("Add");
				badge.RunSizeAnimation();

				// Example with a 2 s span: the counter starts after 0.75 s, rolls for 0.8 s, and
				// the lock is released 1 s later, 1.75 s after Add.
				yield return duration * 0.375;
				su.Set(The.Progress.PiggyBankBalance, false, (float)duration * 0.4f);
				badge.SetState(map.travelJarBadge.GetRelevantState(The.Progress.PiggyBankBalance));

				yield return duration * 0.5;
				badge.UpdateBalance = true;
				map.BadgeManager.DisableLockOnBadge();
			}

			public override bool ShouldShow(Map map)
			{
				// Zero or negative rewards skip the animation.
				return reward > 0;
			}
		}
	
		public class TravelJarNotification : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// The returned text is null when no dialog screen was shown, and then there is
				// nothing to wait for.
				var text = The.EventManager.TravelJar.ShowDialogScreenIfRequired();
				The.ApplicationData.Save(); // saving data to prevent showing notification on next launch
				if (text != null)
					yield return text.WaitForDisappear();
			}
			
			public override bool ShouldShow(Map map)
			{
				// Skipped once the map has already shown the travel jar screen in this session.
				return !map.travelJarScreenShown && The.EventManager.TravelJar.ShouldShowDialogScreen();
			}
		}

		public class BackpackTutorial : MapFlowEvent<Map>
		{
			readonly City city;

			public BackpackTutorial(City city)
			{
				this.city = city;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield return map.ShowBackpackTutorials();
			}

			public override bool ShouldShow(Map map)
			{
				// && binds tighter than ||. The Backpack tutorial applies to in-flow cities and
				// BackpackNonProgressionCity to all others, each only until it has been shown.
				return Backpack.GetSuitableBackpack(city).ShouldShowMapTutorials(city) && (
					!TutorialType.Backpack.IsShown() && city.IsInFlow() || !TutorialType.BackpackNonProgressionCity.IsShown() && !city.IsInFlow());
			}
		}

		public class BackpackInNextCity : MapFlowEvent<Map>
		{
			readonly int level;
			readonly bool won;

			public BackpackInNextCity(int level, bool won)
			{
				this.level = level;
				this.won = won;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield return The.EventManager.Backpack.ShowBackpackNextCityDialog(The.Progress);
			}

			public override bool ShouldShow(Map map)
			{
				// Fires on a win of the last level without branches, counted from zero. Example:
				// ten such levels give level 9. The city's final level must have rating 1, and the
				// backpack must be enabled only on progression levels.
				return won && The.EventManager.Backpack.IsActiveInCity(map.city, The.Progress)
							&& CityTools.CalcNumberOfLevelsWithoutBranches(map.city) - 1 == level 
					        && map.city.Data(The.Progress).Levels.Last().rating == 1
					        && The.EventManager.Backpack.IsBackpackEnabledOnlyOnProgressionLevels();
			}
		}

		public class MarathonBeginning : MapFlowEvent<Map>
		{
			readonly City city;

			public MarathonBeginning(City city)
			{
				this.city = city;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// The handled flag and start count are saved before the task runs, so the
				// beginning is not handled again even if the task is cut short. The root stays
				// locked until the using block ends.
				using (new LockingFrame(map.Root)) {
					The.Progress.MarathonBeginningHandled = true;
					The.Progress.MarathonStartCount++;
					The.ApplicationData.Save();
					yield return map.HandleMarathonBeginningTask();
				}
			}
		
			public override bool ShouldShow(Map map)
			{
				return The.EventManager.Marathon.IsActiveAt(city) && !The.Progress.MarathonBeginningHandled;
			}
		}

		public class ClaimUnclaimedMarathonRewards : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				LockingFrame locker = null;
				// The root is locked and the claiming flag set only when a marathon is active and
				// rewards are pending. Otherwise the task runs with false and no lock.
				bool isMarathonActive = map.IsMarathonActive() && The.Progress.PendingMarathonRewards.Any();
				if (isMarathonActive) {
					locker = new LockingFrame(map.Root, map.Root.Layer);
					The.EventManager.Marathon.IsMarathonRewardClaiming = true;
				}
				yield return map.ClaimMarathonRewardsTask(isMarathonActive);
				// The claiming flag is cleared and the lock disposed after the task whether or not
				// they were set; Dispose is skipped when no lock was made.
				The.EventManager.Marathon.IsMarathonRewardClaiming = false;
				locker?.Dispose();
			}

			public override bool ShouldShow(Map map)
			{
				return The.Progress.PendingMarathonRewards.Any();
			}
		}

		public class MarathonEnded<T> : MapFlowEvent<T> where T : IMapInternals
		{
			readonly Marathon @event;

			private bool wasMarathonActive;

			public override bool ShowOnce => false;

			public MarathonEnded()
			{
				@event = The.EventManager.Marathon;
				// Captured at construction, so the end message can only follow a marathon that was
				// active when this event was created.
				wasMarathonActive = @event.IsActive();
			}

			public override IEnumerator<object> PlayEventTask(T mapInternals)
			{
				// The shown flag and the cleared capture are set before the forced-disable exit,
				// so a forced disable also suppresses the message from then on.
				The.Progress.MarathonEndMsgShown = true;
				wasMarathonActive = false;
				The.ApplicationData.SaveOnNextFrame();
				
				if (@event.DisabledForcefully)
					yield break;
									
				// The message text and Sam skin are chosen by the stored marathon type.
				var thxNextTimeEndMessage = The.Progress.MarathonType == MarathonType.Long ? "[16869] Long!" : "[12375]Thanks for taking part in Marathon. We hope you will be able to win next time";
				var m = new MapHelperMessage(thxNextTimeEndMessage,
											 null, null, null, null, The.EventManager.Marathon.GetSamSkin(The.Progress.MarathonType), SamAnimation.Skewers);
				yield return m.WaitForDisappear();
			}

			public override bool ShouldShow(T mapInternals)
			{
				return wasMarathonActive
					   && !@event.IsActive() 
					   && !The.Progress.MarathonCompleted 
					   && !The.Progress.MarathonEndMsgShown 
					   && @event.IsAssetsAvailable()
					   && @event.IsPlayerHasSeenEvent()
					;
			}
		}

		public class ClaimMarathonReward : MapFlowEvent<Map>
		{
			readonly int level;
			readonly int subLevel;
			readonly int marathonLevel;
			readonly int marathonTarget;

			public ClaimMarathonReward(int level, int subLevel, Rewards rewards, Map map)
			{
				this.level = level;
				this.subLevel = subLevel;
				// Marathon data applies only to main-path levels (subLevel below zero) rewarded
				// with exactly one gold bunch while a marathon is active; otherwise both values
				// stay -1.
				marathonLevel = map.IsMarathonActive() && subLevel < 0 && rewards.goldBunch == 1 ? map.GetMarathonLevel(level) : -1;
				marathonTarget = map.IsMarathonActive() && subLevel < 0 && rewards.goldBunch == 1 ? map.GetMarathonTarget(level) : -1;
			}

			/// <summary>
			/// Repeats the constructor's computation from a payload, so callers can test before
			/// constructing. Unlike the instance ShouldShow, it also requires pending marathon
			/// rewards. A null payload returns false.
			/// </summary>
			public static bool ShouldShowClaimMarathonReward(LevelTrackerPayload payload, Map map)
			{
				if (payload == null) return false;
				return ShouldShowClaimMarathonReward(payload.Level, payload.SubLevel, payload.Rewards, map);
			}

			static bool ShouldShowClaimMarathonReward(int level, int subLevel, Rewards rewards, Map map)
			{
				bool isMarathonActive = map.IsMarathonActive();
				int marathonLevel = isMarathonActive && subLevel < 0 && rewards.goldBunch == 1 ? map.GetMarathonLevel(level) : -1;
				int marathonTarget = isMarathonActive && subLevel < 0 && rewards.goldBunch == 1 ? map.GetMarathonTarget(level) : -1;

				return (marathonTarget >= 0 || marathonLevel > 0) && The.Progress.PendingMarathonRewards.Any();
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var bullet = map.GetBullet(level, subLevel);
				bool isLongMarathon = The.Progress.MarathonType == MarathonType.Long;
				// The long and regular marathon markers are different child widgets of the bullet.
				// Without a bullet, no widget is looked up and the camera steps are skipped.
				var marathonWidget = isLongMarathon ? bullet?["LongMarathon"] : bullet?["Marathon"];

				if (marathonTarget >= 0 && The.Progress.PendingMarathonRewards.Any())
					The.EventManager.Marathon.IsMarathonRewardClaiming = true;

				if (bullet != null) {
					// Flies the camera to the bullet and waits for the flight to finish, with
					// half-second pauses around hiding the bullet's marathon marker.
					map.ZoomAndFlyTo(bullet, -1, false, false, true);

					yield return Task.WaitWhile(() => map.IsCameraFlyingToViewTarget);
					yield return 0.5f;
					yield return map.AutoHideMarathonBullet(bullet, level, marathonWidget);
					yield return 0.5f;
				}

				// Rewards are claimed only for a level with a marathon target and still-pending
				// rewards, and the claiming flag is cleared once the claim task returns.
				if (marathonTarget >= 0 && The.Progress.PendingMarathonRewards.Any()) {
					yield return map.ClaimMarathonRewardsTask(true);
					The.EventManager.Marathon.IsMarathonRewardClaiming = false;
				}
			}

			public override bool ShouldShow(Map map)
			{
				// A target of 0 counts, but a marathon level needs to be above 0.
				return marathonTarget >= 0 || marathonLevel > 0;
			}
		}

		public class LotteryForNonLoggedInUserEvent : MapFlowEvent<Map>
		{
			bool shouldShowLottery;

			public LotteryForNonLoggedInUserEvent(City city, bool won, int level)
			{
				// Computed once from the result. Example: a FreeLotteryTicketLevel of 5 matches
				// level index 4 won in City.index1.
				shouldShowLottery = won && city == City.index1 && level == The.Config.FreeLotteryTicketLevel - 1;
			}

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// Whatever is asked, the selection handler returns the same coin prize of
				// LotteryInitialCoinPackReward gold, added to progress by its callback.
				LotteryTicket.SelectPrizeHandler initialCoinPackSelectionFunc = _ => 
					new PrizeData(1, "Coins", PrizeCategory.Coins, SocialRequestType.Send30Coins, () => {
						The.Progress.Gold += The.Config.LotteryInitialCoinPackReward;
					}, The.Config.LotteryInitialCoinPackReward);

				// The final callback marks the free ticket as received and saves, which makes
				// ShouldShow return false afterwards.
				yield return map.ShowLotteryTask(false, initialCoinPackSelectionFunc, false, () => { 
					The.Progress.GotFreeLotteryTicket = true; 
					The.ApplicationData.Save(); 
				});
			}

			public override bool ShouldShow(Map map)
			{
				return shouldShowLottery && !The.Progress.GotFreeLotteryTicket && The.SocialDatabase.AccessToken == null;
			}
		}

		public class LotteryForLoggedInUserEvent : MapFlowEvent<Map>
		{
			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				yield return map.ShowLotteryTask();
			}

			public override bool ShouldShow(Map map)
			{
				// Requires a previous lottery timestamp and at least 24 hours since then. Example:
				// a lottery at 10:00 and a check at 09:59 the next day gives about 23.98 hours, so
				// false.
				if (!map.city.IsChallengeCity() && map.IsAPlaceToShowLottery() && LotteryTicketsEnabled && (The.SocialDatabase.AccessToken != null || map.isLotteryCheatOn) && The.Progress.LatestLotteryTimeStamp.HasValue)
					return (TimeServer.GetTime() - The.Progress.LatestLotteryTimeStamp.Value).TotalHours >= 24;
				return false;
			}
		}

		public class DecorativeEventEnded<T> : MapFlowEvent<T> where T : IMapInternals
		{
			readonly DecorativeEvent.DecorativeEventEndedPopup popup;

			public override bool ShowOnce => false;

			public DecorativeEventEnded()
			{
				popup = new DecorativeEvent.DecorativeEventEndedPopup(The.EventManager.DecorativeEvent);
			}

			public override IEnumerator<object> PlayEventTask(T map)
			{
				yield return popup.ShowTask();
			}

			public override bool ShouldShow(T map)
			{
				var progress = The.Progress.DecorativeEventData.CurrentProgress;
				// The city-availability check applies only when the internals are a Map.
				if (map is Map cityMap && !DecorativeEvent.IsAvailableOnCityMap(cityMap.city)) return false;
				return progress != null && !progress.EndMessageShown && popup.ShouldShow(false, TimeServer.GetTime(false), true);
			}

			/// <summary>
			/// On a Map, the popup waits while key-building build animations, resource drops or the
			/// first-time key-building animation are running. Other internals only need the base
			/// check.
			/// </summary>
			public override bool CanShow(T map)
			{
				if (!base.CanShow(map)) return false;
				if (!(map is Map mapInternals)) return true;
				return mapInternals.kbBuildAnims == 0 && !mapInternals.resDropping && !mapInternals.showingFirstTimeSeeKBAnimation;
			}
		}

		public class DecorativeEventEnoughResToCompleteStageTutorial : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var de = map.badgeManager.GetFirstBadgeOfType<DecorativeEvent.Badge>();
				if (de != null)
					yield return de.EnoughResToCompleteStageTutorialMonitoringTask(map.badgeManager.ScrollToTask(de), map.Root, map.badgeManager);
			}

			public override bool ShouldShow(Map map)
			{
				// The stage tutorial is skipped once the whole-event tutorial has run in this
				// process or the stage tutorial flag is set.
				if (DecorativeEventEnoughResToCompleteWholeEventTutorial.IsShown || DecorativeEvent.Badge.IsEnoughResForCompleteStageDecorativeEventTutorialShown) return false;
				var progress = The.Progress.DecorativeEventData.CurrentProgress;
				var de = The.EventManager.DecorativeEvent;
				// When there is no progress the price is -1, which fails the price check below.
				int finalStagePrice = progress != null ? de.GetStagePrice(progress, de.GetStage(progress)) : -1;
				// !(balance < price) means the balance covers the stage. Example: a price of 100
				// with a balance of 100 shows the tutorial.
				return DecorativeEvent.IsAvailableOnCityMap(map.city) && progress != null && !progress.IsCompleted && de.IsActive() && finalStagePrice >= 0 && !(de.GetCurrentBalance(progress) < finalStagePrice);
			}

			public override bool CanShow(Map map)
			{
				return base.CanShow(map) && map.kbBuildAnims == 0 && !map.resDropping && !map.showingFirstTimeSeeKBAnimation;
			}
		}

		public class DecorativeEventEnoughResToCompleteWholeEventTutorial : MapFlowEvent<Map>
		{
			/// <summary>
			/// A static field, held only in memory for the running process. It is set after the
			/// whole-event tutorial finishes and read by the stage tutorial's ShouldShow.
			/// </summary>
			public static bool IsShown;
			
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var de = map.badgeManager.GetFirstBadgeOfType<DecorativeEvent.Badge>();
				if (de != null) {
					yield return de.EnoughResToCompleteWholeEventTutorialMonitoringTask(map.badgeManager.ScrollToTask(de), map.Root, map.badgeManager);
					// Set only when a decorative-event badge was found and its tutorial task has
					// completed.
					IsShown = true;
				}
			}

			public override bool ShouldShow(Map map)
			{
				var progress = The.Progress.DecorativeEventData.CurrentProgress;
				var de = The.EventManager.DecorativeEvent;
				int completePackagePrice = progress != null ? de.GetLeftEventPrice(progress) : -1;
				return DecorativeEvent.IsAvailableOnCityMap(map.city) && !DecorativeEvent.Badge.IsEnoughResForCompleteWholeDecorativeEventTutorialShown && progress != null && !progress.IsCompleted && de.IsActive() && completePackagePrice >= 0 && !(de.GetCurrentBalance(progress) < completePackagePrice);
			}

			public override bool CanShow(Map map)
			{
				return base.CanShow(map) && map.kbBuildAnims == 0 && !map.resDropping && !map.showingFirstTimeSeeKBAnimation;
			}
		}

		public class DecorativeEventSecondSpotTutorial : MapFlowEvent<Map>
		{
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var de = map.badgeManager.GetFirstBadgeOfType<DecorativeEvent.Badge>();
				// Checks the shown state again at play time, since ShouldShow relies only on the
				// event manager and city availability.
				if (de != null && !TutorialType.DecorativeItemSecondSpot.IsShown())
					yield return de.SecondSpotReadyToBuildTutorialMonitoringTask(map.badgeManager.ScrollToTask(de), map.Root, map.badgeManager);
			}

			public override bool ShouldShow(Map map)
			{
				return The.EventManager.DecorativeEvent.ShouldShowSecondSpotTutorial() && DecorativeEvent.IsAvailableOnCityMap(map.city);
			}

			public override bool CanShow(Map map)
			{
				return base.CanShow(map) && map.kbBuildAnims == 0 && !map.resDropping && !map.showingFirstTimeSeeKBAnimation;
			}
		}
	}
}

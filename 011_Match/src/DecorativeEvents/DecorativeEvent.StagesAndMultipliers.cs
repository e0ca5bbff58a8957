/*
 * Runs the decorative event's lifecycle and its spot-purchase economy. Init, a coroutine,
 * reconciles the saved DecorativeEventProgress with the current config. It keeps an ended event
 * until its end message can be shown, refreshes a running event of the same name from config,
 * discards one of another name, and calls ActivateEvent to start a new one when the config allows.
 * Spot prices live in six per-stage threshold lists copied into progress, and filled spots are
 * recorded in StageProgress as stage index to spot index to spot type, which GetStage, the price
 * methods and analytics all read. The balance is Collected minus Spent, raised by OnLevelCompleted
 * and lowered by TrySpendResources, while multiplier state comes from overlapping time ranges and
 * cheat flags.
 */
using Lime;
using Match.Analytics;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;
using System;
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types.Sam;

using Decorative_event = Match.Analytics.StatisticsSchema.Data.EventData.Event.Decorative_event;

namespace Match.DecorativeEvents
{
	public partial class DecorativeEvent : Event, IClaimRewardsEvent
	{
		/// <summary>
		/// Tutorials reset each time ActivateEvent starts a new event; unlike TutorialsToResetFull
		/// it omits DecorativeItemOnBoard and DecorativeEventMainTutorial, so their state carries
		/// over between events.
		/// </summary>
		public static readonly IReadOnlyList<TutorialType> TutorialsToReset = new List<TutorialType>
		{
			TutorialType.DecorativeEventWelcome,
			TutorialType.DecorativeEventResource,
			TutorialType.DecorativeEventMasterTier,
			TutorialType.DecorativeItemSecondSpot,
			TutorialType.DecorativeEventCityMapBadge,
			TutorialType.DecorativeEventPictureDialog
		};
		/// <summary>
		/// Superset of TutorialsToReset that also includes the on-board item and main tutorials;
		/// used only by ResetTutorialsFull.
		/// </summary>
		public static readonly IReadOnlyList<TutorialType> TutorialsToResetFull = new List<TutorialType>
		{
			TutorialType.DecorativeEventWelcome,
			TutorialType.DecorativeEventResource,
			TutorialType.DecorativeEventMasterTier,
			TutorialType.DecorativeItemOnBoard,
			TutorialType.DecorativeItemSecondSpot,
			TutorialType.DecorativeEventCityMapBadge,
			TutorialType.DecorativeEventMainTutorial,
			TutorialType.DecorativeEventPictureDialog
		};
		/// <summary>
		/// Kept apart from both other lists and reset only through ResetPassportTutorials.
		/// </summary>
		public static readonly IReadOnlyList<TutorialType> PassportTutorials = new List<TutorialType>
		{
			TutorialType.DecorativeEventPassport,
			TutorialType.DecorativeEventMapPassport,
		};

		public static readonly int MinDecorativeItemsCountToSpawn = 4;
		public static readonly int MaxDecorativeItemsCountToSpawn = 6;

		/// <summary>
		/// Starts as the default config; Init puts the default instance back on every run unless
		/// cheatConfig is set, so a cheat-supplied config survives Init.
		/// </summary>
		private IDecorativeEventConfig config = DefaultDecorativeEventConfig.Instance;

		public override IEnumerator<object> Init()
		{
			// A forced disable stops Init before any progress is read or created.
			if (disabledForcefully)
			{
				yield break;
			}

			if (!cheatConfig)
			{
				config = DefaultDecorativeEventConfig.Instance;
			}

			if (!config.Enabled)
			{
				yield break;
			}

			GameProgress progress = The.Progress;
			DecorativeEventProgress eventProgress = progress.DecorativeEventData.CurrentProgress;

			if (eventProgress != null)
			{
				// An ended event is kept untouched only while its end message is still pending and
				// it ended at or after this session's start, so ShowEventCompletedDialog can still
				// show that message; otherwise it is dropped so a new event can be activated
				// below.
				if (GetTimeLeft(eventProgress).TotalSeconds <= 0)
				{
					bool needToShowEndedMessage = !eventProgress.EndMessageShown;
					bool eventWasDisplayedInStats = eventProgress.UnlockRange.End >= TimeServer.GetSessionStartTime();
					if (needToShowEndedMessage && eventWasDisplayedInStats)
					{
						yield break;
					}
					// Only the local reference is cleared; the saved CurrentProgress stays until
					// ActivateEvent replaces it.
					eventProgress = null;
				}
				else if (eventProgress.EventName == config.EventName)
				{
					// Same event still running: dates, multiplier window, rewards and thresholds
					// are re-read from config, while StageProgress, Collected and Spent are kept.
					eventProgress.UnlockRange = config.UnlockRange;
					DateTime currentTime = TimeServer.GetTime();
					// A paid multiplier that is still running is left alone; otherwise, when the
					// free window is open, it is replaced by the free window and marked unpaid.
					if (eventProgress.PaidMultiplier == false || !eventProgress.MultiplierUnlockRange.IsEffective(currentTime))
					{
						if (config.MultiplierFreeUnlockRange.IsEffective(currentTime))
						{
							eventProgress.MultiplierUnlockRange = config.MultiplierFreeUnlockRange;
							eventProgress.PaidMultiplier = false;
						}
					}

					// Rewards are regenerated from config only if some are still pending; a null
					// or emptied reward list becomes an empty list and stays empty.
					List<ChestBonusConfig> rewards = eventProgress.Rewards != null && eventProgress.Rewards.Value.Any() ? config.Rewards : new List<ChestBonusConfig>();
					List<ChestBonus> currentRecievedRewards = rewards.GenerateBonuses();

					eventProgress.Rewards = RewardList.Create(currentRecievedRewards);
					eventProgress.Thresholds1Stage = config.Thresholds1Stage;
					eventProgress.Thresholds2Stage = config.Thresholds2Stage;
					eventProgress.Thresholds3Stage = config.Thresholds3Stage;
					eventProgress.Thresholds4Stage = config.Thresholds4Stage;
					eventProgress.Thresholds5Stage = config.Thresholds5Stage;
					eventProgress.Thresholds6Stage = config.Thresholds6Stage;

					// The trial window keeps its start, but its end is recomputed as start plus
					// TrialMultiplierActiveTime capped by the seconds left in the event; e.g. 3600
					// configured with 1800 left gives start plus 1800 seconds.
					if (eventProgress.TrialMultiplierUnlockRange != null)
					{
						var begin = eventProgress.TrialMultiplierUnlockRange.Value.Begin;
						var timeToAdd = config.TrialMultiplierActiveTime;
						var timeLeft = (int)GetTimeLeft().TotalSeconds;

						timeToAdd = Math.Min(timeToAdd, timeLeft);

						eventProgress.TrialMultiplierUnlockRange = new UnlockRange
						{
							Begin = begin,
							End = eventProgress.TrialMultiplierUnlockRange.Value.Begin.AddSeconds(timeToAdd)
						};
					}
				}
				else
				{
					// A different event name means the saved progress belongs to another event, so
					// it is erased from the save as well.
					eventProgress = null;
					progress.DecorativeEventData.CurrentProgress = null;
				}
			}

			// Reached with null both when no progress existed and when the stored one was expired
			// or belonged to another event.
			if (eventProgress == null && IsAvailableInConfig(progress))
			{
				eventProgress = ActivateEvent(progress);
			}

			if (eventProgress != null)
			{
				// hasMultiplier is true only if the scene for this event's multiplier badge
				// resolves.
				hasMultiplier = Node.ResolveScenePath(MultiplierBadge.GetBadgeScenePath(eventProgress)) != null;
			}
		}

		/// <summary>
		/// Builds and stores new progress from config: thresholds copied, rewards generated once,
		/// Collected seeded with EventStartResourcesAmount, no spots filled and no multiplier. It
		/// then resets the per-event tutorials, invalidates the levels-group cache, fires the
		/// "start" analytics event and applies the activation cheats.
		/// </summary>
		private DecorativeEventProgress ActivateEvent(GameProgress progress)
		{
			// Clears the cached asset check so the new event's files are looked up again.
			ResetAssetsAvailableCache();

			List<ChestBonusConfig> rewards = config.Rewards;
			List<ChestBonus> recievedRewards = rewards.GenerateBonuses();

			DecorativeEventProgress eventCurrentProgress = new DecorativeEventProgress
			{
				EventName = config.EventName,
				UnlockRange = config.UnlockRange,
				Rewards = RewardList.Create(recievedRewards),
				Thresholds1Stage = config.Thresholds1Stage,
				Thresholds2Stage = config.Thresholds2Stage,
				Thresholds3Stage = config.Thresholds3Stage,
				Thresholds4Stage = config.Thresholds4Stage,
				Thresholds5Stage = config.Thresholds5Stage,
				Thresholds6Stage = config.Thresholds6Stage,
				PopupProgress = new PopupProgress(),
				MultiplierPopupProgress = new PopupProgress(),
				PaidMultiplier = false,
				StageProgress = new Dictionary<int, Dictionary<int, int>>(),
				Collected = config.EventStartResourcesAmount,
				Spent = 0,
				IsCompleted = false,
				TrialMultiplierUnlockRange = null,
				WasMultiplierPurchased = false,
			};

			ResetTutorials();

			progress.DecorativeEventData.CurrentProgress = eventCurrentProgress;
			// Invalidated after CurrentProgress is set, so nothing cached before the new progress
			// existed is reused.
			LevelsGroup.InvalidateCache();
			City city = progress.GetCurrentCity();
			DataTracking.FireEvent(
				"meta",
				"decorative_event",
				"",
				"start",
				0,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(city),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats(this)
			);

			if (Toolbox.CheatsEnabled())
			{
				if (activateWithFullResourcesCheat)
				{
					AddEnoughResources(eventCurrentProgress);
				}

				// Almost completing the spots first and then topping up leaves just enough balance
				// to buy what remains.
				if (activateWithAlmostCompletedSpotsCheat)
				{
					MakeActiveEventAlmostCompleted(eventCurrentProgress);
					AddEnoughResources(eventCurrentProgress);
				}
			}

			return eventCurrentProgress;
		}

		/// <summary>
		/// Raises Collected by the gap between the price of all unfilled spots and the current
		/// balance; e.g. 500 remaining with a balance of 120 adds 380. The lifetime
		/// TotalItemsCollected grows by the same amount.
		/// </summary>
		private void AddEnoughResources(DecorativeEventProgress progress)
		{
			int currBalance = GetCurrentBalance(progress);
			int needToAdd = GetLeftEventPrice(progress) - currBalance;
			needToAdd = Mathf.Clamp(needToAdd, 0, needToAdd);
			progress.Collected += needToAdd;
			The.Progress.DecorativeEventData.TotalItemsCollected += needToAdd;
		}

		private static void ResetTutorials(IEnumerable<TutorialType> tutorialsToReset)
		{
			foreach (TutorialType tutorial in tutorialsToReset)
			{
				tutorial.Reset();
			}

		}

		public static void ResetTutorials()
		{
			ResetTutorials(TutorialsToReset);
		}

		public static void ResetTutorialsFull()
		{
			ResetTutorials(TutorialsToResetFull);
		}

		public static void ResetPassportTutorials()
		{
			ResetTutorials(PassportTutorials);
		}

		/// <summary>
		/// Reads the event name from current progress, which must be non-null; returns null when no
		/// icon path exists for that name.
		/// </summary>
		public ISprite GetMarbleDecorativeIconSprite()
		{
			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			string path = GetMarbleDecorativeIconSpritePath(progress.EventName);
			return path != null
				? new SerializableSprite(path)
				: null;
		}

		public ISprite GetMarbleDecorativeBigIconSprite()
		{
			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			string path = GetMarbleDecorativeBigIconSpritePath(progress.EventName);
			return path != null
				? new SerializableSprite(path)
				: null;
		}

		public string GetDecorativeItemPath()
		{
			return GetFolderPath(The.Progress.DecorativeEventData.CurrentProgress) + "/BoardDecorativeItem";
		}


		/// <summary>
		/// All conditions must hold: config enabled, a non-blank event name, the current time
		/// inside the unlock range with its end included, enough levels completed and exactly six
		/// non-empty threshold stages.
		/// </summary>
		private bool IsAvailableInConfig(GameProgress progress)
		{
			if (!config.Enabled)
			{
				return false;
			}

			DateTime time = TimeServer.GetTime();

			return !config.EventName.IsNullOrWhiteSpace()
				&& config.UnlockRange.IsEffectiveInclusive(time)
				&& progress.TotalLevelsCompletedInFlow >= config.MinLevelsCompleted
				&& GetStagesCount(config) == 6;
		}
		
		/// <summary>
		/// CurrentCollectedItems is zeroed even when the event is inactive, so
		/// NeedToShowExitConfirmation stops asking after any finished level. Otherwise the level's
		/// items are added to both the event and lifetime totals and kept in CollectedItemsToAdd.
		/// </summary>
		public void OnLevelCompleted(int collected)
		{
			CurrentCollectedItems = 0;
			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			if (!IsActiveInGameProgress(progress))
			{
				return;
			}
			progress.Collected += collected;
			The.Progress.DecorativeEventData.TotalItemsCollected += collected;
			progress.LevelsPlayed++;
			CollectedItemsToAdd = collected;
		}

		/// <summary>
		/// Negative once the event has ended; Init treats zero or less as ended.
		/// </summary>
		private TimeSpan GetTimeLeft(DecorativeEventProgress progress)
		{
			return progress.UnlockRange.End - TimeServer.GetTime();
		}

		private bool HasPendingRewards(DecorativeEventProgress progress)
		{
			return progress.Rewards != null && progress.Rewards.Value != null && progress.Rewards.Value.Any();
		}

		/// <summary>
		/// Counts consecutive stages from 0 whose spot map has as many entries as the stage has
		/// thresholds, stopping at the first missing or partly filled stage. The result is clamped
		/// to 0..5, so a fully filled event still reports 5. E.g. stage 0 with 3 of 3 spots and
		/// stage 1 with 1 of 3 gives 1.
		/// </summary>
		public int GetStage(DecorativeEventProgress progress)
		{
			int result = 0;
			var thresholds = GetThresholds(progress);
			foreach (var thresholdList in thresholds)
			{
				if (!progress.StageProgress.TryGetValue(result, out var stageTresholds))
				{
					break;
				}

				if (thresholdList.Count != (stageTresholds?.Count ?? 0))
				{
					break;
				}

				result++;
			}

			return result.Clamp(0, 5);
		}

		/// <summary>
		/// Minimum over every threshold of the stage, filled or not; -1 for a stage outside 0..5 or
		/// one with no thresholds.
		/// </summary>
		private int GetCostOfCheapestSpotOnStage(DecorativeEventProgress progress, int stage)
		{
			if ((stage < 0) || (stage > 5))
			{
				return -1;
			}

			var stageThresholds = GetThresholds(progress)[stage];
			return stageThresholds.Count > 0 ? stageThresholds.Min() : -1;
		}

		/// <summary>
		/// Sums the costs of the stage's spots whose index is not in StageProgress; -1 when that
		/// sum is 0, i.e. every spot is filled or the stage has none. E.g. costs 10, 20, 30 with
		/// spot 1 filled gives 40.
		/// </summary>
		public int GetStagePrice(DecorativeEventProgress progress, int stage)
		{
			List<int> stageThresholds = GetThresholds(progress)[stage];
			progress.StageProgress.TryGetValue(stage, out Dictionary<int, int> stageSpotsProgress);
			int price = 0;
			for (int i = 0; i < stageThresholds.Count; i++)
			{
				if (stageSpotsProgress == null || !stageSpotsProgress.ContainsKey(i))
				{
					price += stageThresholds[i];
				}
			}
			return price == 0 ? -1 : price;
		}

		/// <summary>
		/// Full price of all six stages minus the costs of filled spots; e.g. a total of 300 with
		/// filled spots costing 50 and 70 leaves 180. Spot keys beyond a stage's threshold count
		/// are ignored.
		/// </summary>
		public int GetLeftEventPrice(DecorativeEventProgress progress)
		{
			List<List<int>> thresholds = GetThresholds(progress);
			int fullPrice = 0;
			int spentMoney = 0;

			foreach (List<int> list in thresholds)
			{
				foreach (int t in list)
				{
					fullPrice += t;
				}
			}

			for (int i = 0; i < thresholds.Count; i++)
			{
				if (progress.StageProgress.TryGetValue(i, out Dictionary<int, int> decoratorsOnStage))
				{
					for (int j = 0; j < thresholds[i].Count; ++j)
					{
						if (decoratorsOnStage.ContainsKey(j))
						{
							spentMoney += thresholds[i][j];
						}
					}
				}
			}

			return fullPrice - spentMoney;
		}

		/// <summary>
		/// Counts filled spots across all stages, whatever their type.
		/// </summary>
		public int GetSpotProgress(DecorativeEventProgress progress)
		{
			int result = 0;
			foreach (KeyValuePair<int, Dictionary<int, int>> stage in progress.StageProgress)
			{
				result += stage.Value.Count;
			}
			return result;
		}

		/// <summary>
		/// True once filled spots equal the number of thresholds over all stages.
		/// </summary>
		private bool IsCompletedBySpotProgress(DecorativeEventProgress progress)
		{
			return GetSpotProgress(progress) == GetSpotCount(progress);
		}

		/// <summary>
		/// Only stages with at least one threshold count, so 6 means every stage has spots.
		/// </summary>
		public int GetStagesCount(IDecorativeEventConfig config)
		{
			int stages = 0;
			foreach (var stage in GetThresholds(config))
			{
				if (stage.Count > 0)
				{
					stages++;
				}
			}
			return stages;
		}

		public int GetSpotCost(DecorativeEventProgress progress, int stage, int spot)
		{
			return GetThresholds(progress)[stage][spot];
		}

		/// <summary>
		/// Finds the cheapest unfilled spot on the current stage and compares it with the balance
		/// less pendingReward. With every spot of the stage filled, minCost stays int.MaxValue and
		/// the check fails for any realistic balance.
		/// </summary>
		public bool IsEnoughResourcesToPurchase(DecorativeEventProgress progress, int pendingReward = 0)
		{
			int balance = GetCurrentBalance(progress);
			int currentStage = GetStage(progress);
			List<int> stageThresholds = GetThresholds(progress)[currentStage];
			int minCost = int.MaxValue;
			List<int> completedSpots = new List<int>();
			if (progress.StageProgress.TryGetValue(currentStage, out Dictionary<int, int> stageSpotsProgress))
			{
				completedSpots.AddRange(stageSpotsProgress.Keys);
			}

			for (int i = 0; i < stageThresholds.Count; i++)
			{
				if (completedSpots.Contains(i))
				{
					continue;
				}
				if (stageThresholds[i] < minCost)
				{
					minCost = stageThresholds[i];
				}
			}

			return (balance - pendingReward) >= minCost;
		}

		/// <summary>
		/// Collected minus Spent, held between 0 and Collected; e.g. 100 collected and 30 spent
		/// gives 70.
		/// </summary>
		public int GetCurrentBalance(DecorativeEventProgress progress)
		{
			int collected = progress.Collected;
			int spent = progress.Spent;
			return Mathf.Clamp(collected - spent, 0, collected);
		}

		/// <summary>
		/// Indexes 0 to 5 hold stages 1 to 6; each list is a new copy, so callers can change it
		/// without touching the progress.
		/// </summary>
		private List<List<int>> GetThresholds(DecorativeEventProgress progress)
		{
			return new List<List<int>>
			{
				new List<int>(progress.Thresholds1Stage),
				new List<int>(progress.Thresholds2Stage),
				new List<int>(progress.Thresholds3Stage),
				new List<int>(progress.Thresholds4Stage),
				new List<int>(progress.Thresholds5Stage),
				new List<int>(progress.Thresholds6Stage)
			};
		}

		/// <summary>
		/// Same layout as the progress overload but read from config, so it works before any
		/// progress exists.
		/// </summary>
		private List<List<int>> GetThresholds(IDecorativeEventConfig config)
		{
			return new List<List<int>>
			{
				new List<int>(config.Thresholds1Stage),
				new List<int>(config.Thresholds2Stage),
				new List<int>(config.Thresholds3Stage),
				new List<int>(config.Thresholds4Stage),
				new List<int>(config.Thresholds5Stage),
				new List<int>(config.Thresholds6Stage)
			};
		}

		/// <summary>
		/// Total number of spots over all stages, one per threshold.
		/// </summary>
		public int GetSpotCount(DecorativeEventProgress progress)
		{
			int result = 0;
			var thresholds = GetThresholds(progress);
			foreach (var stageThresholds in thresholds)
			{
				foreach (var spotThreshold in stageThresholds)
				{
					result++;
				}
			}
			return result;
		}

		public override bool IsAssetsAvailable()
		{
			return IsAssetsAvailable(The.Progress.DecorativeEventData.CurrentProgress);
		}

		public override bool IsCompleted()
		{
			return IsCompleted(The.Progress.DecorativeEventData.CurrentProgress);
		}

		/// <summary>
		/// Progress counts as completed only while it is also active, so an expired or asset-less
		/// event reports false even with IsCompleted set.
		/// </summary>
		private bool IsCompleted(DecorativeEventProgress progress)
		{
			return IsActiveInGameProgress(progress) && progress.IsCompleted;
		}
		
		/// <summary>
		/// Fails without change when the event is inactive or the balance would drop below zero; on
		/// success only Spent grows and Collected is untouched.
		/// </summary>
		public bool TrySpendResources(DecorativeEventProgress progress, int resourcesToSpend)
		{
			if (!IsActiveInGameProgress(progress))
			{
				return false;
			}

			int balance = GetCurrentBalance(progress) - resourcesToSpend;

			if (balance < 0)
			{
				return false;
			}

			progress.Spent += resourcesToSpend;

			return true;
		}

		public override string DataTrackingName => "decorative_event";

		/// <summary>
		/// Kept in stats while not completed and the current time is inside the unlock range; false
		/// when no progress exists.
		/// </summary>
		public override bool ShouldBeInEventStats()
		{
			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			if (IsCompleted(progress))
			{
				return false;
			}

			return (progress?.UnlockRange.IsEffective(TimeServer.GetTime())) ?? false;
		}

		public bool IsActiveAndNotCompleted()
		{
			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			return IsActiveInGameProgress(progress) && !IsCompleted(progress);
		}

		public bool IsActiveOnGameScreen()
		{
			// Besides an active unfinished event, needs the city map badge tutorial or the event
			// promo to have been shown.
			return IsActiveAndNotCompleted() && (TutorialType.DecorativeEventCityMapBadge.IsShown() || The.EventManager.DecorativeEvent.CurrentProgress.EventPromoShown);
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			// Asks for confirmation only when items were picked up in the current level of an
			// active, unfinished event.
			return IsActiveInGameProgress(progress) && CurrentCollectedItems > 0 && !IsCompleted(progress);
		}

		/// <summary>
		/// With multipliers enabled and the event active and unfinished, any of three sources turns
		/// it on: the stored free or paid window, the free-multiplier cheat, or a running trial.
		/// </summary>
		public bool IsMultiplierActive(DateTime dateTime)
		{
			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			if (!IsMultiplierEnabled() || IsCompleted(progress) || !IsActiveInGameProgress(progress))
			{
				return false;
			}
			return (progress?.MultiplierUnlockRange.IsEffectiveInclusive(dateTime) ?? false)
				|| IsFreeMultiplierForcedByCheat()
				|| IsTrialMultiplierActive(dateTime);
		}

		/// <summary>
		/// Assumes current progress exists; a trial counts only while trials are enabled and
		/// dateTime is inside the trial window, end included.
		/// </summary>
		public bool IsTrialMultiplierActive(DateTime dateTime)
		{
			var currentProgress = The.Progress.DecorativeEventData.CurrentProgress;
			if (currentProgress.TrialMultiplierUnlockRange == null)
			{
				return false;
			}
			var isActive = currentProgress.TrialMultiplierUnlockRange.Value.IsEffectiveInclusive(dateTime);
			return IsTrialMultiplierEnabled() ? isActive : false;
		}

		/// <summary>
		/// True only after a trial window has ended before dateTime; a trial that never started
		/// gives false.
		/// </summary>
		public bool WasTrialMultiplierActive(DateTime dateTime)
		{
			var currentProgress = The.Progress.DecorativeEventData.CurrentProgress;
			return IsTrialMultiplierEnabled() && currentProgress.TrialMultiplierUnlockRange != null && currentProgress.TrialMultiplierUnlockRange.Value.End < dateTime;
		}

		public bool IsTrialMultiplierForcedByCheat()
		{
			return forceTrialMultiplier != null && forceTrialMultiplier.Value;
		}

		public bool IsPaidMultiplierForcedByCheat()
		{
			return forcePaidMultiplier != null && forcePaidMultiplier.Value;
		}

		public bool IsFreeMultiplierForcedByCheat()
		{
			return forceFreeMultiplier != null && forceFreeMultiplier.Value;
		}

		/// <summary>
		/// Shown once, when the player is on stage index 1 and can afford the cheapest spot there.
		/// </summary>
		public bool ShouldShowSecondSpotTutorial()
		{
			if (TutorialType.DecorativeItemSecondSpot.IsShown())
			{
				return false;
			}

			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			return progress != null && IsActiveAndNotCompleted() && (GetStage(progress) == 1) && GetCurrentBalance(progress) >= GetCostOfCheapestSpotOnStage(progress, 1);
		}

		/// <summary>
		/// Active means not forcibly disabled, enabled in config, present, inside the unlock range
		/// with its end included, and with assets available.
		/// </summary>
		public bool IsActiveInGameProgress(DecorativeEventProgress progress)
		{
			if (disabledForcefully)
			{
				return false;
			}

			if (!config.Enabled || progress == null)
			{
				return false;
			}

			DateTime time = TimeServer.GetTime();

			return progress.UnlockRange.IsEffectiveInclusive(time) && IsAssetsAvailable(progress);
		}

		private bool IsAssetsAvailable(DecorativeEventProgress progress)
		{
			return IsAssetsAvailable(progress.EventName);
		}

		public bool IsAssetsAvailable(CompletedDecorativeEventProgress progress)
		{
			return IsAssetsAvailable(progress.EventName);
		}

		/// <summary>
		/// Both the common bundle and the event's own bundle must be installed and attached before
		/// any file is checked, and all five scene files must exist.
		/// </summary>
		private bool IsAssetsAvailable(string eventName)
		{
			if (!DLCBundles.DecorativeEventCommon.Installed || !DLCBundles.DecorativeEventCommon.Attached)
			{
				return false;
			}

			DLCBundle bundle = DLCBundles.GetDecorativeEventBundle(GetBundleName(eventName));
			if (!bundle.Installed || !bundle.Attached)
			{
				return false;
			}

			// Only the file-existence result for the last checked event name is cached; bundle state
			// is read on every call.
			if (isAssetsAvailable != null && assetsAvailableEventName == eventName)
			{
				return isAssetsAvailable.Value;
			}
			assetsAvailableEventName = eventName;
			string eventTanPath = $"Shell/Events/DecorativeEvents/{eventName}/EventDialog.tan";
			string badgePath = $"Shell/Events/DecorativeEvents/{eventName}/EventBadge.tan";
			string promoDialogPath = $"Shell/Events/DecorativeEvents/{eventName}/PromoDialog.tan";
			string fullDecorDialogPath = $"Shell/Events/DecorativeEvents/{eventName}/FullDecorDialog.tan";
			string spotsPath = $"Shell/Events/DecorativeEvents/{eventName}/Spots.tan";
			isAssetsAvailable = AssetBundle.Current.FileExists(eventTanPath) && AssetBundle.Current.FileExists(badgePath) && 
				AssetBundle.Current.FileExists(promoDialogPath) && AssetBundle.Current.FileExists(fullDecorDialogPath) &&
				AssetBundle.Current.FileExists(spotsPath);
			if (isAssetsAvailable == false)
			{
				Logger.Write($"[DecorativeEvent] Unable to find assets for {eventName} decorative event");
			}
			return isAssetsAvailable.Value;
		}

		/// <summary>
		/// Only the value is cleared; the next call recomputes it even for the same event name.
		/// </summary>
		private void ResetAssetsAvailableCache()
		{
			isAssetsAvailable = null;
		}

		/// <summary>
		/// Increments the in-level item count that NeedToShowExitConfirmation checks and
		/// OnLevelCompleted clears.
		/// </summary>
		public void TrySetCollected()
		{
			if (The.Progress.DecorativeEventData == null)
			{
				return;
			}
			CurrentCollectedItems++;
		}

		/// <summary>
		/// Ending analytics and a save happen first in every case. An event that ended at or before
		/// this session's start is marked shown and yields no dialog, matching Init, which only
		/// holds back an ended event that ended after session start. Otherwise the helper message
		/// uses the completed or ended text and the event's Sam skin.
		/// </summary>
		public Dialog ShowEventCompletedDialog(DecorativeEventProgress progress, bool share = true)
		{
			FireEndingEvent(progress);
			The.ApplicationData.Save();

			if (progress.UnlockRange.End <= TimeServer.GetSessionStartTime())
			{
				progress.EndMessageShown = true;
				return null;
			}
			progress.EndMessageShown = true;
			The.ApplicationData.Save();
			string message = progress.IsCompleted
				? GetEventCompletedMessage(progress.EventName).Localize()
				: GetEventEndedMessage(progress.EventName).Localize();
			SamSkin skin = GetSamSkin(progress.EventName);
			return new MapHelperMessage(
				text: message,
				samSkin: skin,
				samAnimation: SamAnimation.Loop,
				loginPlacement: SocialManager.LoginPlacement.Unknown,
				shareName: string.Empty
			);
		}

		private void FireEndingEvent(DecorativeEventProgress progress)
		{
			City city = The.Progress.GetCurrentCity();
			DataTracking.FireEvent(
				"meta",
				"decorative_event",
				progress.IsCompleted ? "completed" : "failed",
				"end",
				0,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(city),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats(The.EventManager.DecorativeEvent)
			);
		}

		/// <summary>
		/// Builds the analytics snapshot of current progress, which must exist. The multiplier
		/// field is set in the order paid or can_buy, then free, then trial, so a later match
		/// overrides an earlier one.
		/// </summary>
		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			DateTime currentTime = TimeServer.GetTime();
			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			DecorativeEvent decorativeEvent = The.EventManager.DecorativeEvent;

			Decorative_event decorativeEventData = new Decorative_event
			{
				name = progress.EventName,
				start = progress.UnlockRange.Begin.ToString("yyyy-MM-dd"),
				end = progress.UnlockRange.End.ToString("yyyy-MM-dd"),
				amount_collected = progress.Collected,
				amount_spent = progress.Spent,
				amount_cur = progress.Collected - progress.Spent,
				spots_completed = The.EventManager.DecorativeEvent.GetSpotProgress(progress),
				spots_changed_times = progress.SpotsChangedTimes,
				secondspassed = (float)(currentTime - progress.UnlockRange.Begin).TotalSeconds,
				secondsleft = (float)(progress.UnlockRange.End - currentTime).TotalSeconds,
				levelsplayed = progress.LevelsPlayed
			};

			if (decorativeEvent.IsMultiplierEnabled())
			{
				if (decorativeEvent.config.MultiplierPaidUnlockRange.IsEffectiveInclusive(currentTime))
				{
					decorativeEventData.multiplier = (
						progress.PaidMultiplier && progress.MultiplierUnlockRange.IsEffectiveInclusive(currentTime)) ? "paid" : "can_buy";
				}

				if (decorativeEvent.config.MultiplierFreeUnlockRange.IsEffectiveInclusive(currentTime))
				{
					decorativeEventData.multiplier = "free";
				}
			}

			// Until a trial has run out, trial state wins: "can_trial" before the trial starts,
			// "trial" once it has a window.
			if (decorativeEvent.IsTrialMultiplierEnabled() && !decorativeEvent.WasTrialMultiplierActive(currentTime))
			{
				decorativeEventData.multiplier = progress.TrialMultiplierUnlockRange == null ? "can_trial" : "trial";
			}

			// One list per spot type, holding 1-based spot numbers counted across all stages.
			List<string>[] spotsWithType = {
				new List<string>(), new List<string>(), new List<string>()
			};

			List<List<int>> thresholds = The.EventManager.DecorativeEvent.GetThresholds(progress);
			int currentSpotsCount = 0;
			const int spotInStageCount = 3;
			for (int stage = 0; stage < thresholds.Count; stage++)
			{
				for (int i = 0; i < thresholds[stage].Count; ++i)
				{
					if (!progress.StageProgress.TryGetValue(stage, out var spots) || !progress.StageProgress[stage].TryGetValue(i, out int type))
					{
						continue;
					}
					if (type >= spotInStageCount)
					{
						throw new Exception($"There is more than {type} spot types");
					}

					// Numbering continues across stages: with 3 spots on stage 0, spot index 1 of
					// stage 1 becomes "5".
					spotsWithType[type].Add($"{currentSpotsCount + i + 1}");
				}
				currentSpotsCount += thresholds[stage].Count;
			}

			for (int i = 0; i < spotInStageCount; i++)
			{
				string spotsWithThisType = string.Empty;
				if (spotsWithType[i].Any())
				{
					// Joins the numbers with commas, e.g. "1, 4, 5"; a type with no spots stays an
					// empty string.
					spotsWithThisType = spotsWithType[i].Aggregate((string curr, string next) => { return curr + ", " + next; });
				}

				switch (i)
				{
					case 0:
						decorativeEventData.spots_with_type_1 = spotsWithThisType;
						break;
					case 1:
						decorativeEventData.spots_with_type_2 = spotsWithThisType;
						break;
					case 2:
						decorativeEventData.spots_with_type_3 = spotsWithThisType;
						break;
					default:
						Toolbox.QAAlert(new SchemaFieldException($"Unknown decor spot type {i}"));
						break;
				}
			}


			data.decorative_event = decorativeEventData;
		}

		public static void DisableForTesting()
		{
			The.Config.DecorativeEventEnabled = false;
		}

		/// <summary>
		/// Extends a running multiplier by MultiplierPaidIncreaseTimerFor seconds or opens a new
		/// window from now, marks it paid and caps it at the event end. E.g. a window with 600
		/// seconds left gains 3600 to reach 4200, but is cut to the event's end if that comes
		/// sooner.
		/// </summary>
		public void HandleMultiplierPurchased()
		{
			DecorativeEventProgress progress = The.Progress.DecorativeEventData.CurrentProgress;
			if (progress != null)
			{
				DateTime currentTime = TimeServer.GetTime();

				if (progress.MultiplierUnlockRange.IsEffective(currentTime))
				{
					progress.MultiplierUnlockRange.End = progress.MultiplierUnlockRange.End.AddSeconds(config.MultiplierPaidIncreaseTimerFor);
				}
				else
				{
					progress.MultiplierUnlockRange = new UnlockRange
					{
						Begin = currentTime,
						End = currentTime.AddSeconds(config.MultiplierPaidIncreaseTimerFor),
					};
				}
				progress.PaidMultiplier = true;

				if (progress.MultiplierUnlockRange.End > progress.UnlockRange.End)
				{
					progress.MultiplierUnlockRange.End = progress.UnlockRange.End;
				}
			}
		}

		public static bool IsAvailableOnCityMap(City city)
		{
			//we need to exclude streak event cities and weekend getaway cities
			return
				!city.IsStreakEventCity() &&
				!city.IsWeekendGetawayCity();
		}

		/// <summary>
		/// Prefers the trial window while a trial is active, else the stored multiplier window; if
		/// the chosen one is not in effect now, the config's paid window is used. The result is
		/// negative once that window's end has passed.
		/// </summary>
		public TimeSpan GetMultiplierTimeLeft(DecorativeEventProgress progress = null)
		{
			progress = progress ?? The.Progress.DecorativeEventData.CurrentProgress;

			var currentTime = TimeServer.GetTime();

			UnlockRange unlockRange;
			if (IsTrialMultiplierActive(currentTime) && progress.TrialMultiplierUnlockRange != null)
			{
				unlockRange = progress.TrialMultiplierUnlockRange.Value;
			}
			else
			{
				unlockRange = progress.MultiplierUnlockRange;
			}

			if (!unlockRange.IsEffective(currentTime))
			{
				unlockRange = config.MultiplierPaidUnlockRange;
			}

			return unlockRange.End - currentTime;
		}

		/// <summary>
		/// Loads the current event's claim rewards badge, writes the reward item count into its
		/// counter and starts its "Def" animation.
		/// </summary>
		public Widget GetClaimRewardsIcon(Rewards rewards)
		{
			int rewardsCount = rewards.DecorativeEventItemsCount;

			Widget badge = Node.Load<Widget>(GetFolderPath(The.Progress.DecorativeEventData.CurrentProgress) + "/ClaimRewardsBadge");
			ScoreUpdater updater = new ScoreUpdater(badge["LikeCounter/LikeCounter"]);
			updater.Set(rewardsCount);
			badge.RunAnimation("Def");

			return badge;
		}

		/// <summary>
		/// Shown only for rewards containing event items while the event is active and unfinished.
		/// </summary>
		public bool ShouldShowIcon(Rewards rewards, City city)
		{
			return rewards.DecorativeEventItemsCount > 0 && IsActiveAndNotCompleted();
		}

		public GameScreenIcon GetGameScreenEventIcon()
		{
			return new DecorativeEventGameScreenIcon(this);
		}

		public override string ToString()
		{
			return "MarbleEvent: " + config.EventName;
		}

		public partial class UIWidget : IUIElement
		{
			private Widget root;

			public bool isAvailable => true;

			public UIWidget(Widget widget)
			{
				root = widget;
			}
		}

		private static string prefixPath = "Shell/Events/DecorativeEvents";

		private static string GetEventDialogPath(DecorativeEventProgress progress)
		{
			return GetFolderPath(progress) + "/EventDialog";
		}

		private static string GetEventDialogPath(CompletedDecorativeEventProgress progress)
		{
			return GetFolderPath(progress) + "/EventDialog";
		}

		/// <summary>
		/// Delegates to DecorativeEventDialog.Show, passing this event instance along with the
		/// completed progress.
		/// </summary>
		public IEnumerator<object> ShowDialog(Widget mapRoot, CompletedDecorativeEventProgress progress, Action<bool> onClose = null)
		{
			return DecorativeEventDialog.Show(mapRoot, progress, this, onClose);
		}
	}
}

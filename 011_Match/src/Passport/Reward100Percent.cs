/*
 * Passport reward box for finishing a city, shown as a tier 3 gift box. Its progress fraction is a
 * weighted average of the city's completion goals, and its tip lists those goals one per prefab
 * row. Rewards come from per-city tier 3 config overrides, falling back to event or regular city
 * defaults. The base class receives the fraction and the claimed flag through static helpers
 * because it needs them before this constructor body runs. SetClaimedInProgress records the claim
 * in the city's progress data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;

namespace Match.Passport
{
	internal class Reward100Percent : RewardBox
	{
		public Reward100Percent(Widget root, City city, PassportController passport) : base(
			root,
			city,
			passport,
			GetProgressFraction(city),
			GetClaimState(city))
		{
			this.city = city;
			// The label shows the FullCompletion goal as "done / total", for example "12 / 40",
			// separately from the weighted fraction passed to the base class.
			var goal = CityTools.GetCompletionStatus(city).FullCompletion;
			Root["Progress"].Text = $"{goal.Done} / {goal.Total}";
		}

		protected override GiftBoxType BoxType => GiftBoxType.Tier3;

		private static bool GetClaimState(City city)
		{
			return The.Progress.GetCityData(city).Claimed100PercentReward;
		}

		/// <summary>
		/// Streak-event cities and challenge cities due for a reset report 0. Time-gate,
		/// reskinnable and GummyOlympics cities use only tier 0 level completion. Other cities
		/// combine up to nine goals whose fixed weights sum to 1.
		/// </summary>
		public static float GetProgressFraction(City city)
		{
			var mainGoals = CityTools.GetCompletionStatus(city);
			if (city.IsStreakEventCity())
			{
				return 0f;
			}

			if (CityTools.ShouldResetChallengeCity(city))
			{
				return 0f;
			}

			if (city.IsTimeGateCity() || city.IsReskinnableCity() || city == City.GummyOlympics)
			{
				return mainGoals.CompleteLevelsInTier[0].CompletionFraction;
			}

			if (!mainGoals.BuildResourceMarts.IsCompleted)
			{
				// Until the marts are built, the upgrade goal is replaced with 0 of 1, so it
				// counts as unfinished and keeps its weight even if its own total is 0. The field
				// is overwritten on the returned status object.
				mainGoals.UpgradeResourceMarts = new CityCompletionStatus.CityGoal(0, 1);
			}

			// Marts and every unique resource building merge into one done/total pair; 2 of 3
			// marts plus 1 of 2 unique buildings gives 3 of 5.
			var buildingsDone = mainGoals.BuildResourceMarts.Done
							  + mainGoals.BuildUniqueResourceBuildings.Sum(keyValuePair => keyValuePair.Value.Done);
			var buildingsTotal = mainGoals.BuildResourceMarts.Total
							   + mainGoals.BuildUniqueResourceBuildings.Sum(keyValuePair => keyValuePair.Value.Total);
			
			var tourismGoal = new CityCompletionStatus.CityGoal(buildingsDone, buildingsTotal);
			
			// Goals with Total 0 are dropped and the remaining weights renormalized. Without the
			// two port goals the sum is 0.9, so tier 0 levels weigh 0.20 / 0.9, about 0.222. If
			// every goal is dropped, the empty Sum returns 0 without dividing.
			var parts = new[]
			{
				Tuple.Create(mainGoals.CompleteLevelsInTier[0], 0.20f),
				Tuple.Create(mainGoals.CompleteLevelsInTier[1], 0.15f),
				Tuple.Create(mainGoals.CompleteLevelsInTier[2], 0.15f),
				Tuple.Create(mainGoals.CompleteAllSecondaryLevels, 0.15f),
				Tuple.Create(mainGoals.BuildAllKeyBuildings, 0.10f),
				Tuple.Create(tourismGoal, 0.075f),
				Tuple.Create(mainGoals.UpgradeResourceMarts, 0.075f),
				Tuple.Create(mainGoals.BuildResourcePort, 0.05f),
				Tuple.Create(mainGoals.UpgradeResourcePort, 0.05f),
			}.Where(i => i.Item1.Total > 0).ToList();
			var weightSum = parts.Select(i => i.Item2).Sum();
			return parts.Sum(i => i.Item1.CompletionFraction * i.Item2 / weightSum);
		}

		protected override void SetupClaimConditionsTip(Widget tip)
		{
			// goalCount and goalWidgets are reset here and advanced by each SetupGoal call, so
			// rows fill Goal01, Goal02 and onward in call order. The final count picks the layout
			// animation; six goals run "Goals06".
			goalCount = 0;
			var config = CityTools.GetConfigLight(City);
			var mainGoals = CityTools.GetCompletionStatus(City);
			goalWidgets = GetGoalWidgets(tip);

			SetupGoal(mainGoals.CompleteLevelsInTier[2],
				"[3994]Completed {0} of {1} levels in GOLD");
			SetupGoal(mainGoals.CompleteAllSecondaryLevels, "[3995]Won {0} of {1} Helping Hands levels");
			if (config.ResourceBuildingsCount > 0)
			{
				SetupGoal(mainGoals.BuildResourceMarts, "[3996]Built {0} of {1} Resource Marts");
				SetupGoal(
					mainGoals.UpgradeResourceMarts,
					"[3997]Upgraded Resource Marts {0} of {1} times",
					mainGoals.BuildResourceMarts,
					"[4019]Upgraded all Resource Marts");
			}

			if (City == City.Fortaleza)
			{
				SetupGoal(mainGoals.BuildUniqueResourceBuildings[ResourceBuildingType.ResourceExchange], "[4023]Built Trade Center");
			}
			if (City == City.Tokyo)
			{
				if (The.Config.MemoryGameEnabled)
				{
					SetupGoal(mainGoals.BuildUniqueResourceBuildings[ResourceBuildingType.MemoryGame], "[19424]Built Tokyo Memory Game");
				}
				else if (The.Config.CasinoEnabledInTokyo)
				{
					SetupGoal(mainGoals.BuildUniqueResourceBuildings[ResourceBuildingType.Casino], "[4025]Built Tokyo Slot Machine");
				}
				SetupGoal(mainGoals.BuildUniqueResourceBuildings[ResourceBuildingType.GreenGemFactory], "[4024]Built Green Gem Drill");
			}

			if (!City.IsEventCity())
			{
				SetupGoal(mainGoals.BuildResourcePort, "[3998]Built Resource Port");
				SetupGoal(
					mainGoals.UpgradeResourcePort,
					"[4010]Upgraded Resource Port {0} of {1} times",
					mainGoals.BuildResourcePort);
			}

			if (City == City.Fortaleza)
			{
				// Fortaleza's key building counts are shown one lower on both sides, so 5 of 8
				// becomes 4 of 7.
				var kGoal = new CityCompletionStatus.CityGoal(mainGoals.BuildAllKeyBuildings.Done - 1, mainGoals.BuildAllKeyBuildings.Total - 1);
				SetupGoal(kGoal, "[4011]Built {0} of {1} Key Buildings");
			}
			else
			{
				SetupGoal(mainGoals.BuildAllKeyBuildings, "[4011]Built {0} of {1} Key Buildings");
			}

			tip["Goals"].RunAnimation(String.Format("Goals{0:00}", goalCount));
		}

		/// <summary>
		/// Endless lazy sequence of tip children named Goal01, Goal02 and so on. It never finishes
		/// by itself, so the rows used equal the number of SetupGoal calls.
		/// </summary>
		private IEnumerator<Widget> GetGoalWidgets(Widget tip)
		{
			for (int index = 1;; ++index)
			{
				yield return tip[String.Format("Goal{0:00}", index)];
			}
		}

		/// <summary>
		/// Completed wins over SubTask, and a goal is a subtask only while its parent goal is
		/// unfinished. Singular goals are localized without counts. An unfinished parent with a
		/// subGoalDescription replaces the text, so mart upgrades show the 4019 line until the
		/// marts are built.
		/// </summary>
		private void SetupGoal(
			CityCompletionStatus.CityGoal goal, string description,
			CityCompletionStatus.CityGoal parentGoal = null, string subGoalDescription = null)
		{
			goalWidgets.MoveNext();
			var goalWidget = goalWidgets.Current;
			bool isSubTask = parentGoal != null && !parentGoal.IsCompleted;
			string state = "Incompleted";
			if (goal.IsCompleted)
			{
				state = "Completed";
			}
			else if (isSubTask)
			{
				state = "SubTask";
			}
			goalWidget.RunAnimation(state);
			var goalText = IsSingularGoal(description) ?
				description.Localize() :
				description.Localize(goal.Done, goal.Total);
			if (isSubTask && subGoalDescription != null)
			{
				goalText = subGoalDescription.Localize();
			}

			goalWidget["Description"].Text = goalText;
			this.goalCount++;
		}
		/// <summary>
		/// Detects single-step goals by the localization ids their descriptions contain.
		/// </summary>
		private bool IsSingularGoal(string goalText) =>
			new[] { "3998", "4023", "4024", "4025" }.Any(goalText.Contains);

		public override void SetClaimedInProgress()
		{
			The.Progress.GetCityData(City).Claimed100PercentReward = true;
		}

		public override List<ChestBonus> GetRewards()
		{
			return GenerateRewards(city);
		}

		/// <summary>
		/// Each of the four amounts is looked up in a per-city dictionary under tier key 3. If the
		/// city or the tier entry is missing, the event-city or regular-city default is used,
		/// chosen by IsEventCity.
		/// </summary>
		public static List<ChestBonus> GenerateRewards(City city)
		{
			var isTimeGateCity = city.IsEventCity();

			int voucherReward;
			if (!The.Config.CustomCityTierCompleteVoucherReward.TryGetValue(city, out var rewardsDict) ||
				!rewardsDict.TryGetValue(3, out voucherReward))
			{
				voucherReward = isTimeGateCity
					? The.Config.EventCity100PercentCompleteVoucherReward
					: The.Config.City100PercentCompleteVoucherReward;
			}

			int infiniteLivesReward;
			if (!The.Config.CustomCityTierCompleteInfiniteLivesReward.TryGetValue(city, out var infLivesRewardsDict) ||
				!infLivesRewardsDict.TryGetValue(3, out infiniteLivesReward))
			{
				infiniteLivesReward = isTimeGateCity
					? The.Config.EventCity100PercentCompleteInfiniteLivesReward
					: The.Config.City100PercentCompleteInfiniteLivesReward;
			}

			int rewardGoldEquivalent;
			if (!The.Config.CustomCityTierCompleteRewardGoldEquivalent.TryGetValue(city, out var rewardGoldDict) ||
				!rewardGoldDict.TryGetValue(3, out rewardGoldEquivalent))
			{
				rewardGoldEquivalent = isTimeGateCity
					? The.Config.EventCity100PercentCompleteRewardGoldEquivalent
					: The.Config.City100PercentCompleteRewardGoldEquivalent;
			}

			float coinPercentage;
			if (!The.Config.CustomCityTierCompleteCoinPercentage.TryGetValue(city, out var percentageDict) ||
				!percentageDict.TryGetValue(3, out coinPercentage))
			{
				coinPercentage = isTimeGateCity
					? The.Config.EventCity100PercentCompleteCoinPercentage
					: The.Config.City100PercentCompleteCoinPercentage;
			}

			var rewardTypes = GetRewardTypes(city);
			var defaultRewards = GetDefaultRewards(3);
			return GenerateRewards(voucherReward, infiniteLivesReward, rewardGoldEquivalent, coinPercentage, rewardTypes, defaultRewards);
		}

		/// <summary>
		/// Uses the same fallback as GenerateRewards, reduced to the bonus types that
		/// GenerateRandomPack may draw from.
		/// </summary>
		private static List<ChestBonusType> GetRewardTypes(City city)
		{
			bool isTimeGateCity = city.IsEventCity();
			List<ChestBonusConfig> rewardBonuses;
			if (
				!The.Config.CustomCityTierCompleteRewardBonuses.TryGetValue(city, out var rewardBonusesDict) ||
				!rewardBonusesDict.TryGetValue(3, out rewardBonuses))
			{
				rewardBonuses = isTimeGateCity
					? The.Config.EventCity100PercentCompleteRewardBonuses
					: The.Config.City100PercentCompleteRewardBonuses;
			}

			return rewardBonuses.Select(bonus => bonus.Type).ToList();
		}

		/// <summary>
		/// Row counter and row enumerator shared by SetupClaimConditionsTip and SetupGoal while one
		/// tip is built.
		/// </summary>
		private int goalCount;
		private IEnumerator<Widget> goalWidgets;
		private readonly City city;
	}
}

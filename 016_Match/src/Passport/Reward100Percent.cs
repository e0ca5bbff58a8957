/*
 * Implements the fourth passport reward, for fully completing a city. Its progress is a weighted
 * average of completion goals, its claim state comes from saved city data, and its tip lists each
 * goal with a Completed, Incompleted or SubTask animation. Claiming sets a saved flag, and rewards
 * are built from config values that differ for event cities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gondola;
using Lime;

namespace Match.Passport
{
	class Reward100Percent : RewardBox
	{
		readonly bool eventCity;
		/// <summary>
		/// Counts the goal rows filled in the current tip; it is reset per tip and picks the
		/// "GoalsNN" animation.
		/// </summary>
		int GoalCount;
		/// <summary>
		/// An endless sequence of Goal01, Goal02, … rows, advanced once per SetupGoal call, so call
		/// order decides row order.
		/// </summary>
		IEnumerator<Widget> goalWidgets;
		protected override Match.RewardDialogs.RewardDialog.BoxType BoxType { get { return Match.RewardDialogs.RewardDialog.BoxType.Super; } }

		public Reward100Percent(Widget root, City city, PassportController passport)
			: base(root, city, passport, GetProgressFraction(city), true, GetClaimState(city))
		{
			// Read once here; GetRewards uses it to choose event or normal config.
			eventCity = city.IsEventCity();
			var goal = CityTools.GetCompletionStatus(city).FullCompletion;
			Root["Progress"].Text = string.Format("{0} / {1}", goal.Done, goal.Total);
			((IText)Root["Progress"]).OverflowMode = TextOverflowMode.Ellipsis;
		}

		private static bool GetClaimState(City city)
		{
			return The.Progress.GetCityData(city).Claimed100PercentReward;
		}

		/// <summary>
		/// Mutable cities always report 0, so their box can never reach the claimable state.
		/// </summary>
		public static float GetProgressFraction(City city)
		{
			if (city.IsMutableCity()) {
				return 0;
			}
			var  completion = CityTools.GetCompletionStatus (city);
			if (!completion.BuildResourceMarts.IsCompleted) {
				// While marts are unbuilt, the upgrade goal becomes 0 of 1: it counts as not done
				// but keeps its weight.
				completion.UpgradeResourceMarts = new CityCompletionStatus.Goal (0, 1);
			}
			// Mart building and every unique resource building are merged into one goal.
			var done = completion.BuildResourceMarts.Done + completion.BuildUniqueResourceBuildings.Sum (keyValuePair => keyValuePair.Value.Done);
			var total = completion.BuildResourceMarts.Total + completion.BuildUniqueResourceBuildings.Sum (keyValuePair => keyValuePair.Value.Total);
			var UniqueBuildings = new CityCompletionStatus.Goal (done, total);

			// The weights add up to 1.0. Goals with a Total of 0 are dropped and the rest
			// renormalised; for example, without both port goals weightSum is 0.9, so tier 0
			// weighs 0.2/0.9 ≈ 0.222. If every goal is dropped, the empty sums return 0.
			var factors = new [] {
				Tuple.Create (completion.CompleteLevelsInTier [0], 0.2f),
				Tuple.Create (completion.CompleteLevelsInTier [1], 0.15f),
				Tuple.Create (completion.CompleteLevelsInTier [2], 0.15f),
				Tuple.Create (completion.CompleteAllSecondaryLevels, 0.15f),
				Tuple.Create (completion.BuildAllKeyBuildings, 0.1f),
				Tuple.Create (UniqueBuildings, 0.075f),
				Tuple.Create (completion.UpgradeResourceMarts, 0.075f),
				Tuple.Create (completion.BuildResourcePort, 0.05f),
				Tuple.Create (completion.UpgradeResourcePort, 0.05f)
			}.Where(i => i.Item1.Total > 0).ToList();
			float weightSum = factors.Select(i => i.Item2).Sum();
			return factors.Sum(i => i.Item1.CompletionFraction * i.Item2 / weightSum);
		}

		protected override void SetupClaimConditionsTip(Widget tip)
		{
			// State is reset because a tip can be opened many times for the same box.
			GoalCount = 0;
			var config = CityTools.GetConfigLight(City);
			var completion = CityTools.GetCompletionStatus(City);
			goalWidgets = GetGoalWidgets(tip);
			SetupGoal(completion.CompleteLevelsInTier[2], "[3994]Completed {0} of {1} levels in GOLD");
			SetupGoal(completion.CompleteAllSecondaryLevels, "[3995]Won {0} of {1} Helping Hands levels");
			// Upgrade all buildings only if we have any markets to build
			if (config.ResourceBuildingsCount > 0)
			{
				SetupGoal(completion.BuildResourceMarts, "[3996]Built {0} of {1} Resource Marts");
				// The marts goal is passed as parent, so while marts are unbuilt this row shows
				// SubTask with the fixed "all upgraded" text instead of counts.
				SetupGoal(completion.UpgradeResourceMarts, "[3997]Upgraded Resource Marts {0} of {1} times", completion.BuildResourceMarts, "[4019]Upgraded all Resource Marts");
			}
			if (City == City.Dubai) {
				SetupGoal (completion.BuildUniqueResourceBuildings [ResourceBuildingType.ResourceExchange], "[4023]Built Trade Center");
			}
			if (City == City.Tokyo) {
				SetupGoal (completion.BuildUniqueResourceBuildings [ResourceBuildingType.Casino], "[4025]Built Tokyo Slot Machine");
				SetupGoal (completion.BuildUniqueResourceBuildings [ResourceBuildingType.GreenGemFactory], "[4024]Built Green Gem Drill");
			}
			// Event cities get no port rows, matching their lack of port goals in the reward
			// conditions.
			if (!City.IsEventCity()) {
				SetupGoal (completion.BuildResourcePort, "[3998]Built Resource Port");
				// Without a subGoalText, this row keeps its counted text even while it shows the
				// SubTask animation.
				SetupGoal (completion.UpgradeResourcePort, "[4010]Upgraded Resource Port {0} of {1} times", completion.BuildResourcePort);
			}
			SetupGoal(completion.BuildAllKeyBuildings, "[4011]Built {0} of {1} Key Buildings");
			// For example, seven filled rows run "Goals07", which shows that many rows.
			tip["Goals"].RunAnimation(string.Format("Goals{0:00}", GoalCount));
		}

		IEnumerator<Widget> GetGoalWidgets(Widget tip)
		{
			for(int index = 1; ; )
				yield return tip[String.Format("Goal{0:00}", index++)];
		}

		void SetupGoal(CityCompletionStatus.Goal goal, string goalText, CityCompletionStatus.Goal parentGoal = null, string subGoalText = null)
		{
			goalWidgets.MoveNext();
			var goalWidget = goalWidgets.Current;
			// SubTask takes precedence over Completed when the parent goal is unfinished.
			bool isSubTask = (parentGoal != null && !parentGoal.IsCompleted);
			var animation = "Incompleted";
			if (goal.IsCompleted)
				animation = "Completed";
			if (isSubTask)
				animation = "SubTask";
			goalWidget.RunAnimation(animation);
			var text = IsSingularGoal(goalText) ? goalText.Localize() : goalText.Localize(goal.Done, goal.Total);
			if (isSubTask && subGoalText != null) {
				text = subGoalText.Localize();
			}
			goalWidget["Description"].Text = text;
			GoalCount++;
		}
		bool IsSingularGoal(string goalText)
		{
			// Matches goals whose text has no count placeholders, so they are localised without
			// Done and Total.
			return new[] { "3998", "4023", "4024","4025" }.Any(goalText.Contains);
		}

		public override void SetClaimedInProgress()
		{
			// The saved flag is what GetClaimState reads when the page is built again.
			The.Progress.GetCityData(City).Claimed100PercentReward = true;
			Kontagent.FireEvent("complete", 1, 1, "passport", City.Id(), "tier");
		}

		public override List<ChestBonus> GetRewards()
		{
			return GenerateRewards(eventCity);
		}

		/// <summary>
		/// A public static, so rewards can be built without a box instance. Each config value
		/// switches on eventCity, and GetDefaultRewards supplies the fallback set.
		/// </summary>
		public static List<ChestBonus> GenerateRewards(bool eventCity)
		{
			return GenerateRewards(
				eventCity ? The.Config.EventCity100PercentCompleteVoucherReward : The.Config.City100PercentCompleteVoucherReward,
				eventCity ? The.Config.EventCity100PercentCompleteInfiniteLivesReward : The.Config.City100PercentCompleteInfiniteLivesReward,
				eventCity ? The.Config.EventCity100PercentCompleteRewardGoldEquivalent : The.Config.City100PercentCompleteRewardGoldEquivalent,
				eventCity ? The.Config.EventCity100PercentCompleteCoinPercentage : The.Config.City100PercentCompleteCoinPercentage,
				GetRewardTypes(eventCity),
				GetDefaultRewards()
			);
		}

		private static List<ChestBonusType> GetRewardTypes(bool eventCity)
		{
			return (eventCity ? The.Config.EventCity100PercentCompleteRewardBonuses : The.Config.City100PercentCompleteRewardBonuses)
				.Select(bonus => bonus.Type)
				.ToList();
		}

		static IEnumerable<ChestBonus> GetDefaultRewards()
		{
			return new List<ChestBonus>
			{
				new ChestBonus(){ Amount = 500, Type = ChestBonusType.Vouchers },
				new ChestBonus(){ Amount = 10, Type = ChestBonusType.Earthquake },
				new ChestBonus(){ Amount = 10, Type = ChestBonusType.Wind }
			};
		}
	}
}

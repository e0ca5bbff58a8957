/*
 * Measures how far a city has been completed as a set of progress goals, each a done count against
 * a total. The constructor reads the city's progress data, config and branch table once and fills
 * every goal field in a fixed order. The unique resource building entries are seeded first,
 * because both the unique building check and the mart total depend on them. GoalList then gathers
 * all goals for the city-wide Done and Total sums, which FullCompletion turns into one overall
 * goal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lime;

namespace Match
{
	public class CityCompletionStatus
	{
		/// <summary>
		/// A done-over-total pair built on IntRange; a goal whose total is zero counts as completed
		/// and reports a fraction of 1, so goals that do not apply never hold a city below 100
		/// percent.
		/// </summary>
		public class Goal : IntRange
		{
			public int Done => LeftBound;
			public int Total => RightBound;
			public bool IsCompleted => LeftBound >= RightBound;
			/// <summary>
			/// Example: Done 3, Total 4 gives 0.75; Total 0 gives 1 rather than dividing by zero.
			/// </summary>
			public float CompletionFraction => Total == 0 ? 1f : (float)Done / Total;
			public float CompletionPercent => CompletionFraction * 100.0f;

			public Goal(int done, int total) : base(done, total) {}
		}

		private readonly City city;
		private readonly GameProgress progress;
		private readonly CityConfigLight cityConfig;
		private readonly CityData cityData;
		private readonly Dictionary<int, int> branches;

		public Goal[] CompleteLevelsInTier;
		public Goal CompleteAllLevels;
		public Goal BuildAllKeyBuildings;
		public Goal CompleteAllSecondaryLevels;

		public Goal BuildResourcePort;
		public Goal UpgradeResourcePort;
		public Goal BuildResourceMarts;
		public Goal UpgradeResourceMarts;
		public Dictionary<ResourceBuildingType, Goal> BuildUniqueResourceBuildings = new Dictionary<ResourceBuildingType, Goal>();

		/// <summary>
		/// Built on the first read of GoalList and cached from then on, so goal fields changed
		/// later are not reflected in it.
		/// </summary>
		private List<Goal> goalList;

		public List<Goal> GoalList
		{
			get
			{
				if (goalList != null) return goalList;
				// Reflection picks up only public fields of exact type Goal, so the tier array and
				// the unique building dictionary are added by hand after it: tier goals at the
				// front, unique building goals at the end.
				goalList = GetType().GetFields()
					.Where(field => field.FieldType == typeof(Goal))
					.Select(field => field.GetValue(this))
					.Cast<Goal>()
					.ToList();
				goalList.InsertRange(0, CompleteLevelsInTier);
				goalList.AddRange(BuildUniqueResourceBuildings.Select(keyValuePair => keyValuePair.Value));
				return goalList;
			}
		}

		public int Done => GoalList.Sum(goal => goal.Done);

		public int Total => GoalList.Sum(goal => goal.Total);

		public Goal FullCompletion => new Goal(Done, Total);

		public CityCompletionStatus(City city) : this(city, The.Progress, CityTools.GetConfigLight(city), city.GetBranches()) {}

		public CityCompletionStatus(City city, GameProgress progress, CityConfigLight cityConfig, Dictionary<int, int> branches)

		{
			this.city = city;
			this.progress = progress;
			this.cityConfig = cityConfig;
			cityData = progress.GetCityData(city);
			this.branches = branches;

			// Must run before CalculateUniqueResourceBuildings, which only updates keys already
			// present, and before CalculateResourceMartProgress, which subtracts their count from
			// the mart total.
			PopulateUniqueResourceBuildings();
			CalculateLevelProgress();
			CalculateKeyBuildingProgress();
			CalculateSecondaryLevelProgress();
			CalculateResourcePortProgress();
			CalculateUniqueResourceBuildings();
			CalculateResourceMartProgress();
		}

		private void PopulateUniqueResourceBuildings()
		{
			switch (city)
			{
				case City.Sydney:
					BuildUniqueResourceBuildings.Add(ResourceBuildingType.ResourceExchange, new Goal(0, 1));
					break;
				case City.Tokyo:
					BuildUniqueResourceBuildings.Add(ResourceBuildingType.Casino, new Goal(0, 1));
					BuildUniqueResourceBuildings.Add(ResourceBuildingType.GreenGemFactory, new Goal(0, 1));
					break;
			}
		}

		private void CalculateLevelProgress()
		{
			int[] tierIncompleteLevelCounts = CityTools.CalcIncompleteLevelTiers(city, cityConfig, cityData, branches);
			int totalLevelCount = CityTools.CalcNumberOfLevels(city, cityConfig, branches);

			// Each of the three tier counts becomes a goal over every level in the city. Example:
			// 50 levels with 10 incomplete in a tier gives Goal(40, 50).
			CompleteLevelsInTier = tierIncompleteLevelCounts.Select(levelCount => new Goal(totalLevelCount - levelCount, totalLevelCount)).ToArray();

			// The three tier goals are summed, so the total here is three times the level count,
			// for example Goal(120, 150).
			int totalNumberOfCompleteTiers = CompleteLevelsInTier.Sum(tierLevels => tierLevels.Done);
			int totalNumberOfTiers = CompleteLevelsInTier.Sum(tierLevels => tierLevels.Total);
			CompleteAllLevels = new Goal(totalNumberOfCompleteTiers, totalNumberOfTiers);
		}

		private void CalculateKeyBuildingProgress()
		{
			int totalKeybuildings = cityConfig.KeyBuildingsCount;
			int fullyBuildKeybuildings = Enumerable.Range(0, cityConfig.KeyBuildingsCount).Count(i => city.IsKeybuildingFullyConstructed(i, progress));
			BuildAllKeyBuildings = new Goal(fullyBuildKeybuildings, totalKeybuildings);
		}

		private void CalculateSecondaryLevelProgress()
		{
			// Only secondary levels with status Activated count as done; the total comes from the
			// config's extra level count.
			int activeSecondaryLevels = cityData.SecondaryLevels.Count(so => so.Status == SecondaryLevelStatus.Activated);
			int totalNumberOfSecondaryLevels = cityConfig.ExtraLevelsCount;
			CompleteAllSecondaryLevels = new Goal(activeSecondaryLevels, totalNumberOfSecondaryLevels);
		}

		private void CalculateResourcePortProgress()
		{
			// Event cities get zero-total goals, which count as complete and add nothing to the
			// city sums.
			if(city.IsEventCity())
			{
				BuildResourcePort = new Goal(0, 0);
				UpgradeResourcePort = new Goal(0, 0);
				return;
			}
			int resourcePortConstructed = cityData.ResourcePortConstructed ? 1 : 0;
			BuildResourcePort = new Goal(resourcePortConstructed, 1);
			int resourcePortLevel = cityData.ResourcePortLevel;
			// The port level is measured against a fixed maximum of 5.
			UpgradeResourcePort = new Goal(resourcePortLevel, 5);
		}

		private void CalculateResourceMartProgress()
		{
			// Slots taken by unique buildings are not marts. Example: 6 resource buildings in
			// Tokyo, with two unique ones, leave 4 marts.
			int totalMarts = cityConfig.ResourceBuildingsCount - BuildUniqueResourceBuildings.Count;
			var farms = cityData.ResourceBuildings.Where(rb => rb.Type.IsResourceFarm()).ToList();
			BuildResourceMarts = new Goal(farms.Count, totalMarts);
			// Each farm contributes its level plus one against three per mart. Example: 4 marts
			// and farms at levels 0 and 2 give Goal(4, 12).
			int sumOfLevels = farms.Sum(farm => farm.Level + 1);
			UpgradeResourceMarts = new Goal(sumOfLevels, totalMarts * 3);
		}

		private void CalculateUniqueResourceBuildings()
		{
			// Keys are taken into a list before the loop writes into the dictionary, so the loop
			// does not enumerate the dictionary it changes.
			var keys = BuildUniqueResourceBuildings.Select(keyValuePair => keyValuePair.Key)
				.Where(buildingType => cityData.ResourceBuildings.Select(rb => rb.Type).Contains(buildingType))
				.ToList();
			foreach (ResourceBuildingType buildingType in keys)
			{
				BuildUniqueResourceBuildings[buildingType] = new Goal(1, 1);
			}
		}
	}
}

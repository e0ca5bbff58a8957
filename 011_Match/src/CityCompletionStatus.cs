/*
 * Builds a city's completion scorecard from the saved progress, the city's light config and a
 * branch map. The constructor fills each goal one after another as a CityGoal, a done/total pair.
 * GoalList then gathers these goals by reflection and caches the list, and Done, Total and
 * FullCompletion sum over it. The unique-building goals must exist before the mart totals are
 * worked out, because marts count only the resource buildings that are not unique.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class CityCompletionStatus
	{
		readonly City city;
		readonly GameProgress progress;
		readonly CityConfigLight cityConfig;
		readonly CityData cityData;
		/// <summary>
		/// Same dictionary instance the caller passed in, so the key removal in the constructor
		/// changes the caller's map too.
		/// </summary>
		readonly Dictionary<int, int> branches;

		/// <summary>
		/// An array, not a CityGoal field, so GoalList leaves it out; its sum reaches the totals
		/// through CompleteAllLevels.
		/// </summary>
		public CityGoal[] CompleteLevelsInTier;
		public CityGoal CompleteAllLevels;
		public CityGoal BuildAllKeyBuildings;
		public CityGoal WonAllSecondaryLevels;
		public CityGoal CompleteAllSecondaryLevels;
		public CityGoal BuildResourcePort;
		public CityGoal UpgradeResourcePort;
		public CityGoal BuildResourceMarts;
		public Dictionary<ResourceBuildingType, CityGoal> BuildUniqueResourceBuildings = new ();
		public CityGoal UpgradeResourceMarts;

		List<CityGoal> goalList;

		/// <summary>
		/// Built on first read and cached after that. Goals reassigned later are not picked up.
		/// </summary>
		public List<CityGoal> GoalList
		{
			get {
				if (goalList != null) {
					return goalList;
				}
				
				// GetFields returns only public fields, so the private readonly state is skipped.
				// The field-type filter also drops the dictionary, whose values are appended next.
				goalList = GetType()
					.GetFields()
					.Where(field => field.FieldType == typeof(CityGoal))
					.Select(field => field.GetValue(this))
					.Cast<CityGoal>()
					.ToList();
				
				goalList.AddRange(BuildUniqueResourceBuildings
					.Select(keyValuePair => keyValuePair.Value));
				
				return goalList;
			}
		}

		public int Done => GoalList.Sum(goal => goal.Done);
		public int Total => GoalList.Sum(goal => goal.Total);
		public CityGoal FullCompletion => new CityGoal(Done, Total);

		public CityCompletionStatus(City city, GameProgress progress, CityConfigLight cityConfig, Dictionary<int, int> branches)
		{
			this.city = city;
			this.progress = progress;
			this.cityConfig = cityConfig;
			cityData = progress.GetCityData(city);
			this.branches = branches;
			// For cities with a secret branch, entry 0 is dropped before any level counting, so
			// those levels are left out of every level total.
			if (city.IsContainsSecretBranch() && branches.ContainsKey(0))
			{
				branches.Remove(0);
			}
			
			// Must run before CalculateResourceMartProgress, which subtracts the number of unique
			// goals from the resource-building total.
			PopulateUniqueResourceBuildings();
			
			CalculateLevelProgress();
			CalculateKeyBuildingProgress();
			CalculateSecondaryLevelProgress();
			CalculateResourcePortProgress();
			CalculateUniqueResourceBuildings();
			CalculateResourceMartProgress();
		}

		void PopulateUniqueResourceBuildings()
		{
			switch (this.city) {
			case City.Sydney:
				BuildUniqueResourceBuildings.Add(ResourceBuildingType.ResourceExchange, new CityGoal(0, 1));
				break;
			case City.Tokyo:
				// Tokyo gets exactly one of three interchangeable buildings, chosen by config in
				// this order of priority, plus the gem factory. That makes two unique goals in
				// all.
				if (The.Config.MemoryGameEnabled)
				{
					BuildUniqueResourceBuildings.Add(ResourceBuildingType.MemoryGame, new CityGoal(0, 1));	
				}
				else if (The.Config.CasinoEnabledInTokyo)
				{
					BuildUniqueResourceBuildings.Add(ResourceBuildingType.Casino, new CityGoal(0, 1));	
				}
				else
				{
					BuildUniqueResourceBuildings.Add(ResourceBuildingType.UnderMaintenance, new CityGoal(0, 1));	
				}
				BuildUniqueResourceBuildings.Add(ResourceBuildingType.GreenGemFactory, new CityGoal(0, 1));
				break;
			}
		}

		void CalculateLevelProgress()
		{
			var incompleteLevelTiers = CityTools.CalcIncompleteLevelTiers(city, cityConfig, cityData, branches);

			var totalLevelCount = CityTools.CalcNumberOfLevels(city, cityConfig, branches);
			// Each tier entry is an incomplete count, turned into a goal over the whole city's
			// level count. With 30 levels and 5 incomplete, the goal is 25/30.
			CompleteLevelsInTier = incompleteLevelTiers.Select(levelCount => new CityGoal(totalLevelCount - levelCount, totalLevelCount)).ToArray();
			
			var doneAll = CompleteLevelsInTier.Sum(tierLevels => tierLevels.Done);
			var totalAll = CompleteLevelsInTier.Sum(tierLevels => tierLevels.Total);
			CompleteAllLevels = new CityGoal(doneAll, totalAll);
		}

		void CalculateKeyBuildingProgress()
		{
			var total = cityConfig.KeyBuildingsCount;
			var built = Enumerable.Range(0, cityConfig.KeyBuildingsCount).Count(i => {
				return CityTools.IsKeybuildingFullyConstructed(city, i, progress);
			});
			BuildAllKeyBuildings = new CityGoal(built, total);
		}

		void CalculateSecondaryLevelProgress()
		{
			int total = cityConfig.ExtraLevelsCount;
			// A level counts as won if it is Unlocked or Activated, and as completed only if
			// Activated. So the won goal is never below the completed goal.
			int won = cityData.SecondaryLevels.Count(so => so.Status == SecondaryLevelStatus.Unlocked);
			int completed = cityData.SecondaryLevels.Count(so => so.Status == SecondaryLevelStatus.Activated);

			WonAllSecondaryLevels = new CityGoal(won + completed, total);
			CompleteAllSecondaryLevels = new CityGoal(completed, total);
		}

		void CalculateResourcePortProgress()
		{
			if (city.IsEventCity())
			{
				// Event cities get 0/0 goals. They add nothing to Total and read as complete.
				BuildResourcePort = new CityGoal(0, 0);
				UpgradeResourcePort = new CityGoal(0, 0);
				return;
			}

			int built = cityData.ResourcePortConstructed ? 1 : 0;
			BuildResourcePort = new CityGoal(built, 1);

			int upgraded = cityData.ResourcePortLevel;
			// The upgrade goal is measured against a fixed level cap of 5.
			UpgradeResourcePort = new CityGoal(upgraded, 5);
		}

		void CalculateResourceMartProgress()
		{
			// With 10 resource buildings in Tokyo's config, the two unique goals leave 8 marts,
			// and the upgrade total is 8 × ResourceFarmMaxLevel.
			int total = cityConfig.ResourceBuildingsCount - BuildUniqueResourceBuildings.Count;
			var buildings = cityData.ResourceBuildings.Where(rb => Toolbox.IsResourceFarm(rb.Type));
			
			int built = buildings.Count();
			BuildResourceMarts = new CityGoal(built, total);
			
			int upgraded = buildings.Sum(farm => farm.Level);
			UpgradeResourceMarts = new CityGoal(upgraded, total * Misc.ResourceFarmMaxLevel);
		}

		void CalculateUniqueResourceBuildings()
		{
			// Each unique type found among the built resource buildings has its 0/1 goal replaced
			// with 1/1.
			var buildingTypes = BuildUniqueResourceBuildings
				.Select(keyValuePair => keyValuePair.Key)
				.Where(buildingType =>
				cityData.ResourceBuildings.Select(rb => rb.Type).Contains(buildingType)).ToList();

			foreach (var buildingType in buildingTypes)
			{
				BuildUniqueResourceBuildings[buildingType] = new CityGoal(1, 1);
			}
		}

		public class CityGoal : IntRange
		{
			public int Done => LeftBound;
			public int Total => RightBound;
			/// <summary>
			/// Done at or above Total counts as complete. A 0/0 goal is complete and its fraction
			/// is 1, so a zero total never divides.
			/// </summary>
			public bool IsCompleted => LeftBound >= RightBound;
			public float CompletionFraction => Total == 0 ? 1f : (float)Done / Total;
			public float CompletionPercent => 100f * CompletionFraction;

			public CityGoal(int done, int total) : base(done, total) { }
		}
	}
}

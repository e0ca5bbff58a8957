/*
 * Extension methods on City that answer questions about completion, unlock state and rewards by
 * combining the city's config with its saved data in GameProgress. Level counts come from key
 * buildings at ten levels each, plus branch levels, with Sydney counting one key building fewer.
 * The three-tier level tally feeds both the completed-tier flags and CityCompletionStatus, which
 * in turn decides 100 percent completion and the reward count. Methods without a progress argument
 * read the shared The.Progress.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	/// <summary>
	/// CityTools includes various utility functions connected to cities. They are encapsulated in an "extension" static class so every city object
	/// has the methods present. Make sure to mark the first parameter with "this" so that it works as extension.
	/// </summary>
	public static class CityTools
	{
		/// <summary>
		/// Calls CityConfigs.Get method.
		/// The only reason to have this method is so other CitySpecific methods don't have to include the City.
		/// </summary>
		public static CityConfig GetConfig(this City city) => CityConfigs.Get(city);

		/// <summary>
		/// Calls CityConfigs.GetConfigLight method.
		/// The only reason to have this method is so other CitySpecific methods don't have to include the City.
		/// </summary>
		public static CityConfigLight GetConfigLight(this City city)
		{
			return CityConfigs.GetConfigLight(city);
		}

		public static bool IsCompleted(this City city, GameProgress progress = null)
		{
			// Challenge cities are judged only by their finish date, not by their stored
			// completion flag.
			if (city.IsChallengeCity())
				return IsChallengeFinished(city, progress);

			progress = progress ?? The.Progress;
			var data = progress.GetCityData(city);
			return data.IsCityCompleted();
		}

		public static bool IsUnlocked(this City city) => CityExtensions.IsUnlockedInProgress(city, The.Progress);

		/// <summary>
		/// Returns the later of two remaining times: the stored unlock-until time (unless it is
		/// marked permanent) and the time left on an active promo range; the result is zero when
		/// neither applies.
		/// </summary>
		public static TimeSpan GetUnlockRemainingTime(this City city)
		{
			TimeSpan reslt = TimeSpan.Zero;
			DateTime time = TimeServer.GetTime();
			CityData data = city.Data(The.Progress);
			if (!Toolbox.Permanently(data.UnlockedUntil))
			{
				if (time < data.UnlockedUntil)
					reslt = data.UnlockedUntil - time;
			}
			CityUnlockRange range = city.PromoUnlock();
			if (range.IsEffective(time, The.Progress))
			{
				TimeSpan tmp = range.TimeRemaining(time);
				if (tmp > reslt)
					reslt = tmp;
			}
			return reslt;
		}

		/// <summary>
		/// Writes a fully completed state into the city's data in place.
		/// </summary>
		public static void CheatComplete(this City city, GameProgress progress)
		{
			CityData data = progress.GetCityData(city);

			if (city.IsReef())
			{
				data.CompletedReefBranches.AddRange(new[] { 1, 2 });
				data.Levels.Clear();
				data.CurrentReefBranch = 0;
				data.ChallengeFinishDate = TimeServer.GetTime();
				data.ChallengeWinCount++;
			}
			else
			{
				CityConfig config = city.GetConfig();
				var levels = new LevelsGroup(city, false);
				bool ok = levels.TryLoad(false, false, null, true);
				// If the level group fails to load, the city's bundle is attached and the load is
				// tried once more; if it still fails, levels are left untouched but buildings are
				// still marked built.
				if (!ok && city.GetBundle() != null && city.GetBundle().Attach())
					ok = levels.TryLoad(false, false, null, true);
				if (ok)
				{
					Dictionary<int, int> branches = city.GetBranches();
					// Main-line level slots are the total loaded level count minus all branch
					// levels; each added slot gets a rating of 1.
					int size = levels.Count;
					foreach (KeyValuePair<int, int> branch in branches)
						size -= branch.Value;
					while (data.Levels.Count < size)
						data.Levels.Add(new LevelStats { rating = 1 });
					foreach (KeyValuePair<int, int> branch in branches)
					{
						// The branch key is used as an index into the main level list, so each key
						// must be below the padded level count.
						if (data.Levels[branch.Key].BranchLevels == null)
							data.Levels[branch.Key].BranchLevels = new List<LevelStats>();
						List<LevelStats> stats = data.Levels[branch.Key].BranchLevels;
						while (stats.Count < branch.Value)
							stats.Add(new LevelStats { rating = 1 });
					}
				}
				data.KeyBuildings = new List<bool>();
				for (int i = 0; i < config.KeyBuildings.Count; i++)
					data.KeyBuildings.Add(true);
				while (data.ResourceBuildings.Count < config.ResourceBuildings.Count)
					data.ResourceBuildings.Add(new ResourceBuilding());
				for (int i = 0; i < data.ResourceBuildings.Count; i++)
				{
					ResourceBuilding rb = data.ResourceBuildings[i];
					// Only empty slots are filled, with the config's specific type or a wheat farm
					// when the config names none.
					if (rb.Type == ResourceBuildingType.NoConstruction)
					{
						rb.Type = config.ResourceBuildings[i].SpecificType != ResourceBuildingType.NoConstruction ?
							config.ResourceBuildings[i].SpecificType : ResourceBuildingType.ResourceFarmWheat;
						rb.LastResourcesCollectedTime = TimeServer.GetTime();
					}
				}
				// Sydney's second slot is always set to the resource exchange.
				if (city == City.Sydney)
					data.ResourceBuildings[1].Type = ResourceBuildingType.ResourceExchange;
			}
		}

		public static bool[] GetCompletedTiers(this City city)
		{
			return CalcIncompleteLevelTiers(city, city.GetConfigLight(), The.Progress.GetCityData(city), city.GetBranches())
				.Select(count => count == 0).ToArray();
		}

		/// <summary>
		/// Returns three counts, one per tier. A level adds to every tier at or above the value
		/// GetTier returns for it, so tier t counts the levels whose value is at most t. Example: a
		/// level with value 1 adds to tiers 1 and 2; a value of 0 adds to all three; a value of 3
		/// or more adds to none.
		/// </summary>
		public static int[] CalcIncompleteLevelTiers(City city, CityConfigLight config, CityData cityData, Dictionary<int, int> branches)
		{
			var incompleteCountByTier = new int[3];

			int keyBuildingsAvailable = config.KeyBuildingsCount;
			if (city == City.Sydney)
				--keyBuildingsAvailable;
			// Each key building carries ten main-line levels; Sydney has one key building fewer
			// counted.
			int keyBranchLevelCount = keyBuildingsAvailable * 10;
			for (int i = 0; i < keyBranchLevelCount; ++i)
			{
				int levelTier = cityData.GetTier(i);
				for (int tier = 0; tier < 3; tier++)
				{
					if (tier >= levelTier)
					{
						incompleteCountByTier[tier]++;
					}
				}
			}
			foreach (KeyValuePair<int, int> pair in branches)
			{
				for (int i = 0; i < pair.Value; ++i)
				{
					int levelTier = cityData.GetTier(pair.Key, i);
					for (int tier = 0; tier < 3; tier++)
					{
						if (tier >= levelTier)
						{
							incompleteCountByTier[tier]++;
						}
					}
				}
			}
			return incompleteCountByTier;
		}

		public static int CalcNumberOfLevels(this City city) => CalcNumberOfLevels(city, city.GetConfigLight(), city.GetBranches());

		public static int CalcNumberOfLevels(City city, CityConfigLight config, Dictionary<int, int> branches)
		{
			int keyBuildingsAvailable = config.KeyBuildingsCount;
			if (city == City.Sydney)
				--keyBuildingsAvailable;
			// Example: 5 key buildings in Sydney give 4 × 10 = 40 levels, plus the sum of all
			// branch level counts.
			int keyLevels = keyBuildingsAvailable * 10;
			int branchLevelCount = branches.Sum(branch => branch.Value);
			return keyLevels + branchLevelCount;
		}

		public static int CalcNumberOfLevelsWithoutBranches(this City city)
		{
			return CalcNumberOfLevels(city, city.GetConfigLight(), new Dictionary<int, int>());
		}

		/// <summary>
		/// Builds a full CityCompletionStatus, so every goal must be done for this to be true.
		/// </summary>
		public static bool Is100PercentComplete(this City city)
		{
			CityCompletionStatus completionStatus = city.GetCompletionStatus();
			CityCompletionStatus.Goal goal = completionStatus.FullCompletion;
			return goal.IsCompleted;
		}

		public static CityCompletionStatus GetCompletionStatus(this City city)
		{
			return new CityCompletionStatus(city);
		}

		public static bool IsChallengeFinished(this City city, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			// A finish date counts only if it is later than the start of the current promo range.
			return city.IsChallengeCity() && progress.GetCityData(city).ChallengeFinishDate > city.PromoUnlock().Begin;
		}

		public static bool IsChallengeActive(this City city, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			return city.IsChallengeCity() && city.IsUnlockedByPromo() && !city.IsChallengeFinished();
		}

		public static bool IsUnlockedByPromo(this City city)
		{
			// A city that is unlocked in the normal flow is never reported as unlocked by promo,
			// even when a promo range is in effect.
			return !city.IsUnlockedInFlow(The.Progress) && city.PromoUnlock().IsEffective(TimeServer.GetTime(), The.Progress);
		}

		public static bool IsUnlockedByPromoRegardlessProgress(this City city)
		{
			return city.PromoUnlock().IsEffective(TimeServer.GetTime(), The.Progress);
		}

		/// <summary>
		/// Counts completed but unclaimed tier rewards, the 100 percent reward and built key
		/// buildings whose stamps are unclaimed. Before counting, it also changes data: for Sydney
		/// the first key building stamp is marked claimed.
		/// </summary>
		public static int GetUnclaimedRewardsCount(this City city)
		{
			int resultCount = 0;

			// Mutable cities and the balloon race never have rewards. Event cities have them only
			// when they are not challenge cities and are unlocked by promo.
			if (!city.IsMutableCity() && city != City.BalloonRace && (!city.IsEventCity() || (!city.IsChallengeCity() && city.IsUnlockedByPromo())))
			{
				var data = The.Progress.GetCityData(city);
				if (city == City.Sydney)
				{
					if (data.KeyBuildingStampsClaimed.Count > 0)
						data.KeyBuildingStampsClaimed[0] = true;
					else
						data.KeyBuildingStampsClaimed.Add(true);
				}

				CityConfigLight config = city.GetConfigLight();

				bool[] tiersCompleted = city.GetCompletedTiers();
				resultCount += Enumerable.Range(0, 3).Count(i => tiersCompleted[i] && !data.HasClaimedTierReward(i));
				if (city.Is100PercentComplete() && !data.Claimed100PercentReward)
					resultCount++;

				resultCount += Enumerable.Range(0, config.KeyBuildingsCount).Count(i => city.IsKeybuildingFullyConstructed(i) && !data.IsKeyBuildingStampClaimed(i));
			}
			return resultCount;
		}

		/// <summary>
		/// Returns the first city in flow order that has any unclaimed reward, or null.
		/// </summary>
		public static City? GetFirstCityWithUnclaimedRewards()
		{
			City[] allCities = Toolbox.EnumerateAvailableCitiesInFlow().Where(c => c.GetUnclaimedRewardsCount() > 0).ToArray();
			return allCities.Any() ? (City?) allCities.First() : null;
		}

		public static bool IsKeybuildingFullyConstructed(this City city, int id, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			return progress.GetCityData(city).IsKeyBuildingConstructed(id);
		}

		public static bool IsTwoStageKeybuildingConstruction(this City city, int id)
		{
			// Returns false for every city and id.
			return false;
		}

		public static bool IsDefined(int value)
		{
			return Enum.IsDefined(typeof(City), value);
		}

		/// <summary>
		/// Returns the city that follows this one in flow order, or null when this city is last or
		/// not in the flow.
		/// </summary>
		public static City? GetNextAvailableFlowCity(this City city)
		{
			var flowAvailableCities = Toolbox.EnumerateAvailableCitiesInFlow().ToList();
			int index = flowAvailableCities.IndexOf(city);
			if (index >= 0 && index < (flowAvailableCities.Count - 1))
			{
				return flowAvailableCities[index + 1];
			}
			return null;
		}
	}
}

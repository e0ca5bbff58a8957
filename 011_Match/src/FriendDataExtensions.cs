/*
 * Rebuilds a friend's GameProgress from summary data. Every in-flow city before the friend's
 * current city is filled to its full level count, and the current city is filled to CurrentLevel
 * entries. Update time, stuck statistics and avatar are then copied over. If the current city
 * string does not parse, nothing is changed.
 */
using System;
using BrainCloud;
using Yuzu;
using System.Linq;
using Lime;

namespace Match
{
	public static class FriendDataExtensions
	{
		public static void LoadProgressFromSummaryData(this GameProgress progress, WELRARIOBrainCloudWrapper.SummaryFriendData summaryData)
		{
			if (!summaryData.CurrentCity.TryParseCity( out var currentCity)) return;
			foreach (var city in Toolbox.GetEnumValues<City>())
			{
				// The break relies on enum order, so only cities with smaller City values than
				// currentCity are filled.
				if (city >= currentCity)
				{
					break;
				}
				if (city.IsInFlow()) //if city has Levels
				{
					var config = city.GetConfigLight();
					LoadCityProgress(progress, city, config.LevelsCount);
				}
			}
			LoadCityProgress(progress, currentCity, summaryData.CurrentLevel);
			progress.LastTimeSeen = TimeUtil.UTCMillisToUTCDateTime(summaryData.UpdateTimeStamp);
			progress.StuckProgress.DaysWithoutWin = summaryData.DaysWithoutWin;
			progress.StuckProgress.LastUnstuck = TimeUtil.UTCMillisToUTCDateTime(summaryData.LastUnstuckTimestamp);
			if (summaryData.AvatarData != null)
			{
				progress.AvatarsProgress.UserAvatar = summaryData.AvatarData;
			}
		}

		static void LoadCityProgress(GameProgress progress, City city, int playerLevel)
		{
			var config = city.GetConfigLight();
			var cityData = progress.GetCityData(city);
			// Placeholder stats are appended to any levels already present, so the list grows
			// rather than being replaced.
			for (var i = 0; i < playerLevel; ++i)
			{
				cityData.Levels.Add(CreateDefaultLevelStats());
			}
			for (var i = 0; i < config.KeyBuildingsCount; ++i)
			{
				// Key building i needs (i + 1) * 10 levels, or i * 10 in cities with a building
				// zero. For i = 2 that is 30 or 20, and in such cities index 0 is always set.
				var levelForKB = (i + (city.IsCityWithKB0() ? 0 : 1)) * 10;
				while (i >= cityData.KeyBuildings.Count)
				{
					cityData.KeyBuildings.Add(false);
				}
				if (levelForKB <= cityData.Levels.Count)
				{
					cityData.KeyBuildings[i] = true;
				}
			}
		}

		static LevelStats CreateDefaultLevelStats() =>
			new LevelStats { rating = -9999, topScore = -9999 };
	}
}

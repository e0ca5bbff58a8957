/*
 * Decides whether a new time trial may start now, and builds readable reasons when it may not.
 * Hard conditions return at once with a single reason: the config, blocking, assets, an active run
 * or unclaimed rewards, the last played city, and clashing events. Lives and uptime refuse only
 * together. The later checks gather their reasons into one text; some stop at once, others only
 * mark the result false. Together they require that finishing the run forces building the next key
 * building, and that the player could not afford it from assumed level rewards alone.
 */
using System;
using System.Linq;
using System.Text;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs.Map;
using Match.SocialManager;
using RainbowDash;

namespace Match.Events {
	public partial class TimeTrialEvent {
		public bool IsMetActivationConditions(out string reason, bool skipCityCondition = false) {
			int totalReasons = 0;
			if (!Config.Enabled) {
				reason = "Disabled in config";
				return false;
			}
			if (IsBlocked()) {
				reason = "Blocked by : " + string.Join(",", lockSources);
				return false;
			}
			if (!IsAssetsAvailable()) {
				reason = "Assets are not available";
				return false;
			}
			if (IsActive()) {
				reason = "Already active";
				return false;
			}
			if (ShouldShowCompleteReward()) {
				reason = "Should show reward dialog for previous event";
				return false;
			}

			var currentCity = The.Progress.GetCurrentCity(null);

			// skipCityCondition lets callers ignore that the player last played in another city.
			if (!skipCityCondition && currentCity != Progress?.LastPlayedInCity) {
				reason = $"Last played in city is {Progress?.LastPlayedInCity}. Switch to {currentCity} and start level";
				return false;
			}

			if (The.EventManager.Backpack.IsActiveInCity(currentCity, The.Progress) && !The.Config.TimeTrialCoexistWithBackPack) {
				reason = "Backpack is active and TimeTrialCoexistWithBackPack is false";
				return false;
			}

			if (The.EventManager.BuildingRush.IsActive() && The.Progress.BuildingRushState.City == currentCity && !The.Config.TimeTrialCoexistWithBuildingRush) {
				reason = "BuildingRush is active and TimeTrialCoexistWithBuildingRush is false";
				return false;
			}

			var reasonsBuilder = new StringBuilder();
			// Activation needs few lives or enough uptime; a single failure here is dropped by the
			// Clear below.
			if (The.Progress.Lives > Config.LivesCountActivation) {
				reasonsBuilder.AppendLine($"Curr lives: {The.Progress.Lives}, expected {Config.LivesCountActivation} or less");
				totalReasons++;
			}
			if (The.Progress.Uptime.TotalSeconds < Config.UptimeActivation) {
				reasonsBuilder.AppendLine($"Curr uptime: {Toolbox.GetFormattedTime(The.Progress.Uptime)}," +
						$" expected {Toolbox.GetFormattedTime(Config.UptimeActivation)}");
				totalReasons++;
			}
			if (totalReasons == 2) {
				reason = reasonsBuilder.ToString();
				return false;
			}
			reasonsBuilder.Clear();

			var cityData = currentCity.Data(The.Progress);
			var cityConfig = CityTools.GetConfig(currentCity);
			int currentLevelsCount = cityData.Levels.Count;
			int targetLevelsCount = currentLevelsCount + Config.LevelsToComplete;
			bool success = true;

			// Check total levels criteria
			if (The.Progress.TotalLevelsCompleted < Config.MinLevelsCompleted) {
				reasonsBuilder.AppendLine($"Total levels completed {The.Progress.TotalLevelsCompleted}, " +
						$"required {Config.MinLevelsCompleted}");
				success = false;
			}

			// Check cooldown
			if (Progress.LastCompleteDate.DateTime.AddSeconds(Config.Cooldown) >= TimeServer.GetTime()) {
				reasonsBuilder.AppendLine("Cooling down");
				success = false;
			}

			// Check marathon condition
			if (The.EventManager.Marathon.IsActive()) {
				reasonsBuilder.AppendLine("Marathon is activated");
				success = false;
			}

			// Check KB requirement
			if (targetLevelsCount > LevelsGroup.GetOrAddFromCache(currentCity).Count) {
				reasonsBuilder.AppendLine($"Current city levels left: {LevelsGroup.GetOrAddFromCache(currentCity).Count - currentLevelsCount}, " +
						$"expected: {Config.LevelsToComplete}");
				//prevent targeting LastLevel
				reason = reasonsBuilder.ToString();
				return false;
			}

			// Check restricted levels range
			if (currentLevelsCount >= Config.RestrictMinLevel - 1 && currentLevelsCount <= Config.RestrictMaxLevel - 1) {
				reasonsBuilder.AppendLine($"Start level {currentLevelsCount + 1} is inside restricted bounds" +
						$" [{Config.RestrictMinLevel}-{Config.RestrictMaxLevel}]");
				success = false;
			}

			// Check if KB will need to be built to complete event
			int currentKbIndex = currentLevelsCount / 10;
			int targetKbIndex = (targetLevelsCount - 1) / 10;
			if (targetKbIndex == currentKbIndex || targetKbIndex > cityConfig.KeyBuildings.Count) {
				reasonsBuilder.AppendLine("No need to build KB to complete event");
				reason = reasonsBuilder.ToString();
				return false;
			}

			// Check if KB which will need to be built is not built already
			if (cityData.KeyBuildings.FindIndex(built => !built) != targetKbIndex - 1) {
				reasonsBuilder.AppendLine("Current KB is not built");
				reason = reasonsBuilder.ToString();
				return false;
			}

			var targetKbConfig = cityConfig.KeyBuildings[targetKbIndex - 1];

			// Check if player has too much resources already, stash?
			int levelsLeftToBuildKb = (currentKbIndex + 1) * 10 - cityData.Levels.Count;
			int assumedResourcePerLevelReward = Config.AssumeResourcePerLevelReward;
			if (currentCity == City.Hoth) {
				assumedResourcePerLevelReward /= 10;
			}
			int assumedTotalReward = levelsLeftToBuildKb * assumedResourcePerLevelReward;
			var assumedCityResources = new Resources {
				Tech = cityData.Resources.Tech + assumedTotalReward,
				Science = cityData.Resources.Science + assumedTotalReward,
				Art = cityData.Resources.Art + assumedTotalReward,
			};
			// Integer percent of each cost: with 75 and a cost of 100000, 75000 is needed.
			// Reaching it in all three resources refuses the start, since the building would be
			// affordable without the run.
			bool resourcesSufficiency = assumedCityResources.Tech >= targetKbConfig.CostTech * Config.KbResourcesPercentThreshold / 100
				&& assumedCityResources.Science >= targetKbConfig.CostScience * Config.KbResourcesPercentThreshold / 100
				&& assumedCityResources.Art >= targetKbConfig.CostArt * Config.KbResourcesPercentThreshold / 100;
			if (resourcesSufficiency) {
				reasonsBuilder.AppendLine("Player will have too many resources to build KB");
				success = false;
			}
			reason = reasonsBuilder.ToString();
			return success;
		}
	}
}

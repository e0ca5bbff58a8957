/*
 * Runs the lifecycle of a level event that is persisted in The.Progress. Init creates,
 * synchronizes or resets the saved GummyOlympicsData against the current config. Winning the last
 * level of a competition queues that competition's reward, and TryClaimPendingRewardsSilently
 * later turns queued rewards into medals, cup rewards and, after every level, the main reward.
 * Levels are split evenly over the configured competitions. Each competition's medal count maps to
 * cups through cumulative thresholds, and Gold repeats in stages. Once data exists, most queries
 * prefer the values copied into it over the live config, which Disable, UndoDisabling and the
 * cheat menu can swap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.Events.GummyOlympics.Dialogs.EventDialog;
using Match.Tutorial;
using RainbowDash;

namespace Match.Events.GummyOlympics
{
	public class GummyOlympicsEvent : Event
	{
		/// <summary>
		/// Tutorials that the cheat menu can reset one at a time or all together.
		/// </summary>
		private static IEnumerable<TutorialType> tutorials = new List<TutorialType>
		{
			TutorialType.GummyOlympicsIntroTutorial,
			TutorialType.GummyOlympicsTrophyRoomButtonTutorial,
			TutorialType.GummyOlympicsTrophyRoomTutorial,
			TutorialType.GummyOlympicsPassportTutorial,
			TutorialType.GummyOlympicsFirstTrophyTutorial,
		};

		/// <summary>
		/// Holds the config that Disable replaced, and is non-null exactly while the event is
		/// disabled, so a second Disable cannot overwrite it with the disabled config.
		/// </summary>
		private IGummyOlympicsConfig stashedConfig;

		public override void AddCheatSection(Menu menu)
		{
			var section = menu.Section("GummyOlympics");
			section.Item(
				"Activate Test Config",
				() =>
				{
					// Clears the saved event data and city progress before the test config is
					// installed, so the next Init builds fresh data from it.
					ResetData();

					Config = new GummyOlympicsTestConfig();

					// Whichever event screen is on top is reopened so it reflects the reset state.
					if(Dialog.Top is GummyOlympicsDialog gummyOlympicsDialog) {
						GummyOlympicsDialog.TransitToGlobalMap(gummyOlympicsDialog);
					}
					else if(Dialog.Top is GlobalMap globalMap) {
						globalMap.Reopen();
					}
				}
			);
			section.Item(
				"Reset progress",
				() =>
				{
					ResetData();

					if(Dialog.Top is GummyOlympicsDialog gummyOlympicsDialog) {
						GummyOlympicsDialog.TransitToGlobalMap(gummyOlympicsDialog);
					}
					else if(Dialog.Top is GlobalMap globalMap) {
						globalMap.Reopen();
					}
				}
			);

			section.Item(
				"Win N Levels",
				() =>
				{
					var inputDialog = new TextInputDialog("Select level", new("\\d+"), "");
					inputDialog.Closed += countString =>
					{
						int count = int.Parse(countString);
						WinLevelsCheat(count);

						if(Dialog.Top is GummyOlympicsDialog gummyOlympicsDialog) {
							GummyOlympicsDialog.TransitToGummyOlympicsDialog(gummyOlympicsDialog);
						}
					};
				},
				IsActive
			);

			section.Item(
				"Generate random event progress",
				() =>
				{
					// Existing competition progress is dropped before random values are generated.
					Progress.CompetitionsProgress = [];

					var rnd = new Random(TimeServer.GetTime().Millisecond);
					int totalMedalCount = 0;

					foreach(var (competition, competitionRewardsConfig) in Config.CompetitionRewards.Shuffle()) {
						// The total only grows (each step adds 0 to 3, the upper bound being
						// exclusive), so later competitions in the shuffled order never get fewer
						// medals. Competitions are skipped only while the total is still 0, e.g.
						// draws 0, 2, 1 skip the first and give 2 and 3.
						totalMedalCount += rnd.Next(minValue: 0, maxValue: 4);

						if(totalMedalCount == 0) {
							continue;
						}

						var progress = new GummyOlympicsCompetitionProgress();

						progress.MedalCount = totalMedalCount;
						// The last medal time is placed anywhere from 24 hours before now to 23
						// hours after.
						progress.LastMedalReceivingTime = TimeServer.GetTime().AddHours(rnd.Next(minValue: -24, maxValue: 24));

						Progress.CompetitionsProgress.Add(competition, progress);
					}
				}
			);

			section.Item("Reset competitions", () => { Progress.CompetitionsProgress = []; });

			var subSection = section.SubSection("Change Competition Medals Count");
			foreach(string competition in Config.CompetitionRewards.Keys) {
				subSection.Item(
					competition,
					() =>
					{
						var inputDialog = new TextInputDialog("Medals count", new("\\d+"), "");
						inputDialog.Closed += countString =>
						{
							int count = int.Parse(countString);
							AddMedalsToCompetition(count, competition);
						};
					}
				);
			}

			var tutorialSubsection = section.SubSection("GummyOlympics Tutorials");
			foreach(TutorialType tutorial in tutorials) {
				tutorialSubsection.Item(
					tutorial.ToString(),
					() =>
					{
						tutorial.Reset();
					});
			}
			tutorialSubsection.Item(
				"Reset GummyOlympics Tutorials",
				() =>
				{
					tutorials.ToList().ForEach(tutorial =>
					{
						tutorial.Reset();
					});
				});
		}

		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			writeLine?.Invoke($"Enabled in config: {Config.Enable}");

			// While inactive the overlay shows config values and the reason activation fails;
			// while active it shows the values saved in the progress data.
			if(!IsActive()) {
				writeLine?.Invoke("Identifier: " + Config.Identifier);
				writeLine?.Invoke($"UnlockRange: {Config.UnlockRange}");

				if(Progress.Data?.EndMessageShown == true) {
					writeLine?.Invoke(Progress.Data.Identifier + " Event End Message Shown");
				}

				if(!IsMetActivationConditions(out string failReason)) {
					writeLine?.Invoke(failReason);
				}
			}
			else {
				writeLine?.Invoke("Identifier: " + Progress.Data.Identifier);
				writeLine?.Invoke($"UnlockRange: {Progress.Data.UnlockRange}");
				writeLine?.Invoke("Competitions:");
				foreach(string competition in Progress.Data.Competitions) {
					writeLine?.Invoke(" - " + competition);
				}
			}
		}

		private void WinLevelsCheat(int count)
		{
			var cityData = Progress.Data.CityData;

			// Adds won levels with rating 1 but stops at the event's level count, e.g. a count of
			// 5 with 28 of 30 levels done adds 2.
			for(int i = 0; i < count && cityData.Levels.Count < Progress.Data.LevelsCount; i++) {
				var newLevelStats = new LevelStats {
					rating = 1,
					topScore = 0,
				};

				cityData.Levels.Add(newLevelStats);
			}
		}

		public GummyOlympicsProgress Progress => The.Progress.GummyOlympicsProgress;
		public IGummyOlympicsConfig Config { get; set; } = new GummyOlympicsConfig();

		protected override string GetEventPath() => "GummyOlympics";

		public override bool IsEnabled() => Config.Enable;

		/// <summary>
		/// Both the event bundle and the skins bundle must be installed and attached.
		/// </summary>
		public override bool IsAssetsAvailable() => DLCBundles.GummyOlympics.Installed && DLCBundles.GummyOlympics.IsAttached() && DLCBundles.Skins.Installed && DLCBundles.Skins.IsAttached();

		/// <summary>
		/// After the end message is shown the event is inactive and IsCompleted turns true.
		/// </summary>
		public override bool IsActive() => IsAssetsAvailable() && IsEnabled() && Progress.Data != null && !Progress.Data.EndMessageShown;

		public bool IsPinAvailable()
		{
			// The pin shows either for a running, in-range event with the main reward still
			// unclaimed, or when a new event could start now.
			if(IsActive() && !Progress.Data.MainRewardReceived && UnlockRange.IsEffective(TimeServer.GetTime())) {
				return true;
			}

			return IsMetActivationConditions(out _);
		}

		public bool IsActiveInCurrentTime() => IsActive() && UnlockRange.IsEffective(TimeServer.GetTime());

		public bool CanDownloadBundle()
		{
			var now = TimeServer.GetTime();

			// Download is allowed if either the config's range or the range saved in existing data
			// covers now.
			return Config.Enable && (Config.UnlockRange.IsEffective(now) || Progress.Data?.UnlockRange.IsEffective(now) == true);
		}

		public override bool IsCompleted() => Progress.Data != null && Progress.Data.EndMessageShown;

		/// <summary>
		/// The range saved in the data wins once data exists, so config changes take effect only
		/// after synchronization.
		/// </summary>
		public override UnlockRange UnlockRange => Progress.Data?.UnlockRange ?? Config.UnlockRange;

		public int LevelsCount => Progress.Data?.LevelsCount ?? Config.LevelsCount;

		public override TimeSpan GetTimeLeft()
		{
			var timeLeft = UnlockRange.End - TimeServer.GetTime();
			// Negative remainders after the range has ended are clamped to zero.
			return timeLeft.TotalSeconds > 0 ? timeLeft : TimeSpan.Zero;
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true) => false;

		protected override void Disable()
		{
			if(stashedConfig != null) {
				return;
			}

			stashedConfig = Config;
			Config = new GummyOlympicsDisabledConfig();
		}

		protected override void UndoDisabling()
		{
			if(stashedConfig == null) {
				return;
			}

			Config = stashedConfig;
			stashedConfig = null;
		}

		public override string DataTrackingName => "obstacle_course";

		public override bool ShouldBeInEventStats() => false;

		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
		}

		/// <summary>
		/// The order matters. Data with the same identifier is resynchronized only if the config
		/// validates; completed data for a different identifier is cleared; and data is then
		/// created only if none exists and activation conditions pass. Data for another identifier
		/// that is not completed is kept as it is.
		/// </summary>
		public override IEnumerator<object> Init()
		{
			if(!Config.Enable) {
				Logger.Info("[GummyOlympics] Disabled in config");
				yield break;
			}

			if(Progress.Data != null) {
				if(Config.Identifier == Progress.Data.Identifier && ValidateConfig(Config, out _)) {
					SynchronizeDataWithConfig(Progress.Data, Config);
					The.ApplicationData.SaveOnNextFrame();
				}

				// next event with same city, reset data to start event from config
				if(Config.Identifier != Progress.Data.Identifier && IsCompleted()) {
					ResetData();
					The.ApplicationData.SaveOnNextFrame();
				}
			}

			if(Progress.Data == null && IsMetActivationConditions(out _)) {
				ResetData();
				Progress.Data = CreateData();
				The.ApplicationData.SaveOnNextFrame();
			}
		}

		/// <summary>
		/// Checks run in order and the first failure is returned. A valid config has exactly 3
		/// distinct competitions, each with rewards for every cup value, a nonzero level count, and
		/// a non-empty difficulty curve whose Meta.txt exists for each difficulty.
		/// </summary>
		private bool ValidateConfig(IGummyOlympicsConfig config, out string failReason)
		{
			if(string.IsNullOrEmpty(config.Identifier)) {
				failReason = "Broken Identifier in config \"" + config.Identifier + "\"";
				return false;
			}

			if(config.CompetitionRewards == null) {
				failReason = "Null CompetitionRewards in config \"" + config.Identifier + "\"";
				return false;
			}

			if(!config.CompetitionRewards.Any()) {
				failReason = "Empty CompetitionRewards in config \"" + config.Identifier + "\"";
				return false;
			}

			if(config.LevelsCount == 0) {
				failReason = "Zero LevelsCount in config \"" + config.Identifier + "\"";
				return false;
			}

			if(config.Competitions == null) {
				failReason = "Null competitions list in config \"" + config.Identifier + "\"";
				return false;
			}

			if(!config.Competitions.Any()) {
				failReason = "Empty competitions list in config \"" + config.Identifier + "\"";
				return false;
			}

			if(config.Competitions.Count != 3) {
				failReason = "Competitions count is not equals 3 in config \"" + config.Identifier + "\"";
				return false;
			}
			
			var competitions = new HashSet<string>(config.Competitions);

			if(competitions.Count != config.Competitions.Count) {
				failReason = "Competitions contains duplicate values in config \"" + config.Identifier + "\"";
				return false;
			}

			foreach(string competition in competitions) {
				if(!config.CompetitionRewards.TryGetValue(competition, out var competitionRewardsConfig)) {
					failReason = $"Has no rewards for competition \"{competition}\" in config \"{config.Identifier}\"";
					return false;
				}

				if(competitionRewardsConfig?.RewardsPerCup == null) {
					failReason = $"Rewards is Null for competition \"{competition}\" in config \"{config.Identifier}\"";
					return false;
				}

				foreach(var cup in Toolbox.GetEnumValues<GummyOlympicsCup>()) {
					if(!competitionRewardsConfig.RewardsPerCup.ContainsKey(cup)) {
						failReason =
							$"Rewards does not contains cup \"{cup}\" for competition \"{competition}\" in config \"{config.Identifier}\"";
						return false;
					}
				}
			}

			var difficultyCurve = config.DifficultyCurve;

			if(difficultyCurve == null || difficultyCurve.Count <= 0) {
				failReason = "Difficulty Curve is non-valid";
				return false;
			}

			var success = true;

			// The loop does not stop at the first missing file, so every missing Meta.txt is
			// logged before failing.
			foreach(var difficulty in difficultyCurve) {
				if(!AssetBundle.Current.FileExists($"LevelsDifficultyPackages/{(int)difficulty}/Meta.txt")) {
					success = false;
					Logger.Write($"Meta.txt for difficulty {difficulty} doesn't exist");
				}
			}

			if(!success) {
				failReason = "Can`t find some of Meta.txt files for levels";
				return false;
			}

			failReason = string.Empty;
			return true;
		}

		private void SynchronizeDataWithConfig(GummyOlympicsData data, IGummyOlympicsConfig config)
		{
			// Only the rewards of listed competitions are copied into a sorted dictionary. The
			// city stays unlocked until the end of the range.
			data.Competitions = [..config.Competitions];
			data.UnlockRange = config.UnlockRange;

			data.CompetitionRewards = new SortedDictionary<string, GummyOlympicsCompetitionRewardsConfig>();
			foreach(var competition in config.Competitions) {
				data.CompetitionRewards.Add(competition, config.CompetitionRewards[competition]);
			}

			data.CityData.UnlockedUntil = data.UnlockRange.End;
			data.LevelsCount = Config.LevelsCount;
		}

		/// <summary>
		/// Fails while an event is already active, so it only permits starting a new event.
		/// </summary>
		private bool IsMetActivationConditions(out string failReason)
		{
			if(!Config.Enable) {
				failReason = "Disabled in config";
				return false;
			}

			if(IsActive()) {
				failReason = "Has active event with identifier \"" + Progress.Data.Identifier + "\"";
				return false;
			}

			if(!IsAssetsAvailable()) {
				failReason = "Assets are not available";
				return false;
			}

			if(Config.RequiredCompletedLevels > The.Progress.TotalLevelsCompletedInFlow) {
				failReason =
					$"You have completed fewer levels in flow than required {Config.RequiredCompletedLevels}";
				return false;
			}

			// The inclusive check also accepts the exact range boundaries.
			if(!Config.UnlockRange.IsEffectiveInclusive(TimeServer.GetTime())) {
				failReason = $"Non-effective unlock range {Config.UnlockRange}";
				return false;
			}

			if(!ValidateConfig(Config, out failReason)) {
				return false;
			}

			failReason = string.Empty;
			return true;
		}

		private GummyOlympicsData CreateData()
		{
			// The seed comes from the unlock start ticks cut to int, so events with the same start
			// get the same seed.
			var data = new GummyOlympicsData() { Identifier = Config.Identifier, Seed = (int)Config.UnlockRange.Begin.Ticks };

			SynchronizeDataWithConfig(data, Config);

			return data;
		}

		private void ResetData()
		{
			Progress.Data = null;
			// Also clears the event city's level progress, not just the saved event data.
			City.GummyOlympics.ResetCurrentProgress(The.Progress);
		}

		/// <summary>
		/// Only wins in the event city count. A reward is queued when levelIndex is the last level
		/// of the current competition: with 30 levels and 3 competitions (10 each), competition 1
		/// ends at 10 * 2 - 1 = 19.
		/// </summary>
		public void OnLevelCompleted(City city, int levelIndex, bool isLevelWon)
		{
			if(!isLevelWon) {
				return;
			}

			if(city != City.GummyOlympics) {
				return;
			}

			int currentCompetitionIndex = GetCurrentCompetitionIndex(Progress.Data.CityData.Levels.Count - 1);
			List<string> competitions = Progress.Data.Competitions;

			if(Progress.Data.LevelsCount / competitions.Count * (currentCompetitionIndex + 1) - 1 == levelIndex) {
				string competition = Progress.Data.Competitions[currentCompetitionIndex];
				Progress.Data.PendingRewards.Add(competition);
				The.ApplicationData.SaveOnNextFrame();
			}
		}

		/// <summary>
		/// Integer division picks the competition, and indices past the end stay on the last one:
		/// with 30 levels and 3 competitions, 25 gives 2 and 30 gives 3, clamped to 2.
		/// </summary>
		public int GetCurrentCompetitionIndex(int completedLevelCount)
		{
			int competitionsCount = Progress.Data.Competitions.Count;
			int levelsPerCompetitionCount = Progress.Data.LevelsCount / competitionsCount;
			int currentCompetitionIndex = completedLevelCount / levelsPerCompetitionCount;

			return currentCompetitionIndex >= competitionsCount
				? competitionsCount - 1
				: currentCompetitionIndex;
		}

		/// <summary>
		/// Counts levels done inside the given competition, clamped to 0..levels per competition:
		/// with 10 per competition and the second competition starting at 10, 14 gives 4, 5 gives 0
		/// and 25 gives 10.
		/// </summary>
		public int GetCompetitionLevelIndex(int completedLevelsCount, string competition)
		{
			int competitionsCount = Progress.Data.Competitions.Count;
			int levelsPerCompetitionCount = Progress.Data.LevelsCount / competitionsCount;
			int index = Progress.Data.Competitions.IndexOf(competition);
			int competitionStart = levelsPerCompetitionCount * index;

			return Math.Clamp(completedLevelsCount - competitionStart, 0, levelsPerCompetitionCount);
		}

		public bool IsCompetitionCompleted(int completedLevelsCount, string competition)
		{
			int competitionsCount = Progress.Data.Competitions.Count;
			int levelsPerCompetitionCount = Progress.Data.LevelsCount / competitionsCount;
			int index = Progress.Data.Competitions.IndexOf(competition);
			int competitionStart = levelsPerCompetitionCount * index;

			// True once the count reaches the competition's end, e.g. 20 for the second of three
			// 10-level competitions.
			return completedLevelsCount - competitionStart >= levelsPerCompetitionCount;
		}

		/// <summary>
		/// Produces a 1-based number within the competition: level index 12 with 10 levels per
		/// competition falls in competition 1 at offset 2 and gives "3".
		/// </summary>
		public string GetLevelTitle(int levelIndex)
		{
			int currentCompetitionIndex = GetCurrentCompetitionIndex(levelIndex);
			var currentCompetition = Progress.Data.Competitions[currentCompetitionIndex];

			return $"{GetCompetitionLevelIndex(levelIndex, currentCompetition) + 1}";
		}

		/// <summary>
		/// Each queued competition earns one medal. Cup rewards are applied only if the last earned
		/// cup or Gold stage changed, and the queue is then cleared.
		/// </summary>
		public void TryClaimPendingRewardsSilently()
		{
			if(!IsActive()) {
				return;
			}

			if(Progress.Data.PendingRewards.IsNullOrEmpty()) {
				return;
			}

			foreach(string competition in Progress.Data.PendingRewards) {
				var beforeCup = GetLastEarnedCup(competition);

				AddMedalsToCompetition(count: 1, competition);

				var afterCup = GetLastEarnedCup(competition);

				// Comparing the whole tuple includes the Gold stage, so each new Gold stage pays
				// again. The medal count only grows here, so a changed result always has a cup.
				if(beforeCup != afterCup && TryGetRewardsForCompetitionCup(competition, afterCup.Cup.Value, out var rewards)) {
					var bonuses = rewards.ToList();

					bonuses.Apply();

					DataTracking.FireEventCollectChestBonus(rewards, "obstacle_course_reward",
						City.GummyOlympics);
				}

				The.ApplicationData.SaveOnNextFrame();
			}

			Progress.Data.PendingRewards.Clear();

			// The MainRewardReceived flag makes the main reward pay out only once, after every
			// level is completed.
			if(Progress.Data.CityData.Levels.Count == Progress.Data.LevelsCount && !Progress.Data.MainRewardReceived) {
				var bonuses = Config.EventMainReward.GenerateBonuses().ToList();
				bonuses.Apply();

				Progress.Data.MainRewardReceived = true;

				The.ApplicationData.SaveOnNextFrame();

				DataTracking.FireEventCollectChestBonus(bonuses, "obstacle_course_reward", City.GummyOlympics);
				DataTracking.FireEvent("saga", "world", string.Empty, "end", 0, [
						new DataTracking.StandardStats(), new DataTracking.LocationStats(City.GummyOlympics),
						new DataTracking.UserStats(), new DataTracking.BalanceStats(City.GummyOlympics),
						new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats(),
					]
				);
			}
		}

		/// <summary>
		/// The config's rewards are used unless the event is active and the saved data has its own
		/// copy for this competition.
		/// </summary>
		public bool TryGetRewardsForCompetitionCup(string competition, GummyOlympicsCup cup, out IEnumerable<ChestBonus> rewards)
		{
			Config.CompetitionRewards.TryGetValue(competition, out var competitionRewardsConfig);
			if(IsActive() && Progress.Data.CompetitionRewards.TryGetValue(competition, out var competitionRewardsConfigData)) {
				competitionRewardsConfig = competitionRewardsConfigData;
			}

			if(competitionRewardsConfig == null) {
				rewards = null;
				return false;
			}

			rewards = competitionRewardsConfig.RewardsPerCup[cup].GenerateBonuses();
			return true;
		}

		public int GetCompetitionMedalsCount(string competition)
		{
			if(Progress.CompetitionsProgress.TryGetValue(competition, out var competitionProgress)) {
				return competitionProgress.MedalCount;
			}

			return 0;
		}

		public int GetCompetitionCupProgress(string competition, GummyOlympicsCup cup)
		{
			int medalCount = GetCompetitionMedalsCount(competition);
			return GetCupProgress(cup, medalCount);
		}

		/// <summary>
		/// Progress starts from the cumulative threshold of the cup before this one (0 for the
		/// first cup, through the default tuple). Non-Gold progress is capped at the cup's
		/// threshold, and Gold wraps per stage: a prior threshold of 8, a Gold threshold of 10 and
		/// 23 medals give 15 % 10 = 5.
		/// </summary>
		public int GetCupProgress(GummyOlympicsCup cup, int medalCount)
		{
			var item = Config.EnumerateCupThresholds().TakeWhile(item => item.cup != cup).LastOrDefault();

			int cupMedalCount = Math.Max(0, medalCount - item.cumulativeThreshold);
			if(cup == GummyOlympicsCup.Gold) {
				cupMedalCount %= Config.CupsThresholds[cup];
			}

			return Math.Min(cupMedalCount, Config.CupsThresholds[cup]);
		}

		/// <summary>
		/// Uses the same arithmetic for the next cup, so with those numbers 10 - 5 = 5 medals
		/// remain to the next Gold stage.
		/// </summary>
		public int GetRemainsCompetitionMedalsToThreshold(string competition)
		{
			var cup = GetNextCup(competition).Cup;

			int medalCount = GetCompetitionMedalsCount(competition);

			var item = Config.EnumerateCupThresholds().TakeWhile(item => item.cup != cup).LastOrDefault();

			int cupThreshold = Config.CupsThresholds[cup];
			int cupMedalCount = Math.Max(0, medalCount - item.cumulativeThreshold);
			if(cup == GummyOlympicsCup.Gold) {
				cupMedalCount %= Config.CupsThresholds[cup];
			}

			return cupThreshold - cupMedalCount;
		}

		public void AddMedalsToCompetition(int count, string competition)
		{
			if(!Progress.CompetitionsProgress.TryGetValue(competition, out var competitionProgress)) {
				competitionProgress = new GummyOlympicsCompetitionProgress();
				Progress.CompetitionsProgress.Add(competition, competitionProgress);
			}

			// The count never drops below zero, even with negative cheat input, and the receiving
			// time is updated even for a zero change.
			competitionProgress.MedalCount = Math.Max(0, competitionProgress.MedalCount + count);
			competitionProgress.LastMedalReceivingTime = TimeServer.GetTime();

			The.ApplicationData.SaveOnNextFrame();
		}

		public (GummyOlympicsCup? Cup, int Stage) GetLastEarnedCup(string competition)
		{
			var medalCount = GetCompetitionMedalsCount(competition);
			return GetLastEarnedCup(medalCount);
		}

		/// <summary>
		/// Picks the last cup whose cumulative threshold is reached. A default tuple from
		/// LastOrDefault means no cup yet and returns (null, 0). The Gold stage counts whole
		/// thresholds past Gold: a cumulative 18, a threshold of 10 and 35 medals give stage 1.
		/// </summary>
		public (GummyOlympicsCup? Cup, int Stage) GetLastEarnedCup(int medalCount)
		{
			var lastOrDefault = Config.EnumerateCupThresholds().LastOrDefault(item => medalCount >= item.cumulativeThreshold);
			if(lastOrDefault is { cup: 0, cumulativeThreshold: 0 }) {
				return default;
			}

			if(lastOrDefault.cup == GummyOlympicsCup.Gold) {
				int cupThreshold = Config.CupsThresholds[lastOrDefault.cup];
				int cupMedalCount = medalCount - lastOrDefault.cumulativeThreshold;

				return (lastOrDefault.cup, cupMedalCount / cupThreshold);
			}
			else {
				return (lastOrDefault.cup, 0);
			}
		}

		/// <summary>
		/// With no cup yet the next is Bronze. Gold advances its stage, and any other cup moves to
		/// the next enum value, which relies on the enum's declaration order.
		/// </summary>
		public (GummyOlympicsCup Cup, int Stage) GetNextCup(string competition)
		{
			var (cup, stage) = GetLastEarnedCup(competition);
			if(cup == null && stage == 0) {
				return (GummyOlympicsCup.Bronze, 0);
			}

			if(cup == GummyOlympicsCup.Gold) {
				return (cup.Value, (stage + 1));
			}

			return ((GummyOlympicsCup)(cup + 1), 0);
		}
	}
}

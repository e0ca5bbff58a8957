/*
 * Runs a timed challenge in which the player must finish a configured number of further levels in
 * one city before a deadline. All of its state lives in the shared progress object.
 * ActivateInProgress records the start level and the time window, and IsActive and IsActiveAt gate
 * everything else. When the player starts the target level, OnLevelStarted reserves the reward,
 * and a won OnLevelCompleted moves the generated bonuses into pending rewards, which
 * CreateRewardDialog later hands out. EndEvent reports the end and replaces the progress with a
 * fresh one stamped with the completion time, which the cooldown is measured from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.RewardDialogs.New;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Sam;
using Match.SocialManager;
using RainbowDash;
using static Match.DataTracking;
using EventData = Match.Analytics.StatisticsSchema.Data.EventData.Event;

namespace Match.Events {
	public partial class TimeTrialEvent : Event, IGlobalMapIconProvider {
		/// <summary>
		/// Generated once in Init from the config rewards and reused for every grant and the info
		/// dialog; it stays null when the event is disabled or has no rewards.
		/// </summary>
		private List<ChestBonus> rewards;

		public ITimeTrialEventConfig Config { get; private set; } = new TimeTrialEventDefaultConfig();

		/// <summary>
		/// Assigning a new instance is how the event is reset, as EndEvent and the cheat menu do.
		/// </summary>
		public TimeTrialEventProgress Progress {
			get => The.Progress.TimeTrialEventProgress;
			set => The.Progress.TimeTrialEventProgress = value;
		}

		public override UnlockRange UnlockRange => Progress.UnlockRange;

		/// <summary>
		/// Set by OnLevelStarted when the target level is started, and consumed by
		/// OnLevelCompleted.
		/// </summary>
		public bool IsRewardReserved { get; private set; }

		public bool SuppressLivesCount { get; set; }

		/// <summary>
		/// Marks activation as handled when a run is already going at startup, so the activation
		/// flow is not shown again for it.
		/// </summary>
		public override IEnumerator<object> Init() {
			if (Config.Enabled && Config.Rewards != null) {
				rewards = Config.Rewards.GenerateBonuses();
			}

			if (IsActive()) {
				Progress.IsActivationHandled = true;
			}
			yield break;
		}

		/// <summary>
		/// The end is reported before the progress is replaced, because the tracking call reads the
		/// start city from the old progress. The new progress carries only the completion time,
		/// which the cooldown check counts from.
		/// </summary>
		public void EndEvent() {
			FireEvent("meta", DataTrackingName, string.Empty, "end", 0,
				new StandardStats(),
				new LocationStats(Progress.StartLevel.City),
				new UserStats(),
				new BalanceStats(Progress.StartLevel.City),
				new FlagStats(),
				new ABTestStats(),
				new EventStats(this));
			Progress = new TimeTrialEventProgress();
			Progress.LastCompleteDate = TimeServer.GetTime();
		}

		public void ActivateInProgress() {
			// Opens a window from now lasting Config.Duration seconds; the cheat config's 5400
			// seconds ends it 90 minutes later.
			var now = TimeServer.GetTime();
			Progress.UnlockRange = new UnlockRange {
				Begin = now,
				End = now.AddSeconds(Config.Duration),
			};
			// Levels.Count is the number of levels already done in the city, so it is also the
			// index of the next level: with 25 done the run starts at index 25.
			var currentCity = The.Progress.GetCurrentCity(null);
			Progress.StartLevel = new LevelIdentity {
				City = currentCity,
				Index = currentCity.Data(The.Progress).Levels.Count,
				SubIndex = -1
			};

			// Lives are added, and SuppressLivesCount raised, only when the player is below the
			// maximum.
			if (Config.RestoreLivesCount > 0) {
				if (The.Progress.Lives < The.Progress.GetMaxLives()) {
					The.Progress.Lives += Config.RestoreLivesCount;
					SuppressLivesCount = true;
				}
			}

			FireEvent("meta", DataTrackingName, string.Empty, "start", 0,
				new StandardStats(),
				new LocationStats(currentCity),
				new UserStats(),
				new BalanceStats(currentCity),
				new FlagStats(),
				new ABTestStats(),
				new EventStats(this));
			The.ApplicationData.Save();
		}

		public override bool IsAssetsAvailable() {
			return DLCBundles.TimeTrial.Installed && DLCBundles.TimeTrial.IsAttached();
		}

		public override bool IsEnabled() {
			return Config.Enabled && !IsBlocked();
		}

		/// <summary>
		/// StartLevel is set by ActivateInProgress and absent after EndEvent, so null means no run;
		/// the end-message flag keeps the event off once the end is announced.
		/// </summary>
		public override bool IsActive() {
			return IsEnabled()
				&& IsAssetsAvailable()
				&& Progress.StartLevel != null
				&& !Progress.IsEndMessageShown;
		}

		public override bool IsCompleted() {
			if (Progress == null || !IsPlayerHasSeenEvent()) {
				return false;
			}
			// With start index 25 and 11 levels to complete the target is 36, so the event counts
			// as completed once 36 levels are done in that city.
			int currentLevelsCount = Progress.StartLevel.City.Data(The.Progress).Levels.Count;
			int targetLevelsCount = Progress.StartLevel.Index + Config.LevelsToComplete;
			return currentLevelsCount >= targetLevelsCount;
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true) {
			return false;
		}

		public override string DataTrackingName => "time_trial";

		public override bool ShouldBeInEventStats() {
			return IsActive();
		}

		public override void PopulateEventData(EventData data) {
			var now = TimeServer.GetTime();
			EventData.Time_trial timeTrialData = new EventData.Time_trial();
			var cityData = Progress.StartLevel.City.Data(The.Progress);
			timeTrialData.start = Progress.UnlockRange.Begin.ToString("yyyy-MM-dd");
			timeTrialData.end = Progress.UnlockRange.End.ToString("yyyy-MM-dd");
			// After the deadline secondsleft turns negative here, unlike GetTimeLeft, which clamps
			// to zero.
			timeTrialData.secondspassed = (float)(now - Progress.UnlockRange.Begin).TotalSeconds;
			timeTrialData.secondsleft = (float)(Progress.UnlockRange.End - now).TotalSeconds;
			timeTrialData.levels_played = cityData.Levels.Count - Progress.StartLevel.Index;
			timeTrialData.levels_goal = Config.LevelsToComplete;
			data.time_trial = timeTrialData;
		}

		protected override void Disable() {
		}

		protected override void UndoDisabling() {
		}

		public override TimeSpan GetTimeLeft() {
			TimeSpan timeLeft = Progress.UnlockRange.End - TimeServer.GetTime();
			if (timeLeft > TimeSpan.Zero) {
				return timeLeft;
			}
			return TimeSpan.Zero;
		}

		protected override void FillDebugOverlay(Action<string> writeLine) {
			var currentCity = The.Progress.GetCurrentCity(null);
			writeLine("Config type: " + ((Config is TimeTrialEventDefaultConfig) ? "Default config" : "Cheat config"));
			writeLine($"Enabled: {Config.Enabled}");
			writeLine($"IsActive: {IsActive()}");
			writeLine($"Current city: {currentCity}");
			writeLine($"Current city level: {currentCity.Data(The.Progress).Levels.Count}");
			writeLine($"Current city total levels: {LevelsGroup.GetOrAddFromCache(currentCity).Count}");
			writeLine($"Levels to complete event: {Config.LevelsToComplete}");
			// Remaining cooldown measured from the last completion; it goes negative once the
			// cooldown has passed.
			writeLine($"Cooldown: {(Progress.LastCompleteDate.DateTime.AddSeconds(Config.Cooldown) - TimeServer.GetTime())}");
			writeLine($"Uptime: {The.Progress.Uptime}, Required: {Config.UptimeActivation}");
			if (!IsMetActivationConditions(out string reason)) {
				writeLine("===Conditions:===");
				writeLine(reason);
			}
		}

		public override void AddCheatSection(Menu menu) {
			Section section = menu.Section("Time Trial");
			section.CheckBox("Enable", () => Config.Enabled, () => Config.Enabled = !Config.Enabled);
			section.Item("Enable with cheat config", () => Config = new TimeTrialEventCheatConfig());
			section.Item("Reset progress", () => The.Progress.TimeTrialEventProgress = new TimeTrialEventProgress());
			section.Item("End in 5 seconds", () => EndInSecondsCheat(5));
			section.CheckBox("Coexist With Back Pack",
					() => Config.CoexistWithBackPack,
					() => Config.CoexistWithBackPack = !Config.CoexistWithBackPack);
			section.CheckBox("Coexist With Building Rush",
					() => Config.CoexistWithBuildingRush,
					() => Config.CoexistWithBuildingRush = !Config.CoexistWithBuildingRush);
		}

		private void EndInSecondsCheat(int seconds) {
			if (!IsActive()) {
				Logger.Info("[TimeTrial] TimeTrial event is not active.");
				return;
			}
			// Advances the clock so that exactly the given seconds remain: with 600 seconds left
			// and 5 requested it advances by 595.
			var cheatTime = The.Progress.TimeTrialEventProgress.UnlockRange.End - TimeServer.GetTime() - TimeSpan.FromSeconds(seconds);
			TimeServer.AdvanceTimeCheat(cheatTime);
		}

		protected override string GetEventPath() => "TimeTrial";

		public override bool IsPlayerHasSeenEvent() => Progress.IsActivationHandled;

		public bool IsActiveAt(City city) {
			return IsActive() && Progress.StartLevel.City == city;
		}

		public void ShowRewardInfoDialog() {
			new RewardInfo(rewards, true);
		}

		public bool ShouldShowGlobalMapIcon(CityInfo info) {
			return IsActiveAt(info.City);
		}

		public string GetGlobalMapIconName() {
			return "TimeTrial";
		}

		/// <summary>
		/// Pending rewards from a finished run block a new activation until they are claimed.
		/// </summary>
		public bool ShouldShowCompleteReward() {
			return !Toolbox.IsNullOrEmpty(Progress.PendingRewards);
		}

		public bool ShouldShowActivationFlow(City city) {
			return IsActiveAt(city) && !Progress.IsActivationHandled;
		}

		/// <summary>
		/// Only the main level (subLevel -1) at the target index in the event's city reserves the
		/// reward, and any other start clears the flag. The last played city is recorded even
		/// outside the event, because the activation check compares it with the current city.
		/// </summary>
		public void OnLevelStarted(City city, int levelIndex, int subLevel) {
			IsRewardReserved = Progress != null
					&& IsActiveAt(city)
					&& subLevel == -1
					&& GetTargetLevelIndex() == levelIndex;
			if (Progress != null) {
				Progress.LastPlayedInCity = city;
			}
		}

		public void OnLevelCompleted(bool isLevelWon) {
			if (!IsRewardReserved || !isLevelWon) return;

			// Priority 3: OnLevelCompleted - if player completed required level - reserve bonus
			IsRewardReserved = false;
			// The flag is cleared first so the same win cannot add the rewards twice; they go on
			// top of anything still pending.
			var adjustedRewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(rewards.WithBingoBalls(), false);
			Progress.PendingRewards.AddRange(adjustedRewards);
		}

		public UniversalRewardDialog CreateRewardDialog() {
			var city = Progress.StartLevel.City;
			// Keeps only the first pending bonus of each type, so duplicate types collapse to one.
			var rewards = new List<ChestBonus>();
			foreach (var bonus in Progress.PendingRewards) {
				if (rewards.All(b => b.Type != bonus.Type)) {
					rewards.Add(bonus);
				}
			}
			FireEventCollectChestBonus(rewards, "time_trial_reward", city, "", 0, false, 0, 0, this);
			var rewardDialog = new UniversalRewardDialog(GetFolderPath() + "/GiftBox", "Shell/UiScenes/CoolShadeLess", rewards, true, false) {
				Description = "[28259]You finished playing the Time Trial Challenge! Enjoy your rewards!"
			};
			rewardDialog.CustomOpenAnimationInvoke += () => {
				rewardDialog.Root.Tasks.Add(BoxOpenAnimationTask(rewardDialog));
			};
			// Clears pending rewards and sets the claim flag before saving, so the rewards are
			// applied once and the badge hides.
			rewardDialog.Claimed += () => {
				Progress.PendingRewards = new List<ChestBonus>();
				Toolbox.Apply(rewards);
				Progress.IsRewardClaimed = true;
				The.ApplicationData.Save();
			};
			return rewardDialog;
		}

		private IEnumerator<object> BoxOpenAnimationTask(UniversalRewardDialog rewardDialog) {
			var ani = rewardDialog.GiftBox.DefaultAnimation;
			yield return ani.WaitUntilMarker("Landed");
			rewardDialog.GiftBox.RunAnimation("Open");
		}

		/// <summary>
		/// When no run exists it falls back to the current city's done-level count, so the target
		/// can be computed before activation.
		/// </summary>
		private int StartLevel => Progress.StartLevel?.Index ?? The.Progress.GetCurrentCity(null).Data(The.Progress).Levels.Count;

		/// <summary>
		/// The zero-based index of the run's last level: start 25 with 11 levels gives 35, and
		/// winning it brings the done count to 36, as IsCompleted requires.
		/// </summary>
		public int GetTargetLevelIndex() {
			return StartLevel + Config.LevelsToComplete - 1;
		}
		public IEnumerator<object> EndEventTask(IMapInternals mapInternal) {
			var popup = new MapHelperMessage("[28255]Time Trial event is ended");
			popup.Closed += mapInternal.OnDialogClosed;
			mapInternal.OnDialogShown(popup);
			yield return popup.WaitForDisappear();
		}
	}
}

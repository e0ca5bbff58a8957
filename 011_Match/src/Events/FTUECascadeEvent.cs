/*
 * A cascade event variant tied to the first-time-user journey. Its progress is stored inside the
 * journey progress, and its settings come from FTUECascadeEventConfig, which can be swapped for
 * test or disabled configs. Init validates and resyncs existing progress, creates new progress
 * only when the activation checks pass, and finally records whether the event is enabled. Disable
 * and UndoDisabling stash and restore the real config, and IsFutureActivationPossible reads
 * through that stash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using RainbowDash;

namespace Match.Events
{
	public sealed class FTUECascadeEvent : CascadeEvent, FTUEJourneyEvent.IFTUEEvent
	{
		public override void AddCheatSection(Menu menu)
		{
			var eventCheats = menu.Section("FTUE Cascade Event");
			
			var configs = eventCheats.SubSection("Configs");
			configs.Item("Enable default config", () => Config = new FTUECascadeEventConfig(), supportedPlatforms: Platform.All);
			// Clearing progress first lets the next Init start a fresh run with the test
			// thresholds and rewards.
			configs.Item("Enable test config", () => {
					this.Progress = null;
					Config = new FTUECascadeEventTestConfig();
				},	supportedPlatforms: Platform.All);
			configs.CheckBox("Enabled",
				() => Config.Enabled,
				() => Config.Enabled = !Config.Enabled,
				supportedPlatforms: Platform.All);

			FillCheatSection(eventCheats);
		}

		public override CascadeEventProgress Progress
		{
			// Returns null when journey progress is missing. The setter writes into the journey
			// progress, so that progress must already exist.
			get => The.Progress.FTUEJourneyEventProgress?.CascadeEventProgress;
			protected set => The.Progress.FTUEJourneyEventProgress.CascadeEventProgress = value;
		}

		public FTUECascadeEvent()
		{
			Config = new FTUECascadeEventConfig();
		}
		
		public override void DisableForTesting()
		{
			The.Config.FTUECascadeEventEnabled = false;
			Config = new FTUECascadeEventConfig();
		}
		
		protected override void Disable()
		{
			// The null check stops a second Disable from stashing the disabled config over the
			// real one.
			if (stashedConfig == null) {
				stashedConfig = Config;
				Config = new FTUECascadeEventDisabledConfig();
			}
		}
		
		protected override void UndoDisabling()
		{
			if (stashedConfig != null) {
				Config = stashedConfig;
				stashedConfig = null;
			}
		}

		public override IEnumerator<object> Init()
		{
			if (!Config.Enabled) {
				yield break;
			}
			
			// Existing progress is only touched while time remains and the run is not completed.
			// Invalid progress is reported to Crashlytics and ends Init before Initialized is set.
			if (Progress != null ) {
				var timeLeft = GetTimeLeft();
				if (timeLeft.TotalSeconds > 0 && IsCompleted() == false) {
					if (!Progress.IsValid()) {
						Crashlytics.RecordException(new InvalidCascadeEventProgressException(Progress));
						yield break;
					}

					// Config values replace the saved ones. Rewards for missed stages are then
					// applied only if the progress is still valid.
					SyncProgressWithConfig();
					
					if (Progress.IsValid()) {
						ApplyMissedRewards();
					}

					// A run with nothing currently collected whose score already reaches the last
					// stage is marked completed.
					if (CurrentCollectedItems == 0 && CalculateProgress(Progress.Score).Stage >= StageCount) {
						Progress.Completed = true;
					}
				}
			}
			
			// Expired or completed progress is still set here, so new progress is created only
			// when none exists at all.
			if (Progress == null && CheckActivationConditions(out var failReason)) {
				Progress = CreateProgress();
			}
			
			if (Progress != null) {
				Progress.Initialized = IsEnabled();
			}
		}

		private void SyncProgressWithConfig()
		{
			// An incomplete config, or one whose thresholds and rewards don't pair one-to-one, is
			// ignored, so the saved progress keeps its own values.
			if (Config.Thresholds.IsNullOrEmpty()
				|| Config.Rewards.IsNullOrEmpty()
				|| Config.Thresholds.Length != Config.Rewards.Count
				|| Config.Name.IsNullOrWhiteSpace()
				){
				return;
			}
			Progress.Thresholds = Config.Thresholds;
			Progress.CollectedMarble = Config.CollectedMarble;
			Progress.Rewards = Config.Rewards;
			Progress.Name = Config.Name;
		}
		
		private CascadeEventProgress CreateProgress()
		{
			// The run window starts at server time and lasts Duration seconds; for example, a
			// Duration of 86400 ends it one day later.
			var currentDateTime = TimeServer.GetTime();

			var unlockRange = new UnlockRange {
				Begin = currentDateTime,
				End = currentDateTime.AddSeconds((double) (Config as FTUECascadeEventConfig).Duration)
			};

			var progress = new CascadeEventProgress() {
				ElapsedTime = new TimeSpan(0),
				Name = Config.Name,
				Score = 0,
				Type = Config.Type,
				UnlockRange = unlockRange,
				Thresholds = Config.Thresholds,
				PopupProgress = new PopupProgress(),
				CollectedMarble = Config.CollectedMarble,
				Rewards = Config.Rewards
			};

			return progress;
		}

		/// <summary>
		/// The checks run in order, and the first failure supplies the reason. The completed level
		/// count must equal MinLevelsCompleted exactly, not merely exceed it.
		/// </summary>
		private bool CheckActivationConditions(out string failReason)
		{
			if (The.EventManager.FTUEJourneyEvent.IsActive() == false) {
				failReason = "FTUE Journey Event is not active";
				return false;
			}
			if (Config.Enabled == false) {
				failReason = "FTUE Cascade Event disabled in config";
				return false;
			}
			if (Progress != null) {
				failReason = "FTUE Cascade Event has active or complited progress";
				return false;
			}
			if (The.Progress.TotalLevelsCompletedInFlow != Config.MinLevelsCompleted) {
				failReason = $"For event activation, last level player must have completed should be {Config.MinLevelsCompleted}";
				return false;
			}
			if (Config.Thresholds == null || Config.Thresholds.Length == 0) {
				failReason = "Config field FTUECascadeEventThreshold is empty";
				return false;
			}
			if (Config.Rewards == null || Config.Rewards.Count == 0) {
				failReason = "Config field FTUECascadeEventRewards is empty";
				return false;
			}
			if (Config.Thresholds.Length != Config.Rewards.Count) {
				failReason = "Count of rewards and count of event stages are not equal";
				return false;
			}
			failReason = null;
			return true;
		}

		public bool IsFutureActivationPossible()
		{
			// While the event is disabled, the stashed config holds the real Enabled flag. With no
			// progress and an activation level of 5, any level count up to 5 returns true.
			var canBeEnabled = stashedConfig == null && Config.Enabled || stashedConfig != null && stashedConfig.Enabled;
			if (canBeEnabled && Progress == null) {
				return The.Progress.TotalLevelsCompletedInFlow <= Config.MinLevelsCompleted;
			}
			return false;
		}
		
		public bool IsEnded()
		{
			// Missing progress counts as ended, as does expired time or completion.
			return Progress == null || GetTimeLeft().TotalSeconds <= 0 || IsCompleted();
		}

		public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event data)
		{
			PopulateEventData(data, Progress);
			// The analytics name joins the progress name with its start date, formatted as
			// year-month-day.
			data.cascade_event.name = $"ftue_{Progress.Name}_{Progress.UnlockRange.Begin:yyyy-MM-dd}";
		}
		
		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			if (Progress != null) {
				writeLine.Invoke($"Progress Unlock Range: {Progress.UnlockRange}");
				writeLine.Invoke($"Progress Name: {Progress.Name}");
				writeLine.Invoke($"Progress Type: {Progress.Type}");
				writeLine.Invoke($"Progress Score: {Progress.Score}");
				writeLine.Invoke($"Progress Elapsed Time: {Progress.ElapsedTime}");
				writeLine.Invoke(Progress.Completed ? "Progress is complited" : "Progress is active");
			}
			else {
				writeLine.Invoke("Progress is null!");
				// Explains in the overlay why activation would fail now.
				if (CheckActivationConditions(out var failReason) == false) {
					writeLine.Invoke("FTUE Cascade event cannot be activated because:\n " + failReason);
				}
				else {
					writeLine.Invoke("FTUE Cascade event ready to activate");
				}
			}
		}
	}
}

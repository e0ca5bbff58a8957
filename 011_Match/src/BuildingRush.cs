/*
 * Runs a timed event in which one city at a time carries a reward multiplier that climbs level by
 * level. Activate fills BuildingRushState with a per-level multiplier table. Multiply scales a
 * level's rewards by that table's entry, and SetLastLevel moves the pointer that GetMultiplier and
 * the completion checks read. The state lives in The.Progress.BuildingRushState and the event
 * window in The.Config.BuildingRushUnlockRange; most checks ask whether a stored timestamp falls
 * inside that window, so stamps from outside it are ignored. RefreshCompletionState either records
 * completion or, when moving is enabled, reactivates the rush in the next unfinished flow city.
 * The nested badge, dialogs, popup, game-screen icon and animated Icon read the same state to
 * display the multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using ProtoBuf;
using static Match.Analytics.StatisticsSchema.Data;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.SocialManager;
using Match.Source.Utility;
using RainbowDash;
using TravelMatch.Types;
using TravelMatch.Types.Components;
using TravelMatch.Types.Sam;
using Yuzu;

namespace Match
{
	public class BuildingRush : Event, IStartLevelEvent, IGlobalMapIconProvider
	{
		/// <summary>
		/// Set by Disable and cleared by UndoDisabling; while true, IsActive, IsAvailable and
		/// CanActivate all return false, and a failed Activate wipes the saved state.
		/// </summary>
		private bool disabledForcefully;

		/// <summary>
		/// Builds the debug menu section that edits config and progress directly, then reopens the
		/// current dialog so the change is visible.
		/// </summary>
		public override void AddCheatSection(Menu menu)
		{
			var section = menu.Section("Building rush");

			// A label-only item: its action does nothing and it exists to show the warning text.
			section.Item("Enabling BuildingRush disables Marathon and Backpack", () => { }, () => false);

			section.Item(
				"Enable BuildingRush",
				() => {
					// Clearing the marathon range and backpack flag matters because CanActivate
					// refuses to activate while the marathon is active.
					The.Config.MarathonTimeRange = new UnlockRange();
					The.Config.BackpackEnabled = false;
					// Opens a three-day window starting now, so IsAvailable's current-time check
					// and the activation-time checks both pass.
					The.Config.BuildingRushUnlockRange = new UnlockRange {
						Begin = TimeServer.GetTime(),
						End = TimeServer.GetTime() + new TimeSpan(3, 0, 0, 0)
					};
					// Null cohort lists mean every cohort is accepted in IsAvailable.
					The.Config.BuildingRushEnabledForNonPayersCohorts = null;
					The.Config.BuildingRushEnabledForPayersCohorts = null;
					GlobalCheats.TryReopenDialog();
				},
				() => !The.EventManager.BuildingRush.IsActive(The.Progress)
			);
			section.Item(
				"Disable and reset",
				() => {
					// An empty range makes every IsEffectiveInclusive check on stored times fail,
					// and the progress fields are zeroed so IsSet returns false.
					The.Config.BuildingRushUnlockRange = new UnlockRange();
					The.Progress.BuildingRushState.City = null;
					The.Progress.BuildingRushState.CompletionTime = new DateTime();
					The.Progress.BuildingRushState.LastLevel = 0;
					The.Progress.BuildingRushState.LevelMultipliers = null;
					The.Progress.BuildingRushTutorialShownDate = new DateTime();
					GlobalCheats.TryReopenDialog();
				}
			);
			// The move and keep-streak settings are stored as ints where 0 means off; each item
			// flips between 0 and 1.
			section.Item(
				(The.Config.BuildingRushEnableMove == 0 ? "Enable" : "Disable") + " move",
				() => { The.Config.BuildingRushEnableMove = The.Config.BuildingRushEnableMove == 0 ? 1 : 0; }
			);
			section.Item(
				(The.Config.BuildingRushKeepStreak == 0 ? "Enable" : "Disable") + " keep streak on move",
				() => { The.Config.BuildingRushKeepStreak = The.Config.BuildingRushKeepStreak == 0 ? 1 : 0; }
			);
			// The regex only admits digits; the entered number is handed to SetMultiplier, which
			// rebuilds the table from LastLevel.
			section.Item("Set multiplier", () => {
				var dlg = new TextInputDialog("Select multiplier for BuildingRush", new System.Text.RegularExpressions.Regex(@"\d+"), "Positive integers only");
				dlg.Closed += n => {
					SetMultiplier(The.Progress, int.Parse(n));
				};
			});
		}

		/// <summary>
		/// Exposes the configured window to the base event; the same config value is read directly
		/// throughout this class.
		/// </summary>
		public override UnlockRange UnlockRange => The.Config.BuildingRushUnlockRange;


		/// <summary>
		/// Goes negative once the window has ended; callers such as StateDialog clamp it for
		/// display.
		/// </summary>
		public override TimeSpan GetTimeLeft()
		{
			return The.Config.BuildingRushUnlockRange.End - TimeServer.GetTime();
		}

		public override bool IsActive()
		{
			return IsActive(The.Progress);
		}

		public override bool IsAssetsAvailable()
		{
			return DLCBundles.Skins.Installed && DLCBundles.Skins.IsAttached();
		}

		/// <summary>
		/// Unlike IsActive, this ignores whether the current time is inside the unlock range.
		/// </summary>
		public override bool IsEnabled()
		{
			return IsAvailable(The.Progress, false);
		}

		public override bool IsCompleted()
		{
			return The.Progress.BuildingRushState.IsCompleted();
		}

		protected override string GetEventPath()
		{
			return "BuildingRush";
		}

		/// <summary>
		/// Only raises a flag; the existing progress is reset lazily, the next time Activate fails.
		/// </summary>
		protected override void Disable()
		{
			disabledForcefully = true;
		}

		protected override void UndoDisabling()
		{
			if (disabledForcefully) {
				disabledForcefully = false;
			}
		}

		public BuildingRush()
		{
		}

		/// <summary>
		/// The event has no asynchronous setup, so the iterator ends immediately.
		/// </summary>
		public override IEnumerator<object> Init()
		{
			yield break;
		}

		/// <summary>
		/// Writes the current city, the last level shown one-based, and up to four upcoming
		/// multipliers keyed one-based and clamped to the configured limit.
		/// </summary>
		protected override void FillDebugOverlay(Action<string> writeLine)
		{
			var city = The.Progress.BuildingRushState.City == null ? "not set" : The.Progress.BuildingRushState.City.ToString();
			writeLine($"Current city: {city}");
			// LastLevel is zero-based, so 1 is added for display; the multiplier keys below are
			// shifted the same way.
			writeLine($"Last level: {The.Progress.BuildingRushState.LastLevel + 1}");
			var levelMultipliers = The.Progress.BuildingRushState.LevelMultipliers;
			if (levelMultipliers == null || levelMultipliers.Count == 0) {
				writeLine("Level multipliers: not set");
			} else {
				var values = new Dictionary<int, float>();
				// Limits the preview to LastLevel through LastLevel+3, or to the table's largest
				// key if that is smaller; for example, LastLevel 4 and max key 5 shows keys 4 and
				// 5 as levels 5 and 6.
				var maxLevel = Math.Min(The.Progress.BuildingRushState.LastLevel + 3, levelMultipliers.Keys.Max());
				for (var i = The.Progress.BuildingRushState.LastLevel; i <= maxLevel; i++) {
					values.Add(i + 1, Mathf.Clamp(levelMultipliers[i], 0, The.Config.BuildingRushMultiplierLimit));
				}
				writeLine("Level multipliers: " + Toolbox.DictionaryToString(values, ", ", ":x"));
			}
		}

		/// <summary>
		/// Marks that a rush level is in progress; ResetIfLevelStarted later treats a flag still
		/// set as a level that never reached results.
		/// </summary>
		public void OnLevelStarted(GameProgress progress, City city)
		{
			if (IsActive(progress, city)) {
				The.Progress.BuildingRushState.LevelStarted = true;
			}
		}

		/// <summary>
		/// Clearing the flag here is what keeps ResetIfLevelStarted from restarting the multiplier
		/// table.
		/// </summary>
		public void OnLevelFinished()
		{
			The.Progress.BuildingRushState.LevelStarted = false;
		}

		/// <summary>
		/// True only when the level index equals the rush's current pointer in the same city.
		/// </summary>
		public bool IsLastLevel(GameProgress progress, City city, int level)
		{
			return progress.BuildingRushState.City == city && progress.BuildingRushState.LastLevel == level;
		}

		/// <summary>
		/// Ignored for any other city, so progress elsewhere cannot move the rush pointer.
		/// </summary>
		public void SetLastLevel(GameProgress progress, City city, int level)
		{
			if (progress.BuildingRushState.City == city) {
				progress.BuildingRushState.LastLevel = level;
			}
		}

		/// <summary>
		/// Returns a clone in every case, so the caller's rewards object is never modified; only
		/// science, art and tech are scaled.
		/// </summary>
		public Rewards Multiply(GameProgress progress, City city, int level, Rewards rewards)
		{
			// Levels before the pointer, or in another city, get the rewards unchanged without the
			// multiplier flags being set.
			if (progress.BuildingRushState.City != city || level < progress.BuildingRushState.LastLevel) {
				return rewards.Clone();
			}
			var multiplier = progress.BuildingRushState.GetMultiplier(level);
			var result = rewards.Clone();
			// The int cast truncates: with a multiplier of 3, gotSci 7 becomes 21, while a clamped
			// multiplier of 2.5 would turn 7 into 17.
			result.gotSci = (int) (result.gotSci * multiplier);
			result.gotArt = (int) (result.gotArt * multiplier);
			result.gotTech = (int) (result.gotTech * multiplier);
			result.BuildingRushMultiplier = multiplier;
			result.BuildingRushMultiplierApplied = true;
			Logger.Write("[BuildingRush]: Multiplied reward resources by {0} in city {1} on level {2}", multiplier, city, level);
			return result;
		}

		/// <summary>
		/// Clears the cohort lists and the window and zeroes the progress fields, so IsActive and
		/// IsSet report false.
		/// </summary>
		public static void DisableForTesting()
		{
			The.Config.BuildingRushEnabledForPayersCohorts = null;
			The.Config.BuildingRushEnabledForNonPayersCohorts = null;
			The.Config.BuildingRushUnlockRange = new UnlockRange();
			The.Progress.BuildingRushState.City = null;
			The.Progress.BuildingRushState.CompletionTime = new DateTime();
			The.Progress.BuildingRushState.LastLevel = 0;
			The.Progress.BuildingRushState.LevelMultipliers = null;
		}

		/// <summary>
		/// Starts the rush at the level index equal to the count of the city's Levels entries, with
		/// enough-levels checking on and no streak.
		/// </summary>
		public bool Activate(GameProgress progress, City city)
		{
			var cityData = city.Data(progress);
			var levelsCount = cityData.Levels.Count;
			return Activate(progress, city, levelsCount);
		}

		/// <summary>
		/// startLevel becomes both the first key of the table and LastLevel. reset=true skips the
		/// enough-levels check. keepStreak carries the previous table's final value into the new
		/// one.
		/// </summary>
		public bool Activate(GameProgress progress, City city, int startLevel, bool reset = false, bool keepStreak = false)
		{
			// If activation is refused while the event is force-disabled, the else branch replaces
			// the whole state with a default struct, so the old table and city are lost.
			if (CanActivate(progress, city, !reset)) {
				var levelsCount = CityTools.CalcNumberOfLevelsWithoutBranches(city);
				
				// keepStreak needs an existing table, because it reads the value of the last entry
				// of the old LevelMultipliers.
				var currentStrike = 0f;
				if (keepStreak) {
					currentStrike = progress.BuildingRushState.LevelMultipliers.Last().Value - 1;
				}
				
				// Keys run from startLevel to the city's level count inclusive, with values 1, 2,
				// 3… plus the streak. For example, startLevel 5 with 8 levels gives 5:1, 6:2, 7:3,
				// 8:4; with a previous last value of 4 (streak 3) it gives 5:4, 6:5, 7:6, 8:7.
				progress.BuildingRushState.LevelMultipliers = new Dictionary<int, float>();
				for (var i = startLevel; i < levelsCount + 1; i++) {
					progress.BuildingRushState.LevelMultipliers.Add(i, i - startLevel + 1 + currentStrike);
				}

				progress.BuildingRushState.LastLevel = startLevel;
				progress.BuildingRushState.City = city;
				// Cohort and payer status are frozen at activation; GetCohortSafe and
				// GetIsPayerSafe prefer these stored values over live ones.
				progress.BuildingRushState.InitialCohort = GetRaveCohort();
				progress.BuildingRushState.InitialIsPayer = progress.NumTransactions > 0;
				progress.BuildingRushState.ActivationTime = TimeServer.GetTime();
				progress.BuildingRushState.CompletionTime = new DateTime();
				progress.BuildingRushState.CompletedMessageShownTime = new DateTime();
				// Persists immediately so the new table survives a restart before the next regular
				// save.
				The.ApplicationData.Save();
				Logger.Write("[BuildingRush]: Activated building rush in city {0}, {1}", city, progress.BuildingRushState.GetCurrentMultiplier());
				return true;
			} else if (disabledForcefully) {
				progress.BuildingRushState = new BuildingRushState();
				Logger.Write("[BuildingRush]: Blocked by RUE, resetting BR progress");
			}
			return false;
		}

		/// <summary>
		/// Logs each failing condition separately, then combines them. Completion only blocks
		/// activation when moving is disabled. The TimeTrial condition is logged, but the returned
		/// value does not depend on it.
		/// </summary>
		public bool CanActivate(GameProgress progress, City city, bool checkEnoughLevels = true)
		{
			var cityData = city.Data(progress);
			var isInFlow = city.IsUnlockedInFlow(progress);
			var levelsCount = CityTools.CalcNumberOfLevelsWithoutBranches(city);
			// With moving enabled, the city needs at least one level beyond its Levels count. With
			// moving disabled, the last ExcludeLastLevelsCount levels are reserved: 30 levels with
			// 5 excluded allows a Levels count up to 25.
			var enoughLevels = The.Config.BuildingRushEnableMove != 0 && levelsCount > cityData.Levels.Count ||
				               The.Config.BuildingRushEnableMove == 0 && cityData.Levels.Count <= levelsCount - The.Config.BuildingRushExcludeLastLevelsCount;
			// A completion stamp counts only when it lies inside the current window, so a
			// completion from an earlier run does not block activation.
			var completed = The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.CompletionTime);
			var marathonActive = The.EventManager.Marathon.IsActive();
			var timeTrialActive = The.EventManager.TimeTrialEvent.IsActiveAt(city);
			var available = IsAvailable(progress);
			if (checkEnoughLevels && !enoughLevels) {
				Logger.Write("[BuildingRush]: Can't activate building rush in {0}: not enought levels", city);
			}
			if (!isInFlow) {
				Logger.Write("[BuildingRush]: Can't activate building rush in {0}: city is outside of progression flow", city);
			}
			if (completed) {
				Logger.Write("[BuildingRush]: Can't activate building rush in {0}: already completed", city);
			}
			if (marathonActive) {
				Logger.Write("[BuildingRush]: Can't activate building rush in {0}: marathon is active", city);
			}
			if (timeTrialActive && !The.Config.TimeTrialCoexistWithBuildingRush) {
				Logger.Write("[BuildingRush]: Can't activate building rush in {0}: TimeTrial is active", city);
			}
			if (!available) {
				Logger.Write("[BuildingRush]: Can't activate building rush in {0}: building rush is not available", city);
			}
			if (disabledForcefully) {
				Logger.Write("[BuildingRush]: Can't activate building rush in {0}: building rush is disabled forcefully", city);
			}
			// checkEnoughLevels=false (the reset path) bypasses only the level-count requirement.
			return available && isInFlow && (!checkEnoughLevels || enoughLevels) && !marathonActive && (!completed || The.Config.BuildingRushEnableMove != 0) &&
				   !disabledForcefully;
		}

		/// <summary>
		/// Requires availability now, an activation stamped inside the current window, a non-empty
		/// table with a city, and the table not yet completed.
		/// </summary>
		public bool IsActive(GameProgress progress)
		{
			return !disabledForcefully && IsAvailable(progress) &&
			       The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.ActivationTime) &&
			       progress.BuildingRushState.IsSet() && !progress.BuildingRushState.IsCompleted();
		}

		/// <summary>
		/// Snaps the pointer to the city's current Levels count, keeping LastLevel in step with the
		/// level the player will actually play next.
		/// </summary>
		public void FixLastLevelIfNecessary(City city)
		{
			if (IsActive(The.Progress, city)) {
				SetLastLevel(The.Progress, city, city.Data(The.Progress).Levels.Count);
			}
		}

		/// <summary>
		/// The same as IsActive(progress) but restricted to the rush's own city.
		/// </summary>
		public bool IsActive(GameProgress progress, City city)
		{
			return !disabledForcefully && IsActive(progress) && progress.BuildingRushState.City == city;
		}

		/// <summary>
		/// If LevelStarted is still set, the previous level never finished, so the rush is
		/// reactivated from the current level with the enough-levels check skipped. This resets the
		/// multiplier back to 1.
		/// </summary>
		public void ResetIfLevelStarted(GameProgress progress, City city)
		{
			/* Check if level did not entered into results #18419 */
			if (progress.BuildingRushState.LevelStarted) {
				var levelsCount = city.Data(progress).Levels.Count;
				Activate(The.Progress, city, levelsCount, true);
			}
		}

		/// <summary>
		/// When a level is in progress, the availability check (which includes the current time and
		/// the force-disable flag) is skipped. A level begun before the window closed therefore
		/// still counts as a rush level after it closes.
		/// </summary>
		public bool IsActiveTimeSafe(GameProgress progress, City city)
		{
			if (The.Progress.BuildingRushState.LevelStarted || IsAvailable(progress)) {
				if (The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.ActivationTime) &&
				    progress.BuildingRushState.IsSet() && progress.BuildingRushState.City == city) {
					return !progress.BuildingRushState.IsCompleted();
				}
			}
			return false;
		}

		/// <summary>
		/// With moving enabled, keeps a badge in the rush city after its last table level is
		/// reached but before the city itself is completed, while the window is still open.
		/// </summary>
		public bool ShouldShowCityFinishedBadge(GameProgress progress, City city)
		{
			var progressState = progress.BuildingRushState;
			if (The.Config.BuildingRushEnableMove != 0 &&
			    progressState.LastLevel == CityTools.CalcNumberOfLevelsWithoutBranches(city) &&
			    city == progressState.City && The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(TimeServer.GetTime()) &&
			    progressState.City != null) {
				return !CityTools.IsCompleted((City) progressState.City);
			}
			return false;
		}

		/// <summary>
		/// checkUnlockRange=false is used where eligibility matters but the window may already have
		/// ended, as in RefreshCompletionState.
		/// </summary>
		public bool IsAvailable(GameProgress progress, bool checkUnlockRange = true)
		{
			if (!IsAssetsAvailable()) {
				return false;
			}
			var enoughLevels = progress.TotalLevelsCompleted >= The.Config.BuildingRushMinLevelsCompleted;
			var isPlayer = GetIsPayerSafe(progress);
			var cohort = GetCohortSafe(progress);
			// A blank cohort (no id available) always passes. Otherwise the payer or non-payer
			// list applies, where null or empty means all cohorts. For example, a non-payer with
			// cohort '3' passes only if the non-payer list contains '3'.
			var isOkCohort = cohort == ' ' || (isPlayer
				              ? The.Config.BuildingRushEnabledForPayersCohorts == null || The.Config.BuildingRushEnabledForPayersCohorts.Length == 0 ||
				                The.Config.BuildingRushEnabledForPayersCohorts.Contains(cohort)
				              : The.Config.BuildingRushEnabledForNonPayersCohorts == null || The.Config.BuildingRushEnabledForNonPayersCohorts.Length == 0 ||
				                The.Config.BuildingRushEnabledForNonPayersCohorts.Contains(cohort));
			// The level requirement uses the total levels completed across the game, not levels in
			// the rush city.
			return isOkCohort && enoughLevels && !disabledForcefully && (!checkUnlockRange || The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(TimeServer.GetTime()));
		}

		/// <summary>
		/// Acts only on a rush activated in the current window that is no longer active. It returns
		/// true when completion was stamped or the rush moved to another city.
		/// </summary>
		public bool RefreshCompletionState(GameProgress progress)
		{
			if (The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.ActivationTime) && !IsActive(progress)) {
				var time = TimeServer.GetTime();
				// A completion already stamped in this window means there is nothing more to
				// record.
				if (The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.CompletionTime)) {
					return false;
				} 
				// Finishing a city with moving enabled moves the rush on. Otherwise completion is
				// stamped only after the window has ended or when moving is disabled; with moving
				// enabled and the window still open, nothing is recorded.
				if (IsAvailable(progress, false)) {
					if (progress.BuildingRushState.IsCompletedWithCityFinished() && The.Config.BuildingRushEnableMove != 0) {
						return MoveToTheNextCity(progress);
					} 
					if (The.Config.BuildingRushUnlockRange.End < time || The.Config.BuildingRushEnableMove == 0) {
						// Clamps the stamp to End so it is never later than the window, keeping it
						// inside the inclusive range checks that recognise completion.
						progress.BuildingRushState.CompletionTime = time > The.Config.BuildingRushUnlockRange.End
							? The.Config.BuildingRushUnlockRange.End
							: time;
						Logger.Write("[BuildingRush]: completed at " + progress.BuildingRushState.CompletionTime.ToString());
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false without a current city or when no further uncompleted flow city exists.
		/// </summary>
		private bool MoveToTheNextCity(GameProgress progress)
		{
			if (progress.BuildingRushState.City == null) {
				return false;
			}
			var city = CityTools.GetNextAvailableFlowCity((City) progress.BuildingRushState.City);
			// Walks forward through flow cities, skipping those already completed.
			while (city.HasValue && CityTools.IsCompleted(city.Value, progress)) {
				city = CityTools.GetNextAvailableFlowCity(city.Value);
			}
			if (city.HasValue) {
				var keepStreak = The.Config.BuildingRushKeepStreak != 0;
				var streakBeforeMove = (int) progress.BuildingRushState.GetCurrentMultiplier();
				Logger.Write( $"[BuildingRush]: Trying to move building rush to the next city" +
				              $" ({progress.BuildingRushState.City.Value} -> {city.Value}," +
				              $" {keepStreak}, {streakBeforeMove})");
				var moveResult = false;
				// The finally block runs after the return value has been assigned, so moveResult
				// already reflects Activate's result when logging and the streak check run.
				try {
					if (keepStreak) {
						var levels = city.Value.Data(progress).Levels.Count;
						return moveResult = Activate(progress, city.Value, levels, false, keepStreak);
					}
					return moveResult = Activate(progress, city.Value);
				} finally {
					// After a move with keepStreak, the integer multiplier at the new pointer is
					// expected to equal the one before; any mismatch is reported as a non-fatal
					// exception.
					if (moveResult) {
						var streakAfterMove = (int) progress.BuildingRushState.GetCurrentMultiplier();
						if (keepStreak && streakAfterMove != streakBeforeMove) {
							Crashlytics.RecordException(new BuildingRushMovedToTheNextCityWithWrongStreakException(streakBeforeMove, streakAfterMove));
						}
						Logger.Write("[BuildingRush]: Moved building rush to the next city" +
									 $"({progress.BuildingRushState.City.Value}, {progress.BuildingRushState.GetCurrentMultiplier()})");
					} else {
						Logger.Write( $"[BuildingRush]: Failed to move building rush to the next city" +
						              $" ({progress.BuildingRushState.City.Value} -> {city.Value})");
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Prefers the payer flag saved at activation, so a purchase during a rush does not move
		/// the player into the other cohort list.
		/// </summary>
		private bool GetIsPayerSafe(GameProgress progress)
		{
			if (progress.BuildingRushState.InitialIsPayer != null) {
				return progress.BuildingRushState.InitialIsPayer.Value;
			}
			return progress.NumTransactions > 0;
		}

		/// <summary>
		/// The same fallback pattern for the cohort character.
		/// </summary>
		private char GetCohortSafe(GameProgress progress)
		{
			if (progress.BuildingRushState.InitialCohort != null)
			{
				return progress.BuildingRushState.InitialCohort.Value;
			}
			return GetRaveCohort();
		}

		/// <summary>
		/// Uses the last character of the social id as the cohort; a missing or empty id yields a
		/// blank, which IsAvailable accepts unconditionally.
		/// </summary>
		private char GetRaveCohort()
		{
			var raveId = The.SocialDatabase?.Me.RaveId;
			return raveId is {Length: > 0} ? raveId.Last() : ' ';
		}

		/// <summary>
		/// True once per window for a rush that was activated, is no longer active, and either
		/// completed or expired, until ShowCompletedMessage stamps the shown time.
		/// </summary>
		public bool ShouldShowCompletedMessage(GameProgress progress)
		{
			if (!IsActive(progress)) {
				var isActivated = The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.ActivationTime);
				var isCompleted = The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.CompletionTime);
				// Expired only counts if the window ended at or after the session started, i.e. it
				// ran out during this session.
				var isExpired = TimeServer.GetTime() > The.Config.BuildingRushUnlockRange.End &&
							    The.Config.BuildingRushUnlockRange.End >= TimeServer.GetSessionStartTime();
				if (!The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.CompletedMessageShownTime) &&
					isActivated && (isCompleted || isExpired)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Shows the multiplier for the given level truncated to an int; levels before the pointer
		/// display as x1.
		/// </summary>
		public void ShowStateDialog(GameProgress progress, int level, Action onOkClicked)
		{
			new StateDialog((int) progress.BuildingRushState.GetMultiplier(level), onOkClicked);
		}

		/// <summary>
		/// With moving enabled the expired text is always used. Otherwise the text depends on
		/// whether the window has ended.
		/// </summary>
		public IEnumerator<object> ShowCompletedMessage(GameProgress progress)
		{
			MapHelperMessage message = null;
			var time = TimeServer.GetTime();
			if (The.Config.BuildingRushEnableMove != 0) {
				message = new MapHelperMessage("[15615]Building rush expired message".Localize(), null, null, null, progress.BuildingRushState.City, SamSkin.BuildingRush);
			} else {
				message = new MapHelperMessage(
					time > The.Config.BuildingRushUnlockRange.End ? "[15615]Building rush expired message" : "[15407]Congratulations! You completed the Building Rush! Keep checking back for the next one!",
					null, null, null, progress.BuildingRushState.City,
					SamSkin.BuildingRush);
			}
			// Stamped before waiting for the message to close, and clamped to End so the
			// shown-time check in ShouldShowCompletedMessage stays inside the window.
			progress.BuildingRushState.CompletedMessageShownTime = time > The.Config.BuildingRushUnlockRange.End
				? The.Config.BuildingRushUnlockRange.End
				: time;
			Logger.Write("[BuildingRush]: Completed message shown");
			yield return message.WaitTillClosed();
		}

		public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
		{
			// Sub-levels are treated as multiplier 1, so they never ask for confirmation.
			var multiplier = subLevel != -1 ? 1f : The.Progress.BuildingRushState.GetMultiplier(level);
			// Confirmation is needed only when leaving would cost something: a turn was made, the
			// rush is active in this city, and the multiplier exceeds 1.
			return turnMade && IsActive(The.Progress, city) && multiplier > 1;
		}

		public override string DataTrackingName => "building_rush";

		public override bool ShouldBeInEventStats()
		{
			return IsActive(The.Progress);
		}

		/// <summary>
		/// Reports activation and window end as calendar dates, seconds remaining, and the
		/// multiplier at the current pointer.
		/// </summary>
		public override void PopulateEventData(EventData.Event data)
		{
			var end = The.Config.BuildingRushUnlockRange.End;
			data.building_rush = new EventData.Event.Building_rush {
				start = The.Progress.BuildingRushState.ActivationTime.ToString("yyyy-MM-dd"),
				end = end.ToString("yyyy-MM-dd"),
				time_left = (float) (end - DateTime.Now.ToLocalTime()).TotalSeconds,
				multi = The.Progress.BuildingRushState.GetCurrentMultiplier()
			};
		}

		/// <summary>
		/// Rebuilds the table from LastLevel to the city's level count so the pointer's value is
		/// multiplier+1; entering 2 at LastLevel 3 gives 3:3, 4:4 and so on. Without a city nothing
		/// changes.
		/// </summary>
		public void SetMultiplier(GameProgress progress, int multiplier)
		{
			if (progress.BuildingRushState.City != null) {
				var levelsCount = CityTools.CalcNumberOfLevelsWithoutBranches(progress.BuildingRushState.City.Value);
				var startLevel = progress.BuildingRushState.LastLevel;
				progress.BuildingRushState.LevelMultipliers = new Dictionary<int, float>();
				for (var i = startLevel; i < levelsCount + 1; i++) {
					progress.BuildingRushState.LevelMultipliers.Add(i, i - startLevel + 1 + multiplier);
				}
			}
		}

		/// <summary>
		/// Loads a fresh start-level badge each call, sets it to the multiplier for the dialog's
		/// level, hides the green sticker and blurred circle, and starts the hat animation.
		/// </summary>
		public virtual Widget GetStartLevelInfoIcon(StartLevelDialogData data)
		{
			var multiplier = The.Progress.BuildingRushState.GetMultiplier(data.LevelIndex); 
			var newRoot = Node.Load<Widget>("Shell/Events/BuildingRush/StartLevelBadge");
			var icon = new Icon(newRoot["BuildingRushIco"]);
			icon.Set(multiplier);
			newRoot["StickerGreenGroup"].Visible = newRoot["CircleBlured"].Visible = false;
			newRoot["HatGroup"].RunAnimation("Start");
			return newRoot;
		}

		/// <summary>
		/// The start-level badge applies only to the exact level at the rush pointer in the rush
		/// city.
		/// </summary>
		public bool IsActiveOnStartLevelDialog(StartLevelDialogData data)
		{
			return The.EventManager.BuildingRush.IsActive(The.Progress, data.City) && The.Progress.BuildingRushState.LastLevel == data.LevelIndex;
		}

		public GameScreenIcon GetGameScreenEventIcon()
		{
			return new BuildingRushEventIcon(this);
		}
		
		public bool ShouldShowGlobalMapIcon(CityInfo info)
		{
			return IsActive(The.Progress, info.City);
		}
		
		public string GetGlobalMapIconName()
		{
			return "HardHat";
		}
		
		/// <summary>
		/// Map badge for one city. It shows the countdown and the multiplier for the city's next
		/// level, and resizes itself every frame to follow its animated group.
		/// </summary>
		public class Badge : EventBadge<BuildingRush>
		{
			private readonly City city;
			private readonly GameProgress progress;
			private readonly Action onClicked;
			private readonly Action<City> onDoubleTap;
			private bool pendingPlusAnimation;
			private Icon icon;
			private Action plusAnimationFinished;
			private IText timer;
			private int lastMultiplierValue;
			private Widget buildingRushGroup;
			/// <summary>
			/// The difference between the group's scaled height and the root's height, measured
			/// once at init and subtracted in OnUpdate.
			/// </summary>
			private float sizeDelta;
			/// <summary>
			/// When set, overrides the multiplier read from progress in Update.
			/// </summary>
			public int? ForceMultiplier { get; set; }

			public Badge(City city, GameProgress progress, BuildingRush @event, Action onClicked, Action<City> onDoubleTap) : base(@event)
			{
				this.city = city;
				this.progress = progress;
				this.onClicked = onClicked;
				this.onDoubleTap = onDoubleTap;
				// -1 never matches a real multiplier, so the first Update always sets the icon.
				lastMultiplierValue = -1;
			}

			/// <summary>
			/// The root stays hidden until Show or ShowImmediately. Root.MinMaxSize fixes the
			/// initial size before OnUpdate begins driving it.
			/// </summary>
			protected override void InitInternal()
			{
				Root = Node.Load<Widget>("Shell/Events/BuildingRush/Badge");
				Root.Visible = false;
				Root.MinMaxSize = Root.Size;
				buildingRushGroup = Root["BuildingRushGroup"];
				buildingRushGroup.Visible = false;
				icon = new Icon(buildingRushGroup["IconGroup"]);
				timer = buildingRushGroup["Timer"] as IText;
				sizeDelta = buildingRushGroup.Size.Y * buildingRushGroup.Scale.Y - Root.Size.Y;
				// OnUpdate runs on each update of the group and keeps the root square.
				buildingRushGroup.Updated += OnUpdate;
				var component = Root.Components.Get<DoubleTapBadgeComponent>();
				component.GetIsEnabled = IsDoubleTapEnabled;
				component.OnDoubleTap += () => { onDoubleTap?.Invoke(city); };
			}

			protected override void OnClick()
			{
				if (Shown && onClicked != null) {
					onClicked.Invoke();
				}
			}

			/// <summary>
			/// Deferred to the next Update, which shows multiplier+1 with the roll animation and
			/// passes finished as its completion callback.
			/// </summary>
			public void RunPlusAnimation(Action finished)
			{
				pendingPlusAnimation = true;
				plusAnimationFinished = finished;
			}

			public override void Show()
			{
				buildingRushGroup.Visible = true;
				Shown = true;
				Root.Visible = true;
				buildingRushGroup.TryRunAnimation(showAni);
			}

			public override void ShowImmediately()
			{
				buildingRushGroup.Visible = true;
				Shown = true;
				Root.Visible = true;
				buildingRushGroup.TryRunAnimation(shownAni);
			}

			/// <summary>
			/// If the hide animation cannot run, both widgets are hidden at once and the hide
			/// callback fires immediately.
			/// </summary>
			public override void Hide()
			{
				Shown = false;
				if (!TryRunHideAnimation(buildingRushGroup.DefaultAnimation)) {
					buildingRushGroup.Visible = false;
					Root.Visible = false;
					InvokeOnHide();
				}
			}

			/// <summary>
			/// Hides the group only after the base shrink has completed.
			/// </summary>
			protected override IEnumerator<object> SizeReductionTask()
			{
				yield return base.SizeReductionTask();
				buildingRushGroup.Visible = false;
			}

			public override TimeSpan GetTimeLeft()
			{
				return The.Config.BuildingRushUnlockRange.End - TimeServer.GetTime();
			}

			/// <summary>
			/// Refreshes the timer every frame but touches the icon only when the multiplier
			/// changes or a plus animation is pending.
			/// </summary>
			public override void Update(float delta)
			{
				var timeLeft = GetTimeLeft();
				timer.Text = Toolbox.GetFormattedTime(timeLeft, true);
				var levels = city.Data(progress).Levels.Count;
				// Uses the city's Levels count as the level index, matching the start level
				// Activate uses.
				var multiplier = ForceMultiplier == null ? (int) progress.BuildingRushState.GetMultiplier(levels) : ForceMultiplier.Value;
				
				// A pending plus animation forces an update even when the value is unchanged.
				if (multiplier != lastMultiplierValue || pendingPlusAnimation) {
					lastMultiplierValue = multiplier;
					if (pendingPlusAnimation) {
						pendingPlusAnimation = false;
						icon.Set(multiplier + 1, true, plusAnimationFinished);
						Root.RunAnimation("Start");
					} else {
						icon.Set(multiplier);
					}
				}
			}

			/// <summary>
			/// Counts as animating from the RunPlusAnimation request until the root's Start
			/// animation stops.
			/// </summary>
			public bool IsShowingAnimation()
			{
				return (pendingPlusAnimation || Root != null && Root.CurrentAnimation == "Start" && Root.DefaultAnimation.IsRunning);
			}

			/// <summary>
			/// Sets min, max and current size to the same square value, derived from the group's
			/// scaled height minus sizeDelta.
			/// </summary>
			private void OnUpdate(float delta)
			{
				var width = buildingRushGroup.Size.Y * buildingRushGroup.Scale.X;
				Root.MinSize = Root.MaxSize = Root.Size = new Vector2(width - sizeDelta);
			}

			/// <summary>
			/// ShouldShow and ShouldHide are exact opposites, both covering the active rush and the
			/// finished-city case.
			/// </summary>
			public override bool ShouldShow()
			{
				return @event.IsActive(progress, city) || @event.ShouldShowCityFinishedBadge(progress, city);
			}

			public override bool ShouldHide()
			{
				return !@event.IsActive(progress, city) && !@event.ShouldShowCityFinishedBadge(progress, city);
			}

			private bool IsDoubleTapEnabled()
			{
				return onDoubleTap != null && Shown && !IsHiding && city.IsAssetsAvailable();
			}
		}

		/// <summary>
		/// Dialog telling the player about losing the multiplier, the rush ending, or the move to a
		/// next city; each state picks an animation on the dialog node.
		/// </summary>
		public class Notification : Dialog
		{
			public Action OnOk;
			public Action OnCancel;
			public Icon Icon { get; private set; }

			public Notification(string text, bool showCancelButton, bool autoClose = true, bool loseLife = true, BuildingRushNotificationState state = BuildingRushNotificationState.LoseMultiplier, float multiplier = -1f) :
				base("Shell/BuildingRushNotification", "Show")
			{
				Icon = new Icon(Root["BuildingRushIco"]);
				// -1 is the sentinel for using the multiplier at the current pointer.
				Icon.Set(multiplier == -1 ? The.Progress.BuildingRushState.GetCurrentMultiplier() : multiplier);
				var btnYes = Root["BtnYes"] as Button;
				var btnOk = Root["BtnOkBr"] as Button;
				string animation;
				switch (state) {
					case BuildingRushNotificationState.NextCity:
						// In the next-city state, every frame hides the multiplier, restamps
						// CityFinishedMessageShownTime, and updates or hides the countdown.
						Root.Updated += delta => {
							Icon.MultiplierVisible = false;
							var now = TimeServer.GetTime();
							The.Progress.BuildingRushState.CityFinishedMessageShownTime = now;
							var timeLeft = The.Config.BuildingRushUnlockRange.End - TimeServer.GetTime();
							if (timeLeft.TotalSeconds > 0) {
								Root["TimeLeftToGet"].Text = "[8171]Time left: {0}".Localize(Toolbox.GetFormattedTime(timeLeft, true));
							} else {
								Root["TimeLeftToGet"].Visible = false;
							}
						};
						animation = The.Config.BuildingRushKeepStreak == 0 ? "NextCity" : "NextCityKeepStreak";
						break;
					case BuildingRushNotificationState.Over:
						animation = "Over";
						break;
					case BuildingRushNotificationState.LoseMultiplier:
					default:
						animation = "LoseMultiplier";
						break;
				}
				
				Root["Dialog"].RunAnimation(animation);
				Root["DescriptionText"].Text = text;
				if (!loseLife) {
					btnOk["TextLose"].Text = "[15616]Lose building rush multiplier".Localize();
				}
				// The yes and ok buttons share one handler; closing happens before OnOk runs when
				// autoClose is set.
				btnYes!.Clicked = btnOk.Clicked = () => {
					if (autoClose) {
						Close();
					}
					OnOk.SafeInvoke();
				};
				var btnCancel = Root["BtnCancel"] as Button;
				if (!showCancelButton) {
					btnCancel!.Visible = false;
				} else {
					btnCancel!.Clicked = () => {
						if (autoClose) {
							Close();
						}
						OnCancel.SafeInvoke();
					};
				}
			}
		}

		/// <summary>
		/// Promo dialog that swaps its default content for the rush content and reports whether the
		/// player accepted and whether the reminder checkbox was ticked.
		/// </summary>
		public class PromoDialog : Dialog
		{
			public delegate void CloseHandler(bool accepted, bool hideRemainder);

			private CloseHandler onClose;
			private bool closing;
			private bool hideRemainder;

			public PromoDialog(CloseHandler onClose) :
				base("Shell/PromoEventCity.Sam", "Show")
			{
				this.onClose = onClose;
				// The character skin is changed only if the layout contains it.
				if (Root.TryFind("Sam", out SamWidget sam)) {
					sam.Skin = SamSkin.BuildingRush;
				}
				Root["BtnClose"].Clicked = ()=>Close(false);
				Root["BtnOk"].Clicked = ()=>Close(true);
				// Copies the old content's position, disposes it, and inserts the loaded rush
				// content before the Win node at that position.
				var content = Root["Content"];
				var children = Node.Load<Widget>("Shell/Events/BuildingRush/PromoEventCityContent");
				var pos = content.Position;
				content.UnlinkAndDispose();
				var progressRewards = children["Content"];
				progressRewards.Unlink();
				progressRewards.InsertBefore(Root["Dialog/Win"]);
				progressRewards.Position = pos;
				Root["CityName"].Text = "[15388]BuildingRushChallengeName";
				var check = Root["HideReminderCheckGroup/Check"];
				// Toggles are ignored during closing or while the check animation is running, so
				// the stored flag and the checkbox image stay in sync.
				Root["HideReminderCheckGroup/BtnCheck"].Clicked = () => {
					if (closing || check.DefaultAnimation.IsRunning) {
						return;
					}
					hideRemainder = !hideRemainder;
					check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
				};
				((IText) Root["CityName"]).OverflowMode = TextOverflowMode.Minify;
				((IText) Root["Text"]).OverflowMode = TextOverflowMode.Minify;
				((IText) Root["HideReminderCheckGroup/MinifyText"]).OverflowMode = TextOverflowMode.Minify;
				progressRewards.RunAnimation("Start");
			}

			/// <summary>
			/// The closing flag makes repeated calls no-ops, so onClose fires at most once.
			/// </summary>
			public void Close(bool accepted)
			{
				if (closing) {
					return;
				}
				onClose?.Invoke(accepted, hideRemainder);
				closing = true;
				Close();
			}

			/// <summary>
			/// The back button counts as a decline and is reported as handled.
			/// </summary>
			protected override bool HandleAndroidBackButton()
			{
				Close(false);
				return true;
			}
		}

		/// <summary>
		/// Map popup that promotes an already running rush and calls onAccept when the player
		/// accepts it.
		/// </summary>
		public class BuildingRushPromoPopup : EventPopup<BuildingRush>
		{
			public Action onAccept;

			public BuildingRushPromoPopup(Action onAccept, BuildingRush rush) : base(rush)
			{
				this.onAccept = onAccept;
			}

			public override PopupProgress GetPopupProgress()
			{
				return The.Progress.CommonPopupsProgress.BuildingRushPopupProgress;
			}

			/// <summary>
			/// Hidden when the base checks fail, the reminder was hidden during the current window,
			/// no rush city is set, or the rush is inactive.
			/// </summary>
			public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
			{
				if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians)) {
					return false;
				}
				// IsEffective (not the inclusive form) decides whether the stored omission date
				// falls within this window.
				var effective = The.Config.BuildingRushUnlockRange.IsEffective(The.Progress.CommonPopupsProgress.BuildingRushPopupProgress.OmissionDate);
				var cityOfProgressState = The.Progress.BuildingRushState.City;
				var isActive = @event.IsActive(The.Progress);
				if (effective || cityOfProgressState == null || !isActive) {
					return false;
				}
				return true;
			}

			/// <summary>
			/// A ticked reminder stores the current time as the omission date, which ShouldShow
			/// then checks.
			/// </summary>
			public override IEnumerator<object> ShowTask()
			{
				yield return new PromoDialog((accepted, hide) => {
						if (hide) {
							The.Progress.CommonPopupsProgress.BuildingRushPopupProgress.OmissionDate = TimeServer.GetTime();
						}
						if (accepted) {
							onAccept();
						}
					}
				).WaitForDisappear();
			}
		}

		/// <summary>
		/// Notification showing the multiplier with the previous and next step and a live
		/// countdown.
		/// </summary>
		public class StateDialog : Dialog
		{
			private Button btnOk;
			private Button btnClose;
			private IText multiplierText;
			private IText timerText;
			private Widget multiplierGroup;

			public StateDialog(int multiplier, Action onOkClicked) : base("Shell/HardHatStateNotification", "Show")
			{
				InitWidgets();
				btnOk.Clicked = () => {
					onOkClicked.SafeInvoke();
					Close();
				};
				btnClose.Clicked = Close;
				multiplierText.Text = string.Format("x{0}", multiplier);
				// At x1 there is no lower step, so the previous label is hidden.
				if (multiplier == 1) {
					multiplierGroup["Previous"].Visible = false;
				} else {
					multiplierGroup["Previous"].Text = string.Format("x{0}", multiplier - 1);
				}
				multiplierGroup["Current"].Text = string.Format("x{0}", multiplier);
				multiplierGroup["Next"].Text = string.Format("x{0}", multiplier + 1);
				Root.Updating += Update;
			}
			
			/// <summary>
			/// Negative remaining time is clamped to zero for display.
			/// </summary>
			private void Update(float delta)
			{
				var timeLeft = The.Config.BuildingRushUnlockRange.TimeRemaining(TimeServer.GetTime());
				timerText.Text = string.Format("[8171]Time left: {0}".Localize(), Toolbox.GetFormattedTime(timeLeft < TimeSpan.Zero ? TimeSpan.Zero : timeLeft, true));
			}

			private void InitWidgets()
			{
				btnOk = Root.TryFind<Button>("BtnYes");
				btnClose = Root.TryFind<Button>("BtnBack");
				multiplierText = Root.TryFind<Widget>("Multiplier") as IText;
				timerText = Root.TryFind<Widget>("TimeLeftToGet") as IText;
				multiplierGroup = Root.TryFind<Widget>("MultiplierGroup");
			}
		}

		/// <summary>
		/// Game-screen indicator of the rush multiplier carried in the level payload.
		/// </summary>
		public class BuildingRushEventIcon : GameScreenEventIcon<BuildingRush>
		{
			public BuildingRushEventIcon(BuildingRush @event) : base(@event)
			{
			}

			protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
			{
				root["Goals"].RunAnimation("BuildingRush");
				root["HatGroupContainer"].RunAnimation("Start");
				root.RunAnimation("BuildingRush", "TextColor");
				root["LikeCounter"].Text = $"x{levelPayload.BuildingRushMultiplier}";
				root.RunAnimation("Show");
			}

			/// <summary>
			/// A payload multiplier of 0 or less means the level is not a rush level.
			/// </summary>
			public override bool ShouldBeShown(GameScreenPayload levelPayload)
			{
				return levelPayload.BuildingRushMultiplier > 0;
			}

			public override void OnOrientationChanged(bool isVertical)
			{
				SetTextProperties(isVertical);
				Root.RunAnimation(isVertical ? "Vertical" : "HorisBuildingRush", "Position");
			}

			public override void Update(int count)
			{
			}

			protected override void SetTextProperties(bool isVertical)
			{
				Root.RunAnimation(isVertical ? "BuildingRushVertical" : "BuildingRushHorizontal", "TextProperties");
			}
		}

		/// <summary>
		/// Wraps an icon widget whose multiplier text is driven by a roller. It fires one-shot
		/// callback lists when the up and down animations pass their markers.
		/// </summary>
		public class Icon
		{
			private bool multiplierVisible = true;

			public Widget icon;

			private Roller roller;
			private List<Action> upAnimationStarted = new List<Action>(); // Fired after frame Markers["Plus"] or Markers["RollUp"] is passed
			private List<Action> downAnimationStarted = new List<Action>(); // Fired after frame Markers["Lose"] is passed
			private List<Action> upAnimationFinished = new List<Action>(); // Fired after frame Markers["PlusEnd"] or Markers["RolledUp"] is reached
			private List<Action> downAnimationFinished = new List<Action>(); // Fired after frame Markers["LoseEnd"] is reached

			/// <summary>
			/// Changing visibility switches between the Def and NoMult animations; setting the same
			/// value again runs no animation.
			/// </summary>
			public bool MultiplierVisible {
				get => multiplierVisible;
				set {
					if (value != multiplierVisible) {
						multiplierVisible = value;
						if (multiplierVisible) {
							icon.RunAnimation("Def");
						} else {
							icon.RunAnimation("NoMult");
						}
					}
				}
			}

			/// <summary>
			/// The roller starts at 1. Markers bind to the callback lists, and both up-animation
			/// variants share the same start and end handlers.
			/// </summary>
			public Icon(Widget icon)
			{
				this.icon = icon;
				roller = new Roller(icon["Multiplier"], 1, n => $"x{n}");

				icon.DefaultAnimation.Markers["RolledUp"].CustomAction = OnUpAnimationFinished;
				icon.DefaultAnimation.Markers["LoseEnd"].CustomAction = OnDownAnimationFinished;
				
				icon.DefaultAnimation.Markers["PlusEnd"].CustomAction = OnUpAnimationFinished;
				icon.DefaultAnimation.Markers["Plus"].CustomAction = OnUpAnimationStarted;
				
				icon.DefaultAnimation.Markers["Lose"].CustomAction = OnDownAnimationStarted;
				
				icon.DefaultAnimation.Markers["RollUp"].CustomAction = OnUpAnimationStarted;
				this.icon.Visible = true;
			}

			/// <summary>
			/// Custom accessors store handlers in lists that are cleared after each firing, so a
			/// subscription lasts for one animation only.
			/// </summary>
			public event Action UpAnimationStarted
			{
				add => upAnimationStarted.Add(value);
				remove => upAnimationStarted.Remove(value);
			}

			public event Action DownAnimationStarted
			{
				add => downAnimationStarted.Add(value);
				remove => downAnimationStarted.Remove(value);
			}

			public event Action UpAnimationFinished
			{
				add => upAnimationFinished.Add(value);
				remove => upAnimationFinished.Remove(value);
			}

			public event Action DownAnimationFinished
			{
				add => downAnimationFinished.Add(value);
				remove => downAnimationFinished.Remove(value);
			}

			public void Set(float value, bool animate = false, Action finished = null, bool simpleAnimation = false)
			{
				Set((int) value, animate, finished, simpleAnimation);
			}

			/// <summary>
			/// If the value equals the roller's, it returns without invoking finished. While the
			/// multiplier is hidden, changes are applied without animation.
			/// </summary>
			public void Set(int value, bool animate = false, Action finished = null, bool simpleAnimation = false)
			{
				if (value == roller.Value) {
					return;
				}
				animate &= multiplierVisible;
				if (animate) {
					// Fills the roll strip around the target. For target 5 that is x3, x4, x5 and
					// x6, so the roll lands with x5 centred.
					var rankGroup = icon["MultiplierRoll"];
					rankGroup["Previous"].Text = $"x{value - 2}";
					rankGroup["Current"].Text = $"x{value - 1}";
					rankGroup["Next"].Text = $"x{value}";
					rankGroup["AfterNext"].Text = $"x{value + 1}";
					double time;
					// A decrease plays Lose. An increase plays Plus when simpleAnimation is set,
					// or otherwise RollUp, whose ChangeValue marker snaps the roller to the
					// target.
					if (value < roller.Value) {
						time = AnimationUtils.FramesToSeconds(icon.DefaultAnimation.Markers["LoseEnd"].Frame - icon.DefaultAnimation.Markers["Lose"].Frame);
						icon.RunAnimation("Lose");
						downAnimationFinished.Add(finished);
					} else {
						if (simpleAnimation) {
							time = AnimationUtils.FramesToSeconds(icon.DefaultAnimation.Markers["PlusEnd"].Frame - icon.DefaultAnimation.Markers["Plus"].Frame);
							icon.RunAnimation("Plus");
						} else {
							time = AnimationUtils.FramesToSeconds(icon.DefaultAnimation.Markers["RolledUp"].Frame - icon.DefaultAnimation.Markers["RollUp"].Frame);
							icon.RunAnimation("RollUp");
							icon.DefaultAnimation.Markers["ChangeValue"].CustomAction = () => roller.Set(value, 0);
						}
						upAnimationFinished.Add(finished);
					}
					// The roller animates over the length of the chosen marker span, converted
					// from frames to seconds.
					roller.Set(value, (float) time);
				} else {
					// Without animation, the started and finished callbacks fire synchronously
					// around an instant roller change.
					if (value > roller.Value) {
						OnUpAnimationStarted();
						roller.Set(value, 0);
						UpAnimationFinished += finished;
						OnUpAnimationFinished();
					} else if (value < roller.Value) {
						OnDownAnimationStarted();
						roller.Set(value, 0);
						DownAnimationFinished += finished;
						OnDownAnimationFinished();
					}
				}
			}

			public void RunCheckmarkAnimation()
			{
				icon.RunAnimation("CheckmarkOn");
			}

			/// <summary>
			/// Visible: plays Apply and calls finished once when the animation stops. Hidden: calls
			/// both callbacks immediately. Either way, rollCallback is also attached once to the
			/// Roll marker.
			/// </summary>
			public void RunApply(Action rollCallback, Action finished)
			{
				if (multiplierVisible) {
					icon.RunAnimation("Apply");
					Action callFinished = null;
					callFinished = () => {
						icon.AnimationStopped -= callFinished;
						finished.SafeInvoke();
					};
					icon.AnimationStopped += callFinished;
				} else {
					rollCallback.SafeInvoke();
					finished.SafeInvoke();
				}
				if (rollCallback != null) {
					var marker = icon.DefaultAnimation.Markers["Roll"];
					Action callRollCallback = null;
					callRollCallback = () => {
						rollCallback();
						marker.CustomAction -= callRollCallback;
					};
					marker.CustomAction += callRollCallback;
				}
			}

			/// <summary>
			/// Invokes then clears the list, making every registered callback one-shot.
			/// </summary>
			private void OnUpAnimationFinished()
			{
				foreach (var action in upAnimationFinished) {
					action.SafeInvoke();
				}

				upAnimationFinished.Clear();
			}

			private void OnDownAnimationFinished()
			{
				foreach (var action in downAnimationFinished) {
					action.SafeInvoke();
				}

				downAnimationFinished.Clear();
			}

			private void OnUpAnimationStarted()
			{
				foreach (var action in upAnimationStarted) {
					action.SafeInvoke();
				}

				upAnimationStarted.Clear();
			}

			private void OnDownAnimationStarted()
			{
				foreach (var action in downAnimationStarted) {
					action.SafeInvoke();
				}
				downAnimationStarted.Clear();
			}

		}

		/// <summary>
		/// Persisted rush progress, serialised by both ProtoBuf and Yuzu. In Yuzu, the table is
		/// written as a sorted copy unless Cloning is set.
		/// </summary>
		[ProtoContract]
		public struct BuildingRushState
		{
			[YuzuMember, ProtoMember(1)]
			public City? City;

			/// <summary>
			/// ProtoBuf stores this field directly. Yuzu writes it, under the alias
			/// LevelMultipliersOrigin, only when Cloning is true.
			/// </summary>
			[ProtoMember(2), YuzuSerializeIf(nameof(SerializeIfCloning))]
			[YuzuOptional("LevelMultipliersOrigin")]
			public Dictionary<int, float> LevelMultipliers;

			/// <summary>
			/// Yuzu's copy of the table under the name LevelMultipliers, ordered by key, so written
			/// output has a stable key order.
			/// </summary>
			[YuzuMember("LevelMultipliers"), NonSerialized]
			public SortedDictionary<int, float> LevelMultipliersSorted;

			[YuzuMember, ProtoMember(3)]
			public int LastLevel;

			[YuzuMember, ProtoMember(4)]
			public DateTime CompletionTime;

			[YuzuMember, ProtoMember(5)]
			public char? InitialCohort;

			[YuzuMember, ProtoMember(6)]
			public bool? InitialIsPayer;

			[YuzuMember, ProtoMember(7)]
			public DateTime CompletedMessageShownTime;

			[YuzuMember, ProtoMember(8)]
			public DateTime ActivationTime;

			[YuzuMember, ProtoMember(9)]
			public bool LevelStarted;

			[YuzuMember, ProtoMember(10)]
			public DateTime CityFinishedMessageShownTime;

			/// <summary>
			/// Written only when true; it selects whether the unsorted dictionary or the sorted
			/// copy carries the table through Yuzu.
			/// </summary>
			[YuzuOptional, YuzuSerializeIf(nameof(SerializeIfCloning))]
			public bool Cloning;

			public bool SerializeIfCloning()
			{
				return Cloning;
			}

			/// <summary>
			/// Converts UTC times to unspecified kind and refreshes the sorted copy before each
			/// Yuzu write.
			/// </summary>
			[YuzuBeforeSerialization]
			public void BeforeYuzuSerialization()
			{
				CompletionTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(CompletionTime);
				CompletedMessageShownTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(CompletedMessageShownTime);
				ActivationTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(ActivationTime);
				CityFinishedMessageShownTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(CityFinishedMessageShownTime);
				LevelMultipliersSorted = LevelMultipliers == null ? null : new SortedDictionary<int, float>(LevelMultipliers);
			}

			/// <summary>
			/// When cloning, the dictionary was read directly. Otherwise it is rebuilt from the
			/// sorted copy, staying null if that copy is null.
			/// </summary>
			[YuzuAfterDeserialization]
			public void AfterYuzuDeserialization()
			{
				LevelMultipliers = Cloning ? LevelMultipliers : 
					LevelMultipliersSorted == null ? null : new Dictionary<int, float>(LevelMultipliersSorted);
			}

			/// <summary>
			/// A rush counts as set only with a city and a non-empty table.
			/// </summary>
			public bool IsSet()
			{
				return City != null && LevelMultipliers != null && LevelMultipliers.Count > 0;
			}

			/// <summary>
			/// The pointer has reached the last table key, which is the city's final level.
			/// </summary>
			public bool IsCompletedWithCityFinished()
			{
				return LevelMultipliers != null && LevelMultipliers.Count > 0 && LevelMultipliers.Keys.Max() == LastLevel;
			}

			/// <summary>
			/// Finished either by a completion stamp inside the current window or by reaching the
			/// last table key.
			/// </summary>
			public bool IsCompleted()
			{
				return LevelMultipliers != null && LevelMultipliers.Count > 0 &&
				       (The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(CompletionTime) || LevelMultipliers.Keys.Max() == LastLevel);
			}

			/// <summary>
			/// Levels before the pointer or missing from the table get 1; stored values are clamped
			/// to 0 through the configured limit.
			/// </summary>
			public float GetMultiplier(int level)
			{
				if (level < LastLevel) {
					return 1.0f;
				}
				if (LevelMultipliers != null && LevelMultipliers.TryGetValue(level, out var multiplier)) {
					return Mathf.Clamp(multiplier, 0, The.Config.BuildingRushMultiplierLimit);
				}
				return 1.0f;
			}

			public float GetCurrentMultiplier()
			{
				return GetMultiplier(LastLevel);
			}

			/// <summary>
			/// Summarises the city, pointer and current multiplier for logging.
			/// </summary>
			public override string ToString()
			{
				return $"city: {(City == null ? "none" : City.ToString())}, last level: {LastLevel}, multiplier: {GetMultiplier(LastLevel)}";
			}
		}
		
		/// <summary>
		/// Reported to Crashlytics, not thrown, when a keep-streak move produces a different
		/// streak.
		/// </summary>
		private class BuildingRushMovedToTheNextCityWithWrongStreakException : Exception
		{
			public BuildingRushMovedToTheNextCityWithWrongStreakException(int streakBeforeMove, int streakAfterMove) : base($"Expected streak after move {streakBeforeMove + 1} but got {streakAfterMove}")
			{
			}
		}

		/// <summary>
		/// Selects the Notification dialog's animation; LoseMultiplier is also the fallback for
		/// unknown values.
		/// </summary>
		public enum BuildingRushNotificationState
		{
			LoseMultiplier,
			Over,
			NextCity
		}

	}
}

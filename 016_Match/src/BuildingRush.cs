/*
 * Runs a timed reward-multiplier event that is tied to one city at a time and keeps all its state
 * in a protobuf-serialized struct on the game progress. Activation builds a table of per-level
 * multipliers that rises by one for each level past the start level, and Multiply applies a
 * level's entry to the science, art and tech rewards. The static checks combine config cohort and
 * payer filters, a minimum completed-levels count and a configured time range.
 * RefreshCompletionState either stamps completion or, with moving enabled, re-activates the rush
 * in the next city once the current city's levels run out. Nested UI classes show the multiplier
 * as an animated icon, a badge and dialogs, and the badge's polling task drives the completion
 * refresh and saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;
using ProtoBuf;
using Match;
using RaveSocial;

namespace Match {
   public static class BuildingRush {
      /// <summary>
      /// Saved with the player's progress; the ProtoMember numbers identify each field in stored
      /// data, so they must stay unchanged for existing saves to load.
      /// </summary>
      [ProtoContract]
      public struct BuildingRushState {
         /// <summary>
         /// The one city the rush runs in; null until the first activation.
         /// </summary>
         [ProtoMember(1)] public City? City;
         /// <summary>
         /// Maps a level index in the city to its multiplier and is filled by Activate from the
         /// start level up to the city's level count without branches; for example, start 5 of 10
         /// levels gives 5→1, 6→2 … 9→5.
         /// </summary>
         [ProtoMember(2)] public Dictionary<int, float> LevelMultipliers;
         /// <summary>
         /// Level index from which multipliers apply, and GetMultiplier returns 1 for anything
         /// below it; once it equals the highest key plus one, the city counts as finished.
         /// </summary>
         [ProtoMember(3)] public int LastLevel;
         /// <summary>
         /// Stamped by RefreshCompletionState and clamped to the unlock range end, then reset to
         /// the default DateTime on activation; a value inside the current range marks the rush
         /// completed.
         /// </summary>
         [ProtoMember(4)] public DateTime CompletionTime;
         /// <summary>
         /// Cohort snapshot taken at activation, so availability stays fixed for this rush;
         /// GetCohortSafe falls back to the live value when this is null.
         /// </summary>
         [ProtoMember(5)] public char? InitialCohort; // null in versions of game before building rush initial cohort fix
         /// <summary>
         /// Payer snapshot taken at activation; GetIsPayerSafe falls back to the live transaction
         /// count when this is null.
         /// </summary>
         [ProtoMember(6)] public bool? InitialIsPayer; // null in versions of game before building rush initial is payer fix
         /// <summary>
         /// Clamped to the range end when stamped; once it lies inside the current range,
         /// ShouldShowCompletedMessage stops returning true.
         /// </summary>
         [ProtoMember(7)] public DateTime CompletedMessageShownTime;
         /// <summary>
         /// Only a value inside the current unlock range lets IsActive and RefreshCompletionState
         /// treat this state as the live rush.
         /// </summary>
         [ProtoMember(8)] public DateTime ActivationTime;
         /// <summary>
         /// True between OnLevelStarted and OnLevelFinished; it lets IsActiveTimeSafe keep the rush
         /// on during a level and lets ResetIfLevelStarted detect a level left unfinished.
         /// </summary>
         [ProtoMember(9)] public bool LevelStarted;
         /// <summary>
         /// Written on every frame while a NextCity notification is on screen.
         /// </summary>
         [ProtoMember(10)] public DateTime CityFinishedMessageShownTime;

         /// <summary>
         /// A usable state needs both a city and at least one multiplier entry; an activation whose
         /// start level is past the city's last level leaves the table empty, so that state never
         /// counts as set.
         /// </summary>
         public bool IsSet() => City.HasValue && LevelMultipliers != null && LevelMultipliers.Count > 0;

         /// <summary>
         /// True when LastLevel has moved one past the highest table key, meaning every level of
         /// the city is done: keys 5..9 with LastLevel 10 give true.
         /// </summary>
         public bool IsCompletedWithCityFinished() => LevelMultipliers != null && LevelMultipliers.Count > 0 && LevelMultipliers.Keys.Max() + 1 == LastLevel;
         
         /// <summary>
         /// Completed either by a completion stamp inside the current unlock range or by finishing
         /// the city.
         /// </summary>
         public bool IsCompleted() => LevelMultipliers != null && LevelMultipliers.Count > 0 && (The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(CompletionTime) || LevelMultipliers.Keys.Max() + 1 == LastLevel);

         /// <summary>
         /// Returns 1 for levels before LastLevel or missing from the table, and otherwise the
         /// stored value clamped between 0 and the configured limit; with LastLevel 5, level 7 of
         /// the table 5→1…9→5 gives 3, or the limit if that is lower.
         /// </summary>
         public float GetMultiplier(int level) => level < LastLevel ? 1 : (LevelMultipliers != null && LevelMultipliers.ContainsKey(level) ? Mathf.Clamp(LevelMultipliers[level], 0, The.Config.BuildingRushMultiplierLimit) : 1);

         public float GetCurrentMultiplier() => GetMultiplier(LastLevel);

         public override string ToString() => $"city: {(City.HasValue ? City.Value.ToString() : "none")}, last level: {LastLevel}, multiplier: {GetMultiplier(LastLevel)}";
      }

      /// <summary>
      /// Marks a level as in progress only when the rush is active for this city; the flag is
      /// written to the global progress, not to the argument.
      /// </summary>
      public static void OnLevelStarted(GameProgress progress, City city) {
         if (IsActive(progress, city)) {
            The.Progress.BuildingRushState.LevelStarted = true;
         }
      }

      /// <summary>
      /// Clears the in-progress flag unconditionally, so the end of any level ends the cover that
      /// IsActiveTimeSafe gives.
      /// </summary>
      public static void OnLevelFinished() {
         The.Progress.BuildingRushState.LevelStarted = false;
      }
      
      /// <summary>
      /// Sends an analytics event, defaulting progress and city to the global progress and the
      /// level to completed levels plus one; the city must be known from the argument or the stored
      /// state, since city.Value is read without a check.
      /// </summary>
      public static void StatEvent(string name, string action, int? level = null, City? city = null, GameProgress progress = null) {
         progress = progress ?? The.Progress;
         city = city ?? The.Progress.BuildingRushState.City;
         level = level ?? progress.CalcTotalLevelsCompleted() + 1;
         Stat.Event2(The.Config.BuildingRushEventsEnabled, city.Value, "buildingrush", name, action, 0, level.Value, new BuildingRushStat());
      }

      /// <summary>
      /// True only for the stored city and only when the level equals LastLevel.
      /// </summary>
      public static bool IsLastLevel(GameProgress progress, City city, int level) {
         return progress.BuildingRushState.City == city && progress.BuildingRushState.LastLevel == level;
      }

      /// <summary>
      /// Moves the point where multipliers start counting; calls for any other city are ignored.
      /// </summary>
      public static void SetLastLevel(GameProgress progress, City city, int level) {
         if (progress.BuildingRushState.City == city) {
            progress.BuildingRushState.LastLevel = level;
         }
      }

      /// <summary>
      /// Levels in another city or before LastLevel get an unchanged clone without the applied
      /// flag.
      /// </summary>
      public static Rewards Multiply(GameProgress progress, City city, int level, Rewards rewards) {
         if (progress.BuildingRushState.City != city || level < progress.BuildingRushState.LastLevel) {
            return rewards.Clone();
         }
         // Levels at or past LastLevel that are missing from the table still get multiplier 1 and
         // are flagged as applied.
         var multiplier = progress.BuildingRushState.GetMultiplier(level);
         var result = rewards.Clone();
         // Each resource is truncated after scaling, so 45 science at x2.5 becomes 112.
         result.gotSci = (int)(result.gotSci * multiplier);
         result.gotArt = (int)(result.gotArt * multiplier);
         result.gotTech = (int)(result.gotTech * multiplier);
         result.BuildingRushMultiplier = multiplier;
         result.BuildingRushMultiplierApplied = true;
         Logger.Debug("Multiplied reward resources by {0} in city {1} on level {2}", multiplier, city, level);
         return result;
      }

      public static bool Activate(GameProgress progress, City city) {
         // Starts at the number of completed levels in the city, which is the index of the next
         // level to play.
         var startLevel = city.Data(progress).Levels.Count;
         return Activate(progress, city, startLevel);
      }
      
      /// <summary>
      /// Passing reset skips the enough-levels check; keepStreak carries the last multiplier of the
      /// old table over, so the new table starts one above it.
      /// </summary>
      public static bool Activate(GameProgress progress, City city, int startLevel, bool reset = false, bool keepStreak = false) {
         if (CanActivate(progress, city, !reset)) {
            var numLevels = CityTools.CalcNumberOfLevelsWithoutBranches(city);
            var previousMultiplier = 0f;
            if (keepStreak) {
               // Requires a non-empty existing table; with a previous last value of 5 and start
               // level 0, the new entries read 6, 7, 8 and so on.
               previousMultiplier = progress.BuildingRushState.LevelMultipliers.Last().Value;
            }
            progress.BuildingRushState.LevelMultipliers = new Dictionary<int, float>();
            // The multiplier for level i is its distance from the start plus one, plus any carried
            // streak.
            for (int i = startLevel; i < numLevels; i++) {
               progress.BuildingRushState.LevelMultipliers.Add(i, i - startLevel + 1 + previousMultiplier);
            }
            progress.BuildingRushState.LastLevel = startLevel;
            progress.BuildingRushState.City = city;
            // Cohort and payer status are fixed at activation, so later changes do not alter
            // availability for this rush.
            progress.BuildingRushState.InitialCohort = GetRaveCohort();
            progress.BuildingRushState.InitialIsPayer = progress.NumTransactions > 0;
            progress.BuildingRushState.ActivationTime = TimeServer.GetTime();
            // Clears any earlier completion stamp so the new rush is not seen as completed.
            progress.BuildingRushState.CompletionTime = new DateTime();
            // Persists at once so the new table survives a restart.
            The.ApplicationData.Save();
            Logger.Debug("Activated building rush in city {0}", city);
            return true;
         }
         return false;
      }

      /// <summary>
      /// Logs every blocking reason it finds but returns one combined result.
      /// </summary>
      public static bool CanActivate(GameProgress progress, City city, bool checkEnoughLevels = true) {
         var time = TimeServer.GetTime();
         var cityData = city.Data(progress);
         var cityUnlockedInFlow = city.IsUnlockedInFlow(progress);
         var numLevels = CityTools.CalcNumberOfLevelsWithoutBranches(city);
         // With moving enabled, any remaining level is enough; with moving disabled, the
         // configured count of final levels is held back, so 30 levels with 5 excluded allow
         // activation with up to 25 completed.
         var enoughLevelsForNewBuildingRush = 
            (The.Config.BuildingRushEnableMove != ConfigAccessor.EnumBuildingRushEnableMove.Disabled && 
             numLevels > cityData.Levels.Count) || 
            (The.Config.BuildingRushEnableMove == ConfigAccessor.EnumBuildingRushEnableMove.Disabled &&
             cityData.Levels.Count <= (numLevels -
                                      The.Config.BuildingRushExcludeLastLevelsCount));
         var completed = The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.CompletionTime);
         var marathonIsActive = The.Config.MarathonTimeRange.IsEffective(time, progress);
         bool isAvailable = IsAvailable(progress, true);
         
         if (checkEnoughLevels && !enoughLevelsForNewBuildingRush) {
            Logger.Debug("Can't activate building rush in {0}: not enought levels", city);
         }
         if (!cityUnlockedInFlow) {
            Logger.Debug("Can't activate building rush in {0}: city is outside of progression flow", city);
         }
         if (completed) {
            Logger.Debug("Can't activate building rush in {0}: already completed", city);
         }
         if (marathonIsActive) {
            Logger.Debug("Can't activate building rush in {0}: marathon is active", city);
         }
         if (!isAvailable) {
            Logger.Debug("Can't activate building rush in {0}: building rush is not available", city);
         }
         // A completion in the current range blocks activation only when moving between cities is
         // disabled.
         return 
            isAvailable && 
            cityUnlockedInFlow &&
            (!checkEnoughLevels || enoughLevelsForNewBuildingRush) &&
            !marathonIsActive && 
            (!completed || The.Config.BuildingRushEnableMove != ConfigAccessor.EnumBuildingRushEnableMove.Disabled);
      }

      /// <summary>
      /// Active means available now, activated in the current range, set up and not yet completed.
      /// </summary>
      public static bool IsActive(GameProgress progress) {
         return IsAvailable(progress) && 
                The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.ActivationTime) &&
                progress.BuildingRushState.IsSet() &&
                !progress.BuildingRushState.IsCompleted();
      }

      /// <summary>
      /// Also requires the stored city to match.
      /// </summary>
      public static bool IsActive(GameProgress progress, City city) {
         return IsActive(progress) && progress.BuildingRushState.City == city;
      }
      
      /// <summary>
      /// A level that was started and not reported finished loses the streak: the rush is
      /// re-activated from the current completed count with multipliers restarting at x1, skipping
      /// the enough-levels check. If CanActivate fails, the state is left as it is.
      /// </summary>
      public static void ResetIfLevelStarted(GameProgress progress, City city) {
         if (progress.BuildingRushState.LevelStarted) {
            var startLevel = city.Data(progress).Levels.Count;
            Activate(The.Progress, city, startLevel, true); 
         }
      }

      /// <summary>
      /// Works like IsActive for one city, except that an in-progress level stands in for
      /// IsAvailable, so a level already started keeps its rush even if availability, including the
      /// current-time range check, lapses before the level ends.
      /// </summary>
      public static bool IsActiveTimeSafe(GameProgress progress, City city) {
         return (The.Progress.BuildingRushState.LevelStarted ||
                 IsAvailable(progress)) && 
                The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.ActivationTime) &&
                progress.BuildingRushState.IsSet() && 
                progress.BuildingRushState.City == city &&
                !progress.BuildingRushState.IsCompleted();
      }

      /// <summary>
      /// Shown when moving is enabled, LastLevel has reached the city's level count, the range is
      /// still running and CityTools does not report the city itself as completed.
      /// </summary>
      public static bool ShouldShowCityFinishedBadge(GameProgress progress, City city) {
         var state = progress.BuildingRushState;
         return The.Config.BuildingRushEnableMove != ConfigAccessor.EnumBuildingRushEnableMove.Disabled &&
                state.LastLevel == CityTools.CalcNumberOfLevelsWithoutBranches(city) &&
                state.City == city &&
                The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(TimeServer.GetTime()) &&
                state.City.HasValue &&
                !CityTools.IsCompleted(state.City.Value, null);
      }

      /// <summary>
      /// A blank cohort passes the cohort filter; otherwise the payer or non-payer list is chosen,
      /// and a null or empty list allows all cohorts, so a non-payer with cohort '7' and list
      /// {'1','7'} passes. The minimum completed-levels count always applies, while the
      /// current-time range check is optional.
      /// </summary>
      public static bool IsAvailable(GameProgress progress, bool checkUnlockRange = true) {
         var completedLevels = progress.CalcTotalLevelsCompleted() >= The.Config.BuildingRushMinLevelsCompleted;
         var payerSafe = GetIsPayerSafe(progress);
         var cohortSafe = GetCohortSafe(progress);
         return (cohortSafe == ' ' || (payerSafe ? 
                    The.Config.BuildingRushEnabledForPayersCohorts == null || 
                    The.Config.BuildingRushEnabledForPayersCohorts.Length == 0 || 
                    The.Config.BuildingRushEnabledForPayersCohorts.Contains(cohortSafe) :
                    The.Config.BuildingRushEnabledForNonPayersCohorts == null || 
                    The.Config.BuildingRushEnabledForNonPayersCohorts.Length == 0 || 
                    The.Config.BuildingRushEnabledForNonPayersCohorts.Contains(cohortSafe))) && 
                completedLevels && 
                (!checkUnlockRange || The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(TimeServer.GetTime()));
      } 

      /// <summary>
      /// Acts only on a rush that was activated in the current range and is no longer active; it
      /// returns true when it changed the state, so the caller can save.
      /// </summary>
      public static bool RefreshCompletionState(GameProgress progress) {
         if (The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.ActivationTime) && !IsActive(progress)) {
            var now = TimeServer.GetTime();
            // Already stamped, so there is nothing more to do.
            if (The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(progress.BuildingRushState.CompletionTime)) {
               return false;
            }
            // Availability here ignores the current time, so an expired range can still be
            // recorded.
            if (IsAvailable(progress, false)) {
               // A finished city with moving enabled re-activates the rush in the next city
               // instead of completing it.
               if (progress.BuildingRushState.IsCompletedWithCityFinished() && The.Config.BuildingRushEnableMove != ConfigAccessor.EnumBuildingRushEnableMove.Disabled) {
                  return MoveToTheNextCity(progress);
               }
               if (The.Config.BuildingRushUnlockRange.End < now || The.Config.BuildingRushEnableMove == ConfigAccessor.EnumBuildingRushEnableMove.Disabled) {
                  // The stamp is clamped to the range end so it stays inside the inclusive range;
                  // a check one hour after the end records the end itself.
                  progress.BuildingRushState.CompletionTime = now > The.Config.BuildingRushUnlockRange.End ? The.Config.BuildingRushUnlockRange.End : now;
                  Logger.Info("Building rush completed at " + progress.BuildingRushState.CompletionTime);
                  return true;
               }
            }
         }
         return false;
      }

      /// <summary>
      /// The next city is the next City enum value by number, and past the last defined value
      /// nothing happens. Both branches start at the next city's completed-level count, but only
      /// the streak branch carries the multiplier over.
      /// </summary>
      private static bool MoveToTheNextCity(GameProgress progress) {
         if (!progress.BuildingRushState.City.HasValue) {
            return false;
         }
         var cityId = (int)progress.BuildingRushState.City.Value + 1;
         if (Enum.IsDefined(typeof(City), cityId)) {
            var keepStreak = The.Config.BuildingRushKeepStreak != ConfigAccessor.EnumBuildingRushKeepStreak.Disabled;
            if (keepStreak) {
               var startLevel = ((City)cityId).Data(progress).Levels.Count;
               return Activate(progress, (City)cityId, startLevel, false, keepStreak);
            }
            return Activate(progress, (City)cityId); 
         }
         return false;
      }

      /// <summary>
      /// Uses the payer snapshot from activation when present, otherwise whether the player has any
      /// transactions now.
      /// </summary>
      private static bool GetIsPayerSafe(GameProgress progress) {
         return progress.BuildingRushState.InitialIsPayer.HasValue ? progress.BuildingRushState.InitialIsPayer.Value : progress.NumTransactions > 0;
      }

      private static char GetCohortSafe(GameProgress progress) {
         return progress.BuildingRushState.InitialCohort ?? GetRaveCohort();
      }
      
      /// <summary>
      /// The cohort is the last character of the social RaveId; a missing database, a missing id or
      /// an empty id gives a blank, which IsAvailable treats as unrestricted.
      /// </summary>
      private static char GetRaveCohort() {
         var raveId = The.SocialDatabase?.Me.RaveId;
         return raveId != null ? (raveId.Length > 0 ? raveId.Last() : ' ') : ' ';
      }

      /// <summary>
      /// Returns true for a finished rush that was activated and completed in the current range and
      /// whose message has not yet been stamped as shown in that range, so the message appears once
      /// per range.
      /// </summary>
      public static bool ShouldShowCompletedMessage(GameProgress progress) {
         if (!IsActive(progress)) {
            var bShownTime = progress.BuildingRushState.CompletedMessageShownTime;
            var activationTime = progress.BuildingRushState.ActivationTime;
            var completionTime = progress.BuildingRushState.CompletionTime;
            if (!The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(bShownTime) && 
                The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(activationTime) && 
                The.Config.BuildingRushUnlockRange.IsEffectiveInclusive(completionTime)) {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// The multiplier is truncated to a whole number for display, so 2.7 shows as x2.
      /// </summary>
      public static void ShowStateDialog(GameProgress progress, int level, Action onOkClicked) {
         new StateDialog(progress, (int)progress.BuildingRushState.GetMultiplier(level), onOkClicked);
      }

      /// <summary>
      /// With moving enabled, the expiry text is shown; otherwise the text depends on whether the
      /// range has already ended.
      /// </summary>
      public static void ShowCompletedMessage(GameProgress progress) {
         var now = TimeServer.GetTime();
         var rangeEnd = The.Config.BuildingRushUnlockRange.End;
         if (The.Config.BuildingRushEnableMove != ConfigAccessor.EnumBuildingRushEnableMove.Disabled) {
            new MapHelperMessage("[15615]Building rush expired message".Localize(), Sam.Animation.IdleSmiling, true, false, null, null, null, progress.BuildingRushState.City, Sam.Skin.BuildingRush);
         } else {
            var message = now > rangeEnd
               ? "[15615]Building rush expired message"
               : "[15407]Congratulations! You completed the Building Rush! Keep checking back for the next one!";
            new MapHelperMessage(message, Sam.Animation.IdleSmiling, true, false, null, null, null, progress.BuildingRushState.City, Sam.Skin.BuildingRush);
         }
         // Clamped to the range end so the stamp stays inside the inclusive range and
         // ShouldShowCompletedMessage turns false.
         progress.BuildingRushState.CompletedMessageShownTime = now > rangeEnd ? rangeEnd : now;
      }

      public enum BuildingRushNotificationState {
         LoseMultiplier,
         Over,
         NextCity
      }

      /// <summary>
      /// Dialog showing the multiplier icon with a text, an OK button and an optional cancel
      /// button; the scene animation it runs depends on the notification state.
      /// </summary>
      public class Notification : Dialog {
         public Action OnOk;
         public Action OnCancel;

         public Icon Icon { get; private set; }
         
         /// <summary>
         /// A multiplier of -1 means the current multiplier from the global state is shown.
         /// </summary>
         public Notification(string text, bool showCancelButton, bool autoClose = true, bool loseLife = true, BuildingRushNotificationState state = BuildingRushNotificationState.LoseMultiplier, float multiplier = -1) : base("Shell/BuildingRushNotification", "Show") {
            Icon = new Icon(Root["BuildingRushIco"]);
            Icon.Set(multiplier != -1 ? multiplier : The.Progress.BuildingRushState.GetCurrentMultiplier());
            var btnOk = Root["BtnYes"] as Button;
            var btnOkBuildingRush = Root["BtnOkBr"] as Button;
            string notificationAnimation;
            switch (state) {
               case BuildingRushNotificationState.NextCity:
                  // Runs on every frame while the dialog is open: it hides the multiplier, stamps
                  // the shown time and counts down to the range end, hiding the countdown once it
                  // reaches zero.
                  Root.Updated += delta => {
                     Icon.MultiplierVisible = false;
                     var time = TimeServer.GetTime();
                     The.Progress.BuildingRushState.CityFinishedMessageShownTime = time;
                     var timer = The.Config.BuildingRushUnlockRange.End - TimeServer.GetTime();
                     if (timer.TotalSeconds > 0) {
                        Root["TimeLeftToGet"].Text = "[8171]Time left: {0}".Localize(Toolbox.GetFormattedTime(timer));
                     } else {
                        Root["TimeLeftToGet"].Visible = false;
                     }
                  };
                  // The next-city animation varies with whether the streak is kept.
                  notificationAnimation = The.Config.BuildingRushKeepStreak != ConfigAccessor.EnumBuildingRushKeepStreak.Disabled ? "NextCityKeepStreak" : "NextCity";
                  break;
               case BuildingRushNotificationState.Over:
                  notificationAnimation = "Over";
                  break;
               default:
                  notificationAnimation = "LoseMultiplier";
                  break;
            }
            
            Root["Dialog"].RunAnimation(notificationAnimation);
            
            Root["DescriptionText"].Text = text;
            
            // Changes only the label of the rush-specific OK button.
            if (!loseLife) {
               btnOkBuildingRush["TextLose"].Text = "[15616]Lose building rush multiplier".Localize();
            }
            
            // Both OK buttons share one handler; with autoClose the dialog closes before OnOk
            // runs, otherwise closing is left to the caller.
            btnOk.Clicked = btnOkBuildingRush.Clicked = new Action(() => {
               if (autoClose) {
                  Close();
               }
               OnOk.SafeInvoke();
            });
            
            var btnCancel = Root["BtnCancel"] as Button;
            // Without a cancel button, that button is hidden and never wired.
            if (!showCancelButton) {
               btnCancel.Visible = false;
            } else {
               btnCancel.Clicked = new Action(() => {
                  if (autoClose) {
                     Close();
                  }
                  OnCancel.SafeInvoke();
               });
            }
         }
      }

      /// <summary>
      /// Promo dialog that reports whether the player accepted and whether the reminder should be
      /// hidden.
      /// </summary>
      public class PromoDialog : Dialog {
         public delegate void CloseHandler(bool accepted, bool hideRemainder);

         private CloseHandler onClose;
         /// <summary>
         /// Set once Close has run, guarding against a second callback and blocking checkbox
         /// toggles.
         /// </summary>
         private bool closing;
         private bool hideRemainder;

         public PromoDialog(CloseHandler onClose) : base("Shell/PromoEventCity.Sam.scene", "Show") {
            this.onClose = onClose;
            Sam.Clip(Root);
            Sam.ApplySkin(Root, Sam.Skin.BuildingRush, Sam.Animation.Static);
            Root["CityName"].Text = "[15388]BuildingRushChallengeName";
            Root["BtnClose"].Clicked = () => Close(false);
            Root["BtnOk"].Clicked = () => Close(true);
            Root["Content"].RunAnimation("Universal");
            var check = Root["HideReminderCheckGroup/Check"];
            Root["HideReminderCheckGroup/BtnCheck"].Clicked = () => {
               // Toggles are ignored while closing or while the check animation still runs, so the
               // shown state and hideRemainder stay in step.
               if (!closing && !check.IsRunning) {
                  hideRemainder = !hideRemainder;
                  check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
               }
            };
            
            ((IText)Root["CityName"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["Title"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["Text"]).OverflowMode = TextOverflowMode.Minify;
            ((IText)Root["HideReminderCheckGroup/MinifyText"]).OverflowMode = TextOverflowMode.Minify;

            Root["Dialog"].RunAnimation("Start");
            Root["Dialog/Content"].RunAnimation("BuildingRush");
    
            AddDefaultCheatsMenu();
         }

         /// <summary>
         /// The callback runs before closing is set, with the checkbox state at that moment.
         /// </summary>
         public void Close(bool accepted) {
            if (closing) {
               return;
            }
            if (onClose != null) {
               onClose(accepted, hideRemainder);
            }
            closing = true;
            Close();
         }

         /// <summary>
         /// The back button counts as declining.
         /// </summary>
         protected override bool HandleAndroidBackButton() {
            Close(false);
            return true;
         }
      }

      /// <summary>
      /// Shows the current multiplier with its neighbours and a countdown to the range end.
      /// </summary>
      public class StateDialog : Dialog {

         private Button btnOk;
         private Button btnClose;
         private IText multiplierText;
         private IText timerText;
         private Widget multiplierGroup;
         private GameProgress progress;
         
         public StateDialog(GameProgress progress, int multiplier, Action onOkClicked) : base("Shell/HardHatStateNotification", "Show") {
            this.progress = progress;
            Sam.ApplySkin(Root, Sam.Skin.BuildingRush, Sam.Animation.Static);
            InitWidgets();
            btnOk.Clicked = new Action(() =>
            {
               onOkClicked.SafeInvoke();
               Close();
            });
            btnClose.Clicked = new Action(() => Close());
            multiplierText.Text = $"x{multiplier}";
            // At x1 there is no previous value, so that slot is hidden; x3 shows x2, x3 and x4.
            if (multiplier == 1) {
               multiplierGroup["Previous"].Visible = false;
            } else {
               multiplierGroup["Previous"].Text = $"x{multiplier - 1}";
            }
            multiplierGroup["Current"].Text = $"x{multiplier}";
            multiplierGroup["Next"].Text = $"x{multiplier + 1}";
            Root.Updating += Update;
         }

         /// <summary>
         /// Called on each update to refresh the remaining time.
         /// </summary>
         private void Update(float delta) {
            var expiration = The.Config.BuildingRushUnlockRange.TimeRemaining(TimeServer.GetTime());
            timerText.Text = string.Format("[8171]Time left: {0}".Localize(), Toolbox.GetFormattedTime(expiration));
         }

         private void InitWidgets() {
            btnOk = Root.TryFind<Button>("BtnYes");
            btnClose = Root.TryFind<Button>("BtnBack");
            multiplierText = Root.TryFind<Widget>("Multiplier") as IText;
            timerText = Root.TryFind<Widget>("TimeLeftToGet") as IText;
            multiplierGroup = Root.TryFind<Widget>("MultiplierGroup");
         }
      }

      /// <summary>
      /// Animated multiplier display whose four events keep one-shot handler lists; each list is
      /// invoked and then cleared when its animation marker fires or when a change is applied
      /// without animation.
      /// </summary>
      public class Icon {
         public Widget icon;
         private Roller roller;
         private bool multiplierVisible = true;
         
         public event Action UpAnimationStarted {
            add => upAnimationStarted.Add(value);
            remove => upAnimationStarted.Remove(value);
         }
         private List<Action> upAnimationStarted = new List<Action>();
         
         public event Action DownAnimationStarted {
            add => downAnimationStarted.Add(value);
            remove => downAnimationStarted.Remove(value);
         }
         private List<Action> downAnimationStarted = new List<Action>();
         
         public event Action UpAnimationFinished {
            add => upAnimationFinished.Add(value);
            remove => upAnimationFinished.Remove(value);
         }
         private List<Action> upAnimationFinished = new List<Action>();
         
         public event Action DownAnimationFinished {
            add => downAnimationFinished.Add(value);
            remove => downAnimationFinished.Remove(value);
         }
         private List<Action> downAnimationFinished = new List<Action>();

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
         
         public Icon(Widget icon) {
            this.icon = icon;
            roller = new Roller(icon["Multiplier"], 1, n => $"x{n}", false);
            // Animation markers drive the event lists: Plus and RollUp start an increase, PlusEnd
            // and RolledUp finish it, and Lose and LoseEnd bracket a decrease.
            icon.Markers["RolledUp"].CustomAction = OnUpAnimationFinished;
            icon.Markers["LoseEnd"].CustomAction = OnDownAnimationFinished;
            icon.Markers["PlusEnd"].CustomAction = OnUpAnimationFinished;
            icon.Markers["Plus"].CustomAction = OnUpAnimationStarted;
            icon.Markers["Lose"].CustomAction = OnDownAnimationStarted;
            icon.Markers["RollUp"].CustomAction = OnUpAnimationStarted;
            this.icon.Visible = true;
         }

         /// <summary>
         /// Truncates, so 3.9 is shown as x3.
         /// </summary>
         public void Set(float value, bool animate = false, Action finished = null, bool simpleAnimation = false) {
            Set((int)value, animate, finished, simpleAnimation);
         }

         public void Set(int value, bool animate = false, Action finished = null, bool simpleAnimation = false) {
            // No change means no animation and no call to finished.
            if (value == roller.Value) {
               return;
            }
            // A hidden multiplier is never animated.
            animate &= multiplierVisible;
            if (animate) {
               var multiplierRoll = icon["MultiplierRoll"];
               // Fills the rolling strip around the new value; for 4 it reads x2, x3, x4 and x5.
               multiplierRoll["Previous"].Text = $"x{value - 2}";
               multiplierRoll["Current"].Text = $"x{value - 1}";
               multiplierRoll["Next"].Text = $"x{value}";
               multiplierRoll["AfterNext"].Text = $"x{value + 1}";
               var time = 0;
               if (value < roller.Value) {
                  // The roller's duration is the marker span converted from frames to milliseconds
                  // and passed on in seconds.
                  time = AnimationUtils.FramesToMsecs(icon.Markers["LoseEnd"].Frame - icon.Markers["Lose"].Frame);
                  icon.RunAnimation("Lose");
                  downAnimationFinished.Add(finished);
               } else {
                  if (simpleAnimation) {
                     time = AnimationUtils.FramesToMsecs(icon.Markers["PlusEnd"].Frame - icon.Markers["Plus"].Frame);
                     icon.RunAnimation("Plus");
                  } else {
                     time = AnimationUtils.FramesToMsecs(icon.Markers["RolledUp"].Frame - icon.Markers["RollUp"].Frame);
                     icon.RunAnimation("RollUp");
                     // In the roll-up case, the ChangeValue marker snaps the roller to the final
                     // value partway through the animation.
                     icon.Markers["ChangeValue"].CustomAction = () => roller.Set(value, 0);
                  }
                  upAnimationFinished.Add(finished);
               }
               roller.Set(value, time / 1000f);
            } else {
               // Without animation, the start and finish handlers fire at once; finished is added
               // just before the finish list is drained, so it runs immediately.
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

         /// <summary>
         /// Plays the apply animation and calls finished once when it stops; when the multiplier is
         /// hidden, both callbacks run at once. rollCallback is also attached to the Roll marker
         /// and detaches itself after its first firing.
         /// </summary>
         public void RunApply(Action rollCallback, Action finished) {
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
               var rollMarker = icon.Markers["Roll"];
               Action callRollCallback = null;
               callRollCallback = () => {
                  rollCallback();
                  rollMarker.CustomAction -= callRollCallback;
               };
               rollMarker.CustomAction += callRollCallback;   
            }
         }

         /// <summary>
         /// Handlers run in the order they were added, and clearing the list afterwards makes each
         /// subscription fire once.
         /// </summary>
         private void OnUpAnimationFinished() {
            foreach (var d in upAnimationFinished) {
               d.SafeInvoke();
            }
            upAnimationFinished.Clear();
         }

         private void OnDownAnimationFinished() {
            foreach (var d in downAnimationFinished) {
               d.SafeInvoke();
            }
            downAnimationFinished.Clear();
         }
         
         private void OnUpAnimationStarted() {
            foreach (var d in upAnimationStarted) {
               d.SafeInvoke();
            }
            upAnimationStarted.Clear();
         }

         private void OnDownAnimationStarted() {
            foreach (var d in downAnimationStarted) {
               d.SafeInvoke();
            }
            downAnimationStarted.Clear();
         }
      }
      
      /// <summary>
      /// Map badge for the rush in one city; its update task polls the rush state, shows or hides
      /// the badge, runs the countdown and keeps the icon in step with the multiplier.
      /// </summary>
      public class Badge {
         private City city;
         private GameProgress progress;
         private Widget container;
         private Widget badge;
         private Action onClicked;
         private bool pendingPlusAnimation;
         private Icon icon;
         private Action plusAnimationFinished;
         
         public Widget Widget => badge;
         
         /// <summary>
         /// When set, this replaces the multiplier read from the state.
         /// </summary>
         public int? ForceMultiplier { get; set; }
         
         public Badge(City city, GameProgress progress, Widget badgeContainer, Widget badgeWidget, Action onClicked) {
            this.city = city;
            this.progress = progress;
            this.container = badgeContainer;
            this.badge = badgeWidget;
            this.onClicked = onClicked;
            icon = new Icon(badgeWidget["IconGroup"]);
            badgeWidget.Tasks.Add(SizeUpdateTask);
         }

         /// <summary>
         /// Only queues the animation; UpdateTask plays it on its next pass.
         /// </summary>
         public void RunPlusAnimation(Action finished) {
            pendingPlusAnimation = true;
            plusAnimationFinished = finished;
         }

         private void Save() {
            The.ApplicationData.Save();
         } 

         /// <summary>
         /// The offset between the badge's scaled height and the container is taken once; after
         /// that, the container is kept square at the badge's scaled size minus that offset on
         /// every pass.
         /// </summary>
         private IEnumerator<object> SizeUpdateTask() {
            var delta = badge.Size.Y * badge.Scale.Y - container.Size.Y;
            while (true) {
               var s = badge.Size.Y * badge.Scale.X;
               container.Size = container.MaxSize = container.MinSize = new Vector2(s - delta);
               yield return null;
            }
         }
         
         /// <summary>
         /// Endless polling coroutine, resumed after each yield of 0.1f.
         /// </summary>
         public IEnumerator<object> UpdateTask() {
            var shown = container.Visible || badge.CurrentAnimation == "Def";
            bool active = BuildingRush.IsActive(progress, city);
            var timer = badge["Timer"];
            // Clicks reach the callback only while the badge counts as shown.
            badge["BtnEvent"].Clicked = () =>
            {
               if (shown) {
                  onClicked?.Invoke();
               }
            };
            // Container visibility follows the Show and Hidden markers of the badge animation.
            badge.Markers["Show"].CustomAction = () => container.Visible = true;
            badge.Markers["Hidden"].CustomAction = () => container.Visible = false;
            bool toHide = !active && shown;
            bool toShow = active && !shown;
            int lastMultiplierValue = -1;
            
            while (true) {
               toHide = false;
               toShow = false;
               var showFinishedBadge = BuildingRush.ShouldShowCityFinishedBadge(progress, city);
               // The completion refresh, including any move to the next city, is skipped while the
               // finished-city badge is shown; a state change is saved at once.
               if (!showFinishedBadge && BuildingRush.RefreshCompletionState(progress)) {
                  Save();
               }
               // Any active rush shows the badge, not only one in this city.
               if (BuildingRush.IsActive(progress) || showFinishedBadge) {
                  toShow = true;
               } else {
                  toHide = true;
               }

               if (toShow && !shown) {
                  if (!container.Visible) {
                     container.Visible = true;
                  }
                  badge.RunAnimation("Show");
                  shown = true;
                  // The finished-city badge shows no multiplier, and the icon's flag is set after
                  // the show animation stops.
                  if (showFinishedBadge) {
                     icon.icon.RunAnimation("NoMult");
                     badge.AnimationStopped += () => { icon.MultiplierVisible = false; };
                  }
               }

               if (toHide && shown) {
                  badge.RunAnimation("Hide");
                  shown = false;
               }

               if (shown) {
                  var timerValue = The.Config.BuildingRushUnlockRange.End - TimeServer.GetTime();
                  timer.Text = Toolbox.GetFormattedTime(timerValue);
               }
               
               // The completed-level count is the index of the next level, so the badge shows what
               // that level would pay, truncated.
               var levelNumber = city.Data(progress).Levels.Count;
               var multiplier = !ForceMultiplier.HasValue ? (int) progress.BuildingRushState.GetMultiplier(levelNumber) : ForceMultiplier.Value;
               if (multiplier != lastMultiplierValue || pendingPlusAnimation) {
                  lastMultiplierValue = multiplier;
                  // A queued plus animation rolls to one above the current value, for example from
                  // x3 to x4, and restarts the container animation; later passes keep that display
                  // until the multiplier itself changes.
                  if (pendingPlusAnimation) {
                     pendingPlusAnimation = false;
                     icon.Set(multiplier + 1, true, plusAnimationFinished);
                     container.RunAnimation("Start");
                  } else {
                     icon.Set(multiplier);
                  }
               }
               
               yield return 0.1f;
            }
         }
      }
   }
}

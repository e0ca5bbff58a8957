/*
 * Runs a timed coin-jar event. The player builds up a balance in TravelJarProgress and, once it
 * reaches the configured minimum, can buy it with an in-app purchase. IsEnabled folds the kill
 * switch, cohort, level range, global time window, withdraw limit and a silent period into one
 * gate, and IsActive adds the asset bundle check on top. Activate opens a per-player window and
 * resets the message flags when a new run starts. ShowDialogScreenIfRequired picks at most one
 * dialog per call in a fixed priority and marks flags so it is not repeated. The nested Badge
 * draws the map icon from the same progress, TravelJarScreen runs the purchase and coin-flight
 * animation, and TravelJarNotification shows the timed reminder.
 */
using Lime;
using static Match.Analytics.StatisticsSchema.Data;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;
using RainbowDash;
using System;
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types.Components;
using Action = System.Action;


namespace Match
{
    /// <summary>
    /// Event subclass whose state is split between the persistent Progress object and values in
    /// The.Config. Most methods re-read config on each call, so edits made through the cheat menu
    /// take effect on the next check.
    /// </summary>
    public class TravelJar : Event
    {
        /// <summary>
        /// Balance captured when the buy button starts a purchase. Withdraw reports this value
        /// rather than the live balance, so the reported amount is the one shown at the moment of
        /// buying.
        /// </summary>
        private int beforePurchaseBalance;
        /// <summary>
        /// Per-player jar state: balance, the per-player unlock window, collect and activation
        /// times, and the message-shown flags that the dialog logic reads and writes.
        /// </summary>
        public TravelJarProgress Progress = new TravelJarProgress();
        /// <summary>
        /// Builds the debug menu items. Which of Enable or Disable appears, and the toggle labels,
        /// are decided when the menu is built, so they reflect the state at that moment and not
        /// after a click.
        /// </summary>
        public override void AddCheatSection(Menu menu)
        {
            var section = menu.Section("Travel Jar");
            if (IsActive() == false)
                section.Item("Enable", () =>
                {
                    // The level range starts at the current completed-level count, so the level
                    // check in IsEnabled passes right away. At 120 completed levels, for example,
                    // the range is 120 to 130.
                    var level = The.Progress.TotalLevelsCompleted;
                    The.Config.TravelJarLevelRange = new LevelUnlockRange { InitialLevel = level, LastLevel = level + 10 };
                    The.Config.TravelJarShowToPayer = 1;
                    The.Config.TravelJarShowToNonPayer = 1;
                    The.Config.TravelJarNonPayersCohorts = new[] {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'};
                    The.Config.TravelJarPayersCohorts = The.Config.TravelJarNonPayersCohorts;
                    // One day plus five seconds (86405 s). TrySetCurrentUnlockRange uses this as
                    // the length of the per-player window.
                    The.Config.TravelJarDuration = 24 * 3600 + 5;
                    var time = TimeServer.GetTime();
                    // The global window starts now and lasts five days, so a per-player window of
                    // about one day fits inside it and is not clipped at the global end.
                    The.Config.TravelJarUnlockRange = new UnlockRange
                    {
                        Begin = time,
                        End = time.AddDays(5)
                    };
                    The.Config.TravelJarSilentTimerAfterExpiration = 86400;
                    The.Config.TravelJarSilentTimerAfterWithdraw = 86400;
                    The.Config.TravelJarShowRemainingTimeAt = 24 * 3600;
                    The.Config.TravelJarMaxWithdraws = 5;

                    // Resets the jar's own progress so that the window, purchase-count and balance
                    // checks in Activate start again from scratch.
                    Progress.BoughtTimes = 0;
                    Progress.LastCollect = DateTime.MinValue;
                    Progress.Balance = 0;
                    Progress.StartFinishSetForLevelsRangeHash = 0;
                    DLCBundles.TravelJar.Attach();
                });
            else
            {
                // Instead of touching the kill switch, this records a collect now and sets the
                // withdraw limit to zero. With a limit of 0, the limit comparison in IsEnabled
                // holds for any non-negative purchase count.
                section.Item("Disable", () =>
                {
                    Progress.Balance = 0;
                    Progress.LastCollect = TimeServer.GetTime();
                    Progress.LastCollectLevel = The.Progress.TotalLevelsCompleted;
                    // BoughtTimes copies the old limit before the limit is zeroed on the next
                    // lines. Swapping these two steps would store 0 here instead.
                    Progress.BoughtTimes = The.Config.TravelJarMaxWithdraws;
                    Progress.JarIsFullEventSent = false;
                    The.Config.TravelJarMaxWithdraws = 0;
                });
            }
            // The action flips the switch between 0 and 1. IsEnabled fails at once for any
            // non-zero value, before any other check runs.
            section.Item((The.Config.TravelJarKillSwitch == 0 ? "Enable" : "Disable") + " kill swtich", () =>
            {
                The.Config.TravelJarKillSwitch = The.Config.TravelJarKillSwitch == 0 ? 1 : 0;
            });
            section.Item("Add 100 coins", () =>
            {
                Progress.AddCoins(100);
                The.ApplicationData.Save();
            });
            // Toggles the infinite-lives reward between off and one hour (3600 s). The badge and
            // the screen show their infinite-lives widget only while this duration is positive.
            section.Item((The.Config.___TravelJarInfiniteLivesRewardDuration > 0 ? "Disable" : "Enable") + " piggy bank infinite lives reward", () =>
            {
                The.Config.___TravelJarInfiniteLivesRewardDuration = The.Config.___TravelJarInfiniteLivesRewardDuration > 0 ? 0 : 3600;
            });
            section.Item("Fill jar", () =>
            {
                // Uses SetCoins with the maximum. "Near full" and "Near threshold" below assign
                // Balance directly instead of going through SetCoins or AddCoins.
                Progress.SetCoins(The.Config.TravelJarMaximumBalance);
                The.ApplicationData.Save();
            });
            section.Item("Fill half of the jar", () =>
            {
                // Adds rather than sets half the maximum, so a non-empty jar goes past half. With
                // a maximum of 1000 and a balance of 300, this adds 500 to the 300 already there.
                Progress.AddCoins(The.Config.TravelJarMaximumBalance / 2);
                The.ApplicationData.Save();
            });
            section.Item("Clear jar", () =>
            {
                Progress.SetCoins(0);
                The.ApplicationData.Save();
            });
            section.Item("Reset messages", () =>
            {
                ResetMessages();
            });
            section.Item("Near full", () =>
            {
                // Sets the balance one coin below the maximum, so one more coin reaches the
                // exact-maximum Full state and the full-jar dialog condition.
                Progress.Balance = The.Config.TravelJarMaximumBalance - 1;
                The.ApplicationData.Save();
            });
            section.Item("Near threshold", () =>
            {
                // Sets the balance one coin below the minimum, so CanBuy is false until one more
                // coin arrives. With a minimum of 300 the balance is 299, which GetRelevantState
                // reports as Low.
                Progress.Balance = The.Config.TravelJarMinimumBalance - 1;
                The.ApplicationData.Save();
            });
        }

        /// <summary>
        /// Path segment handed to the base Event class for this event.
        /// </summary>
        protected override string GetEventPath()
        {
            return "TravelJar";
        }

        /// <summary>
        /// Assets count only when the download bundle is both installed and attached. The cheat
        /// Enable attaches it.
        /// </summary>
        public override bool IsAssetsAvailable()
        {
            return DLCBundles.TravelJar.Installed && DLCBundles.TravelJar.Attached;
        }

        public override UnlockRange UnlockRange => The.Config.TravelJarUnlockRange;

        /// <summary>
        /// Sets the same kill switch that IsEnabled checks first; UndoDisabling clears it again.
        /// </summary>
        protected override void Disable()
        {
            The.Config.TravelJarKillSwitch = 1;
        }

        protected override void UndoDisabling()
        {
            The.Config.TravelJarKillSwitch = 0;
        }

        /// <summary>
        /// Measures the per-player window, not the global one. The DateTime subtraction goes
        /// negative once that window has ended.
        /// </summary>
        public override TimeSpan GetTimeLeft() => Progress.GetCurrentUnlockRange().End - TimeServer.GetTime();

        /// <summary>
        /// Completion follows the end-message flag, which TravelJarEndedFireEventTask records once
        /// the event stops being active.
        /// </summary>
        public override bool IsCompleted()
        {
            return Progress.IsEventOverMessageShown();
        }

        /// <summary>
        /// Leaving a level never asks for confirmation because of this event.
        /// </summary>
        public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1, bool turnMade = true)
        {
            return false;
        }

        /// <summary>
        /// Checks the gates in this order: kill switch and block state, cohort chosen by payer
        /// status, marble-event blocking, level range, global time window, then either the withdraw
        /// limit or a silent period, and last the show-to-payer flags. A player counts as a payer
        /// after at least one recorded transaction.
        /// </summary>
        public override bool IsEnabled()
        {
            var progress = The.Progress;
            var payer = progress.NumTransactions > 0;
            var result = The.Config.TravelJarKillSwitch == 0 && !IsBlocked();
            var raveId = Toolbox.GetRaveID();
            var cohorts = payer ? The.Config.TravelJarPayersCohorts : The.Config.TravelJarNonPayersCohorts;
            result = result && Toolbox.IsInCohort(raveId, cohorts);
            // Returns early, so the level, time and limit checks only run after the first gates
            // pass and the marble event is not blocking events.
            if (!result || The.EventManager.MarbleEvent.IsBlockingEvents())
                return false;
            result = result && The.Config.TravelJarLevelRange.IsEffective(progress);
            if (result)
            {
                var unlockRange = UnlockRange;
                result = unlockRange.IsEffective(TimeServer.GetTime());
            }
            // The per-player window is read once and reused below. The `!` only tells the compiler
            // that the value is not null.
            var currentUnlockrange = Progress.GetCurrentUnlockRange();
            // When the last collect falls inside the global window and the purchase count has
            // reached the limit, the event stays off for the rest of that window. With a limit of
            // 5, for example, the fifth purchase blocks it.
            if (UnlockRange.IsEffective(The.Progress.PiggyBankLastCollect) && The.Config.TravelJarMaxWithdraws <= progress.PiggyBankBoughtTimes)
            {
                result = false;
            }
            else
            {
                // Picks the silent period. If the last collect fell inside the current per-player
                // window, the withdraw timer starts at that collect; otherwise the expiration
                // timer starts at the window's end.
                bool last = currentUnlockrange!.IsEffective(progress.PiggyBankLastCollect);
                var silentTimerAfterExpiration = last ? The.Config.TravelJarSilentTimerAfterWithdraw : The.Config.TravelJarSilentTimerAfterExpiration;
                var silentTimerBegins = last ? The.Progress.PiggyBankLastCollect : currentUnlockrange.End;
                var silentAfterExpirationRange = new UnlockRange
                {
                    Begin = silentTimerBegins,
                    End = silentTimerBegins + TimeSpan.FromSeconds(silentTimerAfterExpiration)
                };
                // Caps the silent period at the global window end. With the global window ending
                // in 10 hours and a 24-hour timer, the silence lasts only those 10 hours.
                if (silentAfterExpirationRange.End > The.Config.TravelJarUnlockRange.End)
                {
                    silentAfterExpirationRange.End = The.Config.TravelJarUnlockRange.End;
                }

                // Example: the per-player window ends at 12:00, the expiration timer is 86400 s
                // and there was no collect inside the window. The event then stays off while the
                // time falls between 12:00 and 12:00 the next day.
                result = result && !silentAfterExpirationRange!.IsEffective(TimeServer.GetTime());
            }

            if (result)
            {
                // Players whose group has showing switched off keep the event only while their
                // activation time lies inside the current per-player window. Because && binds
                // tighter than ||, the test reads as (payer with payer showing off) or (non-payer
                // with non-payer showing off).
                bool isInsideUnlockRange = currentUnlockrange!.IsEffective(progress.PiggyBankActivatedTime);
                bool payerShow = The.Config.TravelJarShowToPayer != 0;
                bool nonPayerShow = The.Config.TravelJarShowToNonPayer != 0;
                if (payer && !payerShow || !payer && !nonPayerShow)
                {
                    if (!isInsideUnlockRange)
                        result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Needs both the bundle and the enable gates. The badge, the stats, the dialogs and the
        /// end-event task all depend on this result.
        /// </summary>
        public override bool IsActive()
        {
            return IsAssetsAvailable() && IsEnabled();
        }

        /// <summary>
        /// Nothing to prepare; the iterator ends at once.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<object> Init()
        {
            yield break;
        }

        public override bool ShouldBeInEventStats()
        {
            return IsActive();
        }

        public override string DataTrackingName => "travel_jar";

        /// <summary>
        /// Fills the analytics record from the PiggyBank fields of The.Progress, not from Progress.
        /// Dates use the year-month-day format, and time_left turns negative after the finish.
        /// </summary>
        public override void PopulateEventData(Match.Analytics.StatisticsSchema.Data.EventData.Event @data)
        {
            data.travel_jar = new Match.Analytics.StatisticsSchema.Data.EventData.Event.Travel_jar
            {
                start = The.Progress.PiggyBankUnlockStart.ToString("yyyy-MM-dd"),
                end = The.Progress.PiggyBankUnlockFinish.ToString("yyyy-MM-dd"),
                time_left = (float)(The.Progress.PiggyBankUnlockFinish - TimeServer.GetTime()).TotalSeconds,
                iap = Purchases.GetShortId(Purchases.TravelJarProductId),
                coins_min = The.Config.TravelJarMinimumBalance,
                coins_max = The.Config.TravelJarMaximumBalance,
                coins_cur = The.Progress.PiggyBankBalance
            };
        }

        /// <summary>
        /// Opens a fresh per-player window starting now when the global window and the level range
        /// both allow it, and the current window is either not running or already ended by a
        /// collect. Returns whether the window was changed.
        /// </summary>
        private bool TrySetCurrentUnlockRange(GameProgress progress)
        {
            var now = TimeServer.GetTime();
            bool isInsideUnlockRange = The.Config.TravelJarUnlockRange.IsEffective(now);
            bool isInsideLevelRange = The.Config.TravelJarLevelRange.IsEffective(progress);
            bool isInsideProgressUnlockRange = Progress.GetCurrentUnlockRange()!.IsEffective(now);
            // A collect later than the activation time means the jar was bought during this run.
            // That run counts as over even if its window has time left.
            bool expired = Progress.ActivatedTime < Progress.LastCollect;
            if (isInsideUnlockRange && isInsideLevelRange && (!isInsideProgressUnlockRange || expired))
            {
                Progress.UnlockStart = now;
                // The window lasts TravelJarDuration seconds, cut off at the global end. Starting
                // at 10:00 with 86405 s and a global end at 18:00 the same day, the finish becomes
                // 18:00.
                var end = now + new TimeSpan(0, 0, The.Config.TravelJarDuration);
                Progress.UnlockFinish = end > The.Config.TravelJarUnlockRange.End ? The.Config.TravelJarUnlockRange.End : end;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes sure a per-player window is set. If the stored activation time lies outside that
        /// window, it starts a new run: clears the message flags, records the activation time and
        /// level, and fires a start event. It saves only when something changed.
        /// </summary>
        public void Activate(GameProgress progress)
        {
            bool changed = TrySetCurrentUnlockRange(progress);
            // Runs after TrySetCurrentUnlockRange, so a window just opened there puts the old
            // activation time outside it and triggers the reset below.
            if (!Progress.GetCurrentUnlockRange()!.IsEffective(Progress.ActivatedTime))
            {
                // The purchase count is cleared only when the last collect lies outside the global
                // window. Purchases made in the same global window keep counting toward the
                // withdraw limit.
                if (!The.Config.TravelJarUnlockRange.IsEffective(Progress.LastCollect))
                {
                    Progress.BoughtTimes = 0;
                }

                changed = true;
                // When balance saving is off, the balance is zeroed unless the last deposit fell
                // inside the current window. In that case AddCoins(0) runs on the existing balance
                // instead.
                if (The.Config.TravelJarSaveBalance == 0)
                {
                    if (!Progress.GetCurrentUnlockRange()!.IsEffective(Progress.LastDeposit))
                    {
                        Progress.SetCoins(0);
                    }
                    else
                    {
                        Progress.AddCoins(0);
                    }
                }

                Progress.FullMessageShown = false;
                Progress.PurchasableMessageShown = false;
                Progress.StartedMessageShown = false;
                Progress.TwentyFourHoursRemainingMessageShown = false;
                // The activation time is set last. Later calls then find it inside the window and
                // skip this block.
                Progress.ActivatedTime = TimeServer.GetTime();
                Progress.ActivatedLevel = progress.TotalLevelsCompleted;

                DataTrackingFireEvent("", "start");
            }

            if (changed)
            {
                The.ApplicationData.Save();
            }
        }

        /// <summary>
        /// Sends a meta/traveljar analytics event with the standard stat groups attached. When no
        /// city is given, the current city is used.
        /// </summary>
        public void DataTrackingFireEvent(string name, string action, int value = 0,
                                          City? city =null, string lvlTitle = null, int tier = 0,
                                          int levelVersion = 0)
        {
            city = city ?? The.Progress.GetCurrentCity();
            DataTracking.FireEvent("meta", "traveljar", name, action, value,
                new DataTracking.StandardStats(),
                new DataTracking.LocationStats(city, lvlTitle, tier, 0, "", "", 0, false, false, levelVersion, 0),
                new DataTracking.UserStats(),
                new DataTracking.BalanceStats(city),
                new DataTracking.FlagStats(),
                new DataTracking.ABTestStats(),
                new DataTracking.EventStats());
        }

        /// <summary>
        /// Polling task: each pass checks IsActive and then yields 1f. The first time it finds the
        /// event inactive with no end message recorded, it reports purchase or expire, records the
        /// message and stops. It also stops if the message was already recorded.
        /// </summary>
        public IEnumerator<object> TravelJarEndedFireEventTask()
        {
            while (true)
            {
                if (!IsActive())
                {
                    if (Progress.IsEventOverMessageShown())
                    {
                        break;
                    }

                    // A collect inside the current window means the run ended through a purchase;
                    // otherwise it is reported as expired.
                    bool purchased = Progress.GetCurrentUnlockRange()!.IsEffective(Progress.LastCollect);
                    DataTrackingFireEvent(purchased? "purchase" : "expire", "end");

                    Progress.SetEventOverMessageAsShown();
                    break;
                }

                yield return 1f;
            }
        }

        /// <summary>
        /// Follows the same priority as ShowDialogScreenIfRequired (full, purchasable, started,
        /// timed) but does not set the shown flags. It does set the per-session timed-check flag,
        /// so a later ShowDialogScreenIfRequired call in the same session skips the timed reminder.
        /// </summary>
        public bool ShouldShowDialogScreen()
        {
            var balance = Progress.Balance;
            if (!IsActive())
            {
                return false;
            }

            // Full requires exact equality with the maximum. A balance above the maximum falls
            // through to the purchasable check.
            if (!Progress.FullMessageShown && The.Config.TravelJarEnableFullJarDialogTrigger != 0 &&
                balance == The.Config.TravelJarMaximumBalance)
            {
                return true;
            }

            if (!Progress.PurchasableMessageShown && The.Config.TravelJarEnablePurchasableDialogTrigger != 0 &&
                balance >= The.Config.TravelJarMinimumBalance)
            {
                return true;
            }

            if (!Progress.StartedMessageShown && The.Config.TravelJarEnableStartDialogTrigger != 0)
            {
                return true;
            }

            if (
                !Progress.TwentyFourHoursRemainingMessageShown &&
                !TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession &&
                The.Config.TravelJarEnableTimedDialogTrigger != 0)
            {
                TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession = true;

                var now = TimeServer.GetTime();
                // The timed reminder triggers when fewer than 86400 s remain in the per-player
                // window. A window that has already ended also qualifies, because the difference
                // is negative.
                if ((Progress.GetCurrentUnlockRange()!.End - now).TotalSeconds < 24 * 3600)
                {
                    return true;
                }
            }
            
            // Marks the session check on this path too, so the timed test runs at most once per
            // session until ResetMessages clears the flag.
            TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession = true;

            return false;
        }

        /// <summary>
        /// Returns the dialog to open, or null. Each higher-priority branch also marks the
        /// lower-priority flags as shown, so a jar filled from zero produces the full screen once
        /// and none of the other dialogs.
        /// </summary>
        public Dialog ShowDialogScreenIfRequired()
        {
            var balance = Progress.Balance;
            if (!IsActive())
            {
                return null;
            }

            if (!Progress.FullMessageShown && The.Config.TravelJarEnableFullJarDialogTrigger != 0 &&
                balance == The.Config.TravelJarMaximumBalance)
            {
                Progress.PurchasableMessageShown = true;
                Progress.FullMessageShown = true;
                Progress.StartedMessageShown = true;
                TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession = true;
                // The screen's constructor also marks the start message as shown and the intro
                // tutorial as seen.
                return new TravelJarScreen();
            }

            if (!Progress.PurchasableMessageShown && The.Config.TravelJarEnablePurchasableDialogTrigger != 0 &&
                balance >= The.Config.TravelJarMinimumBalance)
            {
                Progress.PurchasableMessageShown = true;
                Progress.StartedMessageShown = true;
                TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession = true;
                return new TravelJarScreen();
            }

            if (!Progress.StartedMessageShown && The.Config.TravelJarEnableStartDialogTrigger != 0)
            {
                Progress.StartedMessageShown = true;
                TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession = true;
                return new TravelJarScreen();
            }

            if (
                !Progress.TwentyFourHoursRemainingMessageShown &&
                !TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession &&
                The.Config.TravelJarEnableTimedDialogTrigger != 0)
            {
                TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession = true;

                var now = TimeServer.GetTime();
                if ((Progress.GetCurrentUnlockRange()!.End - now).TotalSeconds < 24 * 3600)
                {
                    Progress.TwentyFourHoursRemainingMessageShown = true;
                    // Only the timed branch returns the smaller notification. Its Yes button opens
                    // the full screen.
                    return new TravelJarNotification(TravelJarScreen.Reason.TwentyFourHoursRemainingMessage);
                }
            }
            
            TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession = true;

            return null;
        }

        /// <summary>
        /// Clears every shown flag and the session flag, so the next ShowDialogScreenIfRequired
        /// call can pick the highest-priority dialog again.
        /// </summary>
        public void ResetMessages()
        {
            Progress.FullMessageShown = false;
            Progress.PurchasableMessageShown = false;
            Progress.FullMessageShown = false;
            Progress.StartedMessageShown = false;
            Progress.TwentyFourHoursRemainingMessageShown = false;
            TravelJarProgress.TwentyFourHoursRemainingMessageShownCheckedThisSession = false;
        }

        /// <summary>
        /// Turns a coin count into the animation name shared by the badge and the notification
        /// icon. With min 300 and max 1000: 0 gives Def, 150 gives Low, 500 gives Ready and 1000
        /// gives Full. Negative counts also give Def.
        /// </summary>
        public string GetRelevantState(int coins)
        {
            if (coins == The.Config.TravelJarMaximumBalance)
            {
                return "Full";
            }

            if (coins < The.Config.TravelJarMinimumBalance)
            {
                return coins > 0 ? "Low" : "Def";
            }

            return "Ready";
        }

        /// <summary>
        /// Adds at most one waiting task per widget. The tag keeps repeated clicks during the wait
        /// from queuing extra screens.
        /// </summary>
        public void BadgeClicked(Widget widget, Func<bool> canShowDialogs)
        {
            if (!widget.Tasks.AnyTagged("TravelJarBadgeClickedTask"))
            {
                widget.Tasks.Add(() => BadgeClickedTask(canShowDialogs), "TravelJarBadgeClickedTask");
            }
        }

        /// <summary>
        /// Yields each frame until the caller allows dialogs, then opens the screen.
        /// </summary>
        private IEnumerator<object> BadgeClickedTask(Func<bool> canShowDialogs)
        {
            while (!canShowDialogs())
            {
                yield return null;
            }

            new TravelJarScreen();
        }

        /// <summary>
        /// Reads the PiggyBank balance on the given GameProgress, not Progress.Balance. Buying is
        /// allowed at or above the minimum, so 300 is enough when the minimum is 300.
        /// </summary>
        public bool CanBuy(GameProgress progress)
        {
            return The.Config.TravelJarMinimumBalance <= progress.PiggyBankBalance;
        }

        /// <summary>
        /// Writes the progress flags when Progress is set, then the raw config values.
        /// </summary>
        protected override void FillDebugOverlay(Action<string> writeLine)
        {
            if (Progress != null)
            {
                writeLine($"Started message shown: {Progress.StartedMessageShown}");
                writeLine($"Full message shown: {Progress.FullMessageShown}");
                writeLine($"Purchasable message shown: {Progress.PurchasableMessageShown}");
                writeLine($"Twenty four hours remaining message shown: {Progress.TwentyFourHoursRemainingMessageShown}");
            }

            writeLine($"Unlock range: {The.Config.TravelJarUnlockRange}");
            writeLine($"Rewards: {The.Config.TravelJarRewards}");
            writeLine($"Duration: {The.Config.TravelJarDuration}");
            writeLine($"Show remaining time at: {The.Config.TravelJarShowRemainingTimeAt}");
            writeLine($"Silent timer after expiration: {The.Config.TravelJarSilentTimerAfterExpiration}");
            writeLine($"Silent timer after widthdraw: {The.Config.TravelJarSilentTimerAfterWithdraw}");
            writeLine($"Max widthdraws: {The.Config.TravelJarMaxWithdraws}");
            writeLine($"Default reward: {The.Config.TravelJarDefaultReward}");
            writeLine($"Minimum balance: {The.Config.TravelJarMinimumBalance}");
            writeLine($"Maximum balance: {The.Config.TravelJarMaximumBalance}");
            writeLine($"Level range: {The.Config.TravelJarLevelRange}");
            writeLine($"Save balance: {The.Config.TravelJarSaveBalance}");
            writeLine($"Show to payer: {The.Config.TravelJarShowToPayer}");
            writeLine($"Show to non-payer: {The.Config.TravelJarShowToNonPayer}");
            writeLine($"Payer cohorts: {The.Config.TravelJarPayersCohorts}");
            writeLine($"Non-payer cohorts: {The.Config.TravelJarNonPayersCohorts}");
            writeLine($"Kill switch: {The.Config.TravelJarKillSwitch}");
            writeLine($"Enable timed dialog trigger: {The.Config.TravelJarEnableTimedDialogTrigger}");
            writeLine($"Enable start dialog trigger: {The.Config.TravelJarEnableStartDialogTrigger}");
            writeLine($"Enable purchasable dialog trigger: {The.Config.TravelJarEnablePurchasableDialogTrigger}");
            writeLine($"Enable full jar dialog trigger: {The.Config.TravelJarEnableFullJarDialogTrigger}");
        }

        /// <summary>
        /// Map icon for the event. It loads its widget tree once, resizes the root each frame to
        /// follow the group's animated size, and on each Update refreshes the countdown, the
        /// balance counter and the jar state animation.
        /// </summary>
        public class Badge : EventBadge<TravelJar>
        {
            private Widget pg;
            private SimpleText timer;
            private Widget timerContainer;
            private Widget infiniteLivesBadge;
            private Widget balanceCounter;
            private string state;
            private bool isTimerShown;
            /// <summary>
            /// Set to false to stop Update from touching the counter and the jar state animation.
            /// </summary>
            public bool UpdateBalance = true;
            private City? city;
            private Widget travelJarGroup;
            /// <summary>
            /// Difference between the group's scaled height and the root height at load. OnUpdate
            /// keeps the root that much smaller than the group.
            /// </summary>
            private float sizeDelta;

            protected override string ButtonPath => "TravelJarGroup/TravelJar/BtnTravelJar";

            /// <summary>
            /// A null city skips the eligibility check in AllowedAtCity.
            /// </summary>
            public Badge(TravelJar travelJar, Action onClick, City? city = null) : base(travelJar)
            {
                this.city = city;
                this.onClick = onClick;
            }

            protected override void InitInternal()
            {
                Root = Node.Load<Widget>("Shell/Events/TravelJar/Badge");
                // The size is pinned at load. Root stays hidden until the group animation reaches
                // its Show or Def marker, or until Show is called.
                Root.MinMaxSize = Root.Size;
                Root.Visible = false;

                travelJarGroup = Root["TravelJarGroup"];
                Toolbox.LocalizeWidget(travelJarGroup);
                travelJarGroup.DefaultAnimation.Markers["Show"].CustomAction = () => Root.Visible = true;
                travelJarGroup.DefaultAnimation.Markers["Def"].CustomAction = () => Root.Visible = true;

                pg = travelJarGroup["TravelJar"];
                timer = travelJarGroup.Find<SimpleText>("TimeLeftToGet");
                timerContainer = travelJarGroup["TimeGroup"];
                infiniteLivesBadge = pg["InfiniteLives"];
                balanceCounter = pg["ValueGroup"];

                pg.RunAnimation("Def");
                timerContainer.RunAnimation("Hidden");
                // The counter is filled at load, so the badge shows the current balance before the
                // first Update.
                balanceCounter.Components.Get<CounterComponent>().SetCount(@event.Progress.Balance,
                    TextOverflowMode.Minimize);

                sizeDelta = travelJarGroup.Size.Y * travelJarGroup.Scale.Y - Root.Size.Y;
                travelJarGroup.Updated += OnUpdate;
            }

            protected override void OnClick()
            {
                onClick?.Invoke();
            }

            private void OnUpdate(float delta)
            {
                // Makes the root a square whose side is the group height times its X scale minus
                // sizeDelta. A height of 100, a scale of 1.2 and a delta of 20 give a side of 100.
                var width = travelJarGroup.Size.Y * travelJarGroup.Scale.X;
                Root.Size = Root.MinSize = Root.MaxSize = new Vector2(width - sizeDelta);
            }


            /// <summary>
            /// Showing needs the event active, the city eligible and the per-player window running.
            /// ShouldHide ignores the city, so a badge already shown stays until the event or the
            /// window ends.
            /// </summary>
            public override bool ShouldShow()
            {
                return @event.IsActive() && AllowedAtCity() && UnlockedByTime();
            }

            public override bool ShouldHide()
            {
                return !@event.IsActive() || !UnlockedByTime();
            }

            private bool AllowedAtCity()
            {
                bool result = true;
                if (city != null)
                {
                    result = city.Value.IsEligibleForTravelJar();
                }

                return result;
            }

            private bool UnlockedByTime()
            {
                return @event.Progress.GetCurrentUnlockRange()!.IsEffective(TimeServer.GetTime());
            }

            public override void Show()
            {
                travelJarGroup.Visible = true;
                Shown = true;
                Root.Visible = true;
                travelJarGroup.TryRunAnimation(showAni);
            }

            public override void ShowImmediately()
            {
                travelJarGroup.Visible = true;
                Shown = true;
                Root.Visible = true;
                travelJarGroup.TryRunAnimation(shownAni);
            }

            /// <summary>
            /// If no hide animation runs, visibility is dropped at once and the hide callback fires
            /// here. Otherwise both are left to the animation path.
            /// </summary>
            public override void Hide()
            {
                Shown = false;

                if (!TryRunHideAnimation(travelJarGroup.DefaultAnimation))
                {
                    travelJarGroup.Visible = false;
                    Root.Visible = false;
                    InvokeOnHide();
                }
            }

            /// <summary>
            /// Hides the group once the base shrink has finished.
            /// </summary>
            protected override IEnumerator<object> SizeReductionTask()
            {
                yield return base.SizeReductionTask();
                travelJarGroup.Visible = false;
            }

            public override TimeSpan GetTimeLeft()
            {
                var resultTimespan = @event.Progress.GetCurrentUnlockRange().TimeRemaining(TimeServer.GetTime());
                return resultTimespan;
            }

            /// <summary>
            /// Shows the countdown once the remaining time drops to TravelJarShowRemainingTimeAt
            /// seconds, updates it each frame, and hides it when the time runs out. With 86400 s
            /// configured, for example, the timer appears with one day left.
            /// </summary>
            public override void Update(float delta)
            {
                var leftTime = GetTimeLeft();
                var balance = @event.Progress.Balance;

                if (!isTimerShown)
                {
                    // The text is set when the timer first appears, so it is not blank while the
                    // show animation plays.
                    if (leftTime <= TimeSpan.FromSeconds(The.Config.TravelJarShowRemainingTimeAt))
                    {
                        timerContainer.RunAnimation("Show");
                        isTimerShown = true;
                        timer.Text = Toolbox.GetFormattedTime(leftTime);
                    }
                }
                else
                {
                    if (leftTime.TotalSeconds > 0)
                    {
                        timer.Text = Toolbox.GetFormattedTime(leftTime);
                    }
                    else
                    {
                        timerContainer.RunAnimation("Hidden");
                        isTimerShown = false;
                    }
                }

                if (UpdateBalance)
                {
                    balanceCounter.Components.Get<CounterComponent>().SetCount(balance, TextOverflowMode.Minimize);
                    SetState(GetRelevantState(balance));
                }

                infiniteLivesBadge.Visible = The.Config.___TravelJarInfiniteLivesRewardDuration > 0;
            }

            public string GetRelevantState(int coins)
            {
                return @event.GetRelevantState(coins);
            }

            public void RunSizeAnimation()
            {
                Root.RunAnimation("Start");
            }

            /// <summary>
            /// Transition animations on the coins child are used only for Def to Low, Low to Ready
            /// and Ready to Full. Any other change, such as Full to Def, jumps straight to the
            /// target animation on the jar, and only if that animation is not already running.
            /// </summary>
            public void SetState(string nextState)
            {
                if (state == "Def" && nextState == "Low")
                {
                    pg["Coins/TravelJar"].RunAnimation("ToLow");
                }
                else if (state == "Low" && nextState == "Ready")
                {
                    pg["Coins/TravelJar"].RunAnimation("ToNotFull");
                }
                else if (state == "Ready" && nextState == "Full")
                {
                    pg["Coins/TravelJar"].RunAnimation("ToFull");
                }
                else if (pg.CurrentAnimation != nextState)
                {
                    pg.RunAnimation(nextState);
                }

                state = nextState;
            }
        }

        /// <summary>
        /// Main jar dialog. It shows the balance, progress bar and price and starts the in-app
        /// purchase; on success it reports the collected amount and plays a coin flight before
        /// closing. It subscribes to the purchase callback in the constructor and unsubscribes in
        /// Close.
        /// </summary>
        public class TravelJarScreen : Dialog
        {
            /// <summary>
            /// TravelJarNotification handles only JarIsFullMessage, OneHourRemainingMessage and
            /// TwentyFourHoursRemainingMessage. Any other reason closes that dialog at once.
            /// </summary>
            public enum Reason
            {
                Unknown,
                MapIcon,
                JarIsFullMessage,
                OneHourRemainingMessage,
                Tutorial,
                TwentyFourHoursRemainingMessage,
                JarIsPurchasableMessage,
                JarIsStartedMessage
            }

            private readonly Widget coinsCounter;
            private readonly Widget description;
            private readonly SimpleText timer;
            private readonly Map map;
            private readonly Button buyBtn;
            private readonly Button cancelBtn;
            /// <summary>
            /// True from the start of a purchase until its callback. While true, CanCollect blocks
            /// a second purchase.
            /// </summary>
            private bool purchasing;
            /// <summary>
            /// Set when the jar was full on opening. It selects the full-jar variants of the
            /// purchase animation markers.
            /// </summary>
            private readonly bool isFull;
            private readonly GameProgress progress;
            private readonly ScoreUpdater coins;
            private readonly Widget[] flyingCoinsProtoWidgets;

            private TravelJar @event
            {
                get { return The.EventManager.TravelJar; }
            }

            public TravelJarScreen() : base("Shell/Events/TravelJar/TravelJarScreen")
            {
                // Opening the screen by any path marks the intro tutorial and the start message as
                // seen.
                TutorialTypeExtensions.SetAsShown(TutorialType.TravelJarIntro);
                @event.Progress.StartedMessageShown = true;

                progress = The.Progress;
                var winGroup = Root["WinGroup"];
                description = Root["DescriptionTextGroup"];
                timer = Root.Find<SimpleText>("TimeLeftToGet");

                coinsCounter = Root["CoinsCounterGroup"];
                coins = new ScoreUpdater(coinsCounter["CoinsAmount"]);
                coins.Set(The.Progress.Gold, true);

                // Five prototype coins. FlyingCoinsTask picks one at random for each flight, and
                // the prototypes themselves are hidden.
                flyingCoinsProtoWidgets = new Widget[5];
                var coinsIcon = Root["Coins/TravelJar"];
                flyingCoinsProtoWidgets[0] = coinsIcon["FlyingGoldScaled01"];
                flyingCoinsProtoWidgets[1] = coinsIcon["FlyingGoldScaled02"];
                flyingCoinsProtoWidgets[2] = coinsIcon["FlyingGoldScaled03"];
                flyingCoinsProtoWidgets[3] = coinsIcon["FlyingGoldScaled04"];
                flyingCoinsProtoWidgets[4] = coinsIcon["FlyingGoldScaled05"];

                foreach (var widget in flyingCoinsProtoWidgets)
                {
                    widget.Visible = false;
                }

                Toolbox.PrepareFlyingAnimationTemplate(Root["FlyingAnimation"], "FlyingGoldScaled", true);

                // Keeps the first visible Map dialog, if there is one, so RefreshCoins can update
                // its money display. Otherwise the field is null and that update is skipped.
                map = (Dialog.VisibleDialogs.FirstOrDefault(d => d is Map)) as Map;

                var balanceCounter = Root["ValueGroup"];
                if (The.Config.___TravelJarInfiniteLivesRewardDuration > 0)
                {
                    var infiniteLivesBadge = Root["InfiniteLivesBadge"];
                    var infiniteLivesRewardTimeLeft = infiniteLivesBadge.Find<SimpleText>("EffectTime");
                    infiniteLivesBadge.Visible = true;

                    infiniteLivesRewardTimeLeft.Text = Toolbox.GetFormattedTime(The.Config.___TravelJarInfiniteLivesRewardDuration, false, true);
                    infiniteLivesRewardTimeLeft.OverflowMode = TextOverflowMode.Minimize;
                }

                var text = description.Find<RichText>("DescriptionText");
                text.OverflowMode = TextOverflowMode.Minimize;
                // Chooses the description with the same thresholds as GetRelevantState.
                if (progress.PiggyBankBalance == The.Config.TravelJarMaximumBalance)
                {
                    isFull = true;
                    description.RunAnimation("Full");
                    text.Text = "[14579]The Piggy Bank is full! Open it to collect all earned coins!".Localize();
                }
                else if (progress.PiggyBankBalance >= The.Config.TravelJarMinimumBalance)
                {
                    description.RunAnimation("Ready");
                    text.Text = "[14580]Travel Jar is ready to buy!".Localize();
                }
                else
                {
                    description.RunAnimation(progress.PiggyBankBalance > 0 ? "Low" : "Def");
                    text.Text = "[14581]Open this piggy bank for a good price!\n Collect more than {0} bonus coins on regular levels".Localize(The.Config.TravelJarMinimumBalance);
                }

                // The deal tag is shown only while the deal is running and the jar is exactly
                // full.
                if (The.Config.___TravelJarDeal.IsEffective(TimeServer.GetTime()) && progress.PiggyBankBalance == The.Config.TravelJarMaximumBalance)
                {
                    winGroup.RunAnimation("Deal");
                    winGroup["DealTag"]["Discount"].Text = The.Config.___TravelJarDeal.GetLocalizedString();
                }
                else
                {
                    winGroup.RunAnimation("Def");
                }

                InitProgressBar();
                balanceCounter.Components.Get<CounterComponent>().SetCount(@event.Progress.Balance, TextOverflowMode.Minimize);

                Root["BtnCancel"].Clicked = Close;
                cancelBtn = Root.Find<Button>("BtnCancel");
                buyBtn = Root.Find<Button>("BtnOk");
                // The buy click first checks the network, then CanCollect, then that a price is
                // known. Only after all three does it lock Cancel, mark purchasing, record the
                // balance and start the store purchase.
                buyBtn.Clicked = () =>
                {
                    if (!Toolbox.IsNetworkAvailable())
                    {
                        new NoInternetConnectionDialog();
                        return;
                    }

                    if (!CanCollect() || Purchases.GetPrice(Purchases.TravelJarProductId).IsNullOrWhiteSpace())
                    {
                        return;
                    }

                    cancelBtn.Enabled = false;
                    purchasing = true;
                    @event.beforePurchaseBalance = @event.Progress.Balance;
                    Purchases.StartPurchase(Purchases.TravelJarProductId);
                };

                BFGPurchaseManager.ProductPurchased += Purchased;

                // Price loading runs as a task. Update re-checks the buy button and the timer
                // every frame.
                Root.Tasks.Add(PriceUpdateTask);
                Root.Updating += Update;
            }

            /// <summary>
            /// First yields 1 per pass until a network is available, then polls every frame until
            /// the store returns a non-empty price. It then switches the group to Connected and
            /// shows the price.
            /// </summary>
            private IEnumerator<object> PriceUpdateTask()
            {
                var priceGroup = buyBtn["PriceGroup"];
                priceGroup.RunAnimation("TryToConnect");
                var connected = Toolbox.IsNetworkAvailable();
                while (!connected)
                {
                    if (priceGroup.CurrentAnimation != "NotConnected")
                    {
                        priceGroup.RunAnimation("NotConnected");
                    }
                    yield return 1;
                    connected = Toolbox.IsNetworkAvailable();
                }
                string price;
                while ((price = Purchases.GetPrice(Purchases.TravelJarProductId)) == "")
                {
                    if (priceGroup.CurrentAnimation != "TryToConnect")
                    {
                        priceGroup.RunAnimation("TryToConnect");
                    }

                    yield return null;
                }
                priceGroup.RunAnimation("Connected");
                priceGroup.Find<SimpleText>("PriceValueGroup/Price").Text = price;
            }

            /// <summary>
            /// Acts only when the state changes, so calling it every frame from Update does not
            /// restart the animations.
            /// </summary>
            public void SetButtonState(bool enabled)
            {
                if (enabled && !buyBtn.Enabled)
                {
                    buyBtn.Enabled = true;
                    var priceGroup = buyBtn["PriceGroup"];
                    priceGroup["PriceValueGroup"].RunAnimation("Def");
                    priceGroup["NOConnectionIco"].RunAnimation("Def");
                    priceGroup["Spinner"].Color = new Color4(0, 100, 0);
                }
                else if (!enabled && buyBtn.Enabled)
                {
                    buyBtn.Enabled = false;
                    var priceGroup = buyBtn["PriceGroup"];
                    priceGroup["PriceValueGroup"].RunAnimation("Disabled");
                    priceGroup["NOConnectionIco"].RunAnimation("Disabled");
                    priceGroup["Spinner"].Color = new Color4(70, 87, 106);
                }
            }

            /// <summary>
            /// Places the minimum marker along the fill rectangle at the fraction min/max, and
            /// seeks the capacity animation between CapacityMin and CapacityMax by balance/max.
            /// With min 300, max 1000 and width 200 the marker sits 60 units in; a balance of 500
            /// seeks halfway.
            /// </summary>
            private void InitProgressBar()
            {
                var progressBar = Root["Capacity"];
                var coins2 = progressBar["Coins2"];
                var fillRectAABB = progressBar["FillRect"].CalcAABBInSpaceOf(progressBar);
                coins2.Position = new Vector2(
                    fillRectAABB.A.X + fillRectAABB.Width * The.Config.TravelJarMinimumBalance / The.Config.TravelJarMaximumBalance,
                    coins2.Position.Y);

                // The cast comes before the division, so the ratio keeps its fraction. A maximum
                // of zero would give infinity or NaN.
                var fillMaxCoefficient = (float)@event.Progress.Balance / The.Config.TravelJarMaximumBalance;

                progressBar.DefaultAnimation.Time =
                    progressBar.DefaultAnimation.Markers["CapacityMin"].Time +
                    (progressBar.DefaultAnimation.Markers["CapacityMax"].Time -
                     progressBar.DefaultAnimation.Markers["CapacityMin"].Time) * fillMaxCoefficient;

                var value2 = progressBar["Value2"];
                var value1 = progressBar["Value1"];
                value2.Text = The.Config.TravelJarMinimumBalance.ToString();
                value2.Position = new Vector2(coins2.Position.X, value2.Position.Y);
                value1.Text = The.Config.TravelJarMaximumBalance.ToString();
            }

            /// <summary>
            /// Handles every store result. It clears purchasing and withdraws only on success for
            /// this product; any other result, including other products, re-enables Cancel.
            /// </summary>
            private void Purchased(bool isSuccess, string productId, string transactionId, bool restoring = false)
            {
                purchasing = false;

                if (isSuccess && productId == Purchases.TravelJarProductId)
                {
                    Withdraw();
                }
                else
                {
                    cancelBtn.Enabled = true;
                }
            }

            /// <summary>
            /// Reports the pre-purchase balance as collected gold to analytics and the economy
            /// tracker, starts the coin animation, and clears the full flag so a refilled jar can
            /// trigger the full dialog again.
            /// </summary>
            private void Withdraw()
            {
                var city = The.Progress.GetCurrentCity();
                DataTracking.FireEventCollectGold(@event.beforePurchaseBalance, "travel_jar", city, "", 0);
                EconomyTracker.NewEvent("travel_jar", EconomyTracker.EconomyEventType.CustomEvent,
                    new Resources {Gold = @event.beforePurchaseBalance}, city, The.Progress);
                Root.Tasks.Add(RunAnimationTask());
                @event.Progress.FullMessageShown = false;
            }

            /// <summary>
            /// Waits 0.5, hooks the coin flight and the close onto the description animation
            /// markers, then starts the buy animation. Full and not-full jars use separate marker
            /// names.
            /// </summary>
            private IEnumerator<object> RunAnimationTask()
            {
                yield return 0.5f;
                description.DefaultAnimation.Markers[isFull ? "CoinsFlyFull" : "CoinsFly"].CustomAction =
                    () =>
                    {
                        coinsCounter.RunAnimation("Show");
                        RunNewCoinsAnimation();
                    };
                description.DefaultAnimation.Markers[isFull ? "StopFull" : "Stop"].CustomAction = Close;
                description.RunAnimation(isFull ? "BuyFull" : "BuyNotFull");
                while (!IsTopDialog())
                {
                    yield return null;
                }
                yield return 0.3f;
            }

            private void RunNewCoinsAnimation()
            {
                Root.Tasks.Add(FlyingCoinsTask(25));
            }

            /// <summary>
            /// Launches count coins from FxFrom to CoinsIcon, each one layer above the container,
            /// with a random wait of 0 or 0.01 between launches. The coin total refreshes only when
            /// the first coin arrives.
            /// </summary>
            private IEnumerator<object> FlyingCoinsTask(int count)
            {
                var flyingEffectContainer = Root["FlyingAnimation"];
                var source = Root["FxFrom"];
                var target = Root["CoinsIcon"];
                var layer = flyingEffectContainer.GetEffectiveLayer() + 1;
                var firstReached = false;
                var t = new List<float> {0, 0.01f};
                for (int i = 0; i < count; i++)
                {
                    var effectWidget = Toolbox.Random(flyingCoinsProtoWidgets);
                    yield return Toolbox.Random(t);
                    var splineEffect = Toolbox.SetupSplineEffect(effectWidget, source, target,
                        () =>
                        {
                            if (!firstReached)
                            {
                                RefreshCoins();
                            }

                            firstReached = true;
                        });
                    splineEffect["MarbleGroup"].RunAnimation("Start");
                    splineEffect.Layer = layer;
                }
            }

            /// <summary>
            /// Gold is re-read at refresh time, so the counter shows whatever has been credited by
            /// then.
            /// </summary>
            private void RefreshCoins()
            {
                coins.Set(The.Progress.Gold);
                map?.RefreshMoneyAndResources();
            }

            private bool CanCollect()
            {
                return !purchasing && @event.CanBuy(progress);
            }

            /// <summary>
            /// Keeps the buy button in step with CanCollect and closes the dialog once the
            /// per-player window has passed.
            /// </summary>
            private void Update(float delta)
            {
                SetButtonState(CanCollect());

                var timeLeft = @event.Progress.GetCurrentUnlockRange().TimeRemaining(TimeServer.GetTime());
                timer.Text = ("[8171]Time left: {0}").Localize(Toolbox.GetFormattedTime(timeLeft));

                if (timeLeft.TotalSeconds < 0)
                {
                    Close();
                }
            }

            /// <summary>
            /// Unsubscribes after the base close, so the static purchase event stops referencing
            /// this screen.
            /// </summary>
            public override void Close()
            {
                base.Close();
                BFGPurchaseManager.ProductPurchased -= Purchased;
            }
        }

        /// <summary>
        /// Small reminder dialog chosen by reason. Unhandled reasons close it in the constructor
        /// before any buttons or updates are wired.
        /// </summary>
        public sealed class TravelJarNotification : Dialog
        {
            private readonly SimpleText timer;

            private TravelJar @event
            {
                get { return The.EventManager.TravelJar; }
            }

            public TravelJarNotification(TravelJarScreen.Reason reason) : base("Shell/Events/TravelJar/TravelJarFullNotification")
            {
                var balance = Root.Find<SimpleText>("Value");
                timer = Root.Find<SimpleText>("TimeLeftToGet");
                Root["ValueGroup"].Components.Get<CounterComponent>().SetCount(@event.Progress.Balance, TextOverflowMode.Minimize);
                switch (reason)
                {
                    case TravelJarScreen.Reason.JarIsFullMessage:
                        Root["Dialog"].RunAnimation("Full");
                        break;
                    case TravelJarScreen.Reason.OneHourRemainingMessage:
                        Root["Dialog"].RunAnimation("1Hour");
                        break;
                    case TravelJarScreen.Reason.TwentyFourHoursRemainingMessage:
                        Root["Dialog"].RunAnimation("24Hours");
                        break;
                    default:
                        Close();
                        return;
                }

                Root.Updating += Update;
                // Yes closes the reminder and opens the main screen.
                Root["BtnYes"].Clicked = () =>
                {
                    Close();
                    new TravelJarScreen();
                };
                Root["BtnCancel"].Clicked = Close;
                // The icon state uses The.Progress.PiggyBankBalance, while the counter above uses
                // Progress.Balance.
                Root["TravelJarIcon"].RunAnimation(GetRelevantState(The.Progress.PiggyBankBalance));
            }

            /// <summary>
            /// Same timer text and auto-close as the main screen: it closes once the per-player
            /// window has passed.
            /// </summary>
            private void Update(float delta)
            {
                var timeLeft = @event.Progress.GetCurrentUnlockRange().TimeRemaining(TimeServer.GetTime());
                timer.Text = ("[8171]Time left: {0}").Localize(Toolbox.GetFormattedTime(timeLeft));

                if (timeLeft.TotalSeconds < 0)
                {
                    Close();
                }
            }

            public string GetRelevantState(int coins)
            {
                return @event.GetRelevantState(coins);
            }
        }
    }
}

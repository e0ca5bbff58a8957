/*
 * Dialog that promotes the event's score multiplier. UpdateStatus picks one of five states from
 * the event's trial and paid multiplier state and the stored progress: trial active, paid active,
 * free, trial inactive or paid inactive. It sets the matching animation and text, or closes the
 * dialog when none applies. While a multiplier is active, a tagged timer task counts down the
 * current range. A separate task refreshes the buy button price every frame. The constructor
 * subscribes to purchase and network events; Close(bool) unsubscribes them, reports the choice and
 * the hide flag to the caller, and the closing flag blocks a second close or further checkbox
 * toggles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Testing;
using Match.Tutorial;
using TravelMatch.Types.Sam;


namespace Match.DecorativeEvents;


partial class DecorativeEvent
{
    public class DecorativeEventMultiplierPromoDialog : Dialog
    {
        /// <summary>
        /// Tag used to find the countdown task so that it can be stopped and restarted without
        /// running twice.
        /// </summary>
        private readonly object updateTimerTaskTag = new();
        private CloseHandler onClose;
        private bool closing;
        /// <summary>
        /// Toggled by the hide-reminder checkbox and passed to onClose when the dialog closes.
        /// </summary>
        private bool hideRemainder;

        /// <summary>
        /// Read by UpdateSlotPrice; set once here and then kept current by NetworkStatusHandler.
        /// </summary>
        private bool networkAvailable;

        private DecorativeEvent @event;
        private DecorativeEventProgress progress;

        /// <summary>
        /// Snapshots taken at construction that pick between the "Activate" and "Active"
        /// animations. Example: if the trial starts from inside this dialog, the first update plays
        /// TrialActivate and then sets the flag, so later updates play TrialActive.
        /// </summary>
        private bool isMultiplierActive;
        private bool isTrialMultiplierActive;

        public DecorativeEventMultiplierPromoDialog(
            DecorativeEventProgress progress,
            DecorativeEvent @event,
            CloseHandler onClose,
            bool showReminderCheckbox = true)
            : base(GetDialogPath(progress), "Show")
        {
            // Any opening of this dialog counts as having seen the multiplier tutorial.
            TutorialType.DecorativeEventMultiplier.SetAsShown();

            this.onClose = onClose;
            this.@event = @event;
            this.progress = progress;

            isMultiplierActive = @event.IsMultiplierActive(TimeServer.GetTime());
            isTrialMultiplierActive = @event.IsTrialMultiplierActive(TimeServer.GetTime());

            // Runs before the buttons are wired, and its last branch can close the dialog right
            // away.
            UpdateStatus();

            Root["BtnClose"].Clicked = () => Close(false);
            Root["BtnOk"].Clicked = () => Close(false);

            var hideReminderCheckGroup = Root["HideReminderCheckGroup"];
            hideReminderCheckGroup.Visible = showReminderCheckbox;
            var hideReminderCheck = hideReminderCheckGroup["Check"];
            hideReminderCheckGroup["BtnCheck"].Clicked = () =>
            {
                // Ignores taps while closing or while the check animation is still playing, so
                // quick taps cannot leave the flag out of step with what is shown.
                if (closing || hideReminderCheck.DefaultAnimation.IsRunning)
                {
                    return;
                }
                hideRemainder = !hideRemainder;
                hideReminderCheck.RunAnimation(hideRemainder ? "Check" : "Uncheck");
            };

            networkAvailable = Toolbox.IsNetworkAvailable();
            NetworkMonitor.NetworkStatusChanged += NetworkStatusHandler;

            // Shows the price at once; PriceWatcher then refreshes it each frame.
            UpdateSlotPrice(Root["BtnBuy"], Purchases.GetPrice(The.EventManager.DecorativeEvent.GetMultiplierIAP()));

            Root.Tasks.Add(PriceWatcher(Root["BtnBuy"], The.EventManager.DecorativeEvent.GetMultiplierIAP()));

            Root["BtnBuy"].Clicked = () =>
            {
                if (@event.IsMultiplierEnabled())
                {
                    Purchases.StartPurchase(The.EventManager.DecorativeEvent.GetMultiplierIAP());
                }
            };
            Root["BtnTrial"].Clicked = () =>
            {
                if (@event.IsTrialMultiplierEnabled())
                {
                    var now = TimeServer.GetTime();
                    var time = The.Config.DecorativeEventTrialMultiplierActiveTime;
                    // The trial length is capped by the time left in the event. Example: 7200 s
                    // configured with 1800 s left gives a range of 30 minutes.
                    var secondsLeft = (int)@event.GetTimeLeft().TotalSeconds;
                    time = Math.Min(time, secondsLeft);
                    progress.TrialMultiplierUnlockRange = new UnlockRange
                    {
                        Begin = now,
                        End = now.AddSeconds(time)
                    };
                    // trigger progress save
                    The.Progress.GetCurrentCity();
                }

                // Runs even when the trial is not enabled, so the shown state always matches the
                // current progress.
                UpdateStatus();
            };

            BFGPurchaseManager.ProductPurchased += PurchaseHandler;
        }

        private void RestartUpdateTimerTask()
        {
            Root.Tasks.StopByTag(updateTimerTaskTag);
            // Stops any running countdown before adding a new one, and Advance(0) steps the new
            // task once right away so the timer text is filled in without waiting a frame.
            Root.Tasks.Add(UpdateTimerTask, updateTimerTaskTag).Advance(0);
        }
        private void PurchaseHandler(bool success, string id, string transactionId, bool restoring)
        {
            // Purchases of other products are ignored.
            if (success && Purchases.DecorativeEventMultiplierProductIds.Contains(id))
            {
                progress.WasMultiplierPurchased = true;
                UpdateStatus();
            }
        }
        private void NetworkStatusHandler(bool isActive) => networkAvailable = isActive;
        private void UpdateStatus()
        {
            var now = TimeServer.GetTime();
            if (@event.IsMultiplierActive(now))
            {
                // The trial state is chosen only when the trial was not active earlier and the
                // time is inside the paid range or a cheat forces it; otherwise a paid flag on the
                // progress selects the paid state, and anything else is shown as free.
                if (!@event.WasTrialMultiplierActive(now) &&
                    (@event.MultiplierPaidUnlockRange.IsEffectiveInclusive(now) ||
                     @event.IsTrialMultiplierForcedByCheat()))
                {
                    Root.RunAnimation(isTrialMultiplierActive ? "TrialActive" : "TrialActivate", "Multiplier");
                    isTrialMultiplierActive = @event.IsTrialMultiplierActive(now);
                    Logger.Write($"[DecorativeEventMultiplierPromoDialog]: TrialActive");
                    Root["Content/Text"].Text = @event.GetTrialMultiplierActivePromoText();
                }
                else if (progress.PaidMultiplier)
                {
                    Root.RunAnimation(isMultiplierActive ? "Active" : "Activate", "Multiplier");
                    isMultiplierActive = @event.IsMultiplierActive(now);
                    Logger.Write($"[DecorativeEventMultiplierPromoDialog]: Active");
                    Root["Content/Text"].Text = @event.GetPaidMultiplierActivePromoText();
                }
                else
                {
                    Root.RunAnimation("Free", "Multiplier");
                    Logger.Write($"[DecorativeEventMultiplierPromoDialog]: Free");
                    Root["Content/Text"].Text = @event.GetFreeMultiplierActivePromoText();
                }

                // UpdateStatus is called from several places, so the countdown starts only when
                // none is running.
                if (!Root.Tasks.AnyTagged(updateTimerTaskTag))
                {
                    RestartUpdateTimerTask();
                }
            }
            else if (@event.IsTrialMultiplierEnabled() && !@event.WasTrialMultiplierActive(now))
            {
                Root.RunAnimation("TrialInactive", "Multiplier");
                Logger.Write($"[DecorativeEventMultiplierPromoDialog]: TrialInactive");
                var promoTextWidget = (IText)Root["Content/Text"];
                var trialPriceTextWidget = (IText)Root["BtnTrial/Price"];

                promoTextWidget.Text = @event.GetTrialMultiplierInactivePromoText();

                // The int cast truncates: 7200 s gives 2 hours and 5400 s gives 1.
                var trialHoursLeft = (int)TimeSpan.FromSeconds(@event.config.TrialMultiplierActiveTime).TotalHours;
                promoTextWidget.SetLocalizeArguments(Toolbox.FormatHours(trialHoursLeft));
                trialPriceTextWidget.SetLocalizeArguments(trialHoursLeft.ToString());
            }
            else if (@event.IsMultiplierEnabled() || @event.IsPaidMultiplierForcedByCheat())
            {
                Root.RunAnimation("Inactive", "Multiplier");
                Logger.Write($"[DecorativeEventMultiplierPromoDialog]: Inactive");

                // Example: with MultiplierPaidIncreaseTimerFor at 86400 s and 3600 s left in the
                // event, the "less time left than will be added" text is used instead of the
                // prolong or inactive text.
                if (@event.GetTimeLeft().TotalSeconds < @event.config.MultiplierPaidIncreaseTimerFor)
                {
                    Root["Content/Text"].Text = @event.GetPaidMultiplierInactiveWhenLeftTimeLessThanWillBeAddedPromoText();
                }
                else if (@event.IsTrialMultiplierEnabled() || progress.WasMultiplierPurchased)
                {
                    Root["Content/Text"].Text = @event.GetPaidMultiplierProlongPromoText().Localize(
                        Toolbox.FormatHours((int)TimeSpan.FromSeconds(@event.config.MultiplierPaidIncreaseTimerFor).TotalHours));
                }
                else
                {
                    Root["Content/Text"].Text = @event.GetPaidMultiplierInactivePromoText().Localize(
                        Toolbox.FormatHours((int)TimeSpan.FromSeconds(@event.config.MultiplierPaidIncreaseTimerFor).TotalHours));
                }
            }
            else
            {
                Logger.Write($"[DecorativeEventMultiplierPromoDialog]: Inactive and not in paid multiplier time range and not trial, so closing dialog");
                // Reached when no multiplier is active, no trial is available and the paid
                // multiplier is neither enabled nor forced.
                Close();
            }
        }

        private IEnumerator<object> UpdateTimerTask()
        {
            var timerWidget = Root["TimeLeftToGet"];
            while (true)
            {
                // Counts down the trial range while the trial is active, and the paid range
                // otherwise.
                var currentProgress = @event.IsTrialMultiplierActive(TimeServer.GetTime())
                    ? progress.TrialMultiplierUnlockRange.Value
                    : progress.MultiplierUnlockRange;
                var timeLeft = currentProgress.End - TimeServer.GetTime();
                if (timeLeft < TimeSpan.Zero)
                {
                    timeLeft = TimeSpan.Zero;
                    // Once the range has passed, the status is chosen again and this countdown
                    // ends.
                    UpdateStatus();
                    yield break;
                }
                timerWidget.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
                // Yields one step per frame, so the text updates every frame.
                yield return null;
            }
        }
        private static string GetDialogPath(DecorativeEventProgress progress) => GetFolderPath(progress) + "/MultiplierPromoDialog";

        protected override bool HandleAndroidBackButton()
        {
            // The back button closes the dialog as declined and is always consumed.
            Close(false);
            return true;
        }

        private IEnumerator<object> PriceWatcher(Widget slot, string productId)
        {
            var price = Purchases.GetPrice(productId);
            // Polls every frame, so a price that arrives after the dialog opened is still shown.
            while (true)
            {
                yield return null;
                price = Purchases.GetPrice(productId);
                UpdateSlotPrice(slot, price);
            }
        }
        private void UpdateSlotPrice(Widget slot, string price)
        {
            if (slot == null)
            {
                return;
            }
            var priceGroup = slot.TryFind<Widget>("PriceGroup");
            if (priceGroup == null)
            {
                return;
            }
            // Being offline takes priority over any price; online with an empty price shows
            // TryToConnect.
            if (!networkAvailable)
            {
                priceGroup.SwitchAnimation("NotConnected");
            }
            else if (price.IsNullOrWhiteSpace())
            {
                priceGroup.SwitchAnimation("TryToConnect");
            }
            else
            {
                priceGroup.SwitchAnimation("Connected");
                var priceWidget = priceGroup["Price"] as IText;
                priceWidget.Text = price;
                priceWidget.OverflowMode = TextOverflowMode.Minify;
            }
        }

        public delegate void CloseHandler(bool accepted, bool hideRemainder);

        public void Close(bool accepted)
        {
            // Unsubscribes from purchase and network events before reporting to onClose, so no
            // handler of this dialog runs after it is closed.
            if (closing)
            {
                return;
            }
            BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
            NetworkMonitor.NetworkStatusChanged -= NetworkStatusHandler;
            onClose?.Invoke(accepted, hideRemainder);
            closing = true;
            Close();
        }
    }
}

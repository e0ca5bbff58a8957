/*
 * Promo dialog for the decorative event. OK reports accepted and the close button reports
 * declined, both through onClose together with the hide-reminder flag. The checkbox and close
 * button are visible only after the main or welcome tutorial has been shown. A progress reload
 * closes the dialog without reporting. Every close path goes through the overridden Close, which
 * marks the promo as shown.
 */
using System;
using Lime;
using Match.Testing;
using Match.Tutorial;
using TravelMatch.Types.Sam;


namespace Match.DecorativeEvents;


partial class DecorativeEvent
{
    public class DecorativeEventPromoDialog : Dialog
    {
        private readonly CloseHandler onClose;
        private bool closing;
        private bool hideRemainder;

        public DecorativeEventPromoDialog(
            DecorativeEventProgress progress,
            CloseHandler onClose)
            : base(GetPromoDialogPath(progress), "Show")
        {
            _ = The.EventManager.DecorativeEvent;
            Root.RunAnimation("Inactive", "Multiplier");

            this.onClose = onClose;

            Root["BtnClose"].Clicked = () => Close(false);
            Root["BtnOk"].Clicked = () => Close(true);

            // Before either tutorial has been shown, both the hide checkbox and the close button
            // are hidden.
            var showReminderCheckbox = TutorialType.DecorativeEventMainTutorial.IsShown() || TutorialType.DecorativeEventWelcome.IsShown();

            var decsWidget = Root["Content"];

            var hideReminderCheckGroup = Root["HideReminderCheckGroup"];
            hideReminderCheckGroup.Visible = showReminderCheckbox;
            var hideReminderCheck = hideReminderCheckGroup["Check"];
            hideReminderCheckGroup["BtnCheck"].Clicked = () =>
            {
                // Ignores taps while closing or while the check animation is still running, so the
                // flag matches what is shown.
                if (closing || hideReminderCheck.DefaultAnimation.IsRunning)
                {
                    return;
                }
                hideRemainder = !hideRemainder;
                hideReminderCheck.RunAnimation(hideRemainder ? "Check" : "Uncheck");
            };

            Root["Sam"].TryRunAnimation("Joy", speed: 0);

            The.SocialManager.ProgressLoaded += ProgressLoaded;

            if (Root.TryFind<Button>("BtnClose", out var closeButton))
            {
                closeButton.Visible = showReminderCheckbox;
            }
        }

        /// <summary>
        /// Closes through the parameterless Close, so onClose is not called when progress is
        /// reloaded.
        /// </summary>
        private void ProgressLoaded(bool manual)
        {
            if (closing)
            {
                return;
            }

            Close();
        }

        protected override bool HandleAndroidBackButton()
        {
            // When debug data exists with ForceCloseDialogOnBackButton off, the back press is
            // consumed but the dialog stays open.
            if (DebugData.TryGetInstance(out var data) && !data.ForceCloseDialogOnBackButton)
            {
                return true;
            }

            if(Toolbox.QAEnvironment())
            {
                // In the QA environment, backing out also marks the event dialog as seen.
                The.Progress.DecorativeEventData.CurrentProgress.EventDialogSeen = true;
            }
            
            Close(false);
            return true;
        }

        public delegate void CloseHandler(bool accepted, bool hideRemainder);

        /// <summary>
        /// Sets closing first so that ProgressLoaded and Close(bool) do nothing afterwards.
        /// </summary>
        public override void Close()
        {
            closing = true;
            The.SocialManager.ProgressLoaded -= ProgressLoaded;

            The.Progress.DecorativeEventData.CurrentProgress.EventPromoShown = true;
            base.Close();
        }

        public void Close(bool accepted)
        {
            if (closing)
            {
                return;
            }
            // Reports to the caller before the dialog closes.
            onClose?.Invoke(accepted, hideRemainder);
            Close();
        }

        private static string GetPromoDialogPath(DecorativeEventProgress progress) => GetFolderPath(progress) + "/PromoDialog";
    }
}

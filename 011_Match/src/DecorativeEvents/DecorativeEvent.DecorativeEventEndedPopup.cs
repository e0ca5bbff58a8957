/*
 * Decides when to show the dialog that closes out a decorative event and shows it. It shows only
 * if assets are available, the end message has not yet been shown, and the event is either past
 * its unlock range or completed after the passport was opened on the event page. ShowTask clears
 * that passport flag and opens the completed dialog, marking the bonus as gained when the progress
 * is completed.
 */
using System;
using System.Collections.Generic;
using TravelMatch.Types.Sam;


namespace Match.DecorativeEvents;


partial class DecorativeEvent
{
    public class DecorativeEventEndedPopup : EventEndedPopup<DecorativeEvent>
    {
        public DecorativeEventEndedPopup(DecorativeEvent @event) : base(@event)
        {
            CheckOnce = false;
        }

        public override PopupProgress GetPopupProgress() => null;

        protected override bool ShouldShowInternal(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
        {
            var progress = The.Progress.DecorativeEventData.CurrentProgress;
            // Worked case: while still inside the unlock range, a completed event shows only after
            // the passport was opened with the event page. Once the range has passed, only a
            // forced disable, missing progress or an end message already shown can block it.
            if (@event.disabledForcefully || progress == null || progress.EndMessageShown || (progress.UnlockRange.IsEffective(now) && (!progress.IsCompleted || !PassportDialog.WasPassportOpenedWithDecorativeEventPage)))
            {
                return false;
            }

            return @event.IsAssetsAvailable(progress);
        }

        public override IEnumerator<object> ShowTask()
        {
            var progress = The.Progress.DecorativeEventData.CurrentProgress;
            var bonusGained = progress.IsCompleted;

            // Reset so that a later check inside the range needs the passport to be opened again.
            PassportDialog.WasPassportOpenedWithDecorativeEventPage = false;

            var dialog = @event.ShowEventCompletedDialog(progress, bonusGained);
            if (dialog != null)
            {
                yield return dialog.WaitForDisappear();
            }
        }
    }
}

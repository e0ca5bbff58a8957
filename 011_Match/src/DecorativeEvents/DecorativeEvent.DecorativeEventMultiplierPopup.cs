/*
 * Decides whether the multiplier promo popup should show and opens the promo dialog. ShouldShow
 * checks in order: event enabled, multiplier enabled, guardians, then live and active progress.
 * While a multiplier is active it shows unless the omission date falls inside the current trial or
 * paid unlock range. Otherwise it shows only inside the configured paid range. When the player
 * ticks the hide box, ShowTask records the omission date, which hides the popup for the rest of
 * that range.
 */
using System;
using System.Collections.Generic;
using TravelMatch.Types.Sam;


namespace Match.DecorativeEvents;


partial class DecorativeEvent
{
    public class DecorativeEventMultiplierPopup: EventPopup<DecorativeEvent>
    {
        public DecorativeEventMultiplierPopup(DecorativeEvent decorativeEvent) : base(decorativeEvent)
        {
        }
        
        public override PopupProgress GetPopupProgress()
        {
            return The.Progress.DecorativeEventData.CurrentProgress?.MultiplierPopupProgress;
        }

        public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
        {
            if (!@event.IsEnabled())
            {
                return false;
            }

            if (!@event.IsMultiplierEnabled())
            {
                return false;
            }
            
            if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
            {
                return false;
            }

            var progress = The.Progress.DecorativeEventData.CurrentProgress;
            if (progress == null || @event.IsCompleted(progress) || !@event.IsActiveInGameProgress(progress))
            {
                return false;
            }
            
            // Example: if the player hid the reminder at a moment inside MultiplierUnlockRange,
            // IsEffective on that omission date is true, so the popup stays hidden; once a new
            // range begins that does not contain the date, it shows again.
            if (@event.IsMultiplierActive(now))
            {
                return @event.IsTrialMultiplierActive(now)
                    ? !progress.TrialMultiplierUnlockRange.Value.IsEffective(progress.MultiplierPopupProgress.OmissionDate)
                    : !progress.MultiplierUnlockRange.IsEffective(progress.MultiplierPopupProgress.OmissionDate);
            }
            
            // Outside an active multiplier, the popup needs the current time inside the paid range
            // and must not have been hidden during that same range.
            return @event.config.MultiplierPaidUnlockRange.IsEffective(now) &&
                   !@event.config.MultiplierPaidUnlockRange.IsEffective(progress.MultiplierPopupProgress.OmissionDate);
        }

        public override IEnumerator<object> ShowTask()
        {
            var progress = The.Progress.DecorativeEventData.CurrentProgress;
            
            if (@event.IsAssetsAvailable(progress))
            {
                var dialog = new DecorativeEventMultiplierPromoDialog(progress, @event, (accepted, hideRemainder) =>
                {
                    if (hideRemainder)
                    {
                        // GetPopupProgress reads the current progress again, so the date lands on
                        // MultiplierPopupProgress.
                        GetPopupProgress().OmissionDate = TimeServer.GetTime();
                    }
                });

                yield return dialog.WaitForDisappear();
            }
        }
    }
}

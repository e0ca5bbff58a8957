/*
 * Debug overlay showing the player's payer grade, when it was last updated, the player type,
 * revenue counted toward the current grade, and the time left until the grade is next updated.
 */
using System;
using Match.Overlay.Modes;

namespace Match.Overlay.Modes
{
    public class PayerGradeOverlay : OverlayMode
    {
        public PayerGradeOverlay() : base("PayerGradeOverlay")
        {
        }
        
        public override void Update(float delta)
        {
            AddInfoString($"Current grade: {The.Progress.PurchasesProgress.PayerGrade}");
            AddInfoString($"Grade was updated last time: {The.Progress.PurchasesProgress.LastTimeUpdatedPayerGrade.DateTime}");
            AddInfoString($"Current player type: {PlayerSegmentator.GetPlayerType()}");
            
            // The update frequency depends on the grade value, so without a grade there is nothing
            // to count down to.
            if (!The.Progress.PurchasesProgress.PayerGrade.HasValue)
            {
                AddInfoString("Time left to update payer grade: Payer has no grade");
                return;
            }

            var recurringPurchaseRevenue = The.Progress.PurchasesProgress.GetRevenueForCurrentGrade();
            var adRevenue = The.Progress.AdvertisementProgress.GetRevenueForCurrentGrade();
            AddInfoString($"Ads revenue: {adRevenue}");
            AddInfoString($"Recurring purchases revenue: {recurringPurchaseRevenue}");
            
            // Remaining time is last update plus the grade's update frequency, minus now. For
            // example, last update 10:00, frequency 24h, now 20:00 gives 14h.
            var timeSinceLastUpdate =
                (DateTime)The.Progress.PurchasesProgress.LastTimeUpdatedPayerGrade - TimeServer.GetTime() +
                Purchases.GetPayerGradeUpdateFrequency(The.Progress.PurchasesProgress.PayerGrade.Value);

            // An overdue update would give a negative span, so it shows zero instead.
            if (timeSinceLastUpdate < TimeSpan.Zero)
            {
                timeSinceLastUpdate = TimeSpan.Zero;
            }

            // The countdown is shown only when server time is in use; otherwise a fixed message
            // replaces it.
            var timeToDisplay = TimeServer.IsUsingServerTime() ? timeSinceLastUpdate.ToString() : "You are offline or not using time server";
            AddInfoString($"Time left to update payer grade: {timeToDisplay}");
        }
    }
}

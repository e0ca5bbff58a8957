/*
 * Shows the repurchase and conversion model estimates, followed by six values taken from player
 * progress.
 */
using System;
using Match.Analytics.Models;

namespace Match.Overlay.Modes
{
    using Utility = Match.Analytics.Models.Utility;

    public class IAPPrediction : OverlayMode
    {
        public IAPPrediction() : base("IAPPrediction")
        {
        }

        public override void Update(float delta)
        {
            // Server time is read once, so both estimates and the days-from-purchase value use the
            // same instant.
            var time = TimeServer.GetTime();
            AddInfoString($"RepurchaseModel: {RepurchaseModel.GetEstimation(The.Progress, time)}");
            AddInfoString($"ConversionModel: {ConversionModel.GetEstimation(The.Progress, time)}");

            // Utility here is the analytics models class chosen by the alias; of these six values
            // only days-from-purchase takes the time.
            AddInfoString($"active_days_perc: {Utility.GetActiveDaysPerc(The.Progress)}");
            AddInfoString($"days_from_purchase: {Utility.GetDaysFromPurchase(The.Progress, time)}");
            AddInfoString($"purchases_per_day: {Utility.GetPurchasesPerDay(The.Progress)}");
            AddInfoString($"progress: {Utility.GetProgress(The.Progress)}");
            AddInfoString($"purchases_count: {Utility.GetPurchasesCount(The.Progress)}");
            AddInfoString($"active_days_count: {Utility.GetActiveDays(The.Progress)}");
        }
    }
}

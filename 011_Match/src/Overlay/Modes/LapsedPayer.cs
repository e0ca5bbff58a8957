/*
 * Shows the purchase times, propensity score and cutoff, whether the player counts as a lapsed
 * payer under the config, and the segment the player is assigned to.
 */
using System;

namespace Match.Overlay.Modes
{
    public class LapsedPayer : OverlayMode
    {
        public LapsedPayer() : base("LapsedPayer")
        {
        }

        public override void Update(float delta)
        {
            AddInfoString($"FirstPurchaseTime: {The.Progress.FirstPurchaseTime}");
            AddInfoString($"LastPurchaseTime: {The.Progress.LastPurchaseTime}");
            // With zero transactions the score is not computed, and fixed text is shown in its
            // place.
            AddInfoString($"PayerPropensityScore: {(The.Progress.NumTransactions == 0 ? "No transactions" : The.Progress.GetPayerPropensityScore().ToString())}");
            AddInfoString($"PayerPropensityCutoverPercent: {The.Config.PayerPropensityCutoverPercent}");
            
            AddInfoString($"IsLapsedPayer: {The.Progress.IsLapsedPayer(The.Config)}");
            AddInfoString($"Segmented to: {PlayerSegmentator.GetPlayerType()}");
        }
    }
}

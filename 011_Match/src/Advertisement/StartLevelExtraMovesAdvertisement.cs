/*
 * Rewarded ad offering extra moves at level start. Its limits come entirely from extra-moves
 * config values, with no payer split. After the base restrictions it rejects purchase estimates
 * strictly above the configured limit. IsAvailableOnLevel applies the same level filters used by
 * the start-level booster ad.
 */
using System;
using Match.Analytics.Models;

namespace Match.Advertisement
{
    public class StartLevelExtraMovesAdvertisement : Advertisement
    {
        public override AdvertisementLocation Location => AdvertisementLocation.StartLevelExtraMoves;

        protected override AdvertisementConfig GetConfig()
        {
            var config = The.Config;
            return new AdvertisementConfig
            {
                MinLevelPlayed = config.RewardedVideoStartLevelExtraMovesMinLevelCompleted,
                Cooldown = config.RewardedVideoStartLevelExtraMovesCooldown,
                ViewsPerDay = config.RewardedVideoStartLevelExtraMovesViewsPerDay,
                ShouldLimitNonPayers = config.RewardedVideoStartLevelExtraMovesShouldLimitNonPayers
            };
        }

        public override bool IsRestricted(out string restrictionReason)
        {
            if (base.IsRestricted(out restrictionReason))
            {
                return true;
            }
            
            // The estimate is taken at TimeServer time, not local DateTime.Now.
            var everythingStartedTime = TimeServer.GetTime();
            var isPayer = The.Progress.IsPayer();
            var limit = The.Config.RewardedVideoStartLevelExtraMovesIapProbabilityRestriction;
            
            var iapProbability = Analytics.Models.Utility.GetEstimationByPayerStatus(The.Progress, everythingStartedTime, isPayer);
            if (iapProbability > limit)
            {
                restrictionReason = $"IAP probability is greater than {limit}";
                return true;
            }

            return false;
        }
        
        public override bool IsEnabled()
        {
            return The.Config.RewardedVideoStartLevelExtraMovesEnabled;
        }

        /// <summary>
        /// Excludes Everest and Reef cities, an SoIndex other than -1 and tiers 3 and up, then
        /// requires the ad to be ready. The attempt-range check comes last, so the current attempt
        /// is only looked up when every earlier condition holds.
        /// </summary>
        public static bool IsAvailableOnLevel(ExtendedLevelIdentity level)
        {
            return !level.City.IsEverest()
                && !level.City.IsReef()
                && level.SoIndex == -1
                && level.Tier < 3
                && AdvertisementManager.Instance.IsAdvertisementReady(AdvertisementLocation.StartLevelExtraMoves, false, false)
                && The.Config.RewardedVideoStartLevelExtraMovesNumberOfUnsuccessfulAttempts.InRange(The.Progress.GetCurrentAttempt(level));
        }
    }
}

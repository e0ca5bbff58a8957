/*
 * Rewarded ad for resource shipping. Its minimum level follows payer status, and its cooldown and
 * daily views come from shipping-specific config values. After the base restrictions it rejects
 * players whose purchase estimate is strictly above the shipping threshold. The estimate is taken
 * at local DateTime.Now.
 */
using System;
using Match.Analytics.Models;

namespace Match.Advertisement
{
    class ResourceShippingAdvertisement : Advertisement
    {
        public override AdvertisementLocation Location => AdvertisementLocation.ResourceShipping;

        protected override AdvertisementConfig GetConfig()
        {
            bool isPayer = The.Progress.IsPayer();
            var config = The.Config;
            // Payer status only picks the minimum-level setting; every other limit is shared by
            // payers and non-payers.
            return new AdvertisementConfig()
            {
                MinLevelPlayed = isPayer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
                Cooldown = config.RewardedVideoResourceShippingCooldown,
                ViewsPerDay = config.RewardedVideoResourceShippingViewsPerDay,
                ShouldLimitNonPayers = config.RewardedVideoResourceShippingShouldLimitNonPayers,
            };
        }

        public override bool IsRestricted(out string restrictionReason)
        {
            if (base.IsRestricted(out restrictionReason))
            {
                return true;
            }

            var everythingStartedTime = DateTime.Now;
            var isPayer = The.Progress.IsPayer();
            var config = The.Config;

            var iapProbability = Analytics.Models.Utility.GetEstimationByPayerStatus(The.Progress, everythingStartedTime, isPayer);
            // Equal to the threshold still passes. The message shows the computed estimate, not
            // the configured limit.
            if (iapProbability > config.RewardedVideoResourceShippingIapProbabilityRestriction)
            {
                restrictionReason = $"IAP probability is more than {iapProbability}";
                return true;
            }

            return false;
        }

        public override bool IsEnabled()
        {
            return The.Config.RewardedVideoResourceShippingEnabled;
        }
    }
}

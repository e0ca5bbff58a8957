/*
 * Rewarded ad on the island daily exchange offers. Its minimum level depends on payer status,
 * while its cooldown and daily views come from dedicated config values. After the base
 * restrictions it rejects players whose purchase estimate is strictly above the configured
 * threshold. The estimate is taken at local DateTime.Now.
 */
using System;
using Match.Analytics.Models;

namespace Match.Advertisement
{
    internal class IslandDailyExchangeOffersAdvertisement : Advertisement
    {
        public override AdvertisementLocation Location => AdvertisementLocation.IslandDailyExchangeOffers;

        protected override AdvertisementConfig GetConfig()
        {
            bool isPayer = The.Progress.IsPayer();
            var config = The.Config;
            // Only MinLevelPlayed varies with payer status; the other three fields are read
            // straight from the island-offers settings.
            return new AdvertisementConfig()
            {
                MinLevelPlayed = isPayer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
                Cooldown = config.RewardedVideoIslandDailyOffersCooldown,
                ViewsPerDay = config.RewardedVideoIslandDailyOffersViewsPerDay,
                ShouldLimitNonPayers = config.RewardedVideoIslandDailyOffersShouldLimitNonPayers,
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
            // An estimate equal to the threshold still passes. The message reports the estimate
            // rather than the threshold.
            if (iapProbability > config.RewardedVideoIslandDailyOffersIapProbabilityRestriction)
            {
                restrictionReason = $"IAP probability is more than {iapProbability}";
                return true;
            }

            return false;
        }

        public override bool IsEnabled()
        {
            return The.Config.RewardedVideoIslandDailyOffersEnabled;
        }
    }
}

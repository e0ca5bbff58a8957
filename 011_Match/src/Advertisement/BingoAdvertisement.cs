/*
 * Rewarded ad offered on the bingo screen. Its limits come from bingo-specific config values,
 * except for the minimum level, which depends on payer status. After the base restrictions it also
 * rejects players whose purchase estimate reaches the configured bingo threshold. The estimate is
 * taken at local DateTime.Now.
 */
using System;
using Match.Analytics.Models;

namespace Match.Advertisement
{
    public class BingoAdvertisement : Advertisement
    {
        public override AdvertisementLocation Location => AdvertisementLocation.Bingo;

        protected override AdvertisementConfig GetConfig()
        {
            // Payer status only chooses which minimum-level setting applies; cooldown and daily
            // views are the same for everyone.
            bool isPayer = The.Progress.IsPayer();
            var config = The.Config;
            return new AdvertisementConfig()
            {
                MinLevelPlayed = isPayer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
                Cooldown = config.RewardedVideoBingoCooldown,
                ViewsPerDay = config.RewardedVideoBingoViewsPerDay,
                ShouldLimitNonPayers = config.RewardedVideoBingoShouldLimitNonPayers,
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
            // Unlike the sibling ads, this check uses >=. An estimate exactly equal to the
            // threshold already restricts the ad.
            if (iapProbability >= config.RewardedVideoBingoIapProbabilityRestriction)
            {
                restrictionReason = $"IAP probability is more than value in config RewardedVideoBingoIapProbabilityRestriction: {config.RewardedVideoBingoIapProbabilityRestriction}";
                return true;
            }

            return false;
        }

        public override bool IsEnabled()
        {
            return The.Config.RewardedVideoBingoEnabled;
        }
    }
}

/*
 * After-level ad shown when a level is lost. It is enabled only if both the shared after-level
 * switch and LoseLevelConfig are on. Its cooldown comes from LoseLevelConfig and the other limits
 * from the shared config. It always applies the non-payer limit. It can also require a recorded
 * view before it may pass.
 */
using System;
using Match.Analytics.Models;

namespace Match.Advertisement
{
    public class LoseLevelAdvertisement : AfterLevelAdvertisement
    {
        public override string StatisticsName => Mode.ToDataTracking() + "_end_level_fail";

        public override bool IsEnabled()
        {
            return base.IsEnabled() && The.Config.AfterLevelAdvertisementConfig.LoseLevelConfig.Enabled;
        }

        protected override AdvertisementConfig GetConfig()
        {
            var config = The.Config.AfterLevelAdvertisementConfig;
            var loseLevelConfig = config.LoseLevelConfig;
            // ShouldLimitNonPayers is hard-coded to true for this ad.
            return new AdvertisementConfig
            {
                Cooldown = loseLevelConfig.Cooldown,
                MinLevelPlayed = config.MinLevelPlayed,
                ViewsPerDay = config.ViewsPerDay,
                ShouldLimitNonPayers = true
            };
        }

        public override bool IsRestricted(out string restrictionReason)
        {
            if (base.IsRestricted(out restrictionReason))
            {
                return true;
            }

            var config = The.Config.AfterLevelAdvertisementConfig;
            var loseLevelConfig = config.LoseLevelConfig;
            // With the flag set, the ad is restricted while the LastSeenDateTime in GetData() is
            // not later than DateTime.MinValue.
            if (loseLevelConfig.EnabledOnlyIfAdAfterWinWatched && GetData().LastSeenDateTime <= DateTime.MinValue)
            {
                restrictionReason = "Required watch ad after win";
                return true;
            }

            return false;
        }
    }
}

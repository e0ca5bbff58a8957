/*
 * After-level ad shown when a level is won. It requires both the shared after-level switch and
 * WinLevelConfig to be enabled. It takes its cooldown from WinLevelConfig and its other limits
 * from the shared config. It adds no restrictions beyond the inherited after-level checks.
 */
using Match.Analytics.Models;

namespace Match.Advertisement
{
    public class WinLevelAdvertisement : AfterLevelAdvertisement
    {
        public override string StatisticsName => Mode.ToDataTracking() + "_end_level_complete";

        public override bool IsEnabled()
        {
            return base.IsEnabled() && The.Config.AfterLevelAdvertisementConfig.WinLevelConfig.Enabled;
        }

        protected override AdvertisementConfig GetConfig()
        {
            var config = The.Config.AfterLevelAdvertisementConfig;
            var winLevelConfig = config.WinLevelConfig;
            // Non-payer limiting is always on for this ad, regardless of config.
            return new AdvertisementConfig
            {
                Cooldown = winLevelConfig.Cooldown,
                MinLevelPlayed = config.MinLevelPlayed,
                ViewsPerDay = config.ViewsPerDay,
                ShouldLimitNonPayers = true
            };
        }
    }
}

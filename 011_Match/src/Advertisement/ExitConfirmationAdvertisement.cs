/*
 * After-level ad shown when the player confirms leaving a level. It is enabled only if both the
 * shared after-level switch and its own switch are on. Its cooldown comes from
 * ExitConfirmationConfig and its other limits from the shared config. It is always subject to the
 * non-payer limit. An extra restriction can require a recorded view before it may pass.
 */
using System;
using Match.Analytics.Models;

namespace Match.Advertisement
{
    public class ExitConfirmationAdvertisement : AfterLevelAdvertisement
    {
        public override string StatisticsName => Mode.ToDataTracking() + "_abandon";

        public override bool IsEnabled()
        {
            return base.IsEnabled() && The.Config.AfterLevelAdvertisementConfig.ExitConfirmationConfig.Enabled;
        }

        protected override AdvertisementConfig GetConfig()
        {
            var config = The.Config.AfterLevelAdvertisementConfig;
            var exitConfirmationConfig = config.ExitConfirmationConfig;
            // ShouldLimitNonPayers is fixed to true here instead of being read from config.
            return new AdvertisementConfig
            {
                Cooldown = exitConfirmationConfig.Cooldown,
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
            var exitConfirmationConfig = config.ExitConfirmationConfig;
            // When the flag is set, the ad stays restricted until the LastSeenDateTime in
            // GetData() moves past DateTime.MinValue.
            if (exitConfirmationConfig.EnabledOnlyIfAdAfterWinWatched && GetData().LastSeenDateTime <= DateTime.MinValue)
            {
                restrictionReason = "Required watch ad after win";
                return true;
            }

            return false;
        }
    }
}

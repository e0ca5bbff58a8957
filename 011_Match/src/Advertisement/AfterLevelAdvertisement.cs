/*
 * Gates the after-level ad family on the shared AfterLevelAdvertisementConfig, while subclasses
 * add their own limits. It first defers to the base restriction checks, then rejects players whose
 * segment is not listed in AllowedFor. Last, it rejects players who watched too many voluntary ads
 * in the configured window. Mode and Id come from that same config, so switching Mode also changes
 * the Id.
 */
using System.Linq;

namespace Match.Advertisement
{
    public abstract class AfterLevelAdvertisement : Advertisement
    {
        /// <summary>
        /// In Interstitial mode the base Id gets "Interstitial" appended, so interstitial and
        /// rewarded variants report different Ids.
        /// </summary>
        public override string Id => Mode == AdvertisementMode.Interstitial ? base.Id + "Interstitial" : base.Id;
        public override AdvertisementMode Mode => The.Config.AfterLevelAdvertisementConfig.Mode;
        public override AdvertisementLocation Location => AdvertisementLocation.AfterLevel;

        public override bool IsEnabled()
        {
            return The.Config.AfterLevelAdvertisementConfig.Enabled;
        }

        public override bool IsRestricted(out string restrictionReason)
        {
            if (base.IsRestricted(out restrictionReason))
            {
                return true;
            }

            var progress = The.Progress;
            var playerType = PlayerSegmentator.GetPlayerType(progress);
            var config = The.Config.AfterLevelAdvertisementConfig;

            // An empty AllowedFor array restricts every player type.
            if (!config.AllowedFor.Contains(playerType))
            {
                restrictionReason = $"Ad is not allowed for {playerType}";
                return true;
            }

            var viewsTracker = progress.AdvertisementProgress.VoluntaryViewsTracker;
            var ViewsFilter = config.VoluntaryViewsFilter;
            // The window is the configured number of days, counted by the voluntary views tracker
            // kept in progress.
            var showsSinceDate = viewsTracker.CountFor(ViewsFilter.Days);

            // The limit is inclusive: with Views 3 and Days 7, three views in the window still
            // pass and a fourth restricts.
            if (showsSinceDate > ViewsFilter.Views)
            {
                restrictionReason =
                    $"Required {ViewsFilter.Views} views or less in {ViewsFilter.Days} days, but {showsSinceDate} viewed";
                return true;
            }

            return false;
        }
    }
}

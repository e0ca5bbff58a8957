/*
 * An EconomyManager for the same event that reads the progress and config passed to it, not the
 * event's own, and reports tracking as disabled.
 */
using Lime;
using TravelMatch;
using Match;

namespace Match.BuildYourIsland
{
    public class PreviewEconomyManager : EconomyManager
    {
        private EconomyProgress progress;
        private Config conf;
        
        protected override EconomyProgress EconomyProgress => progress;
        protected override Config Config => conf;
        public override bool IsTrackingEnabled => false;

        public PreviewEconomyManager(BuildYourIsland @event, EconomyProgress progress, Config config) : base(@event)
        {
            this.progress = progress;
            this.conf = config;
        }
    }
}

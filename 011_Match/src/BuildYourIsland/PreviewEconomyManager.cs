using TravelMatch.Bridge;
using Lime;
using TravelMatch;
using TravelMatch.Analytics;
using TravelMatch.Data;
using TravelMatch.Music;
using TravelMatch.UI;
using TravelMatch.Settings;
using TravelMatch.Feedback;
using TravelMatch.Help;
using TravelMatch.Logger;
using TravelMatch.Levels;
using TravelMatch.Levels.MinimapInternal;
using TravelMatch.Levels.Designer;
using TravelMatch.Levels.Bonuses;
using TravelMatch.Levels.Boosters;
using TravelMatch.Levels.Roulette;
using TravelMatch.Server;
using TravelMatch.Server.ActionLogging;
using TravelMatch.Server.EventStructs;
using TravelMatch.Server.Ad;
using TravelMatch.Server.ApiTools;
using TravelMatch.Support.Messages;
using TravelMatch.Tools.AndroidAPI;
using TravelMatch.Tools.Assets;
using TravelMatch.Monetization;
using TravelMatch.Utils;
using Match;
using TravelMatch.WonderCity.Combos;

namespace Match.BuildYourIsland
{
    /// <summary>
    /// Economy manager that reads a caller-supplied progress and config instead of the event's own,
    /// so previews can show values without changing tracked state.
    /// </summary>
    public class PreviewEconomyManager : EconomyManager
    {
        private EconomyProgress progress;
        private Config conf;
        
        protected override EconomyProgress EconomyProgress => progress;
        protected override Config Config => conf;
        /// <summary>
        /// Tracking stays off so preview calculations never report analytics.
        /// </summary>
        public override bool IsTrackingEnabled => false;

        /// <summary>
        /// The supplied progress and config are kept as given; later edits by the caller show up in
        /// this view.
        /// </summary>
        public PreviewEconomyManager(BuildYourIsland @event, EconomyProgress progress, Config config) : base(@event)
        {
            this.progress = progress;
            this.conf = config;
        }
    }
}

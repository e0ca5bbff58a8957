/*
 * Plain settings for the after-level ads, read on each check rather than cached. The top-level
 * fields are shared by the win, lose and exit ads. Each of the three nested configs adds its own
 * Enabled switch and Cooldown. The lose and exit configs also add a watched-after-win requirement.
 */
namespace Match.Advertisement
{
    public class ViewsFilterConfig
    {
        public int Views; // Show ads not more times
        /// <summary>
        /// Length in days of the window that Views is counted over.
        /// </summary>
        public int Days;
    }

    public class IndividualAfterLevelAdvertisementConfig
    {
        public bool Enabled;
        public int Cooldown;
    }

    public class ExitOrLoseAdvertisementConfig : IndividualAfterLevelAdvertisementConfig
    {
        public bool EnabledOnlyIfAdAfterWinWatched;
    }

    public class AfterLevelAdvertisementConfig
    {
        public bool Enabled;
        public AdvertisementMode Mode;
        public PlayerSegmentator.PlayerType[] AllowedFor;
        public ViewsFilterConfig VoluntaryViewsFilter;
        public int MinLevelPlayed;
        public int ViewsPerDay;
        public IndividualAfterLevelAdvertisementConfig WinLevelConfig;
        public ExitOrLoseAdvertisementConfig LoseLevelConfig;
        public ExitOrLoseAdvertisementConfig ExitConfirmationConfig;

    }
}

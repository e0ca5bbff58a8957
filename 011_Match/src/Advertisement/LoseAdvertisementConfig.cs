/*
 * Ad settings for after a lost level: the inherited after-level config plus one boolean flag.
 */
namespace Match.Advertisement
{
    public class LoseAdvertisementConfig : IndividualAfterLevelAdvertisementConfig
    {
        public bool EnabledOnlyIfAdAfterWinWatched;
    }
}

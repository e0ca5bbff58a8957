/*
 * Ad settings for after a won level: the inherited after-level config plus an AdvertisementMode
 * choice.
 */
namespace Match.Advertisement
{
    public class WinAdvertisementConfig : IndividualAfterLevelAdvertisementConfig
    {
        public AdvertisementMode Mode;
    }
}

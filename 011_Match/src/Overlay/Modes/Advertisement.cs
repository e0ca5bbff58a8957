/*
 * Shows one advertisement's readiness text and cooldown, querying readiness again at most once
 * every ten seconds and reusing the stored text between queries.
 */
using System;

namespace Match.Overlay.Modes
{
    public class Advertisement : OverlayMode
    {
        const float UpdateCooldown = 10;
        string result;

        /// <summary>
        /// MinValue makes the first Update run a query at once.
        /// </summary>
        DateTime lastUpdateTime = DateTime.MinValue;
        readonly global::Match.Advertisement.Advertisement advertisement;

        /// <summary>
        /// The mode name drops "Advertisement" from the type name and appends it once, so a type
        /// named VideoAdvertisement yields "Video Advertisement".
        /// </summary>
        public Advertisement(global::Match.Advertisement.Advertisement advertisement) : base(advertisement.GetType().Name.Replace("Advertisement", "") + " Advertisement")
        {
            this.advertisement = advertisement;
        }

        public override void Update(float delta)
        {
            TimeSpan timeSinceLastUpdate = DateTime.Now - lastUpdateTime;
            if (timeSinceLastUpdate.TotalSeconds > UpdateCooldown)
            {
                The.AdvertisementManager.IsAdvertisementReady(advertisement, out result, false);
                lastUpdateTime = DateTime.Now;
            }

            // Only whole elapsed seconds are subtracted, so 3.7 s after a query this prints 7.
            AddInfoString($"Next update in {UpdateCooldown - (int)(DateTime.Now - lastUpdateTime).TotalSeconds}");
            AddInfoString(result ?? "");
            AddInfoString($"Cooldown: {advertisement.GetCooldown()}");
        }
    }
}

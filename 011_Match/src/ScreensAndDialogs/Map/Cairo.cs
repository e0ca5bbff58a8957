/*
 * Sets up the Cairo city map. It places the arrival spline start, creates ten collectibles and
 * registers two offers and two spots. CairoPen derives from ExtendedCollectible and, while its
 * status is default, queues a task that introduces its character once the map is the top dialog
 * and the camera has no target. The other nine unlock after a key building id. Each collectible
 * looks up its metadata by its class name in GetCollectibleMetadataConfigs(owner.City) and returns
 * a fixed reward through Resources.Parse.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map;

public class Cairo : Map
{
    /// <summary>
    /// Start at (2, -2) with zero tangent angle and weight; only the end tangent angle, 100, is
    /// changed on the end point.
    /// </summary>
    protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
    {
        startPoint.Position = new Vector2(2f, -2f);
        startPoint.TangentAngle = 0f;
        startPoint.TangentWeight = 0f;
        endPoint.TangentAngle = 100f;
    }

    /// <summary>
    /// Instances are created for their constructors only; none is stored here.
    /// </summary>
    protected override void CreateCollectibles()
    {
        new CairoPen(this);
        new CairoBag(this);
        new CairoBatteries(this);
        new CairoMicrophone(this);
        new CairoCosmetics(this);
        new CairoBucket(this);
        new CairoLights(this);
        new CairoBracelets(this);
        new CairoHat(this);
        new CairoCoffee(this);
    }

    private class CairoPen : ExtendedCollectible
    {
        /// <summary>
        /// Static, so it holds across every Cairo map created in the same process.
        /// </summary>
        private static bool characterIntroduced;

        /// <summary>
        /// The base flag is true once any level data exists or the character was already
        /// introduced.
        /// </summary>
        public CairoPen(Map owner)
            : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoPen"], 10)
        {
            if (status == default)
            {
                m.Root.Tasks.Add(IntroduceTask);
            }
        }

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("50GG");
        }

        /// <summary>
        /// Polls every 1f until the map is the top dialog and the camera is free. It skips the
        /// introduction if the map is closing, leaving the flag false so a later map retries.
        /// </summary>
        private IEnumerator<object> IntroduceTask()
        {
            do
            {
                yield return 1f;
            } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
            if (!m.closing)
            {
                // Set before IntroduceCharacter runs, so a collectible constructed later sees it
                // at once.
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }
    }

    private class CairoBag(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoBag"], 10)
    {
        /// <summary>
        /// Building ids 0, 1, 2, 4, 5, 6, 8, 9 and 10 are each used by exactly one collectible in
        /// this map.
        /// </summary>
        private const int AppearsAfterKeyBuildingId = 0;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("2000000H");
        }
    }

    private class CairoBatteries(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoBatteries"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 1;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("3000000B");
        }
    }

    private class CairoMicrophone(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoMicrophone"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 2;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("45GG");
        }
    }

    private class CairoCosmetics(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoCosmetics"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 4;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("45GG");
        }
    }

    private class CairoBucket(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoBucket"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 5;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("3000000D");
        }
    }

    private class CairoLights(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoLights"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 6;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("50GG");
        }
    }

    private class CairoBracelets(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoBracelets"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 8;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("50GG");
        }
    }

    private class CairoHat(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoHat"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 9;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("3000000H");
        }
    }

    private class CairoCoffee(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["CairoCoffee"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 10;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("40GG");
        }
    }

    /// <summary>
    /// Offers at levels 26 and 92 and spots at levels 43 and 89. The spots also name a cut-scene
    /// path under the spot's own name.
    /// </summary>
    public class Events : CityEvents
    {
        protected override void CreateGenericEvents()
        {
            AddOffer(26, "Level26-Offer", "1700000H,1600000D", "2000000B");
            AddOffer(92, "Level92-Offer", "1800000B,2500000D", "20GG");
            AddSpot(43, "Level43-Spot", "Level43-Spot/CutScene", "2500000H,1700000D");
            AddSpot(89, "Level89-Spot", "Level89-Spot/CutScene", "1800000H,1600000D");
        }
    }
}

/*
 * Sets up the Budapest city map. It places the start of the arrival spline, creates ten
 * collectibles and lists the city's generic offer and spot events. The first collectible derives
 * from ExtendedCollectible and, while its status is still default, schedules a task that
 * introduces its character once the map is idle. The other nine are AfterBuildingCollectible
 * subclasses, each tied to a key building id. Every collectible reads its metadata from
 * GetCollectibleMetadataConfigs(owner.City) under a key equal to its own class name, and returns a
 * fixed reward string parsed by Resources.Parse.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map;

public class Budapest : Map
{
    public Budapest()
    {
    }

    /// <summary>
    /// The start point sits at (-1.5, 2) with zero tangent angle and weight, so the curve leaves it
    /// with no tangent pull; only the end point's tangent angle (165) is set, and its position is
    /// left as it was.
    /// </summary>
    protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
    {
        startPoint.Position = new Vector2(-1.5f, 2f);
        startPoint.TangentAngle = 0f;
        startPoint.TangentWeight = 0f;
        endPoint.TangentAngle = 165f;
    }

    /// <summary>
    /// The instances are not kept in any field here; each constructor only receives this map as its
    /// owner.
    /// </summary>
    protected override void CreateCollectibles()
    {
        new BudapestSewingSpools(this);
        new BudapestBrandenburs(this);
        new BudapestMusicalScores(this);
        new BudapestRecipes(this);
        new BudapestFlasks(this);
        new BudapestFeathers(this);
        new BudapestPeppers(this);
        new BudapestConductor(this);
        new BudapestSabers(this);
        new BudapestRubies(this);
    }

    private class BudapestSewingSpools : ExtendedCollectible
    {
        /// <summary>
        /// Static, so once set it stays true for every later Budapest map built in the same
        /// process.
        /// </summary>
        private static bool characterIntroduced;

        /// <summary>
        /// The flag passed to the base is true as soon as the city has any level data or the
        /// character has already been introduced.
        /// </summary>
        public BudapestSewingSpools(Map owner)
            : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestSewingSpools"], 10)
        {
            // Only a collectible still in its default status queues the introduction task on the
            // map's root task list.
            if (status == default)
            {
                m.Root.Tasks.Add(IntroduceTask);
            }
        }

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("30GG");
        }

        /// <summary>
        /// Polls once per 1f yield until the map is the top dialog and the camera has no target
        /// widget, then introduces the character unless the map is closing. If the map closes
        /// first, the flag stays false and a later map can queue the task again.
        /// </summary>
        private IEnumerator<object> IntroduceTask()
        {
            do
            {
                yield return 1f;
            } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
            if (!m.closing)
            {
                // The flag is set before IntroduceCharacter, so a collectible constructed
                // afterwards passes true to the base even if the introduction is still running.
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }
    }

    private class BudapestBrandenburs(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestBrandenburs"], 10)
    {
        /// <summary>
        /// Building ids used here are 0, 1, 2, 4, 5, 6, 8, 9 and 10, one per collectible.
        /// </summary>
        private const int AppearsAfterKeyBuildingId = 0;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("2000000D");
        }
    }

    private class BudapestMusicalScores(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestMusicalScores"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 1;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("2500000H");
        }
    }

    private class BudapestRecipes(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestRecipes"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 2;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("45GG");
        }
    }

    private class BudapestFlasks(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestFlasks"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 4;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("55GG");
        }
    }

    private class BudapestFeathers(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestFeathers"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 5;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("2500000D");
        }
    }

    private class BudapestPeppers(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestPeppers"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 6;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("55GG");
        }
    }

    private class BudapestConductor(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestConductor"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 8;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("500C");
        }
    }

    private class BudapestSabers(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestSabers"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 9;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("55GG");
        }
    }

    private class BudapestRubies(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, GetCollectibleMetadataConfigs(owner.City)["BudapestRubies"], 10)
    {
        private const int AppearsAfterKeyBuildingId = 10;

        protected override Resources GetRewardResources()
        {
            return Resources.Parse("2800000D");
        }
    }

    /// <summary>
    /// Registers two offers and two spots, each keyed by a level number and a "Level&lt;n&gt;-..."
    /// name. The offers and spots take resource lists written in the same comma-separated form as
    /// the collectible rewards.
    /// </summary>
    public class Events : CityEvents
    {
        protected override void CreateGenericEvents()
        {
            AddOffer(26, "Level26-Offer", "1850000B", "1000000H");
            AddOffer(92, "Level92-Offer", "2000000B,2500000H", "350C");
            AddSpot(43, "Level43-Spot", "Level43-Spot/CutScene", "1500000D,40GG");
            AddSpot(89, "Level89-Spot", "Level89-Spot/CutScene", "2000000D,25GG");
        }
    }
}

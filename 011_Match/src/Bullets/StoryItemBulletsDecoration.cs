/*
 * Puts story item markers into bullets on a city map and plays their show animations. Init caches
 * map, city and level data, then groups qualifying bullets by the base level of their ten-level
 * block. It loads one pooled widget into the StoryItemInside child of each grouped bullet and
 * creates one rotation animation controller per base level, readable through the indexer. Markers
 * in resource building blocks are shown straight away. Branch bullets are filled lazily from
 * whatever is left in the pool when AnimateBranchBullet asks for them.
 */
using System.Linq;
using System.Collections.Generic;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.CustomWidgets;
using Lime;

namespace Match.Bullets
{
    public class StoryItemBulletsDecoration : BulletsDecoration
    {
        private readonly Dictionary<int, BulletRotationAnimationController> storyItemsBulletsParts = new Dictionary<int, BulletRotationAnimationController>();
        private readonly Dictionary<int, List<Bullet>> bulletsWithStoryItems = new Dictionary<int, List<Bullet>>();

        private Queue<Widget> pool;
        private ScreensAndDialogs.Map.Map map;
        private CityConfig cityConfig;
        private City city;
        private LevelsGroup levels;
        private CityData cityData;

        private int GetTier(int levelId) => city.GetTier(levelId);

        /// <summary>
        /// Returns null for a base level that had no qualifying bullets.
        /// </summary>
        public BulletRotationAnimationController this[int baseLevel] => storyItemsBulletsParts.GetValueOrDefault(baseLevel);

        public override IEnumerator<object> Init(BulletsController bulletsController)
        {
            yield return base.Init(bulletsController);
            map = bulletsController.Map;
            city = bulletsController.City;
            cityConfig = city.GetConfig();
            cityData = bulletsController.CityData;
            levels = LevelsGroup.GetOrAddFromCache(city);
            yield return InitStoryItems();

            foreach (var resourceBuildingDesc in cityConfig.ResourceBuildings)
                AnimateBullets(resourceBuildingDesc.Levels * 10);
        }

        private IEnumerator<object> InitStoryItems()
        {
            foreach (var (baseLevel, bullet) in EnumerateBulletsWithStoryItems())
            {
                if (!bulletsWithStoryItems.TryGetValue(baseLevel, out var taggedBullets))
                {
                    taggedBullets = new List<Bullet>();
                    bulletsWithStoryItems.Add(baseLevel, taggedBullets);
                }

                taggedBullets.Add(bullet);
            }

            var poolCapacity = (from item in bulletsWithStoryItems select item.Value.Count).Sum();
        
            // Tokyo gets one extra widget. The loop below dequeues exactly the grouped count, so
            // that widget stays in the pool for EnsureLoaded.
            if (city == City.Tokyo)
                poolCapacity++;
            
            var loadAssetsTask = new NodeAssetPool<Widget>("Game/Bullets/Decorations/StoryItem", out pool, poolCapacity);
            
            yield return loadAssetsTask.LoadAsyncTask();

            foreach (var (baseLevel, taggedBullets) in bulletsWithStoryItems)
            {
                storyItemsBulletsParts.Add(baseLevel, new BulletRotationAnimationController(map, baseLevel));

                foreach (var bullet in taggedBullets)
                    bullet.Button["StoryItemInside"].ReplaceContent(pool.Dequeue());
            }
        }

        public void AnimateBullets(int baseLevel, bool checkForAlreadyCompleted = true)
        {
            // Base levels without grouped bullets are ignored.
            if (!bulletsWithStoryItems.TryGetValue(baseLevel, out var taggedBullets))
                return;

            foreach (var bullet in taggedBullets)
                bullet.Button["StoryItemInside"].RunAnimation("Show");
        }

        /// <summary>
        /// Lazily yields (baseLevel, bullet) for each bullet that should carry a story item. Base
        /// levels come from resource building descriptors (Levels * 10) and from the map's basic
        /// collectibles. Each base level covers indexes baseLevel to baseLevel + 9, cut off at the
        /// bullet count.
        /// </summary>
        private IEnumerable<(int, Bullet)> EnumerateBulletsWithStoryItems(bool checkForAlreadyCompleted = false)
        {
            var baseLevels = new List<int>();
            foreach (var resourceBuildingDesc in cityConfig.ResourceBuildings)
                baseLevels.Add(resourceBuildingDesc.Levels * 10);

            foreach (var resourceBuildingCollect in map.BasicCollectibles)
                baseLevels.Add(resourceBuildingCollect.BaseLevel);

            foreach (var baseLevel in baseLevels)
            {
                // keyTiers is the ItemsCount of the first collectible whose BaseLevel lies within
                // baseLevel to baseLevel + 10, or 10 when none does.
                var item = map.BasicCollectibles.FirstOrDefault(b => baseLevel <= b.BaseLevel && b.BaseLevel <= baseLevel + 10);
                int keyTiers = item?.ItemsCount ?? 10;

                // ReSharper disable once ForCanBeConvertedToForeach
                for (var i = baseLevel; i < (baseLevel + 10) && bulletsController.Bullets.Count > i; i++)
                {
                    // This check only applies when the caller asks for it; Init's path uses the
                    // default of false.
                    if (checkForAlreadyCompleted && i < cityData.Levels.Count && cityData.Levels[i].KeyTierAlreadyCompleted)
                        continue;

                    if (GetTier(i) > levels.GetKeyTier(i))
                        continue;
                    
                    // With exactly 10 items any level passes; with fewer, the level must have some
                    // key tier.
                    if (!((keyTiers < 10 && levels.AnyTierIsKeyTier(i)) || keyTiers == 10))
                        continue;

                    var isLevelAlreadyBuiltByResourceBuilding = false;
                    var resourceBuildingId = map.GetResourceBuildingIdForLevel(i);
                    // Bullets covered by a resource building that is already built, or that is a
                    // green gem factory or resource exchange, get no marker. Ids outside the
                    // city's resource building list count as not built.
                    if (resourceBuildingId >= 0 && resourceBuildingId < cityData.ResourceBuildings.Count)
                    {
                        var resourceBuilding = cityData.ResourceBuildings[resourceBuildingId];
                        isLevelAlreadyBuiltByResourceBuilding = resourceBuilding.AlreadyBuilt ||
                                                                resourceBuilding.Type == ResourceBuildingType.GreenGemFactory ||
                                                                resourceBuilding.Type == ResourceBuildingType.ResourceExchange;
                    }

                    if (isLevelAlreadyBuiltByResourceBuilding)
                        continue;

                    yield return (baseLevel, bulletsController.Bullets[i]);
                }
            }
        }

        public void AnimateBranchBullet(int baseLevel, int subLevel, int keyTier)
        {
            // Exits when the base level has no entry in the city's level list or the controller
            // has no branch bullets for it.
            if (cityData.Levels.Count <= baseLevel || !bulletsController.BranchBullets.TryGetValue(baseLevel, out var taggedBullets))
                return;

            var branchLevels = cityData.Levels[baseLevel].BranchLevels;
            var tier = cityData.GetTier(baseLevel, subLevel);
            // The marker shows only while the sub level's tier is below keyTier. taggedBullets is
            // indexed by subLevel.
            if (branchLevels != null && subLevel <= branchLevels.Count && tier < keyTier)
            {
                EnsureLoaded(taggedBullets[subLevel]);
                ((Image)taggedBullets[subLevel].Button["StoryItemInside"]).RunAnimation("Show");
            }
        }

        private void EnsureLoaded(Bullet bullet)
        {
            // A frame that already has nodes is left as it is. Otherwise a pooled widget is used
            // when one remains, and the frame's external scenes are loaded either way.
            var placeholder = bullet.Button.Find<LazyFrame>("StoryItemInside");
            if (placeholder.Nodes.Count > 0)
                return;

            if (pool.Any())
            {
                placeholder.ReplaceContent(pool.Dequeue());
            }

            placeholder.LoadExternalScenesForcefully();
        }

        public override void Dispose()
        { }
    }
}

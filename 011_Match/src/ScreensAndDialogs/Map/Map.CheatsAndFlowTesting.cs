/*
 * Cheat and flow-testing helpers for the map dialog. They rewrite the current city's saved
 * progress: level ratings, branch levels, key buildings, resources and secondary objectives. Menu
 * items built with the Add…Reopen helpers run a cheat and then reopen the map to show the result.
 * The tier cheat is the main path: a hovered bullet node or a "Bullet_" id is parsed into a level
 * and sublevel, missing levels are filled in, and the rating moves one tier. Rewards are then
 * computed and reported to the event managers, the map is closed and a MapLoader is created with a
 * tracker payload. The public FlowTesting methods let automated flows read level state and force
 * camera zoom or focus.
 */
using RainbowDash;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Match.BuildYourIsland.TicketMania;
using JetBrains.Annotations;
using Lime;
using Yuzu;
using System;
using System.Collections.Generic;
using System.Linq;
using TravelMatch.Types.Components;
using static Match.Boosters;
using static Match.Board;
using Match.Advertisement;

namespace Match.ScreensAndDialogs.Map
{
    public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
    {
        /// <summary>
        /// Lowers every trunk and branch rating by one, floored at zero, so 3 becomes 2 and 0 stays
        /// 0. Levels not yet stored are first added with rating 0 and so stay at 0.
        /// </summary>
        private void CheatRegressAllOneTier()
        {
            ChangeAllProgress(stats => stats.rating = Math.Max(stats.rating - 1, 0));
        }

        /// <summary>
        /// Pads the trunk and branch lists first, so the action also reaches levels that were never
        /// played. It then applies the action to every trunk entry and afterwards to every branch
        /// entry of every branched level.
        /// </summary>
        private void ChangeAllProgress(Action<LevelStats> action)
        {
            AddMissingTrunkLevels();
            foreach (var stats in cityData.Levels)
            {
                action(stats);
            }

            AddMissingBranchLevels();
            // branches maps a trunk index (Key) to its branch count. Indexing cityData.Levels by
            // Key relies on the trunk padding done just above.
            foreach (var stats in branches.SelectMany(branch => cityData.Levels[branch.Key].BranchLevels))
            {
                action(stats);
            }

            dontShowKeyBuildingTutorials = true;
        }
        /// <summary>
        /// Appends entries with the given rating and score until the stored list is as long as the
        /// level table. It does nothing when the list is already that long or longer.
        /// </summary>
        private void AddMissingTrunkLevels(int rating = 0, int score = 0)
        {
            while (cityData.Levels.Count < levels.Count)
                cityData.Levels.Add(new LevelStats { rating = rating, topScore = score });
        }

        /// <summary>
        /// For each branched level, creates its BranchLevels list when null and pads it with
        /// default entries up to the configured count. Existing entries are left as they are.
        /// </summary>
        private void AddMissingBranchLevels()
        {
            foreach (var branch in branches)
            {
                if (cityData.Levels[branch.Key].BranchLevels == null)
                    cityData.Levels[branch.Key].BranchLevels = new List<LevelStats>();
                var branchLevels = cityData.Levels[branch.Key].BranchLevels;
                while (branchLevels.Count < branch.Value)
                    branchLevels.Add(new LevelStats());
            }
        }

        /// <summary>
        /// Registers a menu item that runs the action and then reopens the map, passing
        /// progressAdvanceBranch through; the default is -2.
        /// </summary>
        private void AddCheatWithReopen(Section section, string name, Action action, int progressAdvanceBranch = -2)
        {
            section.Item(name, () =>
            {
                action();
                Reopen(progressAdvanceBranch);
            });
        }

        /// <summary>
        /// Like AddCheatWithReopen, but the map reopens only when the action returns true, so an
        /// action that changed nothing skips the reopen.
        /// </summary>
        private void AddCheatWithConditionalReopen(Section section, string name, Func<bool> action, int progressAdvanceBranch = -2)
        {
            section.Item(name, () =>
            {
                if (action())
                    Reopen(progressAdvanceBranch);
            });
        }

        /// <summary>
        /// Marks the first amount key buildings as built, never past the end of the list. Sydney
        /// gets one extra, so amount 2 there marks indices 0 to 2. The cached current city is
        /// invalidated afterwards so progress is recalculated.
        /// </summary>
        private void CheatBuildKeyBuildings(int amount)
        {
            if (city == City.Sydney)
                amount += 1;
            for (int i = 0; i < amount && i < cityData.KeyBuildings.Count; ++i)
                cityData.KeyBuildings[i] = true;
            The.Progress.InvalidateCachedCurrentCity();
        }

        /// <summary>
        /// With exceptLast, the final key building is left as it is. On an empty list neither loop
        /// runs.
        /// </summary>
        private void CheatBuildAllKeyBuildings(bool exceptLast)
        {
            if (exceptLast)
            {
                for (int i = 0; i < cityData.KeyBuildings.Count - 1; ++i)
                    cityData.KeyBuildings[i] = true;
            }
            else
            {
                for (int i = 0; i < cityData.KeyBuildings.Count; ++i)
                    cityData.KeyBuildings[i] = true;
            }

            // San Francisco and New York also have city-specific rewards, which are marked
            // collected alongside the buildings.
            if (city == City.SanFrancisco)
            {
                The.Progress.SanFranciscoPaintBuildingRewardCollected = true;
                The.Progress.SanFranciscoPipesRewardCollected = true;
            }
            if (city == City.NewYork)
            {
                The.Progress.NewYorkPlantsRewardCollected = true;
                The.Progress.NewYorkTaxiCashRewardCollected = true;
            }
            
            The.Progress.InvalidateCachedCurrentCity();
        }

        /// <summary>
        /// Gives three stars to every trunk level in the level table, adding missing entries as it
        /// goes.
        /// </summary>
        private void CheatWinAllLevels()
        {
            for (int i = 0; i < levels.Count; ++i)
            {
                if (i >= cityData.Levels.Count)
                    cityData.Levels.Add(new LevelStats());
                var stats = cityData.Levels[i];
                // GetValueOrDefault returns 0 for levels without branches, so those skip the
                // branch rebuild.
                int branchCount = branches.GetValueOrDefault(i);
                if (branchCount > 0)
                {
                    // Any existing branch list is replaced, so earlier branch stats are discarded
                    // and branchCount fresh three-star entries are created.
                    stats.BranchLevels = new List<LevelStats>();
                    foreach (LevelStats s in stats.BranchLevels)
                        s.rating = 3;
                    for (int j = 0; j < branchCount; ++j)
                        stats.BranchLevels.Add(new LevelStats { rating = 3 });
                }
                stats.rating = 3;
            }
            foreach (LevelStats s in cityData.Levels)
                s.rating = 3;
            while (cityData.Levels.Count < levels.Count)
                cityData.Levels.Add(new LevelStats { rating = 3 });
            dontShowKeyBuildingTutorials = true;
        }

        private void CheatCompleteResourcePort()
        {
            cityData.ResourcePortConstructed = true;
            cityData.ResourcePortLevel = 5;
        }

        /// <summary>
        /// Walks the config's resource buildings and indexes the saved list with the same index, so
        /// the saved list must be at least as long as the config list. A building with a specific
        /// type gets that type; any other becomes Industrial at level 2.
        /// </summary>
        private void CheatCompleteResourceBuildings()
        {
            for (int i = 0; i < cityConfig.ResourceBuildings.Count; ++i)
            {
                var building = cityData.ResourceBuildings[i];
                var buildingDesc = cityConfig.ResourceBuildings[i];
                if (buildingDesc.SpecificType != ResourceBuildingType.None)
                {
                    building.Type = buildingDesc.SpecificType;
                }
                else
                {
                    building.Type = ResourceBuildingType.Industrial;
                    building.Level = 2;
                }
            }
        }

        private void CheatCompleteAllSecondaryObjectives()
        {
            foreach (var secondaryLevel in cityData.SecondaryLevels)
                secondaryLevel.Status = SecondaryLevelStatus.Activated;
        }

        /// <summary>
        /// Reef cities delegate the whole completion to CityTools and return early. Other cities
        /// run the level, objective, building and port cheats in turn, then mark the city reward
        /// claimed.
        /// </summary>
        private void CheatFullCompletion()
        {
            if (city.IsReef())
            {
                CityTools.CheatComplete(city, The.Progress);
                return;
            }
            CheatWinAllLevels();
            CheatCompleteAllSecondaryObjectives();
            CheatCompleteResourceBuildings();
            CheatCompleteResourcePort();
            CheatBuildAllKeyBuildings(false);
            The.Progress.GetCityData(city).ClaimedReward = true;
        }

        /// <summary>
        /// Adds cutscene triggers: Sydney and Tokyo get their unlock cutscenes keyed by level
        /// number, and every city gets Arrival (passed as -1) and the next-city transition.
        /// </summary>
        private void FillCutsceneTestMenu(Section section)
        {
            if (city == City.Sydney)
            {
                section.Item("\"Energy Tokes\" unlock (level 5)", () => CheatShowCutscene(5));
                section.Item("\"Lightning Tokes\" unlock (level 7)", () => CheatShowCutscene(7));
                section.Item("\"Shovel\" unlock (level 8)", () => CheatShowCutscene(8));
                section.Item("\"Extra Moves\" unlock (level 12)", () => CheatShowCutscene(12));
                section.Item("\"Kites\" unlock (level 14)", () => CheatShowCutscene(14));
                section.Item("\"Stripes\" unlock (level 18)", () => CheatShowCutscene(18));
                section.Item("\"Earthquake\" unlock (level 23)", () => CheatShowCutscene(23));
                section.Item("\"Wind of Change\" unlock (level 32)", () => CheatShowCutscene(32));
                section.Item("\"Waterfall\" unlock (level 39)", () => CheatShowCutscene(39));
                section.Item("\"Wheel\" unlock (level 42)", () => CheatShowCutscene(42));
                section.Item("\"Extra Time\" unlock (level 47)", () => CheatShowCutscene(47));
                section.Item("\"Bomb Freezer\" unlock (level 92)", () => CheatShowCutscene(92));
            }
            if (city == City.Tokyo)
            {
                section.Item("\"Cloud\" unlock (level 24)", () => CheatShowCutscene(24));
                section.Item("\"Oasis\" unlock (level 83)", () => CheatShowCutscene(83));
            }
            section.Item("Arrival", () => CheatShowCutscene(-1));
            section.Item("Transition to the next city", () =>
            {
                // The tutorial scene and any child dialog are closed before the transition task is
                // queued on the root.
                if (TutorialScene.Instance != null)
                    TutorialScene.Instance.Close(false);
                TryCloseChildDialog();
                Root.Tasks.Add(StartNextTownTransition());
            });
        }

        /// <summary>
        /// Appends up to ten new one-star trunk levels, stopping at the level table's size; for
        /// example, with 37 played out of 40, three are added. Each added level grants its tier-0
        /// resources and one-star coins and logs an economy event.
        /// </summary>
        private void WinTenLevelsAndGiveResourcesCheat()
        {
            var newStatsEnd = Math.Min(cityData.Levels.Count + 10, levels.Count);
            for (var i = cityData.Levels.Count; i < newStatsEnd; i++)
            {
                cityData.Levels.Add(new LevelStats {rating = 1});

                var status = cityData.Levels[i];
                // Sublevel -1 selects the trunk level and 0 selects tier 0.
                var resources = Toolbox.ResourcesFromStatistics(city, i, -1, 0, levels.tier[0][i]);
                cityData.ArtResources += resources.Art;
                cityData.TechResources += resources.Tech;
                cityData.ScienceResources += resources.Science;
                // Index 0 of the coin config is the one-star amount, matching the goldBunch - 1
                // indexing in AdjustTierCheat.
                The.Progress.Gold += The.Config.CityCoinsConfig.GetCoinsConfig(city)[0];
                // Economy events use 1-based level numbers.
                var levelNumber = i + 1;
                EconomyTracker.NewEvent($"{levelNumber} t{status.rating}", EconomyTracker.EconomyEventType.CompleteLevel, resources,
                    city, The.Progress);
            }
        }

        /// <summary>
        /// Returns how many of the ten levels in a collectible's window still lack an earned key
        /// tier, or -1 when no collectible matches. The match is the first collectible, in list
        /// order, for which levelIndex minus BaseLevel is below 10.
        /// </summary>
        public int FlowTestingGetCollectiblesLeft(int levelIndex)
        {
            BasicCollectible? collectible = null;
            foreach (var b in basicCollectibles)
            {
                if (levelIndex - b.BaseLevel < 10)
                {
                    collectible = b;
                    break;
                }
            }

            if (collectible != null)
            {
                int n = 0;
                // The window is BaseLevel up to BaseLevel + 10, cut off at the number of stored
                // levels. For example, with base 20 and levels 20–24 stored, two of which have an
                // earned tier-0 key, the method returns 8.
                for (int i = collectible.BaseLevel; i < Math.Min(cityData.Levels.Count, collectible.BaseLevel + 10); i++)
                {
                    for(int t = 0; t < Math.Min(3, levels.tier.Length); t++)
                    {
                        var level = levels.tier[t][i];
                        var stats = cityData.Levels[i];
                        // A key tier t counts as earned when the rating exceeds t. Only the first
                        // earned key tier of a level is counted.
                        if(level.isKeyTier && stats.rating-1 >= t)
                        {
                            n++;
                            break;
                        }
                    }
                }
                return 10 - n;
            }
            return -1;
        }
        /// <summary>
        /// Scans stored levels from the last one down and returns the 1-based number of a level
        /// that has a key tier not yet earned (rating at or below t). The first skip matches are
        /// passed over, or -1 is returned when none is found.
        /// </summary>
        public int FlowTestingGetLastAvailableLevelWithKeyTier(int skip = 0)
        {
            int skipped = 0;
            for (int i = Math.Min(levels.Count, cityData.Levels.Count) - 1; i >= 0; --i)
            {
                for (int t = 0; t < Math.Min(3, levels.tier.Length); t++)
                {
                    var level = levels.tier[t][i];
                    var stats = cityData.Levels[i];
                    if (level.isKeyTier && stats.rating <= t)
                    {
                        if (skipped < skip)
                        {
                            skipped++;
                            // continue moves on to the next tier of the same level. A level with
                            // several unearned key tiers can therefore absorb several skips: with
                            // skip 1, index 9 with unearned key tiers 0 and 1 skips tier 0 and
                            // returns 10.
                            continue;
                        }
                        return i + 1;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// -1 restores the defaults: forced scales cleared and edge bounce on. Any other value pins
        /// the scale inside wide 0–1000 limits with bounce off.
        /// </summary>
        public void FlowTestingForceSetZoom(float zoom)
        {
            if (zoom == -1)
            {
                Camera.ForcedMaxScale = null;
                Camera.ForcedMinScale = null;
                Camera.ForcedScale = null;
                Camera.BounceCameraOnEdges = true;
            }
            else
            {
                Camera.ForcedMaxScale = 1000;
                Camera.ForcedMinScale = 0;
                Camera.ForcedScale = zoom;
                Camera.BounceCameraOnEdges = false;
            }
            Camera.Zooming = true;
        }

        /// <summary>
        /// Returns the forced scale, or -1 when none is set, matching the sentinel accepted by
        /// FlowTestingForceSetZoom.
        /// </summary>
        public float FlowTestingForceGetZoom()
        {
            if (Camera.ForcedScale.HasValue)
                return Camera.ForcedScale.Value;
            return -1;
        }

        /// <summary>
        /// Takes the first node matching the id under the root; returns false when there is none or
        /// it is not a widget.
        /// </summary>
        public bool FlowTestingFocusOn(string nodeId)
        {
            var w = Toolbox.FindEx(Root, nodeId).FirstOrDefault() as Widget;
            if (w != null)
            {
                ZoomAndFlyTo(w, -1f);
                return true;
            }
            return false;
        }
        /// <summary>
        /// id is the bullet suffix, such as "12" or "12-2"; the tier is raised by one through the
        /// node overload, which parses it.
        /// </summary>
        public void FlowTestingAdjustTierUp(string id)
        {
            AdjustTierCheat(Root["Bullet_" + id], true);
        }

        /// <summary>
        /// level and sublevel arrive 1-based, and sublevel 0 means the trunk level itself. Levels
        /// before the target are filled in as completed when needed, then the target's rating moves
        /// by one tier. The map is closed and a MapLoader is created with the resulting rewards.
        /// </summary>
        private void AdjustTierCheat(int level, int sublevel, bool up, ReefCityMap.ReefBranch? branch = null, bool callLevelComplete = false)
        {
            // After this step "Bullet_12" gives level 11 and sublevel -1, and "Bullet_12-2" gives
            // level 11 and sublevel 1.
            --level;
            --sublevel;
            // Captured before any padding; true when the trunk level is new. It later decides
            // lastCompleteLevel and IsTopLevel.
            bool topLevelNeedInitialization = cityData.Levels.Count <= level;
            int tier;
            if (!CityExtensions.IsStreakEventCity(city))
                tier = cityData.GetTier(level, sublevel);
            else
            {
                // Streak-event cities have no stored tier; the Hard branch counts as tier 1 and
                // any other as tier 0.
                tier = branch == ReefCityMap.ReefBranch.Hard ? 1 : 0;
            }

            if (CityExtensions.IsSingleTierCity(city) && tier > 0)
                return;
            var levelInfo = levels.tier[Math.Min(tier, 2)][level];
            if (sublevel >= 0)
                levelInfo = levelInfo.branch[sublevel];
            // An already completed level only notifies the surprise reward, bingo and ad trackers
            // once. For a level not yet completed, lowering does nothing and raising first fills
            // in the missing entries.
            if (cityData.IsLevelCompleted(level, sublevel))
            {
                SurpriseReward.OnLevelCompleted(cityData, false, false);
                The.EventManager.ActualBingo.OnLevelCompleted(0, tier, true);
                InLevelPowerUpAdvertisement.OnLevelCompleted(new LevelIdentity(city, level, sublevel));
            }
            else
            {
                if (!up)
                    return;
                // Complete all levels before this point
                int topLevelsCount = cityData.Levels.Count;
                while (cityData.Levels.Count <= level)
                {
                    // Filler trunk entries before the target get one star and the target gets 0,
                    // since its rating is raised below. When a branch is targeted, the trunk level
                    // itself also gets one star. Example: 5 stored, target trunk index 7 → indices
                    // 5 and 6 get 1 and index 7 gets 0.
                    bool secondaryBranchLevel = sublevel >= 0 ? cityData.Levels.Count <= level : cityData.Levels.Count < level;
                    cityData.Levels.Add(new LevelStats { rating = secondaryBranchLevel ? 1 : 0 });
                    SurpriseReward.OnLevelCompleted(cityData, false, false);
                    // Each filler level is reported to the event managers under its own index,
                    // topLevelsCount, with one gold bunch for the marathon.
                    var levelRewards = new Rewards { goldBunch = 1 };
                    The.EventManager.TimeTrialEvent.OnLevelStarted(city, topLevelsCount, sublevel);
                    The.EventManager.TimeTrialEvent.OnLevelCompleted(true);
                    The.EventManager.Marathon.OnLevelCompleted(city, topLevelsCount, sublevel, levelRewards);
                    The.EventManager.ActualBingo.OnLevelCompleted(0, tier, true);
                    InLevelPowerUpAdvertisement.OnLevelCompleted(new LevelIdentity(city, topLevelsCount, sublevel));
                    ++topLevelsCount;
                }
                if (sublevel >= 0)
                {
                    if (cityData.Levels[level].BranchLevels == null)
                        cityData.Levels[level].BranchLevels = new List<LevelStats>();
                    // Earlier branch entries are padded with one star and the targeted one with 0.
                    while (cityData.Levels[level].BranchLevels.Count <= sublevel)
                        cityData.Levels[level].BranchLevels.Add(new LevelStats { rating = cityData.Levels[level].BranchLevels.Count < sublevel ? 1 : 0 });
                }
            }

            var bonusMultiplier = 1f;
            var isBuildingRushActive = false;
            // Building Rush only applies to tier 0. Its multiplier depends on the level, and the
            // rush records the current trunk count as its last level.
            if (The.EventManager.BuildingRush.IsActive(The.Progress, city) && tier < 1)
            {
                isBuildingRushActive = true;
                bonusMultiplier = The.Progress.BuildingRushState.GetMultiplier(level);

                The.EventManager.BuildingRush.SetLastLevel(The.Progress, city, cityData.Levels.Count);
            }
            var stats = sublevel < 0 ? cityData.Levels[level] : cityData.Levels[level].BranchLevels[sublevel];
            // Raising at three stars or lowering at zero stops here, before any reward or reload.
            if (stats.rating >= 3 & up || stats.rating <= 0 & !up)
                return;
            // Branch levels of level 1 in cities with a secret branch give no star change and no
            // gold. Streak-event cities also keep the stored rating unchanged.
            bool giveOneStar = CityExtensions.IsContainsSecretBranch(city) && level == 0 && sublevel >= 0;
            if (!CityExtensions.IsStreakEventCity(city) && !giveOneStar)
                stats.rating += up ? 1 : -1;

            // The gold bunch equals the new rating, so reaching two stars pays coin config entry
            // 1.
            var goldBunch = giveOneStar ? 0 : stats.rating;
            // The map is closed before the MapLoader at the end is created.
            Close();
            Resources gotRes = new Resources();
            // Resources come from the affected level at the tier clamped to 2. The rush multiplier
            // is cast to int before multiplying, so 1.5 acts as 1.
            if (up && !CityExtensions.IsStreakEventCity(city) && !CityExtensions.IsSingleTierCity(city))
            {
                var mainLevelInfo = levels.tier[Math.Min(tier, 2)][level];
                var currectLevelInfo = sublevel >= 0 ? mainLevelInfo.branch[sublevel] : mainLevelInfo;
                gotRes = Toolbox.ResourcesFromStatistics(city, level, sublevel, Math.Min(tier, 2), currectLevelInfo);
                if (goldBunch > 0)
                    gotRes.Gold = The.Config.CityCoinsConfig.GetCoinsConfig(city)[goldBunch - 1];
                if (isBuildingRushActive)
                {
                    gotRes.Art *= (int)bonusMultiplier;
                    gotRes.Tech *= (int)bonusMultiplier;
                    gotRes.Science *= (int)bonusMultiplier;
                }
                The.Progress.Gold += gotRes.Gold;
                cityData.ArtResources += gotRes.Art;
                cityData.TechResources += gotRes.Tech;
                cityData.ScienceResources += gotRes.Science;
            }
            // -2 when the trunk level already existed. For a new trunk level it is -1 when the
            // trunk is targeted, or the level index when a branch is targeted.
            int lastCompleteLevel = topLevelNeedInitialization ? sublevel < 0 ? - 1 : level : -2;

            // Select branch for Reef
            if (up && city.IsReef())
            {
                // An explicit branch wins; otherwise level indices up to 4 use Easy and later ones
                // Hard. The choice is stored in progress and reported before the travel jar step.
                var newBranch = (ReefCityMap.ReefBranch)(branch ?? (level <= 4 ? ReefCityMap.ReefBranch.Easy : ReefCityMap.ReefBranch.Hard));
                The.Progress.GetCityData(city).CurrentReefBranch = (int)newBranch;
                ReefCityMap.SetLastSelectedBranch(city, newBranch);
                ReefCityMap.ReportLevelCompleted(level, 0, true, levels, city);
            }
            
            // Handle Travel Jars
            if (CityExtensions.IsEligibleForTravelJar(city) && The.EventManager.TravelJar.IsActive())
            {
                // Travel Jar coins depend on the new rating and are added when lowering as well as
                // raising.
                The.EventManager.TravelJar.Progress.AddCoins(The.Config.GetTravelJarReward(stats.rating));
            }
            
            var rewards = new Rewards();
            if (up && !CityExtensions.IsStreakEventCity(city) && !CityExtensions.IsSingleTierCity(city) && !giveOneStar)
            {
                // Reward fields stay zero unless a normal raise gained resources or gold.
                if (gotRes.TotalResources > 0 || gotRes.Gold > 0)
                {
                    rewards.gotArt = gotRes.Art;
                    rewards.gotSci = gotRes.Science;
                    rewards.gotTech = gotRes.Tech;
                    rewards.goldBunch = goldBunch;
                }
            }

            // A multiplier of -1 marks that no Building Rush applied.
            if (!isBuildingRushActive)
                bonusMultiplier = -1f;
            else
                rewards.BuildingRushMultiplierApplied = true;
            rewards.BuildingRushMultiplier = bonusMultiplier;

            rewards.level = level;
            rewards.subLevel = sublevel;

            var track = new LevelTrackerPayload()
            {
                Level = level,
                SubLevel = sublevel,
                Won = true,
                LoseCount = 0,
                Rewards = rewards,
                IsTopLevel = topLevelNeedInitialization
            };
            // The loader is created with the tracker payload and the instance is not kept.
            new MapLoader(city, null, null, lastCompleteLevel, -1, -1, false, track);

            // Economy events name levels 1-based, such as "12" or "12-3", followed by the new
            // rating.
            var levelName = sublevel < 0 ? $"{level + 1}" : $"{level + 1}-{sublevel + 1}";
            EconomyTracker.NewEvent($"{levelName} t{stats.rating}", EconomyTracker.EconomyEventType.CompleteLevel, gotRes, city, The.Progress);
        }

        /// <summary>
        /// Accepts ids of the form "Bullet_&lt;level&gt;" or
        /// "Bullet_&lt;level&gt;-&lt;sublevel&gt;", and any parse failure returns silently. Without
        /// a dash the sublevel stays 0, which selects the trunk level.
        /// </summary>
        private void AdjustTierCheat(Node node, bool up)
        {
            string? id = node.Id;
            if (id != null && id.Length > 7 && id.Substring(0, 7) == "Bullet_")
            {
                id = id.Substring(7);
                int level = 1, sublevel = 0;
                int s = id.IndexOf('-');
                if (s == -1)
                {
                    if (!int.TryParse(id, out level))
                        return;
                }
                else
                {
                    if (!int.TryParse(id.AsSpan(0, s), out level))
                        return;
                    if (!int.TryParse(id.AsSpan(s + 1), out sublevel))
                        return;
                }

                ReefCityMap.ReefBranch? branch = null;
                if (CityExtensions.IsReef(city))
                {
                    // For reef cities the nearest ancestor whose id contains "Easy" or "Hard" sets
                    // the branch; within one node "Easy" is checked first.
                    for (var n = node.Parent; n != null; n = n.Parent)
                    {
                        if (n.Id is {} id2)
                        {
                            if (id2.Contains("Easy"))
                            {
                                branch = ReefCityMap.ReefBranch.Easy;
                                break;
                            }

                            if (id2.Contains("Hard"))
                            {
                                branch = ReefCityMap.ReefBranch.Hard;
                                break;
                            }
                        }
                    }
                }

                AdjustTierCheat(level: level, sublevel: sublevel, up, branch, false);
            }
        }

        /// <summary>
        /// Acts only when a node is under the mouse, the map is not closing, it is the top dialog
        /// and the hovered widget really reports the mouse over it.
        /// </summary>
        private void AdjustTierCheat(bool up)
        {
            if (WidgetContext.Current.NodeUnderMouse != null)
                if (!closing && Dialog.GetTopDialog() == this)
                    if (WidgetContext.Current.NodeUnderMouse.AsWidget.IsMouseOver())
                        AdjustTierCheat(WidgetContext.Current.NodeUnderMouse, up);
        }

        /// <summary>
        /// Plays the overlay animation, then picks the flow by whether the collected items passed
        /// the threshold. PlayEventTask and then OnEventCompleted run as one root task tagged with
        /// the flow's tag.
        /// </summary>
        public void RunCascadeFlowEvent()
        {
            Root["CascadeEventUIOverlayGroup"].RunAnimation("Def", "Offset");
            Root["CascadeEventUIOverlayGroup"].Components.Get<OrientationComponent>().ApplyOrientation();
            var cascadeRewards = new Rewards
            {
                CascadeEventScoresCount = The.EventManager.ActualCascadeEvent.CurrentCollectedItems
            };

            CascadeEventProgressFlow<Map> flow;
            if (The.EventManager.ActualCascadeEvent.IsThresholdPassed())
                flow = new CascadeEventThresholdPassedFlow<Map>(cascadeRewards);
            else
                flow = new CascadeEventThresholdNotPassedFlow<Map>(cascadeRewards);
            
            Root.Tasks.Add(Toolbox.ContinueWith(flow.PlayEventTask(this), () => flow.OnEventCompleted()), flow.Tag);
        }

        public override void LanguageChangedWithCheat()
        {
            base.LanguageChangedWithCheat();
            // Signs are rebuilt after the base language change so their text follows the new
            // language.
            SetupSigns();
        }

        public void WriteDebugOverlay(Action<string> writeLine)
        {
            // Does nothing when no flow manager exists.
            cityFlowManager?.WriteDebugOverlay(writeLine);
        }

        private void FillMenuWithSecretBranchCheats(Menu menu)
        {
            Section section = menu.Section("Secret Area");

            section.Item("Open Secret Area (Breaks flow)", () =>
            {
                // Activates the first N secondary levels, where N is the unlock count for this
                // city. If no level has been played, the current level is won first, then the
                // intro task is queued.
                for (var i = 0; i < CityExtensions.ItemsCountToUnlockSecretBranch(city); ++i)
                {
                    cityData.SecondaryLevels[i].Status = SecondaryLevelStatus.Activated;
                }

                if (cityData.Levels.Count == 0)
                    CheatWinCurrentLevel();
                Root.Tasks.Add(IntroduceSecretAreaTask);
            });

            section.Item("Almost open secret area (Normal flow)", () =>
            {
                // Activates indices 1 to N-1 and leaves index 0 Unlocked, so one objective remains
                // before the area opens.
                for (var i = 1; i < CityExtensions.ItemsCountToUnlockSecretBranch(city); ++i)
                {
                    cityData.SecondaryLevels[i].Status = SecondaryLevelStatus.Activated;
                }

                cityData.SecondaryLevels[0].Status = SecondaryLevelStatus.Unlocked;

                if (cityData.Levels.Count == 0)
                    CheatWinCurrentLevel();
            });

            section.Item("Reset levels progress and reward", () =>
            {
                // Clears the branch progress of the first trunk level and resets the reward flag,
                // so at least one trunk level must be stored.
                cityData.Levels[0].BranchLevels?.Clear();
                cityData.SecretBranchRewardCollected = false;
                Reopen();
            });
        }

        /// <summary>
        /// Adds fixed amounts of art, science, tech and gold, and gems everywhere except Sydney.
        /// Every key building is built, and forceRefresh is set when any was unbuilt. The trunk and
        /// branch lists are then padded in the same way as the AddMissing helpers.
        /// </summary>
        private void MEGACHEAT()
        {
            cityData.ArtResources += 20000;
            cityData.ScienceResources += 20000;
            cityData.TechResources += 20000;
            The.Progress.Gold += 1000;
            if (city != City.Sydney)
                The.Progress.GemsResources += 5;
            for (int i = 0; i < cityData.KeyBuildings.Count; ++i)
            {
                if (!cityData.KeyBuildings[i])
                    forceRefresh = true;
                cityData.KeyBuildings[i] = true;
            }
            while (cityData.Levels.Count < levels.Count)
            {
                var lev = new LevelStats { rating = 0, topScore = 0 };
                cityData.Levels.Add(lev);
            }
            foreach (var br in branches)
            {
                if (cityData.Levels[br.Key].BranchLevels == null)
                    cityData.Levels[br.Key].BranchLevels = new List<LevelStats>();
                var bl = cityData.Levels[br.Key].BranchLevels;
                while (bl.Count < br.Value)
                    bl.Add(new LevelStats());
            }
        }

        /// <summary>
        /// Maps each city to its events class: Sydney uses the base CityEvents and unlisted cities
        /// fall back to GenericCityEvents. City is assigned after creation, whatever the type.
        /// </summary>
        private CityEvents CreateCityEvents(City city)
        {
            CityEvents events;
            switch (city) {
                case City.Sydney: events = new CityEvents(); break;
                case City.Tokyo: events = new Tokyo.Events(); break;
                case City.NewYork: events = new NewYork.Events(); break;
                case City.Paris: events = new Paris.Events(); break;
                case City.London: events = new London.Events(); break;
                case City.Rome: events = new Rome.Events(); break;
                case City.Berlin: events = new Berlin.Events(); break;
                case City.NewOrleans: events = new NewOrleans.Events(); break;
                case City.Barcelona: events = new Barcelona.Events(); break;
                case City.Shanghai: events = new Shanghai.Events(); break;
                case City.LosAngeles: events = new LosAngeles.Events(); break;
                case City.Seoul: events = new Seoul.Events(); break;
                case City.Havana: events = new Havana.Events(); break;
                case City.RioDeJaneiro: events = new RioDeJaneiro.Events(); break;
                case City.SaintPetersburg: events = new SaintPetersburg.Events(); break;
                case City.MexicoCity: events = new MexicoCity.Events(); break;
                case City.CapeTown: events = new CapeTown.Events(); break;
                case City.Budapest: events = new Budapest.Events(); break;
                case City.Tahiti: events = new Tahiti.Events(); break;
                case City.Cairo: events = new Cairo.Events(); break;
                case City.Dubai: events = new Dubai.Events(); break;
                case City.Marrakech: events = new Marrakech.Events(); break;
                case City.Bangkok: events = new Bangkok.Events(); break;
                case City.Istanbul: events = new Istanbul.Events(); break;
                case City.Athens: events = new Athens.Events(); break;
                case City.Amsterdam: events = new Amsterdam.Events(); break;
                case City.Hawaii: events = new Hawaii.Events(); break;
                case City.HongKong: events = new HongKong.Events(); break;
                case City.Singapore: events = new Singapore.Events(); break;
                case City.NewDelhi: events = new NewDelhi.Events(); break;
                case City.Prague: events = new Prague.Events(); break;
                case City.Venice: events = new Venice.Events(); break;
                case City.Moscow: events = new Moscow.Events(); break;
                case City.Monaco: events = new Monaco.Events(); break;
                case City.Queenstown: events = new Queenstown.Events(); break;
                case City.Manila: events = new Manila.Events(); break;
                default: events = new GenericCityEvents(); break;
            }
            events.City = city;
            return events;
        }
    }
}

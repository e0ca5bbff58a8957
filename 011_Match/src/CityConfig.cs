/*
 * Loads one city's plain-text configuration into lists of descriptors for secondary-goal levels,
 * key buildings, resource buildings, collectibles and offer spots. The public constructor resolves
 * the config file name for the city, opens it, and hands the stream to Load. Load keeps one open
 * "current" record per section kind: a header line starts a new record and appends the previous
 * one of that kind, and attribute lines fill whichever open records accept them. SpotByLevel and
 * CollectibleByLevel then scan the finished lists by level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Match.ScreensAndDialogs.Map.Offers;

namespace Match
{
    public class CityConfig
    {
        /// <summary>
        /// Built through the parameterless constructor, so all five lists are empty and the two
        /// strings stay null; the instance is shared, so anything added to its lists is seen by
        /// every user of Dummy.
        /// </summary>
        public static readonly CityConfig Dummy = new CityConfig();

        public List<ExtraLevelDesc> ExtraLevels;
        public List<KeyBuildingDesc> KeyBuildings;
        public List<ResourceBuildingDesc> ResourceBuildings;
        public List<CollectibleDesc> Collectibles;
        public List<OfferConfig> Spots;
        public string KontagentName, BuildingInfoTitle;

        /// <summary>
        /// Level count given to the first resource building in a file; each later building starts
        /// at the previous building's Levels plus one.
        /// </summary>
        const int DefaultResourceBuildingLevels = 1;

        /// <summary>
        /// Creates every list up front so Load can append to them without null checks.
        /// </summary>
        CityConfig()
        {
            ExtraLevels = new List<ExtraLevelDesc>();
            KeyBuildings = new List<KeyBuildingDesc>();
            ResourceBuildings = new List<ResourceBuildingDesc>();
            Collectibles = new List<CollectibleDesc>();
            Spots = new List<OfferConfig>();
        }

        public CityConfig(City city)
            : this()
        {
            // find out which version of config to try to load
            var nonVersionedConfigName = city.GetConfigBase(CfgManager.UseLocalConfigsOnly) + "Config.txt";
            var configName = CfgManager.GetConfigWithVersionPriority(nonVersionedConfigName, false);

            // The using block disposes the stream once Load returns; Load wraps it in a
            // StreamReader that is disposed as well.
            using (Stream stream = CfgManager.OpenConfigFile(configName, false, null))
                Load(stream);

            Toolbox.DebugLog("[CityConfigs]: {0} reloaded", city);
        }

        /// <summary>
        /// Linear scan in file order, so with duplicate levels the first collectible listed wins;
        /// returns null when no entry has that level, and callers must handle that.
        /// </summary>
        public CollectibleDesc CollectibleByLevel(int level)
        {
            foreach (var co in Collectibles)
            {
                if (co.Level == level)
                    return co;
            }

            return null;
        }
        
        /// <summary>
        /// Same lookup as CollectibleByLevel: first spot in file order with a matching Level, or
        /// null if none matches.
        /// </summary>
        public OfferConfig SpotByLevel(int level)
        {
            foreach (var spot in Spots)
            {
                if (spot.Level == level)
                    return spot;
            }

            return null;
        }

        /// <summary>
        /// Record kinds do not close each other: a "Key building" header leaves an open secondary
        /// goal open, so later attribute lines are offered to every open record. The first check in
        /// the fixed order below that accepts a line wins. For example, after "Secondary goal at
        /// level 5" then "Key building", a "Requires gold: 5" line still sets the secondary goal's
        /// NeedGold.
        /// </summary>
        protected virtual void Load(Stream stream)
        {
            // Counts every physical line read, including blank and comment-only ones, so it is the
            // 1-based file line number printed in the invalid-attribute error.
            int colx = 0;

            using (StreamReader s = new StreamReader(stream))
            {
                ExtraLevelDesc currentExtra = null;
                KeyBuildingDesc currentKeyBuilding = null;
                ResourceBuildingDesc currentResBuilding = null;
                CollectibleDesc currentCollectible = null;
                OfferConfig currentSpot = null;

                for (; ; )
                {
                    string line = s.ReadLine();
                    if (line == null)
                        break;

                    colx++;
                    // Everything from the first "//" onward is dropped, even if it sits inside a
                    // value.
                    int comment = line.IndexOf("//");
                    if (comment >= 0)
                        line = line.Substring(0, comment);

                    line = line.Trim();
                    if (line == "")
                        continue;

                    // Requires text after the prefix. "Secondary goal at level 12" gives lvl 12.
                    // If the number does not parse, currentExtra stays null, and the attribute
                    // lines that follow fall through to other open records or to the error log.
                    if (line.Length > 24 && line.Substring(0, 24) == "Secondary goal at level ")
                    {
                        // begin new extra level
                        if (currentExtra != null)
                            ExtraLevels.Add(currentExtra);
                        currentExtra = null;

                        int lvl;
                        if (int.TryParse(line.Substring(24).Trim(), out lvl))
                            currentExtra = new ExtraLevelDesc(lvl);
                        continue;
                    }

                    // Any text after "Key building" is ignored, and a fresh record is always
                    // created.
                    if (line.Length >= 12 && line.Substring(0, 12) == "Key building")
                    {
                        // begin new key building
                        if (currentKeyBuilding != null)
                            KeyBuildings.Add(currentKeyBuilding);
                        currentKeyBuilding = new KeyBuildingDesc();
                        continue;
                    }

                    // With no "Levels:" lines, three resource-building headers give Levels 1, 2
                    // and 3. If the previous building set "Levels: 61-70" (6), the next one starts
                    // at 7.
                    if (line.Length >= 17 && line.Substring(0, 17) == "Resource building")
                    {
                        int levels = DefaultResourceBuildingLevels;

                        if (currentResBuilding != null)
                        {
                            levels = currentResBuilding.Levels + 1;
                            ResourceBuildings.Add(currentResBuilding);
                        }

                        currentResBuilding = new ResourceBuildingDesc();

                        // initialize with city specific level count
                        currentResBuilding.Levels = levels;
                        continue;
                    }

                    // Works like the secondary-goal header: an unparsable level leaves no open
                    // collectible, so its attribute lines are not stored.
                    if (line.Length > 21 && line.Substring(0, 21) == "Collectible at level ")
                    {
                        // begin new collectible
                        if (currentCollectible != null)
                            Collectibles.Add(currentCollectible);
                        currentCollectible = null;

                        int lv;
                        if (int.TryParse(line.Substring(21).Trim(), out lv))
                        {
                            currentCollectible = new CollectibleDesc();
                            currentCollectible.Level = lv;
                        }
                        continue;
                    }

                    // Same pattern as collectibles. An unparsable level leaves currentSpot null
                    // until the next valid spot header.
                    if (line.Length > 14 && line.Substring(0, 14) == "Spot at level ")
                    {
                        // begin new spot
                        if (currentSpot != null)
                            Spots.Add(currentSpot);
                        currentSpot = null;

                        int lv;
                        if (int.TryParse(line.Substring(14).Trim(), out lv))
                        {
                            currentSpot = new OfferConfig();
                            currentSpot.Level = lv;
                        }
                        continue;
                    }

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Requires science:", ref currentExtra.NeedScience))
                        continue;

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Requires tech:", ref currentExtra.NeedTech))
                        continue;

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Requires art:", ref currentExtra.NeedArt))
                        continue;

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Requires gems:", ref currentExtra.NeedGems))
                        continue;

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Requires gold:", ref currentExtra.NeedGold))
                        continue;

                    // The combined form goes through Toolbox.TryParseResources into the same
                    // fields as the single-resource "Requires ..." lines, with arguments in the
                    // order gems, tech, science, art, gold.
                    if (currentExtra != null && ReadResourcesAttribute(line, "Requires:", ref currentExtra.NeedGems,
                                                                       ref currentExtra.NeedTech,
                                                                       ref currentExtra.NeedScience,
                                                                       ref currentExtra.NeedArt,
                                                                       ref currentExtra.NeedGold))
                        continue;

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Gives science:", ref currentExtra.GivesScience))
                        continue;

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Gives tech:", ref currentExtra.GivesTech))
                        continue;

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Gives art:", ref currentExtra.GivesArt))
                        continue;

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Gives gems:", ref currentExtra.GivesGems))
                        continue;

                    if (currentExtra != null && LevelInfo.ReadIntAttribute(line, "Gives gold:", ref currentExtra.GivesGold))
                        continue;

                    if (currentExtra != null && ReadResourcesAttribute(line, "Gives:", ref currentExtra.GivesGems,
                                                                       ref currentExtra.GivesTech,
                                                                       ref currentExtra.GivesScience,
                                                                       ref currentExtra.GivesArt,
                                                                       ref currentExtra.GivesGold))
                        continue;

                    if (currentKeyBuilding != null && LevelInfo.ReadIntAttribute(line, "Cost science:", ref currentKeyBuilding.CostScience))
                        continue;

                    if (currentKeyBuilding != null && LevelInfo.ReadIntAttribute(line, "Cost tech:", ref currentKeyBuilding.CostTech))
                        continue;

                    if (currentKeyBuilding != null && LevelInfo.ReadIntAttribute(line, "Cost art:", ref currentKeyBuilding.CostArt))
                        continue;

                    if (currentKeyBuilding != null && LevelInfo.ReadIntAttribute(line, "Cost gems:", ref currentKeyBuilding.CostGems))
                        continue;

                    // Uses the four-resource overload, so a "Cost:" line whose gold parses as
                    // nonzero is not accepted and ends up in the invalid-attribute log.
                    if (currentKeyBuilding != null && ReadResourcesAttribute(line, "Cost:", ref currentKeyBuilding.CostGems,
                                                                             ref currentKeyBuilding.CostTech,
                                                                             ref currentKeyBuilding.CostScience,
                                                                             ref currentKeyBuilding.CostArt))
                        continue;

                    // A "Gift:" list that fails to parse leaves Reward as an empty list and
                    // returns false, so the line also falls through and is logged as invalid.
                    if (currentKeyBuilding != null && ReadChestBonusConfigList(line, "Gift:", ref currentKeyBuilding))
                        continue;

                    // Uses the local ReadTimeAttribute; the fill-time line below uses LevelInfo's
                    // version instead.
                    if (currentKeyBuilding != null && ReadTimeAttribute(line, "UnlockedAfter:", ref currentKeyBuilding.unlockedAfter))
                        continue;

                    // Index 0, 1 and 2 hold the capacity for building levels 1, 2 and 3; upgrade
                    // costs 1 and 2 likewise fill indices 0 and 1.
                    if (currentResBuilding != null && LevelInfo.ReadIntAttribute(line, "Capacity:", ref currentResBuilding.Capacity[0]))
                        continue;

                    if (currentResBuilding != null && LevelInfo.ReadIntAttribute(line, "Capacity(lv2):", ref currentResBuilding.Capacity[1]))
                        continue;

                    if (currentResBuilding != null && LevelInfo.ReadIntAttribute(line, "Capacity(lv3):", ref currentResBuilding.Capacity[2]))
                        continue;

                    if (currentResBuilding != null && LevelInfo.ReadIntAttribute(line, "Upgrade cost 1:", ref currentResBuilding.UpgradeCost[0]))
                        continue;

                    if (currentResBuilding != null && LevelInfo.ReadIntAttribute(line, "Upgrade cost 2:", ref currentResBuilding.UpgradeCost[1]))
                        continue;

                    if (currentResBuilding != null && LevelInfo.ReadTimeAttribute(line, "Fill time:", ref currentResBuilding.FillTime))
                        continue;

                    if (currentResBuilding != null && LevelInfo.ReadIntAttribute(line, "Tech building price:", ref currentResBuilding.TechBuildingPrice))
                        continue;

                    if (currentResBuilding != null && LevelInfo.ReadIntAttribute(line, "Sci building price:", ref currentResBuilding.SciBuildingPrice))
                        continue;

                    if (currentResBuilding != null && LevelInfo.ReadIntAttribute(line, "Art building price:", ref currentResBuilding.ArtBuildingPrice))
                        continue;

                    if (currentResBuilding != null && LevelInfo.ReadEnumAttribute<ResourceBuildingType>(line, "Type:", ref currentResBuilding.SpecificType))
                        continue;

                    // The value must be an aligned block of ten levels, and it replaces the count
                    // taken from the header. "Levels: 61-70" gives fromLvl 61 and toLvlx 70, so
                    // fromTen = 60 / 10 = 6; since 70 == 61 + 9 and 6 * 10 + 1 == 61, Levels
                    // becomes 6. "Levels: 62-71" fails because 6 * 10 + 1 != 62.
                    if (currentResBuilding != null && line.Length > 7 && line.Substring(0, 7) == "Levels:")
                    {
                        string[] split = line.Substring(7).Trim().Split('-');
                        if (split.Length != 2)
                        {
                            Logger.Write(LogLevel.ERR, "Invalid city config 'Levels' attribute format. Correct example is 'Levels: 61-70'");
                            continue;
                        }

                        int fromLvl;
                        int toLvlx;

                        if (!int.TryParse(split[0], out fromLvl) || !int.TryParse(split[1], out toLvlx))
                        {
                            Logger.Write(LogLevel.ERR, "Invalid city config 'Levels' attribute format. Correct example is 'Levels: 61-70'");
                            continue;
                        }

                        // Integer division maps 1-10 to 0, 11-20 to 1, and so on.
                        int fromTen = (fromLvl - 1) / 10;

                        if (toLvlx != fromLvl + 9 || fromTen * 10 + 1 != fromLvl)
                        {
                            Logger.Write(LogLevel.ERR, "Invalid city config 'Levels' attribute range. Aligned group of ten levels must be specified");
                            continue;
                        }

                        currentResBuilding.Levels = fromTen;
                        continue;
                    }

                    if (currentResBuilding != null && LevelInfo.ReadIntAttribute(line, "Road at level:", ref currentResBuilding.RoadLevel))
                        continue;

                    // Reward fields are filled in the same gems, tech, science, art, gold order
                    // the parser helper expects.
                    if (currentCollectible != null && ReadResourcesAttribute(line, "Reward:", ref currentCollectible.Reward.GreenGem,
                                                                             ref currentCollectible.Reward.Tech,
                                                                             ref currentCollectible.Reward.Science,
                                                                             ref currentCollectible.Reward.Art,
                                                                             ref currentCollectible.Reward.Gold))
                        continue;

                    // A spot's offer and its requirement come from two separate prefixed lines,
                    // both in the same five-resource order.
                    if (currentSpot != null && ReadResourcesAttribute(line, "Gives(spot):", ref currentSpot.OfferedResources.GreenGem,
                                                                             ref currentSpot.OfferedResources.Tech,
                                                                             ref currentSpot.OfferedResources.Science,
                                                                             ref currentSpot.OfferedResources.Art,
                                                                             ref currentSpot.OfferedResources.Gold))
                        continue;

                    if (currentSpot != null && ReadResourcesAttribute(line, "Requires(spot):", ref currentSpot.RequiredResources.GreenGem,
                                                                             ref currentSpot.RequiredResources.Tech,
                                                                             ref currentSpot.RequiredResources.Science,
                                                                             ref currentSpot.RequiredResources.Art,
                                                                             ref currentSpot.RequiredResources.Gold))
                        continue;
                    
                    // Reached by unknown lines, by attributes that come before any header, and by
                    // attributes whose record is null or whose value failed to parse. The line is
                    // logged with its number and skipped, and parsing goes on.
                    Logger.Write(LogLevel.ERR, "CityConfig({0}): Invalid attribute '{1}'", colx, line);
                } // end for (;;)

                // Flushes the last open record of each kind, so every list ends up in file order.
                if (currentExtra != null)
                    ExtraLevels.Add(currentExtra);
                if (currentKeyBuilding != null)
                    KeyBuildings.Add(currentKeyBuilding);
                if (currentResBuilding != null)
                    ResourceBuildings.Add(currentResBuilding);
                if (currentCollectible != null)
                    Collectibles.Add(currentCollectible);
                if (currentSpot != null)
                    Spots.Add(currentSpot);
            }
        }

        /// <summary>
        /// Cost variant without gold: passes a zero-initialised local for gold and succeeds only
        /// when the parse succeeds and gold is still 0 afterwards.
        /// </summary>
        static bool ReadResourcesAttribute(string line, string name, ref int gems, ref int tech, ref int sci, ref int art)
        {
            int gold_ = 0;
            return ReadResourcesAttribute(line, name, ref gems, ref tech, ref sci, ref art, ref gold_) && gold_ == 0;
        }

        /// <summary>
        /// The line is already trimmed, so the name must match at its very start. Whatever follows
        /// the name goes to Toolbox.TryParseResources, whose result decides whether the line counts
        /// as consumed.
        /// </summary>
        static bool ReadResourcesAttribute(string line, string name, ref int gems, ref int tech, ref int sci, ref int art, ref int gold)
        {
            if (!line.StartsWith(name))
                return false;

            return Toolbox.TryParseResources(line.Substring(name.Length), ref gems, ref tech, ref sci, ref art, ref gold);
        }

        /// <summary>
        /// Returns false without touching the record when the prefix does not match. On a matching
        /// prefix it always replaces Reward: with the parsed list, or with an empty list when
        /// parsing fails.
        /// </summary>
        static bool ReadChestBonusConfigList(string line, string name, ref KeyBuildingDesc keyBuildingDesc)
        {
            if (!line.StartsWith(name))
                return false;

            var chests = TryParseChestBonusList(line.Substring(name.Length).Trim());
            if (chests == null)
            {
                keyBuildingDesc.Reward = new List<ChestBonusConfig>();
                return false;
            }

            keyBuildingDesc.Reward = chests;
            return true;
        }

        /// <summary>
        /// A null or empty input returns an empty list, which counts as success. Otherwise the text
        /// is split on commas and each trimmed entry must pass ChestBonusConfig.TryParse; a single
        /// failing entry makes the whole result null rather than a partial list.
        /// </summary>
        public static List<ChestBonusConfig> TryParseChestBonusList(string s)
        {
            var res = new List<ChestBonusConfig>();

            if (string.IsNullOrEmpty(s))
                return res;
            
            var chestStrs = s.Split(',').Select(i => i.Trim());
            foreach (var chestStr in chestStrs)
            {
                ChestBonusConfig cc;
                if (ChestBonusConfig.TryParse(chestStr, out cc))
                    res.Add(cc);
                else
                    return null;
            }

            return res;
        }

        /// <summary>
        /// Returns false when the prefix does not match, leaving time untouched. On a matching
        /// prefix the trimmed remainder goes to Toolbox.TryParseTime, and true is returned only
        /// when that parse succeeds.
        /// </summary>
        static bool ReadTimeAttribute(string line, string name, ref int time)
        {
            if (!line.StartsWith(name))
                return false;

            int t;
            if (Toolbox.TryParseTime(line.Substring(name.Length).Trim(), out t))
            {
                time = t;
                return true;
            }

            time = t;
            return false;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match
{
    public class LevelsGroup
    {
        public List<LevelInfo>[] tier;
        public int CommonTierCount;

        static string[] LevelTierSuffix = { ".txt", "b.txt", "c.txt", "extra.txt" };
        static string[] LevelTierSuffix_NewFormat = { "1", "2", "3", "Extra" };

        bool everest;
        bool hardEverest;
        bool lasVegas;
        bool reef;
        City reefCity;
        bool outbackChallenge;
        bool mutable;
        bool singleTier;
        bool replaceResMarbles;
        string baseName;

        public static string GetPriorityLevelsFile(string fileName)
        {
            return CfgManager.GetConfigWithVersionPriority(fileName, false);
        }

        public static string GetPriorityLevelsFile(string baseName, int tier, int pack = 0, bool onlyLocal = false)
        {
            return CfgManager.GetConfigWithVersionPriority(GetLevelsFile(baseName, tier, pack), onlyLocal);
        }

        public static string GetMutableLevelsFile(int tier, int pack = 0, bool onlyBundleLevels = false, bool onlyLocal = false)
        {
            string levelsFile = GetLevelsFile(MutableCity.Config.Id, tier, pack);
            // A file from the config store is used over the bundled one when it exists.
            // onlyBundleLevels forces the bundled path.
            if (!onlyBundleLevels && CfgManager.FileExists(levelsFile, onlyLocal)) return levelsFile;
            string localLevelsFile = LevelTierSuffix_NewFormat[tier];
            if (pack > 0) localLevelsFile += pack;
            localLevelsFile += ".levels";
            return $"{MutableCity.GetLevelsDirectoryPath(null)}/{localLevelsFile}";
        }

        public static string GetCityConfigLevelsFile(int tier)
        {
            return $"Levels/{LevelTierSuffix_NewFormat[tier] + ".levels"}";
        }

        public static string GetLevelsFile(string baseName, int tier, int pack = 0)
        {
            // Tier 3 is the extra tier. With the Shanghai replacement on, the extra levels for
            // City2 come from a fixed file instead.
            if (tier == 3 && Toolbox.TokyoReplacedWithShanghai() && baseName == "City2") {
                return "CN_ShanghaiExtra.txt";
            }
            // Names that do not start with "City" use the new suffixes, for example "Foo" with
            // tier 1 and pack 2 gives "Foo22.txt". A tier of -1 adds no tier suffix. "City" names
            // use the old suffixes and ignore pack.
            if (!baseName.StartsWith("City")) {
                string levelsFile = baseName;
                if (tier != -1) {
                    levelsFile += LevelTierSuffix_NewFormat[tier];
                }
                if (pack > 0) levelsFile += pack;
                return levelsFile + ".txt";
            }
            return baseName + LevelTierSuffix[tier];
        }

        public static bool AreEditableLevelsAvailable(City city, int pack = 0)
        {
            string baseName = city.GetConfigBase();
            if (city == City.MutableCity) {
                return CfgManager.IsEditableCityConfigAvailable(City.MutableCity, GetCityConfigLevelsFile(0));
            }
            return AreEditableLevelsAvailable(baseName, 0);
        }

        public static bool AreEditableLevelsAvailable(string baseName, int pack = 0)
        {
            return CfgManager.IsEditableConfigAvailable(GetLevelsFile(baseName, 0, pack));
        }

        public LevelsGroup(City city, bool loadImmediately = false)
        {
            mutable = city.IsMutableCity();
            singleTier = city.IsSingleTierCity();
            // These flags must be set before Init, because Init reads singleTier to size the tier
            // array. The string constructor leaves them false.
            replaceResMarbles = !city.AllowResourceMarbles();
            Init(city.GetConfigBase(), loadImmediately);
        }

        public LevelsGroup(string baseName, bool loadImmediately = false)
        {
            Init(baseName, loadImmediately);
        }

        void Init(string baseName, bool loadImmediately)
        {
            this.baseName = baseName;
            lasVegas = baseName.StartsWith("LasVegas");
            everest = baseName.StartsWith("Everest");
            hardEverest = baseName.StartsWith("HardEverest");
            reef = baseName.StartsWith("BigBarrierReef");
            if (reef) {
                if (baseName == "BigBarrierReef") reefCity = City.BigBarrierReef;
                else if (baseName == "BigBarrierReef2") reefCity = City.BigBarrierReef2;
            }
            outbackChallenge = baseName.StartsWith("OutbackChallenge");

            // Reef has 2 tiers and all of them are common. The one-tier cities have just one.
            // Every other city has 3 common tiers plus the extra tier at index 3.
            if (reef) {
                tier = new List<LevelInfo>[2];
                CommonTierCount = 2;
            } else if (everest || hardEverest || outbackChallenge || singleTier) {
                tier = new List<LevelInfo>[1];
                CommonTierCount = 1;
            } else {
                tier = new List<LevelInfo>[4];
                CommonTierCount = 3;
            }

            if (loadImmediately) Load(true);
        }

        public static void ConvertGroupResourcesToMarbles(List<LevelInfo>[] levelInfoArray)
        {
            for (int i = 0; i < levelInfoArray.Length; i++) {
                foreach (var levelInfo in levelInfoArray[i]) {
                    levelInfo.ConvertResourcesToMarbles();
                }
            }
        }

        public void Load(bool onlyLocal = false, bool editor = false, string forcedCfgDir = null, bool loadExtra = true)
        {
            if (lasVegas) {
                // non-tier for now
                return;
			}

			if (everest || hardEverest) {
				var levelPack = Toolbox.GetActiveEverestLevelPack(hardEverest ? City.HardEverest : City.Everest);
				var fname = baseName + levelPack + ".txt";
				using (var stream = CfgManager.OpenConfigFile(editor ? fname : GetPriorityLevelsFile(fname), onlyLocal, forcedCfgDir)) {
                    tier[0] = LevelInfo.LoadLevels(stream).ToList();
                    if (!editor) ConvertGroupResourcesToMarbles(tier);
				}
                return;
            } else if (reef) {
                var levelPack = reef ? Toolbox.GetActiveLevelPack(reefCity) : 0;
                // baseName is overwritten here, so BigBarrierReef2 reads the same file name as
                // BigBarrierReef. Only the active pack number, taken from reefCity above, tells
                // them apart.
                baseName = "BigBarrierReef";
                using (var stream = CfgManager.OpenConfigFile(editor ? GetLevelsFile(baseName, -1, levelPack) : GetPriorityLevelsFile(baseName, -1, levelPack, onlyLocal), onlyLocal, forcedCfgDir)) {
                    var levels = LevelInfo.LoadLevels(stream).ToList();
                    // The reef pack file is one flat list: the first 4 levels form tier 0 and the
                    // next 6 form tier 1. Levels past the tenth are dropped, and a short file
                    // leaves tier 1 short or empty.
                    tier[0] = levels.Take(4).ToList();
                    tier[1] = levels.Skip(4).Take(6).ToList();
                    if (!editor) ConvertGroupResourcesToMarbles(tier);
                }
				return;
            } else {
                // The reef branch of this expression is never reached here, because reef returns
                // earlier. The extra tier is counted only when loadExtra is set.
                int tierCount = singleTier ? 1 : (reef ? Match.ScreensAndDialogs.Map.BigBarrierReef.GetBranchesCount(reefCity) : (loadExtra ? tier.Length : tier.Length - 1));
                for (int i = 0; i < tierCount; i++) {
                    var levelPack = mutable ? Toolbox.GetActiveLevelPack(City.MutableCity) : 0;
                    var file = mutable ? GetMutableLevelsFile(i, levelPack, false, onlyLocal)
                                              : (editor ? GetLevelsFile(baseName, i) : GetPriorityLevelsFile(baseName, i, 0, onlyLocal));
                    using (var stream = CfgManager.OpenConfigFile(file, onlyLocal, forcedCfgDir)) {
                        tier[i] = LevelInfo.LoadLevels(stream).ToList();
                    }
                    // Converts every tier loaded so far on each pass. Earlier tiers get converted
                    // again, and this relies on the conversion giving the same result when run
                    // twice.
                    if (!editor && replaceResMarbles) ConvertGroupResourcesToMarbles(tier);
                }
            }
            if (!everest && !hardEverest && !reef && !outbackChallenge && !singleTier && loadExtra) {
                // This block runs only for the four-tier layout with loadExtra set, so tier[3] is
                // loaded here. Without loadExtra, tier[3] may stay null.
                foreach(var level in tier[3]) {
                   level.isSecondary = true;
                }
                // Walks each level across the common tiers in order. A tier becomes optional only
                // when an earlier tier of the same level is marked key, so the key tier itself and
                // all tiers before it stay required.
                for (int l = 0; l < Count; l++) {
                    var optional = false;
                    // tier.Length - 1 leaves out the extra tier, which is marked secondary above
                    // instead.
                    for (int i = 0; i < tier.Length - 1; i++) {
                        tier[i][l].isOptional = optional;
                        if (tier[i][l].isKeyTier) {
                            optional = true;
                        }
                    }
                }
            }
            Verify();
        }

        public bool TryLoad(bool onlyLocal = false, bool editor = false, string forcedCfgDir = null, bool loadExtra = true)
        {
            try {
                Load(onlyLocal, editor, forcedCfgDir, loadExtra);
            } catch (System.Exception) {
                return false;
            }
            return true;
        }

        private void Verify()
        {
            // Count reads tier[0]. An empty or missing first tier is rejected here, after all
            // loading is done.
            if (Count == 0) {
                throw new Lime.Exception("No levels loaded");
            }
            if (everest || hardEverest || reef || outbackChallenge || singleTier) {
                return;
            }
            // Only the three common tiers must match in length. The extra tier may hold any number
            // of levels.
            for (int i = 1; i < 3; i++) {
                if (tier[i].Count != tier[0].Count) {
                    throw new Lime.Exception("Levels count in all tiers must be equal ({0}, {1} - {2} - {3})", baseName, tier[0].Count, tier[1].Count, tier[2].Count);
                }
            }
        }

        public void ExpandBranches(Dictionary<int, int> branches)
        {
            if (everest || hardEverest || reef || outbackChallenge || singleTier) {
                return;
            }
            for (int i=0; i<3; i++) {
                // The flag passed for tiers after the first lets them expand differently from tier
                // 0. Only the common tiers are expanded.
                tier[i] = LevelInfo.ExpandBranches(tier[i], branches, i > 0);
            }
        }

        public int Count
        {
            get { return tier[0].Count; }
        }

        public int ExtraCount
        {
            // Reef and OutbackChallenge are not excluded here, so for them tier[3] is read outside
            // the array.
            get { return (everest || hardEverest || singleTier) ? 0 : tier[3].Count; }
        }

        public int GetLevelsCount(int tier)
        {
            return this.tier[tier].Count;
        }

        public int GetKeyTier(int level)
        {
            if (everest || hardEverest || reef || singleTier) {
                return 0;
            }
            for (int i=0; i<3; i++) {
                if (tier[i][level].isKeyTier) return i;
                // Las Vegas only looks at tier 0.
                if (lasVegas) break;
            }
            // When no common tier is marked key, the last common tier, index 2, counts as the key
            // tier.
            return 2;
        }

        public void SetKeyTier(int level, int value)
        {
            if (everest || hardEverest || reef || outbackChallenge || singleTier) {
                return;
            }
            for (int i=0; i<3; i++) {
                // Sets exactly one tier as key and clears the others, so a value outside 0 to 2
                // clears them all.
                tier[i][level].isKeyTier = (i == value);
                if (baseName.StartsWith("LasVegas")) break;
            }
        }
    }
}

namespace Match
{
    public class LasVegasLevelsGroup
    {
        string baseName;
        
        public static string GetLevelsFile(string baseName, int tier)
        {
            // Tiers are numbered from 1 in file names, so tier 0 reads "<base>1.txt".
            return baseName + (tier + 1) + ".txt";
        }

        public static bool AreEditableLevelsAvailable(string baseName)
        {
            return CfgManager.IsEditableConfigAvailable(GetLevelsFile(baseName, 0));
        }

        public LasVegasLevelsGroup(string baseName)
        {
            this.baseName = baseName;
        }

        public List<LevelInfo> LoadKBLevels(int kbIndex, int? tier = null, bool onlyLocal = false)
        {
            // The file is named by the index, with "-tier" added when a tier is given, for example
            // index 3 and tier 1 give "LasVegasKB/3-1.txt".
            using (Stream stream = CfgManager.OpenConfigFile("LasVegasKB/" + kbIndex + (tier.HasValue ? "-" + tier : "") + ".txt", onlyLocal, null)) {
                return LevelInfo.LoadLevels(stream).ToList();
            }
        }
    }
}

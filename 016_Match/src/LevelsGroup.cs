/*
 * Builds level-file names from a base name and a zero-based tier, and reads level lists for a
 * numbered KB index from config files through CfgManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match
{
    public class LasVegasLevelsGroup
    {
        string baseName;
        
        public static string GetLevelsFile(string baseName, int tier)
        {
            // Tier is zero-based but file numbers start at one, so base "lv" with tier 0 gives
            // "lv1.txt".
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
            // Index 3 with tier 2 opens "LasVegasKB/3-2.txt" and without a tier opens
            // "LasVegasKB/3.txt"; ToList collects the levels before the stream is disposed.
            using (Stream stream = CfgManager.OpenConfigFile("LasVegasKB/" + kbIndex + (tier.HasValue ? "-" + tier : "") + ".txt", onlyLocal, null)) {
                return LevelInfo.LoadLevels(stream).ToList();
            }
        }
    }
}

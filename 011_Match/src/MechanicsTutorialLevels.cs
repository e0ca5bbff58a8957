/*
 * Supplies the special tutorial level for each game mechanic. The levels are read once from a
 * bundled text file and kept in a static cache, and the entry at the position of the mechanic's
 * enum value is returned.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
    public static class MechanicsTutorialLevels
    {
        public enum Mechanics
        {
            Carpet,
        }

        static List<LevelInfo> levels;

        static List<LevelInfo> GetLevels()
        {
            if (levels == null)
            {
                using (var stream = AssetBundle.Current.OpenFile("Levels/MechanicsTutorialLevels.txt", FileMode.Open))
                {
                    levels = LevelInfo.LoadLevels(stream).ToList();
                }
            }
            return levels;
        }

        /// <summary>
        /// The IsTutorialLevel flag is set on the cached object itself, so it persists for later
        /// callers. The method returns null when the file has fewer entries than the mechanic's
        /// index.
        /// </summary>
        public static LevelInfo GetLevelFor(Mechanics mechanic)
        {
            levels = GetLevels();
            if ((int)mechanic < levels.Count)
            {
                var l = levels[(int)mechanic];
                l.IsTutorialLevel = true;
                return l;
            }
            return null;
        }
    }
}

/*
 * Maps a player's level index to a (difficulty, level-in-difficulty) pair that can be reproduced
 * from a seed and a difficulty curve, then loads that level from text files holding 100 levels
 * each. GetLevelLocation replays the whole random sequence from index 0 on every call and avoids
 * repeated picks. Each difficulty's level count comes from its Meta file and is cached in a static
 * dictionary. NextLevelOverride is a one-shot value that replaces the computed location for the
 * next GetLevelInfo call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;

namespace Match
{

    public static class DifficultyPackagesLevelLoader
    {
        public const string FolderPath = "LevelsDifficultyPackages/";
        private static readonly Dictionary<int, Meta> levelMetaCache = new Dictionary<int, Meta>();

        private const int LevelsPerFile = 100;

        /// <summary>
        /// Levels are packed 100 per file, so level 257 sits in file 2 at position 57.
        /// </summary>
        private static int FileNumber(int level) => level / LevelsPerFile;

        private static int LevelNumberInFile(int level) => level % LevelsPerFile;

        /// <summary>
        /// For example, difficulty 3 and level 257 give "LevelsDifficultyPackages/3/2.txt".
        /// </summary>
        private static string FilePath(int level, int difficulty) => $"{FolderPath}{difficulty}/{FileNumber(level)}.txt";

        /// <summary>
        /// (-1, -1) means no override. Otherwise Item1 is a difficulty and Item2 a 1-based level
        /// number within it, and the next GetLevelInfo consumes it.
        /// </summary>
        public static (int, int) NextLevelOverride = (-1, -1);

        public static LevelInfo GetCurrentLevelInfo(int currentLevelIndex, int seed, int[] difficultyCurve)
        {
            return GetLevelInfo(currentLevelIndex, seed, difficultyCurve);
        }

        public static LevelInfo GetTutorialLevelInfo()
        {

            using(var stream = AssetBundle.Current.OpenFile("LevelsDifficultyPackages/TutorialLevels.txt"))
            {
                // Only the first level in the tutorial file is used; an empty file makes First
                // throw.
                return LevelInfo.LoadLevels(stream).ToList().First();
            }
        }

        public static LevelInfo GetLevelInfo(int levelNumber, int seed, int[] difficultyCurve)
        {
            (int difficulty, int levelNum) levelLocation;

            if (NextLevelOverride.Item1 != -1)
            {
                // The 1-based override is converted to 0-based, and the override is cleared so it
                // applies to a single load only.
                levelLocation = (NextLevelOverride.Item1, NextLevelOverride.Item2 - 1);
                NextLevelOverride = (-1, -1);
            }
            else
                levelLocation = GetLevelLocation(levelNumber, seed, difficultyCurve);

            // A new LevelsGroup is built from the file on every call. Only its first tier is read,
            // and the level's position within the file selects the entry.
            return new LevelsGroup(FilePath(levelLocation.levelNum, levelLocation.difficulty)).tier[0][LevelNumberInFile(levelLocation.levelNum)];
        }

        public static (int, int) GetLevelLocation(int levelNumber, int seed, int[] difficultyCurve)
        {
            // Records every (difficulty, level) pair already accepted during this replay so that
            // later draws can reject repeats.
            var usedLevelNumbers = new Dictionary<(int difficulty, int levelInDifficulty), bool>();
            int generated = 0;
            Meta meta;
            // The same seed gives the same draws, so replaying from index 0 reproduces earlier
            // results. The work grows with levelNumber, because every call regenerates all earlier
            // picks.
            var rnd = new Random(seed);
            int levelInDifficulty = 0;
            var difficulty = GetDifficulty(levelInDifficulty, difficultyCurve);
            int repeats = 0;
            // The loop runs until levelNumber + 1 picks have been accepted. The last accepted pick
            // stays in difficulty and levelInDifficulty when the loop exits.
            while (generated <= levelNumber)
            {
                // The difficulty is taken from the curve at the index currently being generated,
                // not at levelNumber.
                difficulty = GetDifficulty(generated, difficultyCurve);
                if (levelMetaCache.TryGetValue(difficulty, out Meta levelMeta))
                    meta = levelMeta;
                else
                {
                    meta = new Meta(difficulty);
                    levelMetaCache[difficulty] = meta;
                }
                levelInDifficulty = rnd.Next(0, meta.LevelCount);

                if (usedLevelNumbers.ContainsKey((difficulty, levelInDifficulty)))
                {
                    ++repeats;
                    // After as many consecutive repeats as the difficulty has levels, the draw
                    // switches to a Random seeded from the seed and level index and accepts whatever it picks.
                    if (repeats >= meta.LevelCount)
                    {
                        // The replacement generator is kept for every later draw in this call.
                        // unchecked lets seed + generated wrap instead of throwing. The forced
                        // pick is not added to usedLevelNumbers.
                        rnd = new Random(unchecked(seed + generated));
                        levelInDifficulty = rnd.Next(0, meta.LevelCount);
                        // For an earlier index the forced pick simply counts as generated; for the
                        // requested index it is returned at once.
                        if (generated < levelNumber)
                        {
                            ++generated;
                            repeats = 0;
                        }
                        else
                            return (difficulty, levelInDifficulty);
                    }
                }
                else
                {
                    usedLevelNumbers[(difficulty, levelInDifficulty)] = true;
                    repeats = 0;
                    ++generated;
                }
            }
            // At this point the last accepted pick belongs to index levelNumber.
            return (difficulty, levelInDifficulty);
        }

        public static int GetDifficulty(int levelNumber, int[] difficultyCurve)
        {
            // The curve wraps around: with a 4-entry curve, level 9 uses entry 1. An empty curve
            // throws DivideByZeroException.
            return difficultyCurve[levelNumber % difficultyCurve.Length];
        }

        /// <summary>
        /// Generates a predetermined sequence of difficulty levels based on a seed and a difficulty curve.
        /// <para><paramref name="count"/> is the number of levels to generate.</para>
        /// Does not modify any variables.
        /// </summary>
        public static List<(int, int)> GenerateNLevelsForSeed(int count, int seed, int[] difficultyCurve)
        {
            // Each index gets its own full replay, so total work grows quadratically with count.
            // The results match separate GetLevelLocation calls.
            var levels = new List<(int, int)>(count);

            for (int i = 0; i < count; i++)
            {
                var level = GetLevelLocation(i, seed, difficultyCurve);
                levels.Add(level);
            }

            return levels;
        }

        public class Meta
        {
            /// <summary>
            /// Read from the first line of the difficulty's Meta.txt. An empty file throws
            /// InvalidOperationException, and a non-numeric line makes int.Parse throw.
            /// </summary>
            public readonly int LevelCount;

            public Meta(int difficulty)
            {
                using (var reader = new StreamReader(AssetBundle.Current.OpenFile(FolderPath + difficulty + "/Meta.txt")))
                {
                    LevelCount = int.Parse(reader.ReadLine() ?? throw new InvalidOperationException("Meta file was empty"));
                }
            }
        }
    }
}

/*
 * Reads a config that groups puzzle-event city names into named collections, caches it, and
 * derives puzzle lists and piece counts from it. Puzzle lists come either from every City enum
 * value flagged as a puzzle-event city, or from a collection's name list parsed back into City
 * values. Each entry is wrapped in a PuzzleInfo. Piece counts combine a puzzle's static config
 * with the player's CityData through PuzzleEventData.GetPuzzleGridIndex. A cheat coroutine marks a
 * reskinnable city as rewarded, waits for its bundle to install, and then runs the city-complete
 * cheat.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.ConfigParser;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;

namespace Match.PuzzleEvent
{
    public static class PuzzleEventCollectionsConfig
    {
        const string configPath = @"Game/PuzzleEventCommon/PuzzleEvents.config";

        /// <summary>
        /// Set only after a successful load; it stays null while the config file is absent, so each
        /// later call checks the asset bundle again.
        /// </summary>
        static Dictionary<string, List<string>> collectionsDictionaryCache;

        /// <summary>
        /// Built once, when the class is first initialized; later callers get fresh PuzzleInfo
        /// wrappers around this same list of cities.
        /// </summary>
        static readonly IReadOnlyList<City> puzzlesCache =
            Toolbox.GetEnumValues<City>().Where(city => city.IsPuzzleEventCity()).ToList();

        public static IEnumerable<PuzzleInfo> GetPuzzles(GameProgress progress)
        {
            return puzzlesCache.Select(puzzle => new PuzzleInfo(puzzle, progress));
        }

        public static Dictionary<string, List<string>> GetCollectionsDictionary()
        {
            if (collectionsDictionaryCache != null)
            {
                return collectionsDictionaryCache;
            }

            if (AssetBundle.Current.FileExists(configPath))
            {
                using (Stream configStream = AssetBundle.Current.OpenFile(configPath, FileMode.Open))
                    return collectionsDictionaryCache = GenericConfigLoader<Dictionary<string,List<string>>>.LoadFromStream(configStream, configPath);
            }

            return null;
        }

        public static string GetCollectionForPuzzle(string name)
        {
            // The ?. yields null when no config exists. When no collection contains the name,
            // FirstOrDefault returns the default pair, whose Key is null, so both cases end in
            // null. If several collections list the name, the first in dictionary order wins.
            KeyValuePair<string,List<string>>? collection = GetCollectionsDictionary()?.FirstOrDefault(collection => collection.Value.Contains(name));
            if (collection.HasValue)
                return collection.Value.Key;
                return null;
        }

        public static bool AnyPuzzleCompleted(GameProgress progress)
        {
            return GetPuzzles(progress).Any(puzzle => puzzle.CityData.ClaimedReward);
        }
        
        public static IEnumerable<PuzzleInfo> GetPlayedPuzzles(GameProgress gameProgress = null)
        {
            return GetPuzzles(gameProgress).Where(puzzle => puzzle.CityData.ArrivalShown);
        }

        public static IEnumerable<PuzzleInfo> GetCompletedPuzzles(GameProgress gameProgress = null)
        {
            return GetPuzzles(gameProgress).Where(puzzle => puzzle.CityData.ClaimedReward);
        }

        public static IEnumerable<PuzzleInfo> GetCompletedPuzzlesChronologicallyOrdered()
        {
            // Orders by the City enum value, highest first.
            return GetCompletedPuzzles().OrderByDescending(puzzle => puzzle.City);
        }

        public static int GetPuzzlePiecesCollectedInCollection(string collection)
        {
            int count = 0;
            // Each PuzzleInfo here is built with null progress by GetPuzzlesInCollection.
            foreach (PuzzleInfo puzzle in GetPuzzlesInCollection(collection))
            {
                count += GetPuzzlePiecesCollected(puzzle);
            }

            return count;
        }
        
        public static int GetPuzzlePiecesCollected(PuzzleInfo data)
        {
            if (data.CityData.ArrivalShown == false)
            {
                return 0;
            }

            // Unplayed puzzles were already counted as zero above; a puzzle with no static config
            // also counts as zero.
            var puzzleConfig = PuzzleEventStaticCityConfig.GetConfig(data.EventName);

            if (puzzleConfig == null)
                return 0;


            // Example: with the default two levels per piece and five completed levels, index 1
            // takes 2 (leaving 3), index 2 takes 2 (leaving 1), and index 3 needs 2 > 1, so the
            // result is 3.
            var piecesCollected = PuzzleEventData.GetPuzzleGridIndex(puzzleConfig, data.CityData);

            // GetPuzzleGridIndex returns the full path length once every level is done. Until the
            // reward is claimed, the last piece is held back, so a 10-piece path reports 9.
            if (piecesCollected == puzzleConfig.PuzzlePath.Count && !data.CityData.ClaimedReward)
            {
                return piecesCollected - 1;
            }

            return piecesCollected;
        }

        public static string GetCollectionForPuzzleEventName(string puzzleEventName)
        {
            // Returns the key of the first collection whose list contains the name, or null if
            // none does.
            foreach (var collection in GetCollectionsDictionary())
            {
                if (collection.Value.Contains(puzzleEventName))
                {
                    return collection.Key;
                }
            }
            return null;
        }

        public static IEnumerable<PuzzleInfo> GetPuzzlesInCollection(string collection, GameProgress gameProgress = null)
        {
            var collections = GetCollectionsDictionary();
            if (collections == null)
            {
                // An absent config produces an empty sequence rather than an error.
                yield break;
            }
            // An unknown collection key makes the indexer throw, and Enum.Parse throws for any
            // name that is not a City member.
            foreach (var puzzleName in collections[collection])
            {
                var cityValue = (City)Enum.Parse(typeof(City), puzzleName);
                yield return new PuzzleInfo(cityValue, null);
            }
        }

        public static int GetPuzzlePiecesTotal(PuzzleInfo data)
        {
            var puzzleConfig = PuzzleEventStaticCityConfig.GetConfig(data.EventName);

            if (puzzleConfig != null)
                return puzzleConfig.PuzzlePath.Count;
            return 0;
        }

        public static IEnumerable<PuzzleInfo> GetCompletedPuzzlesInCollection(string collection, GameProgress gameProgress = null)
        {
            foreach (var puzzle in GetPuzzlesInCollection(collection, gameProgress))
            {
                if (puzzle.CityData.ClaimedReward)
                {
                    yield return puzzle;
                }
            }
        }
        
        public static IEnumerable<PuzzleInfo> GetAvailablePuzzlesInCollection(string collection)
        {
            // Only enabled puzzles are kept. The result is materialized because it is filtered
            // three times below.
            var availablePuzzlesInCollection = GetPuzzlesInCollection(collection).Where(puzzle => puzzle.Config.Enable).ToList();
            // Display order: active puzzles with the least time left first; then unfinished
            // inactive puzzles that are not coming soon, with the most pieces first and ties
            // broken by higher City; then completed puzzles by higher City.
            var puzzlesToDisplay = availablePuzzlesInCollection.Where(p => p.IsActivePuzzle(true))
                .OrderBy(p => p.GetTimeLeft()).Concat(availablePuzzlesInCollection.Where(p => p.IsUnfinishedNonActivePuzzle() && !p.IsComingSoonPuzzle())
                .OrderByDescending(GetPuzzlePiecesCollected).ThenByDescending(p => p.City)).Concat(availablePuzzlesInCollection
                .Where(p => p.IsCompleted()).OrderByDescending(p => p.City));

            return puzzlesToDisplay;
        }

        public static IEnumerator<object> CompletePuzzleCheatTask(string id, City city)
        {
            // This replaces any existing CityData for the id before the download starts.
            The.Progress.ReskinnableCitiesData[id] = new CityData() {ClaimedReward = true, EndMessageShown = true};
            var bundle = DLCBundles.GetReskinnableCityBundle(id);

            if (!bundle.Installed)
            {
                using (var progressBar = new NamedProgressBar($"Completing {id}..."))
                {
                    bundle.StartDownload(false, true);
                    progressBar.Progress = 0f;
                    while (!bundle.Installed)
                    {
                        // bundle.Progress is read as a percentage, so it is divided by 100. The
                        // loop yields once per frame until installation finishes.
                        progressBar.Progress = bundle.Progress / 100f;
                        yield return null;
                    }
                    progressBar.Progress = 1f;
                }
            }

            // The entry stored above is read back here, so the cheat completes against that fresh
            // CityData.
            var cityData = The.Progress.ReskinnableCitiesData[id];
            var cityConfig = CityConfigs.Get(city);
            var levelsGroup = new LevelsGroup(city, id, false);
            var branches = ReskinnableCityConfig.GetConfig(id, city).Branches;
            CityTools.CheatComplete(city, The.Progress, cityData, cityConfig, levelsGroup, bundle, branches);
        }
    }
}

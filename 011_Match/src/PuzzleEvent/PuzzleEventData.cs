using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Yuzu;
using Match.PuzzleEvent;
using Match.ScreensAndDialogs.Map;

namespace Match.PuzzleEvent
{
    [ProtoContract]
    public class PuzzleEventData : ICloneable
    {
        [YuzuMember]
        [ProtoMember(1)]
        public int LevelsCompleted = 0;

        [YuzuMember]
        [ProtoMember(2)]
        public int PiecesCollected = 0;

        [YuzuMember]
        [ProtoMember(3)]
        public int PuzzlesCompleted = 0;

        public void Upgrade(GameProgress progress)
        {
            var playedPuzzles = PuzzleEventCollectionsConfig.GetPlayedPuzzles(progress).ToArray();

            UpgradeLevelsCompletedStatistic(playedPuzzles);
            UpgradePiecesCollectedStatistic(playedPuzzles);

            var completedPuzzles = PuzzleEventCollectionsConfig.GetCompletedPuzzles(progress).ToArray();

            UpgradePuzzlesCompletedStatistic(completedPuzzles);
        }

        void UpgradeLevelsCompletedStatistic(IEnumerable<PuzzleInfo> playedPuzzles)
        {
            int levelsCompleted = 0;

            foreach (var puzzle in playedPuzzles)
            {
                bool ignoreStatistics = puzzle.EventName == City.PuzzleCornMaze.ToString() ||
                                        puzzle.EventName == City.PuzzleHolidayShoppingSpree.ToString();
                if (!ignoreStatistics)
                {
                    levelsCompleted += puzzle.CityData.Levels.Count;
                }
            }

            if (levelsCompleted > LevelsCompleted)
            {
                LevelsCompleted = levelsCompleted;
            }
        }

        void UpgradePiecesCollectedStatistic(IEnumerable<PuzzleInfo> playedPuzzles)
        {
            var defaultPuzzleConfig = new PuzzleEventStaticCityConfig
            {
                LevelsPerPuzzleDefault = 2,
                LevelsPerPuzzle = new Dictionary<int, int>(),
                PuzzlePath = new List<string>(new string[10])
            };

            int piecesCollected = 0;

            foreach (var puzzle in playedPuzzles)
            {
                bool ignoreStatistics = puzzle.EventName == City.PuzzleCornMaze.ToString() ||
                                        puzzle.EventName == City.PuzzleHolidayShoppingSpree.ToString();
                if (!ignoreStatistics)
                {
                    var puzzleConfig = PuzzleEventStaticCityConfig.GetConfig(puzzle.EventName) ?? defaultPuzzleConfig;
                    piecesCollected += GetPuzzleGridIndex(puzzleConfig, puzzle.CityData);
                }
            }

            if (piecesCollected > PiecesCollected)
            {
                PiecesCollected = piecesCollected;
            }
        }

        public static int GetPuzzleGridIndex(PuzzleEventStaticCityConfig puzzleConfig, CityData cityData)
        {
            var completedLevels = cityData.Levels.Count;

            for (int i = 1; i < puzzleConfig.PuzzlePath.Count; i++)
            {
                var levelsPerPuzzle = GetLevelsPerPuzzle(puzzleConfig, i);

                if (levelsPerPuzzle > completedLevels)
                {
                    return i;
                }

                completedLevels -= levelsPerPuzzle;
            }

            return puzzleConfig.PuzzlePath.Count;
        }

        static int GetLevelsPerPuzzle(PuzzleEventStaticCityConfig puzzleConfig, int gridIndex)
        {
            if (puzzleConfig.LevelsPerPuzzle.TryGetValue(gridIndex, out var levelPerPuzzle))
            {
                return levelPerPuzzle;
            }

            return puzzleConfig.LevelsPerPuzzleDefault;
        }

        void UpgradePuzzlesCompletedStatistic(PuzzleInfo[] completedPuzzles)
        {
            int puzzlesCompleted = completedPuzzles.Length;

            if (completedPuzzles.Any(puzzle =>
                puzzle.EventName == City.PuzzleCornMaze.ToString() ||
                puzzle.EventName == City.PuzzleHolidayShoppingSpree.ToString()))
            {
                puzzlesCompleted--;
            }

            if (puzzlesCompleted > PuzzlesCompleted)
            {
                PuzzlesCompleted = puzzlesCompleted;
            }
        }
        public PuzzleEventProgress GetPuzzleEventProgress(City city)
        {
            if (!city.IsPuzzleEventCity())
            {
                throw new ArgumentException("City should be puzzle");
            }
            if (!EventsProgress.TryGetValue(city.Id(), out var progress))
            {
                progress = new PuzzleEventProgress();
                EventsProgress[city.Id()] = progress;
            }
            return progress;
        }
        [YuzuMember]
        [ProtoMember(4)]
        public SortedDictionary<string, PuzzleEventProgress> EventsProgress { get; set; } = new SortedDictionary<string, PuzzleEventProgress>();
            
        [YuzuMember]
        [ProtoMember(5)]
        public SortedDictionary<string, bool> CollectionPageIndicationShouldBeClear { get; set; } = new SortedDictionary<string, bool>();
        [System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public PuzzleEventData DeepClone()
        {
            var clone = (PuzzleEventData) MemberwiseClone();
            clone.EventsProgress = EventsProgress == null ? null : new SortedDictionary<string, PuzzleEventProgress>(EventsProgress);
            clone.CollectionPageIndicationShouldBeClear = CollectionPageIndicationShouldBeClear == null ? null : new SortedDictionary<string, bool>(CollectionPageIndicationShouldBeClear);
            return clone;
        }

        [System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}

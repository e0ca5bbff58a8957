/*
 * Shows the levels completed today and yesterday from the attempt statistics, plus the total
 * levels completed and those completed in flow, all read from progress each frame.
 */
using System;

namespace Match.Overlay.Modes
{
    public class CompletedLevels : OverlayMode
    {
        public CompletedLevels() : base("CompletedLevels")
        {
        }

        public override void Update(float delta)
        {
            AddInfoString($"Completed today: {The.Progress.LevelAttemptsStatistics.levelsCompletedToday}");
            AddInfoString($"Completed yesterday: {The.Progress.LevelAttemptsStatistics.LevelsCompletedYesterday}");
            AddInfoString($"Total Levels Completed: {The.Progress.TotalLevelsCompleted}");
            AddInfoString($"Total Levels Completed In Flow: {The.Progress.TotalLevelsCompletedInFlow}");
        }
    }
}

using Lime;

namespace Match.BuildYourIsland
{
    public interface IProgressBar
    {
        Widget Root { get; }

        IText GoalText { get; }

        int CurrentValue { get; set; }

        int GoalAmount { get; set; }

        /// <summary>
        /// Resets the goal text.
        /// </summary>
        /// <param name="value">Value to show. Only auto estimation is performed if null.</param>
        void ResetGoalText(int? value = null);
    }
}

/*
 * Base type for goals that cover several cells. Subclasses handle the hit update, goal type,
 * removal score, cloning and text output, and they share the tracked positions, the needScore
 * target and the IsCompleted flag.
 */
namespace Match.GameScreenHighlights
{
    using System.Collections.Generic;
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public abstract class MultiCellMechanic
    {
        public bool IsCompleted;
        protected List<IntVector2> positions;
        protected int needScore;

        public abstract bool OnAfterHit(BoardModel model, HitEntry hitEntry);

        public abstract GameScreen.GoalType GetGoalType();

        public abstract int GetRemoveScore(BoardConfig config);

        public abstract MultiCellMechanic Clone();

        public abstract List<string> ToString(BoardModel model);

        /// <summary>
        /// Formats a labelled line with the position as XxY, for example "Extra: vertical bomb at
        /// 3x5".
        /// </summary>
        protected string WrapExtra(string name, IntVector2 position)
        {
            return $"Extra: {name} at {position.X}x{position.Y}";
        }
    }
}

/*
 * Tracks the carpet goal. positions lists the cells whose carpet still has hit points left, and
 * withCarpet holds the cells that were already carpeted when the mechanic was built. After each
 * hit, a match that touches a carpeted cell removes every hit position from the pending list, so
 * the carpet spreads across the whole match. Then every cell in the current area whose carpet cell
 * is at zero hit points is removed as well. The goal completes when nothing is left pending.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match.GameScreenHighlights
{
    public class CarpetMechanic : MultiCellMechanic
    {
        private HashSet<Lime.IntVector2> withCarpet = new();

        public CarpetMechanic(CellMechanic[,] board)
        {
            positions = new List<Lime.IntVector2>();
            for (var x = 0; x < board.GetLength(0); x++)
            {
                for (var y = 0; y < board.GetLength(1); y++)
                {
                    var cellMechanic = board[x, y];
                    if (cellMechanic == null)
                        continue;

                    foreach (var carpetMechanic in cellMechanic.Mechanics.OfType<CarpetCellMechanic>())
                    {
                        if (carpetMechanic.HitPoints == 0)
                        {
                            withCarpet.Add(new Lime.IntVector2(x, y));
                        }
                        else
                        {
                            positions.Add(new Lime.IntVector2(x, y));
                        }
                    }
                }
            }
        }

        private CarpetMechanic()
        {
        }

        public override bool OnAfterHit(BoardModel model, HitEntry hitEntry)
        {
            // A hit position counts as carpeted if it was carpeted at the start, or if the first
            // carpet cell mechanic in that cell now has zero hit points.
            if (hitEntry.Reason == HitReason.Match &&
                hitEntry.Hits.Any(h => withCarpet.Contains(h.Key) ||
                                       model.MechanicBoard[h.Key.X, h.Key.Y] != null &&
                                       model.MechanicBoard[h.Key.X, h.Key.Y].Mechanics.OfType<CarpetCellMechanic>()
                                           .First()
                                           .HitPoints == 0))
            {
                foreach (var hit in hitEntry.Hits)
                {
                    positions.Remove(hit.Key);
                }
            }

            // This pass runs for every hit reason, not only for matches.
            foreach (var cellMechanic in model.EnumerateCellsFromCurrentArea())
            {
                foreach (var carpetCell in cellMechanic.Mechanics.OfType<CarpetCellMechanic>())
                {
                    if (carpetCell.HitPoints == 0)
                    {
                        positions.Remove(cellMechanic.Position);
                    }
                }
            }

            IsCompleted = !positions.Any();
            return IsCompleted;
        }

        public override Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType GetGoalType()
        {
            return Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType.Carpet;
        }

        public override int GetRemoveScore(BoardConfig config)
        {
            // The carpet goal adds no score of its own on removal.
            return 0;
        }

        public override MultiCellMechanic Clone()
        {
            // Both collections are copied, so the clone's progress is independent of the original.
            return new CarpetMechanic
            {
                withCarpet = new HashSet<Lime.IntVector2>(withCarpet),
                positions = new List<Lime.IntVector2>(positions),
                IsCompleted = IsCompleted,
            };
        }

        /// <summary>
        /// Returns an empty list, so the carpet adds no description lines.
        /// </summary>
        public override List<string> ToString(BoardModel model)
        {
            return new List<string>();
        }
    }
}

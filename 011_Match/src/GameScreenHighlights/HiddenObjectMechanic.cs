/*
 * Tracks a hidden object covering the inclusive rectangle from CellMin to CellMax. It completes
 * once no TileMechanic with hit points remains on any of those cells. The check runs after every
 * hit, whatever the hit entry holds, and cells missing from the board count as uncovered. While
 * the object is incomplete, ToString describes it at its first position.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;

namespace Match.GameScreenHighlights
{
    public class HiddenObjectMechanic : MultiCellMechanic
    {
        private string id;
        private bool rotated;

        public HiddenObjectMechanic(HiddenObject ho)
        {
            positions = new List<IntVector2>();
            // Both bounds are inclusive: CellMin (2,3) and CellMax (3,4) give 4 positions and a
            // needScore of 4.
            for (int x = ho.CellMin.X; x <= ho.CellMax.X; x++)
            {
                for (int y = ho.CellMin.Y; y <= ho.CellMax.Y; y++)
                {
                    positions.Add(new IntVector2(x, y));
                }
            }

            needScore = positions.Count;
            
            id = ho.Id;
            rotated = ho.Rotated;
        }

        private HiddenObjectMechanic()
        {
        }

        // ReSharper disable once UnusedParameter.Local
        public override bool OnAfterHit(BoardModel model, HitEntry hitEntry)
        {
            var numTileLeft = 0;
            // needScore is not used here; completion depends only on the count of remaining tiles
            // reaching zero.
            foreach (var pos in positions)
            {
                if (model.MechanicBoard[pos.X, pos.Y] != null)
                {
                    foreach (var tile in model.MechanicBoard[pos.X, pos.Y].Mechanics.OfType<TileMechanic>())
                    {
                        if (tile.HitPoints > 0)
                        {
                            numTileLeft++;
                        }
                    }
                }
            }

            if (numTileLeft == 0)
            {
                IsCompleted = true;
                return true;
            }
            
            return false;
        }

        public override Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType GetGoalType()
        {
            return Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType.HiddenObject;
        }

        public override int GetRemoveScore(BoardConfig config)
        {
            return config.CollectHiddenObjectScore;
        }

        public override MultiCellMechanic Clone()
        {
            // Copies the position list, so the clone's list is independent of the original.
            return new HiddenObjectMechanic
            {
                positions = new List<IntVector2>(positions),
                needScore = needScore,
                IsCompleted = IsCompleted,
                id = id,
                rotated = rotated,
            };
        }

        public override List<string> ToString(BoardModel model)
        {
            var desc = new List<string>();
            if (!IsCompleted)
            {
                // The anchor is CellMin, because the x-then-y loops add it first; the rotated flag
                // is written as 1 or 0.
                var anchor = positions.First();
                desc.Add(WrapExtra($"Hidden object {id} {(rotated ? "1" : "0")}", anchor));
            }

            return desc;
        }
    }
}

/*
 * Tracks a match-around item over the cells it reports. The goal completes once every cell's
 * MatchAroundCell has both its vertical and horizontal sides broken. After every hit, OnAfterHit
 * counts the fully broken cells and compares that count with needScore, which is the number of
 * cells. ToString writes a header line at the first cell, plus one line for each broken side, read
 * from the over-item layer.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;

namespace Match.GameScreenHighlights
{
    public class MatchAroundMechanic : MultiCellMechanic
    {
        private string id;
        private string level;

        public MatchAroundMechanic(MatchAroundItem mai)
        {
            positions = mai.Cells().ToList();
            needScore = positions.Count;
            id = mai.Visual.Id;
            // Level 2 gives " 2", which is appended right after the id in the header; levels of
            // zero or below add nothing.
            level = mai.Level > 0 ? " " + mai.Level : "";
        }

        private MatchAroundMechanic()
        {
        }

        // ReSharper disable once UnusedParameter.Local
        public override bool OnAfterHit(BoardModel model, HitEntry hitEntry)
        {
            var brokenCount = 0;
            foreach (var cell in positions)
            {
                if (model.MechanicBoard[cell.X, cell.Y] != null)
                {
                    // Each MatchAroundCell found counts separately; with one per cell, needScore
                    // is reached exactly when all cells are broken on both sides.
                    foreach (var matchAroundCell in model.MechanicBoard[cell.X, cell.Y].Mechanics
                                 .OfType<MatchAroundCell>())
                    {
                        if (matchAroundCell.VerticalBroken && matchAroundCell.HorizontalBroken)
                        {
                            brokenCount++;
                        }
                    }
                }
            }

            // Example: 4 cells with 3 of them broken on both sides leave brokenCount at 3, and the
            // goal stays open.
            if (brokenCount == needScore)
            {
                IsCompleted = true;
                return true;
            }

            return false;
        }

        public override Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType GetGoalType()
        {
            return Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType.MatchAround;
        }

        public override int GetRemoveScore(BoardConfig config)
        {
            return config.DestroyMatchAroundScore;
        }

        public override MultiCellMechanic Clone()
        {
            return new MatchAroundMechanic
            {
                positions = new List<IntVector2>(positions),
                needScore = needScore,
                IsCompleted = IsCompleted,
                id = id,
                level = level,
            };
        }

        public override List<string> ToString(BoardModel model)
        {
            var desc = new List<string>();
            var anchor = positions.First();
            desc.Add(WrapExtra($"Match around {id}{level}", anchor));

            foreach (var pos in positions)
            {
                var cell = model.GetCellSafe(pos);
                if (cell != null)
                {
                    // Only the over-item layer is read here, while OnAfterHit searches all
                    // mechanics of the cell.
                    if (cell[Layer.OverItem] is MatchAroundCell matchAraund)
                    {
                        if (matchAraund.HorizontalBroken)
                        {
                            desc.Add(WrapExtra($"MatchAroundHorzBroken", cell.Position));
                        }

                        if (matchAraund.VerticalBroken)
                        {
                            desc.Add(WrapExtra($"MatchAroundVertBroken", cell.Position));
                        }
                    }
                }
            }

            return desc;
        }
    }
}

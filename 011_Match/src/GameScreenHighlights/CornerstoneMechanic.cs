/*
 * Decides after each hit whether the cornerstone can drop into one of its target cells. OnAfterHit
 * walks the cornerstone's column from its own row to the last row and skips missing cells. The
 * walk gives up at the first live item, at a live over-item layer other than a mold cell, at a
 * cell blocked by a baking mold, or at a wall below. Reaching a target cell whose water layer has
 * zero hit points marks the goal complete and sets the cornerstone item's hit points to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;

namespace Match.GameScreenHighlights
{
    public class CornerstoneMechanic : MultiCellMechanic
    {
        public IntVector2 CornerStonePosition;
        private readonly HashSet<IntVector2> cornerStoneTargets;

        /// <summary>
        /// Order matters: when a cell contains several of these types, the first one in this list
        /// is taken as the cell's type.
        /// </summary>
        private static Type[] dropRowBlockList = new[]
        {
            typeof(GeneratorMechanic),
            typeof(BakingMoldCellMechanic),
            typeof(MatchAroundCell),
            typeof(LockMechanic),
            typeof(WalkerMechanicCell)
        };

        public CornerstoneMechanic(IntVector2 cornerStonePosition, HashSet<IntVector2> cornerStoneTargets)
        {
            CornerStonePosition = cornerStonePosition;
            this.cornerStoneTargets = cornerStoneTargets;
        }

        public override bool OnAfterHit(BoardModel model, HitEntry hitEntry)
        {
            var column = CornerStonePosition.X;

            // These column-clearing hit reasons add the same-obstacle rule that is checked below.
            var isRowDrop = (hitEntry.Reason == HitReason.VerticalLineBonus
                            || hitEntry.Reason == HitReason.Waterfall
                            || hitEntry.Reason == HitReason.SwapRocket
                            || hitEntry.Reason == HitReason.BarrierRocket);

            Type oneCellItemType = null;

            //Проверяем клетки в столбце снизу
            for (var row = CornerStonePosition.Y; row < model.MechanicBoard.GetLength(1); row++)
            {
                var pos = new IntVector2(column, row);
                var cell = model.GetCellSafe(column, row);
                if (cell == null)
                    continue;
                
                //проверяем, что в ряду есть только один тип взрывного препятствия
                if (isRowDrop)
                {
                    //Если в списке тип, то в переменную кладем тип
                    //  Если переменная не равна нулю, проверку завершаем
                    Type resultType = null;
                    // Cells before the first listed obstacle may have none; once one is found,
                    // every later cell in the walk must contain that same type. Example: lock
                    // followed by lock passes, while lock followed by a cell with no listed type,
                    // or lock followed by a generator, returns false.
                    foreach (var checkType in dropRowBlockList)
                    {
                        if (cell.ContainsMechanic(checkType))
                        {
                            resultType = checkType;
                            if (oneCellItemType != null)
                                break;

                            oneCellItemType = resultType;
                            break;
                        }
                    }
                    if (oneCellItemType != resultType)
                        return false;
                }

                var item = cell[Layer.Item];
                // The cornerstone item itself and items already at zero hit points do not block
                // the walk.
                if (item != null && item is not CornerstoneItemMechanic && item.HitPoints != 0)
                    return false;

                var overItem = cell[Layer.OverItem];
                bool BlockedByMold()
                {
                    return model.MultiCellMechanics.Any(
                        m => m is BakingMoldMechanic mold && mold.IsBlockingAt(pos));
                }

                if (BlockedByMold())
                    return false;

                if (overItem != null && overItem is not BakingMoldCellMechanic && overItem.HitPoints != 0)
                    return false;

                if (cornerStoneTargets.Contains(cell.Position))
                {
                    if (cell[Layer.Water].HitPoints == 0)
                    {
                        IsCompleted = true;
                        model.GetCellSafe(CornerStonePosition)[Layer.Item].HitPoints = 0;
                        return true;
                    }
                }

                // A wall under the current cell ends the walk without success, even if target
                // cells lie beyond it.
                if (model.IsWallBelow(cell.Position))
                    return false;
            }

            return false;
        }

        public override Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType GetGoalType()
        {
            return Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType.Cornerstone;
        }

        public override int GetRemoveScore(BoardConfig config)
        {
            return config.DeliverCornerstoneScore;
        }

        public override MultiCellMechanic Clone()
        {
            // The targets set is copied for the clone, while the constructor keeps the caller's
            // set by reference.
            return new CornerstoneMechanic(CornerStonePosition, new HashSet<IntVector2>(cornerStoneTargets))
            {
                IsCompleted = IsCompleted,
            };
        }

        public override List<string> ToString(BoardModel model)
        {
            return new List<string>();
        }
    }
}

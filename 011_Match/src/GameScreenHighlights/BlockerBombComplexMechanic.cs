/*
 * Models a blocker bomb item that goes off once enough marbles of its basis kind have been cleared
 * anywhere on the board. The constructor turns the board's capacity and the item's already
 * collected count into the number still needed. After each hit, OnAfterHit asks IsCompleted, which
 * claims newly cleared marbles into this bomb's consumedMarblesAtPosition set and drops HitPoints
 * to zero when the need is met. Claimed positions are shared between bombs: every blocker bomb on
 * the board skips positions that any of them has already claimed. Only shovel hits reach or pass
 * through the bomb.
 */
using System.Linq;

namespace Match.GameScreenHighlights
{
    public class BlockerBombComplexMechanic : ComplexMechanic
    {
        private int needScore;
        private ItemKind subType;
        private System.Collections.Generic.HashSet<Lime.IntVector2> consumedMarblesAtPosition;

        public override bool CanProduceNewHits()
        {
            return false;
        }

        public BlockerBombComplexMechanic(PlayBoard board, Cell cell)
        {
            Layer = Layer.Item;
            HitPoints = 1;
            subType = cell.Item.blockerBombBasisItemKind;
            // Example: a capacity of 10 with 3 items already collected leaves needScore at 7.
            needScore = board.BlockerBombCapacity - cell.Item.blockerBombCollectedItems;
            consumedMarblesAtPosition = new System.Collections.Generic.HashSet<Lime.IntVector2>();
        }

        private BlockerBombComplexMechanic()
        {
        }

        public override bool OnAfterHit(CellMechanic[,] mechanicBoard, CellMechanic cell)
        {
            // && binds tighter than ||, so the check stops on a lock that still has hit points, or
            // on any ice over the item.
            if (cell[Layer.OverItem] is LockMechanic lockMechanic && lockMechanic.HitPoints > 0
                || cell[Layer.OverItem] is IceMechanic)
                return false;

            if (HitPoints == 0)
                return false;

            if (IsCompleted(mechanicBoard))
            {
                HitPoints = 0;
                return true;
            }

            return false;
        }

        private bool IsCompleted(CellMechanic[,] mechanicBoard)
        {
            // Counting starts from the marbles this bomb has already claimed, so progress carries
            // over between hits.
            var hitCount = consumedMarblesAtPosition.Count;

            // Собираем все данные о поглощенных позициях
            var allConsumedPositions = new System.Collections.Generic.HashSet<Lime.IntVector2>();
            //Собираем все поглощенные позиции механиком блокерными бомбами, которые не взрываются в данный момент
            foreach (CellMechanic mechanicInMechanicBoard in mechanicBoard)
            {
                if (mechanicInMechanicBoard == null)//обработка пустых ячеек или ячеек без предмета
                    continue;

                if (mechanicInMechanicBoard[Layer.Item] is not BlockerBombComplexMechanic blockerBombComplexMechanic)
                    continue;

                foreach (var consumedMarble in blockerBombComplexMechanic.consumedMarblesAtPosition)
                    allConsumedPositions.Add(consumedMarble);
            }

            //По все ячейкам собираем данные
            for (int x = 0; x < mechanicBoard.GetLength(0); x++)
            {
                for (int y = 0; y < mechanicBoard.GetLength(1); y++)
                {
                    if (mechanicBoard[x, y] == null)//обработка пустых ячеек
                        continue;

                    var position = new Lime.IntVector2(x, y);
                    foreach (var mech in mechanicBoard[x, y].Mechanics)
                    {
                        if (mech is MarbleMechanic mark && mark.Kind == subType && mark.HitPoints == 0)
                        {
                            // Если позиция не была поглощена, засчитываем очко
                            if (!allConsumedPositions.Contains(position))
                            {
                                hitCount++;
                                consumedMarblesAtPosition.Add(position);
                                // Example: with needScore 7 and 5 marbles already claimed, the
                                // second new marble returns true; the scan stops there and leaves
                                // later cleared marbles unclaimed.
                                if (hitCount == needScore)
                                    return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public override bool IsAllowedToHitThrough(Mechanic blockingMechanic, HitReason reason)
        {
            return reason == HitReason.Shovel;
        }

        public override Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType GetGoalType()
        {
            return Match.ScreensAndDialogs.GameScreen.GameScreen.GoalType.BlockerBomb;
        }

        public override int GetRemoveScore(System.Collections.Generic.List<Mechanic> consumedMechanics,
            BoardConfig config,
            HitReason reason)
        {
            return config.FireLineBombScore * 2;
        }

        public override bool IsReceivingHits(System.Collections.Generic.List<Mechanic> consumedMechanics, HitReason reason)
        {
            return reason == HitReason.Shovel;
        }

        public override Mechanic Clone()
        {
            // ToHashSet gives the clone its own set, so claims made on the clone do not show up on
            // the original.
            return new BlockerBombComplexMechanic
            {
                needScore = needScore,
                subType = subType,
                HitPoints = HitPoints,
                Layer = Layer,
                consumedMarblesAtPosition = consumedMarblesAtPosition.ToHashSet()
            };
        }

        public override System.ValueTuple<char?, string> ToChar(int armour, int chain, Lime.IntVector2 position)
        {
            // The blocker note is added only while the bomb is still live; the palette index is
            // the basis kind shifted up by one.
            var extraChars = HitPoints > 0 ? WrapExtra("color blocker", position) : null;
            return (GetPaletteSymbol(armour, chain, (int)subType + 1), extraChars);
        }
    }
}

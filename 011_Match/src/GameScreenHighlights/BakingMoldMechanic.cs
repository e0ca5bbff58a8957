/*
 * Tracks one baking mold that spans several board cells as a single goal. The constructor records
 * the mold's unfilled cells in positions and all of its cells in allPositions. On each call,
 * OnAfterHit counts the BakingMoldCellMechanic entries that are at zero hit points and not empty,
 * and it completes the mold when that count equals the starting number of unfilled cells. Until
 * then the mold blocks its cells through IsBlockingAt. ToString turns the mold's bounding box into
 * a bit-packed Base64 record, and CellToCode classifies each cell for it.
 */
namespace Match.GameScreenHighlights
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Lime;
    using Match.BoardItems;
    using Match.ScreensAndDialogs.GameScreen;

    public class BakingMoldMechanic : MultiCellMechanic
    {
        /// <summary>
        /// True only if the mold had unfilled cells when it was built. Without this check, a mold
        /// with none would meet needScore == 0 at the first hit and complete at once.
        /// </summary>
        private bool hadAnyUndestroyedCells;
        private BakingMoldColor color;
        /// <summary>
        /// Every board cell whose BakingMold is this same instance, filled or not; positions holds
        /// only the unfilled subset.
        /// </summary>
        private List<IntVector2> allPositions;
        /// <summary>
        /// Set once in the constructor; while it is false, OnAfterHit never completes the mold.
        /// </summary>
        private bool isRemovable;

        public BakingMoldMechanic(PlayBoard board, BakingMold bakingMold)
        {
            // The unfilled cells become the tracked targets, and their count fixes needScore, so
            // the target does not change after construction.
            positions = board.GetAllUnfilledBakingMoldCells(bakingMold)
                .Select(c => c.Position)
                .ToList();
            // Compared by reference, so two molds with equal data stay distinct; null cells are
            // skipped before the check.
            allPositions = board.EnumerateCells()
                .Where(c => c != null && ReferenceEquals(c.BakingMold, bakingMold))
                .Select(c => c.Position)
                .ToList();
            hadAnyUndestroyedCells = positions.Any();
            needScore = positions.Count;
            color = bakingMold.Color;
            // False when every mold cell has originallyBlocked 11, and also when allPositions is
            // empty, since Any on an empty list is false.
            isRemovable = allPositions.Any(p => board.GetCell(p).originallyBlocked != 11);
        }

        /// <summary>
        /// Used only by Clone, which sets every field itself.
        /// </summary>
        private BakingMoldMechanic()
        {
        }

        /// <summary>
        /// Recounts progress from scratch on each call instead of keeping a running total. Each
        /// tracked position is looked up in the mechanic board, and every BakingMoldCellMechanic
        /// there with zero hit points that is not empty adds one. With three unfilled cells, all
        /// three must be counted before IsCompleted is set and true is returned.
        /// </summary>
        public override bool OnAfterHit(BoardModel model, HitEntry hitEntry)
        {
            if (!isRemovable) {
                return false;
            }

            int currentScore = 0;
            foreach (var position in positions) {
                // Positions with no mechanics are null here and add nothing to the count.
                if (model.MechanicBoard[position.X, position.Y] != null) {
                    foreach (var mechanic in model.MechanicBoard[position.X, position.Y].Mechanics.OfType<BakingMoldCellMechanic>()) {
                        if (mechanic.HitPoints == 0 && !mechanic.IsEmpty) {
                            ++currentScore;
                        }
                    }
                }
            }

            if (hadAnyUndestroyedCells && needScore == currentScore) {
                IsCompleted = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Once completed, the mold stops blocking all of its cells, including those that were
        /// already filled at the start.
        /// </summary>
        public bool IsBlockingAt(IntVector2 pos)
        {
            return !IsCompleted && allPositions.Contains(pos);
        }

        public override GameScreen.GoalType GetGoalType()
        {
            return GameScreen.GoalType.BakingMold;
        }

        public override int GetRemoveScore(BoardConfig config)
        {
            return config.RemoveWholeBakingMoldScore;
        }

        public override MultiCellMechanic Clone()
        {
            // The lists are copied, so the clone and this instance never share position data.
            return new BakingMoldMechanic {
                hadAnyUndestroyedCells = hadAnyUndestroyedCells,
                needScore = needScore,
                positions = new List<IntVector2>(positions),
                IsCompleted = IsCompleted,
                color = color,
                allPositions = new List<IntVector2>(allPositions),
                isRemovable = isRemovable,
            };
        }

        /// <summary>
        /// Returns one "Extra" line for each mold cell with originallyBlocked from 13 to 15,
        /// followed by one "Baking mold:" line holding the encoded layout of the bounding box.
        /// </summary>
        public override List<string> ToString(BoardModel model)
        {
            var min = new IntVector2(int.MaxValue);
            var max = new IntVector2(int.MinValue);
            var result = new List<string>();
            foreach (var position in allPositions) {
                if ((model.GetCellSafe(position)[Layer.OverItem] as BakingMoldCellMechanic) is var m && m != null) {
                    var orig = m.OriginallyBlocked;
                    // Shows hits taken over hits needed: originallyBlocked 14 with HitPoints 1
                    // gives "Baking mold 2/3", because 14 - 11 - 1 = 2 and 14 - 11 = 3.
                    if (12 < orig && orig <= 15) {
                        result.Add(WrapExtra($"Baking mold {m.OriginallyBlocked - 11 - m.HitPoints}/{m.OriginallyBlocked - 11}", position));
                    }
                }
                // min and max start at opposite extremes, so the first position sets both. With no
                // positions they stay crossed and the check below throws.
                min = IntVector2.Min(min, position);
                max = IntVector2.Max(max, position);
            }
            if (min.X > max.X || min.Y > max.Y) {
                throw new Exception("No cells for baking mold");
            }
            int width = max.X - min.X + 1;
            int height = max.Y - min.Y + 1;
            // One counter for each code CellToCode can return, 0 to 15. Box cells outside this
            // mold are counted under code 0.
            int[] counts = new int[16];
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    var cell = model.GetCellSafe(min.X + i, min.Y + j);
                    if (cell != null) {
                        ++counts[CellToCode(cell, this)];
                    }
                }
            }
            var typeCounts = new List<Tuple<int, int>>();
            for (int type = 0; type < counts.Length; type++) {
                if (counts[type] > 0) {
                    typeCounts.Add(Tuple.Create(type, counts[type]));
                }
            }
            // Sorted by descending frequency, so the most common code gets order index 0.
            typeCounts.Sort((a, b) => b.Item2.CompareTo(a.Item2));
            if (typeCounts.Count == 0) {
                throw new Exception("EncodeBakingMold internal error");
            }
            int typeCountMinusOne = typeCounts.Count - 1;
            int[] typeOrders = new int[16];
            var bs = new BitStream(16);
            // Header: the box's minimum corner, its size minus one and the number of distinct
            // codes minus one, each written with WriteDimension.
            bs.WriteDimension(min.X);
            bs.WriteDimension(min.Y);
            bs.WriteDimension(width - 1);
            bs.WriteDimension(height - 1);
            bs.WriteDimension(typeCountMinusOne);
            for (int i = 0; i < typeCounts.Count; i++) {
                int type = typeCounts[i].Item1;
                // Each used code takes 4 bits (2 + 2), which covers 0 to 15, and typeOrders maps
                // each code to its index in the sorted list.
                bs.WriteInt(type, 2 + 2);
                typeOrders[type] = i;
            }
            // Cells are written in the same column-major order as the counting pass, each as its
            // sorted index bounded by typeCountMinusOne. Null cells are skipped in both passes.
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    var cell = model.GetCellSafe(min.X + i, min.Y + j);
                    if (cell != null) {
                        bs.WriteFlexible(typeOrders[CellToCode(cell, this)], typeCountMinusOne);
                    }
                }
            }
            // The mold's color closes the record in 8 bits.
            bs.WriteInt((int)color, 8);
            result.Add("Baking mold: " + Match.Toolbox.ToBase64Sensible(bs.GetBytes()));
            return result;
        }

        /// <summary>
        /// Maps a cell to a code from 0 to 15. Code 0 covers any cell outside this mold or without
        /// a BakingMoldCellMechanic over the item; the other codes count up through each pair of
        /// originallyBlocked and remaining hit points, so originallyBlocked 13 with HitPoints 1
        /// gives 5. Any other pair throws, for example originallyBlocked 11 on a cell that is not
        /// empty.
        /// </summary>
        private static int CellToCode(CellMechanic cell, BakingMoldMechanic bakingMold)
        {
            if (!(bakingMold.allPositions.Contains(cell.Position) && cell[Layer.OverItem] is BakingMoldCellMechanic bc)) {
                return 0;
            }
            if (bc.OriginallyBlocked == 11 && bc.IsEmpty) {
                return 1;
            }
            if (bc.OriginallyBlocked == 12 && bc.HitPoints == 1) {
                return 2;
            }
            if (bc.OriginallyBlocked == 12 && bc.HitPoints == 0) {
                return 3;
            }
            if (bc.OriginallyBlocked == 13 && bc.HitPoints == 2) {
                return 4;
            }
            if (bc.OriginallyBlocked == 13 && bc.HitPoints == 1) {
                return 5;
            }
            if (bc.OriginallyBlocked == 13 && bc.HitPoints == 0) {
                return 6;
            }
            if (bc.OriginallyBlocked == 14 && bc.HitPoints == 3) {
                return 7;
            }
            if (bc.OriginallyBlocked == 14 && bc.HitPoints == 2) {
                return 8;
            }
            if (bc.OriginallyBlocked == 14 && bc.HitPoints == 1) {
                return 9;
            }
            if (bc.OriginallyBlocked == 14 && bc.HitPoints == 0) {
                return 10;
            }
            if (bc.OriginallyBlocked == 15 && bc.HitPoints == 4) {
                return 11;
            }
            if (bc.OriginallyBlocked == 15 && bc.HitPoints == 3) {
                return 12;
            }
            if (bc.OriginallyBlocked == 15 && bc.HitPoints == 2) {
                return 13;
            }
            if (bc.OriginallyBlocked == 15 && bc.HitPoints == 1) {
                return 14;
            }
            if (bc.OriginallyBlocked == 15 && bc.HitPoints == 0) {
                return 15;
            }
            throw new Exception("Invalid baking mold blocked/originallyBlocked settings");
        }
    }
}

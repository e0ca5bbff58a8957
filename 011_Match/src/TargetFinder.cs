/*
 * Holds the board and random source a TargetFinder chooses with, plus its base test for a target
 * cell. The cell must not be under a tornado, locked, a full baking mold, a big blocker, on an
 * auto-break timer, longboard-locked, empty or mid-match, and it must pass any given filter.
 */
using System;
using Lime;
using Match.BoardLogger;
using Match.Testing;

namespace Match;

public partial class PlayBoard
{
    public partial class TargetFinder
    {
        private readonly PlayBoard board;
        private readonly Random random;
        public TargetFinder(PlayBoard board, Random random)
        {
            this.board = board;
            this.random = random;
        }

        private bool CanCellBeTargeted(Cell cell, Predicate<Cell> cellFilter = null)
        {
            return cell.blockedByTornado == 0 &&
                   !cell.BlockedByLock &&
                   !cell.IsBakingMoldFull &&
                   cell.blocked != (int)BlockerType.BigBlocker &&
                   cell.autoBreakTimer <= 0 &&
                   !cell.isLockedByLongboard &&
                   !cell.IsEmpty &&
                   !cell.matchProcessing &&
                   (cellFilter == null || cellFilter(cell));
        }
    }
}

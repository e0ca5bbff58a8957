/*
 * Decides whether an Earthquake power-up, when it is offered, can finish the given goal, and if so
 * which cell positions it would hit and what score that would yield. The Earthquake's destroy
 * budget from config is first reduced by the desert pieces already on the board, except for the
 * Desert goal, which gets the full budget. Each goal type then filters the board's cells in its
 * own way and applies its own success test. Desert, Tile and Ice are tried only when the required
 * count fits the budget. HiddenObject, MatchAround and Cornerstone are tried regardless of that
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.GameScreen
{
    public partial class GameScreen : Dialog
    {
        /// <summary>
        /// Returns true only with Earthquake as powerUp and cells holding the target positions;
        /// resultScore may already be set when false is returned.
        /// </summary>
        private bool TryGetPowerUpForGoal(
            GoalType goal,
            int requiredGoal,
            List<PowerUpType> powerUps,
            out IntVector2[] cells,
            out PowerUpType? powerUp,
            out float resultScore
        )
        {
            // Defaults for the false paths; some branches assign score or cells before they fail.
            cells = null;
            powerUp = null;
            resultScore = 0f;
            if (powerUps.Contains(PowerUpType.Earthquake))
            {
                var desertCells = board.GetDesertPieces(false).Select(c => c.Position).ToArray();
                // Example: a destroy count of 10 with 3 desert pieces leaves 7 slots for other
                // targets, since the Earthquake hits those pieces too; the result goes negative if
                // there are more desert pieces than the count.
                var remainingSlots = The.Config.EarthquakePowerUpDestroyCount - desertCells.Length;
                if (goal == GoalType.Desert)
                {
                    // For the Desert goal the desert pieces are the target itself, so they take no
                    // slots away.
                    remainingSlots = The.Config.EarthquakePowerUpDestroyCount;
                }
                if (requiredGoal <= remainingSlots)
                {
                    if (goal == GoalType.Desert)
                    {
                        // Scores at most remainingSlots pieces; with 10 slots and 12 desert
                        // pieces, 10 kills are scored.
                        resultScore = Mathf.Min(remainingSlots, desertCells.Length) * The.Config.BonusKillMarbleScore;
                        cells = desertCells;
                        powerUp = PowerUpType.Earthquake;
                        return true;
                    }
                    if (goal == GoalType.Tile)
                    {
                        // Keeps only tile cells that are not on an edge and not under a level-1
                        // chain, ice, armour above 1 or a lock.
                        var tileCells = GetCellsForGoal(GoalType.Tile)
                            .Where(p =>
                            {
                                var cell = board.GetCell(p);
                                var onEdge = cell.blocked >= 4 && cell.blocked <= 6;
                                var underChain = cell.GetChainLevel() == 1;
                                var underIce = cell.IsIce;
                                var underStone = cell.armour > 1;
                                return !onEdge && !underChain && !underIce && !underStone && !cell.BlockedByLock;
                            }).ToArray();
                        resultScore = Mathf.Min(remainingSlots, tileCells.Length) * (The.Config.BonusKillMarbleScore + The.Config.DestroyArmourScore);
                        // Succeeds only when the reachable tiles match the requirement exactly;
                        // desert positions are appended because the Earthquake destroys them as
                        // well.
                        if (tileCells.Length == requiredGoal)
                        {
                            var list = tileCells.ToList();
                            list.AddRange(desertCells);
                            cells = list.ToArray();
                            powerUp = PowerUpType.Earthquake;
                            return true;
                        }
                    }
                    else if (goal == GoalType.Ice)
                    {
                        var iceCells = GetCellsForGoal(GoalType.Ice)
                            .Where(p =>
                            {
                                var cell = board.GetCell(p);
                                return cell.blocked == 7 && !cell.BlockedByLock;
                            }).ToArray();
                        resultScore = Mathf.Min(remainingSlots, iceCells.Length) * The.Config.DestroyIceScore;
                        // Unlike Tile, more reachable ice than required still succeeds.
                        if (iceCells.Length >= requiredGoal)
                        {
                            var list = iceCells.ToList();
                            list.AddRange(desertCells);
                            cells = list.ToArray();
                            powerUp = PowerUpType.Earthquake;
                            return true;
                        }
                    }
                }
                if (goal == GoalType.HiddenObject)
                {
                    // Collects every cell inside each hidden object's CellMin to CellMax area that
                    // still has armour.
                    var hiddenCells = board.HiddenObjects
                        .SelectMany(ho => EnumerateCells(ho.CellMin, ho.CellMax))
                        .Where(c => c.armour > 0)
                        .ToArray();
                    // A single covering cell that is blocked in any of these ways makes the goal
                    // fail at once.
                    if (hiddenCells.Any(c =>
                    {
                        var onEdge = c.blocked >= 4 && c.blocked <= 6;
                        var underChain = c.GetChainLevel() == 1;
                        var underIce = c.IsIce;
                        var underStone = c.armour > 1;
                        return onEdge || underChain || underIce || underStone || c.BlockedByLock;
                    }))
                    {
                        return false;
                    }
                    // Other armoured cells also use up the budget. Example: with 8 slots, 3
                    // covering cells and 4 other armoured cells add up to 7, which fits.
                    var digCount = board.EnumerateCells().Where(c => c.armour > 0 && c.HiddenObject == null).Count();
                    if (hiddenCells.Length + digCount <= remainingSlots)
                    {
                        // Scores the destroyed covering cells plus one hidden-object collection
                        // bonus.
                        resultScore = Mathf.Min(remainingSlots, hiddenCells.Length) * The.Config.BonusKillMarbleScore + The.Config.CollectHiddenObjectScore;
                        cells = hiddenCells.Select(c => c.Position).ToArray();
                        powerUp = PowerUpType.Earthquake;
                        return true;
                    }
                }
                if (goal == GoalType.MatchAround)
                {
                    resultScore = The.Config.DestroyMatchAroundScore;
                    var matchAroundItems = board.MatchArounds
                        .Where(m => m.NumLevels - m.Level <= 2).ToList();
                    if (matchAroundItems.Count > 0)
                    {
                        cells = matchAroundItems.SelectMany(m => m.Cells())
                            .Where(c =>
                            {
                                var cell = board.GetCell(c);
                                // A cell still counts while its horizontal or its vertical part is
                                // unbroken.
                                return !cell.MatchAroundHorzBroken || !cell.MatchAroundVertBroken;
                            }).ToArray();
                        // The goal is accepted only when exactly one such cell remains.
                        if (cells.Length != 1)
                        {
                            return false;
                        }
                        powerUp = PowerUpType.Earthquake;
                        return true;
                    }
                }
                if (goal == GoalType.Cornerstone)
                {
                    var cell = GetCornerstoneGoalCompletionTarget(
                        p => board.CanApplyShovelTo(p) && !(board.GetCell(p).GetChainLevel() > 0)
                    );
                    if (cell != null)
                    {
                        resultScore = The.Config.DeliverCornerstoneScore;
                        cells = new IntVector2[] { cell.Position };
                        powerUp = PowerUpType.Earthquake;
                        return true;
                    }
                }
            }
            // Reached when Earthquake is absent or no goal branch succeeded.
            return false;
        }
    }
}

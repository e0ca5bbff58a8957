/*
 * Decides which power-up the game screen should suggest for finishing the level's goals, and which
 * board cells to highlight for it. TryGetPowerUpHighlight tries a list of highlight rules in
 * priority order and takes the first one whose condition matches. TryGetFinalPowerUpForAllGoals
 * applies only when few turns remain. It asks TryGetPowerUpForGoal about every incomplete goal and
 * requires all of them to name the same power-up. It accepts only Earthquake, and only if the
 * combined cells fit the destroy budget and the combined score covers the points still needed.
 * Both public paths give up on a longboard that is not on its last area, and while a turn is
 * processing or the level is won.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BoardItems;
using Yuzu;
using System.Linq;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.GameScreen
{
    public abstract partial class GameScreen : AsyncDialog
    {
        /// <summary>
        /// Returns false with default outs when the board is a longboard not on its last area, when
        /// a turn is processing or the level is won, or when the level has a time limit. Otherwise
        /// it returns the first matching highlight rule.
        /// </summary>
        private bool TryGetPowerUpHighlight(out List<IntVector2[]> cellsToHighlight, out PowerUpType? powerUp, out PowerUpDirection? direction)
        {
            if(Board.IsLongboard && !Board.IsOnLastLongboardArea())
            {
                cellsToHighlight = default;
                powerUp = default;
                direction = default;
                return false;
            }
            
            if(state == State.TurnProcessing 
               || state == State.Won
               || state == State.WonConvertTurnsOrTime 
               || state == State.WonFinishPowerUps
               || hasTimeLimit)
            {
                cellsToHighlight = default;
                powerUp = default;
                direction = default;
                return false;
            }

            // Points still missing from the score goal, clamped so an exceeded goal gives zero.
            // For example, a goal of 5000 with a score of 5200 gives 0, not -200.
            var leftPoints = Mathf.Clamp((float)(info.scoreGoal - Board.Score), 0, float.PositiveInfinity);
            // The rule conditions receive a fresh list built from goalIncomplete rather than the
            // collection itself.
            var incompleteGoals = goalIncomplete.ToList();
            var actualGoalScores = goalScores;
            
            // OrderBy sorts ascending and is stable, so the lowest Priority value is tried first
            // and ties keep the order GetPowerUpHighlightInfos returns. The first rule that
            // matches wins.
            foreach (var powerUpHighlightInfo in GetPowerUpHighlightInfos().OrderBy(p => p.Priority))
            {
                if (powerUpHighlightInfo.Condition(
                        availablePowerUps, 
                        incompleteGoals, 
                        actualGoalScores,
                        leftPoints,
                        GetTurnsLeft(),
                        out cellsToHighlight, 
                        out direction))
                {
                    // The matching condition has already filled cellsToHighlight and direction
                    // through its out parameters. Only the power-up type comes from the rule
                    // itself.
                    powerUp = powerUpHighlightInfo.PowerUp;
                    return true;
                }
            }
            
            cellsToHighlight = default;
            powerUp = default;
            direction = default;
            return false;
        }
        
        /// <summary>
        /// Tries to get final power up highlight for all goals (combining the same power ups).
        /// </summary>
        private bool TryGetFinalPowerUpForAllGoals(out List<IntVector2[]> cells, out PowerUpType? powerUp)
        {
            // The outs are set up front, so every early return below leaves them null.
            cells = default;
            powerUp = default;
            
            if(Board.IsLongboard && !Board.IsOnLastLongboardArea())
            {
                return false;
            }
            
            if(state == State.TurnProcessing 
               || state == State.Won
               || state == State.WonConvertTurnsOrTime 
               || state == State.WonFinishPowerUps)
            {
                return false;
            }
            
            var turns = GetTurnsLeft();

            // Turn values of -1 are rejected first, then anything above the threshold. For
            // example, with a threshold of 3, a level with 2 turns left proceeds and one with 4
            // does not.
            if (turns == -1)
            {
                return false;
            }
            
            if (turns > finalPowerUpHighlightForAllGoalsTurnsTreshold)
            {
                return false;
            }
            
            // With no incomplete goals, MatchAround is used as a single placeholder goal, so the
            // loop still runs once. remainingAmounts is parallel to goals, and MatchAround always
            // gets an amount of 0 instead of a goalScores lookup.
            var goals = goalIncomplete.Count == 0
                ? new[] { GoalType.MatchAround }
                : goalIncomplete.ToArray();
            
            var remainingAmounts = goalIncomplete.Count == 0
                ? new[] { 0 }
                : goals
                  .Select(t => t == GoalType.MatchAround ? 0 : goalScores[t])
                  .ToArray();
            
            // Only ColorBomb and Earthquake are kept as candidates. TryGetPowerUpForGoal itself
            // only ever proposes Earthquake.
            var powerUpsLeft = availablePowerUps
                .Where(p => p == PowerUpType.ColorBomb || p == PowerUpType.Earthquake)
                .ToList();

            var leftPoints = Mathf.Clamp((float)(info.scoreGoal - Board.Score), 0, float.PositiveInfinity);

            // Each entry holds the goal's target cells, its proposed power-up and its estimated
            // score. The three are combined after the loop.
            var results = new Dictionary<
                GoalType, 
                (
                    IntVector2[], 
                    PowerUpType?, 
                    float
                )>();

            for (var i = 0; i < goals.Length; i++)
            {
                var goal = goals[i];
                var amount = remainingAmounts[i];

                // Every goal must be solvable: the first goal that TryGetPowerUpForGoal rejects
                // makes the whole method return false.
                if (TryGetPowerUpForGoal(
                        goal, 
                        amount, 
                        powerUpsLeft,
                        out var cell, 
                        out var powerUpType,
                        out var score))
                {
                    // Every later result is compared with the first one stored, so all goals must
                    // agree on a single power-up type.
                    if (results.Count > 0 && results.Values.First().Item2 != powerUpType)
                    {
                        return false;
                    }
                    results.Add(goal, (cell, powerUpType, score));
                }
                else
                {
                    return false;
                }
            }

            if (results.Count == 0)
            {
                return false;
            }

            // The combined suggestion is accepted only for Earthquake, and only if Earthquake is
            // among the available power-ups.
            if (results.First().Value.Item2 == PowerUpType.Earthquake && powerUpsLeft.Contains(PowerUpType.Earthquake))
            {
                // A MatchAround goal and a Cornerstone goal together are never suggested as a
                // combined Earthquake.
                if (results.ContainsKey(GoalType.MatchAround) && results.ContainsKey(GoalType.Cornerstone))
                {
                    return false;
                }
                
                // Taking the union removes duplicates, so a cell targeted by two goals counts once
                // against the budget.
                var hs = new HashSet<IntVector2>();
                
                foreach(var val in results.Values)
                {
                    foreach(var cell in val.Item1)
                    {
                        hs.Add(cell);
                    }
                }
                
                // The budget is the Earthquake destroy count minus the cells whose blocked value
                // is 4 to 6. For example, a count of 20 with 3 such cells leaves 17, so a union of
                // 15 cells fits.
                var numAmount = The.Config.EarthquakePowerUpDestroyCount - EnumerateCells().Where(c=>c.blocked >=4 && c.blocked <= 6).Count();

                if (hs.Count <= numAmount)
                {
                    // The summed per-goal score estimates must reach the missing points. When the
                    // score goal is already met, leftPoints is 0 and this check always passes.
                    if (results.Sum(t => t.Value.Item3) >= leftPoints)
                    {
                        // Prioritize 
                        if (results.TryGetValue(GoalType.Cornerstone, out var val))
                        {
                            // The Cornerstone target is highlighted on its own even when other
                            // goals are also in the results. MatchAround comes next, and otherwise
                            // the whole union is highlighted.
                            cells = new List<IntVector2[]> { val.Item1 };
                        }
                        else if (results.TryGetValue(GoalType.MatchAround, out var val2))
                        {
                            cells = new List<IntVector2[]> { val2.Item1 };
                        }
                        else
                        {
                            cells = new List<IntVector2[]> { hs.ToArray() };
                        }
                        
                        powerUp = PowerUpType.Earthquake;

                        return true;
                    }
                }
            }

            // Reached when the agreed power-up is not an available Earthquake, when the cells
            // exceed the budget, or when the score falls short.
            return false;       
        }

        /// <summary>
        /// Gets the power up for goal.
        /// </summary>
        private bool TryGetPowerUpForGoal(
            GoalType goal, 
            int requiredGoal, 
            List<PowerUpType> powerUps, 
            out Lime.IntVector2[] cells, 
            out PowerUpType? powerUp,
            out float resultScore)
        {
            // Default outs on entry mean every false return that skips the assignments below
            // leaves them unset.
            cells = default;
            powerUp = default;
            resultScore = default;
            
            // Only Earthquake is evaluated, so without it in the list every goal yields false.
            if(powerUps.Contains(PowerUpType.Earthquake))
            {
                var desertPositionsAll = Board.GetDesertPieces().Select(c => c.Position).ToArray();
                // The budget is the destroy count minus the desert pieces on the board. For
                // example, a count of 20 with 5 desert pieces leaves 15. It goes negative when
                // desert pieces outnumber the count, and then any positive requirement fails the
                // check below.
                var destroyAmount = The.Config.EarthquakePowerUpDestroyCount - desertPositionsAll.Length;

                if (goal == GoalType.Desert)
                {
                    destroyAmount = The.Config.EarthquakePowerUpDestroyCount;
                }
                
                // This check gates only Desert, Tile and Ice. HiddenObject, MatchAround and
                // Cornerstone are evaluated regardless of requiredGoal.
                if (requiredGoal <= destroyAmount)
                {
                    if (goal == GoalType.Desert)
                    {
                        // The score is capped by the budget: 25 desert pieces with a count of 20
                        // score 20 times BonusKillMarbleScore. Desert succeeds whenever the
                        // requirement fits the full count.
                        resultScore = Mathf.Min(destroyAmount, desertPositionsAll.Length) * The.Config.BonusKillMarbleScore;
                        cells = desertPositionsAll;
                        powerUp = PowerUpType.Earthquake;
                        return true;
                    }

                    if (goal == GoalType.Tile)
                    {
                        // Tile targets exclude cells with blocked 4 to 6, chain level 1, ice,
                        // armour above 1, or a lock.
                        var a = GetCellsForGoal(GoalType.Tile)
                            .Where(p =>
                            {
                                var cell = Board.GetCell(p);
                                return (cell.blocked < 4 || cell.blocked > 6) &&
                                       cell.GetChainLevel() != 1 &&
                                       !cell.IsIce &&
                                       cell.armour <= 1 &&
                                       !cell.BlockedByLock;
                            })
                            .ToArray();

                        resultScore = Mathf.Min(destroyAmount, a.Length) *
                                      (The.Config.BonusKillMarbleScore + The.Config.DestroyArmourScore);
                        
                        // Tile needs the eligible count to equal the requirement exactly, whereas
                        // Ice accepts any count at or above it. Desert positions are added to the
                        // highlight in both cases.
                        if (a.Length == requiredGoal)
                        {
                            var hs = a.ToList();
                            hs.AddRange(desertPositionsAll);
                            
                            cells = hs.ToArray();
                            powerUp = PowerUpType.Earthquake;
                            return true;
                        }
                    }
                    else if (goal == GoalType.Ice)
                    {
                        var a = GetCellsForGoal(GoalType.Ice)
                            .Where(p =>
                            {
                                var cell = Board.GetCell(p);
                                // A cell counts as an Ice target when its blocked value is 7 and
                                // it is not locked.
                                return cell.blocked == 7 && !cell.BlockedByLock;
                            })
                            .ToArray();

                        resultScore = Mathf.Min(destroyAmount, a.Length) * The.Config.EffectiveDestroyIceScore;
                        
                        if (a.Length >= requiredGoal)
                        {
                            var hs = a.ToList();
                            hs.AddRange(desertPositionsAll);

                            cells = hs.ToArray();
                            powerUp = PowerUpType.Earthquake;
                            return true;
                        }
                    }
                }
                
                if (goal == GoalType.HiddenObject)
                {
                    // Collects the armoured cells inside each hidden object's CellMin to CellMax
                    // rectangle.
                    var hiddenObjectCells = Board
                        .HiddenObjects
                        .SelectMany(ho => EnumerateCells(ho.CellMin, ho.CellMax))
                        .Where(c => c.armour > 0)
                        .ToArray();

                    // A single obstacle among those cells rejects the goal outright, even if other
                    // goal checks could apply.
                    if (hiddenObjectCells.Any(c =>
                        c.blocked >= 4 && c.blocked <= 6 ||
                        c.GetChainLevel() == 1 ||
                        c.IsIce ||
                        c.armour > 1 ||
                        c.BlockedByLock))
                    {
                        return false;
                    }

                    // Armoured cells outside any hidden object also take from the budget, so the
                    // Earthquake can clear everything armoured.
                    var armourDestroyCellsCount = Board
                        .EnumerateCells()
                        .Where(c => c.armour > 0 && c.HiddenObject == null)
                        .Count();
                    
                    // For example, 6 hidden-object cells plus 4 other armoured cells give 10,
                    // which fits a budget of 15. A single CollectHiddenObjectScore is added
                    // regardless of how many objects there are.
                    if (hiddenObjectCells.Length + armourDestroyCellsCount <= destroyAmount)
                    {
                        resultScore = Mathf.Min(destroyAmount, hiddenObjectCells.Length) * The.Config.BonusKillMarbleScore + The.Config.CollectHiddenObjectScore;
                        
                        cells = hiddenObjectCells
                            .Select(c => c.Position)
                            .ToArray();
                        
                        powerUp = PowerUpType.Earthquake;
                        return true;
                    }
                }

                if (goal == GoalType.MatchAround)
                {
                    resultScore = The.Config.DestroyMatchAroundScore;
                    
                    // Only match-arounds within two levels of their last level qualify. Their
                    // cells count if they are not broken in both directions.
                    var additionalCells = Board.MatchArounds
                        .Where(m => m.NumLevels - m.Level <= 2)
                        .ToList();

                    if (additionalCells.Count > 0)
                    {
                        cells = additionalCells
                            .SelectMany(m => m.Cells())
                            .Where(c =>
                            {
                                var cell = Board.GetCell(c);
                                return !cell.MatchAroundHorzBroken || !cell.MatchAroundVertBroken;
                            })
                            .ToArray();

                        // Exactly one such cell must remain, otherwise the goal is rejected.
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
                    // The target must accept a shovel and have a chain level of 0 or below.
                    var cell = GetCornerstoneGoalCompletionTarget(pos => 
                        Board.CanApplyShovelTo(pos) 
                        && Board.GetCell(pos).GetChainLevel() <= 0);

                    if (cell != null)
                    {
                        resultScore = The.Config.DeliverCornerstoneScore;
                        cells = new [] { cell.Position };
                        powerUp = PowerUpType.Earthquake;
                        return true;
                    }
                }
            }

            // Reached for other goal types, when Earthquake is missing, or when a goal-specific
            // check fails.
            return false;
        }
        
    }
}

/*
 * Decides whether the shovel or earthquake power-up should be highlighted as a hint that using it
 * could finish the level, and which board cells to highlight. The shovel check starts from every
 * board cell and narrows that set goal by goal while adding up the base score one hit would earn.
 * It succeeds only if some cell survives and that score, multiplied, reaches the required score.
 * The earthquake check spends a shared budget of destroyable cells across goals taken in priority
 * order and sums the multiplied score. Two small predicates combine goal-list tests with
 * HasOnlyOneGoalOrHasScoreGoal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// Returns true only if the shovel is available, turnsLeft lies in 1..ShovelMovesLeft,
		/// every incomplete goal can be met by a single hit on one common set of cells, and the
		/// estimated score passes the final check. The direction output is never given a value
		/// other than null.
		/// </summary>
		private bool ShovelHighlightCondition(List<PowerUpType> availablePowerUps, List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals, float requiredScore, int turnsLeft, out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			// Both outputs must be assigned before any return, so they start as null and are only
			// filled on success.
			cellsToHighlight = null;
			direction = null;
			if (availablePowerUps.Contains(PowerUpType.Shovel))
			{
				// For example, with ShovelMovesLeft 3, a turnsLeft of 5 gives no hint and a
				// turnsLeft of 2 continues.
				if (turnsLeft <= 0 || powerUpHighlightConfig.ShovelMovesLeft < turnsLeft)
				{
					return false;
				}
				List<Cell> targetingCells = EnumerateCells().ToList();

				// Base score before Board.ScoreMultiplier; the multiplier is applied once at the
				// final check.
				float scoresForUsingBooster = 0;
				foreach (GoalType goalType in incompleteGoals)
				{
					// This is tested before each goal, so a set emptied by the last goal is caught
					// by the final check instead.
					if (targetingCells.Count == 0)
					{
						return false;
					}
					int requiredGoal = requiredGoals[goalType];
					// A goal whose requirement is zero leaves the candidate cells and the score
					// unchanged.
					if (requiredGoal == 0)
					{
						continue;
					}
					switch (goalType)
					{
						case GoalType.Score:
							// The score goal adds no filter here; the final check against
							// requiredScore covers it.
							break;
						case GoalType.Tile:
							// A single hit removes at most one tile, so any larger requirement
							// rules out the hint.
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								targetingCells = targetingCells.Where(cell =>
								{
									bool isBlockedByMiddleStickerOrMiddleGrowingBonus = cell.blocked >= 4 && cell.blocked <= 6;
									bool isBlockedByChainInLvl1 = cell.GetChainLevel() == 1;
									return cell.armour == 1 && !isBlockedByChainInLvl1 && !isBlockedByMiddleStickerOrMiddleGrowingBonus && !cell.BlockedByLock;
								}).ToList();
								// Exactly one eligible tile must remain; zero or several eligible
								// tiles give no hint.
								if (targetingCells.Count != 1)
								{
									return false;
								}
								scoresForUsingBooster += The.Config.DestroyArmourScore;
							}
							break;
						case GoalType.Cornerstone:
							// Cornerstones still reachable on the board, minus those still to
							// spawn, bound what can be delivered now.
							int numAvailableCornerstones = Board.NumCornerstones(true, false, true) - Board.SpawnMoreStones;
							if (requiredGoal > numAvailableCornerstones)
							{
								return false;
							}
							// The helper chooses the one cell whose shovel hit would complete the
							// cornerstone goal, restricted to cells the shovel can be applied to.
							Cell allCornerstonesGoalCompletionTarget = GetAllCornerstonesGoalCompletionTarget(p => Board.CanApplyShovelTo(p), targetingCells);
							if (allCornerstonesGoalCompletionTarget == null)
							{
								return false;
							}
							targetingCells = new List<Cell> {allCornerstonesGoalCompletionTarget};
							scoresForUsingBooster += The.Config.DeliverCornerstoneScore;
							break;
						case GoalType.Tech:
						case GoalType.Sci:
						case GoalType.Art:
							// Requirements above the threshold return false, so the following
							// block runs for every requirement that gets this far.
							int requiredResourceGoalMin = !Testing && city.IsSydneyNew() ? 10 : 100;
							if (requiredGoal > requiredResourceGoalMin)
							{
								return false;
							}
							if (requiredGoal <= requiredResourceGoalMin)
							{
								var cells = GetCellsForGoal(goalType).ToArray();
								// Keeps only cells holding this resource that are not ice and have
								// a chain level below 1; no score is credited.
								targetingCells = targetingCells.Where(c => cells.Contains(c.Position) && !c.IsIce && c.GetChainLevel() < 1).ToList();
								scoresForUsingBooster += 0;
							}
							break;
						case GoalType.MatchAround:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								List<MatchAroundItem> mas = Board.MatchArounds
									.Where(m => m.NumLevels - m.Level <= 2).ToList();
								if (mas.Count > 0)
								{
									IntVector2[] cells = mas.SelectMany(m => m.Cells()).Where(c =>
									{
										Cell cell = Board.GetCell(c);
										// A cell counts while at least one of its horizontal or
										// vertical parts is still unbroken.
										return !cell.MatchAroundHorzBroken || !cell.MatchAroundVertBroken;
									}).ToArray();
									// More than one such cell means one hit cannot finish the
									// goal.
									if (cells.Length > 1)
									{
										return false;
									}
									if (cells.Length == 1)
									{
										targetingCells = targetingCells.Where(c => c.Position == cells[0]).ToList();
										if (targetingCells.Count == 0)
										{
											return false;
										}
										scoresForUsingBooster += The.Config.DestroyMatchAroundScore;
									}
								}
								else
								{
									return false;
								}
							}
							break;
						case GoalType.LineBomb:
							var lcells = GetCellsForGoal(GoalType.LineBomb).ToArray();
							if (lcells.Length < requiredGoal)
							{
								return false;
							}
							// Predicts the bonus chain fired from each line-bomb cell and keeps
							// its longest run of horizontal or vertical bombs. A chain qualifies
							// if it covers the score still missing and fires at least requiredGoal
							// times.
							var lfires = lcells.Select(p => RoughlyPredictBonusFire(Board.GetCell(p)))
								.Select(l => FindLongestBonusChain(l, b => b == BonusType.HorizontalBomb || b == BonusType.VerticalBomb))
								.Where(c => c != null && c.Score >= requiredScore - scoresForUsingBooster && c.Fires >= requiredGoal).ToArray();
							if (lfires.Length == 0)
							{
								return false;
							}
							var llpositions = lfires.Select(c => c.InitialPosition).ToArray();
							targetingCells = targetingCells.Where(c => llpositions.Contains(c.Position)).ToList();
							// The smallest qualifying chain score is credited, so the estimate
							// does not depend on which highlighted cell is chosen.
							scoresForUsingBooster += lfires.Min(c => c.Score);
							break;
						case GoalType.AreaBomb:
							var abcells = GetCellsForGoal(GoalType.AreaBomb).ToArray();
							if (abcells.Length < requiredGoal)
							{
								return false;
							}
							// Same flow as the line-bomb case, with area bombs and the full
							// requiredScore as the score threshold.
							var abfires = abcells.Select(p => RoughlyPredictBonusFire(Board.GetCell(p)))
								.Select(l => FindLongestBonusChain(l, b => b == BonusType.AreaBomb))
								.Where(c => c != null && c.Score >= requiredScore && c.Fires >= requiredGoal).ToArray();
							if (abfires.Length == 0)
							{
								return false;
							}
							var ablpositions = abfires.Select(c => c.InitialPosition).ToArray();
							targetingCells = targetingCells.Where(c => ablpositions.Contains(c.Position)).ToList();
							scoresForUsingBooster += abfires.Min(c => c.Score);
							break;
						case GoalType.Ice:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								// Only cells with a blocked value of 7 that the shovel can hit
								// stay candidates.
								targetingCells = targetingCells.Where(c => c.blocked == 7 && Board.CanApplyShovelTo(c.Position)).ToList();
								scoresForUsingBooster += The.Config.EffectiveDestroyIceScore;
							}
							break;
						case GoalType.Trash:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								// Only Trash1 items outside a lock stay candidates, and no score
								// is credited.
								targetingCells = targetingCells.Where(c => c.Item != null && c.Item.kind == ItemKind.Trash1 && !c.BlockedByLock).ToList();
								scoresForUsingBooster += 0;
							}
							break;
						case GoalType.HiddenObject:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								HiddenObject[] hiddenObjects = Board.HiddenObjects.Where(o => !o.Collected).ToArray();
								// Exactly one uncollected hidden object must remain, otherwise the
								// hint is dropped.
								if (hiddenObjects.Length != 1)
								{
									return false;
								}
								HiddenObject hiddenObject = hiddenObjects[0];
								IEnumerable<Cell> cells = EnumerateCells(hiddenObject.CellMin, hiddenObject.CellMax);
								// Among the object's cells, exactly one may still carry armour for
								// one hit to uncover it.
								Cell[] hiddenObjectTileCells = cells.Where(c => c.armour >= 1).ToArray();
								if (hiddenObjectTileCells.Length != 1)
								{
									return false;
								}
								Cell cell = hiddenObjectTileCells[0];
								// The tile must go in one hit: armour 1, and no lock, level-1
								// chain, ice or regenerating sticker.
								if (cell.armour != 1 || cell.BlockedByLock || cell.GetChainLevel() == 1 || cell.IsIce || cell.IsRegeneratingSticker)
								{
									return false;
								}
								// For example, with an armour score of 10, two item cells at 5
								// each and a collect score of 50, the result is 10 + 2*5 + 50 =
								// 70.
								int scores = The.Config.DestroyArmourScore + cells.Where(c => c.Item != null).Count() * The.Config.BonusKillMarbleScore +
									The.Config.CollectHiddenObjectScore;
								targetingCells = targetingCells.Where(c => c == hiddenObjectTileCells[0]).ToList();
								scoresForUsingBooster += scores;
							}
							break;
						case GoalType.BlockerBomb:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								// Blocker bombs that are not locked, not ice and unchained
								// qualify. When a score is required, the chain level must be 0 and
								// requiredScore must not exceed DestroyIceScore.
								targetingCells = targetingCells.Where(c => c.Item != null && c.Item.kind == ItemKind.BlockerBomb && !c.BlockedByLock && !c.IsIce && c.GetChainLevel() <= 0 &&
									(requiredScore == 0 || c.GetChainLevel() == 0 && requiredScore - The.Config.DestroyIceScore <= 0)).ToList();
								// The estimate is raised to requiredScore so this goal alone
								// cannot fail the final score check.
								if (scoresForUsingBooster < requiredScore)
								{
									scoresForUsingBooster = requiredScore;
								}
							}
							break;
						case GoalType.Desert:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								var cells = GetCellsForGoal(GoalType.Desert).ToArray();
								targetingCells = targetingCells.Where(c => cells.Contains(c.Position)).ToList();
								scoresForUsingBooster += 0;
							}
							break;
						case GoalType.Lightning:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								var cells = GetCellsForGoal(GoalType.Lightning).ToArray();
								// The score condition here matches the one used for blocker bombs.
								targetingCells = targetingCells.Where(c => cells.Contains(c.Position) && !c.IsIce && c.GetChainLevel() != 1 &&
									(requiredScore == 0 || c.GetChainLevel() == 0 && requiredScore - The.Config.DestroyIceScore <= 0)).ToList();
								// Adds requiredScore itself to the estimate.
								scoresForUsingBooster += requiredScore;
							}
							break;
						case GoalType.Marble00:
						case GoalType.Marble01:
						case GoalType.Marble02:
						case GoalType.Marble03:
						case GoalType.Marble04:
						case GoalType.Marble05:
						case GoalType.Marble06:
						case GoalType.Marble07:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								var cells = GetCellsForGoal(goalType).ToArray();
								targetingCells = targetingCells
									.Where(c => cells.Contains(c.Position) && !c.IsIce && c.GetChainLevel() < 1).ToList();
								scoresForUsingBooster += 0;
							}
							break;
						case GoalType.BakingMold:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								IEnumerable<IntVector2> cells = GetCellsForGoal(goalType);
								// Keeps mold cells at health 1 whose mold has a single unfilled
								// cell, so one hit fills it and removes the whole mold.
								targetingCells = targetingCells.Where(c => cells.Contains(c.Position) && c.BakingMoldHealth == 1 && c.BakingMold.NumUnfilledCells == 1).ToList();
								if (targetingCells.Any())
								{
									scoresForUsingBooster += The.Config.FillBakingMoldCellScore;
									if (targetingCells[0].BakingMold.NumUnfilledCells == 1)
										scoresForUsingBooster += The.Config.RemoveWholeBakingMoldScore;
								}
							}
							break;
						case GoalType.Walker:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								var cells = GetCellsForGoal(goalType).ToArray();
								targetingCells = targetingCells.Where(c =>
								{
									if (cells.Contains(c.Position))
									{
										// A goal cell qualifies only if a walker there has exactly
										// one step left.
										var walker = Board.FindWalker(c.Position);
										if (walker != null)
											return walker.StepsLeft == 1;
									}
									return false;
								}).ToList();
								scoresForUsingBooster += The.Config.RemoveWalkerScore;
							}
							break;
						case GoalType.Generator:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								var cells = GetCellsForGoal(goalType).ToArray();
								targetingCells = targetingCells.Where(c => cells.Contains(c.Position) && c.IsGenerator).ToList();
								scoresForUsingBooster += 0;
							}
							break;
						case GoalType.WrappedCandy:
							if (requiredGoal > 1)
							{
								return false;
							}
							if (requiredGoal == 1)
							{
								var cells = GetCellsForGoal(goalType).ToArray();
								targetingCells = targetingCells.Where(c =>
								{
									// Qualifies only when the cell is a goal cell, holds a wrapped
									// candy of health 1, and has blocked equal to 0.
									if (cells.Contains(c.Position))
										if (c.Item?.kind == ItemKind.WrappedCandy)
											if (c.Item.WrappedCandy.Health == 1)
												if (c.blocked == 0)
													return true;
									return false;
								})
									.ToList();
								scoresForUsingBooster += WrappedCandy.ScoresForHit;
							}
							break;
						default:
							// Any goal type without a case here disables the shovel hint.
							return false;
					}
				}

				// For example, a base score of 200 with multiplier 2 against a required score of
				// 350 gives 400, so the hint is shown.
				if (targetingCells.Count == 0 || (scoresForUsingBooster * Board.ScoreMultiplier) < requiredScore)
				{
					return false;
				}
				// All surviving cells form one group, so any of them may be used.
				cellsToHighlight = new List<IntVector2[]>
				{
					targetingCells.Select(c => c.Position).ToArray(),
				};
				return true;
			}

			return false;
		}


		/// <summary>
		/// Uses GetTurnsLeft() for the move limit and ignores the turnsLeft parameter. Goals share
		/// a budget of EarthquakePowerUpDestroyCount cells, and the multiplier is applied per goal.
		/// The direction output stays null.
		/// </summary>
		private bool EarthquakeHighlightContidion(List<PowerUpType> availablePowerUps, List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals, float requiredScore, int turnsLeft, out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			cellsToHighlight = null;
			direction = null;

			if (availablePowerUps.Contains(PowerUpType.Earthquake) && GetTurnsLeft() <= powerUpHighlightConfig.EarthquakeMovesLeft)
			{
				int requiredTiles = 0;
				int maxDestruction = The.Config.EarthquakePowerUpDestroyCount;
				int maxScores = 0;
				var filteredCells = new List<IntVector2>();

				// Tile goals are handled first, then BakingMold, then Score; other goals get index
				// priorities.Length and sort after them. OrderBy is stable, so those keep their
				// incoming order.
				var priorities = new[] { GoalType.Tile, GoalType.BakingMold, GoalType.Score };
				foreach (GoalType goalType in incompleteGoals.OrderBy(g =>
				{
					int index = priorities.IndexOf(g);
					return index != -1 ? index : priorities.Length;
				}))
				{
					int requiredGoal = requiredGoals[goalType];
					switch (goalType)
					{
						case GoalType.Tile:
							requiredTiles += requiredGoal;
							var tileCells = GetCellsForGoal(goalType).Where(p =>
							{
								Cell cell = Board.GetCell(p);
								bool isBlockedByMiddleSticker = cell.blocked >= 4 && cell.blocked <= 6;
								bool isBlockedByChainInLvl1 = cell.GetChainLevel() == 1;
								bool isIce = cell.IsIce;
								bool isArmour = cell.armour > 1;
								return !isBlockedByMiddleSticker && !isBlockedByChainInLvl1 && !isIce && !isArmour && !cell.BlockedByLock && !cell.IsBakingMold;
							}).ToArray();
							// For example, with a budget of 10 and 14 eligible tiles, 10 are
							// taken, and a requirement of 12 returns false.
							int tilesToDestroy = Lime.NumericExtensions.Min(maxDestruction, tileCells.Length);
							if (requiredGoal > tilesToDestroy)
							{
								return false;
							}
							filteredCells.AddRange(tileCells.Take(tilesToDestroy));
							// Marbles are counted across all eligible tile cells, not only the
							// ones taken from the budget.
							int marbleCount = tileCells.Where(v =>
							{
								Cell cell = Board.GetCell(v);
								return cell.Item != null && cell.Item.IsMarble;
							}).Count();
							// For example, 4 tiles at an armour score of 10 plus 2 marbles at 5
							// each gives 50 before the multiplier.
							int scores = The.Config.DestroyArmourScore * tilesToDestroy + The.Config.BonusKillMarbleScore * marbleCount;
							maxDestruction -= tilesToDestroy;
							maxScores += scores * Board.ScoreMultiplier;
							break;
						case GoalType.BakingMold:
							requiredTiles += requiredGoal;
							IEnumerable<Cell> bakingMoldCells = GetCellsForGoal(goalType).Select(p => Board.GetCell(p)).Where(c => c != null);
							// Any mold cell with health above 1 cannot be cleared by this hint, so
							// the whole check fails.
							if (bakingMoldCells.Any(c => c.BakingMoldHealth > 1))
									return false;
								// Groups health-1 cells by their mold and orders them smallest
								// first, so the cheapest requiredGoal molds are picked.
								IEnumerable<IGrouping<BakingMold, Cell>> notDamagedBakingMolds = bakingMoldCells.Where(c => c.BakingMoldHealth == 1).ToArray()
									.GroupBy(c => c.BakingMold).OrderBy(b => b.Count()).Take(requiredGoal);
								if (notDamagedBakingMolds.Count() != requiredGoal)
									return false;
								// Every cell of the chosen molds must fit in the remaining budget.
								int needDestroyTiles = notDamagedBakingMolds.Sum(b => b.Count());
								if (maxDestruction < needDestroyTiles)
									return false;
								filteredCells.AddRange(notDamagedBakingMolds.SelectMany(b => b.Select(c => c.Position)));
								// Reuses the scores variable declared in the Tile section, since
								// all switch sections share one scope. Each chosen mold adds one
								// RemoveWholeBakingMoldScore.
								scores = needDestroyTiles * The.Config.FillBakingMoldCellScore;
								foreach (var unused in notDamagedBakingMolds)
									scores += The.Config.RemoveWholeBakingMoldScore;
								maxDestruction -= needDestroyTiles;
								maxScores += scores * Board.ScoreMultiplier;
							break;
						case GoalType.WrappedCandy:
							requiredTiles += requiredGoal;
							var wrappedCandyCells = GetCellsForGoal(goalType).Where(p =>
							{
								Cell cell = Board.GetCell(p);
								// Wrapped candies qualify only at health 1 and when free of ice,
								// locks, chains and a blocked value of -2.
								return !cell.IsIce && !cell.BlockedByLock && !cell.BlockedByChain && cell.blocked != -2 && cell.Item.WrappedCandy.Health == 1 ;
							}).ToArray();
							int candysToDestroy = Lime.NumericExtensions.Min(maxDestruction, wrappedCandyCells.Length);
							if (requiredGoal > candysToDestroy)
							{
								return false;
							}
							filteredCells.AddRange(wrappedCandyCells.Take(candysToDestroy));
							int count = WrappedCandy.ScoresForHit * candysToDestroy;
							maxDestruction -= candysToDestroy;
							maxScores += count * Board.ScoreMultiplier;
							break;
						case GoalType.Score:
							// Останется только проверка на макс очки. Но ее ниже сделаем.
							break;
						default:
							return false;
					}
				}
				// Requirements summed over all goals must not exceed EarthquakeTilesLeft.
				if (requiredTiles > powerUpHighlightConfig.EarthquakeTilesLeft)
				{
					return false;
				}
				// The highlight list is assigned before the score test, so it is filled even when
				// the method returns false.
				cellsToHighlight = new List<IntVector2[]> { filteredCells.ToArray() };
				// проверка на макс очки
				return requiredScore <= maxScores;
			}

			return false;
		}


		private bool HasOnlyMarbleOrResourceGoalBesidesScoreGoal(List<GoalType> incompleteGoals)
		{
			// True when at least one incomplete goal is a marble or resource goal and
			// HasOnlyOneGoalOrHasScoreGoal also holds for the list.
			return incompleteGoals.Any(g => g.IsMarbleGoal() || g.IsResourceGoal()) && HasOnlyOneGoalOrHasScoreGoal(incompleteGoals);
		}

		private bool HasOnlyGoalBesidesScoreGoal(List<GoalType> incompleteGoals, GoalType goalType)
		{
			// True when the given goal is among the incomplete goals and
			// HasOnlyOneGoalOrHasScoreGoal holds for the list.
			return incompleteGoals.Contains(goalType) && HasOnlyOneGoalOrHasScoreGoal(incompleteGoals);
		}
	}
}

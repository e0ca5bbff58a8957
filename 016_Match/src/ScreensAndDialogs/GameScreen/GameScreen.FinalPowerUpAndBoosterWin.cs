/*
 * Looks for a single booster the player could use to finish the level when only a few turns
 * remain, and returns both the booster and the board cells to highlight for it. TryGetFinalPowerUp
 * first rules out unsuitable states, then works out the remaining score and goal count and tries
 * each available booster in a fixed order; the first match wins. Cornerstone goals rely on a chain
 * of helpers: GetCornerstoneGoalCompletionTarget, then GetBoosterWinCell, which walks paths using
 * EnumerateCornerstoneValidPathCells and IsDestroyableWithBooster. EnumerateCells is the 9x9 board
 * walk that all of these share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.GameStateProcessing;
using TravelMatch.Game.Extensions;
using TravelMatch.Game.VisualEffects;
using TravelMatch.Game.VisualEffects.Toppable;
using TravelMatch.Game.UI.Animations.ScoreChange;

namespace Match.ScreensAndDialogs.GameScreen
{
	public partial class GameScreen : Dialog
	{
		/// <summary>
		/// Returns false with both outputs null when any early check fails. Otherwise the booster
		/// branches below are tried in source order, and the first one that returns true decides
		/// the result.
		/// </summary>
		bool TryGetFinalPowerUp(out IntVector2[] cells, out PowerUpType? powerUp) {
			cells = null;
			powerUp = null;

			// On a longboard, a suggestion is only offered in its last area.
			if (board.IsLongboard && !board.IsOnLastLongboardArea()) {
				return false;
			}

			if (state == State.TurnProcessing || state == State.Won || state == State.WonConvertTurnsOrTime || state == State.WonFinishPowerUps) {
				return false;
			}

			var turnsLeft = GetTurnsLeft();

			if (turnsLeft == -1) {
				return false;
			}

			// Only one incomplete goal is allowed. With none left, goal becomes GoalType.None and
			// requiredGoal is 0, so branches that need requiredGoal == 1 are skipped.
			if (goalIncomplete.Count > 1) {
				return false;
			}

			if (turnsLeft > finalPowerUpHighlightTurnsTreshold) {
				return false;
			}

			GoalType goal = goalIncomplete.Count == 0 ? GoalType.None : goalIncomplete.First();
			// This is the score still missing, and it is never negative. For example, scoreGoal
			// 5000 with a board score of 5200 gives 0, and with 4200 it gives 800.
			var requiredScore = Mathf.Clamp(info.scoreGoal - board.Score, 0, float.PositiveInfinity);
			var requiredGoal = goal == GoalType.None ? 0 : goalScores[goal];
			// Heart and Earthquake are never suggested here, even when they are available.
			var availableObjectiveBoosters = availablePowerUps.Where(p => p != PowerUpType.Heart && p != PowerUpType.Earthquake).ToList();

			if (availableObjectiveBoosters.Contains(PowerUpType.Stripes) && goal == GoalType.LineBomb) {
				if (requiredGoal == 1 && requiredScore <= The.Config.FireLineBombScore) {
					powerUp = PowerUpType.Stripes;
					return true;
				}

				var lineBombs = EnumerateCells().Where(c => c.Item != null && c.Item.kind == -2);
				var stripesTargets = new List<IntVector2>();

				foreach (var lineBomb in lineBombs) {
					// The neighbourhood is the 3x3 block around each kind -2 item, clipped to the
					// 0..8 board range. The item's own position is removed afterwards, so a corner
					// item adds only 3 cells.
					int xMin = Mathf.Clamp(lineBomb.Position.X - 1, 0, 8);
					int xMax = Mathf.Clamp(lineBomb.Position.X + 1, 0, 8);
					int yMin = Mathf.Clamp(lineBomb.Position.Y - 1, 0, 8);
					int yMax = Mathf.Clamp(lineBomb.Position.Y + 1, 0, 8);
					var neighbours = EnumerateCells(new IntVector2(xMin, yMin), new IntVector2(xMax, yMax)).Select(c => c.Position).ToList();
					neighbours.Remove(lineBomb.Position);
					stripesTargets.AddRange(neighbours);
				}

				cells = stripesTargets.ToArray();
				powerUp = PowerUpType.Stripes;
			}

			if (availableObjectiveBoosters.Contains(PowerUpType.Cloud) && goal == GoalType.Desert && requiredGoal <= 5) {
				var requiredClouds = GetCellsForGoal(GoalType.Desert).ToArray();
				int count = requiredClouds.Length;

				// At most five clouds are credited. For example, 8 matching cells give 5 *
				// BonusKillMarbleScore, and that must cover requiredScore.
				if (Mathf.Min(5, count) * The.Config.BonusKillMarbleScore >= requiredScore) {
					cells = requiredClouds;
					powerUp = PowerUpType.Cloud;
					return true;
				}
			}
			if (availableObjectiveBoosters.Contains(PowerUpType.Sunshine) && goal == GoalType.Ice) {
				var iceBlocks = EnumerateCells().Where(c => c.blocked == 7).Select(c => c.Position).ToArray();
				if (iceBlocks.Length >= requiredGoal && requiredScore <= iceBlocks.Length * The.Config.DestroyIceScore) {
					cells = iceBlocks;
					powerUp = PowerUpType.Sunshine;
					return true;
				}
			}
			if (availableObjectiveBoosters.Contains(PowerUpType.ColorBomb) && goal.IsMarbleGoal()) {
				var kind = goal.GetMarbleGoalKind();
				var matchingMarbles = EnumerateCells().Where(c => c.Item != null && c.Item.kind == kind).ToArray();
				if (matchingMarbles.Length >= requiredGoal && requiredScore <= The.Config.BonusKillMarbleScore * matchingMarbles.Length) {
					cells = matchingMarbles.Select(c => c.Position).ToArray();
					powerUp = PowerUpType.ColorBomb;
					return true;
				}
			}
			if (availableObjectiveBoosters.Contains(PowerUpType.Waterfall) && goal == GoalType.Cornerstone) {
				// Waterfall is only offered when every matching item lies in one column. Its
				// highlight is then that whole column, rows 0..8.
				var cornerstoneMarbles = EnumerateCells().Where(c => c.Item != null && c.Item.kind == -1 && (c.blocked == 7 || c.blocked == -1)).ToArray();
				if (cornerstoneMarbles.Length > 0) {
					int column = cornerstoneMarbles[0].Position.X;

					if (cornerstoneMarbles.All(c => c.Position.X == column)) {
						int score = cornerstoneMarbles.Length * The.Config.DeliverCornerstoneScore;
						if (requiredScore <= score) {
							IntVector2? targetCellPosition = null;
							// The target is searched from the bottom row (8) upward. It is only
							// used to confirm that the column has a target at all.
							for (var i = 8; i >= 0; i--) {
								var cell = board.GetCell(column, i);
								if (cell != null && cell.cornerstoneTarget) {
									targetCellPosition = cell.Position;
									break;
								}
							}

							if (targetCellPosition.HasValue) {
								cells = EnumerateCells(new IntVector2(column, 0), new IntVector2(column, 8)).Select(c => c.Position).ToArray();
								powerUp = PowerUpType.Waterfall;
								return true;
							}
						}
					}
				}
			}

			if (availableObjectiveBoosters.Contains(PowerUpType.SonicWave) && goal == GoalType.Cornerstone && requiredGoal >= 2) {
				var throughWaysCornerstones = new List<Cell>();

				var fireCornerstones = EnumerateCells().Where(c => c.Item != null && c.Item.kind == -1 && c.blocked == 0);
				var allWaysCells = new HashSet<IntVector2>();

				foreach (var fireCornerstone in fireCornerstones) {
					bool finish = false;
					bool deadEnd = false;
					int fireCheckCount = 3;
					var cornerstoneWayCells = new List<IntVector2>();

					// Walks down the column from the item itself, which is kind -1 and so resets
					// the counter to 3. Each other cell decrements it: 2, 1, 0, then -1 on the
					// fourth one in a row, which ends the path. So at most three consecutive
					// non-kind -1 cells may lie between the item and its target.
					for (int i = fireCornerstone.Position.Y; i <= 8; i++) {
						var c = board.GetCell(fireCornerstone.Position.X, i);

						// A missing cell or an empty cell means the item cannot be carried
						// further.
						if (c == null || c.Item == null) {
							deadEnd = true;
							break;
						}

						cornerstoneWayCells.Add(new IntVector2(fireCornerstone.Position.X, i));

						if (c.cornerstoneTarget) {
							finish = true;
							break;
						}

						if (c.Item.kind == -1) {
							fireCheckCount = 3;
						} else {
							fireCheckCount--;
							if (fireCheckCount < 0) {
								deadEnd = true;
								break;
							}
						}
					}

					// Cells from all successful paths are merged in a set, so overlapping paths
					// are highlighted once.
					if (finish && !deadEnd) {
						foreach (var pos in cornerstoneWayCells) {
							allWaysCells.Add(pos);
						}
						throughWaysCornerstones.Add(fireCornerstone);
					}
				}

				if (throughWaysCornerstones.Count >= requiredGoal && requiredScore <= throughWaysCornerstones.Count * The.Config.DeliverCornerstoneScore) {
					cells = allWaysCells.ToArray();
					powerUp = PowerUpType.SonicWave;
					return true;
				}
			}
			if (availableObjectiveBoosters.Contains(PowerUpType.Wind) && goal == GoalType.Cornerstone && requiredGoal == 1 && requiredScore <= The.Config.DeliverCornerstoneScore) {
				// This query is lazy. Any() and Concat each re-enumerate the board, and the
				// highlight lists these items first, followed by every target cell.
				var fillLineMarbles = EnumerateCells().Where(c => c.Item != null && c.Item.kind == -1 && !c.IsIce && c.blocked == 0);
				if (fillLineMarbles.Any()) {
					var targetCells = EnumerateCells().Where(c => c.cornerstoneTarget);
					cells = fillLineMarbles.Concat(targetCells).Select(c => c.Position).ToArray();
					powerUp = PowerUpType.Wind;
					return true;
				}
			}
			if (availableObjectiveBoosters.Contains(PowerUpType.Shovel)) {
				switch (goal) {
					case GoalType.Tile:
						if (requiredGoal == 1 && requiredScore <= The.Config.DestroyArmourScore) {
							var armourTargets = new List<IntVector2>();
							foreach (var cell in EnumerateCells()) {
								// blocked values 4..6, chain level 1 and locks each exclude a
								// cell. A suggestion is only made when exactly one armour-1 cell
								// is left as a candidate.
								bool blockedByChests = cell.blocked >= 4 && cell.blocked <= 6;
								bool blockedBySticker = cell.GetChainLevel() == 1;

								if (cell.armour == 1 && !blockedBySticker && !blockedByChests && !cell.BlockedByLock) {
									armourTargets.Add(cell.Position);
								}
							}

							if (armourTargets.Count == 1) {
								cells = armourTargets.ToArray();
								powerUp = PowerUpType.Shovel;
								return true;
							}
						}
						break;
					case GoalType.Cornerstone:
						if (requiredGoal == 1 && requiredScore <= The.Config.DeliverCornerstoneScore) {
							var target = GetCornerstoneGoalCompletionTarget(p => board.CanApplyShovelTo(p));

							if (target != null) {
								cells = new[] { target.Position };
								powerUp = PowerUpType.Shovel;
								return true;
							}
						}
						break;
					case GoalType.Tech:
					case GoalType.Sci:
					case GoalType.Art:
						if (requiredGoal == 1 && requiredScore == 0) {
							cells = GetCellsForGoal(goal).ToArray();
							powerUp = PowerUpType.Shovel;
							return true;
						}
						break;
					case GoalType.MatchAround:
						if (requiredGoal == 1 && requiredScore <= The.Config.DestroyMatchAroundScore) {
							// Keeps match-arounds with at most two levels remaining. Their cells
							// still unbroken in either direction are collected, and a suggestion
							// is made only if exactly one such cell remains.
							var matcharoundsOnNearLastLevel = board.MatchArounds.Where(m => m.NumLevels - m.Level <= 2).ToList();
							if (matcharoundsOnNearLastLevel.Count > 0) {
								cells = matcharoundsOnNearLastLevel.SelectMany(m => m.Cells()).Where(c => {
									var cell = board.GetCell(c);
									return !cell.MatchAroundHorzBroken || !cell.MatchAroundVertBroken;
								}).ToArray();
								if (cells.Count() == 1) { // will win in 1 move with shovel
									powerUp = PowerUpType.Shovel;
									return true;
								}
							}
						}
						break;
					case GoalType.LineBomb:
						var lineBombCells = GetCellsForGoal(GoalType.LineBomb).ToArray();
						Chain[] possibleChains;
						if (lineBombCells.Length > 0) {
							// Each goal cell's predicted fire tree is reduced to the count and
							// score of horizontal or vertical bombs in it. A chain qualifies when
							// its score covers requiredScore and its fire count reaches
							// requiredGoal, and its starting position is highlighted.
							possibleChains = lineBombCells.Select(p => RoughlyPredictBonusFire(board.GetCell(p))).
								Select(l => FindLongestBonusChain(l, b => b == BonusType.HorizontalBomb || b == BonusType.VerticalBomb)).
								Where(c => c != null && c.Score >= requiredScore && c.Fires >= requiredGoal).ToArray();

							if (possibleChains.Length > 0) {
								cells = possibleChains.Select(c => c.InitialPosition).ToArray();
								powerUp = PowerUpType.Shovel;
								return true;
							}
						}
						break;
					case GoalType.AreaBomb:
						var areaBombCells = GetCellsForGoal(GoalType.AreaBomb).ToArray();
						if (areaBombCells.Length > 0) {
							possibleChains = areaBombCells.Select(p => RoughlyPredictBonusFire(board.GetCell(p))).
								Select(l => FindLongestBonusChain(l, b => b == BonusType.AreaBomb)).
								Where(c => c != null && c.Score >= requiredScore && c.Fires >= requiredGoal).ToArray();

							if (possibleChains.Length > 0) {
								cells = possibleChains.Select(c => c.InitialPosition).ToArray();
								powerUp = PowerUpType.Shovel;
								return true;
							}
						}
						break;
					case GoalType.Ice:
						if (requiredGoal == 1 && requiredScore <= The.Config.DestroyIceScore) {
							var positions = new List<IntVector2>();
							foreach (var cell in EnumerateCells()) {
								if (cell.blocked == 7 && board.CanApplyShovelTo(cell.Position)) {
									positions.Add(cell.Position);
									// Stops at the first shovel-able ice cell, so at most one
									// position is returned.
									break;
								}
							}
							if (positions.Count > 0) {
								cells = positions.ToArray();
								powerUp = PowerUpType.Shovel;
								return true;
							}
						}
						break;
					case GoalType.Trash:
						if (requiredGoal == 1 && requiredScore == 0) {
							var trashCells = board.EnumerateCells().Where(c => c.Item != null && c.Item.kind == -13 && !c.BlockedByLock).Select(c => c.Position).ToArray();
							if (trashCells.Length > 0) {
								cells = trashCells;
								powerUp = PowerUpType.Shovel;
								return true;
							}
						}
						break;
					case GoalType.HiddenObject:
						if (requiredGoal == 1) {
							var hiddenObjects = board.HiddenObjects.Where(o => !o.Collected).ToArray();
							if (hiddenObjects.Length == 1) {
								var hiddenObject = hiddenObjects[0];
								var cellsInHidden = EnumerateCells(hiddenObject.CellMin, hiddenObject.CellMax);
								var armources = cellsInHidden.Where(c => c.armour >= 1).ToArray();
								if (armources.Length == 1) {
									var cell = armources[0];

									if (cell.armour == 1 && !cell.BlockedByLock && cell.GetChainLevel() != 1 && !cell.IsIce && !cell.IsRegeneratingSticker) {
										// The credited score is the armour score plus one marble
										// score for each item inside the hidden object's area.
										int score = The.Config.DestroyArmourScore + cellsInHidden.Where(c => c.Item != null).Count() * The.Config.BonusKillMarbleScore;
										if (requiredScore <= score) {
											cells = new IntVector2[] { armources[0].Position };
											powerUp = PowerUpType.Shovel;
											return true;
										}
									}
								}
							}
						}
						break;
					case GoalType.BlockerBomb:
						if (requiredGoal == 1 && requiredScore == 0) {
							var blockerBombCells = EnumerateCells().Where(c => c.Item != null && c.Item.kind == -9 && !c.BlockedByLock).Select(c => c.Position).ToArray();
							if (blockerBombCells.Length > 0) {
								cells = blockerBombCells;
								powerUp = PowerUpType.Shovel;
								return true;
							}
						}
						break;
					case GoalType.Desert:
						if (requiredGoal == 1 && requiredScore == 0) {
							cells = GetCellsForGoal(GoalType.Desert).ToArray();
							powerUp = PowerUpType.Shovel;
							return true;
						}
						break;
				}

				// Reached when no switch case returned. A marble goal then needs only one more
				// item and no score.
				if (goal.IsMarbleGoal() && requiredScore == 0 && requiredGoal == 1) {
					cells = GetCellsForGoal(goal).ToArray();
					powerUp = PowerUpType.Shovel;
					return true;
				}
			}
			// Oasis does not depend on the goal. It is offered once the level has been failed more
			// than twice and desert cells exist.
			if (availableObjectiveBoosters.Contains(PowerUpType.Oasis) && info.failCount > 2) {
				var desertCells = EnumerateCells().
					Where(c => c.blocked == -3).ToArray();

				if (desertCells.Length > 0) {
					cells = desertCells.Select(c => c.Position).ToArray();
					powerUp = PowerUpType.Oasis;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Takes the first kind -1 item in row-major order and checks the single cell one step
		/// along its fall direction. If that cell has no neighbour ahead, is itself a target and
		/// has chain level 0, the item's own cell is returned. A blocking neighbour or a wall gives
		/// null. A neighbour that is a target and passes the filter is returned. Anything else
		/// falls through to GetBoosterWinCell.
		/// </summary>
		Cell GetCornerstoneGoalCompletionTarget(Func<IntVector2, bool> filter) {
			Cell cornerstoneCell = null;

			foreach (var cell in EnumerateCells()) {
				if (cell.Item != null && cell.Item.kind == -1) {
					cornerstoneCell = cell;
					break;
				}
			}

			if (cornerstoneCell != null) {
				var position = cornerstoneCell.Position;
				switch (cornerstoneCell.FallDirection) {
					case Direction.Down:
						position.Y++;
						break;
					case Direction.Left:
						position.X--;
						break;
					case Direction.Right:
						position.X++;
						break;
					case Direction.Up:
						position.Y--;
						break;
				}

				// Positions off the board are turned into null here, so aheadCell is null both off
				// the board and for an empty slot.
				Cell aheadCell = board.IsCellWithinBoard(position.X, position.Y) ? board.GetCell(position.X, position.Y) : null;
				if (aheadCell == null && cornerstoneCell.cornerstoneTarget && cornerstoneCell.GetChainLevel() == 0) {
					return cornerstoneCell;
				}

				if (aheadCell != null) {
					if (aheadCell.armour > 1
					|| aheadCell.GetChainLevel() == 1
					|| aheadCell.IsIce && aheadCell.iceVisualState > 1
					|| aheadCell.Item != null && Item.GetTrashLevel(aheadCell.Item.kind) > 1
					|| aheadCell.BlockedByLock
					|| board.IsWallOnDirection(cornerstoneCell.Position, cornerstoneCell.FallDirection, Board.WallDetectionMode.Default)) {
						return null;
					}

					if (aheadCell.cornerstoneTarget && filter(aheadCell.Position)) {
						return aheadCell;
					}
				}

				return GetBoosterWinCell(cornerstoneCell);
			}

			return null;
		}

		/// <summary>
		/// Returns null when the stepped position is not a valid cell. The path loops below stop on
		/// that null.
		/// </summary>
		Cell GetCellInFallDirection(Cell cell, IntVector2 direction) {
			var target = cell.Position + direction;
			if (board.IsValidCell(target)) {
				return board.GetCell(target);
			}
			return null;
		}

		/// <summary>
		/// Steps from the cornerstone along its fall direction and adds each visited cell,
		/// including the blocking or target cell that ends the walk. It returns true only when a
		/// target is reached. It returns false for a wall at the start, a cell that cannot be
		/// destroyed, or leaving the board.
		/// </summary>
		bool EnumerateCornerstoneValidPathCells(Cell cornerstoneCell, out List<Cell> pathCells) {
			pathCells = new List<Cell>();

			var direction = cornerstoneCell.FallDirection.ToIntVector();

			if (board.IsWallOnDirection(cornerstoneCell.Position, direction, Board.WallDetectionMode.Default)) return false;

			Cell targetCell = GetCellInFallDirection(cornerstoneCell, direction);
			while (targetCell != null) {
				pathCells.Add(targetCell);
				if (targetCell.cornerstoneTarget) {
					return true;
				}
				if (!IsDestroyableWithBooster(targetCell, direction)) {
					return false;
				}
				targetCell = GetCellInFallDirection(targetCell, direction);
			}
			return false;
		}

		bool IsDestroyableWithBooster(Cell cell, IntVector2 fallDirection) {
			if (cell == null) {
				return false;
			}

			// A cell counts as removable unless it has a wall ahead, chain level above 1, a
			// tornado, regenerating blocked state 4..6, a trash item, or ice above visual state 1.
			return !(
			board.IsWallOnDirection(cell.Position, fallDirection, Board.WallDetectionMode.Default) ||
			cell.GetChainLevel() > 1 ||
			cell.blockedByTornado > 0 ||
			(
				cell.blocked >= 4 &&
				cell.blocked <= 6 &&
				cell.regenerateCount > 1
			) ||
			cell.Item != null && cell.Item.IsTrash ||
			cell.IsIce && cell.iceVisualState > 1);
		}

		/// <summary>
		/// Returns a bonus cell whose fire could clear the cornerstone's path, or null. It checks,
		/// in order: a vertical bomb on the path, then a vertical bomb behind the cornerstone
		/// reached through removable cells, then a nearby area bomb.
		/// </summary>
		Cell GetBoosterWinCell(Cell cornerstoneCell) {
			List<Cell> pathCells;
			if (EnumerateCornerstoneValidPathCells(cornerstoneCell, out pathCells)) {
				foreach (var cell in pathCells) {
					if (cell.Item != null && cell.Item.bonus == BonusType.VerticalBomb) {
						return cell;
					}
				}

				var wayDirection = cornerstoneCell.FallDirection.Inverse().ToIntVector();
				var targetCell = GetCellInFallDirection(cornerstoneCell, wayDirection);

				while (targetCell != null) {
					// Each cell behind is tested against its own fall direction, not the
					// cornerstone's.
					if (!IsDestroyableWithBooster(targetCell, targetCell.FallDirection.ToIntVector())) {
						break;
					}

					if (targetCell.Item != null && targetCell.Item.bonus == BonusType.VerticalBomb) {
						return targetCell;
					}

					targetCell = GetCellInFallDirection(targetCell, wayDirection);
				}

				if (pathCells.Count > 3 || pathCells.Count == 0) {
					return null;
				}

				// For a path of 1 cell, the search area spans rows Y+0..Y+1. For 2 cells it is
				// rows Y+1..Y+2, and for 3 cells only row Y+2. Each spans columns X-1..X+1 around
				// the cornerstone.
				int targetCellPos = pathCells.Count - 1;

				int to = (targetCellPos + 1).Clamp(1, 2);

				foreach (var cell in board.GetCells(cornerstoneCell.Position.X - 1, cornerstoneCell.Position.Y + targetCellPos, cornerstoneCell.Position.X + 1, cornerstoneCell.Position.Y + to)) {
					// A null entry in the searched area ends the search with no result.
					if (cell == null) {
						return null;
					}

					if (cell.Item != null && cell.Item.bonus == BonusType.AreaBomb) {
						if (cell.Position.X == cornerstoneCell.Position.X) {
							return cell;
						} else {
							// An area bomb in a side column must be removable toward the
							// cornerstone's column.
							var diff = cell.Position.X > cornerstoneCell.Position.X ? new IntVector2(-1, 0) : new IntVector2(1, 0);
							if (IsDestroyableWithBooster(cell, diff)) {
								return cell;
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Defaults to the full 0..8 range on both axes, inclusive at both ends. Rows form the
		/// outer loop and columns the inner one, and missing cells are skipped. The iterator is
		/// lazy, so each enumeration reads the board again.
		/// </summary>
		IEnumerable<Cell> EnumerateCells(IntVector2? mins = null, IntVector2? maxs = null) {
			var _mins = mins ?? new IntVector2(0, 0);
			var _maxs = maxs ?? new IntVector2(8, 8);
			for (int i = _mins.Y; i <= _maxs.Y; i++) {
				for (int j = _mins.X; j <= _maxs.X; j++) {
					Cell cell = board.GetCell(j, i);
					if (cell != null) {
						yield return cell;
					}
				}
			}
		}

		/// <summary>
		/// Adds up the fires and scores over the whole link tree, counting only links whose bonus
		/// passes checkBonus. For example, a matching root with score 100 and two children, one
		/// matching with score 150 and one not, gives 2 fires and a score of 250.
		/// </summary>
		Chain FindLongestBonusChain(FireLink initialLink, Func<BonusType, bool> checkBonus) {
			if (initialLink == null) return null;

			var includingInitialBonus = checkBonus(initialLink.Type) ? 1 : 0;
			var fires = includingInitialBonus;
			var score = includingInitialBonus == 1 ? initialLink.Score : 0;

			foreach (var nextLink in initialLink.NextLinks) {
				var chain = FindLongestBonusChain(nextLink, checkBonus);
				fires += chain.Fires;
				score += chain.Score;
			}

			return new Chain {
				InitialPosition = initialLink.Position,
				Fires = fires,
				Score = score
			};
		}
	}
}

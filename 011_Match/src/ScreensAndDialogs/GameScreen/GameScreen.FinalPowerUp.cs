/*
 * Decides, near the end of a level, whether a single power-up can finish the last remaining goal,
 * and returns that power-up with the board positions to highlight. TryGetFinalPowerUp first
 * rejects longboards outside their last area, busy or won states, a turn count of -1, more than
 * one incomplete goal and turn counts above finalPowerUpHighlightTurnsTreshold. It then tries
 * candidate power-ups in a fixed order, and the first branch that returns decides the result. For
 * cornerstone goals it relies on GetCornerstoneGoalCompletionTarget, which follows fall directions
 * through a run of cornerstone cells to the cell they would land on.
 * EnumerateCornerstoneValidPathCells and GetCellInFallDirection walk a fall path cell by cell
 * toward a target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using Match.BoardItems;
using Lime;


namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// On true, powerUp names the power-up and cells normally holds one array of positions to
		/// highlight; the first Stripes shortcut returns with cells still null.
		/// </summary>
		private bool TryGetFinalPowerUp(out List<IntVector2[]> cells, out PowerUpType? powerUp)
		{
			// Both out parameters must be assigned before any return, including the early ones
			// below.
			cells = null;
			powerUp = null;

			if (Board.IsLongboard && !Board.IsOnLastLongboardArea())
			{
				return false;
			}

			// No hint is offered while a turn is being processed or once the level is in any won
			// state.
			if (state == State.TurnProcessing || state == State.Won || state == State.WonConvertTurnsOrTime || state == State.WonFinishPowerUps)
			{
				return false;
			}

			int turnsLeft = GetTurnsLeft();

			// A value of -1 is ruled out here, because -1 would otherwise pass the threshold test
			// below.
			if (turnsLeft == -1)
			{
				return false;
			}

			// Only a single remaining goal, or none, is handled; with none, currentGoal becomes
			// None, requiredGoal becomes 0 and only the score matters.
			if (goalIncomplete.Count > 1)
			{
				return false;
			}

			if (turnsLeft > finalPowerUpHighlightTurnsTreshold)
			{
				return false;
			}

			GoalType currentGoal = goalIncomplete.Count == 0 ? GoalType.None : goalIncomplete.First();
			// Remaining score never drops below zero: with scoreGoal 5000 and Score 5200 the
			// difference of -200 clamps to 0, so any score check of the form "requiredScore <=
			// bonus" then passes.
			float requiredScore = Mathf.Clamp((float)(info.scoreGoal - Board.Score), 0, float.PositiveInfinity);
			// The checks below treat this value from goalScores as the amount of the goal still to
			// collect.
			int requiredGoal = currentGoal == GoalType.None ? 0 : goalScores[currentGoal];
			// Only Stripes and Earthquake entries pass this filter, so each Contains test below
			// sees only those two types.
			var actualPowerUps = availablePowerUps.Where((PowerUpType p) => p == PowerUpType.Stripes || p == PowerUpType.Earthquake).ToList();

			if (actualPowerUps.Contains(PowerUpType.Stripes) && currentGoal == GoalType.LineBomb)
			{
				// With one line bomb left and the missing score no more than FireLineBombScore,
				// Stripes is chosen at once.
				if (requiredGoal == 1 && requiredScore <= The.Config.FireLineBombScore)
				{
					powerUp = PowerUpType.Stripes;

					return true;
				}

				var flashBombCells = EnumerateCells().Where((Cell c) => c.Item != null && c.Item.kind == ItemKind.FlashBomb);
				List<IntVector2> actualCells = new List<IntVector2>();

				foreach (var flashBombCell in flashBombCells)
				{
					// Coordinates clamp to the range 0..8. A flash bomb at (0,4) gives x 0..1 and
					// y 3..5, which is six cells, or five once the bomb itself is removed.
					int minX = Mathf.Clamp(flashBombCell.Position.X - 1, 0, 8);
					int maxX = Mathf.Clamp(flashBombCell.Position.X + 1, 0, 8);
					int minY = Mathf.Clamp(flashBombCell.Position.Y - 1, 0, 8);
					int maxY = Mathf.Clamp(flashBombCell.Position.Y + 1, 0, 8);
					var neighbourCells = EnumerateCells(new IntVector2(minX, minY), new IntVector2(maxX, maxY)).Select((Cell c) => c.Position).ToList();
					// The flash bomb's own cell is not highlighted, only its neighbours.
					neighbourCells.Remove(flashBombCell.Position);
					actualCells.AddRange(neighbourCells);
				}

				// Neighbours of every flash bomb are merged into one array, so a cell shared by
				// two nearby bombs appears twice.
				cells = new List<IntVector2[]> { actualCells.ToArray() };
				powerUp = PowerUpType.Stripes;
			}

			if (actualPowerUps.Contains(PowerUpType.Cloud) && currentGoal == GoalType.Desert && requiredGoal <= 5)
			{
				IntVector2[] desertCells = GetCellsForGoal(GoalType.Desert).ToArray();
				// At most five desert cells count toward the score: with eight desert cells the
				// estimate is 5 × BonusKillMarbleScore.
				float cloudScore = Mathf.Min(5f, desertCells.Length) * The.Config.BonusKillMarbleScore;

				if (cloudScore >= requiredScore)
				{
					cells = new List<IntVector2[]> { desertCells };
					powerUp = PowerUpType.Cloud;

					return true;
				}
			}

			if (actualPowerUps.Contains(PowerUpType.Sunshine) && currentGoal == GoalType.Ice)
			{
				// Sunshine targets every cell whose blocked value is 7.
				IntVector2[] sunshineCells = EnumerateCells().Where((Cell c) => c.blocked == 7).Select((Cell c) => c.Position).ToArray();

				// There must be at least as many such cells as the goal needs, and their combined
				// EffectiveDestroyIceScore must cover the missing score.
				if (sunshineCells.Length >= requiredGoal && requiredScore <= sunshineCells.Length * The.Config.EffectiveDestroyIceScore)
				{
					cells = new List<IntVector2[]>() { sunshineCells };
					powerUp = PowerUpType.Sunshine;

					return true;
				}
			}

			if (actualPowerUps.Contains(PowerUpType.ColorBomb) && currentGoal.IsMarbleGoal())
			{
				ItemKind kind = currentGoal.GetMarbleGoalKind();
				// Candidate cells are those holding an item of the marble kind that the current
				// goal asks for.
				Cell[] marbleCells = EnumerateCells().Where((Cell c) => c.Item != null && c.Item.kind == kind).ToArray();

				if (marbleCells.Length >= requiredGoal && requiredScore <= The.Config.BonusKillMarbleScore * marbleCells.Length)
				{
					cells = new List<IntVector2[]>
					{
						marbleCells.Select((Cell c) => c.Position).ToArray()
					};
					powerUp = PowerUpType.ColorBomb;

					return true;
				}
			}

			if (actualPowerUps.Contains(PowerUpType.Waterfall) && currentGoal == GoalType.Cornerstone)
			{
				// Only cornerstones on cells whose blocked value is 7 or -1 are counted for the
				// Waterfall check.
				Cell[] cellsWithCornerstone = EnumerateCells().Where((Cell c) => c.Item != null && c.Item.kind == ItemKind.Cornerstone && (c.blocked == 7 || c.blocked == -1)).ToArray();

				if (cellsWithCornerstone.Length != 0)
				{
					int column = cellsWithCornerstone[0].Position.X;
					// Waterfall acts on one column, so it applies only when every counted
					// cornerstone shares the first one's column.
					bool allInSameColumn = cellsWithCornerstone.All((Cell c) => c.Position.X == column);

					if (allInSameColumn)
					{
						int cornerstoneScoreBonus = cellsWithCornerstone.Length * The.Config.DeliverCornerstoneScore;

						if (requiredScore <= cornerstoneScoreBonus)
						{
							IntVector2? targetPosition = default(IntVector2?);

							// Rows are scanned from 8 down to 0, so the target found is the one
							// with the largest Y in the column, the one furthest in the Down
							// direction (Down increases y).
							for (int row = 8; row >= 0; row--)
							{
								Cell targetCell = Board.GetCell(column, row);

								if (targetCell != null && targetCell.cornerstoneTarget)
								{
									targetPosition = targetCell.Position;

									break;
								}
							}

							if (targetPosition.HasValue)
							{
								// The highlight covers the whole column from row 0 to row 8, not
								// just the cornerstones.
								cells = new List<IntVector2[]>()
								{
									EnumerateCells(new IntVector2(column, 0), new IntVector2(column, 8)).Select((Cell c) => c.Position).ToArray()
								};
								powerUp = PowerUpType.Waterfall;

								return true;
							}
						}
					}
				}
			}

			if (actualPowerUps.Contains(PowerUpType.SonicWave) && currentGoal == GoalType.Cornerstone && requiredGoal >= 2)
			{
				List<Cell> cornerstoneCells = new List<Cell>();
				// Only cornerstones on cells whose blocked value is 0 are tried for SonicWave.
				IEnumerable<Cell> cornerstoneMarbleCells = EnumerateCells().Where((Cell c) => c.Item != null && c.Item.kind == ItemKind.Cornerstone && c.blocked == 0);
				// A set is used because the column paths of stacked cornerstones overlap, and each
				// position should be highlighted once.
				HashSet<IntVector2> intVectors = new HashSet<IntVector2>();

				foreach (var cornerstoneMarbleCell in cornerstoneMarbleCells)
				{
					var hasTarget = false;
					var hasObstruction = false;
					// Up to three non-cornerstone items may lie between cornerstones. From a
					// cornerstone at y=2, ordinary items at y=3, 4 and 5 take the budget to 0, and
					// a fourth at y=6 takes it to -1, which marks an obstruction.
					var maxSkipCount = 3;
					List<IntVector2> columnCells = new List<IntVector2>();

					// The walk starts on the cornerstone's own cell, so that cell resets the
					// budget to 3 unless it is already a target.
					for (int y = cornerstoneMarbleCell.Position.Y; y <= 8; y++)
					{
						Cell pathCell = Board.GetCell(cornerstoneMarbleCell.Position.X, y);

						// An empty or missing cell ends the path as obstructed.
						if (pathCell == null || pathCell.Item == null)
						{
							hasObstruction = true;

							break;
						}

						// The position is recorded before the target test, so the target cell
						// itself is part of the highlighted path.
						columnCells.Add(new IntVector2(cornerstoneMarbleCell.Position.X, y));

						if (pathCell.cornerstoneTarget)
						{
							hasTarget = true;

							break;
						}

						if (pathCell.Item.kind == ItemKind.Cornerstone)
						{
							maxSkipCount = 3;
						}
						else
						{
							maxSkipCount--;

							if (maxSkipCount < 0)
							{
								hasObstruction = true;

								break;
							}
						}
					}

					// Only cornerstones whose path reaches a target are counted, and only their
					// paths are highlighted.
					if (hasTarget && !hasObstruction)
					{
						foreach (var columnCell in columnCells)
						{
							intVectors.Add(columnCell);
						}

						cornerstoneCells.Add(cornerstoneMarbleCell);
					}
				}

				// The number of deliverable cornerstones must meet the goal, and their
				// DeliverCornerstoneScore total must cover the missing score.
				if (cornerstoneCells.Count >= requiredGoal && requiredScore <= cornerstoneCells.Count * The.Config.DeliverCornerstoneScore)
				{
					cells = new List<IntVector2[]>
					{
						intVectors.ToArray()
					};
					powerUp = PowerUpType.SonicWave;

					return true;
				}
			}

			if (actualPowerUps.Contains(PowerUpType.Wind)
				&& currentGoal == GoalType.Cornerstone
				&& requiredGoal == 1
				&& requiredScore <= The.Config.DeliverCornerstoneScore)
			{
				var cornerstoneCells = EnumerateCells()
					.Where(c =>
						c.Item != null
						&& c.Item.kind == ItemKind.Cornerstone
						&& !c.IsIce
						&& c.blocked == 0);

				if (cornerstoneCells.Any())
				{
					var cornerstoneTargetCells = EnumerateCells().Where(c => c.cornerstoneTarget);
					// The highlight lists the qualifying cornerstones first, then every
					// cornerstone target on the board.
					var enumerator = cornerstoneCells.Concat(cornerstoneTargetCells).Select(c => c.Position);
					cells = new List<IntVector2[]> { enumerator.ToArray() };

					powerUp = PowerUpType.Wind;

					return true;
				}
			}

			if (actualPowerUps.Contains(PowerUpType.Shovel))
			{
				// Tech, Sci, Art and Trash goals use this constant, so Shovel is offered for them
				// only when no score is missing at all.
				const int minScoreToDestroyArmour = 0;

				switch (currentGoal)
				{
					case GoalType.Tile:
					{
						if (requiredGoal == 1 && requiredScore <= The.Config.DestroyArmourScore)
						{
							var cellsOnArmor = new List<IntVector2>();

							foreach (var cell in EnumerateCells())
							{
								// Cells whose blocked value is 4 to 6, cells with a chain level of
								// 1 and lock-blocked cells are excluded, even when their armour is
								// 1.
								var hasIce = cell.blocked >= 4 && cell.blocked <= 6;
								var hasTopChain = cell.GetChainLevel() == 1;

								if (cell.armour == 1 && !hasTopChain && !hasIce && !cell.BlockedByLock)
								{
									cellsOnArmor.Add(cell.Position);
								}
							}

							// Shovel is offered only when exactly one armour cell qualifies, since
							// a single tile must finish the goal.
							if (cellsOnArmor.Count == 1)
							{
								cells = new List<IntVector2[]>()
								{
									cellsOnArmor.ToArray()
								};
								powerUp = PowerUpType.Shovel;

								return true;
							}
						}

						break;
					}
					case GoalType.Cornerstone:
					{
						if (requiredGoal == 1 && requiredScore <= The.Config.DeliverCornerstoneScore)
						{
							// Cornerstone shovel targets come from the fall-chain search, and the
							// filter accepts only positions the board allows the shovel on.
							var cell = GetCornerstoneGoalCompletionTarget(p => Board.CanApplyShovelTo(p), null);

							if (cell != null)
							{
								var tmpCells = new List<IntVector2[]>();
								tmpCells.Add(new IntVector2[] { cell.Position });
								cells = tmpCells;
								powerUp = PowerUpType.Shovel;

								return true;
							}
						}

						break;
					}
					case GoalType.Tech:
					case GoalType.Sci:
					case GoalType.Art:
					{
						if (requiredGoal == 1 && requiredScore == minScoreToDestroyArmour)
						{
							cells = new List<IntVector2[]>
							{
								GetCellsForGoal(currentGoal).ToArray()
							};
							powerUp = PowerUpType.Shovel;

							return true;
						}

						break;
					}
					case GoalType.MatchAround:
					{
						if (requiredGoal == 1 && requiredScore <= The.Config.DestroyMatchAroundScore)
						{
							// Only match-arounds within two levels of their final level are
							// considered.
							var matcharounds = Board.MatchArounds.Where(m => m.NumLevels - m.Level <= 2).ToList();

							if (matcharounds.Count > 0)
							{
								cells = new List<IntVector2[]>
								{
									matcharounds
										.SelectMany(m => m.Cells())
										.Where((IntVector2 c) =>
										{
											Cell cell = Board.GetCell(c);

											// A cell stays highlighted while either its horizontal
											// or its vertical side is still unbroken.
											return !cell.MatchAroundHorzBroken || !cell.MatchAroundVertBroken;
										})
										.ToArray()
								};

								if (cells.Count == 1)
								{
									powerUp = PowerUpType.Shovel;

									return true;
								}
							}
						}

						break;
					}
					case GoalType.LineBomb:
					{
						var lineBombPositions = GetCellsForGoal(GoalType.LineBomb).ToArray();

						if (lineBombPositions.Length != 0)
						{
							// For each line bomb, the predicted fire chain is reduced to its
							// longest run of horizontal or vertical bomb fires. A chain is kept
							// only if it alone covers the missing score and the fire count the
							// goal needs, and the highlight lists where each kept chain starts.
							var cellsWithChain = (from p in lineBombPositions
												  select RoughlyPredictBonusFire(Board.GetCell(p), null) into l select FindLongestBonusChain(l, (BonusType b) => b == BonusType.HorizontalBomb || b == BonusType.VerticalBomb)
												 into c
												  where c != null && c.Score >= requiredScore && c.Fires >= requiredGoal
												  select c).ToArray();

							if (cellsWithChain.Length != 0)
							{
								cells = new List<IntVector2[]>
								{
									cellsWithChain.Select((Chain c) => c.InitialPosition).ToArray()
								};
								powerUp = PowerUpType.Shovel;

								return true;
							}
						}

						break;
					}
					case GoalType.AreaBomb:
					{
						var areaBombPositions = GetCellsForGoal(GoalType.AreaBomb).ToArray();

						if (areaBombPositions.Length != 0)
						{
							// This works like the line-bomb case, but it counts only area-bomb
							// fires.
							var cellsWithChain = (from p in areaBombPositions
												  select RoughlyPredictBonusFire(Board.GetCell(p), null) into l select FindLongestBonusChain(l, (BonusType b) => b == BonusType.AreaBomb)
												 into c where c != null && c.Score >= requiredScore && c.Fires >= requiredGoal
												  select c).ToArray();

							if (cellsWithChain.Length != 0)
							{
								cells = new List<IntVector2[]>
								{
									cellsWithChain.Select((Chain c) => c.InitialPosition).ToArray()
								};
								powerUp = PowerUpType.Shovel;

								return true;
							}
						}

						break;
					}
					case GoalType.Ice:
					{
						if (requiredGoal == 1 && requiredScore <= The.Config.EffectiveDestroyIceScore)
						{
							var cellsOnIce = new List<IntVector2>();

							foreach (Cell iceCell in EnumerateCells())
							{
								// The loop stops at the first cell with blocked value 7 that the
								// shovel can be applied to, so at most one cell is highlighted.
								if (iceCell.blocked == 7 && Board.CanApplyShovelTo(iceCell.Position))
								{
									cellsOnIce.Add(iceCell.Position);

									break;
								}
							}

							if (cellsOnIce.Count > 0)
							{
								cells = new List<IntVector2[]>
								{
									cellsOnIce.ToArray()
								};
								powerUp = PowerUpType.Shovel;

								return true;
							}
						}

						break;
					}
					case GoalType.Trash:
					{
						if (requiredGoal == 1 && requiredScore == minScoreToDestroyArmour)
						{
							var trashCells = Board.EnumerateCells().Where(c => c
								.Item != null && c.Item.kind == ItemKind.Trash1 && !c.BlockedByLock).Select(c => c.Position).ToArray();

							if (trashCells.Length != 0)
							{
								cells = new List<IntVector2[]>
								{
									trashCells
								};
								powerUp = PowerUpType.Shovel;

								return true;
							}
						}

						break;
					}
					case GoalType.HiddenObject:
					{
						if (requiredGoal == 1)
						{
							// Exactly one hidden object may remain uncollected, and exactly one
							// armoured cell may cover it.
							var hiddenObjects = Board.HiddenObjects.Where(o => !o.Collected).ToArray();

							if (hiddenObjects.Length == 1)
							{
								var hiddenObject = hiddenObjects[0];
								var cellsWithinBounds = EnumerateCells(hiddenObject.CellMin, hiddenObject.CellMax);
								var cellsOnArmor = cellsWithinBounds.Where(c => c.armour >= 1).ToArray();

								if (cellsOnArmor.Length == 1)
								{
									var cellOnArmor = cellsOnArmor[0];
									var cellsWithItem = cellsWithinBounds.Where(c => c.Item != null);

									if (cellOnArmor.armour == 1 && !cellOnArmor.BlockedByLock && cellOnArmor.GetChainLevel() != 1
										&& !cellOnArmor.IsIce && !cellOnArmor.IsRegeneratingSticker)
									{
										// The estimate is one armour destruction plus a marble
										// kill for each item inside the object's bounds. With four
										// items this gives DestroyArmourScore + 4 ×
										// BonusKillMarbleScore.
										var scoreToDestroy = The.Config.DestroyArmourScore + cellsWithItem.Count() * The.Config.BonusKillMarbleScore;

										if (requiredScore <= scoreToDestroy)
										{
											cells = new List<IntVector2[]>()
											{
												new IntVector2[] { cellsOnArmor[0].Position }
											};
											powerUp = PowerUpType.Shovel;

											return true;
										}
									}
								}
							}
						}

						break;
					}
					case GoalType.BlockerBomb:
					{
						if (requiredGoal == 1)
						{
							// A blocker bomb qualifies when it is unlocked, not ice and has a
							// chain level of 0 or less. If some score is still missing, the chain
							// level must be exactly 0 and DestroyIceScore must cover that missing
							// score.
							var bombPositions = EnumerateCells().Where(c => c.Item != null
								&& c.Item.kind == ItemKind.BlockerBomb
								&& !c.BlockedByLock
								&& !c.IsIce
								&& c.GetChainLevel() <= 0
								&& (requiredScore == 0 || (c.GetChainLevel() == 0 && requiredScore - The.Config.DestroyIceScore <= 0))).Select(c => c.Position).ToArray();

							if (bombPositions.Length != 0)
							{
								cells = new List<IntVector2[]>
								{
									bombPositions
								};
								powerUp = PowerUpType.Shovel;

								return true;
							}
						}

						break;
					}
					case GoalType.Desert:
					{
						if (requiredGoal == 1 && requiredScore == 0f)
						{
							cells = new List<IntVector2[]>
							{
								GetCellsForGoal(GoalType.Desert).ToArray()
							};
							powerUp = PowerUpType.Shovel;

							return true;
						}

						break;
					}
				}

				// Marble goals reach this check after the switch, which has no case for them, so
				// their goal cells are highlighted once both remaining amounts are exactly zero
				// score and one item.
				if (currentGoal.IsMarbleGoal() && requiredScore == 0f && requiredGoal == 1)
				{
					cells = new List<IntVector2[]>
					{
						GetCellsForGoal(currentGoal).ToArray()
					};
					powerUp = PowerUpType.Shovel;

					return true;
				}
			}

			// Oasis is considered only after the level has failed more than twice, and it targets
			// cells whose blocked value is -3.
			if (actualPowerUps.Contains(PowerUpType.Oasis) && info.failCount > 2)
			{
				Cell[] oasisCells = EnumerateCells().Where((Cell c) => c.blocked == -3).ToArray();

				if (oasisCells.Length != 0)
				{
					cells = new List<IntVector2[]>
					{
						oasisCells.Select((Cell c) => c.Position).ToArray()
					};
					powerUp = PowerUpType.Oasis;

					return true;
				}
			}

			return false;

		}

		/// <summary>
		/// Runs the single-cornerstone search on each cornerstone separately and returns a cell
		/// only when every one of them yields the same target position. It returns null as soon as
		/// one yields nothing or a different cell, and also when there are no cornerstones at all.
		/// </summary>
		private Cell GetAllCornerstonesGoalCompletionTarget(Func<IntVector2, bool> filter, IEnumerable<Cell> enumerable = null)
		{
			var enumerator = enumerable ?? EnumerateCells();
			var cornerstoneCells = enumerator
				.Where((Cell c) => c.Item != null && c.Item.kind == ItemKind.Cornerstone);
			Cell targetCell = null;

			foreach (var cornerstoneCell in cornerstoneCells)
			{
				var cell = GetCornerstoneGoalCompletionTarget(filter, new List<Cell>() { cornerstoneCell });

				if (cell != null)
				{
					if (targetCell == null)
					{
						targetCell = cell;
					}
					else if (!targetCell.Position.Equals(cell.Position))
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}

			return targetCell;
		}

		/// <summary>
		/// Takes the first cornerstone in enumeration order and follows fall directions through the
		/// run of cornerstone cells after it. It stops at the first non-cornerstone, chained, ice
		/// or locked cell, or at the board edge. The cell where it stops decides the result, and
		/// GetBoosterWinCell is the fallback.
		/// </summary>
		private Cell GetCornerstoneGoalCompletionTarget(Func<IntVector2, bool> filter, IEnumerable<Cell> enumerable = null)
		{
			Cell topCornerstoneCell = null;
			var enumerator = enumerable ?? EnumerateCells();

			foreach (var cell in enumerator)
			{
				if (cell.Item != null && cell.Item.kind == ItemKind.Cornerstone)
				{
					topCornerstoneCell = cell;

					break;
				}
			}

			if (topCornerstoneCell != null)
			{
				int x = topCornerstoneCell.Position.X;
				int y = topCornerstoneCell.Position.Y;
				Cell nextCell;
				Direction fallDirection = topCornerstoneCell.FallDirection;

				// The first step moves one cell away from the top cornerstone in its fall
				// direction; Down adds 1 to y and Up subtracts 1.
				switch (fallDirection)
				{
					case Direction.Down:
					{
						y++;
						break;
					}
					case Direction.Left:
					{
						x--;
						break;
					}
					case Direction.Right:
					{
						x++;
						break;
					}
					case Direction.Up:
					{
						y--;
						break;
					}
				}

				while (Board.IsCellWithinBoard(x, y))
				{
					Cell chainCell = Board.GetCell(x, y);

					if (chainCell == null || chainCell.Item == null || chainCell.Item.kind != ItemKind.Cornerstone || chainCell.BlockedByChain ||
						chainCell.IsIce || chainCell.BlockedByLock)
					{
						break;
					}

					// Each cornerstone in the run uses its own fall direction, so the walk can
					// turn where the directions change.
					fallDirection = chainCell.FallDirection;

					switch (fallDirection)
					{
						case Direction.Down:
						{
							y++;
							break;
						}
						case Direction.Left:
						{
							x--;
							break;
						}
						case Direction.Right:
						{
							x++;
							break;
						}
						case Direction.Up:
						{
							y--;
							break;
						}
					}
				}

				// A walk that left the board leaves nextCell null, which is what the target check
				// below looks for.
				if (Board.IsCellWithinBoard(x, y))
				{
					nextCell = Board.GetCell(x, y);
				}
				else
				{
					nextCell = null;
				}

				// When the run reaches the board edge and the top cornerstone already sits on a
				// target, that cornerstone is returned, provided its chain level is 0 or its
				// blocked value is 7.
				if (nextCell == null && topCornerstoneCell.cornerstoneTarget)
				{
					if (topCornerstoneCell.GetChainLevel() == 0 || topCornerstoneCell.blocked == 7)
					{
						return topCornerstoneCell;
					}
				}

				if (nextCell != null && topCornerstoneCell.blocked == 0)
				{
					// Any of these conditions blocks delivery and returns null: armour above 1, a
					// chain level of 1, ice with a higher visual state or a foreign item, trash
					// above level 1, a lock, or a wall in the top cornerstone's fall direction.
					if (nextCell.armour > 1 || nextCell.GetChainLevel() == 1 ||
						(nextCell.IsIce &&
						((nextCell.iceVisualState > 1) ||
						 (nextCell.Item != null && nextCell.Item.kind != ItemKind.Cornerstone))) ||
						 ((nextCell.Item != null) &&
						 (Item.GetTrashLevel(nextCell.Item.kind) > 1 ||
						 (nextCell.BlockedByLock ||
						 Board.IsWallOnDirection(topCornerstoneCell.Position, topCornerstoneCell.FallDirection, Match.Board.WallDetectionMode.Default)))))
					{
						return null;
					}

					// The landing cell is returned only if it is a target and the caller's filter
					// accepts its position.
					if (nextCell.cornerstoneTarget && filter.Invoke(nextCell.Position))
					{
						return nextCell;
					}
				}

				// If no direct target was found or accepted, GetBoosterWinCell decides from the
				// top cornerstone.
				Cell result = GetBoosterWinCell(topCornerstoneCell);

				return result;
			}

			return null;
		}

		private Cell GetCellInFallDirection(Cell cell, IntVector2 direction)
		{
			var position = cell.Position + direction;

			// Returns null for positions that IsValidCell rejects, which ends the path walk in
			// EnumerateCornerstoneValidPathCells.
			return Board.IsValidCell(position) ? Board.GetCell(position) : null;
		}

		/// <summary>
		/// Returns true only if the fall path reaches a target and every cell before it is
		/// destroyable by a booster. pathCells holds the cells visited, ending with the target on
		/// success.
		/// </summary>
		private bool EnumerateCornerstoneValidPathCells(Cell cornerstoneCell, out List<Cell> pathCells)
		{
			pathCells = new List<Cell>();

			IntVector2 fallDirection = DirectionHelpers.ToIntVector(cornerstoneCell.FallDirection);

			// A wall directly in the fall direction fails the path before any cell is visited.
			if (Board.IsWallOnDirection(cornerstoneCell.Position, fallDirection, Match.Board.WallDetectionMode.Default))
			{
				return false;
			}

			Cell nextInPath = GetCellInFallDirection(cornerstoneCell, fallDirection);

			while (nextInPath != null)
			{
				pathCells.Add(nextInPath);

				// The target is checked before destroyability, so a target cell passes whatever it
				// holds.
				if (nextInPath.cornerstoneTarget)
				{
					return true;
				}

				if (!IsDestroyableWithBooster(nextInPath, fallDirection))
				{
					return false;
				}

				nextInPath = GetCellInFallDirection(nextInPath, fallDirection);
			}

			// Leaving the board without meeting a target means no valid path.
			return false;
		}

	}
}

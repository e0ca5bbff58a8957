/*
 * Builds the candidate lists of power-up highlights for the game screen and implements the
 * condition methods that decide whether a power-up should be suggested and which board cells to
 * mark. Every condition shares one signature: it takes the available power-ups, the incomplete
 * goals, the remaining count per goal, the remaining score and the turns left, and it writes out a
 * list of position arrays plus a direction. The list builders pair each power-up type with its
 * condition. Older entries also carry a priority from powerUpHighlightConfig, and newer entries
 * point at static conditions in GameScreenHighlights. On a long board that is not yet in its last
 * area, the list builders leave out the board-wide entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;
using Match.Events;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// True when exactly one goal is left, or when two are left and one of them is Score. For
		/// example, [Score, Ice] gives true, [Ice, Desert] gives false, and [Score] alone also
		/// gives true.
		/// </summary>
		private bool HasOnlyOneGoalOrHasScoreGoal(List<GoalType> incompleteGoals)
		{
			return incompleteGoals.Count == 1
				|| incompleteGoals.Contains(GoalType.Score) && incompleteGoals.Count == 2;
		}

		/// <summary>
		/// Runs only the frozen-time condition outside the prioritized lists. On success, powerUp
		/// is set to FrozenTime. Otherwise powerUp is null and the method returns false.
		/// </summary>
		bool TryHighlightFreezeTime(out PowerUpType? powerUp)
		{
			// Clamped at zero so a score already past the goal does not go negative. For example,
			// a scoreGoal of 5000 with Board.Score at 5200 gives -200, which is clamped to 0.
			float requiredScore = Mathf.Clamp(info.scoreGoal - Board.Score, 0, float.PositiveInfinity);
			var incompleteGoalsList = goalIncomplete.ToList();
			var goalScoresCopy = goalScores;

			var freezeTimeHighlight = new PowerUpHighlightInfo(
				PowerUpType.FrozenTime,
				powerUpHighlightConfig.FrozenTimePriority,
				FrozenTimeHighlightCondition);


			// The condition's cell and direction outputs are not needed here, so both are
			// discarded.
			bool isAvailable = freezeTimeHighlight.Condition(availablePowerUps,
				incompleteGoalsList,
				goalScoresCopy,
				requiredScore,
				GetTurnsLeft(),
				out _,
				out _);

			if (isAvailable)
			{
				powerUp = freezeTimeHighlight.PowerUp;
				return true;
			}

			powerUp = null;
			return false;
		}

		/// <summary>
		/// Seven entries are always present. Shuffle and Oasis are added only off long boards or in
		/// the last long-board area, and Stripes is further gated inside that same branch.
		/// </summary>
		private List<NewPowerUpHighlightInfo> GetSimplifyingBoardHighlights()
		{
			var list = new List<NewPowerUpHighlightInfo>
			{
				new NewPowerUpHighlightInfo(PowerUpType.Shovel, GameScreenHighlights.SimplifyingShovelHighlightCondition),
				new NewPowerUpHighlightInfo(PowerUpType.Earthquake, GameScreenHighlights.SimplifyingEarthquakeHighlightCondition),
				new NewPowerUpHighlightInfo(PowerUpType.BombFreeze, GameScreenHighlights.SimplifyingBombFreezeHighlightCondition), 
				new NewPowerUpHighlightInfo(PowerUpType.Waterfall, GameScreenHighlights.SimplifyingWaterfallHighlightCondition), 
				new NewPowerUpHighlightInfo(PowerUpType.SonicWave, GameScreenHighlights.SimplifyingSonicWaveHighlightCondition), 
				new NewPowerUpHighlightInfo(PowerUpType.ColorBomb, GameScreenHighlights.SimplifyingColorBombHighlightCondition), 
				new NewPowerUpHighlightInfo(PowerUpType.Wind, GameScreenHighlights.SimplifyingWindHighlightCondition), 
			};


			if (!Board.IsLongboard || Board.IsOnLastLongboardArea())
			{
				list.Add(new NewPowerUpHighlightInfo(
					PowerUpType.Shuffle,
					GameScreenHighlights.SimplifyingShuffleHighlightCondition));

				list.Add(new NewPowerUpHighlightInfo(
					PowerUpType.Oasis,
					GameScreenHighlights.SimplifyingOasisHighlightCondition));

				var isStripesHighlightedAvailable = false;
				// The loop stops at the first stripes event that allows the highlight. With no
				// such event, the flag stays false.
				foreach (var highlightEvent in The.EventManager.Events.OfType<IStripesHighlightEvent>())
				{
					if (highlightEvent.ShouldGameScreenBeAbleToHighlightStripes())
					{
						isStripesHighlightedAvailable = true;
						break;
					}
				}

				// Because && binds tighter than ||, either testing flag alone adds Stripes,
				// regardless of the event check or whether the stripes highlight was already
				// shown.
				if (isStripesHighlightedAvailable && !WasStripesHighlightShown || IsMatch3TestingRunning || Testing)
				{
					list.Add(new NewPowerUpHighlightInfo(
						PowerUpType.Stripes,
						GameScreenHighlights.SimplifyingStripesHighlightConditionNew));
				}
			}

			return list;
		}


		/// <summary>
		/// Returns nine new-style entries without priorities. On a long board before its last area
		/// it returns an empty list, so no entry from this list can be offered there.
		/// </summary>
		private List<NewPowerUpHighlightInfo> GetNewPowerUpHighlightInfos()
		{
			if (!Board.IsLongboard || Board.IsOnLastLongboardArea())
			{
				return new List<NewPowerUpHighlightInfo>
				{
					new NewPowerUpHighlightInfo(
						PowerUpType.Shovel,
						GameScreenHighlights.ShovelHighlightConditionNew),

					new NewPowerUpHighlightInfo(
						PowerUpType.Wind,
						GameScreenHighlights.WindResourceAndMarbleGoalHighlightConditionNew),

					new NewPowerUpHighlightInfo(
						PowerUpType.Earthquake,
						GameScreenHighlights.EarthquakeHighlightConditionNew),

					new NewPowerUpHighlightInfo(
						PowerUpType.Waterfall,
						GameScreenHighlights.WaterfallHighlightConditionCornerstoneNew),

					new NewPowerUpHighlightInfo(
						PowerUpType.SonicWave,
						GameScreenHighlights.SonicWaveHighlightConditionCornerstoneNew),

					new NewPowerUpHighlightInfo(
						PowerUpType.Sunshine,
						GameScreenHighlights.SunshineHighlightConditionNew),

					new NewPowerUpHighlightInfo(
						PowerUpType.Cloud,
						GameScreenHighlights.CloudHighlightConditionNew),

					new NewPowerUpHighlightInfo(
						PowerUpType.ColorBomb,
						GameScreenHighlights.ColorBombHighlightConditionNew),

					new NewPowerUpHighlightInfo(
						PowerUpType.Stripes,
						GameScreenHighlights.StripesHighlightConditionNew),
				};
			}

			return new List<NewPowerUpHighlightInfo>();
		}

		/// <summary>
		/// Wind and ColorBomb each appear twice, with different conditions sharing the same
		/// configured priority.
		/// </summary>
		private List<PowerUpHighlightInfo> GetPowerUpHighlightInfos()
		{
			return new List<PowerUpHighlightInfo>
			{
				new PowerUpHighlightInfo(
					PowerUpType.Shovel,
					powerUpHighlightConfig.ShovelPriority,
					ShovelHighlightCondition),

				new PowerUpHighlightInfo(
					PowerUpType.Earthquake,
					powerUpHighlightConfig.EarthquakePriority,
					EarthquakeHighlightContidion),

				new PowerUpHighlightInfo(
					PowerUpType.Wind,
					powerUpHighlightConfig.WindPriority,
					WindCornerstoneHighlightCondition),

				new PowerUpHighlightInfo(
					PowerUpType.Wind,
					powerUpHighlightConfig.WindPriority,
					WindResourceAndMarbleGoalHighlightCondition),

				new PowerUpHighlightInfo(
					PowerUpType.Waterfall,
					powerUpHighlightConfig.WaterfallPriority,
					WaterfallHighlightCondition),

				new PowerUpHighlightInfo(
					PowerUpType.ColorBomb,
					powerUpHighlightConfig.ColorBombPriority,
					ColorBombResourceAndMarbleGoalHighlightCondition),

				new PowerUpHighlightInfo(
					PowerUpType.ColorBomb,
					powerUpHighlightConfig.ColorBombPriority,
					ColorBombHighlightCondition),

				new PowerUpHighlightInfo(
					PowerUpType.Cloud,
					powerUpHighlightConfig.CloudPriority,
					CloudHighlightCondition),

				new PowerUpHighlightInfo(
					PowerUpType.BombFreeze,
					powerUpHighlightConfig.BombFreezePriority,
					BombFreezeHighlightCondition),


				new PowerUpHighlightInfo(
					PowerUpType.Sunshine,
					powerUpHighlightConfig.SunshinePriority,
					SunshineHighlightCondition),
			};
		}


		/// <summary>
		/// Requires Wind to be available, the HasOnlyGoalBesidesScoreGoal check for Cornerstone to
		/// pass, exactly one cornerstone still required, and the remaining score to fit within one
		/// cornerstone delivery times the board's score multiplier.
		/// </summary>
		private bool WindCornerstoneHighlightCondition(
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			cellsToHighlight = null;
			direction = null;

			if (availablePowerUps.Contains(PowerUpType.Wind) &&
				HasOnlyGoalBesidesScoreGoal(incompleteGoals, GoalType.Cornerstone) &&
				requiredGoals[GoalType.Cornerstone] == 1 &&
				requiredScore <= The.Config.DeliverCornerstoneScore * Board.ScoreMultiplier)
			{
				// Turns left must lie in 1..WindMovesLeft. For example, with WindMovesLeft 3, five
				// turns left returns false and two turns left continues.
				if (turnsLeft <= 0 || powerUpHighlightConfig.WindMovesLeft < turnsLeft)
				{
					return false;
				}

				// Movable cornerstones are those that are not iced, not blocked and not locked.
				// This query is lazy and is re-evaluated by Any and again by Concat.
				var simpleCells = EnumerateCells().Where(c => c.Item != null && c.Item.kind == ItemKind.Cornerstone && !c.IsIce && c.blocked == 0 && !c.BlockedByLock);
				if (simpleCells.Any())
				{
					// Target cells must be non-empty, unblocked, not iced and not locked. Without
					// at least one target cell, nothing is highlighted.
					var specialCells = EnumerateCells()
										.Where(c => !c.IsEmpty &&
											   c.cornerstoneTarget &&
											   c.blocked == 0 &&
											   !c.IsIce &&
											   !c.BlockedByLock);

					if (specialCells.Any())
					{
						// Cornerstones and targets are merged into a single highlight array, with
						// the cornerstones first.
						cellsToHighlight = new List<IntVector2[]> { { simpleCells.Concat(specialCells).Select(c => c.Position).ToArray() } };
						return true;
					}
				}
			}

			return false;
		}




		/// <summary>
		/// Maps the three resource goals to their level from info. Every other goal maps to -1,
		/// which callers treat as a cost multiplier of 1.
		/// </summary>
		private int GetResourceLevelByGoalType(GoalType goal)
		{
			return goal switch
			{
				GoalType.Art => info.aestheticsLevel,
				GoalType.Sci => info.scienceLevel,
				GoalType.Tech => info.engineeringLevel,
				_ => -1,
			};
		}

		/// <summary>
		/// Suggests Wind when the last non-score goal can be finished by one match of three. The
		/// remaining count must be at most 3 × cost, and the remaining score must fit within one
		/// Match3Score times the multiplier. For example, with cost 2, up to 6 remaining units
		/// qualify.
		/// </summary>
		private bool WindResourceAndMarbleGoalHighlightCondition(
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			// Tries four line shapes in a fixed order and returns the first non-null result from
			// TryFindPossibleMatchInLine.
			List<Cell> TryFindPossibleMatch(Cell cell)
			{
				return TryFindPossibleMatchInLine(cell, 2, 0, 0, 0)
					?? TryFindPossibleMatchInLine(cell, 2, 0, 1, 0)
					?? TryFindPossibleMatchInLine(cell, 0, 2, 0, 0)
					?? TryFindPossibleMatchInLine(cell, 0, 2, 0, 1);
			}

			cellsToHighlight = null;
			direction = null;

			if (availablePowerUps.Contains(PowerUpType.Wind) &&
				HasOnlyMarbleOrResourceGoalBesidesScoreGoal(incompleteGoals) &&
				requiredScore <= The.Config.Match3Score * Board.ScoreMultiplier)
			{
				// Same turn window as the cornerstone Wind check, using WindMovesLeft.
				if (turnsLeft <= 0 || powerUpHighlightConfig.WindMovesLeft < turnsLeft)
				{
					return false;
				}

				var goal = incompleteGoals.First(g => g != GoalType.Score);
				int level = GetResourceLevelByGoalType(goal);

				// A level of -1 (non-resource goal) counts each item as one unit.
				if (requiredGoals[goal] <= 3 * (level == -1 ? 1 : costFromLevel[level]))
				{
					// Only goal cells holding an item that is not iced, blocked or locked count.
					// At least three are needed to form a match.
					var possibleCells = GetCellsForGoal(goal).Select(v => Board.GetCell(v)).Where(c => c.Item != null && !c.IsIce && c.blocked == 0 && !c.BlockedByLock).ToList();
					if (possibleCells.Count >= 3)
					{
						// The first goal cell that yields a possible match wins, and the remaining
						// cells are not tried.
						foreach (var cell in possibleCells)
						{
							var cellsWithoutOne = TryFindPossibleMatch(cell);
							if (cellsWithoutOne != null)
							{
								// Prepends the first candidate goal cell that is not among the
								// returned match cells, so the highlight array starts with that
								// cell and is followed by the match cells.
								cellsWithoutOne.Insert(0, possibleCells.Find(c => !cellsWithoutOne.Contains(c)));
								cellsToHighlight = new()
								{
									cellsWithoutOne.Select(c => c.Position).ToArray()
								};
								return true;
							}
						}
					}
				}
			}

			return false;
		}


		/// <summary>
		/// Suggests Waterfall when every cornerstone sits in one column and each can drop straight
		/// to a target. The fall direction must be unmodified, the turns left must be in
		/// 1..WaterfallMovesLeft, and the remaining score must fit within delivering all
		/// cornerstones.
		/// </summary>
		private bool WaterfallHighlightCondition(
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,

			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			cellsToHighlight = null;
			direction = null;

			if (availablePowerUps.Contains(PowerUpType.Waterfall) &&
				HasOnlyGoalBesidesScoreGoal(incompleteGoals, GoalType.Cornerstone) &&
				!Board.HaveModifiedFallDirection)
			{
				if (turnsLeft <= 0 || powerUpHighlightConfig.WaterfallMovesLeft < turnsLeft)
				{
					return false;
				}

				var cornerstoneCells = EnumerateCells().Where(c => c.Item != null && c.Item.kind == ItemKind.Cornerstone).ToList();

				// More cornerstones required than exist on the board means the goal cannot be
				// finished this way.
				if (requiredGoals[GoalType.Cornerstone] > cornerstoneCells.Count)
				{
					return false;
				}

				if (cornerstoneCells.Any())
				{
					// All cornerstones must share the column of the first one. Otherwise nothing
					// is highlighted.
					var x = cornerstoneCells[0].Position.X;
					var allCellsInOneColumn = cornerstoneCells.All(c => c.Position.X == x);

					if (allCellsInOneColumn)
					{
						// For example, two cornerstones give 2 × DeliverCornerstoneScore ×
						// ScoreMultiplier as the reachable score.
						var scores = cornerstoneCells.Count * The.Config.DeliverCornerstoneScore * Board.ScoreMultiplier;
						if (requiredScore <= scores)
						{
							var path = new List<int>();
							var bakingMoldCellsOnPath = new List<Cell>();

							// Cornerstones are walked from the smallest Y upward. A cornerstone
							// whose row is already in path lies on a column stretch already
							// scanned from an earlier one, so it is skipped.
							foreach (var cell in cornerstoneCells.OrderBy(c => c.Position.Y))
							{
								var startLevel = cell.Position.Y;

								if (!path.Contains(startLevel))
								{
									var result = false;

									// Scans from the cornerstone's row toward Board.Height. Any
									// missing or locked cell aborts the whole condition, not just
									// this cornerstone.
									for (int i = startLevel; i < Board.Height; i++)
									{
										var currentCell = Board.GetCell(x, i);

										if (currentCell == null || currentCell.BlockedByLock) return false;

										// Any blocked value outside the listed set stops the path,
										// unless the cell is a baking mold.
										if (currentCell.blocked != 0
											&& currentCell.blocked != 7
											&& currentCell.blocked != -1
											&& currentCell.blocked != 4
											&& currentCell.blocked != 1
											&& currentCell.blocked != -2
											&& !currentCell.IsBakingMold) return false;

										// These three item kinds, and any trash other than Trash1,
										// also stop the path.
										if (currentCell.Item != null
											&& (currentCell.Item.kind == ItemKind.BlockerBomb
											|| currentCell.Item.kind == ItemKind.FlashBomb
											|| currentCell.Item.kind == ItemKind.PlasmaBall))
											return false;

										if (currentCell.Item != null && currentCell.Item.IsTrash && currentCell.Item.kind != ItemKind.Trash1)
											return false;

										// Baking-mold cells are recorded once each, so the mold
										// check below can see which mold cells the path covers.
										if (currentCell.IsBakingMold && !bakingMoldCellsOnPath.Contains(currentCell))
											bakingMoldCellsOnPath.Add(currentCell);

										path.Add(i);

										// On reaching a target, every distinct mold touched must
										// have all its unfilled cells on the path, each with at
										// most one blocker hit point. Otherwise the condition
										// fails.
										if (currentCell.cornerstoneTarget)
										{
											if (bakingMoldCellsOnPath.Any())
											{
												foreach (var bakingMold in bakingMoldCellsOnPath.Select(c => c.BakingMold).Distinct())
												{
													var allCellsFilled = Board.GetAllUnfilledBakingMoldCells(bakingMold)
														.All(c => bakingMoldCellsOnPath.Contains(c) && c.GetBlockerHitPoints() <= 1);

													if (!allCellsFilled)
														return false;
												}
											}

											result = true;

											break;
										}
										else
										{
											// Between rows, only no wall or a Level1 wall below
											// lets the scan continue. Any other wall fails the
											// condition.
											var levelBelowWall = Board.GetWallBelow(currentCell.Position);

											if (levelBelowWall == Wall.None || levelBelowWall == Wall.Level1)
												continue;

											return false;
										}
									}

									// Reaching the bottom without meeting a target leaves result
									// false, which fails the whole condition.
									if (!result)
										return false;
								}
							}

							// Highlights every cornerstone position, including those skipped
							// because they were already on a scanned path.
							cellsToHighlight = new List<IntVector2[]> { { cornerstoneCells.Select(c => c.Position).ToArray() } };
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Suggests ColorBomb for the last non-score goal when the matching cells, excluding chain
		/// level 1, can cover both the remaining count and the remaining score. For example, four
		/// cells with cost 1 cover up to four remaining units and 4 × BonusKillMarbleScore ×
		/// multiplier points.
		/// </summary>
		private bool ColorBombResourceAndMarbleGoalHighlightCondition(
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			cellsToHighlight = null;
			direction = null;

			if (availablePowerUps.Contains(PowerUpType.ColorBomb) && HasOnlyMarbleOrResourceGoalBesidesScoreGoal(incompleteGoals))
			{
				// Turns left must lie in 1..ColorBombMovesLeft.
				if (turnsLeft <= 0 || powerUpHighlightConfig.ColorBombMovesLeft < turnsLeft)
				{
					return false;
				}

				var goal = incompleteGoals.First(g => g != GoalType.Score);


				var possibleCells = GetCellsForGoal(goal)
					.Select(v => Board.GetCell(v))
					.Where(c => c.GetChainLevel() != 1)
					.Select(p => p.Position)
					.ToArray();

				int level = GetResourceLevelByGoalType(goal);

				if (requiredGoals[goal] <= possibleCells.Length * (level == -1 ? 1 : costFromLevel[level]) &&
					requiredScore <= The.Config.BonusKillMarbleScore * possibleCells.Length *
					Board.ScoreMultiplier)
				{
					cellsToHighlight = new List<IntVector2[]> { possibleCells };
					return true;
				}
			}


			return false;
		}

		/// <summary>
		/// Unlike the other turn checks, this one has no lower bound: any turnsLeft up to
		/// ColorBombMovesLeft passes, including zero. More than one non-score goal fails at once.
		/// </summary>
		private bool ColorBombHighlightCondition(
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,

			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			cellsToHighlight = null;
			direction = null;


			if (availablePowerUps.Contains(PowerUpType.ColorBomb) && turnsLeft <= powerUpHighlightConfig.ColorBombMovesLeft)
			{
				var incompleteGoalsWithoutScore = incompleteGoals.Where(g => g != GoalType.Score);

				if (incompleteGoalsWithoutScore.Count() > 1)
				{
					return false;
				}

				int neededScores = 0;
				int givenScores = 0;
				var rightCells = new List<IntVector2>();

				// Ensures only one of Generator or WrappedCandy is processed. A second such goal
				// with a positive count returns false.
				var generatorAndMarbleAlreadyVerified = false;

				foreach (var goal in incompleteGoals)
				{
					var count = requiredGoals[goal];

					switch (goal)
					{
						case GoalType.Generator:
							if (count > 0 && generatorAndMarbleAlreadyVerified)
							{
								return false;
							}

							neededScores += count;

							// Generator cells count only when they exist and their chain level is
							// below 1. Fewer such cells than the remaining count fails.
							var possibleGeneratorCells = GetCellsForGoal(goal)
								.Select(p => Board.GetCell(p))
								.Where(c => c != null && c.GetChainLevel() < 1);

							if (possibleGeneratorCells.Count() < count) 
								return false;

							
							// Generators add no score to givenScores, so any remaining score above
							// zero makes the final comparison fail.
							rightCells.AddRange(possibleGeneratorCells.Select(c => c.Position));
							
							generatorAndMarbleAlreadyVerified = true;

							break;

						case GoalType.WrappedCandy:
							if (count > 0 && generatorAndMarbleAlreadyVerified)
							{
								return false;
							}

							neededScores += count;

							var candies = GetCellsForGoal(goal);

							// Every wrapped-candy cell must be unblocked, unlocked and at health 1
							// or less. Otherwise the bomb could not clear them all.
							if (candies.Select(p => Board.GetCell(p)).Any(c => c.blocked != 0 || c.BlockedByLock || c.Item.WrappedCandy.Health > 1))
							{
								return false;
							}

							rightCells.AddRange(candies);
							// For example, three candies give 3 × ScoresForHit × ScoreMultiplier
							// toward the remaining score.
							givenScores += candies.Count() * WrappedCandy.ScoresForHit * Board.ScoreMultiplier;

							generatorAndMarbleAlreadyVerified = true;

							break;
							
						case GoalType.Score:
							break;

						// Any goal type other than Generator, WrappedCandy or Score rules the
						// suggestion out.
						default:
							return false;
					}
				}

				// The cells are assigned before the score check, so a false result can still carry
				// a non-null cell list.
				cellsToHighlight = new List<IntVector2[]> { rightCells.ToArray() };
				return requiredScore <= givenScores;
			}


			return false;
		}

		/// <summary>
		/// Suggests Cloud when Desert is the only goal besides Score, its remaining count is within
		/// CloudDesertTilesLeft, and no score is still needed. No turn window applies to this
		/// condition.
		/// </summary>
		private bool CloudHighlightCondition(
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			cellsToHighlight = null;
			direction = null;

			if (availablePowerUps.Contains(PowerUpType.Cloud) && HasOnlyGoalBesidesScoreGoal(incompleteGoals, GoalType.Desert) &&
				requiredGoals[GoalType.Desert] <= powerUpHighlightConfig.CloudDesertTilesLeft)
			{
				// Despite its name, this array holds the positions of the desert goal cells.
				var cornerstoneCells = GetCellsForGoal(GoalType.Desert).ToArray();
				
				if (requiredScore <= 0)
				{
					cellsToHighlight = new List<IntVector2[]> { cornerstoneCells };
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Ignores all goal arguments and turns. It suggests FrozenTime only outside the won
		/// states, when the power-up is available and timeLimit has fallen to FrozenTimeSecondsLeft
		/// or below.
		/// </summary>
		private bool FrozenTimeHighlightCondition(
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			direction = null;

			bool highlightDependingOnGameState = state switch
			{
				State.Won or State.WonConvertTurnsOrTime or State.WonFinishPowerUps => false,
				_ => true,
			};

			if (!highlightDependingOnGameState)
			{
				cellsToHighlight = null;
				return false;
			}

			cellsToHighlight = null;

			if (availablePowerUps.Contains(PowerUpType.FrozenTime) && timeLimit <= powerUpHighlightConfig.FrozenTimeSecondsLeft)
			{
				// One empty array marks success without pointing at any board cell.
				cellsToHighlight = new List<IntVector2[]> { Array.Empty<IntVector2>() };
				return true;
			}

			return false;
		}

		/// <summary>
		/// Suggests BombFreeze whenever some countdown item has between 1 and BombFreezeTicksLeft
		/// ticks left and its cell is not locked by the long board. Goals, score and turns are not
		/// checked.
		/// </summary>
		private bool BombFreezeHighlightCondition(
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			cellsToHighlight = null;
			direction = null;


			if (availablePowerUps.Contains(PowerUpType.BombFreeze))
			{
				var bombCells = EnumerateCells()
					.Where(c =>
						c.Item != null
						&& c.Item.turnLimit > 0
						&& c.Item.turnsLeft > 0
						&& c.Item.turnsLeft <= powerUpHighlightConfig.BombFreezeTicksLeft && !c.isLockedByLongboard)
					.Select(c => c.Position)
					.ToArray();

				if (bombCells.Length > 0)
				{
					cellsToHighlight = new List<IntVector2[]> { bombCells };
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Suggests Sunshine when Ice is the only goal besides Score and turns left are in
		/// 1..SunshineMovesLeft. The cells with blocked equal to 7 must number at least the
		/// remaining Ice count, and their EffectiveDestroyIceScore total times the multiplier must
		/// cover the remaining score.
		/// </summary>
		private bool SunshineHighlightCondition(
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction)
		{
			cellsToHighlight = null;
			direction = null;


			if (availablePowerUps.Contains(PowerUpType.Sunshine) &&
				HasOnlyGoalBesidesScoreGoal(incompleteGoals, GoalType.Ice))
			{
				if (turnsLeft <= 0 || powerUpHighlightConfig.SunshineMovesLeft < turnsLeft)
				{
					return false;
				}

				var iceCells = EnumerateCells().Where(c => c.blocked == 7).Select(c => c.Position).ToArray();

				if (iceCells.Length >= requiredGoals[GoalType.Ice] &&
					requiredScore <= iceCells.Length * The.Config.EffectiveDestroyIceScore *
					Board.ScoreMultiplier)
				{
					cellsToHighlight = new List<IntVector2[]> { iceCells };
					return true;
				}
			}


			return false;
		}
	}
}

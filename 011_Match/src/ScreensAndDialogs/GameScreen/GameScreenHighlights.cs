/*
 * Decides whether an available power-up should be highlighted on the game screen and which cells
 * to highlight. Every public condition has the same signature. It first clears both out values and
 * returns false unless the power-up is in availablePowerUps and the turns left fall inside a
 * configured window. It then inspects the board, or simulates the power-up or a swap on copies
 * made with new BoardModel(model), and on success fills cellsToHighlight with one or more position
 * arrays, sometimes setting direction too. Hits and swaps go only to the copies. The private
 * helpers build hit entries, filter match candidates and compare positions for these conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.GameScreenHighlights;
using static Match.ScreensAndDialogs.GameScreen.GameScreen;

namespace Match.ScreensAndDialogs.GameScreen
{
	using Layer = Match.GameScreenHighlights.Layer;

	/// <summary>
	/// Holds only static members and no instance state, so a result depends only on the arguments,
	/// the model's own state and the global values read through The.Config.
	/// </summary>
	public class GameScreenHighlights
	{
		/// <summary>
		/// Returns true when turns left lie in the inclusive
		/// StripesMovesLeftMin..StripesMovesLeftMax window and the first FlashBombMechanic cell has
		/// an open neighbour that accepts stripes. That neighbour is highlighted alone and
		/// direction stays null.
		/// </summary>
		public static bool SimplifyingStripesHighlightConditionNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;
			if (
				!availablePowerUps.Contains(PowerUpType.Stripes)
				|| turnsLeft < simplifyingPowerUpHighlightConfig.StripesMovesLeftMin
				|| turnsLeft > simplifyingPowerUpHighlightConfig.StripesMovesLeftMax
			)
			{
				return false;
			}

			// FirstOrDefault means only the first qualifying cell in enumeration order is
			// examined. A cell counts when its OverItem layer is empty or at zero hit points. If
			// that cell's neighbours all fail, later candidates are never tried.
			var matchCandidate = model.EnumerateCellsWithItems().FirstOrDefault(c =>
				c[Layer.Item] is FlashBombMechanic
				&& (c[Layer.OverItem] == null || c[Layer.OverItem].HitPoints == 0)
			);
			if (matchCandidate == null)
			{
				return false;
			}

			// Neighbours are collected in the order up, down, left, right, and any side blocked by
			// a wall is left out. The first one CanApplyStripesTo accepts wins, so with up and
			// left both open and valid, up is highlighted.
			var directionCandidates = new List<IntVector2>();

			if (!model.IsWallAbove(matchCandidate.Position))
			{
				directionCandidates.Add(matchCandidate.Position + IntVector2.Up);
			}

			if (!model.IsWallBelow(matchCandidate.Position))
			{
				directionCandidates.Add(matchCandidate.Position + IntVector2.Down);
			}

			if (!model.IsWallOnLeft(matchCandidate.Position))
			{
				directionCandidates.Add(matchCandidate.Position + IntVector2.Left);
			}

			if (!model.IsWallOnRight(matchCandidate.Position))
			{
				directionCandidates.Add(matchCandidate.Position + IntVector2.Right);
			}

			foreach (var dc in directionCandidates)
			{
				if (model.CanApplyStripesTo(dc))
				{
					cellsToHighlight = new List<IntVector2[]>()
					{
						new [] { dc }
					};
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Fires only when Desert is the sole incomplete goal apart from Score, at most
		/// CloudDesertTilesLeft desert tiles are still required, turns left are at most
		/// CloudDesertMovesLeft and no score remains to earn. All desert goal cells are then
		/// highlighted as one group.
		/// </summary>
		public static bool CloudHighlightConditionNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (
				!availablePowerUps.Contains(PowerUpType.Cloud)
				|| !HasOnlyGoalBesidesScoreGoal(incompleteGoals, GoalType.Desert)
				|| requiredGoals[GoalType.Desert] > powerUpHighlightConfig.CloudDesertTilesLeft
				|| turnsLeft > powerUpHighlightConfig.CloudDesertMovesLeft
			)
			{
				return false;
			}

			var cloudMechanicCells = model.GetCellPositionsForGoal(GoalType.Desert).ToArray();
			// Only a non-positive remaining score passes: requiredScore 0 highlights, while 0.5
			// returns false even though the desert checks succeeded.
			if (requiredScore <= 0f)
			{
				cellsToHighlight = new() { cloudMechanicCells };
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when goalType is incomplete and it is either the only incomplete goal or paired
		/// only with Score. Example: [Ice] and [Ice, Score] pass for Ice, while [Ice, Desert]
		/// fails.
		/// </summary>
		static bool HasOnlyGoalBesidesScoreGoal(List<GoalType> incompleteGoals, GoalType goalType)
		{
			return incompleteGoals.Contains(goalType) && HasOnlyOneGoalOrHasScoreGoal(incompleteGoals);
		}

		/// <summary>
		/// Accepts a single goal of any type, or exactly two goals where one is Score. Three or
		/// more goals always fail.
		/// </summary>
		static bool HasOnlyOneGoalOrHasScoreGoal(List<GoalType> incompleteGoals)
		{
			return incompleteGoals.Count == 1
			       || (incompleteGoals.Contains(GoalType.Score) && incompleteGoals.Count == 2);
		}

		/// <summary>
		/// Simulates a color bomb on a series of cell sets and stops at the first set whose hits
		/// complete the incomplete goals. The sets are, in order, all marbles of each kind found on
		/// the board, then the Trash, Generator and WrappedCandy goal cells. Each attempt hits
		/// every cell once with HitReason.ColorBomb on its own copy. The chosen set is passed
		/// through CleanupColorBombHighlightCells before it is returned.
		/// </summary>
		public static bool ColorBombHighlightConditionNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.ColorBomb) || turnsLeft > powerUpHighlightConfig.ColorBombMovesLeft)
			{
				return false;
			}

			// At least one goal other than Score must remain: an incompleteGoals list of just
			// [Score] returns false here.
			if (incompleteGoals.Where(g => g != GoalType.Score).ToList().Count == 0)
			{
				return false;
			}

			// The set removes duplicate kinds, so each marble kind is simulated only once however
			// many cells hold it.
			var kindCandidates = new HashSet<ItemKind>();

			foreach (var mechanicCell in model.EnumerateCellsWithItems())
			{
				if (mechanicCell[Layer.Item] is MarbleMechanic candidate)
				{
					kindCandidates.Add(candidate.Kind);
				}
			}

			foreach (var kind in kindCandidates)
			{
				// A fresh copy per kind keeps the hits from a failed kind out of the next test.
				// The matching positions are read from the live model, whose layout the copy
				// shares at this point.
				var clone = new BoardModel(model);
				var matchCells = model.EnumerateCellsWithItems().Where(c =>
					c[Layer.Item] is MarbleMechanic marble && marble.Kind == kind
				).Select(c => c.Position).ToHashSet();

				if (clone.PerformHitsAndCheckGoalsForCompletion(
					incompleteGoals.ToHashSet(),
					requiredGoals,
					new HitEntry[]
					{
						new()
						{
							Reason = HitReason.ColorBomb,
							Hits = matchCells.ToDictionary(c => c, _ => 1)
						}
					}
				))
				{
					// Returning here means that the goal-cell fallbacks below are never tried once
					// any marble kind succeeds.
					cellsToHighlight = new() { CleanupColorBombHighlightCells(model, incompleteGoals, matchCells) };
					return cellsToHighlight.Any();
				}
			}

			// Fallback sets come from goal cells instead of marble kinds. They are tried in the
			// fixed order Trash, Generator, WrappedCandy, each on a new copy.
			var marbleClone = new BoardModel(model);
			var marbleMatchCells = model.GetCellPositionsForGoal(GoalType.Trash);
			if (marbleClone.PerformHitsAndCheckGoalsForCompletion(
				incompleteGoals.ToHashSet(),
				requiredGoals,
				new HitEntry[]
				{
					new()
					{
						Reason = HitReason.ColorBomb,
						Hits = marbleMatchCells.ToDictionary(c => c, _ => 1)
					}
				}
			))
			{
				cellsToHighlight = new() { CleanupColorBombHighlightCells(model, incompleteGoals, marbleMatchCells) };
				return cellsToHighlight.Any();
			}

			var carpetClone = new BoardModel(model);
			var carpetMatchCells = model.GetCellPositionsForGoal(GoalType.Generator);
			if (carpetClone.PerformHitsAndCheckGoalsForCompletion(
				incompleteGoals.ToHashSet(),
				requiredGoals,
				new HitEntry[]
				{
					new()
					{
						Reason = HitReason.ColorBomb,
						Hits = carpetMatchCells.ToDictionary(c => c, _ => 1)
					}
				}
			))
			{
				cellsToHighlight = new() { CleanupColorBombHighlightCells(model, incompleteGoals, carpetMatchCells) };
				return cellsToHighlight.Any();
			}

			var doughClone = new BoardModel(model);
			var doughMatchCells = model.GetCellPositionsForGoal(GoalType.WrappedCandy);
			if (doughClone.PerformHitsAndCheckGoalsForCompletion(
				incompleteGoals.ToHashSet(),
				requiredGoals,
				new HitEntry[]
				{
					new()
					{
						Reason = HitReason.ColorBomb,
						Hits = doughMatchCells.ToDictionary(c => c, _ => 1)
					}
				}
			))
			{
				cellsToHighlight = new() { CleanupColorBombHighlightCells(model, incompleteGoals, doughMatchCells) };
				return cellsToHighlight.Any();
			}

			return false;
		}

		/// <summary>
		/// When Carpet is an incomplete goal, keeps only positions whose cell exists and whose
		/// Carpet layer has zero hit points. Example: {A, B} with B's carpet at 2 hit points yields
		/// [A]. Otherwise the set is copied to an array unchanged, and null input gives null.
		/// </summary>
		static IntVector2[] CleanupColorBombHighlightCells(BoardModel model, List<GoalType> incompleteGoals, HashSet<IntVector2> cellsToHighlight)
		{
			if (incompleteGoals.Contains(GoalType.Carpet) && cellsToHighlight != null && cellsToHighlight.Any())
			{
				return cellsToHighlight.Where(pos =>
				{
					var cell = model.GetCellSafe(pos);
					return cell != null && cell[Layer.Carpet].HitPoints == 0;
				}).ToArray();
			}

			return cellsToHighlight == null ? null : cellsToHighlight.ToArray();
		}

		/// <summary>
		/// When turns left are at most StripesMovesLeft, searches the possible swaps for one where
		/// placing stripes on a match cell makes that swap complete the goals. Matches that overlap
		/// a larger match from the same swap are dropped first. The first qualifying solution of at
		/// most three cells supplies the single highlighted cell and the line direction.
		/// </summary>
		public static bool StripesHighlightConditionNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.Stripes))
			{
				return false;
			}

			if (turnsLeft <= powerUpHighlightConfig.StripesMovesLeft)
			{
				// This clears the live model's cache, the one change made here to the model rather
				// than to a copy, before the match solutions are searched.
				model.DropCache();
				var candidates = model.FindMatchSolutions(true);
				ExcludeCandidatesWithMatchLenghtGreaterThanThree(candidates);
				var stripesHighlightSolutions = FindSolutionsForStripesHighlight(candidates, model, incompleteGoals, requiredGoals, boardConfig);

				foreach (var (swapPos, candidatesForSwap) in stripesHighlightSolutions)
				{
					foreach (var candidateForSwap in candidatesForSwap)
					{
						// Solutions without StripesApplyPos are ones the plain swap already
						// completes. They are passed over, so only a placement where stripes are
						// needed is highlighted.
						if (candidateForSwap.MatchSolution.MatchEntry.Match.Count <= 3 && candidateForSwap.StripesApplyPos != null)
						{
							cellsToHighlight = new List<IntVector2[]>()
							{
								new [] { candidateForSwap.StripesApplyPos.Value }
							};
							direction = candidateForSwap.Direction;
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Compares every pair of solutions within each swap-position list. Pairs where both
		/// matches have three cells are left alone. Pairs with the same SwapPos, SwapCellPos and
		/// Kind, where one match's cells all lie in the other, are both removed. Example: a 3-cell
		/// and a 4-cell match from the same swap, the 4 containing the 3, both disappear. Removal
		/// waits until the scan ends so the indices stay valid, and removing an item already
		/// removed does nothing.
		/// </summary>
		static void ExcludeCandidatesWithMatchLenghtGreaterThanThree(Dictionary<IntVector2, List<MatchSolution>> candidates)
		{
			foreach (var (_, matchSolutions) in candidates)
			{
				var matchSolution = matchSolutions;
				var itemsToRemove = new List<MatchSolution>();
				for (var i = 0; i < matchSolution.Count; i++)
				{
					var testedMatchSolution = matchSolution[i];
					for (var j = i + 1; j < matchSolution.Count; j++)
					{
						var currentMatchSolution = matchSolution[j];
						if (currentMatchSolution.MatchEntry.Match.Count == 3 && testedMatchSolution.MatchEntry.Match.Count == 3)
							continue;
						if (currentMatchSolution.SwapPos != testedMatchSolution.SwapPos
						    || currentMatchSolution.MatchEntry.SwapCellPos != testedMatchSolution.MatchEntry.SwapCellPos
						    || currentMatchSolution.MatchEntry.Kind != testedMatchSolution.MatchEntry.Kind
						    || !IsSubMatch(testedMatchSolution, currentMatchSolution)
						)
							continue;
						itemsToRemove.Add(currentMatchSolution);
						itemsToRemove.Add(testedMatchSolution);
					}
				}

				foreach (var match in itemsToRemove)
				{
					matchSolution.Remove(match);
				}
			}
		}

		/// <summary>
		/// The local keeps the original lhs so it can become rhs if the two are swapped. Trace: lhs
		/// has 3 cells and rhs has 4. lhs becomes the 4-cell match, ReferenceEquals is then true,
		/// and rhs becomes the original 3-cell match, which is checked against the larger one. With
		/// equal counts the order stays as passed.
		/// </summary>
		static bool IsSubMatch(MatchSolution lhs, MatchSolution rhs)
		{
			// if lhs's match contains rhs's match, then is submatch
			// swap to make lhs be match with greater Count, and rhs to be subMatch
			var isSubMatch = lhs;
			lhs = lhs.MatchEntry.Match.Count >= rhs.MatchEntry.Match.Count ? lhs : rhs;
			rhs = ReferenceEquals(rhs, lhs) ? isSubMatch : rhs;
			return !rhs.MatchEntry.Match.Any(m => !lhs.MatchEntry.Match.Contains(m));
		}

		/// <summary>
		/// For each candidate match and each position it may hold stripes, runs up to three tests
		/// on fresh copies: the swap alone, the swap with a horizontal line bonus, and the swap
		/// with a vertical line bonus. Each test needs TrySwap to succeed and the match hits,
		/// scored by match size, to complete the goals. Passing results are grouped by the match's
		/// SwapCellPos. The plain-swap result carries no StripesApplyPos, and the vertical test
		/// runs only when the horizontal one fails.
		/// </summary>
		static Dictionary<IntVector2, List<StripesHighlightSolution>> FindSolutionsForStripesHighlight(
			Dictionary<IntVector2, List<MatchSolution>> candidatesDict,
			BoardModel model,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			BoardConfig boardConfig
		)
		{
			var result = new Dictionary<IntVector2, List<StripesHighlightSolution>>();

			foreach (var (swapped, candidates) in candidatesDict)
			{
				foreach (var candidate in candidates)
				{
					var swapPos = candidate.SwapPos;
					var matchEntry = candidate.MatchEntry;

					// The positions tried for stripes are the match cells with SwapCellPos
					// replaced by swapPos. Example: match {A, B, C} with SwapCellPos C and swapPos
					// D gives {A, B, D}.
					var matchPositionsWithPrioritySwapCellAtTheBeginning = new HashSet<IntVector2>(matchEntry.Match);
					matchPositionsWithPrioritySwapCellAtTheBeginning.Remove(matchEntry.SwapCellPos);
					matchPositionsWithPrioritySwapCellAtTheBeginning.Add(swapPos);

					foreach (var matchPosToApplyStripes in matchPositionsWithPrioritySwapCellAtTheBeginning)
					{
						var modelWithSwap = new BoardModel(model);
						if (modelWithSwap.TrySwap(swapPos, matchEntry.SwapCellPos)
						    && modelWithSwap.PerformHitsAndCheckGoalsForCompletion(
							    incompleteGoals.ToHashSet(),
							    requiredGoals,
							    CalcHits(HitReason.Match, matchEntry),
							    model.GetScoreByMatchedMarblesCount(boardConfig, matchEntry.Match.Count)
						    )
						)
						{
							result.TryAdd(matchEntry.SwapCellPos, new List<StripesHighlightSolution>());
							result[matchEntry.SwapCellPos].Add(new StripesHighlightSolution
							{
								MatchSolution = candidate,
								Direction = PowerUpDirection.Horizontal
							});
						}
						else if (model.CanApplyStripesTo(matchPosToApplyStripes))
						{
							// A new copy is needed because the previous one has already been
							// swapped and hit.
							modelWithSwap = new BoardModel(model);
							modelWithSwap.AddBonusTo(matchPosToApplyStripes, new HorizontalLineMechanic());
							if (modelWithSwap.TrySwap(swapPos, matchEntry.SwapCellPos)
							    && modelWithSwap.PerformHitsAndCheckGoalsForCompletion(
								    incompleteGoals.ToHashSet(),
								    requiredGoals,
								    CalcHits(HitReason.Match, matchEntry),
								    model.GetScoreByMatchedMarblesCount(boardConfig, matchEntry.Match.Count)
							    )
							)
							{
								result.TryAdd(matchEntry.SwapCellPos, new List<StripesHighlightSolution>());
								result[matchEntry.SwapCellPos].Add(new StripesHighlightSolution
								{
									MatchSolution = candidate,
									Direction = PowerUpDirection.Horizontal,
									StripesApplyPos = matchPosToApplyStripes
								});
							}
							else
							{
								modelWithSwap = new BoardModel(model);
								modelWithSwap.AddBonusTo(matchPosToApplyStripes, new VerticalLineMechanic());
								if (modelWithSwap.TrySwap(swapPos, matchEntry.SwapCellPos)
								    && modelWithSwap.PerformHitsAndCheckGoalsForCompletion(
									    incompleteGoals.ToHashSet(),
									    requiredGoals,
									    CalcHits(HitReason.Match, matchEntry),
									    model.GetScoreByMatchedMarblesCount(boardConfig, matchEntry.Match.Count)
								    )
								)
								{
									result.TryAdd(matchEntry.SwapCellPos, new List<StripesHighlightSolution>());
									result[matchEntry.SwapCellPos].Add(new StripesHighlightSolution
									{
										MatchSolution = candidate,
										Direction = PowerUpDirection.Vertical,
										StripesApplyPos = matchPosToApplyStripes
									});
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// One candidate found by FindSolutionsForStripesHighlight. A null StripesApplyPos marks a
		/// match that completes the goals without any stripes.
		/// </summary>
		private class StripesHighlightSolution
		{
			public MatchSolution MatchSolution;
			public PowerUpDirection Direction;
			public IntVector2? StripesApplyPos;
		}

		/// <summary>
		/// Requires turns left at most EarthquakeMovesLeft, at least one goal besides Score, and no
		/// Cornerstone goal. It hits each targetFinderPositions cell once on a copy. If the cells
		/// of all non-score goals number at most EarthquakePowerUpDestroyCount and the hits
		/// complete the goals (Cornerstone excluded), those goal cells are highlighted.
		/// </summary>
		public static bool EarthquakeHighlightConditionNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (
				!availablePowerUps.Contains(PowerUpType.Earthquake)
				|| turnsLeft > powerUpHighlightConfig.EarthquakeMovesLeft
			)
			{
				return false;
			}

			var incompleteGoalsWithoutScore = incompleteGoals.Where(g => g != GoalType.Score).ToList();
			if (incompleteGoalsWithoutScore.Any() == false || incompleteGoalsWithoutScore.Contains(GoalType.Cornerstone) == true)
			{
				return false;
			}
			
			var clone = new BoardModel(model);
			var matchCells = new HashSet<IntVector2>();
			var destroyCells = new HashSet<IntVector2>();

			// A null or empty target set leaves matchCells empty, which makes the check below fail
			// and the method return false.
			if (targetFinderPositions != null)
			{
				foreach (var cell in targetFinderPositions)
				{
					matchCells.Add(cell);
				}
			}

			// The goal cells are merged into one set, so a cell shared by two goals counts once.
			// Example: 5 distinct cells pass a destroy count of 6, while 7 would fail.
			foreach (var goal in incompleteGoalsWithoutScore)
			{
				targetFinderPositions = clone.GetCellPositionsForGoal(goal);
				foreach (var cell in targetFinderPositions)
				{
					destroyCells.Add(cell);
				}
			}

			if (matchCells.Any() && destroyCells.Count <= boardConfig.EarthquakePowerUpDestroyCount)
			{
				if (clone.PerformHitsAndCheckGoalsForCompletion(
					incompleteGoals.Where(g => g != GoalType.Cornerstone).ToHashSet(),
					requiredGoals,
					new HitEntry[]
					{
						new()
						{
							Reason = HitReason.Earthquake,
							Hits = matchCells.ToDictionary(c => c, _ => 1)
						}
					}))
				{
					// The highlight shows the goal cells to be destroyed, not the target-finder
					// cells that were hit.
					cellsToHighlight = new() { destroyCells.ToArray() };
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Requires turns left between 1 and ShovelMovesLeft. Each cell of the current area is
		/// tried as a single Shovel hit with zero score on its own copy, and the first cell whose
		/// hit completes the goals is highlighted alone.
		/// </summary>
		public static bool ShovelHighlightConditionNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (
				!availablePowerUps.Contains(PowerUpType.Shovel)
				|| turnsLeft <= 0
				|| powerUpHighlightConfig.ShovelMovesLeft < turnsLeft
			)
			{
				return false;
			}

			var candidates = model.EnumerateCellsFromCurrentArea();
			foreach (var candidate in candidates)
			{
				var clone = new BoardModel(model);
				if (clone.PerformHitsAndCheckGoalsForCompletion(
					    incompleteGoals.ToHashSet(),
					    requiredGoals,
					    new HitEntry[]
					    {
						    new()
						    {
							    Reason = HitReason.Shovel,
							    Hits = new Dictionary<IntVector2, int>()
							    {
								    { candidate.Position, 1 }
							    }
						    }
					    },
					    0
				    )
				   )
				{
					cellsToHighlight = new() { new[] { candidate.Position } };
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Bombs are cells with a positive TurnsLeft. The condition fires when any bomb is at or
		/// below BombFreezeBombTicksLeft, and then every bomb is highlighted. Example: with the
		/// setting at 3, bombs at 2 and 5 ticks are both highlighted.
		/// </summary>
		public static bool SimplifyingBombFreezeHighlightCondition(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.BombFreeze))
			{
				return false;
			}

			var bombCells = model.EnumerateCellsWithItems().Where(c => c.TurnsLeft > 0).ToList();
			if (!bombCells.Any(c => c.TurnsLeft <= simplifyingPowerUpHighlightConfig.BombFreezeBombTicksLeft))
			{
				return false;
			}

			cellsToHighlight = new() { bombCells.Select(c => c.Position).ToArray() };
			return true;
		}

		/// <summary>
		/// Fires when some bomb is within ColorBombBombTicksLeft, every bomb is a marble of the
		/// first bomb's kind, and one ColorBomb hit on each bomb completes a goal made just for
		/// this check. All bombs are then highlighted.
		/// </summary>
		public static bool SimplifyingColorBombHighlightCondition(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.ColorBomb))
			{
				return false;
			}

			var bombCells = model.EnumerateCellsWithItems().Where(c => c.TurnsLeft > 0).ToList();
			if (!bombCells.Any(c => c.TurnsLeft <= simplifyingPowerUpHighlightConfig.ColorBombBombTicksLeft))
			{
				return false;
			}

			if (bombCells.Count == 0)
			{
				return false;
			}

			// If any bomb is not a marble or differs in kind from the first, the check below
			// rejects the case, so one color bomb must be able to reach them all.
			var firstBomb = bombCells.First();

			var itemKind = firstBomb.Kind;
			if (bombCells.Any(c => !(c[Layer.Item] is MarbleMechanic) || c.Kind != itemKind))
			{
				return false;
			}

			var clone = new BoardModel(model);
			// The goal is derived from the first bomb's item and requires a count equal to the
			// number of bombs. Example: three bombs need three completions, so every bomb must be
			// destroyed by the single simulated hit.
			var goal = firstBomb[Layer.Item].GetGoalType();
			var incompleteGoalsForThisCase = new HashSet<GoalType>() { goal };

			var requiredGoalsForThisCase = new Dictionary<GoalType, int>()
			{
				{ goal, bombCells.Count }
			};


			if (clone.PerformHitsAndCheckGoalsForCompletion(
				    incompleteGoalsForThisCase,
				    requiredGoalsForThisCase,
				    new HitEntry[]
				    {
					    new()
					    {
						    Reason = HitReason.ColorBomb,
						    Hits = bombCells.ToDictionary(c => c.Position, _ => 1)
					    }
				    },
				    0
			    ))
			{
				cellsToHighlight = new() { bombCells.Select(c => c.Position).ToArray() };
				return true;
			}

			return false;
		}

		/// <summary>
		/// Requires turns left within OasisMovesLeftMin..OasisMovesLeftMax. It counts the
		/// DeepDesertMechanic over-items in the current area and highlights them all when the value
		/// 2 - DeepDesertTurns is within NewHighlightsOasisMovesLeftUntilDesertGenerated and the
		/// count is between 1 and NewHighlightsOasisDeepDesertsLeft.
		/// </summary>
		public static bool SimplifyingOasisHighlightCondition(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			direction = null;
			cellsToHighlight = null;

			if (
				!availablePowerUps.Contains(PowerUpType.Oasis)
				|| turnsLeft < simplifyingPowerUpHighlightConfig.OasisMovesLeftMin
				|| turnsLeft > simplifyingPowerUpHighlightConfig.OasisMovesLeftMax
			)
			{
				return false;
			}

			var deepDesertCells =
				model.EnumerateCellsFromCurrentArea().Where(c => c[Layer.OverItem] is DeepDesertMechanic).ToList();
			var deepDesertCount = deepDesertCells.Count;
			// Traced: DeepDesertTurns 1 gives 1, which passes a setting of 1, while
			// DeepDesertTurns 0 gives 2 and fails it.
			if (2 - model.DeepDesertTurns <= The.Config.NewHighlightsOasisMovesLeftUntilDesertGenerated
			    && deepDesertCount <= The.Config.NewHighlightsOasisDeepDesertsLeft
			    && deepDesertCount > 0)
			{
				cellsToHighlight = new() { deepDesertCells.Select(c => c.Position).ToArray() };
				return true;
			}

			return false;
		}

		/// <summary>
		/// Bombs within EarthquakeBombTicksLeft must all accept an earthquake and number at most
		/// The.Config.EarthquakePowerUpDestroyCount. This is the global value, not the boardConfig
		/// one used by EarthquakeHighlightConditionNew. Each bomb is hit once on a copy, and they
		/// are highlighted only if none keeps any hit points.
		/// </summary>
		public static bool SimplifyingEarthquakeHighlightCondition(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.Earthquake))
			{
				return false;
			}

			var clone = new BoardModel(model);
			// The negated comparison is equivalent to TurnsLeft <= EarthquakeBombTicksLeft, so a
			// bomb at exactly the limit is included.
			var bombCells = clone.EnumerateCellsWithItems().Where(c =>
				c.TurnsLeft > 0 && !(c.TurnsLeft > simplifyingPowerUpHighlightConfig.EarthquakeBombTicksLeft)).ToList();

			if (bombCells.Count == 0 || !bombCells.All(c => clone.CanApplyEarthquakeTo(c.Position)))
			{
				return false;
			}

			if (bombCells.Count > The.Config.EarthquakePowerUpDestroyCount)
			{
				return false;
			}

			clone.PerformHits(
				new List<HitEntry>()
				{
					new()
					{
						Reason = HitReason.Earthquake, Hits = bombCells.ToDictionary(c => c.Position, _ => 1)
					}
				},
				0
			);

			// bombCells were taken from the same copy that received the hits, and the check reads
			// their Item layer after PerformHits.
			if (bombCells.Any(c => c[Layer.Item].HitPoints > 0))
			{
				return false;
			}

			cellsToHighlight = new() { bombCells.Select(c => c.Position).ToArray() };
			return true;
		}

		/// <summary>
		/// Fires only when there is exactly one bomb, it is within ShovelBombTicksLeft, and a
		/// single Shovel hit on a copy leaves its item with no hit points. Two bombs return false
		/// even if both are close to exploding.
		/// </summary>
		public static bool SimplifyingShovelHighlightCondition(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.Shovel))
			{
				return false;
			}

			var clone = new BoardModel(model);
			var bombCells = clone.EnumerateCellsWithItems().Where(c => c.TurnsLeft > 0).ToList();

			if (bombCells.Count != 1)
			{
				return false;
			}

			var bombCell = bombCells.FirstOrDefault(c => c.TurnsLeft <= simplifyingPowerUpHighlightConfig.ShovelBombTicksLeft);
			if (bombCell == null)
			{
				return false;
			}

			clone.PerformHits(
				new List<HitEntry>()
				{
					new()
					{
						Reason = HitReason.Shovel, Hits = new Dictionary<IntVector2, int> { { bombCell.Position, 1 } }
					}
				},
				0
			);

			if (bombCell[Layer.Item].HitPoints > 0)
			{
				return false;
			}

			cellsToHighlight = new() { new[] { bombCell.Position } };
			return true;
		}

		/// <summary>
		/// Within the ShuffleMovesLeftMin..ShuffleMovesLeftMax window, highlights every cell of the
		/// current area when the model's FoundMoves count is at most
		/// NewHighlightsShufflePossibleBoardMovesLeft.
		/// </summary>
		public static bool SimplifyingShuffleHighlightCondition(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (
				!availablePowerUps.Contains(PowerUpType.Shuffle)
				|| turnsLeft < simplifyingPowerUpHighlightConfig.ShuffleMovesLeftMin
				|| turnsLeft > simplifyingPowerUpHighlightConfig.ShuffleMovesLeftMax
			)
			{
				return false;
			}

			if (model.FoundMoves.Count <= The.Config.NewHighlightsShufflePossibleBoardMovesLeft)
			{
				cellsToHighlight = new() { model.EnumerateCellsFromCurrentArea().Select(c => c.Position).ToArray() };
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Takes the bombs within SonicWaveBombTicksLeft and applies the sonic wave's own hit
		/// positions to a copy, with zero score and false as the third argument. The bombs are
		/// highlighted only when every one of them is left without hit points.
		/// </summary>
		public static bool SimplifyingSonicWaveHighlightCondition(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.SonicWave))
			{
				return false;
			}

			var clone = new BoardModel(model);
			var bombCells = clone.EnumerateCellsWithItems().Where(c =>
				c.TurnsLeft > 0 && !(c.TurnsLeft > simplifyingPowerUpHighlightConfig.SonicWaveBombTicksLeft)).ToList();
			if (!bombCells.Any())
			{
				return false;
			}

			clone.PerformHits(clone.GetHitPositionsForSonicWavePowerUp(), 0, false);

			if (bombCells.Any(c => c[Layer.Item].HitPoints > 0))
			{
				return false;
			}

			cellsToHighlight = new() { bombCells.Select(c => c.Position).ToArray() };
			return true;
		}

		/// <summary>
		/// The bombs within WaterfallBombTicksLeft must all share one column. The waterfall hits
		/// for that column, one per position, are applied to a copy, and the bombs are highlighted
		/// only when none keeps hit points. Example: bombs at X 3 and X 3 pass to the simulation,
		/// while X 3 and X 4 return false.
		/// </summary>
		public static bool SimplifyingWaterfallHighlightCondition(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.Waterfall))
			{
				return false;
			}

			var clone = new BoardModel(model);
			var bombCells = clone.EnumerateCellsWithItems().Where(c =>
				c.TurnsLeft > 0 && !(c.TurnsLeft > simplifyingPowerUpHighlightConfig.WaterfallBombTicksLeft)).ToList();
			if (bombCells.Count == 0)
			{
				return false;
			}

			var firstBombCellX = bombCells.First().Position.X;
			if (bombCells.Any(c => c.Position.X != firstBombCellX))
			{
				return false;
			}

			clone.PerformHits(
				new List<HitEntry>()
				{
					new()
					{
						Hits = clone.GetHitPositionsForWaterfallPowerUp(firstBombCellX)
							.ToDictionary(h => h, _ => 1),
						Reason = HitReason.Waterfall
					}
				},
				0
			);
			if (bombCells.Any(c => c[Layer.Item].HitPoints > 0))
			{
				return false;
			}

			cellsToHighlight = new() { bombCells.Select(c => c.Position).ToArray() };
			return true;
		}
		
		/// <summary>
		/// Counts the hit positions that fall in targets and compares that count with the target
		/// count. Repeated positions count each time: targets {A, B} with hits [A, A] gives 2 == 2.
		/// </summary>
		static bool IsGoalCompleted(List<IntVector2> hitPositions, HashSet<IntVector2> targets)
		{
			return hitPositions.Count(pos => targets.Contains(pos)) == targets.Count;
		}

		/// <summary>
		/// Sets the array entry at each position to null. Positions outside the array bounds raise
		/// IndexOutOfRangeException.
		/// </summary>
		static void RemoveMatchCells(CellMechanic[,] target, HashSet<IntVector2> match)
		{
			foreach (var cellCoords in match)
			{
				target[cellCoords.X, cellCoords.Y] = null;
			}
		}

		/// <summary>
		/// Bombs count here when TurnsLeft is positive, and at least one must be within
		/// WindBombTicksLeft. There may be at most two bomb kinds, and no bomb may lie under an
		/// OverItem with hit points. It looks for match candidates of the bomb kinds, at most two
		/// kinds of them. With one kind, it looks for a marble elsewhere on the board that can
		/// replace the match's odd cell so the match covers every bomb. With two kinds, it pairs
		/// matches whose odd cells suit each other. Either way, two single-cell groups are
		/// highlighted.
		/// </summary>
		public static bool SimplifyingWindHighlightCondition(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.Wind))
			{
				return false;
			}

			var bombCells = model.EnumerateCellsWithItems().Where(c =>
				c.TurnsLeft > 0)
				.ToList();

			if (bombCells.Count == 0 || bombCells.All(c => c.TurnsLeft > simplifyingPowerUpHighlightConfig.WindBombTicksLeft))
			{
				return false;
			}

			var bombKinds = bombCells.Select(c => c.Kind).ToHashSet();

			if (bombKinds.Count > 2)
			{
				return false;
			}

			var bombPositions = bombCells.Select(c => c.Position).ToHashSet();

			foreach (var bombPos in bombPositions)
			{
				var cell = model.GetCellSafe(bombPos);

				if (cell[Layer.OverItem] != null
				    && cell[Layer.OverItem].HitPoints > 0
				   )
				{
					return false;
				}
			}

			// Candidates are grouped by kind, each kind mapping to a list of matched position
			// sets. More than two groups return false.
			var matchCandidates = model
				.FindMatchCandidatesOfKind(bombKinds, false)
				.GroupBy(m => m.Kind)
				.ToDictionary(g => g.Key, g => g.Select(a => a.Match).ToList());

			if (matchCandidates.Count > 2)
			{
				return false;
			}

			var items = matchCandidates
				.Select(d => (d.Key, d.Value))
				.ToList();

			var firstCandidates = new List<HashSet<IntVector2>>();
			var firstKind = ItemKind.None;
			var firstSwapKind = ItemKind.None;

			var secondCandidates = new List<HashSet<IntVector2>>();
			var secondKind = ItemKind.None;
			var secondSwapKind = ItemKind.None;

			if (items.Count > 0)
			{
				firstCandidates = items[0].Item2;
				firstKind = items[0].Item1;
				var firstMatch = items[0].Item2.FirstOrDefault();
				if (firstMatch == null)
				{
					return false;
				}

				// The swap kind is the kind of the first cell in the first match that is not of
				// the match's own kind, i.e. the odd piece the match is waiting for.
				firstSwapKind =
					model.GetCellSafe(firstMatch.First(p => model.GetCellSafe(p).Kind != firstKind)).Kind;
			}

			if (items.Count > 1)
			{
				// Second-kind matches that contain no cell of the first kind are removed in place
				// before they are used.
				items[1].Item2.RemoveAll(m => !m.Any(p => model.GetCellSafe(p).Kind == firstKind));
				secondCandidates = items[1].Item2;
				secondKind = items[1].Item1;
				var secondMatch = items[0].Item2.FirstOrDefault();
				if (secondMatch != null)
				{
					secondSwapKind = model.GetCellSafe(secondMatch.First(p => model.GetCellSafe(p).Kind != secondKind))
						.Kind;
				}
			}

			foreach (var f in firstCandidates)
			{
				// secondSwapKind left as None selects the single-kind search; otherwise each first
				// match is paired with each second match below.
				if (secondSwapKind == ItemKind.None)
				{
					var clone = new BoardModel(model);
					var enumerateCellsFromCurrentArea = clone.MechanicBoard;
					RemoveMatchCells(enumerateCellsFromCurrentArea, f);

					// GetUpperBound returns the last valid index, so the loops use <= to include
					// it.
					var width = enumerateCellsFromCurrentArea.GetUpperBound(0);
					var height = enumerateCellsFromCurrentArea.GetUpperBound(1);
					for (var i = enumerateCellsFromCurrentArea.GetLowerBound(0); i <= width; i++)
					{
						for (var j = enumerateCellsFromCurrentArea.GetLowerBound(1); j <= height; j++)
						{
							var mechanicCell = enumerateCellsFromCurrentArea[i, j];
							// The match is rebuilt for every scanned cell, so each replacement
							// starts from the full candidate set.
							var match = f.ToList();
							var firstSwapCell = match.FirstOrDefault(p => firstSwapKind != ItemKind.None
							                                              && model.GetCellSafe(p).Kind == firstSwapKind);
							// A default position means no cell of firstSwapKind was found in the
							// match, so that board cell is skipped.
							if (firstSwapCell == default)
							{
								continue;
							}

							if (mechanicCell == null)
							{
								continue;
							}

							match.Remove(firstSwapCell);
							// Cells that do not belong only to the current area are skipped, after
							// the odd cell has already been taken out of this copy of the match.
							if (!clone.IsCellBelongsToCurrentAreaOnly(mechanicCell.Position))
							{
								continue;
							}

							if (mechanicCell[Layer.Item] is MarbleMechanic mechanic && mechanic.Kind == firstKind)
							{
								match.Add(mechanicCell.Position);
								// The odd cell is replaced by the scanned marble's position.
								// Example: match {A, B, X} with odd cell X and marble M becomes
								// {A, B, M}, which must cover all bomb positions.
								if (IsGoalCompleted(match, bombPositions))
								{
									var matchEntry = new MatchEntry()
									{
										SwapCellKind = firstSwapKind,
										SwapCellPos = firstSwapCell,
										Match = f, Kind = firstKind
									};

									// If the marble is one of the normal swap positions for the
									// match, the whole method returns false at once instead of
									// scanning further cells.
									var swapPositions = model.FindSwapPositions(matchEntry);
									foreach (var swapPosition in swapPositions)
									{
										if (mechanicCell.Position == swapPosition)
											return false;
									}

									cellsToHighlight = new() { new[] { firstSwapCell }, new[] { mechanicCell.Position } };
									return true;
								}
							}
						}
					}
				}
				else
				{
					foreach (var s in secondCandidates)
					{
						var swapKind1 = model.GetCellSafe(f.First(p => model.GetCellSafe(p).Kind != firstKind)).Kind;
						var swapKind2 = model.GetCellSafe(s.First(p => model.GetCellSafe(p).Kind != secondKind))
							.Kind;

						// Example: f is a red match waiting for its one blue cell, and s is a blue
						// match waiting for its one red cell. Exchanging those two odd cells
						// completes both, and together they must cover every bomb.
						if (swapKind1 == secondKind && swapKind2 == firstKind)
						{
							var match = f.ToList();
							match.AddRange(s);
							if (!IsGoalCompleted(match, bombPositions))
							{
								continue;
							}

							cellsToHighlight = new()
							{
								new[] { f.First(p => model.GetCellSafe(p).Kind == swapKind1) },
								new[] { s.First(p => model.GetCellSafe(p).Kind == swapKind2) }
							};
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Requires turns left at most SonicWaveMovesLeft and an unmodified fall direction. If the
		/// sonic wave's hit positions, applied to a copy with zero score, complete the goals, the
		/// live model's Cornerstone goal cells are highlighted.
		/// </summary>
		public static bool SonicWaveHighlightConditionCornerstoneNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig)
		{

			cellsToHighlight = null;
			direction = null;
			
			if (
				!availablePowerUps.Contains(PowerUpType.SonicWave)
				|| turnsLeft > powerUpHighlightConfig.SonicWaveMovesLeft
				|| model.HaveModifiedFallDirection
			)
			{
				return false;
			}

			var hitPositions = model.GetHitPositionsForSonicWavePowerUp();
			var clone = new BoardModel(model);
			if (clone.PerformHitsAndCheckGoalsForCompletion(incompleteGoals.ToHashSet(), requiredGoals, hitPositions, 0))
			{
				cellsToHighlight = new()
				{
					model.GetCellsForGoal(GoalType.Cornerstone).Select(c => c.Position).ToArray()
				};
				return true;
			}

			return false;
		}

		/// <summary>
		/// Requires Ice to be the only goal apart from Score, and turns left between 1 and
		/// SunshineMovesLeft. It collects current-area cells whose IceMechanic over-item has
		/// exactly one hit point and highlights them all when they cover both the ice still
		/// required and the remaining score.
		/// </summary>
		public static bool SunshineHighlightConditionNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (!availablePowerUps.Contains(PowerUpType.Sunshine)
			    || !HasOnlyGoalBesidesScoreGoal(incompleteGoals, GoalType.Ice)
			    || turnsLeft <= 0
			    || powerUpHighlightConfig.SunshineMovesLeft < turnsLeft
			   )
			{
				return false;
			}

			var iceMechanicWithOneHitPointCells = model
				.EnumerateCellsFromCurrentArea()
				.Where(c => c[Layer.OverItem] is IceMechanic { HitPoints: 1 })
				.Select(c => c.Position)
				.ToArray();

			// Score check traced: 4 cells, EffectiveDestroyIceScore 50 and ScoreMultiplier 2 give
			// 400. That covers a requiredScore of 300 if at most 4 ice are still required.
			if (iceMechanicWithOneHitPointCells.Length >= requiredGoals[GoalType.Ice]
			    && requiredScore <= iceMechanicWithOneHitPointCells.Length * boardConfig.EffectiveDestroyIceScore * model.ScoreMultiplier)
			{
				cellsToHighlight = new() { iceMechanicWithOneHitPointCells };
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Requires turns left at most WaterfallMovesLeft. Columns are tried from 0 to Width - 1,
		/// skipping any column with no hit positions. The first column whose waterfall hits, one
		/// per cell at zero score, complete the goals on a fresh copy has its hit positions
		/// highlighted.
		/// </summary>
		public static bool WaterfallHighlightConditionCornerstoneNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (
				!availablePowerUps.Contains(PowerUpType.Waterfall)
				|| turnsLeft > powerUpHighlightConfig.WaterfallMovesLeft
			)
			{
				return false;
			}

			for (var i = 0; i < model.Width; i++)
			{
				var hitPositions = model.GetHitPositionsForWaterfallPowerUp(i);
				if (!hitPositions.Any())
				{
					continue;
				}

				var clone = new BoardModel(model);
				if (clone.PerformHitsAndCheckGoalsForCompletion(
					incompleteGoals.ToHashSet(),
					requiredGoals,
					new HitEntry[]
					{
						new()
						{
							Hits = hitPositions.ToDictionary(h => h, _ => 1),
							Reason = HitReason.Waterfall
						},
					},
					0
				))
				{
					cellsToHighlight = new()
					{
						hitPositions.ToArray()
					};
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Builds one HitEntry per match, hitting each of its cells once. Cells shared by two
		/// matches go into separate entries, but a cell listed twice within one match would make
		/// Dictionary.Add throw ArgumentException.
		/// </summary>
		static List<HitEntry> CalcHits(HitReason reason, params MatchEntry[] matches)
		{
			var result = new List<HitEntry>();
			foreach (var match in matches)
			{
				var dict = new Dictionary<IntVector2, int>();
				foreach (var cell in match.Match)
				{
					dict.Add(cell, 1);
				}

				result.Add(new() { Reason = reason, Hits = dict });
			}

			return result;
		}

		/// <summary>
		/// Requires turns left between 1 and WindMovesLeft. With exactly one Cornerstone required,
		/// it first tries swapping the cornerstone with each of CornerStoneTargets. It then tries
		/// moving a match's swap cell to any same-kind marble that is not a normal swap position,
		/// and finally swapping the swap cells of two matches that need each other's kinds. Each
		/// test runs on a fresh copy and returns at the first success.
		/// </summary>
		public static bool WindResourceAndMarbleGoalHighlightConditionNew(
			BoardModel model,
			NewPowerUpHighlightConfig powerUpHighlightConfig,
			SimplifyingPowerUpHighlightConfig simplifyingPowerUpHighlightConfig,
			List<PowerUpType> availablePowerUps,
			List<GoalType> incompleteGoals,
			Dictionary<GoalType, int> requiredGoals,
			float requiredScore,
			int turnsLeft,
			out List<IntVector2[]> cellsToHighlight,
			out PowerUpDirection? direction,
			HashSet<IntVector2> targetFinderPositions,
			BoardConfig boardConfig
		)
		{
			cellsToHighlight = null;
			direction = null;

			if (
				!availablePowerUps.Contains(PowerUpType.Wind)
				|| turnsLeft <= 0
				|| powerUpHighlightConfig.WindMovesLeft < turnsLeft
			)
			{
				return false;
			}

			if (incompleteGoals.Contains(GoalType.Cornerstone) && requiredGoals[GoalType.Cornerstone] == 1)
			{
				var model1 = new BoardModel(model);
				var cornerstoneCell = model1.GetCellsForGoal(GoalType.Cornerstone).FirstOrDefault();
				var areas = model1.CornerStoneTargets;
				
				// A missing cornerstone cell, or one whose item is not a CornerstoneItemMechanic,
				// ends the search with false and skips the match-based tests as well.
				if (cornerstoneCell?[Layer.Item] is not CornerstoneItemMechanic)
				{
					return false;
				}
				
				var cornerstoneOpenCornerstoneCornersRelatedMechanicCells = new List<IntVector2>();

				foreach (var target in areas)
				{
					if (model1.TrySwap(cornerstoneCell.Position, target))
					{
						// The hit entry is empty, so only the swap itself, not any match hits,
						// must complete the goals for that target.
						if(model1.PerformHitsAndCheckGoalsForCompletion(incompleteGoals.ToHashSet(), requiredGoals, new HitEntry[]
						   {
							   new()
							   {
								   Reason = HitReason.Match,
								   Hits = new Dictionary<IntVector2, int>()
							   }
						   }))
						{
							cornerstoneOpenCornerstoneCornersRelatedMechanicCells.Add(target);
						}
						// A new copy is made after each successful swap so the next target starts
						// from the unswapped board.
						model1 = new BoardModel(model);
					}
				}
				
				// If no target works, control falls through to the match-based search below
				// instead of returning.
				if (cornerstoneOpenCornerstoneCornersRelatedMechanicCells.Any())
				{
					cellsToHighlight = new List<IntVector2[]>
					{
						new[] { cornerstoneCell.Position },
						cornerstoneOpenCornerstoneCornersRelatedMechanicCells.ToArray()
					};
					return true;
				}
			}
			if (!model.TryFindAllMatchCandidates(out var candidateMatches, false))
			{
				return false;
			}

			foreach (var match in candidateMatches)
			{
				var matchCellsScore = model.GetScoreByMatchedMarblesCount(boardConfig, match.Match.Count);
				var clone = new BoardModel(model);
				foreach (var cell in model.EnumerateCellsWithItems())
				{
					// The cheap kind and membership tests run first, so TrySwap is attempted only
					// for marbles of the match's kind that lie outside the match.
					if (match.Kind != cell.Kind || match.Match.Contains(cell.Position) ||
					    !clone.TrySwap(match.SwapCellPos, cell.Position))
					{
						continue;
					}

					if (clone.PerformHitsAndCheckGoalsForCompletion(incompleteGoals.ToHashSet(), requiredGoals,
						    CalcHits(HitReason.Match, match), matchCellsScore))
					{
						// A marble that is an ordinary swap position for this match is not worth a
						// wind highlight. The break abandons the rest of this match's marbles and
						// moves to the next match.
						if (model.FindSwapPositions(match).Contains(cell.Position))
						{
							break;
						}

						cellsToHighlight = new List<IntVector2[]>(2) { new[] { match.SwapCellPos }, new[] { cell.Position } };
						return true;
					}


					// The copy is renewed after a swap that did not complete the goals, so the
					// next marble is tested from the unswapped board.
					clone = new BoardModel(model);
				}
			}

			for (var i = 0; i < candidateMatches.Count; i++)
			{
				var match1 = candidateMatches[i];
				var match1Score = model.GetScoreByMatchedMarblesCount(boardConfig, match1.Match.Count);
				// Each pair (i, j) with j > i is tested once. The copy is renewed after a failed
				// goal check, but a failed TrySwap reuses it.
				var clone = new BoardModel(model);
				for (var j = i + 1; j < candidateMatches.Count; j++)
				{
					var match2 = candidateMatches[j];

					// Example: match1 is three reds missing a blue cell, and match2 is three blues
					// missing a red cell. Neither swap cell may lie inside the other match, and
					// swapping the two swap cells completes both matches at once.
					if (match1.Kind != match2.SwapCellKind
					    || match2.Kind != match1.SwapCellKind
					    || match1.Match.Contains(match2.SwapCellPos)
					    || match2.Match.Contains(match1.SwapCellPos)
					    || !clone.TrySwap(match1.SwapCellPos, match2.SwapCellPos)
					   )
					{
						continue;
					}

					// Both matches are hit as separate entries, and the score passed is the sum of
					// their size-based scores.
					if (clone.PerformHitsAndCheckGoalsForCompletion(incompleteGoals.ToHashSet(), requiredGoals,
						    CalcHits(HitReason.Match, match1, match2),
						    match1Score + model.GetScoreByMatchedMarblesCount(boardConfig, match2.Match.Count)))
					{
						cellsToHighlight = new List<IntVector2[]>(2)
							{ new[] { match1.SwapCellPos }, new[] { match2.SwapCellPos } };
						return true;
					}

					clone = new BoardModel(model);
				}
			}

			return false;
		}
	}
}

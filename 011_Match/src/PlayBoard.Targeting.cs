/*
 * Chooses board cells for bonuses and targeted effects. GetTargetsForBonus scores every cell
 * without an ability bonus by what an area or line bomb placed there would hit. It then greedily
 * picks the best cell, deducts that cell's goal progress from the shared goal counts and rescores
 * the rest before the next pick. GetTargets instead walks a priority list, where each Process
 * method collects one category of cells and hands it to a local adder; the adder trims against
 * blocker-bomb capacity, skips duplicates and stops at maxCount. The result is shuffled with the
 * selected cell kept first, and both paths draw on the finder's board and random fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.GameScreen;

namespace Match {
	public partial class PlayBoard {
		public partial class TargetFinder {
			/// <summary>
			/// Returns up to maxCount cells, fewer if candidates run out. For bonus types other
			/// than the three bombs no candidate is scored and the list is empty. cellFilter only
			/// limits which cells count as goal targets, not where the bomb may be placed.
			/// </summary>
			public List<Cell> GetTargetsForBonus(BonusType bonusType, int maxCount, bool carpet, Predicate<Cell> cellFilter = null) {
				var cells = new List<Cell>();
				var cellGoals = new Dictionary<Cell, List<GameScreen.GoalType>>();

				var goals = board.GetActiveGoals();
				// Builds cellGoals: each goal-target cell passing the filter maps to the goal
				// types whose getScore for it is 0. A cell matched by several goals keeps one list
				// that gathers all of them.
				FindCellsWithGoalTargets((checker, getScore, goalType) => {
					foreach (var cell in board.SpecificCells(checker)) {
						if (cellFilter is null || cellFilter(cell)) {
							cells.Add(cell);
							int score;
							if (cellGoals.TryGetValue(cell, out var scores)) {
								score = getScore(cell);
							} else {
								cellGoals[cell] = scores = new List<GameScreen.GoalType>();
								score = getScore(cell);
							}
							if (score == 0) // 0 means this goal changes (for example if Cornerstone goal is destroyed by AreaBomb there will be an additional target when iceMatrix is hit)
							    scores.Add(goalType);
						}
					}
				}, goals);

				var cellsValue = new List<CellValue>();
				// Only cells without an ability bonus are candidate positions.
				foreach (var cell in board.SpecificCells(c => c.AbilityBonus == BonusType.None)) {
					switch (bonusType) {
						case BonusType.AreaBomb:
							cellsValue.Add(GetAreaBombValueAtCell(cell, cellGoals, goals, carpet));
							break;
						case BonusType.HorizontalBomb:
							cellsValue.Add(GetLineBombValueAtCell(cell, false, cellGoals, goals, carpet));
							break;
						case BonusType.VerticalBomb:
							cellsValue.Add(GetLineBombValueAtCell(cell, true, cellGoals, goals, carpet));
							break;
					}
				}

				var selectedCells = new List<CellValue>();
				// Each pass takes the top candidate and rescores the rest, so later picks that
				// overlap earlier ones are valued only for what they still add.
				while (selectedCells.Count < maxCount && cellsValue.Any()) {
					// Once no candidate has goal value left, ranking falls back to how many cells
					// the bomb would hit.
					var anyGoalValueLeft = cellsValue.Any(c => c.OverallValue > 0);
					// Shuffling before the stable OrderByDescending breaks ties randomly; two
					// candidates both worth 3 can come out in either order.
					Toolbox.Randomize(cellsValue, random);
					cellsValue = cellsValue.OrderByDescending(v => {
						return anyGoalValueLeft ? v.OverallValue : v.AffectedCells.Count;
					}).ToList();

					var bestValueCell = cellsValue.FirstOrDefault();
					selectedCells.Add(bestValueCell);
					cellsValue.Remove(bestValueCell);
					
					// Consumes the chosen cell's goal progress so later candidates are not
					// credited for goals already covered. The types from ShouldIgnoreGoalCount
					// keep their counts.
					foreach (var goalStep in bestValueCell.GoalImpact) {
						if (!ShouldIgnoreGoalCount(goalStep.Key)) {
							goals[goalStep.Key] -= goalStep.Value;
						}
					}

					// Rescores the remaining candidates against the cells the chosen one already
					// hits and against the reduced goal counts.
					foreach (var cellValue in cellsValue) {
						cellValue.UpdateAffectedCells(bestValueCell.AffectedCells, goals);
					}
				}

				return selectedCells.Select(c => c.Cell).ToList();
			}

			/// <summary>
			/// Collects the whole row, or the whole column when isVertical is set, reachable from
			/// targetCell in both directions. Both walks start at distance 0, so both include
			/// targetCell; TryAdd keeps the first entry and the cell is counted once. carpet
			/// becomes true when the target itself has carpet that a bonus can spread.
			/// </summary>
			private CellValue GetLineBombValueAtCell(Cell targetCell, bool isVertical,
				Dictionary<Cell, List<GameScreen.GoalType>> cellGoals, 
				Dictionary<GameScreen.GoalType, int> goals,
				bool carpet) {
				var affectedCells = new Dictionary<Cell, List<GameScreen.GoalType>>();
				IntVector2 direction = isVertical ? IntVector2.Up : IntVector2.Right;
				
				var targetCellPosition = targetCell.Position;
				carpet |= targetCell.HasCarpet && board.CanApplyCarpetWithBonus(targetCell);
				var additionalAffectedCells = GetLineBombAffectedCellsAtDirection(targetCellPosition, direction, cellGoals, carpet);
				additionalAffectedCells.AddRange(GetLineBombAffectedCellsAtDirection(targetCellPosition, -direction, cellGoals, carpet));
				foreach (var cellGoal in additionalAffectedCells) {
					affectedCells.TryAdd(cellGoal.Item1, cellGoal.Item2);
				}

				return new CellValue(targetCell, goals, affectedCells);
			}
			
			/// <summary>
			/// Walks from initialPosition in steps of direction and returns each reached cell with
			/// a copy of its goal list, or null when it has none. The walk ends at the board edge
			/// or right after adding a cell that stops the blast, so the stopping cell is still
			/// hit.
			/// </summary>
			private List<(Cell, List<GameScreen.GoalType>)> GetLineBombAffectedCellsAtDirection(IntVector2 initialPosition, IntVector2 direction, Dictionary<Cell,List<GameScreen.GoalType>> cellGoals, bool carpet) {
				var cellsAffectedAtDirection = new List<(Cell, List<GameScreen.GoalType>)>();
				var distance = 0;
				while (true) {
					var cellPosition = initialPosition + direction * distance;
					if (!board.IsValidCell(cellPosition)) {
						break;
					}

					var cell = board.GetCell(initialPosition + direction * distance);
					// Carpet keeps spreading only while each cell accepts it. A cell that refuses
					// turns it off, and only a later cell that has carpet itself can turn it back
					// on.
					carpet = (carpet || cell.HasCarpet) && board.CanApplyCarpetWithBonus(cell);
					cellGoals.TryGetValue(cell, out var cellGoalsToAffect);
					// Copying keeps the removal of the Carpet goal from changing the shared
					// cellGoals entry that other candidates also read.
					if (cellGoalsToAffect != null) {
						cellGoalsToAffect = new List<GameScreen.GoalType>(cellGoalsToAffect);
					}
					if (!carpet || !board.CanApplyCarpetWithBonus(cell)) {
						cellGoalsToAffect?.Remove(GameScreen.GoalType.Carpet);
					}
					cellsAffectedAtDirection.Add((cell, cellGoalsToAffect));

					// Trash stops the blast only beyond the start cell. A wall on the far side of
					// the start cell ends the walk right after the start cell. A match-around cell
					// stops the blast unless both its vertical and horizontal parts are broken.
					var itemStopsBomb = distance != 0 && cell.Item != null && cell.Item.IsTrash;
					var jamblockStopsBomb = board.IsWallOnDirection(cellPosition, direction, Board.WallDetectionMode.Default);
					var matchaboutChecked = cell.IsMatchAround && (!cell.MatchAroundVertBroken || !cell.MatchAroundHorzBroken);
					if (itemStopsBomb || jamblockStopsBomb || matchaboutChecked) {
						break;
					}

					distance += 1;
				}

				return cellsAffectedAtDirection;
			}

			/// <summary>
			/// Collects the 3x3 square centred on targetCell, so (4,5) spans (3,4) to (5,6),
			/// skipping cells off the board or blocked by a lock. Each cell is visited once, so Add
			/// never meets a duplicate key. Unlike the line walk, carpet does not chain: a cell
			/// keeps its Carpet goal only when carpet is on from the caller or the target and the
			/// cell accepts it.
			/// </summary>
			private CellValue GetAreaBombValueAtCell(Cell targetCell, 
				Dictionary<Cell, List<GameScreen.GoalType>> cellGoals, 
				Dictionary<GameScreen.GoalType, int> goalScores,
				bool carpet) {
				IntVector2 topLeftPos = targetCell.Position - new IntVector2(1);
				IntVector2 bottomRightPos = targetCell.Position + new IntVector2(1);
				var affectedCells = new Dictionary<Cell, List<GameScreen.GoalType>>();
				carpet |= targetCell.HasCarpet && board.CanApplyCarpetWithBonus(targetCell);

				for (var i = topLeftPos.X; i <= bottomRightPos.X; i++) {
					for (var j = topLeftPos.Y; j <= bottomRightPos.Y; j++) {
						// check walls between cells
						if (!board.IsValidCell(i, j)) 
							continue;
						
						var cell = board.GetCell(i, j);
						if (cell.BlockedByLock)
							continue;
						
						if (topLeftPos.X > i && board.IsWallOnLeft(new IntVector2(cell.Position.X, j), Board.WallDetectionMode.Default))
							continue;
						if (bottomRightPos.X < i && board.IsWallOnRight(new IntVector2(cell.Position.X, j), Board.WallDetectionMode.Default))
							continue;
						if (topLeftPos.Y > j && board.IsWallAbove(new IntVector2(i, cell.Position.Y), Board.WallDetectionMode.Default))
							continue;
						if (bottomRightPos.Y < j && board.IsWallBelow(new IntVector2(i, cell.Position.Y), Board.WallDetectionMode.Default))
							continue;
						
						// The goal list is copied for the same reason as in the line walk, so the
						// shared entry stays intact.
						cellGoals.TryGetValue(cell, out var cellGoalsToAffect);
						if (cellGoalsToAffect != null) {
							cellGoalsToAffect = new List<GameScreen.GoalType>(cellGoalsToAffect);
						}
						if (!carpet || !board.CanApplyCarpetWithBonus(cell)) {
							cellGoalsToAffect?.Remove(GameScreen.GoalType.Carpet);
						}
						affectedCells.Add(cell, cellGoalsToAffect);
					}
				}
				
				return new CellValue(targetCell, goalScores, affectedCells);
			}

			/// <summary>
			/// Uses the default priority order, with time bombs first and bonus marbles last.
			/// </summary>
			public List<Cell> GetTargets(Cell selectedCell, int maxCount, bool loggerEnabled,
				System.Predicate<Cell> cellFilter = null, bool carpet = false, bool processCornerstoneGoal = false) {
				var priorities = new List<TargetPriorities> { TargetPriorities.TimeBombs, TargetPriorities.Keys, TargetPriorities.BlockedKiteGenerators, TargetPriorities.KiteGenerators, TargetPriorities.Goals, TargetPriorities.Blockers, TargetPriorities.ColorBlockerMarbles, TargetPriorities.RandomMarbles, TargetPriorities.RandomMarblesWithBonuses };
				return GetTargets(selectedCell, maxCount, loggerEnabled, priorities, cellFilter, carpet, processCornerstoneGoal);
			}

			/// <summary>
			/// Fills targets category by category in the order of priorities until maxCount cells
			/// are held. A valid selectedCell takes one of those slots and is returned first.
			/// Categories later in the list only get the slots left over.
			/// </summary>
			public List<Cell> GetTargets(Cell selectedCell, int maxCount, bool loggerEnabled, 
				List<TargetPriorities> priorities, System.Predicate<Cell> cellFilter = null, bool carpet = false, bool processCornerstoneGoal = false) {
				var cells = new List<Cell>();
				var targetGoalCells = new Dictionary<Cell, int>();
				var reasons = new Dictionary<Cell, string>();
				var isSelectedCellValid = false;
				var goalScores = board.GetActiveGoals();

				if (selectedCell != null && this.CanCellBeTargeted(selectedCell)) {
					cells.Add(selectedCell);
					reasons.Add(selectedCell, "UnderMouse");
					isSelectedCellValid = true;
				}

				// Appends cells in list order until the overall list reaches the given limit,
				// skipping cells already present. getPriority affects order only when
				// TrimBlockerBombCells cuts the list; otherwise cells keep the board's enumeration
				// order. A null reason, as passed for goals, records nothing, so the log shows
				// such cells as RandomCell.
				void AddCellsToTargets(List<Cell> sorted, System.Func<Cell, int> getPriority,
					string reason, int maxCount) {
					TrimBlockerBombCells(sorted, getPriority);
					foreach (var cell in sorted) {
						if (cells.Count >= maxCount) {
							return;
						}

						if (cells.Contains(cell)) {
							continue;
						}

						cells.Add(cell);
						if (!string.IsNullOrEmpty(reason)) {
							reasons.Add(cell, reason);
						}
					}
				}
				foreach (var priority in priorities) {
					if (cells.Count >= maxCount) {
						break;
					}
					switch (priority) {
						case TargetPriorities.TimeBombs:
							ProcessTimeAndIceBomb(AddCellsToTargets, maxCount, cellFilter);
							break;
						case TargetPriorities.Keys:
							ProcessKeys(AddCellsToTargets, maxCount, cellFilter);
							break;
						case TargetPriorities.Goals:
#pragma warning disable CA1062 // Validate arguments of public methods
							// The callback records each targetable goal cell with its score in
							// targetGoalCells, which ProcessGoals then reads back.
							ProcessGoals(AddCellsToTargets, (checker, getCellScore, goalType) => {
#pragma warning restore CA1062 // Validate arguments of public methods
								foreach (var goalCell in board.SpecificCells(checker)) {
									if (this.CanCellBeTargeted(goalCell, cellFilter)) {
										targetGoalCells[goalCell] = getCellScore(goalCell);
									}
								}
							}, maxCount, goalScores, targetGoalCells);
							break;
						case TargetPriorities.Blockers:
							ProcessBlockers(AddCellsToTargets, maxCount, cellFilter);
							break;
						case TargetPriorities.ColorBlockerMarbles:
							// Each blocker bomb passes its own remaining capacity as the limit,
							// and Math.Min keeps that limit from exceeding maxCount.
							ProcessColorBombMarbles((s, p, r, n) => AddCellsToTargets(s, p, r, Math.Min(n, maxCount)), cellFilter);
							break;
						case TargetPriorities.KiteGenerators:
							ProcessKiteGenerators(AddCellsToTargets, maxCount, cellFilter);
							break;
						case TargetPriorities.BlockedKiteGenerators:
							ProcessKiteGenerators(AddCellsToTargets, maxCount, cellFilter, checkBlockers: true);
							break;
						case TargetPriorities.RandomMarbles:
							ProcessRandomMarble(AddCellsToTargets, maxCount, cellFilter);
							break;
						case TargetPriorities.RandomMarblesWithBonuses:
							ProcessRandomMarbleWithBonus(AddCellsToTargets, maxCount, cellFilter);
							break;
					}
				}

				// The selected cell is removed before shuffling and put back at index 0, so
				// randomisation cannot move it. The order of the other results carries no
				// priority.
				if (isSelectedCellValid) {
					cells.Remove(selectedCell);
				}
				Toolbox.Randomize(cells, random);
				if (isSelectedCellValid) {
					cells.Insert(0, selectedCell);
				}
					
				if (loggerEnabled) {
					foreach (var cell in cells) {
						if (reasons.TryGetValue(cell, out string reason)) {
							Logger.Write($"- {cell.Position}, {reason}");
						} else {
							Logger.Write($"- {cell.Position}, RandomCell");
						}
					}
				}
				return cells;
			}

			/// <summary>
			/// BlockerBombs are 
			/// calculated as capacity of all blocker bombs of the same
			/// type as the item type of the given cells, minus the collected value.
			/// That value is used to trim the given cells list so
			/// that only affectable targets remain.
			/// </summary>
			private int TrimBlockerBombCells(List<Cell> cells, Func<Cell, int> getPriority)
			{
				// Null or empty input returns 0 and leaves the list unchanged.
				if (cells.IsNullOrEmpty())
				{
					return 0;
				}

				// Only the first cell's item kind is matched against each bomb's basis kind.
				var cellItemKind = cells.First().Item?.kind;
				IEnumerable<Cell> cellsWithBlockerBombTypes = board.SpecificCells(cell =>
					cell.Item != null
						&& cell.Item.kind == ItemKind.BlockerBomb
						&& cell.Item.blockerBombBasisItemKind == cellItemKind);
				// With capacity 10 and two matching bombs holding 7 and 4, the free slots are 3 +
				// 6 = 9. A list of 12 cells is then sorted by ascending priority and cut to the
				// first 9. With no matching bombs the capacity is 0 and the list is left as is.
				var blockerBombCapacity = 0;
				foreach (var cell in cellsWithBlockerBombTypes)
				{
					blockerBombCapacity += (board.BlockerBombCapacity - cell.Item.blockerBombCollectedItems);
				}
				if (cells.Count > blockerBombCapacity && blockerBombCapacity > 0)
				{
					var sortedCells = cells.OrderBy(c => getPriority(c)).ToList();
					cells.Clear();
					cells.AddRange(sortedCells);
					cells.RemoveRange(blockerBombCapacity, cells.Count - blockerBombCapacity);
				}

				return cells.Count;
			}

			/// <summary>
			/// Goal types listed here are not deducted from the goal counts during bonus selection
			/// in GetTargetsForBonus.
			/// </summary>
			private static bool ShouldIgnoreGoalCount(GameScreen.GoalType goalType) {
				switch (goalType) {
					case GameScreen.GoalType.Cornerstone:
					case GameScreen.GoalType.MatchAround:
					case GameScreen.GoalType.HiddenObject:
					case GameScreen.GoalType.BakingMold:
						return true;
					default:
						return false;
				}
			}

			/// <summary>
			/// Targets resource, marble or trash items with a positive turn limit. When the list is
			/// trimmed, the lowest turn limits are kept.
			/// </summary>
			private void ProcessTimeAndIceBomb(AddingCellsToTargets addCellsToTargets, int maxCount, System.Predicate<Cell> cellFilter = null) {
				var cells = board.SpecificCells(c =>
					c.Item != null && c.Item.turnLimit > 0
						   && (c.Item.kind.IsResource() || c.Item.kind.IsMarble() || c.Item.IsTrash)
						   && this.CanCellBeTargeted(c, cellFilter)).ToList();
				addCellsToTargets(
					cells,
					(c) => c.Item.turnLimit,
					"TimeOrIceBomb",
					maxCount
				);
			}

			/// <summary>
			/// Targets items holding a key, whether resources, marbles, trash or any keyed item in
			/// an ice cell. Trimming keeps the cells with the fewest blocker hit points.
			/// </summary>
			private void ProcessKeys(AddingCellsToTargets addCellsToTargets, int maxCount, System.Predicate<Cell> cellFilter = null) {
				var cells = board.SpecificCells(c =>
					c.Item != null && c.Item.hasKey
						   && (c.Item.kind.IsResource() || c.Item.kind.IsMarble() || c.Item.IsTrash || c.IsIce)
						   && CanCellBeTargeted(c, cellFilter)).ToList();
				addCellsToTargets(
					cells,
					(c) => c.GetBlockerHitPoints(),
					"Key",
					maxCount
				);
			}

			/// <summary>
			/// Lets the callback fill targetGoalCells through FindCellsWithGoalTargets, then offers
			/// those cells with their scores as priority and no reason.
			/// </summary>
			private void ProcessGoals(AddingCellsToTargets addCellsToTargets, 
				Action<Board.CellChecker, Func<Cell, int>, GameScreen.GoalType> AddCellsToGoalTargets,
				int maxCount, Dictionary<GameScreen.GoalType, int> goalScores, Dictionary<Cell, int> targetGoalCells) {
				FindCellsWithGoalTargets(AddCellsToGoalTargets, goalScores);
				if (targetGoalCells.Any()) {
					addCellsToTargets(targetGoalCells.Keys.ToList(),
						(c) => targetGoalCells[c],
						null,
						maxCount
					);
				}
			}

			/// <summary>
			/// Targets blocked non-generator cells plus trash items that are not dying. Unblocked
			/// trash is ranked by trash level and everything else by blocker hit points.
			/// </summary>
			private void ProcessBlockers(AddingCellsToTargets addCellsToTargets, int maxCount, System.Predicate<Cell> cellFilter = null) {
				var cells = board.SpecificCells(
					cell => this.CanCellBeTargeted(cell, cellFilter)
						&& ((!cell.IsGenerator && cell.blocked != 0) ||
							(cell.Item != null && cell.Item.IsTrash && cell.state != CellState.Dying))).ToList();
				addCellsToTargets(
					cells,
					(c) => c.Item?.IsTrash == true && c.blocked == 0 ?
						Item.GetTrashLevel(c.Item.kind) :
						c.GetBlockerHitPoints(),
					"Blocker",
					maxCount
				);
			}

			/// <summary>
			/// Visits blocker bombs in ascending order of remaining capacity, so fuller bombs get
			/// their matching cells offered first.
			/// </summary>
			private void ProcessColorBombMarbles(AddingCellsToTargets addCellsToTargets, System.Predicate<Cell> cellFilter = null) {
				var blockerBombCells = board.SpecificCells(cell =>
					cell.Item != null
						&& cell.Item.kind == ItemKind.BlockerBomb)
						.OrderBy(c => board.BlockerBombCapacity - c.Item.blockerBombCollectedItems);
				foreach (var blockerBombCell in blockerBombCells)
				{
					var cells = board.SpecificCells(c => c.Item != null
						&& c.Item.kind == blockerBombCell.Item.blockerBombBasisItemKind
						&& this.CanCellBeTargeted(c, cellFilter)).ToList();
					addCellsToTargets(
						cells,
						(c) => c.GetBlockerHitPoints() + (board.BlockerBombCapacity - c.Item.blockerBombCollectedItems),
						"ColorBombMarble",
						board.BlockerBombCapacity - blockerBombCell.Item.blockerBombCollectedItems
					);
				}
			}

			/// <summary>
			/// With checkBlockers set, only kite generators that are chained, iced or have blocked
			/// equal to -2 are kept, and the reason marks them as blocked. Ranking matches
			/// ProcessBlockers.
			/// </summary>
			private void ProcessKiteGenerators(AddingCellsToTargets addCellsToTargets, int maxCount, System.Predicate<Cell> cellFilter = null, bool checkBlockers = false) {
				var cells = board.SpecificCells(cell =>
					cell.IsKiteGenerator
						&& (!checkBlockers || cell.BlockedByChain || cell.IsIce || cell.blocked == -2)
						&& CanCellBeTargeted(cell, cellFilter)).ToList();
				if (cells.Any()) {
					addCellsToTargets(cells,
						(cell) => cell.Item?.IsTrash == true && cell.blocked == 0 ?
							Item.GetTrashLevel(cell.Item.kind) :
							cell.GetBlockerHitPoints(),
						checkBlockers ? "BlockedKiteGenerator" : "KiteGenerator",
						maxCount);
				}
			}

			/// <summary>
			/// Targets plain marbles and resources with no bonus. The constant priority means a
			/// trim keeps them in board order, since OrderBy is stable.
			/// </summary>
			private void ProcessRandomMarble(AddingCellsToTargets addCellsToTargets, int maxCount, System.Predicate<Cell> cellFilter = null) {
				var cells = board.SpecificCells(cell =>
					cell.Item != null
						&& (cell.Item.kind.IsMarble() || cell.Item.kind.IsResource())
						&& cell.Item.bonus == BonusType.None
						&& this.CanCellBeTargeted(cell, cellFilter)).ToList();
				addCellsToTargets(cells, c => 0, "RandomMarble", maxCount);
			}

			/// <summary>
			/// Targets items carrying an area, horizontal or vertical bomb bonus, offered with a
			/// constant priority.
			/// </summary>
			private void ProcessRandomMarbleWithBonus(AddingCellsToTargets addCellsToTargets, int maxCount, System.Predicate<Cell> cellFilter = null) {
				var cells = board.SpecificCells(cell =>
					cell.Item != null
						&& (cell.Item.bonus == BonusType.AreaBomb || cell.Item.bonus == BonusType.HorizontalBomb || cell.Item.bonus == BonusType.VerticalBomb)
						&& this.CanCellBeTargeted(cell, cellFilter)).ToList();
				addCellsToTargets(cells, c => 0, "RandomMarbleWithBonus", maxCount);
			}
		}
	}
}

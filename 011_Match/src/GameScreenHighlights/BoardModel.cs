/*
 * Builds a standalone, mutable snapshot of a play board as a grid of per-cell mechanics, with wall
 * grids, multi-cell mechanics, teleports and extra mechanics, so moves can be tried without
 * touching the live board. The copy constructor deep-copies a model, so a caller can clone it,
 * apply hits through PerformHits or PerformHitsAndCheckGoalsForCompletion, and inspect the result.
 * A hit walks each cell's mechanics, spreads carpet, lets complex and multi-cell mechanics react,
 * and then runs one extra round for the hits that destroyed mechanics produce. The match search
 * scans rows and columns for lines of one kind with a single gap cell and merges crossing lines.
 * Its result is cached until the next hit or DropCache, and longboard areas limit both hits and
 * the match search to the current area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Match.BoardItems;
using Match.GameScreenHighlights.AdditionalMechanics;
using Match.ScreensAndDialogs.GameScreen;
using Yuzu;

namespace Match.GameScreenHighlights
{
	public class BoardModel
	{
		/// <summary>
		/// Mechanics spanning several cells. The board constructor fills this from the producer and
		/// then adds one CornerstoneMechanic per cornerstone item. PerformHits calls OnAfterHit on
		/// every one not yet completed.
		/// </summary>
		public readonly List<MultiCellMechanic> MultiCellMechanics = new List<MultiCellMechanic>();
		/// <summary>
		/// Indexed [x, y]. A null entry is a hole with no cell, and every method that scans the
		/// board skips it. Each CellMechanic holds its mechanics by Layer.
		/// </summary>
		public readonly CellMechanic[,] MechanicBoard;
		/// <summary>
		/// Used only in the score goal check, where the hit score plus the match score is
		/// multiplied by it before being compared with the goal.
		/// </summary>
		public readonly int ScoreMultiplier;
		public readonly bool HaveModifiedFallDirection;
		public readonly int DeepDesertTurns;
		public readonly List<PlayBoard.FoundMove> FoundMoves;
		/// <summary>
		/// Cornerstone target positions. The same set object is shared with every
		/// CornerstoneMechanic built in the board constructor.
		/// </summary>
		public readonly HashSet<Lime.IntVector2> CornerStoneTargets;
		/// <summary>
		/// Maps a teleport source position to its target. Only pairs whose target cell points back
		/// to the source are kept.
		/// </summary>
		public readonly Dictionary<Lime.IntVector2, Lime.IntVector2> TeleportTargets;
		public readonly int Width;
		public readonly int Height;
		/// <summary>
		/// Walls by position: verticalWalls[x, y] lies between columns x and x + 1, and
		/// horizontalWalls[x, y] lies between rows y and y + 1, as the IsWall methods read them.
		/// Zero hit points mean no wall, and int.MaxValue is printed as a wall with no level.
		/// </summary>
		readonly WallMechanic[,] verticalWalls;
		readonly WallMechanic[,] horizontalWalls;
		readonly Func<GameScreen.GoalType, int> getResourceLevelByGoalType;
		/// <summary>
		/// Passed, with getResourceLevelByGoalType, to GetRemoveScoreGoal when goal progress is
		/// counted.
		/// </summary>
		readonly int[] costFromLevel;
		readonly BoardConfig boardConfig;
		readonly List<IAdditionalMechanic> additionalMechanics = new List<IAdditionalMechanic>();
		/// <summary>
		/// Match candidates, built lazily by FindAllMatchCandidates; null means stale. PerformHits
		/// and DropCache clear it. Once it is filled, the cached list is returned whatever
		/// includeSubmatches the caller passes.
		/// </summary>
		IReadOnlyList<MatchEntry> allKindOfMatchesCache;
		/// <summary>
		/// Longboard areas in order. longboardIndex picks the current one, and a cell that also
		/// lies in a later area is treated as outside the current area.
		/// </summary>
		readonly List<LongboardActiveArea> longboardActiveAreas;
		readonly int longboardIndex;

		/// <summary>
		/// Call this after changing cells by any route other than PerformHits, such as TrySwap or
		/// AddBonusTo, so that the next match search rebuilds its candidates.
		/// </summary>
		public void DropCache()
		{
			allKindOfMatchesCache = null;
		}

		/// <summary>
		/// Renders the board as text. It writes a size line only when the board is not 9 by 9, then
		/// a framed grid with '.' for holes and each cell's character, then an optional second grid
		/// of fall directions. Extra lines follow the grid text: cell extras, walls, multi-cell
		/// mechanics, wrapped candy, teleports, water and the additional mechanics.
		/// </summary>
		public string ToString()
		{
			var sb = new StringBuilder();
			var sbExtra = new StringBuilder();
			if (Width != 9 || Height != 9)
			{
				var line = new List<string>();
				line.Add($"Size {Width}x{Height}");
				longboardActiveAreas.ForEach((a) => line.Add($"{(a.Direction == LongboardDirection.Vertical ? "Rows" : "Columns")} {a.First}-{a.Last}"));
				sb.AppendLine($"({string.Join(", ", line.ToArray())})");
			}
			// For Width 9 the frame is a space, nine dashes and a space. With fall directions, a
			// second frame is appended after three spaces so that it sits above the second grid,
			// whose rows start with two spaces and a bar.
			var splitter = " " + new string('-', Width) + " ";
			var droppingWalls = HaveModifiedFallDirection;
			if(droppingWalls)
				splitter += "   " + new string('-', Width) + " ";
			sb.AppendLine(splitter);
			for(var j = 0; j < Height; j++)
			{
				sb.Append('|');
				for(var i = 0; i < Width; i++)
				{
					if(MechanicBoard[i, j] == null)
						sb.Append('.');
					else
					{
						// Extra lines from a cell are gathered in row order and written after the
						// grid, not inline.
						var (c, extras) = MechanicBoard[i, j].ToChar();
						if(extras != null)
							foreach(var extra in extras)
								sbExtra.AppendLine(extra);
						sb.Append(c);
					}
				}
				sb.Append('|');

				if(droppingWalls)
				{
					sb.Append("  |");
					for(var i = 0; i < Width; i++)
						sb.Append(MechanicBoard[i, j]?.GetFallDirection() ?? ' ');
					sb.Append('|');
				}

				sb.AppendLine();
			}
			sb.AppendLine(splitter);

			for(var i = 0; i < Width; i++)
				for(var j = 0; j < Height; j++)
				{
					// Walls with zero hit points are left out. For example, vertical hit points 2
					// at column 3, row 4 give "Extra: vWall lv2 at 3x4".
					var v = verticalWalls[i, j].HitPoints;
					var h = horizontalWalls[i, j].HitPoints;
					if (v != 0)
						sbExtra.AppendLine($"Extra: vWall{(v == int.MaxValue ? "" : $" lv{v}")} at {i}x{j}");
					if (h != 0)
						sbExtra.AppendLine($"Extra: hWall{(h == int.MaxValue ? "" : $" lv{h}")} at {i}x{j}");
				}

			foreach (var mcm in MultiCellMechanics)
			{
				foreach (var extra in mcm.ToString(this))
				{
					sbExtra.AppendLine(extra);
				}
			}

			var line2 = WrappedCandyMechanic.TryEncode(this);
			if(line2 is not null)
				sbExtra.AppendLine($"WrappedCandy: {line2}");
			// Each teleport pair becomes one line, with the target before the source position.
			foreach(var (src, tgt) in TeleportTargets)
				sbExtra.AppendLine($"Extra: teleport to {tgt.X}x{tgt.Y} at {src.X}x{src.Y}");
			line2 = WaterMechanic.TryEncode(this);
			if(line2 is not null)
				sbExtra.AppendLine($"Water: {line2}");

			foreach (var mechanic in additionalMechanics)
			{
				line2 = mechanic.ToString(this);
				if (line2 is not null)
				{
					sbExtra.AppendLine(line2);
				}
			}

			return sb?.ToString() + sbExtra?.ToString();
		}

		/// <summary>
		/// Deep-copies another model so that hits on the copy leave the original unchanged. Cells,
		/// walls, multi-cell mechanics and additional mechanics are copied through their Clone
		/// methods, and lists, sets and the cost table get new containers. boardConfig and the
		/// resource-level delegate are shared.
		/// </summary>
		public BoardModel(BoardModel original)
		{
			Width = original.Width;
			Height = original.Height;
			FoundMoves = original.FoundMoves.ToList();
			DeepDesertTurns = original.DeepDesertTurns;
			HaveModifiedFallDirection = original.HaveModifiedFallDirection;
			ScoreMultiplier = original.ScoreMultiplier;
			costFromLevel = (int[])original.costFromLevel.Clone();
			getResourceLevelByGoalType = original.getResourceLevelByGoalType;
			MechanicBoard = new CellMechanic[Width, Height];
			horizontalWalls = new WallMechanic[Width, Height];
			verticalWalls = new WallMechanic[Width, Height];
			longboardActiveAreas = new(original.longboardActiveAreas.Count);
			boardConfig = original.boardConfig;
			longboardIndex = original.longboardIndex;
			foreach (var area in original.longboardActiveAreas)
			{
				longboardActiveAreas.Add(new LongboardActiveArea(area));
			}

			// A cached candidate list is carried over in a new list, so the copy can answer match
			// queries without rebuilding them.
			if (original.allKindOfMatchesCache is not null)
				this.allKindOfMatchesCache = original.allKindOfMatchesCache.ToList();
			for(var x = 0; x < Width; ++x)
			{
				for(var y = 0; y < Height; ++y)
				{
					// Holes stay null, but both wall grids have an entry at every position, so
					// walls are cloned unconditionally.
					if (original.MechanicBoard[x, y] != null)
						MechanicBoard[x, y] = original.MechanicBoard[x, y].Clone();
					horizontalWalls[x, y] = original.horizontalWalls[x, y].Clone();
					verticalWalls[x, y] = original.verticalWalls[x, y].Clone();
				}
			}
			// Null multi-cell entries are dropped from the copy.
			MultiCellMechanics = new List<MultiCellMechanic>();
			foreach(var item in original.MultiCellMechanics)
				if(item != null)
					MultiCellMechanics.Add(item.Clone());
			TeleportTargets = original.TeleportTargets.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
			CornerStoneTargets = new HashSet<Lime.IntVector2>(original.CornerStoneTargets);
			additionalMechanics = new List<IAdditionalMechanic>(original.additionalMechanics.Count);
			foreach (var mechanic in original.additionalMechanics)
			{
				additionalMechanics.Add(mechanic.Clone());
			}
		}

		/// <summary>
		/// Builds the model from a live board. The dimensions come from the cell array, and each
		/// non-hole cell gets a CellMechanic with its item counters, gravity and spawn settings
		/// plus the mechanics the producer finds for it. Cornerstone items and targets, teleport
		/// pairs and kite targets are collected in the same pass and turned into multi-cell or
		/// additional mechanics afterwards.
		/// </summary>
		public BoardModel(BoardConfig config, PlayBoard board, int[] costFromLevel, Func<GameScreen.GoalType, int> getResourceLevelByGoalType)
		{
			this.getResourceLevelByGoalType = getResourceLevelByGoalType;
			this.costFromLevel = costFromLevel;
			this.boardConfig = config;
			FoundMoves = board.foundMoves.ToList();
			DeepDesertTurns = board.deepDesertTurns;
			HaveModifiedFallDirection = board.HaveModifiedFallDirection;
			ScoreMultiplier = board.ScoreMultiplier;
			Width = board.Cells.GetLength(0);
			Height = board.Cells.GetLength(1);
			MechanicBoard = new CellMechanic[Width, Height];
			var mechanicsProducer = new CellMechanicsProducer(board, MechanicBoard);
			var cornerstoneTargets = new HashSet<Lime.IntVector2>();
			var cornerstoneItems = new HashSet<Lime.IntVector2>();
			horizontalWalls = new WallMechanic[Width, Height];
			verticalWalls = new WallMechanic[Width, Height];
			TeleportTargets = new Dictionary<Lime.IntVector2, Lime.IntVector2>();
			var kiteGeneratorTargets = new List<Lime.IntVector2>();
			longboardActiveAreas = new List<LongboardActiveArea>(board.LongboardActiveAreas.Count);
			longboardIndex = board.CurrentLongboardAreaIndex;
			foreach (var area in board.LongboardActiveAreas)
			{
				longboardActiveAreas.Add(new LongboardActiveArea(area));
			}
			for(var x = 0; x < Width; ++x)
			{
				for(var y = 0; y < Height; ++y)
				{
					// Walls are built for every position, holes included, before the hole check.
					horizontalWalls[x, y] = new WallMechanic(board.BaffleWalls.horizontalWalls[x, y]);
					verticalWalls[x, y] = new WallMechanic(board.BaffleWalls.verticalWalls[x, y]);
					var cell = board.Cells[x, y];
					if(cell == null)
						continue;
					var pos = new Lime.IntVector2(x, y);
					if (cell.IsKiteGeneratorTarget)
					{
						kiteGeneratorTargets.Add(pos);
					}
					// A teleport is kept only if its target is valid and names this cell as its
					// source. For example, a cell at 2x3 targeting 2x7 is kept only when 2x7 has
					// teleportSource 2x3.
					if(cell.teleportTarget != Board.InvalidCell)
					{
						var target = cell.teleportTarget;
						if(board.IsValidCell(target) && board.GetCell(target).teleportSource == pos)
							TeleportTargets.Add(cell.Position, target);
					}
					MechanicBoard[x, y] = new CellMechanic(pos);
					// Turn counters and the ice bomb and key flags exist only on items, so a cell
					// without an item keeps the CellMechanic defaults.
					if(cell.Item != null)
					{
						MechanicBoard[x, y].TurnsLeft = cell.Item.turnsLeft;
						MechanicBoard[x, y].TurnsLimit = cell.Item.turnLimit;
						MechanicBoard[x, y].IsIceBomb = cell.Item.iceBomb;
						MechanicBoard[x, y].HasKey = cell.Item.hasKey;
					}
					MechanicBoard[x, y].FallDirection = cell.FallDirection;
					MechanicBoard[x, y].GravityVisible = cell.GravityVisible;
					MechanicBoard[x, y].IsSpawnInversed = cell.IsSpawnInversed;
					MechanicBoard[x, y].IsCornerstoneTargetInversed = cell.IsCornerstoneTargetInversed;
					MechanicBoard[x, y].IsBoosterSpawnForbidden = cell.IsBoosterSpawnForbidden;
					if (cell.SpawnWeights != null)
					{
						MechanicBoard[x, y].SpawnWeights = new Dictionary<ItemKind, int>(cell.SpawnWeights.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
					}
					if (cell.SpawnOrder != null)
					{
						MechanicBoard[x, y].SpawnOrder = new SpawnOrderMechanic(cell.SpawnOrder);
					}
					
					// Each mechanic goes into the slot of its own layer, so a later mechanic in
					// the same layer replaces an earlier one. A cornerstone target is recorded
					// only when the cell yields at least one mechanic.
					foreach(var mechanic in mechanicsProducer.GetMechanicsInCell(cell))
					{
						MechanicBoard[x, y][mechanic.Layer] = mechanic;
						if(board.IsCornerstoneTarget(x, y))
							cornerstoneTargets.Add(pos);
						if(mechanic is CornerstoneItemMechanic)
							cornerstoneItems.Add(pos);
					}
				}
			}
			// Producer multi-cell mechanics come first. Then one CornerstoneMechanic is added per
			// cornerstone item, and all of them share the finished target set.
			MultiCellMechanics.AddRange(mechanicsProducer.GetMultiCellMechanics());
			CornerStoneTargets = cornerstoneTargets;
			foreach(var ci in cornerstoneItems)
				MultiCellMechanics.Add(new CornerstoneMechanic(ci, cornerstoneTargets));
			foreach (var cb in board.ConveyorBelts)
				additionalMechanics.Add(new ConveyorBeltMechanic(cb));
			// Kite mechanics are added only when the board has any, so a board without kites adds
			// no entry to the extra lines.
			if (board.KiteGenerators.Any())
				additionalMechanics.Add(new KiteGenerators(board.KiteGenerators));
			if(kiteGeneratorTargets.Any())
				additionalMechanics.Add(new KiteGeneratorTargets(kiteGeneratorTargets));
		}

		/// <summary>
		/// Counts a mechanic toward a goal when its goal type matches and something of it is left.
		/// A MatchAroundCell counts until both its vertical and horizontal sides are broken; any
		/// other mechanic counts while its hit points are above zero.
		/// </summary>
		private bool IsGoalTargetMechanic(Mechanic mechanic, GameScreen.GoalType type)
		{
			if (mechanic.GetGoalType() != type)
				return false;

			if (mechanic is MatchAroundCell mac)
				return !mac.VerticalBroken || !mac.HorizontalBroken;
			if (mechanic.HitPoints > 0)
				return true;

			return false;
		}

		/// <summary>
		/// True only inside the grid and on a cell that is not a hole.
		/// </summary>
		public bool IsValidCell(int x, int y)
		{
			if(x < 0 || y < 0)
				return false;
			if(x >= Width || y >= Height)
				return false;
			return MechanicBoard[x, y] != null;
		}
		
		/// <summary>
		/// Scans the whole board, ignoring longboard areas, and collects the positions of cells
		/// with a live mechanic for the goal. The set collapses a cell that holds several such
		/// mechanics into one position.
		/// </summary>
		public HashSet<Lime.IntVector2> GetCellPositionsForGoal(GameScreen.GoalType goal)
		{
			var cellMechanics = new HashSet<Lime.IntVector2>();

			for (var x = 0; x < this.MechanicBoard.GetLength(0); x++)
			{
				for (var y = 0; y < this.MechanicBoard.GetLength(1); y++)
				{
					if (this.MechanicBoard[x, y] is null)
						continue;

					foreach (var mechanic in this.MechanicBoard[x, y].Mechanics)
					{
						var position = new Lime.IntVector2(x, y);
						if (mechanic is null)
							continue;

						// If it's not an empty cell with HO tile and the mechanics apply to goal
						if (this.IsGoalTargetMechanic(mechanic, goal))
							cellMechanics.Add(position);

						// For HiddenObject, a live TileMechanic also marks the cell, whatever goal
						// type the tile reports.
						if (goal == GameScreen.GoalType.HiddenObject && mechanic is TileMechanic && mechanic.HitPoints > 0)
							cellMechanics.Add(position);
					}

				}
			}

			return cellMechanics;
		}

		/// <summary>
		/// Maps the goal positions back to cells. None are null, because the positions come from
		/// non-hole cells.
		/// </summary>
		public HashSet<CellMechanic> GetCellsForGoal(GameScreen.GoalType goal)
		{
			var result = new HashSet<CellMechanic>();
			var positions = this.GetCellPositionsForGoal(goal);

			foreach (var position in positions)
				result.Add(this.MechanicBoard[position.X, position.Y]);

			return result;
		}

		/// <summary>
		/// Replaces the bonus layer. pos is not checked, so it must be inside the board and not a
		/// hole.
		/// </summary>
		public void AddBonusTo(Lime.IntVector2 pos,BonusMechanic bonus)
		{
			MechanicBoard[pos.X, pos.Y][Layer.Bonus] = bonus;
		}

		/// <summary>
		/// Swaps items and bonuses of two cells.
		/// </summary>
		/// <param name="lhs">First cell to swap with <paramref name="rhs"/>.</param>
		/// <param name="rhs">Second cell to swap with <paramref name="lhs"/>.</param>
		public bool TrySwap(Lime.IntVector2 lhs, Lime.IntVector2 rhs)
		{
			// Only the item and bonus layers move. Positions are not bounds-checked, so both must
			// lie inside the board. Nothing changes when either cell is a hole or not swappable.
			var left = MechanicBoard[lhs.X, lhs.Y];
			var right = MechanicBoard[rhs.X, rhs.Y];
			if(left == null || right == null || !left.IsSwappable() || !right.IsSwappable())
				return false;

			//swap items and bonuses only! Bowtie, stars, wood, presents, etc - all staying still.
			(left[Layer.Item], right[Layer.Item]) = (right[Layer.Item], left[Layer.Item]);

			(left[Layer.Bonus], right[Layer.Bonus]) = (right[Layer.Bonus], left[Layer.Bonus]);

			// If either cell is carpeted (carpet hit points zero), both end up carpeted, so a swap
			// carries carpet onto the other cell.
			var carpetLeft = left.Mechanics.OfType<CarpetCellMechanic>().First();
			var carpetRight = right.Mechanics.OfType<CarpetCellMechanic>().First();
			if ((carpetLeft is not null && carpetLeft.HitPoints == 0) || (carpetRight is not null && carpetRight.HitPoints == 0))
				carpetLeft.HitPoints = carpetRight.HitPoints = 0;

			// A cornerstone mechanic tracks its item's position, so it follows the swapped item:
			// one at lhs moves to rhs, and one at rhs moves to lhs.
			foreach(var mcm in MultiCellMechanics.OfType<CornerstoneMechanic>())
			{
				if(mcm.CornerStonePosition == lhs)
					mcm.CornerStonePosition = rhs;
				else if(mcm.CornerStonePosition == rhs)
					mcm.CornerStonePosition = lhs;
			}
			return true;
		}

		/// <summary>
		/// Hits one cell once and returns the hits produced by the mechanics it destroys. Mechanics
		/// are visited in the order Mechanics yields them, and empty and destroyed ones are
		/// skipped. The first live mechanic that will not take the hit stops the walk and shields
		/// the rest. After a hit, a later mechanic is hit only if the last mechanic hit allows
		/// hitting through to it.
		/// </summary>
		private List<HitEntry> Hit(Lime.IntVector2 pos, HitReason hitReason, bool hittingAround, out int score)
		{
			score = 0;
			Mechanic firstReceveierOfExtraHits = null;
			var extraHits = new List<HitEntry>();
			var hittedMechanicsList = new List<Mechanic>();
			foreach (var mechanic in MechanicBoard[pos.X, pos.Y].Mechanics)
			{
				if (mechanic == null || mechanic.HitPoints == 0)
					continue;
				// Around hits, which come from a neighbouring match, also require the mechanic to
				// accept hits from around.
				if(hittingAround && mechanic.IsReceivingAroundHits() && mechanic.IsReceivingHits(hittedMechanicsList, hitReason) ||
					(!hittingAround && mechanic.IsReceivingHits(hittedMechanicsList, hitReason)))
				{
					if (firstReceveierOfExtraHits == null || firstReceveierOfExtraHits.IsAllowedToHitThrough(mechanic, hitReason))
					{
						mechanic.Hit(hitReason);
						firstReceveierOfExtraHits = mechanic;
						hittedMechanicsList.Add(firstReceveierOfExtraHits);
						// Scoring depends on the outcome: a destroyed mechanic earns its remove
						// score, and a surviving one earns its hit score. A mechanic whose goal
						// type belongs to a multi-cell mechanic earns only the hit score even when
						// it is destroyed.
						if (mechanic.HitPoints == 0 && !mechanic.GetGoalType().IsMultiCellMechanic())
						{
							if(mechanic.CanProduceNewHits())
							{
								// A BlockerBombComplexMechanic destroyed by the shovel produces no
								// new hits and no remove score.
								if (!(mechanic is BlockerBombComplexMechanic) || hitReason != HitReason.Shovel)
								{
									extraHits.AddRange(mechanic.ProduceNewHits(this, pos));
								}
							}
							if (hitReason != HitReason.Shovel || !(mechanic is BlockerBombComplexMechanic))
							{
								score += mechanic.GetRemoveScore(hittedMechanicsList, boardConfig, hitReason);
							}
						}
						else score += mechanic.GetHitScore(boardConfig, hitReason);
					}
				}
				else
				{
					break;
				}
			}
			return extraHits;
		}
		
		/// <summary>
		/// Bounds are inclusive at both ends. Out-of-range positions and holes are skipped, so
		/// callers may pass Width or Height as a maximum.
		/// </summary>
		public IEnumerable<CellMechanic> EnumerateCells(Lime.IntVector2 mins, Lime.IntVector2 maxs)
		{
			for (var x = mins.X; x <= maxs.X; ++x)
				for (var y = mins.Y; y <= maxs.Y; ++y)
					if (IsValidCell(x, y) && MechanicBoard[x, y] != null)
					{
						yield return MechanicBoard[x, y];
					}
		}

		/// <summary>
		/// For a horizontal area, First and Last are columns; for a vertical area they are rows.
		/// With no areas, the whole board is enumerated. Unlike IsCellBelongsToCurrentAreaOnly,
		/// this does not exclude cells shared with later areas.
		/// </summary>
		public IEnumerable<CellMechanic> EnumerateCellsFromCurrentArea()
		{
			if (longboardActiveAreas.Count > 0)
			{
				var area = longboardActiveAreas[longboardIndex];
				if (area.Direction == LongboardDirection.Horizontal)
				{
					return EnumerateCells(new Lime.IntVector2(area.First, 0), new Lime.IntVector2(area.Last, Height));
				}
				else
				{
					return EnumerateCells(new Lime.IntVector2(0, area.First), new Lime.IntVector2(Width, area.Last));
				}
			}
			else
			{
				return EnumerateCells();
			}
		}

		public IEnumerable<CellMechanic> EnumerateCellsWithItems()
		{
			foreach (var cell in EnumerateCellsFromCurrentArea())
				if (cell?[Layer.Item] != null)
					yield return cell;
		}

		/// <summary>
		/// Line bonuses, area bombs, waterfall and sonic wave can always spread carpet. A color
		/// bomb can spread it only when one of its hit cells is already carpeted, meaning its
		/// carpet hit points are zero.
		/// </summary>
		private bool MaySpreadCarpet(HitReason reason, Dictionary<Lime.IntVector2, int> hits)
		{
			if (reason is HitReason.VerticalLineBonus or HitReason.HorizontalLineBonus or HitReason.AreaBombBonus or HitReason.Waterfall or HitReason.SonicWave or HitReason.SonicWaveFirstHit)
				return true;

			if (reason == HitReason.ColorBomb &&
			    hits.Any() &&
			    hits.Any(c =>
			    {
				    var pos = c.Key;
				    var cell = GetCellSafe(pos);
				    return cell is not null && cell[Layer.Carpet].HitPoints == 0;
			    }))
				return true;

			return false;
		}

		/// <summary>
		/// Do hits wher value is number of times the mechanics at this cell should be hit.
		/// </summary>
		/// <returns>Gained score.</returns>
		public int PerformHits(List<HitEntry> hitEntries, int iteration = 0, bool transitCarpetSpreadingToNextHitEntry = false)
		{
			// Applies the entries in order. Every position is hit Hits times; a match also hits
			// its neighbours and surrounding walls, and waterfall and sonic wave hit the wall
			// below. Carpet is then spread, and complex and multi-cell mechanics react. Hits
			// produced along the way are gathered and applied in one recursive round, and the
			// match cache is cleared before returning.
			int score = 0;
			var extraHits = new List<HitEntry>();
			var hasCarpetInEntry = false;
			foreach (var hit in hitEntries)
			{
				var hits = hit.Hits;
				var reason = hit.Reason;
				var canSpreadCarpet = MaySpreadCarpet(reason, hits);
				// The positions of this entry. They are handed to HitAroundCells so that a
				// neighbour already in the match, or already hit from around, is not hit again.
				var itemPositions = hits.Select(h => h.Key).ToHashSet();
				if (hits.Any())
				{
					//2 line carpet fix
					var firstHit = hits.First();
					// The carpet state of the entry's first cell, when it is in bounds, sets the
					// flag. For a color bomb, any carpeted hit cell sets it as well.
					var position = firstHit.Key;
					if (position.X < Width && position.X >= 0 && position.Y < Height && position.Y >= 0)
					{
						var cell = GetCellSafe(position);
						hasCarpetInEntry = cell is not null && cell[Layer.Carpet].HitPoints == 0;
					}

					//Carpet should be spreaded to all cells of multiple cleared (created) lines, but not to non-carpet cells
					if (reason == HitReason.ColorBomb)
						hasCarpetInEntry |= hits.Any(kvp =>
						{
							var cell = GetCellSafe(kvp.Key);
							return cell is not null && cell[Layer.Carpet].HitPoints == 0;
						});
					// The flags are not reset between entries and are passed to the recursive
					// round. Once an entry starts on carpet, later entries and chained hits spread
					// carpet too.
					transitCarpetSpreadingToNextHitEntry |= hasCarpetInEntry;
				}

				hasCarpetInEntry |= transitCarpetSpreadingToNextHitEntry;
				foreach (var _ in hits)
				{
					var (position, hitNumbers) = _;
					// Skips positions off the board, holes when there are no longboard areas, and
					// cells outside the current area.
					if(position.X >= Width || position.X < 0 || position.Y >= Height || position.Y < 0)
						continue;
					if (!IsCellBelongsToCurrentAreaOnly(position))
						continue;
					// A count of zero or less performs no hit, but the cell can still receive
					// carpet below.
					for(int i = 0; i < hitNumbers; ++i)
					{
						extraHits.AddRange(Hit(position, reason, false, out var hitScore));
						score += hitScore;
						if (reason == HitReason.Match)
						{
							score += HitAroundCells(position, reason, itemPositions);
							score += HitAroundWalls(position);
						}

						if (reason is HitReason.Waterfall or HitReason.SonicWave)
							score += horizontalWalls[position.X, position.Y].Hit(boardConfig);
					}

					// An eligible cell becomes carpeted (hit points 0) when the flag is set or it
					// was already carpeted; otherwise it is set to 1. For example, a line bonus
					// whose first cell is carpeted carpets every eligible cell on the line.
					if (canSpreadCarpet)
					{
						var cell = GetCellSafe(position);
						if (cell is not null && cell.Mechanics.All(m => m is null || m.IsAllowedToSpreadCarpet(reason)))
						{
							hasCarpetInEntry |= cell[Layer.Carpet].HitPoints == 0;
							cell[Layer.Carpet].HitPoints = hasCarpetInEntry ? 0 : 1;
						}
					}
				}

				// After each entry the whole board is rechecked. A complex mechanic whose
				// OnAfterHit returns true is scored as removed with the entry's reason, and it may
				// add hits for the chained round.
				for(int i = 0; i < MechanicBoard.GetLength(0); i++)
				{
					for (int j = 0; j < MechanicBoard.GetLength(1); j++)
					{
						if (MechanicBoard[i, j] == null)
							continue;
						foreach (var mechanic in MechanicBoard[i, j].Mechanics)
						{
							if(mechanic is ComplexMechanic complex && complex.OnAfterHit(MechanicBoard, MechanicBoard[i, j]))
							{
								score += mechanic.GetRemoveScore(new List<Mechanic>(), boardConfig, reason);
								if (mechanic.CanProduceNewHits())
									extraHits.AddRange(mechanic.ProduceNewHits(this, new Lime.IntVector2(i, j)));
							}
						}
					}
				}
				// Completed multi-cell mechanics are skipped, so each is scored only once.
				foreach (var mcm in MultiCellMechanics)
				{
					if(!mcm.IsCompleted && mcm.OnAfterHit(this, hit))
						score += mcm.GetRemoveScore(boardConfig);
				}
			}
			//there should be hard cap of chained hit iterations
			if(++iteration < 2)
				score += PerformHits(extraHits, iteration, hasCarpetInEntry);
			allKindOfMatchesCache = null;
			return score;
		}

		/// <summary>
		/// Hits every wall touching the matched cell. A wall between two matched cells is hit once
		/// from each of them.
		/// </summary>
		private int HitAroundWalls(Lime.IntVector2 pos)
		{
			int score = 0;
			if (IsWallOnLeft(pos))
				score += this.verticalWalls[pos.X - 1, pos.Y].Hit(this.boardConfig);
			if (IsWallAbove(pos))
				score += this.horizontalWalls[pos.X, pos.Y - 1].Hit(this.boardConfig);
			if (IsWallOnRight(pos))
				score += this.verticalWalls[pos.X, pos.Y].Hit(this.boardConfig);
			if (IsWallBelow(pos))
				score += this.horizontalWalls[pos.X, pos.Y].Hit(this.boardConfig);
			return score;
		}

		/// <summary>
		/// With no longboard areas, any non-hole cell belongs. Otherwise the position must lie in
		/// the current area and in no later one; holes are not checked in that case. For example,
		/// with column areas 0-8 and 6-14 and index 0, column 3 belongs but column 7 does not.
		/// </summary>
		public bool IsCellBelongsToCurrentAreaOnly(Lime.IntVector2 pos)
		{
			bool IsInTheArea(int idx)
			{
				var area = longboardActiveAreas[idx];
				if (area.Direction == LongboardDirection.Vertical)
					return pos.Y >= area.First && pos.Y <= area.Last;
				else
					return pos.X >= area.First && pos.X <= area.Last;
			}

			if (longboardActiveAreas.Count == 0)
				return GetCellSafe(pos) != null;
			
			var isCellInArea = IsInTheArea(longboardIndex);
			for (int i = longboardIndex + 1; i < longboardActiveAreas.Count; i++)
			{
				if (IsInTheArea(i))
					isCellInArea = false;
			}

			return isCellInArea;
		}

		/// <summary>
		/// The top row has no wall above it. For any other row, the wall above is the horizontal
		/// wall of the row above.
		/// </summary>
		public bool IsWallAbove(Lime.IntVector2 pos)
		{
			var x = pos.X;
			var y = pos.Y;
			if (x < 0 || x >= Width || y <= 0 || y >= Height)
				return false;
			return this.horizontalWalls[x, y - 1].HitPoints > 0;
		}

		/// <summary>
		/// Reads the cell's own horizontal wall, including on the last row.
		/// </summary>
		public bool IsWallBelow(Lime.IntVector2 pos)
		{
			var x = pos.X;
			var y = pos.Y;
			if (x < 0 || x >= Width || y < 0 || y >= Height)
				return false;
			return this.horizontalWalls[x, y].HitPoints > 0;
		}

		/// <summary>
		/// The leftmost column has no wall on its left. For any other column, the wall is the
		/// vertical wall of the column to the left.
		/// </summary>
		public bool IsWallOnLeft(Lime.IntVector2 pos)
		{
			var x = pos.X;
			var y = pos.Y;
			if (x <= 0 || x >= Width || y < 0 || y >= Height)
				return false;
			return this.verticalWalls[x - 1, y].HitPoints > 0;
		}

		public bool IsWallOnRight(Lime.IntVector2 pos)
		{
			var x = pos.X;
			var y = pos.Y;
			if (x < 0 || x >= Width || y < 0 || y >= Height)
				return false;
			return this.verticalWalls[x, y].HitPoints > 0;
		}

		/// <summary>
		/// Returns null for positions off the board as well as for holes.
		/// </summary>
		public CellMechanic GetCellSafe(Lime.IntVector2 pos)
		{
			return GetCellSafe(pos.X, pos.Y);
		}

		public CellMechanic GetCellSafe(int x, int y)
		{
			if (x < 0 || y < 0 || x >= Width || y >= Height)
				return null;
			return MechanicBoard[x, y];
		}

		/// <summary>
		/// Only a match hits around. Each neighbour not behind a wall has its first MatchAroundCell
		/// marked broken on the matching side. The neighbour is then hit as an around hit, at most
		/// once per entry because of existsHits. Hits produced by these around hits are discarded,
		/// and the summed score is returned.
		/// </summary>
		private int HitAroundCells(Lime.IntVector2 position, HitReason t, HashSet<Lime.IntVector2> existsHits)
		{
			int exploddedBoxAmount = 0;

			if (t == HitReason.Match)
			{
				// explode box for matching.
				if (!IsWallAbove(position))
					exploddedBoxAmount += ExplodeBoxForKitchen(MechanicBoard, position, Lime.IntVector2.Up, true);
				if (!IsWallBelow(position))
					exploddedBoxAmount += ExplodeBoxForKitchen(MechanicBoard, position, Lime.IntVector2.Down, true);
				if (!IsWallOnLeft(position))
					exploddedBoxAmount += ExplodeBoxForKitchen(MechanicBoard, position, Lime.IntVector2.Left, false);
				if (!IsWallOnRight(position))
					exploddedBoxAmount += ExplodeBoxForKitchen(MechanicBoard, position, Lime.IntVector2.Right, false);
			}

			return exploddedBoxAmount;

			// Explode `box` and return the score it gives.
			int ExplodeBoxForKitchen(CellMechanic[,] mechanicBoard, Lime.IntVector2 pos, Lime.IntVector2 offset, bool vertical)
			{
				// Turns the direction into the absolute position of the neighbour.
				offset += pos;
				if(offset.X >= mechanicBoard.GetLength(0) || offset.X < 0 || offset.Y >= mechanicBoard.GetLength(1) || offset.Y < 0)
					return 0;

				// Hit the `box`.
				var cell = mechanicBoard[offset.X, offset.Y];
				if (cell is null)
					return 0;

				// Up and down neighbours break the vertical side, and left and right neighbours
				// break the horizontal side. Only the first MatchAroundCell is marked, and it is
				// marked even if the neighbour was already hit.
				foreach (var mac in cell.Mechanics.OfType<MatchAroundCell>())
				{
					if (vertical)
						mac.VerticalBroken = true;
					else
						mac.HorizontalBroken = true;
					
					break;
				}

				if (existsHits.Add(offset))
				{
					Hit(offset, t, true, out var score);
					return score;
				}
				return 0;
			}
		}

		/// <summary>
		/// Goes column by column over the whole board, skipping holes and ignoring longboard areas.
		/// </summary>
		public IEnumerable<CellMechanic> EnumerateCells()
		{
			for (var x = 0; x < Width; ++x)
			{
				for (var y = 0; y < Height; ++y)
				{
					if (MechanicBoard[x, y] != null)
					{
						yield return MechanicBoard[x, y];
					}
				}
			}
		}

		/// <summary>
		/// Only marble items match. A marble does not match when a desert or lock over-item covers
		/// it or when the cell's kind is None. A null cell is not matchable.
		/// </summary>
		public bool IsMatchableCell(CellMechanic c)
		{
			if (c?[Layer.Item] is MarbleMechanic)
			{
				if (c[Layer.OverItem] != null)
				{
					Mechanic overItem = c[Layer.OverItem];
					if (overItem is DesertMechanic || overItem is LockMechanic)
						return false;
				}
				
				return c.Kind != ItemKind.None;
			}

			return false;
		}

		/// <summary>
		/// Maps a match length to a config score. Lengths 3 to 6 use their own scores, 7 or more
		/// use Match7Score (8 gives Match7Score, for example), and fewer than 3 give 0.
		/// </summary>
		public int GetScoreByMatchedMarblesCount(BoardConfig config, int matchCount)
		{
			return matchCount switch
			{
				3 => config.Match3Score,
				4 => config.Match4Score,
				5 => config.Match5Score,
				6 => config.Match6Score,
				>= 7 => config.Match7Score,
				_ => 0
			};
		}

		/// <summary>
		/// Stripes need a marble with no live over-item and an empty bonus slot.
		/// </summary>
		public bool CanApplyStripesTo(Lime.IntVector2 pos)
		{
			if (!IsValidCell(pos.X, pos.Y))
				return false;
			var cell = GetCellSafe(pos);
			if (cell?[Layer.Item] is MarbleMechanic)
			{
				return (cell[Layer.OverItem] == null || cell[Layer.OverItem].HitPoints == 0) && cell[Layer.Bonus] is EmptyBonusMechanic;
			}

			return false;
		}

		/// <summary>
		/// Needs an item that is not under deep desert or a lock. Flash bombs, blocker bombs and
		/// cornerstone items qualify only with a live tile under them or some over-item. For
		/// example, a cornerstone item with neither is refused.
		/// </summary>
		public bool CanApplyEarthquakeTo(Lime.IntVector2 pos)
		{
			if (!IsValidCell(pos.X, pos.Y))
				return false;
			var cell = GetCellSafe(pos);
			var under = cell[Layer.UnderItem] is TileMechanic { HitPoints: > 0 };
			var item = cell[Layer.Item];
			var over = cell[Layer.OverItem];

			var hasIce =
				item is not null and
				(FlashBombMechanic
				 or BlockerBombComplexMechanic or CornerstoneItemMechanic);
			return item is not null &&
			       over is not DeepDesertMechanic and not LockMechanic &&
			       (!hasIce || under || over is not null);
		}

		/// <summary>
		/// Returns every non-hole cell of the column, top to bottom. A column off the board gives
		/// an empty set.
		/// </summary>
		public HashSet<Lime.IntVector2> GetHitPositionsForWaterfallPowerUp(int column)
		{
			var result = new HashSet<Lime.IntVector2>();

			for (var i = 0; i < this.Height; i++)
			{
				var cellMechanic = this.GetCellSafe(column, i);
				if (cellMechanic is not null)
				{
					result.Add(cellMechanic.Position);
				}
			}

			return result;
		}

		/// <summary>
		/// Cornerstone goal cells are hit first. Then up to three cells in the Down direction from
		/// each are hit; holes are skipped but do not stop the count. PerformHits applies the two
		/// entries in that order, and a cell in both sets is hit twice.
		/// </summary>
		public List<HitEntry> GetHitPositionsForSonicWavePowerUp()
		{
			var firstHits = new HashSet<Lime.IntVector2>();
			var secondHits = new HashSet<Lime.IntVector2>();
			foreach (var cell in GetCellsForGoal(GameScreen.GoalType.Cornerstone))
			{
				firstHits.Add(cell.Position);
				for (var i = 1; i < 4; i++)
				{
					var lowerCell = GetCellSafe(cell.Position + Lime.IntVector2.Down * i);
					if (lowerCell is not null)
					{
						secondHits.Add(lowerCell.Position);
					}
				}
			}

			return new List<HitEntry>
			{
				new ()
				{
					Hits = firstHits.ToDictionary(c=> c, _=> 1),
					Reason = HitReason.SonicWaveFirstHit,
				},
				new ()
				{
					Hits = secondHits.ToDictionary(c=> c, _=> 1),
					Reason = HitReason.SonicWave,
				}
			};
		}

		/// <summary>
		/// Applies the hits to this model, so callers usually work on a copy, then counts how many
		/// incomplete goals are reached. Returns true only when every goal in incompleteGoals is
		/// reached.
		/// </summary>
		public bool PerformHitsAndCheckGoalsForCompletion(HashSet<GameScreen.GoalType> incompleteGoals, 
			Dictionary<GameScreen.GoalType, int> goalScores, IEnumerable<HitEntry> hits, int matchScore = 0)
		{
			var score = PerformHits(hits.ToList());
			var gainedGoalsCount = 0;
			foreach (var goal in incompleteGoals)
			{
				var neededScore = goalScores[goal];
				var gainedScore = 0;
				// For a single-cell goal, the goal score of every destroyed mechanic of that goal
				// is summed cell by cell, whatever destroyed it. The goal counts once the running
				// sum reaches the needed score.
				if (!goal.IsMultiCellMechanic())
				{
					foreach (var cell in EnumerateCells())
					{
						foreach (var mechanic in cell.Mechanics)
						{
							if (mechanic is not null &&
							    mechanic.GetGoalType() == goal &&
							    mechanic.HitPoints == 0)
								gainedScore += mechanic.GetRemoveScoreGoal(costFromLevel, getResourceLevelByGoalType);
						}
						if (gainedScore >= neededScore)
						{
							gainedGoalsCount++;
							break;
						}
					}
				}
				else
				{
					// For a multi-cell goal, a completed carpet reaches the goal at once, and
					// other completed mechanics add one each.
					foreach (var cell in MultiCellMechanics)
					{
						if (cell.GetGoalType() == goal)
						{
							if (cell.IsCompleted)
							{
								if (cell is CarpetMechanic)
									gainedScore += neededScore;
								else
									gainedScore++;
							}
							
							if (gainedScore >= neededScore)
							{
								gainedGoalsCount++;
								break;
							}
						}
					}
				}
			}

			if (incompleteGoals.Contains(GameScreen.GoalType.Score))
			{
				var score2 = score + matchScore;
				// Example: a goal of 1000, hit score 300, match score 200 and multiplier 2 give
				// 1000 - 1000 = 0, so the score goal counts.
				if (goalScores[GameScreen.GoalType.Score] - score2 * ScoreMultiplier <= 0)
					gainedGoalsCount++;
			}
			return incompleteGoals.Count == gainedGoalsCount;
		}

		/// <summary>
		/// Returns positions of cells with items to simulate the swap.
		/// </summary>
		public IEnumerable<Lime.IntVector2> FindSwapPositions(MatchEntry matchEntry)
		{
			// SwapCellPos is the entry's gap cell. Each neighbour not behind a wall is a possible
			// swap if its marble has the entry's kind and is not already part of the line.
			// Positions are yielded lazily in the order up, down, left, right.
			var pos = matchEntry.SwapCellPos;
			if (!this.IsWallAbove(pos))
			{
				var position = pos + Lime.IntVector2.Up;

				if (IsBasicMarbleMechanic(position, matchEntry))
					yield return position;
			}
			if (!this.IsWallBelow(pos))
			{
				var position = pos + Lime.IntVector2.Down;
				if (IsBasicMarbleMechanic(position, matchEntry))
					yield return position;
			}
			if (!this.IsWallOnLeft(pos))
			{
				var position = pos + Lime.IntVector2.Left;
				if (IsBasicMarbleMechanic(position, matchEntry))
					yield return position;
			}
			if (!this.IsWallOnRight(pos))
			{
				var position = pos + Lime.IntVector2.Right;
				if (IsBasicMarbleMechanic(position, matchEntry))
					yield return position;
			}
		}

		/// <summary>
		/// Pairs each candidate with each of its possible swaps and groups the pairs by gap cell. A
		/// gap cell with no usable neighbour gets no key.
		/// </summary>
		public Dictionary<Lime.IntVector2, List<MatchSolution>> FindMatchSolutions(bool includeSubmatches = true)
		{
			if (!this.TryFindAllMatchCandidates(out var allMatchCandidates, includeSubmatches))
				return new Dictionary<Lime.IntVector2, List<MatchSolution>>();
			var result = new Dictionary<Lime.IntVector2, List<MatchSolution>>();
			foreach (var matchEntry in allMatchCandidates)
			{
				foreach (var swapPos in this.FindSwapPositions(matchEntry))
				{
					var matchSolution = new MatchSolution() { MatchEntry = matchEntry, SwapPos = swapPos };
					result.TryAdd(matchEntry.SwapCellPos, new List<MatchSolution>());
					result[matchEntry.SwapCellPos].Add(matchSolution);
				}
			}

			return result;
		}

		/// <summary>
		/// Defaults to no submatches, unlike FindMatchSolutions.
		/// </summary>
		public bool TryFindAllMatchCandidates(out IReadOnlyList<MatchEntry> result, bool includeSubmatches = false)
		{
			result = this.FindAllMatchCandidates(includeSubmatches);
			return result.Any();
		}

		/// <summary>
		/// Collects the kinds of the matchable cells in the current area, searches each kind, and
		/// stores the combined list in the cache.
		/// </summary>
		private IReadOnlyList<MatchEntry> FindAllMatchCandidates(bool includeSubmatches = false)
		{
			if (this.allKindOfMatchesCache is not null)
				return this.allKindOfMatchesCache;
			var kinds = new HashSet<ItemKind>();
			foreach(var cell in this.EnumerateCellsWithItems())
				if(this.IsMatchableCell(cell))
					kinds.Add(cell.Kind);
			allKindOfMatchesCache = FindMatchCandidatesOfKind(kinds, includeSubmatches);
			return this.allKindOfMatchesCache;
		}

		/// <summary>
		/// Create submatches by removing begin and/or end cells from original match if that cell
		/// is corresponded to the target match kind.
		/// </summary>
		/// <param name="matches">List of matched cells.</param>
		/// <param name="kind">Target item kind to submatch.</param>
		private void AddSubMatches(List<List<CellMechanic>> matches, ItemKind kind)
		{
			// Only lines longer than three that contain a non-kind cell are trimmed. Cells of the
			// kind are dropped from the front, and separately from the back, while the current
			// ends are more than 2 apart. Example for kind a and line a a c a a: the front pass
			// adds a c a a and c a a, and the back pass adds a a c a and a a c.
			var submatches = new List<List<CellMechanic>>();
			foreach (var match in matches)
			{
				if(match.Count <= 3)
					continue;
				
				// If match! not only contains 1 kind item
				var firstCell = match.FirstOrDefault(m => m.Kind != kind);
				if (firstCell == null)
					continue;
				
				for (int i = 0, j = match.Count - 1; i != j; ++i)
				{
					if((match[i].Position - match[j].Position).Length() <= 2.0f)
						break;
					if(match[i].Kind != kind)
						break;
					submatches.Add(match.GetRange(i+1, j - i));
				}
				for (int i = 0, j = match.Count - 1; i != j; --j)
				{
					if((match[i].Position - match[j].Position).Length() <= 2.0f)
						break;
					if(match[j].Kind != kind)
						break;
					submatches.Add(match.GetRange(i, j - i));
				}
			}
			matches.AddRange(submatches);
		}

		/// <summary>
		/// Find matches of certain kinds and maybe with submatches.
		/// </summary>
		/// <param name="kinds">Kinds to find matches for.</param>
		/// <param name="includeSubmatches">Set it true to create submatches. For example if there is horizontal match of kind {[0]a [1]b [2]b [3]b [4]c}, then will be found match {[1]b [2]b [3]b} also.</param>
		public List<MatchEntry> FindMatchCandidatesOfKind(HashSet<ItemKind> kinds, bool includeSubmatches = false)
		{
			// For each kind, rows and columns are scanned, submatches are optionally added, and
			// crossing lines are merged. Merged originals are dropped only when submatches are
			// off.
			var orderedResult = new List<MatchEntry>();
			foreach (var kind in kinds)
			{
				var horizontal = this.FindMatchesOfKind(kind, true, includeSubmatches);
				var vertical = this.FindMatchesOfKind(kind, false, includeSubmatches);
				if (includeSubmatches)
				{
					AddSubMatches(horizontal, kind);
					AddSubMatches(vertical, kind);
				}
				orderedResult.AddRange(MergeHorizontalsAndVerticals(horizontal, vertical, kind, !includeSubmatches));
			}

			return orderedResult;
		}

		/// <summary>
		/// Finds all multiple match of one kind and creates multilines.
		/// </summary>
		/// <param name="kind">Kind of items to match.</param>
		/// <param name="horizontal">Match lines in horizontal direction.</param>
		/// <param name="includeSubmatches">Include or not include lines like {[0]a [1]b [2]c [3]c [4]c} (result line will be {[1]b [2]c [3]c} in this case).</param>
		private List<List<CellMechanic>> FindMatchesOfKind(ItemKind kind, bool horizontal, bool includeSubmatches = false)
		{
			// Scans each row (when horizontal) or column and returns runs of the kind that may
			// hold one gap. The first non-kind cell after a break is the gap, and it joins the run
			// only when its over-item layer is empty. A second gap or a hole ends the run, which
			// is kept if it has more than two cells. Example: a a b a a c gives a a b a a, then,
			// restarting after b, a a c.
			var matchLines = new List<List<CellMechanic>>();
			CellMechanic[,] board = this.MechanicBoard;
			// max/min indexes in lower loop because of `i` and `j` are for x and y dimensions,
			// improves readabirity and avoids copypaste of similar loops
			int i = 0, jMax;
			int minj = 0, minmaxj = 0;
			int width = board.GetLength(0), height = board.GetLength(1);
			int outer = horizontal ? height : width, inner = horizontal ? width : height;
			for (; i < outer; ++i)
			{
				var counter = 1;
				var currentMatch = new List<CellMechanic>();
				for (int j = minj, n = inner; j < n; ++j)
				{
					var current = horizontal ? board[j, i] : board[i, j];

					// Push item to match sequence.
					if (IsMatchableCell(current) && current.Kind == kind && IsCellBelongsToCurrentAreaOnly(current.Position))
						currentMatch.Add(current);
					// Miss or process tail of current sequence as match if long enough.
					// Miss out of bounds, wall or un–matchable cells
					else
					{
						// A hole or a cell outside the current area breaks the run outright, with
						// no gap allowed.
						if (current is null || !IsCellBelongsToCurrentAreaOnly(current.Position))
						{
							counter = 0;
							minmaxj = j;
						}
						--counter;
						if (counter >= 0) // sequence is not broken yet for same item type: cover
						{
							if (current[Layer.OverItem] is null)
								currentMatch.Add(current);
							// With submatches, the run up to and including the gap is also
							// recorded.
							if (includeSubmatches)
								if (currentMatch.Count > 2)
									matchLines.Add(currentMatch.ToList());
							minmaxj = j;
						}
						else // sequence is broken: create match, cover bonus creation don't count already
						{
							if (currentMatch.Count > 2)
							{
								List<CellMechanic> lastAdded = matchLines.LastOrDefault();
								// With submatches, a run equal to the last recorded one is not
								// added again.
								if (!includeSubmatches || !lastAdded.SequenceEqualWithNullCheck(currentMatch))
									matchLines.Add(currentMatch.ToList());
							}

							currentMatch = new List<CellMechanic>();
							counter = 1;
							// The loop increment then resumes scanning right after the last gap or
							// hole.
							j = minmaxj;
						}
					}
				}

				minj = 0;
				// A run that reaches the end of the line is kept if it is long enough.
				if (currentMatch.Count > 2)
					matchLines.Add(currentMatch.ToList());
			}

			return matchLines;
		}

		/// <summary>
		/// True for a matchable marble of the entry's kind that is not one of the line's own cells
		/// of that kind, so a line cannot fill its gap with its own marble.
		/// </summary>
		private bool IsBasicMarbleMechanic(Lime.IntVector2 position, MatchEntry matchEntry)
		{
			var cell = this.GetCellSafe(position);
			var isNormalMarble = (cell?[Layer.Item] as MarbleMechanic) is not null;
			return isNormalMarble &&
			       this.IsMatchableCell(cell) &&
			       
			       !(matchEntry.Match.Contains(position) && cell.Kind == matchEntry.Kind) &&
			       (cell[Layer.Item] as MarbleMechanic).Kind == matchEntry.Kind;
		}

		/// <summary>
		/// Merges horizontal match sequences with vertical into T-shaped or other sequences.
		/// </summary>
		/// <param name="horizontal">Horizontal match sequences.</param>
		/// <param name="vertical">Vertical match sequences.</param>
		/// <param name="kind">Kind of items the match sequences reffer to.</param>
		/// <param name="removeIntersected">When some sequences are merged to one, they cannot be cleared in one move. Set it to true to
		/// remove merged sequences from original ones.</param>
		internal static List<MatchEntry> MergeHorizontalsAndVerticals(List<List<CellMechanic>> horizontal, List<List<CellMechanic>> vertical, ItemKind kind, bool removeIntersected = true)
		{
			// Lines from the non-empty list form the outer loop. A pair whose first non-kind cells
			// are the same object (a shared gap) is merged into one line holding both, for example
			// a row a a g and a column g a a into an L-shape. With removeIntersected, the outer
			// line and the merged inner lines are dropped as standalone entries.
			var matchedLines = new List<List<CellMechanic>>();
			var horizontalOrVertical = horizontal.Any()? horizontal : vertical;
			var verticalOrHorizontal = horizontal.Any()? vertical : horizontal;
			var hasMerged = new List<List<CellMechanic>>();
			foreach (var l in horizontalOrVertical)
			{
				matchedLines.Add(l);
				foreach (var r in verticalOrHorizontal)
				{
					var rf = r.FirstOrDefault(c => c.Kind != kind);
					var lf = l.FirstOrDefault(c => c.Kind != kind);
					var rl = r.FirstOrDefault(c => c.Kind == kind)?.Kind;
					var ll = l.FirstOrDefault(c => c.Kind == kind)?.Kind;
					if (ll != null && rl != null && lf != null && rf != null && ReferenceEquals(rf, lf) && ll == rl)
					{
						if(removeIntersected)
							matchedLines.Remove(l);
						var merged = new List<CellMechanic>(l.Concat(r));
						hasMerged.Add(r);
						matchedLines.Add(merged);
					}
				}
			}
			foreach(var m in verticalOrHorizontal)
				if(!removeIntersected || !hasMerged.Contains(m))
					matchedLines.Add(m);
			var result = new List<MatchEntry>();
			foreach (var match in matchedLines)
			{
				var matchEntry = CreateMatchEntry(match);
				if (matchEntry != null)
					result.Add(matchEntry);
			}
			return result;
		}

		/// <summary>
		/// Needs three or more cells. The kind with the most cells wins, with ties going to the
		/// first in the dictionary's order, and the first cell of another kind becomes the swap
		/// cell; with none, null is returned. Example: a a b a a gives kind a, with b's cell as the
		/// swap cell. Merged lines count the shared gap twice, but the positions form a set.
		/// </summary>
		private static MatchEntry CreateMatchEntry(List<CellMechanic> match)
		{
			if (match.Count < 3)
			{
				return null;
			}

			var matchColors = new Dictionary<ItemKind, int>();
			foreach (var item in match)
			{
				var kind = item.Kind;
				if (!matchColors.TryGetValue(kind, out var count))
					matchColors[kind] = count = 0;
				matchColors[kind] = ++count;
			}
			var max = matchColors.Max(kvp => kvp.Value);
			var matchKind = matchColors.First(kvp => kvp.Value == max).Key;
			// Get a cell for the future bonus.
			var middleForMax = match.FirstOrDefault(cell => cell.Kind != matchKind);
			if (middleForMax is null)
				return null;
			return new MatchEntry()
			{
				Match = new HashSet<Lime.IntVector2>(match.Select(c=> c.Position)),
				Kind = matchKind,
				SwapCellPos = middleForMax.Position,
				SwapCellKind = middleForMax.Kind,
			};
		}
	}
}

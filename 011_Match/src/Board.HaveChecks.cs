/*
 * Board helpers for cells, multi-cell pieces, gravity and board scans. It enumerates and counts
 * cells, swaps obstacle state between cells, and places or removes match-around items and hidden
 * objects over rectangles of cells. It derives each cell's fall and slide sources and a
 * top-to-bottom fall order from per-cell fall directions. It also answers quest questions such as
 * whether the board has a given feature, or the min, max or count of one. Everything reads or
 * writes the shared cells grid within width and height, plus the MatchArounds and HiddenObjects
 * lists. Many scans take localOnLongboard to skip cells with isLockedByLongboard set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lime;
using Yuzu;
using Match.BoardItems;
using static Match.DirectionHelpers;

namespace Match
{
	public partial class Board
	{
		/// <summary>
		/// Swaps only obstacle, lock and ice state together with their visuals; the cells' items
		/// stay where they are.
		/// </summary>
		public void SwapBlocked(Cell c1, Cell c2)
		{
			(c1.blocked, c2.blocked) = (c2.blocked, c1.blocked);
			(c1.originallyBlocked, c2.originallyBlocked) = (c2.originallyBlocked, c1.originallyBlocked);
			(c1.lockState, c2.lockState) = (c2.lockState, c1.lockState);
			(c1.iceVisualState, c2.iceVisualState) = (c2.iceVisualState, c1.iceVisualState);
			(c1.iceVisual, c2.iceVisual) = (c2.iceVisual, c1.iceVisual);
			(c1.lockVisual, c2.lockVisual) = (c2.lockVisual, c1.lockVisual);
		}

		public void SwapItems(IntVector2 c1, IntVector2 c2)
		{
			SwapItems(GetCell(c1), GetCell(c2));
		}

		/// <summary>
		/// Scans the whole grid and counts non-null cells that hold an item.
		/// </summary>
		public int CalcNumberOfItems()
		{
			int count = 0;
			for (int index = 0; index < width; index++)
			{
				for (int index2 = 0; index2 < height; index2++)
				{
					if (cells[index, index2] != null && cells[index, index2].Item != null)
					{
						count++;
					}
				}
			}

			return count;
		}

		/// <summary>
		/// Yields lazily, column by column (x outer, y inner), and skips null cells.
		/// </summary>
		public IEnumerable<Cell> EnumerateCells()
		{
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					if (cells[x, y] != null) {
						yield return cells[x, y];
					}
				}
			}
		}

		public IEnumerable<Cell> EnumerateCellsWithItems()
		{
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					var cell = cells[x, y];
					// The null-conditional also skips null cells, because a null cell gives a null
					// Item.
					if (cell?.Item != null)
						yield return cells[x, y];
				}
			}
		}

		/// <summary>
		/// Both bounds are inclusive. Coordinates off the board are dropped by IsValidCell, so maxs
		/// may go past the board edge.
		/// </summary>
		public IEnumerable<Cell> EnumerateCells(IntVector2 mins, IntVector2 maxs)
		{
			for (int x = mins.X; x <= maxs.X; ++x) {
				for (int y = mins.Y; y <= maxs.Y; ++y) {
					if (IsValidCell(x, y) && cells[x, y] != null) {
						yield return cells[x, y];
					}
				}
			}
		}

		public IEnumerable<Cell> EnumerateCellsFromCurrentArea()
		{
			// Without a longboard, the whole board is the current area.
			if (!IsLongboard)
				return EnumerateCells();
			var activeArea = LongboardActiveAreas[CurrentLongboardAreaIndex];
			// A horizontal area covers rows First..Last across every column. For example, First=3
			// and Last=7 scans x from 0 to Width and y from 3 to 7. Passing Width or Height as the
			// inclusive maximum is harmless because the extra column or row is filtered out.
			return activeArea.Direction == LongboardDirection.Horizontal
				? EnumerateCells(new IntVector2(0, activeArea.First), new IntVector2(Width, activeArea.Last))
				: EnumerateCells(new IntVector2(activeArea.First, 0), new IntVector2(activeArea.Last, Height));
		}

		/// <summary>
		/// Draws up to eight times from the other overload to avoid ignoreMarbleKind. If all eight
		/// draws hit it, the last draw is returned anyway. An empty allowedItems list skips drawing
		/// and returns Marble1.
		/// </summary>
		public ItemKind RandomMarbleKind(
			List<ItemKind> allowedItems,
			ItemKind ignoreMarbleKind = ItemKind.None,
			Dictionary<ItemKind, int> overrideWeights = null)
		{
			ItemKind randomMarbleKind = ItemKind.Marble1;
			if (allowedItems.Count > 0) {
				for (int attempt = 8; attempt > 0; attempt--) {
					randomMarbleKind = RandomMarbleKind(overrideWeights: overrideWeights, allowedItemsReweightedByHelper: allowedItems);
					// A negative ignoreMarbleKind accepts the first draw.
					if (ignoreMarbleKind < 0 || ignoreMarbleKind != randomMarbleKind)
						break;
				}
			}
			return randomMarbleKind;
		}

		/* Match around stuff */

		public void SetupMatchAroundDamage(IntVector2 pos, bool isVerticalDamage)
		{
			// Throwing wrapper for callers that treat a cell with no match-around as an error.
			if (!TrySetupMatchAroundDamage(pos, isVerticalDamage))
				throw new InvalidOperationException();
		}

		/// <summary>
		/// Marks one cell of a match-around as opened vertically or horizontally and plays that
		/// part's animation. It returns false if the cell or its match-around is null.
		/// </summary>
		public bool TrySetupMatchAroundDamage(IntVector2 pos, bool isVerticalDamage)
		{
			Cell cell = cells[pos.X, pos.Y];
			if (cell == null) {
				return false;
			}
			MatchAroundItem mai = cell.MatchAroundItem;
			if (mai == null) {
				return false;
			}
			int dx = pos.X - mai.CellMin.X;
			int dy = pos.Y - mai.CellMin.Y;
			// The child name is built from 1-based row then column offsets inside the piece. For
			// example, pos (5,4) with CellMin (4,3) gives dx=1, dy=1 and the name "Cells/22".
			Widget innerCell = mai.Visual["Cells/" + (dy + 1).ToString() + (dx + 1).ToString()];
			if (isVerticalDamage) {
				innerCell["Vert"].RunAnimation("Opened");
				cell.MatchAroundVertBroken = true;
			} else {
				innerCell["Horz"].RunAnimation("Opened");
				cell.MatchAroundHorzBroken = true;
			}
			return true;
		}
		
		public void SetupMatchAround(string id, IntVector2 pos, string level = null)
		{
			// The result is ignored, so a failed placement is silent.
			TrySetupMatchAround(id, pos, level);
		}
		
		/// <summary>
		/// On a playable board, the footprint comes from the cloned visual's scaled size divided by
		/// CellSize. A 180x120 visual at scale 1 with 60x60 cells gives 3x2 cells, so cellMax = pos
		/// + (2,1). Otherwise the footprint stays 2x2 and nothing is checked.
		/// </summary>
		public bool TrySetupMatchAround(string id, IntVector2 pos, string level = null)
		{
			Widget visual = null;
			var cellMin = pos;
			var cellMax = pos + IntVector2.One;
			if (playableBoard) {
				visual = BoardAnimsFrame[id].DeepCloneFast<Widget>();
				cellMax = new IntVector2(
					(int)Math.Round(visual.Size.X * visual.Scale.X / CellSize.X) + pos.X - 1,
					(int)Math.Round(visual.Size.Y * visual.Scale.Y / CellSize.Y) + pos.Y - 1);
				for (int x = cellMin.X; x <= cellMax.X; x++) {
					for (int y = cellMin.Y; y <= cellMax.Y; y++) {
						// Any missing, occupied, locked, blocked, path-target or baking-mold cell
						// rejects the placement before the board changes. Walls count only between
						// cells inside the footprint; walls on its outer edge are allowed.
						if (!CellExists(x, y) ||
						     cells[x, y].Item != null ||
						     cells[x, y].IsMatchAround ||
						     cells[x, y].BlockedByLock ||
							 IsPathTarget(new IntVector2(x, y)) ||
							 cells[x, y].blocked != 0 || cells[x, y].IsBakingMold ||
						     ((x < cellMax.X && IsWallOnRight(x, y, WallDetectionMode.Default)) ||
						      (y < cellMax.Y && IsWallBelow(x, y, WallDetectionMode.Default)))) {
							return false;
						}
					}
				}
			}
			var mai = new MatchAroundItem();
			mai.Visual = visual;
			mai.CellMin = cellMin;
			mai.CellMax = cellMax;
			// A null or non-numeric level leaves Level at its default.
			if (int.TryParse(level, out var t)) {
				mai.Level = t;
			}
			if (playableBoard) {
				// Two levels per inner cell node, matching the Vert and Horz parts that
				// TrySetupMatchAroundDamage opens.
				mai.NumLevels = CalcMatchAroundLevelCount(visual);
			} else {
				mai.NumLevels = 8;
			}
			for (int x = cellMin.X; x <= cellMax.X; ++x) {
				for (int y = cellMin.Y; y <= cellMax.Y; ++y) {
					// Items under the footprint are removed, and every covered cell shares the
					// same MatchAroundItem instance.
					cells[x, y].Item = null;
					cells[x, y].MatchAroundItem = mai;
				}
			}
			if (playableBoard) {
				// Centers the visual on the footprint. The center in cell units is (min+max+1)/2;
				// min (2,3) and max (4,4) give (3.5,4) times CellSize.
				visual.Position = (Vector2)(cellMin + cellMax + IntVector2.One) * Vector2.Half * CellSize;
				visual.Unlink();
				visual.PushToNode(marbleAnims);
				visual.RunAnimation("Init");
			}
			MatchArounds.Add(mai);
			return true;
		}

		/// <summary>
		/// Clears the item from every cell in its rectangle, then detaches the visual and drops the
		/// item from MatchArounds.
		/// </summary>
		public void RemoveMatchAround(MatchAroundItem mai)
		{
			bool outOfBoard = false;
			for (int x = mai.CellMin.X; x <= mai.CellMax.X; ++x) {
				for (int y = mai.CellMin.Y; y <= mai.CellMax.Y; ++y) {
					if (IsValidCell(x, y)) {
						cells[x, y].MatchAroundItem = null;
					} else {
						outOfBoard = true;
					}
				}
			}
			// If part of the rectangle is off the board, a full scan catches any other cell still
			// pointing at this item.
			if (outOfBoard) {
				// Slow path with looking throughout all board
				foreach (var cell in EnumerateCells().Where(cell => cell.MatchAroundItem == mai)) {
					cell.MatchAroundItem = null;
				}
			}
			mai.Visual.Unlink();
			mai.Visual = null;
			MatchArounds.Remove(mai);
		}

		/* Hidden objects */

		public void SetupHiddenObject(string id, bool rotated, IntVector2 origin)
		{
			// Throwing wrapper around TrySetupHiddenObject.
			if (!TrySetupHiddenObject(id, rotated, origin))
				throw new InvalidOperationException();
		}

		/// <summary>
		/// The id supplies both type and size, and rotation swaps width and height. For example,
		/// "Bomb2x3" rotated at origin (1,1) becomes 3x2, with cellMax (3,2). Unlike match-arounds,
		/// items in the covered cells are left alone.
		/// </summary>
		public bool TrySetupHiddenObject(string id, bool rotated, IntVector2 origin)
		{
			HiddenObjectType htype;
			IntVector2 size;
			if (!ParseHiddenObjectID(id, out htype, out size)) {
				return false;
			}
			var sizeRotated = rotated ? new IntVector2(size.Y, size.X) : size;
			var cellMin = origin;
			var cellMax = origin + sizeRotated - IntVector2.One;
			for (int x = cellMin.X; x <= cellMax.X; ++x) {
				for (int y = cellMin.Y; y <= cellMax.Y; ++y) {
					// Rejects missing cells, overlap with another hidden object, conveyors and
					// water, all before any state changes.
					if (!CellExists(x, y) || cells[x, y].HiddenObject != null || cells[x, y].Conveyor != null || cells[x, y].IsWater) {
						return false;
					}
				}
			}
			Widget visual = null;
			if (playableBoard) {
				visual = BoardAnimsFrame[id].DeepCloneFast<Widget>();
				visual.Unlink();
				// A rotated object's visual is turned 90 degrees to match the swapped footprint.
				visual.Rotation = rotated ? 90 : 0;
				visual.RunAnimation("Def");
			}
			var ho = new HiddenObject() {
				Id = id,
				Type = htype,
				CellMin = cellMin,
				CellMax = cellMax,
				Rotated = rotated,
				Visual = visual,
				SizeUnrotated = size
			};
			// The visual is positioned before cells reference the object.
			RefreshHiddenObjectPos(ho);
			for (int x = ho.CellMin.X; x <= ho.CellMax.X; ++x) {
				for (int y = ho.CellMin.Y; y <= ho.CellMax.Y; ++y) {
					cells[x, y].HiddenObject = ho;
				}
			}
			HiddenObjects.Add(ho);
			return true;
		}

		/// <summary>
		/// Clears cell references and removes the object from HiddenObjects; its visual is not
		/// unlinked here.
		/// </summary>
		public void RemoveHiddenObject(HiddenObject ho)
		{
			bool outOfBoard = false;
			for (int x = ho.CellMin.X; x <= ho.CellMax.X; ++x) {
				for (int y = ho.CellMin.Y; y <= ho.CellMax.Y; ++y) {
					if (IsValidCell(x, y)) {
						cells[x, y].HiddenObject = null;
					} else {
						outOfBoard = true;
					}
				}
			}
			if (outOfBoard) {
				// Slow path with looking throughout all board
				foreach (var cell in EnumerateCells().Where(cell => cell.HiddenObject == ho)) {
					cell.HiddenObject = null;
				}
			}
			HiddenObjects.Remove(ho);
		}

		/// <summary>
		/// The id must end in "&lt;width&gt;x&lt;height&gt;" after a non-empty prefix. "Kite3x2"
		/// gives Kite with size (3,2). "2x3" does not match because the lazy prefix needs at least
		/// one character before the digits. An unknown prefix gives Regular, and digits too large
		/// for int fail TryParse and return false.
		/// </summary>
		private bool ParseHiddenObjectID(string id, out HiddenObjectType type, out IntVector2 size)
		{
			type = HiddenObjectType.Regular;
			size = IntVector2.Zero;
			System.Text.RegularExpressions.Match match = Regex.Match(id, @"(?<Prefix>.+?)(?<Width>\d+)x(?<Height>\d+)\z");
			if (!match.Success) {
				return false;
			}
			string prefix = match.Groups["Prefix"].Value;
			if (prefix.StartsWith("Line")) {
				type = HiddenObjectType.Line;
			} else if (prefix.StartsWith("Bomb")) {
				type = HiddenObjectType.Bomb;
			} else if (prefix.StartsWith("Kite")) {
				type = HiddenObjectType.Kite;
			} else if (prefix.StartsWith("Lightning")) {
				type = HiddenObjectType.Lightning;
			} else  {
				type = HiddenObjectType.Regular;
			}
			int w;
			if (!int.TryParse(match.Groups["Width"].Value, out w)) {
				return false;
			}
			int h;
			if (!int.TryParse(match.Groups["Height"].Value, out h)) {
				return false;
			}
			size = new IntVector2(w, h);
			return true;
		}

		private void RefreshHiddenObjectPos(HiddenObject ho)
		{
			if (ho.Visual != null) {
				// Same centering formula as for match-arounds and CellsCenter.
				ho.Visual.Position = (Vector2)(ho.CellMin + ho.CellMax + IntVector2.One) * Vector2.Half * CellSize;
			}
		}

		/// <summary>
		/// On each call, visuals freeze while Speed is zero and snap to the center of their current
		/// rectangle.
		/// </summary>
		private void UpdateMatchArounds()
		{
			foreach (var mai in MatchArounds) {
				var visual = mai.Visual;
				if (visual != null) {
					visual.Frozen = Speed == 0.0f;
					visual.Position = (Vector2)(mai.CellMin + mai.CellMax + IntVector2.One) * Vector2.Half * CellSize;
				}
			}
		}

		private static int CalcMatchAroundLevelCount(Widget visual)
		{
			// Counts the direct children of the "Cells" node.
			return visual["Cells"].Nodes.Count * 2;
		}

		
		public BaffleWallsBoard BaffleWalls
		{
			get { return baffleWallsBoard; }
		}

		/// <summary>
		/// Returns the live grid array, not a copy.
		/// </summary>
		public Cell[,] Cells
		{
			get
			{
				return cells;
			}
		}

		public Vector2 CellsCenter(IntVector2 min, IntVector2 max)
		{
			return (Vector2)(min + max + IntVector2.One) * Vector2.Half * CellSize;
		}

		/// <summary>
		/// Rebuilds fall and slide sources from scratch. Each cell flags the neighbour it falls
		/// into with the opposite direction, and flags its two 45-degree diagonal neighbours as
		/// left or right slide sources. The fall order is recomputed only if some cell falls in a
		/// direction other than Down.
		/// </summary>
		public void UpdateFallSources()
		{
			// Set when any cell's fall direction differs from Down.
			haveModifiedFallDirection = false;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x,y];
					if (cell != null) {
						// Clear every cell first, because the next pass only ORs flags in.
						cell.FallSources = Directions.None;
						cell.LeftSlideSources = Diagonals.None;
						cell.RightSlideSources = Diagonals.None;
					}
				}
			}
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					if (cells[x, y] != null) {
						Direction direction = cells[x, y].FallDirection;
						if (direction != Direction.Down) {
							haveModifiedFallDirection = true;
						}
						var pos = new IntVector2(x, y);
						IntVector2 neighbor = pos + direction.ToIntVector();
						if (IsValidCell(neighbor)) {
							GetCell(neighbor).FallSources |= direction.Inverse().GetFlag();
						}
						neighbor = pos + direction.Rotate45CW().ToIntVector();
						if (IsValidCell(neighbor)) {
							GetCell(neighbor).LeftSlideSources |= direction.Rotate45CW().Inverse().GetFlag();
						}
						neighbor = pos + direction.Rotate45CCW().ToIntVector();
						if (IsValidCell(neighbor)) {
							GetCell(neighbor).RightSlideSources |= direction.Rotate45CCW().Inverse().GetFlag();
						}
					}
				}
			}
			if (!haveModifiedFallDirection) {
				// With only Down directions, cellsFromTopToBottom is left unchanged.
				return;
			}
			var oldDefaultWallDetection = DefaultWallDetection;

            // Obstacles has no effect until next match
            DefaultWallDetection = WallDetectionMode.OnlyUnbreakable;
			try {
				CalculateCellFallOrder();
			} finally {
				DefaultWallDetection = oldDefaultWallDetection;
			}
		}

		/// <summary>
		/// Builds fall layers round by round. Each round collects the unflagged cells that cannot
		/// fall as the next layer and flags them. cell.flag means a row is already assigned, so the
		/// method relies on ResetFlags running first.
		/// </summary>
		void CalculateCellFallOrder()
		{
			ResetFlags();
			int numCells = 0;
			Cell bottomOfFallStack = null;
			bool considerWalls = true;
			bool considerDiagonalWalls = true;
			int highestFallOrder = 0;
			bool found;
			while (true) {
				found = false;
				Cell topOfFallStack = null;
				for (int x = 0; x < width; ++x) {
					for (int y = 0; y < height; ++y) {
						Cell cell = cells[x, y];
						if (cell != null) {
							if (!cell.flag) {
								IntVector2 pos = new IntVector2(x, y);
								if (!CanFallEx(pos, considerWalls, considerDiagonalWalls)) {
									cell.AddToList(ref topOfFallStack);
								} else {
									found = true;
								}
							}
						}
					}
				}
				// Finding a layer restores full wall checking for the next round.
				if (topOfFallStack != null) {
					considerWalls = true;
					considerDiagonalWalls = true;
					do {
						Cell cell = topOfFallStack;
						cell.flag = true;
						cell.FallRow = highestFallOrder;
						cell.RemoveFromList(ref topOfFallStack);
						cell.AddToList(ref bottomOfFallStack);
						++numCells;
					} while (topOfFallStack != null);
					++highestFallOrder;
				} else {
					// No stuck cells and no falling cells means every cell has been assigned.
					if (!found) {
						break;
					}
					// If every remaining cell can still fall, constraints are relaxed: first walls
					// are ignored, then diagonal walls. If both are already off, it logs a gravity
					// loop and stops, and unassigned cells are left out of the array.
					if (considerWalls) {
						considerWalls = false;
					} else {
						if (!considerDiagonalWalls) {
							Logger.Write(
								LogLevel.Generator,
								"Level design ERROR! Gravity loops are not allowed!");
							break;
						}
						considerDiagonalWalls = false;
					}
				}
			}
			int i = 0;
			cellsFromTopToBottom = new Cell[numCells];
			while (bottomOfFallStack != null) {
				// Reverses the numbering so the first layer found gets the highest FallRow. With
				// layers 0, 1 and 2, highestFallOrder is 3 and they become 3, 2 and 1.
				bottomOfFallStack.FallRow = (highestFallOrder - bottomOfFallStack.FallRow);
				cellsFromTopToBottom[i++] = bottomOfFallStack;
				bottomOfFallStack.RemoveFromList(ref bottomOfFallStack);
			}
		}

		/// <summary>
		/// Does update cells Position property.
		/// </summary>
		protected void UpdateCellPositions()
		{
			// Keeps each cell's Position equal to its grid index; null cells are skipped.
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					if (cells[x, y] != null) {
						cells[x, y].Position = new IntVector2(x, y);
					}
				}
			}
		}

		/// <summary>
		/// Does update cell teleport flags.
		/// </summary>
		protected void UpdateTeleportFlags()
		{
			// Gives each teleport source and its target the same single bit, one bit per pair in
			// scan order. The third pair gets 1<<2 = 4. After 32 pairs the bits wrap back to bit 0
			// and are reused.
			int last = 0;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x, y];
					if (cell != null && cell.teleportTarget != InvalidCell) {
						cell.TeleportFlag = (1 << last);
						GetCell(cell.teleportTarget).TeleportFlag = (1 << last);
						last++;
						if (last == sizeof(int) * 8) {
							last = 0;
						}
					}
				}
			}
		}

		/// <summary>
		/// Does know if given board is editor's one.
		/// </summary>
		/// <returns><c>true</c> if it is editor board; otherwise, <c>false</c>.</returns>
		protected virtual bool IsEditorBoard()
		{
			// The base board is never an editor board; derived types may override this.
			return false;
		}

		#region Quests

		/// <summary>
		/// Obstacles are blocked values 1 through 3.
		/// </summary>
		public bool HaveObstacles(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null 
						&& cells[i, j].blocked >= 1 
						&& cells[i, j].blocked <= 3 
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns 2 as soon as any cell has blocked == -4. Otherwise it returns 1 if some cell has
		/// -1, and 0 if neither appears.
		/// </summary>
		public int MaxChainsLevel()
		{
			int maxLevel = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && maxLevel == 0 && cells[i, j].blocked == -1) {
						maxLevel = 1;
					} else if (cells[i, j] != null && cells[i, j].blocked == -4) {
						maxLevel = 2;
						return maxLevel;
					}
				}
			}
			return maxLevel;
		}

		/// <summary>
		/// Highest obstacle value in 1..3. The break leaves only the inner loop, and later columns
		/// cannot raise the result above 3.
		/// </summary>
		public int MaxObstaclesLevel()
		{
			int maxLevel = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.blocked >= 1 && cell.blocked <= 3 && cell.blocked > maxLevel) {
						maxLevel = cell.blocked;
						if (maxLevel == 3) {
							break;
						}
					}
				}
			}
			return maxLevel;
		}

		/// <summary>
		/// Maps sticker values 4..6 to levels 1..3. With no such cell, the result is -3.
		/// </summary>
		public int MaxStikersLevel()
		{
			int maxBlocked = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.blocked >= 4 && cell.blocked <= 6 && cell.blocked > maxBlocked) {
						maxBlocked = cell.blocked;
						if (maxBlocked == 6) {
							break;
						}
					}
				}
			}
			return maxBlocked - 3;
		}

		public bool HasGrow()
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					// Checks originallyBlocked rather than the current blocked value.
					if (cell != null && cell.originallyBlocked == 1) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Highest armour value found. At 2, the break stops only the current column.
		/// </summary>
		public int MaxTileLevel()
		{
			int maxArmour = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.armour > 0 && cell.armour > maxArmour) {
						maxArmour = cell.armour;
					}
					// Armour level pinned to 2.
					if (maxArmour == 2) {
						break;
					}
				}
			}
			return maxArmour;
		}

		/// <summary>
		/// Desert is blocked == -2.
		/// </summary>
		public bool HaveDesert(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].blocked == -2 
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Deep desert is blocked == -3.
		/// </summary>
		public bool HaveDeepDesert(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].blocked == -3
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		public bool HasKiteGenerator(bool localOnLongboard = false)
		{
			return EnumerateCells().Any(c => c.blocked == Board.KiteGenerator && (!localOnLongboard || !c.isLockedByLongboard));
		}

		/// <summary>
		/// A time bomb is an item with a positive turnLimit whose iceBomb flag is false.
		/// </summary>
		public bool HaveTimeBomb(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& cells[i, j].Item.turnLimit > 0 && !cells[i, j].Item.iceBomb
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		public bool HaveIceBomb(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.Item != null 
						&& cell.Item.turnLimit > 0 && cell.Item.iceBomb
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {

						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Smallest turnsLeft among time bombs; with none, returns Int32.MaxValue.
		/// </summary>
		public int MinTimeBombTicks(bool localOnLongboard = false)
		{
			// t - minimal ticks
			int t = System.Int32.MaxValue;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.Item != null 
						&& cell.Item.turnLimit > 0 && !cell.Item.iceBomb
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						t = t.Min(cell.Item.turnsLeft);
					}
				}
			}
			return t;
		}

		/// <summary>
		/// Largest turnsLeft among time bombs; with none, returns 0.
		/// </summary>
		public int MaxTimeBombTicks(bool localOnLongboard = false)
		{
			// t - maximum ticks
			int t = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.Item != null 
						&& cell.Item.turnLimit > 0 && !cell.Item.iceBomb
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						t = t.Max(cell.Item.turnsLeft);
					}
				}
			}
			return t;
		}

		/// <summary>
		/// Smallest turnsLeft among ice bombs; with none, returns Int32.MaxValue.
		/// </summary>
		public int MinIceBombTicks(bool localOnLongboard = false)
		{
			// t - minimal ticks
			int t = System.Int32.MaxValue;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.Item != null && cell.Item.turnLimit > 0 
						&& cell.Item.iceBomb && (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						t = t.Min(cell.Item.turnsLeft);
					}
				}
			}
			return t;
		}

		/// <summary>
		/// Largest turnsLeft among ice bombs; with none, returns 0.
		/// </summary>
		public int MaxIceBombTicks(bool localOnLongboard = false)
		{
			// t - maximum ticks
			int t = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.Item != null 
						&& cell.Item.turnLimit > 0 && cell.Item.iceBomb
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						t = t.Max(cell.Item.turnsLeft);
					}
				}
			}
			return t;
		}

		/// <summary>
		/// With countBlockedByLock false, ice under a lock is ignored.
		/// </summary>
		public bool HaveIceCubes(bool localOnLongboard = false, bool countBlockedByLock = true)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.IsIce && (!localOnLongboard || !cells[i, j].isLockedByLongboard) 
						&& (countBlockedByLock || !cell.BlockedByLock)) {
						return true;
					}
				}
			}
			return false;
		}

		public int NumBlockerBombs(bool localOnLongboard = false)
		{
			int num = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& cells[i, j].Item.kind == ItemKind.BlockerBomb
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						num++;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Either end of a teleport counts.
		/// </summary>
		public bool HaveTeleport()
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && (cells[i, j].teleportSource != InvalidCell 
						|| cells[i, j].teleportTarget != InvalidCell)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Has no longboard filter; the whole board is scanned.
		/// </summary>
		public bool HaveAreaBombs()
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& cells[i, j].Item.bonus == BonusType.AreaBomb) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Horizontal or vertical bonus counts as a line bomb.
		/// </summary>
		public bool HaveLineBombs()
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& (cells[i, j].Item.bonus == BonusType.HorizontalBomb 
						|| cells[i, j].Item.bonus == BonusType.VerticalBomb)) {
						return true;
					}
				}
			}
			return false;
		}

		public int NumDesertPieces(bool localOnLongboard = false)
		{
			int num = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].blocked == -2
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						num++;
					}
				}
			}
			return num;
		}

		public bool HaveChain(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].BlockedByChain 
						 && (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		public bool HaveEvilStickers(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null) {
						if ((cells[i, j].blocked == 4 || cells[i, j].blocked == 5 
							|| cells[i, j].blocked == 6) 
							&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
							return true;
						}
					}
				}
			}
			return false;
		}

		public bool HaveTrash(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& cells[i, j].Item.IsTrash && (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the same condition as HaveIceBomb.
		/// </summary>
		public bool HaveFreezeBomb(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& cells[i, j].Item.turnLimit > 0 && cells[i, j].Item.iceBomb 
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Any bonus, or a FlashBomb item, counts as a booster.
		/// </summary>
		public bool HaveBoosters()
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& (cells[i, j].Item.bonus  != BonusType.None || cells[i, j].Item.kind == ItemKind.FlashBomb)) {
						return true;
					}
				}
			}
			return false;
		}

		public bool HaveArmouredTiles(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].armour > 0 
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		public bool HaveCornerstonesOnBoard(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& cells[i, j].Item.kind == ItemKind.Cornerstone 
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		public bool HaveBlockerBombs(bool localOnLongboard = false)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& cells[i, j].Item.kind == ItemKind.BlockerBomb
						&& (!localOnLongboard || !cells[i, j].isLockedByLongboard)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Check if the board contains a re-riched mable (could be triggered by the replicator)
		/// </summary>
		public bool HaveResMarbles()
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& cells[i, j].Item.kind >= ItemKind.Marble1 && cells[i, j].Item.kind <= ItemKind.Marble3) {
						return true;
					}
				}
			}
			return false;
		}

		public bool HaveMarble(ItemKind kind)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (cells[i, j] != null && cells[i, j].Item != null 
						&& cells[i, j].Item.kind == kind) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Compares the absolute values of trash kinds in the enum range Toy5..Toy3 and keeps the
		/// largest. It stops a column once Toy5's magnitude is reached and returns the result
		/// offset by BakingMoldOne. With no trash, the result is -BakingMoldOne.
		/// </summary>
		public int MaxTrashLevel()
		{
			int maxKindValue = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.Item != null && cell.Item.kind >= ItemKind.Toy5 && cell.Item.kind <= ItemKind.Toy3 && Math.Abs((int)cell.Item.kind) > maxKindValue) {
						maxKindValue = Math.Abs((int)cell.Item.kind);
					}
					if (maxKindValue == Math.Abs((int)ItemKind.Toy5)) {
						break;
					}
				}
			}
			return maxKindValue - BakingMoldOne;
		}

		public int ObstaclesAmount()
		{
			int count = 0;
			for (int i = 0; i <  width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.IsObstacle) {
						count++;
					}
				}
			}
			return count;
		}

		public int StickersAmount()
		{
			int count = 0;
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Cell cell = cells[i, j];
					if (cell != null && cell.IsRegeneratingSticker) {
						count++;
					}
				}
			}
			return count;
		}
		
		/// <summary>
		/// Qualifies an unlocked cell that is a sticker, is ice, or holds trash with blocked equal
		/// to 0.
		/// </summary>
		public bool HasCellForSurpriseReward()
		{
			return EnumerateCells().Where(c => !c.BlockedByLock && 
					(c.IsSticker || (c.Item != null
						&& c.Item.IsTrash && c.blocked == 0)
						|| c.IsIce)).Any();
		}

		#endregion
	}
}

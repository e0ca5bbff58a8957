/*
 * Part of the Board class that answers yes/no questions about what a level contains, finds runs of
 * three or more matching items, and draws the board's static layers. The Has/Have queries scan the
 * cells array and, when asked, skip cells locked by the longboard. Matching walks every row and
 * then every column, reporting each qualifying run to a callback. The Render methods share
 * CellSize, TransitedPosition and TransitedAlpha, so each layer fades and moves together, and they
 * all pass alpha through ModulateAlpha. RenderFieldCovers fills stickerCoords and RenderStickers
 * consumes and clears it, so the covers pass must run first in a frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;
using Widget = Lime.Widget;
using Yuzu;

#pragma warning disable CA1050

namespace Match
{
	public partial class Board
	{
        /// <summary>
        /// True as soon as any horizontal or vertical wall slot holds Wall.Unbreakable. With
        /// localOnLongboard set, a wall counts only if its cell is not locked by the longboard. The
        /// same scan pattern and flag are used by the queries below.
        /// </summary>
        public bool HaveBaffleWalls(bool localOnLongboard = false)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (baffleWallsBoard.horizontalWalls[x, y] == Wall.Unbreakable || baffleWallsBoard.verticalWalls[x, y] == Wall.Unbreakable)
                    {
                        if (!localOnLongboard || !cells[x, y].isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Like HaveBaffleWalls, but looks for the three breakable levels Level1 to Level3 in
        /// either wall grid.
        /// </summary>
        public bool HaveBreakableWalls(bool localOnLongboard = false)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (baffleWallsBoard.horizontalWalls[x, y] == Wall.Level1 || baffleWallsBoard.horizontalWalls[x, y] == Wall.Level2 || baffleWallsBoard.horizontalWalls[x, y] == Wall.Level3
                        || baffleWallsBoard.verticalWalls[x, y] == Wall.Level1 || baffleWallsBoard.verticalWalls[x, y] == Wall.Level2 || baffleWallsBoard.verticalWalls[x, y] == Wall.Level3)
                    {
                        if (!localOnLongboard || !cells[x, y].isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Null cells are skipped before BlockedByLock is read, so holes in the layout never count.
        /// </summary>
        public bool HaveLocks(bool localOnLongboard = false)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (cells[x, y] != null && cells[x, y].BlockedByLock)
                    {
                        if (!localOnLongboard || !cells[x, y].isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Needs a non-null cell with a non-null item whose hasKey flag is set.
        /// </summary>
        public bool HaveKeys(bool localOnLongboard = false)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if ((cells[x, y] != null) && (cells[x, y].Item != null) && (cells[x, y].Item.hasKey))
                    {
                        if (!localOnLongboard || !cells[x, y].isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool HasGenerators(bool localOnLongboard = false)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (cells[x, y] != null && cells[x, y].IsGenerator)
                    {
                        if (!localOnLongboard || !cells[x, y].isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool HasDecorativeItems(bool localOnLongboard = false)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (cells[x, y] != null && cells[x, y].Item != null && cells[x, y].Item.HasDecorativeItem)
                    {
                        if (!localOnLongboard || !cells[x, y].isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool HasDecorativeLiteItems(bool localOnLongboard = false)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (cells[x, y] != null && cells[x, y].Item != null && cells[x, y].Item.HasDecorativeLiteItem)
                    {
                        if (!localOnLongboard || !cells[x, y].isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool HasTicketManiaItems(bool localOnLongboard = false)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (cells[x, y] != null && cells[x, y].Item != null && cells[x, y].Item.HasTicketManiaItem)
                    {
                        if (!localOnLongboard || !cells[x, y].isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walker paths are stored as cell lists rather than in the grid. Without the flag, any
        /// path at all counts. With the flag, a path counts only if one of its positions is an
        /// existing cell not locked by the longboard. Positions off the board yield null through
        /// GetCellSafe and are ignored.
        /// </summary>
        public bool HasWalkerPaths(bool localOnLongboard = false)
        {
            if (localOnLongboard)
            {
                foreach (WalkerPath path in Paths)
                {
                    foreach (IntVector2 cellPos in path.Cells)
                    {
                        Cell cell = GetCellSafe(cellPos);
                        if (cell != null && !cell.isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return Paths.Any();
            }
        }

        public bool HasWater(bool localOnLongboard = false)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if ((cells[x, y] != null) && cells[x, y].IsWater)
                    {
                        if (!localOnLongboard || !cells[x, y].isLockedByLongboard)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Bounds-checked lookup: returns null both for positions outside the board and for holes
		/// inside it. Callers must handle both.
		/// </summary>
		public Cell GetCellSafe(IntVector2 v)
		{
			if (IsCellWithinBoard(v))
				return cells[v.X, v.Y];
			return null;
		}

		/// <summary>
		/// Runs only in the QA environment. It flags any item whose turnLimit is 1 or 2: a value
		/// above 0 and below 3. A null cell or item makes the lifted comparisons false, so it is
		/// skipped. One dialog is shown however many items match.
		/// </summary>
		private void CheckCorrectness()
		{
			if (Toolbox.QAEnvironment())
			{
				bool lesserValuesFound = false;

				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						Cell cell = cells[x, y];

						// Both comparisons use nullable ints, so a missing cell or item compares
						// as false instead of throwing.
						if (cell?.Item?.turnLimit > 0 && cell?.Item?.turnLimit < 3)
						{
							lesserValuesFound = true;
						}
					}
				}

				if (lesserValuesFound)
				{
					new AlertDialog("Found element (ice bomb or turned marble) with active turn limit that is lesser than 3. This should never happen. Please fix the level and re-save it");
				}
			}
		}

		public Cell GetCellSafe(int x, int y)
		{
			if (IsCellWithinBoard(x, y))
				return cells[x, y];
			return null;
		}

		/// <summary>
		/// Returns null if cornerstone is destroyed horizontally
		/// </summary>
		public List<Cell> GetCornerstoneClearPath(Cell cornerstoneCell)
		{
			// The starting cell is never added to the result; only the cells reached after it are.
			Cell curCell = cornerstoneCell;
			List<Cell> pathCells = new();
			// Busy loop if can't get cornerstone
			while (!curCell.cornerstoneTarget)
			{
				// A teleport target jumps straight to the linked cell. It is indexed directly
				// rather than through GetCellSafe.
				if (curCell.teleportTarget != InvalidCell)
				{
					curCell = cells[curCell.teleportTarget.X, curCell.teleportTarget.Y];
				}
				else
				{
					// Without a teleport, the next step is the neighbour in the cell's own fall
					// direction.
					Cell nextCell = GetCellSafe(DirectionHelpers.ToIntVector(curCell.FallDirection) + curCell.Position);
					if (nextCell != null)
					{
						if (nextCell.IsBakingMold)
						{
							// Entering a baking mold adds every mold cell that is not yet full,
							// skipping cells already in the path. Only the mold cell itself then
							// becomes the current cell.
							var innerCells = GetBakingMoldCells(nextCell.BakingMold).Where(c => !c.IsBakingMoldFull);
							pathCells.AddRange(innerCells.Where(c => !pathCells.Contains(c)));
						}
						// Potential infinite loops protection
						if (IsWallOnDirection(curCell.Position.X, curCell.Position.Y, curCell.FallDirection))
							return pathCells;
						// When a wall blocks the fall direction, the walk stops and returns the
						// cells gathered so far.
						curCell = nextCell;
					}
					else
					{
						// Destroyed horizontally
						return null;
					}
				}
				// Reaching a cell already on the path means the walk loops, and null is returned.
				if (pathCells.Contains(curCell))
					return null;
				// An unblocked cornerstone item on the way is passed through but not recorded in
				// the path.
				if (curCell.Item?.kind == ItemKind.Cornerstone && curCell.blocked == 0)
					continue;
				pathCells.Add(curCell);
			}
			return pathCells;
		}

		public bool IsModifiedFallDirectionAllowed()
		{
			// Modified fall directions depend only on the level format version: versions 2 and up
			// allow them.
			return version > 1;
		}

		public IEnumerable<Cell> EnumerateKiteGeneratorTargets()
		{
			return EnumerateCells().Where(c => c.IsKiteGeneratorTarget);
		}

		/// <summary>
		/// Every row is scanned left to right, then every column top to bottom. A run that lies on
		/// both a row and a column is reported once for each.
		/// </summary>
		public void FindMatches(MatchCallback callback, bool onWholeLongboard = false)
		{
			for (int y = 0; y < height; y++)
				FindMatchesInLine(new IntVector2(0, y), new IntVector2(1, 0), callback, onWholeLongboard);
			for (int x = 0; x < width; x++)
				FindMatchesInLine(new IntVector2(x, 0), new IntVector2(0, 1), callback, onWholeLongboard);
		}

		/// <summary>
		/// Walks from cur by step until it leaves the board, tracking the current kind, run length
		/// and a flag. In this code the flag wasIce is set when a cell in the run is not ice. A run
		/// is reported when it breaks or when the line ends, and only if it is at least 3 long and
		/// that flag is set. Example: kinds A A A B on a row → at the B cell the length is 3, so
		/// the callback receives (0,y) and (2,y), the first and last cells.
		/// </summary>
		protected void FindMatchesInLine(IntVector2 cur, IntVector2 step, MatchCallback callback, bool onWholeLongboard = false)
		{
			ItemKind curKind = ItemKind.None;
			int matchLength = 0;
			bool wasIce = false;
			for (; cur.X >= 0 && cur.X < width && cur.Y >= 0 && cur.Y < height; cur += step)
			{
				var c = cells[cur.X, cur.Y];
				if (IsMatchableCell(c, onWholeLongboard) && c.Item.kind == curKind)
				{
					matchLength++;
					if (!c.IsIce)
						wasIce = true;
				}
				else
				{
					// The run just ended at the previous cell, so its first cell is step × length
					// back from the current position.
					if (matchLength > 2 && wasIce)
						callback.Invoke(cur - step * matchLength, cur - step);
					// An unmatchable cell resets the run completely. A matchable cell of another
					// kind starts a new run of length 1 with itself.
					if (!IsMatchableCell(c, onWholeLongboard))
					{
						curKind = ItemKind.None;
						matchLength = 0;
						wasIce = false;
					}
					else
					{
						curKind = c.Item.kind;
						matchLength = 1;
						wasIce = !c.IsIce;
					}
				}
			}
			// Catches a run that reaches the board edge, where no breaking cell triggers the
			// report inside the loop.
			if (matchLength > 2 && wasIce)
				callback.Invoke(cur - step * matchLength, cur - step);
		}

		/// <summary>
		/// A cell can join a match only if all of the following hold: it has an item with a
		/// non-negative kind; blocked is not -2; its state is None or TestingForMatch; it is not
		/// held by a lock; and it is outside the longboard lock, unless the whole longboard is
		/// being matched.
		/// </summary>
		public bool IsMatchableCell(Cell c, bool onWholeLongboard = false)
		{
			return
				c != null &&
				c.Item != null &&
				(int)c.Item.kind >= 0 &&
				c.blocked != -2 &&
				(c.state == CellState.None || c.state == CellState.TestingForMatch) &&
				!c.BlockedByLock &&
				(!c.isLockedByLongboard || onWholeLongboard);
		}

		/// <summary>
		/// Draws the background tile of every existing non-water cell. Each tile is enlarged by
		/// 22.25% of a cell on every side, so neighbouring tiles overlap. Example: with a cell size
		/// of 100, a tile starts 22.25 before the cell and spans 144.5. Cells whose faded alpha
		/// reaches 0 are not drawn.
		/// </summary>
		private void RenderField(Color4 globalColor)
		{
			var sz = CellSize;
			var overlap = sz * 0.2225f;
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					Cell c = cells[x, y];
					Vector2 pos = TransitedPosition(x, y);
					if (c != null && !c.IsWater)
					{
						var color = ModulateAlpha(globalColor, TransitedAlpha(x, y));
						if (color.A > 0)
						{
							RendererWrapper.Current.DrawSprite(fieldSprite, color, pos * sz - overlap, sz + overlap * 2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Each slot stores the wall below cell (x,y) and the wall to its right. The horizontal
		/// wall is anchored at the top edge of cell (x, y+1) and the vertical one at the left edge
		/// of cell (x+1, y). Sprite sizes are fixed 80×16 units that do not scale with CellSize.
		/// Both sprite arrays are indexed by the wall enum value minus one.
		/// </summary>
		private void RenderWalls(Color4 globalColor)
		{
			var sz = CellSize;
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					var hWall = baffleWallsBoard.horizontalWalls[x, y];
					var vWall = baffleWallsBoard.verticalWalls[x, y];

					const int wallSpriteLength = 80;
					const int wallSpriteThickness = 16;
					const int wallOverhang = 4;
					const int wallSpriteTxOffset = 1;
					const int wallSpriteTyOffset = 2;

					if (hWall != Wall.None || vWall != Wall.None)
					{
						var color = ModulateAlpha(globalColor, TransitedAlpha(x, y));

						if (color.A > 0)
						{
							if (hWall != Wall.None)
							{
								Vector2 pos = TransitedPosition(x, y + 1) * sz;
								pos = new Vector2(pos.X + wallSpriteTxOffset, pos.Y - (wallOverhang * 2));
								ISprite s = horizontalWallsSprites[(int)hWall - 1];
								RendererWrapper.Current.DrawSprite(
									s,
									color,
									pos,
									new Vector2(wallSpriteLength, wallSpriteThickness));
							}

							if (vWall != Wall.None)
							{
								Vector2 pos = TransitedPosition(x + 1, y) * sz;
								pos = new Vector2(pos.X - (wallOverhang * 2 + wallSpriteTxOffset), pos.Y + wallSpriteTyOffset);
								ISprite s = verticalWallsSprites[(int)vWall - 1];
								RendererWrapper.Current.DrawSprite(
									s,
									color,
									pos,
									new Vector2(wallSpriteThickness, wallSpriteLength + 1));
							}
						}
					}
				}
			}
		}

	    /// <summary>
	    /// Draws the hidden objects on the requested layer, either below or above items, through
	    /// one render chain. The renderer state is pushed and popped around the pass. In play, an
	    /// object stays invisible while every cell of its rectangle still has armour, and appears
	    /// once any one of them has none. In the editor it is always shown, and tinted red when
	    /// IsValidPosition rejects its placement.
	    /// </summary>
	    private void RenderHiddenObjects(bool aboveItems = false)
	    {
	        if (HiddenObjects.Count <= 0)
				return;

	        RendererWrapper.Current.PushState(RenderState.Blending | RenderState.Shader | RenderState.Transform1 | RenderState.Transform2);

	        // Transform2 is set to the board widget's local-to-world transform so that widget
	        // visuals land in board space.
	        RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;

			foreach (var hiddenObject in HiddenObjects)
			{
				if (hiddenObject.Visual == null)
					continue;

				if (hiddenObject.RenderAboveItems != aboveItems)
					continue;

	            var hideVisual = true;

	            foreach (Cell cell in EnumerateCells(hiddenObject.CellMin, hiddenObject.CellMax))
	            {
	                if (cell.armour == 0)
	                {
	                    hideVisual = false;
	                    break;
	                }
	            }

	            var currentColor = hdl.GlobalColor;

	            if (IsEditorBoard() && !IsValidPosition(hiddenObject))
	            {
	                currentColor = new Color4(255, 50, 50, 255);
	            }

	            // The fade follows the object's minimum corner cell, scaled by the widget's
	            // opacity and truncated to a byte.
	            currentColor = ModulateAlpha(currentColor, (byte)(TransitedAlpha(hiddenObject.CellMin.X, hiddenObject.CellMin.Y) * hdl.Opacity));

	            if (!IsEditorBoard())
	            {
	                currentColor.A = hideVisual ? (byte)0 : currentColor.A;
	            }

	            hiddenObject.Visual.Color = currentColor;

	            hiddenObject.Visual.RenderChainBuilder.AddToRenderChain(hiddenObjectRenderChain);
	        }

	        // The chain is drawn once for all objects and then cleared, so the next frame starts
	        // empty.
	        RendererWrapper.Current.DrawRenderChain(hiddenObjectRenderChain);
	        hiddenObjectRenderChain.Clear();

	        RendererWrapper.Current.PopState();
	    }

		/// <summary>
		/// Portal widgets and graphics of every conveyor are tinted with their cell's faded alpha.
		/// They are batched into one chain, drawn under the pushed state, and the chain is cleared
		/// afterwards.
		/// </summary>
		private void RenderConveyors(Color4 globalColor)
		{
			RendererWrapper.Current.PushState(RenderState.Blending | RenderState.Shader | RenderState.Transform1 | RenderState.Transform2);

			RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;

			foreach (var conveyor in Conveyors)
			{
				var currentColor = ModulateAlpha(globalColor, TransitedAlpha(conveyor.Cell.Position.X, conveyor.Cell.Position.Y));

				if (conveyor.PortalWidget != null)
				{
					conveyor.PortalWidget.Color = currentColor;
					conveyor.PortalWidget.RenderChainBuilder.AddToRenderChain(conveyorsRenderChain);
				}

				if (conveyor.Graphic != null)
				{
					conveyor.Graphic.Color = currentColor;
					conveyor.Graphic?.RenderChainBuilder.AddToRenderChain(conveyorsRenderChain);
				}
			}

			RendererWrapper.Current.DrawRenderChain(conveyorsRenderChain);
			conveyorsRenderChain.Clear();

			RendererWrapper.Current.PopState();
		}

		/// <summary>
		/// Multiplies the colour's alpha by alpha/255 in integer math. alpha×257 scales the factor
		/// to 16 bits, and adding 255 before the shift rounds upward. Example: A=255 with alpha=128
		/// → 255×32896+255=8388735, shifted right by 16 gives 128. Alpha 255 keeps A unchanged, and
		/// alpha 0 gives 0.
		/// </summary>
		private Color4 ModulateAlpha(Color4 color, byte alpha)
		{
			int a = (alpha << 8) + alpha;
			color.A = (byte)((color.A * a + 255) >> 16);
			return color;
		}

		/// <summary>
		/// Returns the given colour as it is; x and y are not read.
		/// </summary>
		private Color4 GetTransitedColorForLongboard(Color4 globalColor, int x, int y)
		{
			return globalColor;
		}

		/// <summary>
		/// Picks the rectangle the longboard frame is measured against. Outside a longboard it is a
		/// fixed rectangle at (0,0) of size 8 by 8. During the first-screen transition it is the
		/// current area. Once a transition toward a following area has started, it is the next
		/// area's cutout.
		/// </summary>
		private IntRectangle GetDrawingArea()
		{
			bool isLongboard = IsLongboard && CurrentLongboardAreaIndex != -1;
			bool isTransitionInProgress = isLongboard && LongboardTransitionFactor != 0f;
			bool isFirstScreenTransitionInProgress = isLongboard && FirstScreenTransitionInProgress;

			// За пределами лонгборда.
			if (!isLongboard)
			{
				return new IntRectangle(0, 0, 8, 8);
			}

			// Первый экран.
			if (isFirstScreenTransitionInProgress)
			{
				return CalcLongboardAreaCutout(CurrentLongboardAreaIndex);
			}

			// Если текущий активный регион не последний, то нужно добавить к размерам 1 клетку, при условии что переход уже начался.
			int curentCellSize = (isTransitionInProgress && LongboardActiveAreas.Count - 1 > CurrentLongboardAreaIndex) ? 1 : 0;
			return CalcLongboardAreaCutout(CurrentLongboardAreaIndex + curentCellSize);
		}

		/// <summary>
		/// Walks one ring beyond the board, from -1 to width and height, and draws frame pieces on
		/// every position that holds no cell. A quad is chosen from the pattern of the four edge
		/// neighbours, and a quarter corner is drawn where only a diagonal neighbour exists. On a
		/// longboard, frame pieces facing the neighbouring area are drawn with that area's fade.
		/// </summary>
		private void RenderBorder(Color4 globalColor)
		{
			bool isLongboard = IsLongboard && CurrentLongboardAreaIndex != -1;
			bool isLastArea = isLongboard && CurrentLongboardAreaIndex == LongboardActiveAreas.Count - 1;
			LongboardDirection direction = isLongboard ? LongboardActiveAreas[CurrentLongboardAreaIndex].Direction : LongboardDirection.Horizontal;

			IntRectangle drawingArea = GetDrawingArea();

			for (int x = -1; x <= width; x++)
			{
				for (int y = -1; y <= height; y++)
				{
					if (!CellExists(x, y))
					{
						Color4 color = ModulateAlpha(globalColor, TransitedAlpha(x, y));

						// True when this empty position sits just outside the drawing area on the
						// side the longboard scrolls toward. Such positions are still processed
						// when their own alpha is 0, because the neighbouring area may be visible.
						bool bordersHorizontally = isLongboard && (
							direction == LongboardDirection.Vertical && (
								drawingArea.Bottom == (y - 1) ||
								drawingArea.Top == (y + 1)
							) ||
							direction == LongboardDirection.Horizontal && (
								drawingArea.Right == (x - 1) ||
								drawingArea.Left == (x + 1)
							)
						);

						// Если нету смысла рисовать, то не требуется продолжать.
						if (color.A == 0 && !bordersHorizontally)
							continue;

						bool l = CellExists(x - 1, y);
						bool r = CellExists(x + 1, y);
						bool t = CellExists(x, y - 1);
						bool b = CellExists(x, y + 1);

						bool lt = CellExists(x - 1, y - 1);
						bool rt = CellExists(x + 1, y - 1);
						bool lb = CellExists(x - 1, y + 1);
						bool rb = CellExists(x + 1, y + 1);

						Vector2 position = TransitedPosition(x, y);

						// Перекрытия с соседними квадратами рамки.
						if (isLongboard)
						{
							// For the row just below or above the drawing area, pieces are drawn
							// with the adjacent row's fade. This happens only when that row has no
							// cells at all.
							if (direction == LongboardDirection.Vertical)
							{
								if (drawingArea.Bottom == y - 1)
								{
									if (!AnyCellExistsOnRow(y))
									{
										var aboveCellColor = ModulateAlpha(globalColor, TransitedAlpha(x, y - 1));

										if (t)
											DrawCellQuad(frameSprites[1], x, y, aboveCellColor);
										else
										{
											if (rt && !r) DrawBorderCorner(new Vector2(1, 0), position, aboveCellColor);
											if (lt && !l) DrawBorderCorner(Vector2.Zero, position, aboveCellColor);
										}
									}
								}

								if (drawingArea.Top == (y + 1))
								{
									if (!AnyCellExistsOnRow(y))
									{
										var underCellColor = ModulateAlpha(globalColor, TransitedAlpha(x, y + 1));

										if (b)
											DrawCellQuad(frameSprites[7], x, y, underCellColor);
										else
										{
											if (rb && !r) DrawBorderCorner(Vector2.One, position, underCellColor);
											if (lb && !l) DrawBorderCorner(new Vector2(0, 1), position, underCellColor);
										}
									}
								}
							}
							else // horizontal
							{
								// Same as the vertical case, but for the column just right or left
								// of the drawing area.
								if (drawingArea.Right == (x - 1))
								{
									if (!AnyCellExistsOnColumn(x))
									{
										var leftCellColor = ModulateAlpha(globalColor, TransitedAlpha(x - 1, y));

										if (l)
											DrawCellQuad(frameSprites[0], x, y, leftCellColor);
										else
										{
											if (lt && !t) DrawBorderCorner(Vector2.Zero, position, leftCellColor);
											if (lb && !b) DrawBorderCorner(new Vector2(0, 1), position, leftCellColor);
										}
									}
								}

								if (drawingArea.Left == (x + 1))
								{
									if (!AnyCellExistsOnColumn(x))
									{
										var rightCellColor = ModulateAlpha(globalColor, TransitedAlpha(x + 1, y));

										if (r)
											DrawCellQuad(frameSprites[3], x, y, rightCellColor);
										else
										{
											if (rt && !t) DrawBorderCorner(new Vector2(1, 0), position, rightCellColor);
											if (rb && !b) DrawBorderCorner(Vector2.One, position, rightCellColor);
										}
									}
								}
							}
						}

						if (color.A != 0)
						{
							bool bbl = false, bbr = false, bbt = false, bbb = false, bbbl = false, bbbr = false, bbtl = false, bbtr = false;

							// Определяем цвет перекрытий.
							byte bB = (byte)(isLongboard && drawingArea.Bottom == y ? TransitedAlpha(x, y + 1) : 255);
							byte bR = (byte)(isLongboard && drawingArea.Right == x ? TransitedAlpha(x + 1, y) : 255);
							byte bL = (byte)(isLongboard && drawingArea.Left == x ? TransitedAlpha(x - 1, y) : 255);
							byte bT = (byte)(isLongboard && drawingArea.Top == y ? TransitedAlpha(x, y - 1) : 255);

							// Neighbour flags across a fading edge move into the bb* flags and are
							// cleared from the normal set. Those pieces are then drawn only in the
							// amended-colour passes below. The last area skips this for its own
							// scrolling direction on the bottom and right edges.
							if (bB != 255 && !(isLastArea && direction == LongboardDirection.Vertical))
							{
								bbt = b;
								bbtl = lb;
								bbtr = rb;
								b = lb = rb = false;
							}

							if (bT != 255)
							{
								bbb = t;
								bbbl = lt;
								bbbr = rt;
								t = lt = rt = false;
							}

							if (bR != 255 && !(isLastArea && direction == LongboardDirection.Horizontal))
							{
								bbl = r;
								bbbr = rt;
								bbtr = rb;
								r = rt = rb = false;
							}

							if (bL != 255)
							{
								bbr = l;
								bbbl = lt;
								bbtl = lb;
								l = lt = lb = false;
							}

							// Основа рамки, квадраты.
							if (l && t && r && b)
							{
								DrawCellQuad(frameSprites[14], x, y, color);
							}
							else if (!l && t && r && b)
							{
								DrawCellQuad(frameSprites[13], x, y, color);
							}
							else if (l && !t && r && b)
							{
								DrawCellQuad(frameSprites[12], x, y, color);
							}
							else if (l && t && !r && b)
							{
								DrawCellQuad(frameSprites[10], x, y, color);
							}
							else if (l && t && r && !b)
							{
								DrawCellQuad(frameSprites[6], x, y, color);
							}
							else if (l && t && !r && !b)
							{
								DrawCellQuad(frameSprites[2], x, y, color);
							}
							else if (!l && t && r && !b)
							{
								DrawCellQuad(frameSprites[5], x, y, color);
							}
							else if (!l && !t && r && b)
							{
								DrawCellQuad(frameSprites[11], x, y, color);
							}
							else if (l && !t && !r && b)
							{
								DrawCellQuad(frameSprites[8], x, y, color);
							}
							else if (l && !t && r && !b)
							{
								DrawCellQuad(frameSprites[4], x, y, color);
							}
							else if (!l && t && !r && b)
							{
								DrawCellQuad(frameSprites[9], x, y, color);
							}
							else if (l && !t && !r && !b)
							{
								DrawCellQuad(frameSprites[0], x, y, color);
							}
							else if (!l && t && !r && !b)
							{
								DrawCellQuad(frameSprites[1], x, y, color);
							}
							else if (!l && !t && r && !b)
							{
								DrawCellQuad(frameSprites[3], x, y, color);
							}
							else if (!l && !t && !r && b)
							{
								DrawCellQuad(frameSprites[7], x, y, color);
							}

							// Перекрытия со стыками.
							if (!l && !t && lt) DrawBorderCorner(Vector2.Zero, position, color); // левый-верхний угол
							if (!r && !t && rt) DrawBorderCorner(new Vector2(1, 0), position, color); // правый-верхний угол
							if (!l && !b && lb) DrawBorderCorner(new Vector2(0, 1), position, color); // левый-нижний угол
							if (!r && !b && rb) DrawBorderCorner(Vector2.One, position, color); // правый-нижний угол

							// Горизонтальное перекрытие.
							if (isLongboard && drawingArea.Bottom == y)
							{
								Color4 amendedColor = color;

								amendedColor = ModulateAlpha(amendedColor, bB);

								if (bbt)
								{
									DrawCellQuad(frameSprites[7], x, y, amendedColor);
								}

								if (!l && !bbt && bbtl) DrawBorderCorner(new Vector2(0, 1), position, amendedColor);
								if (!r && !bbt && bbtr) DrawBorderCorner(Vector2.One, position, amendedColor);
							}

							if (isLongboard && drawingArea.Top == y)
							{
								Color4 amendedColor = color;

								amendedColor = ModulateAlpha(amendedColor, bT);

								if (bbb)
								{
									DrawCellQuad(frameSprites[1], x, y, amendedColor);
								}

								if (!l && !bbb && bbbl) DrawBorderCorner(Vector2.Zero, position, amendedColor);
								if (!r && !bbb && bbbr) DrawBorderCorner(new Vector2(1, 0), position, amendedColor);
							}

							if (isLongboard && drawingArea.Right == x)
							{
								Color4 amendedColor = color;

								amendedColor = ModulateAlpha(amendedColor, bR);

								if (bbl)
								{
									DrawCellQuad(frameSprites[3], x, y, amendedColor);
								}

								if (!t && !bbl && bbbr) DrawBorderCorner(new Vector2(1, 0), position, amendedColor);
								if (!b && !bbl && bbtr) DrawBorderCorner(Vector2.One, position, amendedColor);
							}

							if (isLongboard && drawingArea.Left == x)
							{
								Color4 amendedColor = color;

								amendedColor = ModulateAlpha(amendedColor, bL);

								if (bbr)
								{
									DrawCellQuad(frameSprites[0], x, y, amendedColor);
								}

								if (!t && !bbr && bbbl) DrawBorderCorner(Vector2.Zero, position, amendedColor);
								if (!b && !bbr && bbtl) DrawBorderCorner(new Vector2(0, 1), position, amendedColor);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws one quarter-cell piece at the corner picked by vCorner, where each component is 0
		/// or 1. The UVs take the matching quarter of the corner sprite. Example: (0,0) samples
		/// 0.007 to 0.5 on both axes, and (1,1) samples 0.5 to 0.993. The outer edge stays 0.007
		/// inside the sprite.
		/// </summary>
		private void DrawBorderCorner(Vector2 vCorner, Vector2 position, Color4 globalColor)
		{
			var sz = CellSize;
			const float middle = 0.5f;
			const float offset = middle - 0.007f;

			RendererWrapper.Current.DrawTexture(frameCornersSprite.AtlasTexture, globalColor,
				(position + vCorner * 0.5f) * sz,
				sz * 0.5f,
				frameCornersSprite.TransformUVCoordinatesToAtlasSpace(new Vector2(middle, middle) + (vCorner - Vector2.One) * offset),
				frameCornersSprite.TransformUVCoordinatesToAtlasSpace(new Vector2(middle, middle) + vCorner * offset));
		}

		/// <summary>
		/// Draws a sprite over exactly one cell. UVs are inset by 0.007 on each side instead of
		/// spanning 0 to 1, which keeps sampling off the sprite's outermost texels.
		/// </summary>
		private void DrawCellQuad(ISprite sprite, int x, int y, Color4 globalColor)
		{
			var sz = CellSize;

			Vector2 position = TransitedPosition(x, y);

			RendererWrapper.Current.DrawTexture(sprite.AtlasTexture, globalColor,
				position * sz,
				sz,
				sprite.TransformUVCoordinatesToAtlasSpace(new Vector2(1, 1) * 0.007f),
				sprite.TransformUVCoordinatesToAtlasSpace(Vector2.One - new Vector2(1, 1) * 0.007f));
		}

		/// <summary>
		/// Draws armour and tornado cracks on each visible cell and records the cells whose
		/// stickers RenderStickers draws next. stickerCoords is replaced with a new list on every
		/// call. In the editor, cells that belong to a hidden object are drawn at reduced alpha.
		/// </summary>
		private void RenderFieldCovers(Color4 globalColor)
		{
			var sz = CellSize;
			var UVSize = new Vector2(1, 1) / 9;

			stickerCoords = new List<IntVector2>();
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					Cell c = cells[x, y];
					if (c != null)
					{
						var color = ModulateAlpha(globalColor, TransitedAlpha(x, y));

						if (color.A != 0)
						{
							if (IsEditorBoard() && c.HiddenObject != null)
							{
								color = ModulateAlpha(color, 150);
							}

							Vector2 pos = TransitedPosition(x, y);

							if (c.armour > 0)
							{
								// assuming that armour is an atlas of 9x9
								var cell = new IntVector2(x % 9, y % 9);
								// Armour 1 uses the first sprite, and any higher armour uses the
								// second.
								var nope = Math.Min(c.armour - 1, 1);

								ISprite armourSprite = armorSprites[nope];
								RendererWrapper.Current.DrawTexture(armourSprite.AtlasTexture, color,
									pos * sz, sz,
									armourSprite.TransformUVCoordinatesToAtlasSpace(new Vector2(UVSize.X * cell.X, UVSize.Y * cell.Y)),
									armourSprite.TransformUVCoordinatesToAtlasSpace(new Vector2(UVSize.X * (cell.X + 1), UVSize.Y * (cell.Y + 1))));
							}
							if (c.blockedByTornado > 0 && color.A > 0)
							{
								// The crack is drawn with alpha blending, then blending is set
								// back to Translucent for the following draws.
								RendererWrapper.Current.Blending = Blending.Alpha;
								RendererWrapper.Current.DrawSprite(crackSprite, color, pos * sz, sz);
								RendererWrapper.Current.Blending = Blending.Translucent;
							}

							// Blocked values 1 to 3 are recorded only when no separate
							// blockedVisual is present. Values 4 to 6 are always recorded.
							if (c.blocked >= 1 && c.blocked <= 3 && c.blockedVisual == null)
							{
								stickerCoords.Add(new IntVector2(x, y));
							}
							if (c.blocked >= 4 && c.blocked <= 6)
							{
								stickerCoords.Add(new IntVector2(x, y));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws the cells collected by RenderFieldCovers, then clears the list. Every recorded
		/// position must still hold a cell, since c is read without a null check. The size scales
		/// by the mean of the conveyor scale modifier's two components, and the sprite is recentred
		/// on the cell. Example: scale 0.5 shifts it by a quarter cell.
		/// </summary>
		private void RenderStickers(Color4 globalColor)
		{
			var sz = CellSize;
			foreach (var v in stickerCoords)
			{
				Cell c = GetCell(v);
				Vector2 pos = TransitedPosition(v.X, v.Y);

				float scale = ((c.ConveyorScaleModifier.X + c.ConveyorScaleModifier.Y) / 2.0f);

				var color = ModulateAlpha(globalColor, TransitedAlpha(v.X, v.Y));
				if (color.A != 0)
				{
					if (IsEditorBoard() && c.HiddenObject != null)
					{
						color = ModulateAlpha(color, 150);
					}

					if (c.blocked >= 1 && c.blocked <= 3 && c.blockedVisual == null)
					{
						// Rows follow the original block level and columns the current one, both
						// counted from 1.
						ISprite k = blockedSprites[c.originallyBlocked - 1, c.blocked - 1];

						RendererWrapper.Current.DrawSprite(k, color,
							pos * sz + ((sz - sz * scale) / 2.0f) + c.ConveyorOffset, sz * scale);
					}
					if (c.blocked >= 4 && c.blocked <= 6)
					{
						// Maps blocked 4 to 6 to a sticker sprite. Normally 4→0, 5→1 and 6→2.
						// While regenerating, 4 and 5 both map to 0 and 6 maps to 1.
						int index;
						if (c.stickerRegenerating)
						{
							index = c.blocked == 4 ? 0 : c.blocked - 4 - 1; //if blocked == 4, then stickerRegenerating == 1
						}
						else
						{
							index = c.blocked - 4;
						}
						RendererWrapper.Current.DrawSprite(stickerSprites[index], color,
							pos * sz + ((sz - sz * c.ScaleUnderLock * scale) / 2.0f) + c.ConveyorOffset,
							sz * c.ScaleUnderLock * scale);
						// The clip is drawn over the sticker with the same rectangle, so both
						// scale with ScaleUnderLock.
						RendererWrapper.Current.DrawSprite(clipSprite, color,
							pos * sz + ((sz - sz * c.ScaleUnderLock * scale) / 2.0f) + c.ConveyorOffset,
							sz * c.ScaleUnderLock * scale);
					}
				}
			}
			stickerCoords.Clear();
		}

		/// <summary>
		/// Clones the named node from BoardAnimsFrame, places and rotates it, and adds it to
		/// uncoverFxs. It then starts the animation. When the animation stops, the clone is
		/// unlinked from its parent. The returned widget lets the caller adjust it further.
		/// </summary>
		protected Widget FireUncoverFx(string name, string animation, Vector2 position, float rotation)
		{
			var effect = BoardAnimsFrame.FindNode(name).Clone<Widget>();
			effect.Position = position;
			effect.Rotation = rotation;
			uncoverFxs.Add(effect);
			effect.RunAnimation(animation);
			effect.AnimationStopped += () =>
			{
				effect.Unlink();
			};

			return effect;
		}

		/// <summary>
		/// Draws every effect in uncoverFxs in board space through one render chain. The state is
		/// pushed before and popped after, and the chain is cleared once drawn.
		/// </summary>
		private void RenderUncoverFxs()
		{
			RendererWrapper.Current.PushState(RenderState.Blending | RenderState.Shader | RenderState.Transform1 | RenderState.Transform2);

			RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;

			foreach (var effect in uncoverFxs)
			{
				effect.AddToRenderChain(uncoverFxsRenderChain);
			}

			RendererWrapper.Current.DrawRenderChain(uncoverFxsRenderChain);
			uncoverFxsRenderChain.Clear();

			RendererWrapper.Current.PopState();
		}
    }
}

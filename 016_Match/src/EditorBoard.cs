/*
 * Adds level editing on top of Board: each OnUpdate maps the mouse to a board cell, and holding
 * the left button (drawing) or right button (erasing) applies the current tool to the hovered cell
 * every frame until release. ButtonPress and RightButtonPress handle one-click edits that step a
 * cell's level up or down. Undo history is a list of full SaveToString snapshots. CommitChange
 * adds a snapshot only when the board serializes differently, then refreshes derived state and
 * raises OnBoardChanged. Render hooks draw hover highlights, longboard areas, portal links, timer
 * selection, fall-direction arrows and the cells LoadDiff marked. InitUndoRedo must run before
 * CommitChange, Undo or Redo, because the buffer stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class EditorBoard : Board
	{
		/// <summary>
		/// Set when the left button is pressed over the edit area and cleared on release. While it
		/// is true, OnUpdate applies the current tool to the hovered cell on every frame.
		/// </summary>
		private bool drawingMode = false;
		/// <summary>
		/// Right-button counterpart of drawingMode. While it is true, OnUpdate runs the erase
		/// branch for the current tool on every frame.
		/// </summary>
		private bool erasingMode = false;
		/// <summary>
		/// Serialized board snapshots. Index 0 is the state captured by InitUndoRedo, and
		/// undoRedoIndex always points at the snapshot that matches the current board.
		/// </summary>
		private List<string> undoRedoBuffer;
		private int undoRedoIndex = 0;
		/// <summary>
		/// Buffer index of the snapshot that was last saved. It becomes -1 when CommitChange throws
		/// that snapshot away, so NeedSave stays true until Saved is called again.
		/// </summary>
		private int lastSavedIndex = 0;
		private bool disableInput = false;
		/// <summary>
		/// Null while cornerstone markers are hidden. A non-null list means markers are shown, and
		/// every board change rebuilds them through ShowCornerstoneTargets.
		/// </summary>
		private List<Widget> cornerstoneTargets = null;
		private ITexture portalInTexture;
		private ITexture portalOutTexture;
		private ITexture dotTexture;
		private ITexture blockerBombTexture;
		private ITexture discrepantCellTexture;
		private ITexture fallDirectionTexture;
		private ITexture boxBlurredTexture;

		public Action OnBoardChanged;

		/// <summary>
		/// Window-level input, read here only for modifier keys (Alt, Ctrl). Mouse button events
		/// are read from frame.Input instead.
		/// </summary>
		private Input Input => The.Window.Input;
		/// <summary>
		/// Grid vertex reached last during a wall stroke. InvalidCell means the next vertex only
		/// starts a new segment and draws nothing.
		/// </summary>
		private IntVector2 drawWallVertex = Board.InvalidCell;
		/// <summary>
		/// Cell that a fall-direction stroke last reached. OnUpdate walks from here toward the cell
		/// currently under the mouse.
		/// </summary>
		private IntVector2 lastDrawFallDirectionCell;

		/// <summary>
		/// Cell where a new portal link was started. ButtonRelease links it to the cell where the
		/// button is released.
		/// </summary>
		private IntVector2 drawPortalCell = Board.InvalidCell;
		/// <summary>
		/// Existing portal endpoint that is being moved. OnUpdate moves its links to each free cell
		/// the mouse passes over.
		/// </summary>
		private IntVector2 dragPortalCell = Board.InvalidCell;
		/// <summary>
		/// Cells that LoadDiff found different. DrawCellsWithErrors marks them with a cross.
		/// </summary>
		private List<IntVector2> cellsWithErrors = new List<IntVector2>();

		public EditorTool CurrentTool
		{
			get => toolsState.currentTool;
			// Picking the Cornerstone tool shows the target and spawner markers. Any other tool
			// hides them.
			set
			{
				toolsState.currentTool = value;
				if (value == EditorTool.Cornerstone) ShowCornerstoneTargets();
				else HideCornerstoneTargets();
			}
		}

		/// <summary>
		/// Cell picked by the TimedMarble or IceBomb tool; (-1, -1) means nothing is picked.
		/// </summary>
		protected internal IntVector2 SelectedCellPos { get; set; }
		/// <summary>
		/// Cell under the mouse, recomputed at the start of every OnUpdate. It can lie outside the
		/// board or point at a hole.
		/// </summary>
		protected internal IntVector2 BoardCellPos { get; set; }

		/// <summary>
		/// Window focus as seen on the previous frame. It is assigned after the press checks in
		/// OnUpdate, so those checks use last frame's value.
		/// </summary>
		private bool active = false;
		/// <summary>
		/// Used by the timer tools: the first click on a cell that already has a timer only selects
		/// it, and later clicks on the same cell change the timer.
		/// </summary>
		private bool isFirstClick = true;

		public bool BlockToolLocked
		{
			// Holding either Alt key flips the stored flag: a stored true reads as false while Alt
			// is down. When locked, clicks no longer cycle levels, and dragging paints or erases
			// that level cell by cell instead. The four properties below work the same way.
			get => toolsState.blockToolLocked ^ (Input.IsKeyPressed(Key.LAlt) || Input.IsKeyPressed(Key.RAlt));
			set => toolsState.blockToolLocked = value;
		}

		public bool StickerToolLocked
		{
			get => toolsState.stickerToolLocked ^ (Input.IsKeyPressed(Key.LAlt) || Input.IsKeyPressed(Key.RAlt));
			set => toolsState.stickerToolLocked = value;
		}

		public bool TrashToolLocked
		{
			get => toolsState.trashToolLocked ^ (Input.IsKeyPressed(Key.LAlt) || Input.IsKeyPressed(Key.RAlt));
			set => toolsState.trashToolLocked = value;
		}

		public bool ChainToolLocked
		{
			get => toolsState.chainToolLocked ^ (Input.IsKeyPressed(Key.LAlt) || Input.IsKeyPressed(Key.RAlt));
			set => toolsState.chainToolLocked = value;
		}

		public bool LockToolLocked
		{
			get => toolsState.lockToolLocked ^ (Input.IsKeyPressed(Key.LAlt) || Input.IsKeyPressed(Key.RAlt));
			set => toolsState.lockToolLocked = value;
		}
		
		/// <summary>
		/// Id handed to TrySetupMatchAround while painting with the MatchAround tool. While it is
		/// null, that tool paints nothing.
		/// </summary>
		public string MatchAroundId = null;
		
		/// <summary>
		/// Id handed to TrySetupHiddenObject while painting with the HiddenObject tool. While it is
		/// null, that tool paints nothing.
		/// </summary>
		public string HiddenObjectId = null;
		
		/// <summary>
		/// Holds the current tool and the per-tool lock flags. The properties above read and write
		/// this field directly.
		/// </summary>
		public ToolsState toolsState;

		public EditorBoard(int version) : base(version)
		{
			// Loads the editor-only overlay textures by path. The selection starts out empty.
			portalInTexture = new SerializableTexture("Shell/Board/portal-in");
			portalOutTexture = new SerializableTexture("Shell/Board/portal-out");
			dotTexture = new SerializableTexture("Game/Stuff/dot");
			blockerBombTexture = new SerializableTexture("Shell/Board/BlockerBombIco");
			discrepantCellTexture = new SerializableTexture("Shell/Ui/IcoX");
			fallDirectionTexture = new SerializableTexture("Shell/Ui/IcoPlay");
			boxBlurredTexture = new SerializableTexture("Game/Stuff/box_blurred");
			drawWallVertex = Board.InvalidCell;
			SelectedCellPos = new IntVector2(-1, -1);
			isFirstClick = true;
		}

		public bool DisableInput
		{
			get
			{
				return disableInput;
			}

			// Turning input off in the middle of a stroke ends the stroke. A drawing stroke first
			// completes any pending portal through ButtonRelease, then CommitChange records what
			// the stroke changed. Detach uses the same sequence.
			set
			{
				disableInput = value;
				if (disableInput)
				{
					if (drawingMode || erasingMode)
					{
						if (drawingMode)
						{
							drawingMode = false;
							ButtonRelease();
						}

						erasingMode = false;
						CommitChange();
					}
				}
			}
		}

		/// <summary>
		/// Checks bounds only; the cell at c may still be null. Code that dereferences a cell
		/// checks IsValidCell first.
		/// </summary>
		public bool IsCellInBoard(IntVector2 c)
		{
			return c.X >= 0 && c.X < width && c.Y >= 0 && c.Y < height;
		}

		/// <summary>
		/// Starts the history over with one snapshot of the current board and marks that snapshot
		/// as saved, so NeedSave returns false.
		/// </summary>
		public void InitUndoRedo()
		{
			undoRedoBuffer = new List<string>();
			undoRedoBuffer.Add(SaveToString());
			undoRedoIndex = 0;
			lastSavedIndex = 0;
		}

		public void CommitChange()
		{
			// Counts the redo entries after the current index. Example: buffer [A, B, C] at index
			// 0 after two undos gives tail 2, so B and C are removed and redo is no longer
			// possible.
			int tail = undoRedoBuffer.Count - (undoRedoIndex + 1);
			if (tail > 0)
			{
				undoRedoBuffer.RemoveRange(undoRedoIndex + 1, tail);
				// If the saved snapshot was one of the removed entries, no index matches the saved
				// state any more.
				if (lastSavedIndex > undoRedoIndex)
				{
					lastSavedIndex = -1;
				}
			}

			string newBoardSer = SaveToString();
			// If the serialization is identical, nothing is recorded, refreshed or raised. A click
			// that changed nothing therefore leaves the history untouched.
			if (newBoardSer != undoRedoBuffer[undoRedoIndex])
			{
				undoRedoBuffer.Add(newBoardSer);
				++undoRedoIndex;
				// Rebuilds state derived from the cells. Undo and Redo repeat these four steps
				// after they reload a snapshot.
				UpdateCellPositions();
				UpdateFallSources();
				MarkCornerstoneTargets();
				if (cornerstoneTargets != null) ShowCornerstoneTargets();
				OnBoardChanged.SafeInvoke();
			}
		}

		public void Undo()
		{
			// Already at the oldest snapshot.
			if (undoRedoIndex <= 0)
			{
				return;
			}

			// Ice and lock visuals are widgets outside the cell data, so they are unlinked before the grid
			// is cleared; the reload creates new ones. Redo does the same below.
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					if (cells[x, y] != null)
					{
						if (cells[x, y].iceVisual != null)
						{
							cells[x, y].iceVisual.Unlink();
						}
						if (cells[x, y].lockVisual != null) cells[x, y].lockVisual.Unlink();
					}

					cells[x, y] = null;
				}
			}

			// Steps back one snapshot and rebuilds the grid from that string.
			--undoRedoIndex;
			LoadFromString(undoRedoBuffer[undoRedoIndex], true);
			UpdateCellPositions();
			UpdateFallSources();
			MarkCornerstoneTargets();
			if (cornerstoneTargets != null) ShowCornerstoneTargets();
			OnBoardChanged.SafeInvoke();
		}

		public void Redo()
		{
			// Runs only when CommitChange has not removed the entries after the current index.
			if (undoRedoIndex < undoRedoBuffer.Count - 1)
			{
				for (int x = 0; x < width; ++x)
				{
					for (int y = 0; y < height; ++y)
					{
						if (cells[x, y] != null)
						{
							if (cells[x, y].iceVisual != null)
							{
								cells[x, y].iceVisual.Unlink();
							}
							if (cells[x, y].lockVisual != null) cells[x, y].lockVisual.Unlink();
						}

						cells[x, y] = null;
					}
				}

				++undoRedoIndex;
				LoadFromString(undoRedoBuffer[undoRedoIndex], true);
				UpdateCellPositions();
				UpdateFallSources();
				MarkCornerstoneTargets();
				if (cornerstoneTargets != null) ShowCornerstoneTargets();
				OnBoardChanged.SafeInvoke();
			}
		}

		/// <summary>
		/// Records the current index as the saved state. Example: saving at index 2 and then
		/// undoing to 1 makes NeedSave true; redoing back to 2 makes it false again.
		/// </summary>
		public void Saved()
		{
			lastSavedIndex = undoRedoIndex;
		}

		public bool NeedSave()
		{
			return lastSavedIndex != undoRedoIndex;
		}

		public override void Attach(Frame frame)
		{
			// Marker widgets that already exist are re-parented to the new frame. The
			// "ErrorsFrame" child, on layer 19, calls DrawCellsWithErrors whenever it renders.
			// Detach looks this frame up by the same id.
			base.Attach(frame);
			if (cornerstoneTargets != null)
			{
				foreach (var a in cornerstoneTargets)
				{
					frame.Nodes.Add(a);
				}
			}

			var errorsFrame = new Frame();
			errorsFrame.Id = "ErrorsFrame";
			errorsFrame.Layer = 19;
			frame.AddNode(errorsFrame);
			errorsFrame.Rendered += DrawCellsWithErrors;
		}

		public override void Detach()
		{
			// Undoes Attach in reverse order. Any open stroke is committed before base.Detach
			// runs.
			var errorsFrame = frame.Find<Frame>("ErrorsFrame");
			errorsFrame.Rendered -= DrawCellsWithErrors;
			errorsFrame.UnlinkAndDispose();

			if (cornerstoneTargets != null)
			{
				foreach (var a in cornerstoneTargets)
				{
					a.Unlink();
				}
			}

			if (drawingMode || erasingMode)
			{
				if (drawingMode)
				{
					drawingMode = false;
					ButtonRelease();
				}

				erasingMode = false;
				CommitChange();
			}

			base.Detach();
		}

		protected override void OnCreate()
		{
			// Computes the derived state once after the base has built the board.
			base.OnCreate();
			UpdateCellPositions();
			UpdateFallSources();
			MarkCornerstoneTargets();
		}

		private void DrawCellsWithErrors()
		{
			foreach (var cellPos in cellsWithErrors)
			{
				// Draws a cross over every cell in cellsWithErrors, unrotated.
				DrawSpriteOverCell(discrepantCellTexture, cellPos.X, cellPos.Y, new Color4(255, 255, 255, 255), Direction.Down);
			}
		}

		private void DrawPointLine(Vector2 first, Vector2 last, Color4 colorStart, Color4 colorEnd)
		{
			// Draws dots about every 15 units, with colors blended from the start color to the end
			// color. Example: length 100 gives dotsCount 7, so i runs from 0 to 7 and draws 8 dots
			// about 14.3 apart. Each dot is a 10×10 sprite centered on its point.
			var delta = last - first;
			var length = delta.Length;
			delta = delta.Normalized;
			int dotsCount = (int)(length / 15) + 1;
			for (int i = 0; i <= dotsCount; ++i)
			{
				var t = i / (float)dotsCount;
				var xyPos = first + length * t * delta;
				Renderer.DrawSprite(dotTexture, Color4.Lerp(t, colorStart, colorEnd), new Vector2(xyPos.X - 5, xyPos.Y - 5),
					new Vector2(10, 10), Vector2.Zero, Vector2.One);
			}
		}

		private void DrawPortalConnection(int x1, int y1, int x2, int y2)
		{
			// The line starts 0.6 cells from the entry cell's center in its fall direction and
			// ends 0.6 cells before the exit cell's center, against the exit's fall direction. Its
			// color runs from orange to blue.
			Vector2 start = CellCenter(x1, y1) + GetDir(x1, y1).ToVector() * 0.6f * Board.CellSize;
			Vector2 end = CellCenter(x2, y2) + GetDir(x2, y2).ToVector() * -0.6f * Board.CellSize;
			DrawPointLine(start, end, new Color4(255, 187, 115, 255), new Color4(127, 192, 255, 255));
		}

		private void DrawSpriteOverCell(ITexture tex, int x, int y, Color4 color, Direction dir = Direction.Down)
		{
			// Each clockwise step from Down moves every corner's UV to the next corner, so the
			// texture turns with dir. Down needs no step. The quad corners are top-left,
			// top-right, bottom-right and bottom-left of the cell.
			Vector2 uvA = Vector2.Zero;
			Vector2 uvB = Vector2.Right;
			Vector2 uvC = Vector2.One;
			Vector2 uvDx = Vector2.Down;
			for (Direction d = Direction.Down; d != dir; d = d.RotateCW())
			{
				Vector2 t = uvDx;
				uvDx = uvC;
				uvC = uvB;
				uvB = uvA;
				uvA = t;
			}

			Vector2 a = Board.CellSize * new Vector2(x, y);
			Toolbox.DrawQuad(tex, a, a + Vector2.Right * Board.CellSize, a + Board.CellSize, a + Vector2.Down * Board.CellSize, uvA,
				uvB, uvC, uvDx, color);
		}

		private void DrawCenteredSprite(ITexture tex, Vector2 center, Vector2 scale, float rotationDeg, Color4 color)
		{
			// Puts a transform that scales, rotates and moves to center in front of
			// Renderer.Transform1, draws the texture centered on the origin, then restores the
			// previous transform. Transform1 is shared by all later drawing, so the restore is
			// required.
			Vector2 texSize = (Vector2)tex.ImageSize;
			var m = Renderer.Transform1;
			Renderer.Transform1 = Matrix32.Transformation(Vector2.Zero, scale, Mathf.DegreesToRadians * rotationDeg, center) * m;
			Renderer.DrawSprite(tex, color, -(texSize / 2), texSize, Vector2.Zero, Vector2.One);
			Renderer.Transform1 = m;
		}

		private Rectangle GetWallHighlightRect(IntVector2 boardCellPos, bool isVerticalWall, bool isDraw)
		{
			// With isDraw true, the result is a strip 17 units thick that starts 76 units into the
			// cell and is 84 units long. It lies along the bottom edge for a horizontal wall and
			// along the right edge for a vertical wall. The caller passes A as the position and B
			// as the size.
			Vector2 basePos = Board.CellSize * new Vector2(boardCellPos.X, boardCellPos.Y);
			Vector2 rightBaseCorner = basePos + new Vector2(76, 8);
			Vector2 leftBaseCorner = basePos + new Vector2(8, 76);
			if (isDraw)
			{
				if (!isVerticalWall)
				{
					return new Rectangle(basePos + new Vector2(0, 76), new Vector2(84, 17));
				}
				else
				{
					return new Rectangle(basePos + new Vector2(76, 0), new Vector2(17, 84));
				}
			}
			else
			{
				if (!isVerticalWall)
				{
					return new Rectangle(leftBaseCorner, leftBaseCorner + new Vector2(76, 17));
				}
				else
				{
					return new Rectangle(rightBaseCorner, rightBaseCorner + new Vector2(17, 76));
				}
			}
		}

		private bool GetClosestWall(Vector2 mouse, out IntVector2 wall, out bool vertical)
		{
			// Rounds the mouse to the nearest grid vertex. That vertex lies at cell corner (x+1,
			// y+1), so x and y name the cell above and to the left of it.
			int x = (int)Math.Floor((mouse.X + Board.CellSize.X * 0.5) / Board.CellSize.X) - 1;
			int y = (int)Math.Floor((mouse.Y + Board.CellSize.Y * 0.5) / Board.CellSize.Y) - 1;
			float rx = Mathf.Abs(mouse.X - (x + 1) * Board.CellSize.X);
			float ry = Mathf.Abs(mouse.Y - (y + 1) * Board.CellSize.Y);
			// A pointer closer to the horizontal grid line than to the vertical one picks a
			// horizontal wall. Example with cell size 100 and mouse (130, 195): x = 0, y = 1, rx =
			// 30, ry = 5. That gives the horizontal wall (1, 1), below cell (1, 1), with its
			// midpoint at (150, 200). The distance is about 20.6, which is under 36, so the result
			// is true.
			if (ry < rx)
			{
				int xfix = (int)Math.Floor(mouse.X / Board.CellSize.X);
				wall = new IntVector2(xfix, y);
				vertical = false;
				var corner = new Vector2((wall.X + 0.5f) * Board.CellSize.X, (wall.Y + 1) * Board.CellSize.Y);
				// Walls on the outer border are never returned as true. The pointer must also be
				// within 0.36 cell sizes of the wall's midpoint. The out values are set even when
				// the result is false.
				if (y >= 0 && y < Height - 1 && xfix >= 0 && xfix < Width)
				{
					var dis = corner - mouse;
					return (dis.Length < Board.CellSize.X * 0.36f);
				}
			}
			else
			{
				int yfix = (int)Math.Floor(mouse.Y / Board.CellSize.Y);
				wall = new IntVector2(x, yfix);
				vertical = true;
				var corner = new Vector2((wall.X + 1) * Board.CellSize.X, (wall.Y + 0.5f) * Board.CellSize.Y);
				if (x >= 0 && x < Width - 1 && yfix >= 0 && yfix < Height)
				{
					var dis = corner - mouse;
					return (dis.Length < Board.CellSize.Y * 0.36f);
				}
			}

			return false;
		}

		protected override void OnAfterBoardRendered()
		{
			// draw highlights
			if (IsCellInBoard(BoardCellPos) && !disableInput && IsMouseOverEditArea())
			{
				if (CurrentTool == EditorTool.Walls || CurrentTool == EditorTool.WallLv1 ||
				    CurrentTool == EditorTool.WallLv2 || CurrentTool == EditorTool.WallLv3)
				{
					// we're in drawing baffle walls mode
					if (!drawingMode && !erasingMode)
					{
						Vector2 mousePos = frame.LocalToWorldTransform.CalcInversed().TransformVector(frame.Input.MousePosition);

						IntVector2 wallPos;
						bool isVerticalWall;
						if (GetClosestWall(mousePos, out wallPos, out isVerticalWall))
						{
							// Drawn half-transparent when neither cell on either side of the wall
							// exists.
							Color4 color = IsValidCell(wallPos) ||
							               (isVerticalWall ? IsValidCell(wallPos.X + 1, wallPos.Y) : IsValidCell(wallPos.X, wallPos.Y + 1))
								? Color4.White
								: new Color4(255, 255, 255, 128);
							var wallRect = GetWallHighlightRect(wallPos, isVerticalWall, true);
							// highlightTextures: index 1 is the vertical-wall strip, 2 the
							// horizontal-wall strip, and 0 the cell highlight.
							Renderer.DrawSprite(highlightTextures[isVerticalWall ? 1 : 2], color, wallRect.A, wallRect.B, Vector2.Zero,
								Vector2.One);
						}
					}
				}
				else
				{
					// A hovered hole is highlighted half-transparent.
					Color4 color = IsValidCell(BoardCellPos) ? Color4.White : new Color4(255, 255, 255, 128);
					DrawSpriteOverCell(highlightTextures[0], BoardCellPos.X, BoardCellPos.Y, color);
				}
			}

			// draw areas
			for (int i = 0; i < LongboardActiveAreas.Count; i++)
			{
				// Left-direction areas cover the rows First through Last across the full width,
				// starting one column left of the board. Other areas cover the columns First
				// through Last across the full height.
				var first = IntVector2.Zero;
				var last = new IntVector2(width, height);
				LongboardActiveArea a = LongboardActiveAreas[i];
				var nameMin = Vector2.Zero;
				var nameMax = Vector2.Zero;
				if (a.Direction == Direction.Left)
				{
					first.Y = a.First;
					last.Y = a.Last;
					first.X = -1;
					last.X = width;
					// Each area's outline is pushed out 5 units per index step, so overlapping
					// areas draw as nested frames. Example with 3 Left areas and i = 0: nameMin.X
					// is -3, so the left edge moves out by 15.
					nameMin.X = i - LongboardActiveAreas.Count;
					nameMax.X = i;
				}
				else
				{
					first.X = a.First;
					last.X = a.Last;
					first.Y = 0;
					last.Y = height;
					nameMin.Y = i - LongboardActiveAreas.Count - 5;
					nameMax.Y = i - 5;
				}

				var posA = CellCenter(first) - CellSize * 0.5f + nameMin * 5;
				var posB = CellCenter(last) + CellSize * 0.5f + nameMax * 5;
				Renderer.DrawRectOutline(posA, posB, RainbowDash.NiceColors.DarkTextColor(i), 3);
				// Area labels are numbered from 1.
				Renderer.DrawTextLine(posA.X, posA.Y, $" Area {i + 1}", 32, RainbowDash.NiceColors.AccentColor(i).ABGR);
			}
		}

		/// <summary>
		/// Returns the fall direction of an existing cell, or Down for a hole or an out-of-range
		/// position.
		/// </summary>
		private Direction GetDir(int x, int y)
		{
			if (!IsValidCell(x, y))
			{
				return Direction.Down;
			}

			return cells[x, y].FallDirection;
		}

		private Direction GetDir(IntVector2 pos)
		{
			return GetDir(pos.X, pos.Y);
		}

		protected override void OnAfterItemsRendered()
		{
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					var cell = cells[x, y];
					if (cell != null)
					{
						// A cell with a teleportTarget is a portal entry. Its icon and the dotted
						// link are rotated to match its fall direction.
						if (cell.teleportTarget != Board.InvalidCell)
						{
							DrawSpriteOverCell(portalInTexture, x, y, Color4.White, GetDir(x, y));
							DrawPortalConnection(x, y, cell.teleportTarget.X, cell.teleportTarget.Y);
						}

						if (cell.teleportSource != Board.InvalidCell)
						{
							DrawSpriteOverCell(portalOutTexture, x, y, Color4.White, GetDir(x, y));
						}
					}
				}
			}

			// Preview while a new portal is being dragged. The exit icon follows the pointer until
			// the button is released.
			if (IsCellInBoard(drawPortalCell))
			{
				DrawSpriteOverCell(portalInTexture, drawPortalCell.X, drawPortalCell.Y, Color4.White, GetDir(drawPortalCell));
				if (IsCellInBoard(BoardCellPos) && drawPortalCell != BoardCellPos)
				{
					DrawPortalConnection(drawPortalCell.X, drawPortalCell.Y, BoardCellPos.X, BoardCellPos.Y);
					DrawSpriteOverCell(portalOutTexture, BoardCellPos.X, BoardCellPos.Y, Color4.White, GetDir(BoardCellPos));
				}
			}

			if (CurrentTool == EditorTool.TimedMarble || CurrentTool == EditorTool.IceBomb)
			{
				if (SelectedCellPos.X != -1 && SelectedCellPos.Y != -1)
				{
					// Orange when the selected cell exists, grey otherwise. Both coordinates are
					// checked against -1.
					bool hasItem = cells[SelectedCellPos.X, SelectedCellPos.Y] != null;
					DrawSpriteOverCell(highlightTextures[0], SelectedCellPos.X, SelectedCellPos.Y,
						hasItem ? Color4.Orange : new Color4(120, 120, 120, 128));
				}
			}

			if (CurrentTool == EditorTool.FallDirection)
			{
				// Each existing cell gets a darkened blurred backing scaled to 1.1 cells. On top
				// of it goes an arrow at half scale, turned to the fall direction and colored by
				// ColorForDirection. The previous shader is restored afterwards.
				var color = Color4.Black;
				color.A = 120;
				var scale = (Vector2)boxBlurredTexture.ImageSize;
				scale = Board.CellSize / scale * 1.1f;
				var a = Renderer.Shader;
				Renderer.Shader = ShaderId.Silhuette;
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						Cell cell = cells[x, y];
						if (cell != null)
						{
							DrawCenteredSprite(boxBlurredTexture, CellCenter(x, y), scale, 0, color);
							DrawCenteredSprite(fallDirectionTexture, CellCenter(x, y), Vector2.Half, cell.FallDirection.ToAngleDeg(), ColorForDirection(cell.FallDirection));
						}
					}
				}
				Renderer.Shader = a;
			}
		}

		private Color4 ColorForDirection(Direction dir)
		{
			// Down, and any direction not listed here, draws in green.
			switch(dir)
			{
				case Direction.Left:
					return Color4.Yellow;
				case Direction.Up:
					return Color4.Orange;
				case Direction.Right:
					return Color4.LightBlue;
				default:
					return Color4.Green;
			}
		}

		protected internal void ButtonPress()
		{
			// With Ctrl held, an edit applies to every cell that shares the clicked cell's state.
			// Nothing in this method calls CommitChange; its changes reach history at the next
			// commit.
			bool multiMode = Input.IsKeyPressed(Key.ControlLeft) || Input.IsKeyPressed(Key.ControlRight);
			if (CurrentTool == EditorTool.Portal)
			{
				// Cells covered by a match-around are skipped. Pressing on an existing portal
				// endpoint starts moving it. Pressing anywhere else starts a new link, including
				// on a hole; ButtonRelease ignores links that start on a hole.
				if (IsCellInBoard(BoardCellPos) && (!IsValidCell(BoardCellPos) || !GetCell(BoardCellPos).IsMatchAround) )
				{
					if (IsValidCell(BoardCellPos) &&
					    (GetCell(BoardCellPos).teleportSource != Board.InvalidCell ||
					     GetCell(BoardCellPos).teleportTarget != Board.InvalidCell))
					{
						dragPortalCell = BoardCellPos;
					}
					else
					{
						drawPortalCell = BoardCellPos;
					}
				}
			}

			if (CurrentTool == EditorTool.TimedMarble || CurrentTool == EditorTool.IceBomb)
			{
				if (IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
				{
					var cell = GetCell(BoardCellPos);
					// Trace for a fresh cell, where isFirstClick starts true: the first click sets
					// turnLimit to 3. The second click only clears isFirstClick. The third and
					// later clicks add one each, giving 3, 3, 4, 5.
					if (cell.Item != null && cell.blocked != Board.BlockedDesert)
					{
						if (cell.Item.turnLimit != 0 && (isFirstClick || SelectedCellPos != BoardCellPos))
						{
							isFirstClick = false;
						}
						else if (CurrentTool != EditorTool.IceBomb || cell.Item.kind != Item.BlockerBomb)
						{
							if (cell.Item.turnLimit == 0)
							{
								cell.Item.turnLimit = 3;
							}
							else
							{
								++cell.Item.turnLimit;
							}

							cell.Item.turnsLeft = cell.Item.turnLimit;
							cell.Item.iceBomb = CurrentTool == EditorTool.IceBomb;
						}

						SelectedCellPos = BoardCellPos;
					}
					else
					{
						// Clicking a cell with no item, or a desert cell, clears the selection and
						// resets the first-click rule.
						SelectedCellPos = new IntVector2(-1, -1);
						isFirstClick = true;
					}
				}
			}

			if (CurrentTool == EditorTool.Key)
			{
				if (IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
				{
					var cell = GetCell(BoardCellPos);
					var item = cell.Item;
					if (item != null)
					{
						// An existing item gets a key. An empty cell gets a Key item only if it is
						// blocked.
						item.hasKey = true;
					}
					else
					{
						if (cell.blocked > 0)
						{
							item = new Item();
							item.kind = Item.Key;
							item.hasKey = true;
							cell.Item = item;
						}
					}
				}
			}
			
			if (CurrentTool == EditorTool.Lock)
			{
				if (IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
				{
					var cell = GetCell(BoardCellPos);
					// Desert and hard-blocked cells never get a lock.
					if (cell.blocked != BlockedDesert && cell.blocked != BlockedHard)
					{
						cell.lockState = 1;
					}
				}
			}

			if (CurrentTool == EditorTool.PowerUp)
			{
				if (IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
				{
					var item = GetCell(BoardCellPos).Item;
					if (item != null)
					{
						// Only item kinds of 0 or more, or random items, get bonuses. None or
						// AreaBomb becomes Horizontal, Horizontal becomes Vertical, and Vertical
						// becomes AreaBomb. Any other bonus is left as it is.
						if (item.kind >= 0 || item.kind == ItemRandom)
						{
							if (item.bonus == BonusType.None ||
							    item.bonus == BonusType.AreaBomb)
							{
								item.bonus = BonusType.HorizontalBomb;
							}
							else if (item.bonus == BonusType.HorizontalBomb)
							{
								item.bonus = BonusType.VerticalBomb;
							}
							else if (item.bonus == BonusType.VerticalBomb)
							{
								item.bonus = BonusType.AreaBomb;
							}
						}
					}
				}
			}

			if (CurrentTool == EditorTool.BlockLv1 || CurrentTool == EditorTool.BlockLv2 ||
			    CurrentTool == EditorTool.BlockLv3)
			{
				if (IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
				{
					var cell = GetCell(BoardCellPos);
					if (cell != null)
					{
						if (multiMode)
						{
							// Ctrl raises every cell at the clicked block level by one step
							// (1→2→3→1) and updates originallyBlocked too. The return skips every
							// later tool section, even when the clicked cell is not blocked.
							if (cell.blocked != 0)
							{
								if (cell.blocked == Block1)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c =>
									{
										c.blocked = c.originallyBlocked = Block2;
									});
								}
								else if (cell.blocked == Block2)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c =>
									{
										c.blocked = c.originallyBlocked = Block3;
									});
								}
								else if (cell.blocked == Block3)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c =>
									{
										c.blocked = c.originallyBlocked = Block1;
									});
								}
							}

							return;
						}

						if (!BlockToolLocked)
						{
							// The level for an empty cell is the tool's offset from BlockLv1 added
							// to Block1; for example BlockLv3 gives Block1 + 2. Every change also
							// removes the cell's item. A cell holding some other kind of blocker
							// is left unchanged.
							if (cell.blocked == 0)
							{
								cell.blocked = (int)CurrentTool - (int)EditorTool.BlockLv1 + Block1;
								cell.originallyBlocked = (int)CurrentTool - (int)EditorTool.BlockLv1 + Block1;
								cell.Item = null;
							}
							else if (cell.blocked == Block1)
							{
								cell.blocked = Block2;
								cell.originallyBlocked = Block2;
								cell.Item = null;
							}
							else if (cell.blocked == Block2)
							{
								cell.blocked = Block3;
								cell.originallyBlocked = Block3;
								cell.Item = null;
							}
							else if (cell.blocked == Block3)
							{
								cell.blocked = Block1;
								cell.originallyBlocked = Block1;
								cell.Item = null;
							}
						}
					}
				}
			}

			if (CurrentTool == EditorTool.StickerLv1 || CurrentTool == EditorTool.StickerLv2 ||
			    CurrentTool == EditorTool.StickerLv3)
			{
				if (IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
				{
					var cell = GetCell(BoardCellPos);
					if (cell != null)
					{
						if (multiMode)
						{
							if (cell.blocked != 0)
							{
								// Ctrl cycles every sticker at the clicked level (1→2→3→1). This
								// path changes blocked only.
								if (cell.blocked == Sticker)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(
										c => { c.blocked = Sticker2; });
								}
								else if (cell.blocked == Sticker2)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(
										c => { c.blocked = Sticker3; });
								}
								else if (cell.blocked == Sticker3)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(
										c => { c.blocked = Sticker; });
								}
							}

							return;
						}

						if (!StickerToolLocked)
						{
							// Same scheme as blocks: an empty cell takes the tool's level, counted
							// from Sticker, and a sticker cell moves up one level with wraparound.
							if (cell.blocked == 0)
							{
								cell.blocked = (int)CurrentTool - (int)EditorTool.StickerLv1 + Sticker;
								cell.originallyBlocked = (int)CurrentTool - (int)EditorTool.StickerLv1 + Sticker;
								cell.Item = null;
							}
							else if (cell.blocked == Sticker)
							{
								cell.blocked = Sticker2;
								cell.originallyBlocked = Sticker2;
								cell.Item = null;
							}
							else if (cell.blocked == Sticker2)
							{
								cell.blocked = Sticker3;
								cell.originallyBlocked = Sticker3;
								cell.Item = null;
							}
							else if (cell.blocked == Sticker3)
							{
								cell.blocked = Sticker;
								cell.originallyBlocked = Sticker;
								cell.Item = null;
							}
						}
					}
				}
			}

			if (CurrentTool == EditorTool.TrashLv1 || CurrentTool == EditorTool.TrashLv2 ||
			    CurrentTool == EditorTool.TrashLv3)
			{
				// Cells with stickers are skipped.
				if (IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround && !GetCell(BoardCellPos).IsSticker)
				{
					var cell = GetCell(BoardCellPos);
					if (cell != null)
					{
						if (cell.Item != null)
						{
							if (multiMode)
							{
								// Ctrl turns every item of the clicked kind into the next one in
								// the cycle Error → Computer → Server → Error. Items of other
								// kinds are left unchanged.
								if (cell.Item.kind == Item.Error)
								{
									EnumerateCells().Where(c => c.Item != null && c.Item.kind == cell.Item.kind)
										.ToList().ForEach(
											c =>
											{
												c.Item.kind = Item.Computer;
											});
								}
								else if (cell.Item.kind == Item.Computer)
								{
									EnumerateCells().Where(c => c.Item != null && c.Item.kind == cell.Item.kind)
										.ToList().ForEach(
											c =>
											{
												c.Item.kind = Item.Server;
											});
								}
								else if (cell.Item.kind == Item.Server)
								{
									EnumerateCells().Where(c => c.Item != null && c.Item.kind == cell.Item.kind)
										.ToList().ForEach(
											c =>
											{
												c.Item.kind = Item.Error;
											});
								}
							}
							else if (!TrashToolLocked)
							{
								if (cell.Item.kind == Item.Error)
								{
									cell.Item.kind = Item.Computer;
								}
								else if (cell.Item.kind == Item.Computer)
								{
									cell.Item.kind = Item.Server;
								}
								else if (cell.Item.kind == Item.Server)
								{
									cell.Item.kind = Item.Error;
								}
							}
						}
						else
						{
							if (!TrashToolLocked)
							{
								// An empty cell gets an item of the tool's own level, whatever the
								// cell's blocker. Ctrl plays no part here.
								int k = 0;
								if (CurrentTool == EditorTool.TrashLv1)
								{
									k = Item.Error;
								} else if (CurrentTool == EditorTool.TrashLv2)
								{
									k = Item.Computer;
								} else if (CurrentTool == EditorTool.TrashLv3)
								{
									k = Item.Server;
								}
								cell.Item = new Item {  kind = k };
							}
						}
					}
				}
			}
			
			if (CurrentTool == EditorTool.ChainLvl1 || CurrentTool == EditorTool.ChainLvl2)
			{
				if (IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
				{
					var cell = GetCell(BoardCellPos);
					if (cell != null)
					{
						if (multiMode)
						{
							if (cell.blocked != 0)
							{
								// Ctrl switches every chain cell at the clicked level between
								// level 1 and level 2.
								if (cell.blocked == BlockedByChainLevel1)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c =>
									{
										c.blocked = BlockedByChainLevel2;
									});
									return;
								}

								if (cell.blocked == BlockedByChainLevel2)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c =>
									{
										c.blocked = BlockedByChainLevel1;
									});
									return;
								}
							}

							return;
						}

						if (!ChainToolLocked)
						{
							// An empty cell gets the tool's chain level. A chained cell switches
							// to the other level.
							if (cell.blocked == 0)
							{
								cell.blocked = CurrentTool == EditorTool.ChainLvl2 ? BlockedByChainLevel2 : BlockedByChainLevel1;
								return;
							}

							if (cell.blocked == BlockedByChainLevel1)
							{
								cell.blocked = BlockedByChainLevel2;
								return;
							}

							if (cell.blocked == BlockedByChainLevel2)
							{
								cell.blocked = BlockedByChainLevel1;
								return;
							}
						}
					}
				}
			}
		}
		
		protected internal void RightButtonPress()
		{
			// Mirrors ButtonPress, stepping levels down instead of up. This method calls
			// CommitChange only on the timer path.
			bool multiMode = Input.IsKeyPressed(Key.ControlLeft) || Input.IsKeyPressed(Key.ControlRight);
			if (CurrentTool == EditorTool.TimedMarble || CurrentTool == EditorTool.IceBomb)
			{
				if (IsValidCell(BoardCellPos))
				{
					var cell = GetCell(BoardCellPos);
					if (cell.Item != null && cell.blocked != Board.BlockedDesert)
					{
						if (isFirstClick || SelectedCellPos != BoardCellPos)
						{
							isFirstClick = false;
						}
						else
						{
							// Timer trace on a selected cell: 5 → 4 → 3 → 0. Reaching 0 removes
							// the timer and the ice-bomb flag. A limit of 1 or 2 stays as it is
							// and only resets turnsLeft.
							if (cell.Item.turnLimit == 3)
							{
								cell.Item.turnLimit = 0;
								cell.Item.iceBomb = false;
							}
							else if (cell.Item.turnLimit > 3)
							{
								--cell.Item.turnLimit;
								cell.Item.iceBomb = CurrentTool == EditorTool.IceBomb && cell.Item.kind != Item.BlockerBomb;
							}

							cell.Item.turnsLeft = cell.Item.turnLimit;
							CommitChange();
						}

						// When no turns are left, the cell is deselected.
						if (cell.Item.turnsLeft == 0)
						{
							SelectedCellPos = new IntVector2(-1, -1);
						}
						else
						{
							SelectedCellPos = BoardCellPos;
						}
					}
					else
					{
						SelectedCellPos = new IntVector2(-1, -1);
						isFirstClick = true;
					}
				}
			}

			if (CurrentTool == EditorTool.BlockLv1 || CurrentTool == EditorTool.BlockLv2 ||
			    CurrentTool == EditorTool.BlockLv3)
			{
				if (IsValidCell(BoardCellPos))
				{
					var cell = GetCell(BoardCellPos);
					if (cell != null)
					{
						if (multiMode)
						{
							// Ctrl lowers every cell at the clicked level by one. Level 1 becomes
							// unblocked and the item is removed.
							if (cell.blocked == Block1)
							{
								EnumerateCells().Where(c => c.blocked == Block1).ToList().ForEach(c =>
								{
									c.blocked = 0;
									c.originallyBlocked = 0;
									c.Item = null;
								});
							}
							else if (cell.blocked == Block2)
							{
								EnumerateCells().Where(c => c.blocked == Block2).ToList().ForEach(c =>
								{
									c.blocked = Block1;
									c.originallyBlocked = Block1;
									c.Item = null;
								});
							}
							else if (cell.blocked == Block3)
							{
								EnumerateCells().Where(c => c.blocked == Block3).ToList().ForEach(c =>
								{
									c.blocked = Block2;
									c.originallyBlocked = Block2;
									c.Item = null;
								});
							}

							return;
						}

						if (!BlockToolLocked)
						{
							// Lowers the level one step: 3→2→1→unblocked. Each step also removes
							// the cell's item.
							if (cell.blocked == Block1)
							{
								cell.blocked = 0;
								cell.originallyBlocked = 0;
								cell.Item = null;
							}
							else if (cell.blocked == Block2)
							{
								cell.blocked = Block1;
								cell.originallyBlocked = Block1;
								cell.Item = null;
							}
							else if (cell.blocked == Block3)
							{
								cell.blocked = Block2;
								cell.originallyBlocked = Block2;
								cell.Item = null;
							}
						}
					}
				}
			}

			if (CurrentTool == EditorTool.StickerLv1 || CurrentTool == EditorTool.StickerLv2 ||
			    CurrentTool == EditorTool.StickerLv3)
			{
				if (IsValidCell(BoardCellPos))
				{
					var cell = GetCell(BoardCellPos);
					if (cell != null)
					{
						if (multiMode)
						{
							// Same pattern as blocks, for stickers: Ctrl lowers every sticker at
							// the clicked level by one.
							if (cell.blocked == Sticker)
							{
								EnumerateCells().Where(c => c.blocked == Sticker).ToList().ForEach(c =>
								{
									c.blocked = 0;
									c.originallyBlocked = 0;
									c.Item = null;
								});
							}
							else if (cell.blocked == Sticker2)
							{
								EnumerateCells().Where(c => c.blocked == Sticker2).ToList().ForEach(c =>
								{
									c.blocked = Sticker;
									c.originallyBlocked = Sticker;
									c.Item = null;
								});
							}
							else if (cell.blocked == Sticker3)
							{
								EnumerateCells().Where(c => c.blocked == Sticker3).ToList().ForEach(c =>
								{
									c.blocked = Sticker2;
									c.originallyBlocked = Sticker2;
									c.Item = null;
								});
							}

							return;
						}

						if (!StickerToolLocked)
						{
							if (cell.blocked == Sticker)
							{
								cell.blocked = 0;
								cell.originallyBlocked = 0;
								cell.Item = null;
							}
							else if (cell.blocked == Sticker2)
							{
								cell.blocked = Sticker;
								cell.originallyBlocked = Sticker;
								cell.Item = null;
							}
							else if (cell.blocked == Sticker3)
							{
								cell.blocked = Sticker2;
								cell.originallyBlocked = Sticker2;
								cell.Item = null;
							}
						}
					}
				}
			}

			if (CurrentTool == EditorTool.TrashLv1 || CurrentTool == EditorTool.TrashLv2 ||
			    CurrentTool == EditorTool.TrashLv3)
			{
				if (IsValidCell(BoardCellPos))
				{
					var cell = GetCell(BoardCellPos);
					if (cell != null && cell.Item != null)
					{
						if (multiMode)
						{
							// Ctrl steps every item of the clicked kind back one stage: Server →
							// Computer → Error, and Error is removed.
							if (cell.Item.kind == Item.Error)
							{
								EnumerateCells().Where(c => c.Item != null && c.Item.kind == Item.Error).ToList()
									.ForEach(
										c => { c.Item = null; });
							}
							else if (cell.Item.kind == Item.Computer)
							{
								EnumerateCells().Where(c => c.Item != null && c.Item.kind == Item.Computer).ToList()
									.ForEach(
										c =>
										{
											c.Item.kind = Item.Error;
										});
							}
							else if (cell.Item.kind == Item.Server)
							{
								EnumerateCells().Where(c => c.Item != null && c.Item.kind == Item.Server).ToList()
									.ForEach(
										c =>
										{
											c.Item.kind = Item.Computer;
										});
							}
						}
						else if (!TrashToolLocked)
						{
							// Steps the hovered item back one stage: Error is removed, Computer
							// becomes Error, Server becomes Computer.
							if (cell.Item.kind == Item.Error)
							{
								cell.Item = null;
							}
							else if (cell.Item.kind == Item.Computer)
							{
								cell.Item.kind = Item.Error;
							}
							else if (cell.Item.kind == Item.Server)
							{
								cell.Item.kind = Item.Computer;
							}
						}
					}
				}
			}
			
			if (CurrentTool == EditorTool.ChainLvl1 || CurrentTool == EditorTool.ChainLvl2)
			{
				if (IsValidCell(BoardCellPos))
				{
					var cell = GetCell(BoardCellPos);
					if (cell != null)
					{
						if (multiMode)
						{
							// Ctrl lowers every chain at the clicked level: level 1 is removed,
							// level 2 becomes level 1.
							if (cell.blocked == BlockedByChainLevel1)
							{
								EnumerateCells().Where(c => c.blocked == BlockedByChainLevel1).ToList().ForEach(c =>
								{
									c.blocked = 0;
								});
							}
							else if (cell.blocked == BlockedByChainLevel2)
							{
								EnumerateCells().Where(c => c.blocked == BlockedByChainLevel2).ToList().ForEach(c =>
								{
									c.blocked = BlockedByChainLevel1;
								});
							}
							return;
						}

						if (!ChainToolLocked)
						{
							if (cell.blocked == BlockedByChainLevel1)
							{
								cell.blocked = 0;
							}
							else if (cell.blocked == BlockedByChainLevel2)
							{
								cell.blocked = BlockedByChainLevel1;
							}
						}
					}
				}
			}

			if (CurrentTool == EditorTool.Lock)
			{
				if (IsValidCell(BoardCellPos))
				{
					var cell = GetCell(BoardCellPos);
					if (cell != null && !cell.IsMatchAround)
					{
						// Lowers the lock by one, only on cells that are locked.
						if (cell.BlockedByLock)
						{
							cell.lockState--;
						}
					}
				}
			}
		}

		private bool AreItemsEqual(Item a, Item b)
		{
			// Two nulls count as equal. Only the fields listed below are compared.
			if (a == null)
			{
				return b == null;
			}

			if (b == null)
			{
				return false;
			}

			return a.blockerBombBasisItemKind == b.blockerBombBasisItemKind && a.kind == b.kind &&
			       a.turnLimit == b.turnLimit && a.turnsLeft == b.turnsLeft &&
			       a.iceBomb == b.iceBomb && a.bonus == b.bonus;
		}

		private bool AreCellsEqual(Cell a, Cell b)
		{
			if (a == null)
			{
				return b == null;
			}

			if (b == null)
			{
				return false;
			}

			// Only these fields count, so differences in teleport links, fall direction or
			// lockState do not mark a cell.
			return a.armour == b.armour && a.autoBreakAttribute == b.autoBreakAttribute &&
			       a.blocked == b.blocked &&
			       a.blockedByTornado == b.blockedByTornado && a.blockedHitCount == b.blockedHitCount &&
			       a.cornerstoneSpawner == b.cornerstoneSpawner && a.cornerstoneTarget == b.cornerstoneTarget &&
			       a.flag == b.flag && a.iceVisualState == b.iceVisualState && a.isSqueezed == b.isSqueezed &&
			       a.state == b.state && a.stickerRegenerating == b.stickerRegenerating &&
			       a.teleportSpawner == b.teleportSpawner && a.unremovableBlocker == b.unremovableBlocker &&
			       AreItemsEqual(a.Item, b.Item) && a.isLockedByLongboard == b.isLockedByLongboard &&
			       AreHiddenObjectsEqual(a.HiddenObject, b.HiddenObject) &&
			       AreMatchAroundItemsEqual(a.MatchAroundItem, b.MatchAroundItem);
		}
		
		private bool AreMatchAroundItemsEqual(MatchAroundItem a, MatchAroundItem b)
		{
			if (a == null)
			{
				return b == null;
			}

			if (b == null)
			{
				return false;
			}

			// Compares by the visual's Id, so both items need a non-null Visual.
			return a.CellMin == b.CellMin && a.CellMax == b.CellMax && a.Level == b.Level && a.NumLevels == b.NumLevels && a.Visual.Id == b.Visual.Id;
		}
		
		private bool AreHiddenObjectsEqual(HiddenObject a, HiddenObject b)
		{
			if (a == null)
			{
				return b == null;
			}

			if (b == null)
			{
				return false;
			}

			return a.Collected == b.Collected && a.CellMin == b.CellMin &&
			       a.CellMax == b.CellMax && a.Id == b.Id && a.Rotated == b.Rotated && a.SizeUnrotated == b.SizeUnrotated && a.Type == b.Type;
		}


		public void LoadDiff(string otherBoard)
		{
			// Copies the current cells before loading, because LoadFromString replaces the live
			// grid.
			Cell[,] prevBoard = CopyCells(cells);

			LoadFromString(otherBoard, true);
			// Marks every position whose cell changed between the old board and the loaded one.
			// The undo history is left untouched.
			cellsWithErrors.Clear();

			for (int x = 0; x < Width; ++x)
			{
				for (int y = 0; y < Height; ++y)
				{
					if (!AreCellsEqual(prevBoard[x, y], cells[x, y]))
					{
						cellsWithErrors.Add(new IntVector2(x, y));
					}
				}
			}
		}

		private Cell[,] CopyCells(Cell[,] cells)
		{
			int szw = cells.GetLength(0);
			int szh = cells.GetLength(1);
			Cell[,] newBoard = new Cell[szw, szh];
			HashSet<MatchAroundItem> matchArounds = new HashSet<MatchAroundItem>();
			for (int x = 0; x < szw; ++x)
			{
				for (int y = 0; y < szh; ++y)
				{
					if (cells[x, y] == null)
					{
						continue;
					}

					// Each cell and its hidden object are cloned. Each cloned match-around item is
					// then assigned to every cell its Cells() covers, so the copied grid points at
					// the clones instead of the live items.
					newBoard[x, y] = cells[x, y].Clone();
					newBoard[x, y].HiddenObject = cells[x, y].HiddenObject == null ? null : cells[x, y].HiddenObject.Clone();
					if (newBoard[x, y].MatchAroundItem != null)
					{
						matchArounds.Add(newBoard[x, y].MatchAroundItem.Clone());
					}
				}
			}

			foreach (var mam in matchArounds)
			{
				foreach (var cell in mam.Cells())
				{
					newBoard[cell.X, cell.Y].MatchAroundItem = mam;
				}
			}
			
			return newBoard;
		}

		private void ButtonRelease()
		{
			// A new link needs a start and release cell that are different and both exist, with
			// neither already part of a portal. The start cell becomes the entry and the release
			// cell the exit.
			if (IsValidCell(drawPortalCell) && IsValidCell(BoardCellPos) && drawPortalCell != BoardCellPos)
			{
				var cell1 = GetCell(drawPortalCell);
				var cell2 = GetCell(BoardCellPos);
				if (cell1.teleportSource == Board.InvalidCell && cell1.teleportTarget == Board.InvalidCell &&
				    cell2.teleportSource == Board.InvalidCell && cell2.teleportTarget == Board.InvalidCell)
				{
					cell1.teleportTarget = BoardCellPos;
					cell2.teleportSource = drawPortalCell;
				}
			}

			// The pending draw and move states are cleared in every case.
			drawPortalCell = Board.InvalidCell;
			dragPortalCell = Board.InvalidCell;
		}

		protected override void DrawItem(Cell cell, Color4 globalColor, out float scale, out Vector2 center, out Color4 color)
		{
			// Timers are drawn as at least two digits (5 → "05", 12 → "12"). The text size is 30
			// divided by WorldScale.
			base.DrawItem(cell, globalColor, out scale, out center, out color);
			if (cell.Item.turnLimit > 0)
			{
				var numberStr = string.Format(cell.Item.turnLimit > 9 ? "{0}" : "0{0}", cell.Item.turnLimit);
				RenderInfoString(cell.Item.position, 30f / The.Application.resolutionChanger.WorldScale,  numberStr);
			}

			// A blocker bomb overlay is tinted with the palette color of the item kind it was
			// built from. A random basis uses the last palette color and adds a half-transparent
			// random-item icon.
			if (cell.Item.kind == Item.BlockerBomb)
			{
				var cellPos = GetCellCoords(cell.Item.position);
				if (cell.Item.blockerBombBasisItemKind == ItemRandom)
				{
					DrawSpriteOverCell(blockerBombTexture, cellPos.X, cellPos.Y, palette.Last());
					DrawSpriteOverCell(randomItemTexture, cellPos.X, cellPos.Y, new Color4(255, 255, 255, 128));
				}
				else
				{
					DrawSpriteOverCell(blockerBombTexture, cellPos.X, cellPos.Y, palette[cell.Item.blockerBombBasisItemKind]);
				}				
			}
		}

		private void SetFirstBaffleWall(Vector2 mouse, Wall value)
		{
			IntVector2 wall;
			bool vertical;
			// Sets only the single wall chosen by GetClosestWall. The press does nothing if no
			// wall is close enough.
			if (GetClosestWall(mouse, out wall, out vertical))
			{
				if (vertical)
				{
					baffleWallsBoard.verticalWalls[wall.X, wall.Y] = value;
				}
				else
				{
					baffleWallsBoard.horizontalWalls[wall.X, wall.Y] = value;
				}
			}
		}

		private void ContinueDrawingBaffleWalls(Vector2 mouse, Wall value)
		{
			// Rounds the mouse to the nearest grid vertex, from 0 to Width and 0 to Height. A
			// pointer beyond that range ends the current segment chain.
			int posx = (int)Math.Floor((mouse.X + Board.CellSize.X * 0.5f) / Board.CellSize.X);
			int posy = (int)Math.Floor((mouse.Y + Board.CellSize.Y * 0.5f) / Board.CellSize.Y);
			if (posx < 0 || posx > Width || posy < 0 || posy > Height)
			{
				drawWallVertex = Board.InvalidCell;
				return;
			}

			if (drawWallVertex != Board.InvalidCell)
			{
				// Moving to a neighboring vertex in the same row sets the horizontal wall between
				// them. Example: vertex (3, 2) to (4, 2) sets horizontalWalls[3, 1], the wall
				// below cell (3, 1). Rows on the top and bottom border are skipped.
				if (drawWallVertex.Y == posy && posy > 0 && posy < Height)
				{
					if (drawWallVertex.X - 1 == posx)
					{
						baffleWallsBoard.horizontalWalls[posx, posy - 1] = value;
					}
					else if (drawWallVertex.X + 1 == posx)
					{
						baffleWallsBoard.horizontalWalls[drawWallVertex.X, posy - 1] = value;
					}
				}
				else if (drawWallVertex.X == posx && posx > 0 && posx < Width)
				{
					if (drawWallVertex.Y - 1 == posy)
					{
						baffleWallsBoard.verticalWalls[posx - 1, posy] = value;
					}
					else if (drawWallVertex.Y + 1 == posy)
					{
						baffleWallsBoard.verticalWalls[posx - 1, drawWallVertex.Y] = value;
					}
				}
			}

			drawWallVertex.X = posx;
			drawWallVertex.Y = posy;
		}

		public void RemoveItemKind(int kind)
		{
			var board = cells;
			var maxw = board.GetUpperBound(0);
			var maxh = board.GetUpperBound(1);
			for (int w = board.GetLowerBound(0); w <= maxw; w++)
			{
				for (int h = board.GetLowerBound(1); h <= maxh; h++)
				{
					var cell = board[w, h];
					if (cell == null || cell.Item == null)
					{
						continue;
					}

					// Also removes blocker bombs that were built from this kind.
					if (cell.Item.kind == kind || cell.Item.blockerBombBasisItemKind == kind)
					{
						cell.Item = null;
					}
				}
			}
		}


		protected override void OnUpdate(float delta)
		{
			// Turns the pointer into board-local coordinates. Floor makes positions left of or
			// above the board negative; for example x = -10 gives column -1.
			Vector2 mouse = frame.LocalToWorldTransform.CalcInversed().TransformVector(frame.Input.MousePosition);
			int mouseCellPosw = (int)Math.Floor(mouse.X / Board.CellSize.X);
			int mouseCellPosh = (int)Math.Floor(mouse.Y / Board.CellSize.Y);

			BoardCellPos = new IntVector2(mouseCellPosw, mouseCellPosh);

			bool multiMode = Input.IsKeyPressed(Key.ControlLeft) || Input.IsKeyPressed(Key.ControlRight);
			if (!DisableInput && active)
			{
				// A press starts a stroke. The Walls tool sets its first unbreakable wall right
				// away.
				if (frame.Input.WasKeyPressed(Key.Mouse0) && IsMouseOverEditArea()) // a click was made outside the controls frames
				{
					drawingMode = true;
					if (CurrentTool == EditorTool.Walls)
					{
						SetFirstBaffleWall(mouse, Wall.Unbreakable);
					} 
					else if (CurrentTool == EditorTool.WallLv1 || CurrentTool == EditorTool.WallLv2 || CurrentTool == EditorTool.WallLv3)
					{
						IntVector2 wall;
						bool vertical;
						if (GetClosestWall(mouse, out wall, out vertical))
						{
							Wall wallValue = vertical ? baffleWallsBoard.verticalWalls[wall.X, wall.Y] : baffleWallsBoard.horizontalWalls[wall.X, wall.Y];
							
							// Clicking an existing level wall cycles it 1→2→3→1 and ends the
							// stroke, so holding the button does not repaint it. Clicking where
							// there is no level wall sets the tool's level and keeps the stroke
							// going.
							if (wallValue == Wall.Level1)
							{
								wallValue = Wall.Level2;
								drawingMode = false;
							}
							else if (wallValue == Wall.Level2)
							{
								wallValue = Wall.Level3;
								drawingMode = false;
							}
							else if (wallValue == Wall.Level3)
							{
								wallValue = Wall.Level1;
								drawingMode = false;
							}
							else if (CurrentTool == EditorTool.WallLv1) wallValue = Wall.Level1;
							else if (CurrentTool == EditorTool.WallLv2) wallValue = Wall.Level2;
							else wallValue = Wall.Level3;
							
							if (vertical)
							{
								baffleWallsBoard.verticalWalls[wall.X, wall.Y] = wallValue;
							}
							else
							{
								baffleWallsBoard.horizontalWalls[wall.X, wall.Y] = wallValue;
							}
						}
					}
					else if (CurrentTool == EditorTool.FallDirection)
					{
						// Anchors the fall-direction stroke at the pressed cell.
						lastDrawFallDirectionCell = BoardCellPos;
					}
				}
			}

			if (drawingMode && frame.Input.WasKeyReleased(Key.Mouse0))
			{
				// Release completes any pending portal link, then records the stroke as one undo
				// step.
				drawingMode = false;
				ButtonRelease();
				CommitChange();
			}

			if (!DisableInput && active)
			{
				if (frame.Input.WasKeyPressed(Key.Mouse1) && IsMouseOverEditArea()) // a click was made outside the controls frames
				{
					erasingMode = true;
					if (CurrentTool == EditorTool.Walls || CurrentTool == EditorTool.WallLv1 ||
					    CurrentTool == EditorTool.WallLv2 || CurrentTool == EditorTool.WallLv3)
					{
						SetFirstBaffleWall(mouse, Wall.None);
					}
				}
			}

			if (erasingMode && frame.Input.WasKeyReleased(Key.Mouse1))
			{
				erasingMode = false;
				CommitChange();
			}

			// Outside a stroke, or with the pointer off the board, the wall anchor is dropped so
			// the next segment starts fresh.
			if (!drawingMode && !erasingMode || !IsCellInBoard(BoardCellPos))
			{
				drawWallVertex = Board.InvalidCell;
			}

			active = The.Application.Window.Active;
			if (drawingMode && !erasingMode && IsCellInBoard(BoardCellPos))
			{
				// Takes keyboard focus away from any text widget while painting.
				WidgetContext.Current.ActiveTextWidget = null;
				var cell = cells[BoardCellPos.X, BoardCellPos.Y];
				switch (CurrentTool)
				{
					case EditorTool.Item1:
					case EditorTool.Item2:
					case EditorTool.Item3:
					case EditorTool.Item4:
					case EditorTool.Item5:					
					case EditorTool.Item6:
					case EditorTool.Item7:
					case EditorTool.Item8:
					case EditorTool.Item9:
					case EditorTool.Item10:
					case EditorTool.Item11:
						// The item kind is the tool's offset from Item1 (Item1 → 0, Item5 → 4). It
						// is placed on unblocked, chained or ice cells and replaces any existing
						// item. Item8 is only placed while the board has no hidden objects.
						if (cell != null && !cell.IsMatchAround && ((cell.blocked == 0 || cell.BlockedByChain || cell.IsIce) && ((CurrentTool == EditorTool.Item8) ? (HiddenObjects == null || HiddenObjects.Count == 0) : true)))
						{
							cell.Item = new Item();
							cell.Item.kind = (int)CurrentTool - (int)EditorTool.Item1;
						}

						break;
					case EditorTool.NormalCell:
						if (cell == null)
						{
							// Fills a hole. The cell copies the fall direction of its neighbors;
							// when there are several, the last existing one in
							// DirectionHelpers.All wins.
							cell = new Cell();
							cells[BoardCellPos.X, BoardCellPos.Y] = cell;
							foreach (var dir in DirectionHelpers.All)
							{
								var neib = BoardCellPos + dir.ToIntVector();
								if (IsValidCell(neib))
								{
									cell.FallDirection = GetCell(neib).FallDirection;
								}
							}
						}

						break;
					case EditorTool.Walls:
						ContinueDrawingBaffleWalls(mouse, Wall.Unbreakable);
						break;
					case EditorTool.WallLv1:
						ContinueDrawingBaffleWalls(mouse, Wall.Level1);
						break;
					case EditorTool.WallLv2:
						ContinueDrawingBaffleWalls(mouse, Wall.Level2);
						break;
					case EditorTool.WallLv3:
						ContinueDrawingBaffleWalls(mouse, Wall.Level3);
						break;
					case EditorTool.ArmourLv1:
						// Hard-blocked cells get no armour.
						if (cell != null && cell.blocked != BlockedHard)
						{
							cell.armour = 1;
						}

						break;
					case EditorTool.ArmourLv2:
						if (cell != null && cell.blocked != BlockedHard)
						{
							cell.armour = 2;
						}

						break;
					case EditorTool.ChainLvl1:
						// Chains are painted by dragging only while the tool is locked. When
						// unlocked, chains change by clicking through ButtonPress.
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && ChainToolLocked)
						{
							cell.blocked = BlockedByChainLevel1;
						}

						break;
					case EditorTool.ChainLvl2:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && ChainToolLocked)
						{
							cell.blocked = BlockedByChainLevel2;
						}

						break;
					case EditorTool.IceCube:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0)
						{
							cell.blocked = BlockedByIce;
						}

						break;
					case EditorTool.BlockLv1:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && BlockToolLocked)
						{
							// Painting fills only unblocked cells and removes their item. Locked
							// block levels 1 to 3 map straight to blocked values 1 to 3, and
							// stickers below use 4 to 6.
							cell.blocked = 1;
							cell.originallyBlocked = 1;
							cell.Item = null;
						}

						break;
					case EditorTool.BlockLv2:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && BlockToolLocked)
						{
							cell.blocked = 2;
							cell.originallyBlocked = 2;
							cell.Item = null;
						}

						break;
					case EditorTool.BlockLv3:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && BlockToolLocked)
						{
							cell.blocked = 3;
							cell.originallyBlocked = 3;
							cell.Item = null;
						}

						break;
					case EditorTool.StickerLv1:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && StickerToolLocked)
						{
							cell.blocked = 4;
							cell.originallyBlocked = 4;
							cell.Item = null;
						}

						break;
					case EditorTool.StickerLv2:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && StickerToolLocked)
						{
							cell.blocked = 5;
							cell.originallyBlocked = 5;
							cell.Item = null;
						}

						break;
					case EditorTool.StickerLv3:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && StickerToolLocked)
						{
							cell.blocked = 6;
							cell.originallyBlocked = 6;
							cell.Item = null;
						}

						break;
					case EditorTool.TrashLv1:
						if (cell != null && !cell.IsMatchAround && TrashToolLocked &&
						    (cell.blocked == 0 || cell.BlockedByChain))
						{
							cell.Item = new Item();
							cell.Item.kind = Item.Error;
						}

						break;
					case EditorTool.TrashLv2:
						if (cell != null && !cell.IsMatchAround && TrashToolLocked &&
						    (cell.blocked == 0 || cell.BlockedByChain))
						{
							cell.Item = new Item();
							cell.Item.kind = Item.Computer;
						}

						break;
					case EditorTool.TrashLv3:
						if (cell != null && !cell.IsMatchAround && TrashToolLocked &&
						    (cell.blocked == 0 || cell.BlockedByChain))
						{
							cell.Item = new Item();
							cell.Item.kind = Item.Server;
						}

						break;
					case EditorTool.Cornerstone:
						if (cell != null && !cell.IsMatchAround && (cell.blocked == 0 || cell.BlockedByChain))
						{
							cell.Item = new Item();
							cell.Item.kind = Item.Granite;
						}

						break;
					case EditorTool.BlockerBomb:
						// Wraps an existing item of kind greater than 2 into a blocker bomb that
						// remembers the original kind.
						if (cell != null && cell.Item != null && cell.Item.kind > 2)
						{
							var bbItem = new Item();
							bbItem.kind = Item.BlockerBomb;
							bbItem.blockerBombBasisItemKind = cell.Item.kind;
							cell.Item = bbItem;
						}

						break;
					case EditorTool.Desert:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0)
						{
							cell.blocked = BlockedDesert;
						}

						break;
					case EditorTool.DeepDesert:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && cell.armour == 0)
						{
							cell.blocked = BlockedHard;
						}

						break;
					case EditorTool.PowerUp:
						if (cell != null && !cell.IsMatchAround && cell.Item == null)
						{
							cell.Item = new Item();
							cell.Item.kind = Item.PowerupMarker;
							cell.blocked = 0;
						}

						break;
					case EditorTool.Random:
						if (cell != null && !cell.IsMatchAround)
						{
							cell.Item = new Item();
							cell.Item.kind = ItemRandom;
						}

						break;
					case EditorTool.ExtraMovesBomb:
						if (cell != null && !cell.IsMatchAround)
						{
							cell.Item = new Item();
							cell.Item.kind = Item.ExtraMovesBomb;
						}

						break;
					case EditorTool.MatchAround:
						if (cell != null && MatchAroundId != null)
						{
							TrySetupMatchAround(MatchAroundId, new IntVector2(BoardCellPos.X, BoardCellPos.Y), null);
						}

						break;
					case EditorTool.HiddenObject:
						if (cell != null && HiddenObjectId != null)
						{
							// Tries an unrotated placement first, then a rotated one. Either way,
							// all Ice-kind items are then removed from the board.
							if (!TrySetupHiddenObject(HiddenObjectId, false, new IntVector2(BoardCellPos.X, BoardCellPos.Y)))
							{
								TrySetupHiddenObject(HiddenObjectId, true, new IntVector2(BoardCellPos.X, BoardCellPos.Y));
							}
							
							RemoveItemKind(Item.Ice);
						}

						break;
					case EditorTool.Lock:
						if (cell != null && !cell.IsMatchAround && LockToolLocked)
						{
							cell.lockState = 1;
						}

						break;
					case EditorTool.Key:
						if (cell != null && !cell.IsMatchAround)
						{
							var item = cell.Item;
							if (item != null)
							{
								item.hasKey = true;
							}
							else
							{
								if (cell.blocked > 0)
								{
									item = new Item();
									item.kind = Item.Key;
									item.hasKey = true;
									cell.Item = item;
								}
							}
						}

						break;
				}
			}
			
			if (drawingMode && CurrentTool == EditorTool.FallDirection)
			{
				// Walks cell by cell from the last cell toward the pointer. Each cell it leaves is
				// set to the direction of travel. Example: from (1, 3) to (3, 3), cells (1, 3) and
				// (2, 3) become Right; (3, 3) changes once the pointer moves past it. Steps that
				// come out as Down change nothing.
				while (lastDrawFallDirectionCell != BoardCellPos)
				{
					var d = (BoardCellPos - lastDrawFallDirectionCell).Sign();
					var dir = d.ToDirection();
					if (dir != Direction.Down && IsValidCell(lastDrawFallDirectionCell))
					{
						GetCell(lastDrawFallDirectionCell).FallDirection = dir;
					}
					lastDrawFallDirectionCell += d;
				}
			}

			if (!drawingMode)
			{
				if (IsCellInBoard(BoardCellPos))
				{
					if (frame.Input.WasKeyPressed(Key.MouseWheelDown) ||
					    frame.Input.WasKeyPressed(Key.MouseWheelUp))
					{
						if (IsMouseOverEditArea())
						{
							var cell = cells[BoardCellPos.X, BoardCellPos.Y];

							bool spawnedNew = false;
							switch (CurrentTool)
							{
								case EditorTool.HiddenObject:
									// The mouse wheel over a hidden object rotates it in place.
									// The object is removed and placed again at the same CellMin
									// with the opposite rotation. If that does not fit, the
									// original rotation is restored and nothing is committed.
									if (cell != null && cell.HiddenObject != null)
									{
										var clonedId = cell.HiddenObject.Id;
										var clonedRotated = cell.HiddenObject.Rotated;
										var clonedCellMin = cell.HiddenObject.CellMin;
										RemoveHiddenObject(cell.HiddenObject);
										spawnedNew = TrySetupHiddenObject(clonedId, !clonedRotated, clonedCellMin);
										if (!spawnedNew)
										{
											TrySetupHiddenObject(clonedId, clonedRotated, clonedCellMin);
										}
									}

									break;
							}

							if (spawnedNew)
							{
								CommitChange();
							}
						}
					}
				}
			}

			if (erasingMode && !drawingMode && IsCellInBoard(BoardCellPos))
			{
				var cell = cells[BoardCellPos.X, BoardCellPos.Y];
				switch (CurrentTool)
				{
					case EditorTool.Item1:
					case EditorTool.Item2:
					case EditorTool.Item3:
					case EditorTool.Item4:
					case EditorTool.Item5:
					case EditorTool.Item6:
					case EditorTool.Item7:
					case EditorTool.Item8:
					case EditorTool.Item9:
					case EditorTool.Item10:
					case EditorTool.Item11:
					case EditorTool.Cornerstone:
					case EditorTool.BlockerBomb:
					case EditorTool.ExtraMovesBomb:
					case EditorTool.Random:
						// Ctrl removes every item of the hovered kind. Items on desert cells are
						// kept in both modes.
						if (multiMode)
						{
							if (cell != null && cell.Item != null)
							{
								EnumerateCells().Where(c => c.blocked != Board.BlockedDesert).Where(
									c => c.Item != null).Where(c => c.Item.kind == cell.Item.kind).ToList().ForEach(c =>
								{
									c.Item = null;
								});
							}

							break;
						}

						if (cell != null && cell.blocked != Board.BlockedDesert)
						{
							cell.Item = null;
						}

						break;
					case EditorTool.NormalCell:
						// Turns the cell into a hole. Its hidden object and match-around are
						// removed, the partner portals lose their links, and the attached visuals
						// are unlinked.
						if (cell != null && cell.HiddenObject != null) RemoveHiddenObject(cell.HiddenObject);
						if (cell != null && cell.IsMatchAround) RemoveMatchAround(cell.MatchAroundItem);
						if (cell != null && IsValidCell(cell.teleportSource)) GetCell(cell.teleportSource).teleportTarget = Board.InvalidCell;
						if (cell != null && IsValidCell(cell.teleportTarget)) GetCell(cell.teleportTarget).teleportSource = Board.InvalidCell;
						if (cell != null && cell.iceVisual != null) cell.iceVisual.Unlink();
						if (cell != null && cell.lockVisual != null) cell.lockVisual.Unlink();
						cells[BoardCellPos.X, BoardCellPos.Y] = null;
						// Removes walls on sides where the neighbor is also a hole, so no wall is
						// left between two holes.
						if (IsWallOnLeft(BoardCellPos, Board.WallDetectionMode.Default) &&
						    !IsValidCell(BoardCellPos.X - 1, BoardCellPos.Y))
						{
							baffleWallsBoard.verticalWalls[BoardCellPos.X - 1, BoardCellPos.Y] = Wall.None;
						}

						if (IsWallOnRight(BoardCellPos, Board.WallDetectionMode.Default) &&
						    !IsValidCell(BoardCellPos.X + 1, BoardCellPos.Y))
						{
							baffleWallsBoard.verticalWalls[BoardCellPos.X, BoardCellPos.Y] = Wall.None;
						}

						if (IsWallAbove(BoardCellPos, Board.WallDetectionMode.Default) &&
						    !IsValidCell(BoardCellPos.X, BoardCellPos.Y - 1))
						{
							baffleWallsBoard.horizontalWalls[BoardCellPos.X, BoardCellPos.Y - 1] = Wall.None;
						}

						if (IsWallBelow(BoardCellPos, Board.WallDetectionMode.Default) &&
						    !IsValidCell(BoardCellPos.X, BoardCellPos.Y + 1))
						{
							baffleWallsBoard.horizontalWalls[BoardCellPos.X, BoardCellPos.Y] = Wall.None;
						}

						break;
					case EditorTool.Walls:
					case EditorTool.WallLv1:
					case EditorTool.WallLv2:
					case EditorTool.WallLv3:
						ContinueDrawingBaffleWalls(mouse, Wall.None);
						break;
					case EditorTool.ArmourLv1:
						if (multiMode)
						{
							// Ctrl lowers all armour of this level by one. It also runs
							// ButtonRelease, which clears any pending portal state.
							EnumerateCells().Where(c => c.armour == 1).ToList().ForEach(c => { c.armour = 0; });
							ButtonRelease();
						}
						else if (cell != null && cell.armour == 1)
						{
							cell.armour = 0;
						}

						break;
					case EditorTool.ArmourLv2:
						if (multiMode)
						{
							EnumerateCells().Where(c => c.armour == 2).ToList().ForEach(c => { c.armour = 1; });
							ButtonRelease();
						}
						else if (cell != null && cell.armour == 2)
						{
							cell.armour = 1;
						}

						break;
					case EditorTool.ChainLvl1:
					case EditorTool.ChainLvl2:
						// Erasing by dragging works only for a locked chain tool without Ctrl.
						// Other cases go through RightButtonPress.
						if (cell != null && cell.BlockedByChain && ChainToolLocked && !multiMode)
						{
							cell.blocked = 0;
						}

						break;
					case EditorTool.IceCube:
						if (multiMode)
						{
							EnumerateCells().Where(c => c.IsIce).ToList().ForEach(c =>
							{
								c.blocked = 0;
								c.originallyBlocked = 0;
							});
						}
						else if (cell != null && cell.IsIce)
						{
							// Removing ice from a single cell also removes a Key item there. The
							// Ctrl path clears ice only.
							cell.blocked = 0;
							cell.originallyBlocked = 0;
							if (cell.Item != null && cell.Item.kind == Item.Key)
							{
								cell.Item = null;
							}
						}

						break;
					case EditorTool.BlockLv1:
					case EditorTool.BlockLv2:
					case EditorTool.BlockLv3:
						if (cell != null && cell.blocked >= Block1 && cell.blocked <= Block3 &&
						    BlockToolLocked && !multiMode)
						{
							cell.blocked = 0;
							cell.originallyBlocked = 0;
						}

						break;
					case EditorTool.StickerLv1:
					case EditorTool.StickerLv2:
					case EditorTool.StickerLv3:
						if (cell != null && cell.blocked >= Board.Sticker && cell.blocked <= Sticker3 &&
						    StickerToolLocked && !multiMode)
						{
							cell.blocked = 0;
							cell.originallyBlocked = 0;
						}

						break;
					case EditorTool.TrashLv1:
						if (cell != null && cell.Item != null && cell.Item.kind == Item.Error &&
						    TrashToolLocked && !multiMode)
						{
							cell.Item = null;
						}

						break;
					case EditorTool.TrashLv2:
						if (cell != null && cell.Item != null && cell.Item.kind == Item.Computer &&
						    TrashToolLocked && !multiMode)
						{
							cell.Item = null;
						}

						break;
					case EditorTool.TrashLv3:
						if (cell != null && cell.Item != null && cell.Item.kind == Item.Server &&
						    TrashToolLocked && !multiMode)
						{
							cell.Item = null;
						}

						break;
					case EditorTool.Desert:
						if (multiMode)
						{
							EnumerateCells().Where(c => c.blocked == Board.BlockedDesert).ToList().ForEach(
								c => { c.blocked = 0; });
						}
						else if (cell != null && cell.blocked == Board.BlockedDesert)
						{
							cell.blocked = 0;
						}

						break;
					case EditorTool.DeepDesert:
						if (multiMode)
						{
							EnumerateCells().Where(c => c.blocked == Board.BlockedHard).ToList().ForEach(
								c => { c.blocked = 0; });
						}
						else if (cell != null && cell.blocked == Board.BlockedHard)
						{
							cell.blocked = 0;
						}

						break;
					case EditorTool.Portal:
						if (cell != null)
						{
							// Clears the links at both ends, so the partner cell no longer refers
							// to this cell.
							if (IsValidCell(cell.teleportSource))
							{
								GetCell(cell.teleportSource).teleportTarget = Board.InvalidCell;
							}

							if (IsValidCell(cell.teleportTarget))
							{
								GetCell(cell.teleportTarget).teleportSource = Board.InvalidCell;
							}

							cell.teleportSource = Board.InvalidCell;
							cell.teleportTarget = Board.InvalidCell;
						}

						break;
					case EditorTool.PowerUp:
						if (cell != null && cell.Item != null)
						{
							if (multiMode)
							{
								EnumerateCells()
									.Where(c => c.blocked != Board.BlockedDesert)
									.Where(
										c => c.Item != null)
									.Where(c => c.Item.kind == cell.Item.kind).ToList().ForEach(c =>
								{
									// Removes bonuses; power-up markers are removed entirely. With
									// Ctrl this applies to every item of the hovered kind outside
									// desert cells.
									c.Item.bonus = BonusType.None;
									if (c.Item.kind == Item.PowerupMarker) c.Item = null;
								});

								break;
							}

							cell.Item.bonus = BonusType.None;
							if (cell.Item.kind == Item.PowerupMarker)
							{
								cell.Item = null;
							}
						}

						break;
					case EditorTool.MatchAround:
						if (cell != null && cell.IsMatchAround)
						{
							RemoveMatchAround(cell.MatchAroundItem);
						}

						break;
					case EditorTool.HiddenObject:
						if (cell != null && cell.HiddenObject != null)
						{
							RemoveHiddenObject(cell.HiddenObject);
						}

						break;
					case EditorTool.Key:
						// Ctrl clears every key on the board. The hovered cell is then handled
						// too: a Key item there is removed, not just its flag.
						if (multiMode)
						{
							EnumerateCells().Where(c => c.Item != null && c.Item.hasKey).ToList()
								.ForEach(c => { c.Item.hasKey = false; });
						}

						if (cell != null && cell.Item != null && cell.Item.hasKey)
						{
							cell.Item.hasKey = false;
							if (cell.Item.kind == Item.Key)
							{
								cell.Item = null;
							}
						}

						break;
					case EditorTool.Lock:
						if (multiMode)
						{
							EnumerateCells().Where(c => c.BlockedByLock).ToList().ForEach(
								c => { c.lockState = 0; });
						}
						else if (cell != null && cell.BlockedByLock && LockToolLocked)
						{
							// Without Ctrl, locks are erased only while the tool is locked.
							cell.lockState = 0;
						}

						break;
				}
			}

			// Moves the dragged portal endpoint onto the hovered cell if that cell is not a
			// portal. Its partners are pointed at the new position, and dragPortalCell follows the
			// pointer so the move continues.
			if (dragPortalCell != Board.InvalidCell && dragPortalCell != BoardCellPos && IsValidCell(BoardCellPos))
			{
				var cell = GetCell(dragPortalCell);
				var cell1 = GetCell(BoardCellPos);
				if (cell1.teleportSource == Board.InvalidCell && cell1.teleportTarget == Board.InvalidCell)
				{
					cell1.teleportSource = cell.teleportSource;
					cell1.teleportTarget = cell.teleportTarget;

					cell.teleportSource = Board.InvalidCell;
					cell.teleportTarget = Board.InvalidCell;

					dragPortalCell = BoardCellPos;
					if (IsValidCell(cell1.teleportTarget))
					{
						GetCell(cell1.teleportTarget).teleportSource = BoardCellPos;
					}

					if (IsValidCell(cell1.teleportSource))
					{
						GetCell(cell1.teleportSource).teleportTarget = BoardCellPos;
					}
				}
			}

			// Every frame, items are moved back to the centers of their cells, so shifts and
			// reloads place them correctly.
			for (int w = 0; w < width; w++)
			{
				for (int h = 0; h < height; h++)
				{
					Cell cell = cells[w, h];
					if (cell != null && cell.Item != null)
					{
						cell.Item.position = CellCenter(w, h);
						if (cell.Item.widget != null)
						{
							cell.Item.widget.Position = cell.Item.position;
						}
					}
				}
			}

			UpdateDesertMaskSize();
		}

		private void OffsetCell(Cell c, IntVector2 direction)
		{
			if (c == null)
			{
				return;
			}

			// Moves the portal coordinates along with the cell, wrapping around the board. Example
			// with Width 9: source X 0 shifted by -1 becomes -1, then 8.
			if (c.teleportSource != Board.InvalidCell)
			{
				c.teleportSource += direction;
				while (c.teleportSource.X < 0)
				{
					c.teleportSource.X += Width;
				}

				while (c.teleportSource.X >= Width)
				{
					c.teleportSource.X -= Width;
				}

				while (c.teleportSource.Y < 0)
				{
					c.teleportSource.Y += Height;
				}

				while (c.teleportSource.Y >= Height)
				{
					c.teleportSource.Y -= Height;
				}
			}

			if (c.teleportTarget != Board.InvalidCell)
			{
				c.teleportTarget += direction;
				while (c.teleportTarget.X < 0)
				{
					c.teleportTarget.X += Width;
				}

				while (c.teleportTarget.X >= Width)
				{
					c.teleportTarget.X -= Width;
				}

				while (c.teleportTarget.Y < 0)
				{
					c.teleportTarget.Y += Height;
				}

				while (c.teleportTarget.Y >= Height)
				{
					c.teleportTarget.Y -= Height;
				}
			}
		}

		private void ShiftHiddenObjects(IntVector2 direction)
		{
			foreach (var hiddenObject in HiddenObjects)
			{
				hiddenObject.CellMin += direction;
				hiddenObject.CellMax += direction;
				// The wrap looks only at CellMin, and only one axis per call through the else-if
				// chain. That is enough for a one-cell shift along a single axis.
				if (hiddenObject.CellMin.X < 0)
				{
					hiddenObject.CellMin.X += width;
					hiddenObject.CellMax.X += width;
				}
				else if (hiddenObject.CellMin.Y < 0)
				{
					hiddenObject.CellMin.Y += height;
					hiddenObject.CellMax.Y += height;
				}
				else if (hiddenObject.CellMin.X >= width)
				{
					hiddenObject.CellMin.X -= width;
					hiddenObject.CellMax.X -= width;
				}
				else if (hiddenObject.CellMin.Y >= height)
				{
					hiddenObject.CellMin.Y -= height;
					hiddenObject.CellMax.Y -= height;
				}
			}
		}
		
		public void ShiftMatchAround(IntVector2 direction)
		{
			foreach (var item in MatchArounds)
			{
				item.CellMin += direction;
				item.CellMax += direction;
				if (item.CellMin.X < 0)
				{
					item.CellMin.X += width;
					item.CellMax.X += width;
				}
				else if (item.CellMin.Y < 0)
				{
					item.CellMin.Y += height;
					item.CellMax.Y += height;
				}
				else if (item.CellMin.X >= width)
				{
					item.CellMin.X -= width;
					item.CellMax.X -= width;
				}
				else if (item.CellMin.Y >= height)
				{
					item.CellMin.Y -= height;
					item.CellMax.Y -= height;
				}

				// Match-arounds that end up in a position the board rejects are tinted red; the
				// rest are reset to white.
				if (!IsValidPosition(item))
				{
					item.Visual.Color = new Color4(255, 50, 50, 255);
				}
				else
				{
					item.Visual.Color = new Color4(255, 255, 255, 255);
				}
			}
		}

		public void ShiftLeft()
		{
			IntVector2 dir = new IntVector2(-1, 0);
			// Rotates each row left by one, with wraparound; walls move together with their cells.
			// Example with width 5: [a, b, c, d, e] becomes [b, c, d, e, a].
			for (int h = 0; h < height; ++h)
			{
				var firstCell = cells[0, h];
				var horzOldVal = baffleWallsBoard.horizontalWalls[0, h];
				var vertOldVal = baffleWallsBoard.verticalWalls[0, h];
				for (int w = 1; w < width; ++w)
				{
					cells[w - 1, h] = cells[w, h];
					OffsetCell(cells[w - 1, h], dir);
					baffleWallsBoard.horizontalWalls[w - 1, h] = baffleWallsBoard.horizontalWalls[w, h];
					baffleWallsBoard.verticalWalls[w - 1, h] = baffleWallsBoard.verticalWalls[w, h];
				}

				cells[width - 1, h] = firstCell;
				OffsetCell(firstCell, dir);
				baffleWallsBoard.horizontalWalls[width - 1, h] = horzOldVal;
				baffleWallsBoard.verticalWalls[width - 1, h] = vertOldVal;
			}

			ShiftHiddenObjects(dir);
			ShiftMatchAround(dir);
			UpdateCellGraphicsPositions();
			// The whole shift becomes a single undo step.
			CommitChange();
		}

		public void ShiftRight()
		{
			// Mirrors ShiftLeft: the last column wraps around to column 0.
			IntVector2 dir = new IntVector2(1, 0);
			for (int h = 0; h < height; ++h)
			{
				var lastCell = cells[width - 1, h];
				var horzOldVal = baffleWallsBoard.horizontalWalls[width - 1, h];
				var vertOldVal = baffleWallsBoard.verticalWalls[width - 1, h];
				for (int w = width - 1; w > 0; --w)
				{
					cells[w, h] = cells[w - 1, h];
					OffsetCell(cells[w, h], dir);
					baffleWallsBoard.horizontalWalls[w, h] = baffleWallsBoard.horizontalWalls[w - 1, h];
					baffleWallsBoard.verticalWalls[w, h] = baffleWallsBoard.verticalWalls[w - 1, h];
				}

				cells[0, h] = lastCell;
				OffsetCell(lastCell, dir);
				baffleWallsBoard.horizontalWalls[0, h] = horzOldVal;
				baffleWallsBoard.verticalWalls[0, h] = vertOldVal;
			}

			ShiftHiddenObjects(dir);
			ShiftMatchAround(dir);
			UpdateCellGraphicsPositions();
			CommitChange();
		}

		public void ShiftUp()
		{
			// Rotates each column up by one; row 0 wraps around to the bottom row.
			IntVector2 dir = new IntVector2(0, -1);
			for (int w = 0; w < width; ++w)
			{
				var firstCell = cells[w, 0];
				var horzOldVal = baffleWallsBoard.horizontalWalls[w, 0];
				var vertOldVal = baffleWallsBoard.verticalWalls[w, 0];
				for (int h = 1; h < height; ++h)
				{
					cells[w, h - 1] = cells[w, h];
					OffsetCell(cells[w, h - 1], dir);
					baffleWallsBoard.horizontalWalls[w, h - 1] = baffleWallsBoard.horizontalWalls[w, h];
					baffleWallsBoard.verticalWalls[w, h - 1] = baffleWallsBoard.verticalWalls[w, h];
				}

				cells[w, height - 1] = firstCell;
				OffsetCell(firstCell, dir);
				baffleWallsBoard.horizontalWalls[w, height - 1] = horzOldVal;
				baffleWallsBoard.verticalWalls[w, height - 1] = vertOldVal;
			}

			ShiftHiddenObjects(dir);
			ShiftMatchAround(dir);
			UpdateCellGraphicsPositions();
			CommitChange();
		}

		public void ShiftDown()
		{
			// Rotates each column down by one; the bottom row wraps around to row 0.
			IntVector2 dir = new IntVector2(0, 1);
			for (int w = 0; w < width; ++w)
			{
				var lastCell = cells[w, height - 1];
				var horzOldVal = baffleWallsBoard.horizontalWalls[w, height - 1];
				var vertOldVal = baffleWallsBoard.verticalWalls[w, height - 1];
				for (int h = height - 1; h > 0; --h)
				{
					cells[w, h] = cells[w, h - 1];
					OffsetCell(cells[w, h], dir);
					baffleWallsBoard.horizontalWalls[w, h] = baffleWallsBoard.horizontalWalls[w, h - 1];
					baffleWallsBoard.verticalWalls[w, h] = baffleWallsBoard.verticalWalls[w, h - 1];
				}

				cells[w, 0] = lastCell;
				OffsetCell(lastCell, dir);
				baffleWallsBoard.horizontalWalls[w, 0] = horzOldVal;
				baffleWallsBoard.verticalWalls[w, 0] = vertOldVal;
			}

			ShiftHiddenObjects(dir);
			ShiftMatchAround(dir);
			UpdateCellGraphicsPositions();
			CommitChange();
		}

		private void ShowCornerstoneTargets()
		{
			// Builds the markers again from scratch. Target cells use the "CornerstoneTarget"
			// template. Spawner cells, and any spawner while allowStonesSpawnEverywhere is set,
			// use "CornerstoneSpawner".
			HideCornerstoneTargets();
			cornerstoneTargets = new List<Widget>();
			for (int w = 0; w < width; ++w)
			{
				for (int h = 0; h < height; ++h)
				{
					if (IsValidCell(w, h) &&
					    (cells[w, h].cornerstoneTarget || cells[w, h].cornerstoneSpawner ||
					     (IsSpawner(w, h) && allowStonesSpawnEverywhere)))
					{
						var widget = BoardAnimsFrame[cells[w, h].cornerstoneTarget ? "CornerstoneTarget" : "CornerstoneSpawner"].
							DeepCloneFast() as Widget;
						widget.Position = CellCenter(w, h);
						// Each marker is turned to match its cell's fall direction, with a -90
						// degree offset.
						widget.Rotation = cells[w, h].FallDirection.ToAngleDeg() - 90;
						widget.RunAnimation("Start");
						cornerstoneTargets.Add(widget);
						// While the board is detached, markers are only kept in the list; Attach
						// adds them to the frame later.
						if (frame != null)
						{
							frame.Nodes.Add(widget);
						}
					}
				}
			}
		}

		private void HideCornerstoneTargets()
		{
			if (cornerstoneTargets != null)
			{
				foreach (var a in cornerstoneTargets)
				{
					a.Unlink();
				}
			}

			cornerstoneTargets = null;
		}

		private bool IsMouseOverEditArea()
		{
			// Returns false while no checker is set, so presses and highlights do nothing until
			// the owner sets MouseOverEditAreaChecker.
			return MouseOverEditAreaChecker != null && MouseOverEditAreaChecker();
		}
		
		public Func<bool> MouseOverEditAreaChecker = null;

		protected override bool IsEditorBoard() => true;

		/// <summary>
		/// A value type: assigning toolsState copies the current tool and every lock flag at once.
		/// </summary>
		public struct ToolsState
		{
			public EditorTool currentTool;
			public bool blockToolLocked;
			public bool stickerToolLocked;
			public bool trashToolLocked;
			public bool chainToolLocked;
			public bool lockToolLocked;
		}
	}
}

/*
 * EditorBoard turns the game board into an interactive level editor. Each OnUpdate frame maps the
 * mouse to a cell. A left or right press over the edit area starts a draw or erase stroke. While
 * the stroke lasts, the current tool is applied to the cell under the cursor, and releasing the
 * button commits the result. Committed states are stored as strings from SaveToString in an
 * undo/redo list, and CommitChange, Undo and Redo refresh the derived state (cell positions, fall
 * sources, cornerstone markers) after each change. ButtonPress and RightButtonPress raise or lower
 * levels one click at a time. The render hooks draw hover highlights, portal links, fall arrows,
 * longboard areas and the cells LoadDiff flags, and the Shift methods rotate the whole grid by one
 * cell with wraparound.
 */
using Lime;
using System;
using System.Linq;
using System.Collections.Generic;
using Match.BoardItems;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Match
{
	public class EditorBoard : Board
	{
		/// <summary>
		/// True from a left-button press over the edit area until that button is released. OnUpdate
		/// paints with the current tool on every frame while it is set. A click that cycles an
		/// existing leveled wall clears it at once, so the drag does not keep painting.
		/// </summary>
		bool drawingMode;
		/// <summary>
		/// Right-button counterpart of drawingMode. While it is set, OnUpdate runs the erase side
		/// of the current tool every frame.
		/// </summary>
		bool erasingMode;
		/// <summary>
		/// One serialized board per committed state, oldest first. undoRedoIndex points at the
		/// entry that matches the live board.
		/// </summary>
		List<string> undoRedoBuffer;
		int undoRedoIndex;
		/// <summary>
		/// Index of the snapshot marked by Saved. It becomes -1 when CommitChange drops that
		/// snapshot from the redo tail, so NeedSave can no longer return false by undoing or
		/// redoing.
		/// </summary>
		int lastSavedIndex;
		bool disableInput;

		/// <summary>
		/// Cell where a portal-drawing press began, or InvalidCell if none. ButtonRelease links it
		/// to the cell under the cursor at release.
		/// </summary>
		IntVector2 drawPortalCell = Board.InvalidCell;
		/// <summary>
		/// A cell holding an existing portal end that is being dragged. OnUpdate moves the link to
		/// each free cell the cursor enters.
		/// </summary>
		IntVector2 dragPortalCell = Board.InvalidCell;

		/// <summary>
		/// Marker widgets currently on screen. Null means the markers are hidden, and CommitChange,
		/// Undo and Redo rebuild them only when this is not null.
		/// </summary>
		List<Widget> cornerstoneTargets;
		/// <summary>
		/// Filled by LoadDiff and drawn as crosses by DrawCellsWithErrors through the ErrorsFrame
		/// created in Attach.
		/// </summary>
		List<IntVector2> cellsWithErrors = new List<IntVector2>();
		ITexture portalInTexture;
		ITexture portalOutTexture;
		ITexture dotTexture;
		ITexture blockerBombTexture;
		ITexture discrepantCellTexture;
		ITexture fallDirectionTexture;
		ITexture boxBlurredTexture;
		/// <summary>
		/// Index 0 is the cell hover, 1 the vertical-wall highlight and 2 the horizontal-wall
		/// highlight, matching how OnAfterBoardRendered picks them.
		/// </summary>
		ITexture[] highlightTextures = { new SerializableTexture("Shell/Board/Items/Add"), new SerializableTexture("Shell/Board/Items/VWallHighlight"), new SerializableTexture("Shell/Board/Items/HWallHighlight") };
		ITexture randomItemTexture = new SerializableTexture("Shell/Board/Items/Random");
		/// <summary>
		/// Shorthand for the inherited hdl field. Every use of frame below reads it.
		/// </summary>
		Frame frame => hdl;
		public static readonly Color4 LightBlue = new Color4(128, 255, 255);

		/// <summary>
		/// Raised after a commit that really changed the board, and after every Undo or Redo step.
		/// </summary>
		public Action OnBoardChanged;

		/// <summary>
		/// Last grid vertex a wall stroke passed through, or InvalidCell. OnUpdate resets it
		/// whenever no stroke is active or the cursor leaves the board, so a new stroke never joins
		/// the end of an earlier one.
		/// </summary>
		IntVector2 drawWallVertex;
		/// <summary>
		/// Cell the fall-direction stroke last reached. OnUpdate walks from here toward the cursor
		/// one cell at a time.
		/// </summary>
		IntVector2 lastDrawFallDirectionCell;
		/// <summary>
		/// Whether the window was active. It is sampled at the end of OnUpdate, so the press checks
		/// earlier in the same method see the previous frame's value.
		/// </summary>
		bool active;
		/// <summary>
		/// Works with SelectedCellPos for the timer tools. A click on a timed item that is not yet
		/// selected only selects it, and later clicks on that same cell change its counter.
		/// </summary>
		bool isFirstClick;

		/// <summary>
		/// Cell chosen by the TimedMarble and IceBomb tools. (-1,-1) means nothing is selected.
		/// </summary>
		protected internal IntVector2 SelectedCellPos
		{
			get;
			set;
		}

		/// <summary>
		/// Cell under the mouse, recomputed at the start of every OnUpdate by flooring the local
		/// mouse position by CellSize. It can lie outside the board or on an empty position.
		/// </summary>
		protected internal IntVector2 BoardCellPos
		{
			get;
			set;
		}

		/// <summary>
		/// Loads the overlay textures and clears the wall-drawing and selection state. The undo
		/// history is not created here, so InitUndoRedo must run before the first CommitChange.
		/// </summary>
		public EditorBoard(int version) :
			base(version)
		{
			portalInTexture = new SerializableTexture("Shell/Board/portal-in");
			portalOutTexture = new SerializableTexture("Shell/Board/portal-out");
			dotTexture = new SerializableTexture("Game/Stuff/dot");
			blockerBombTexture = new SerializableTexture("Shell/Board/BlockerBombIco");
			discrepantCellTexture = new SerializableTexture("Shell/Ui/IcoX");
			fallDirectionTexture = new SerializableTexture("Shell/Ui/IcoPlay");
			boxBlurredTexture = new SerializableTexture("Game/Stuff/box_blurred");
			this.drawWallVertex = Board.InvalidCell;
			SelectedCellPos = new IntVector2(-1, -1);
			isFirstClick = true;
		}

		/// <summary>
		/// Application-wide input, used for the modifier keys. Mouse buttons and the mouse position
		/// are read from frame.Input instead.
		/// </summary>
		private WindowInput Input
		{
			get
			{
				return Lime.Application.Input;
			}
		}

		/// <summary>
		/// Setting this to true ends any stroke in progress as if the button had been released. A
		/// draw stroke first finishes its portal through ButtonRelease, then the change is
		/// committed. Setting it to false only clears the flag.
		/// </summary>
		public bool DisableInput
		{
			get
			{
				return disableInput;
			}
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
		/// The current tool plus one lock flag per tool family. With a family locked, dragging
		/// paints that object onto free cells in OnUpdate. With it unlocked, left and right clicks
		/// cycle levels in ButtonPress and RightButtonPress.
		/// </summary>
		public struct ToolsState
		{
			public EditorTool currentTool;
			public bool blockToolLocked;
			public bool stickerToolLocked;
			public bool trashToolLocked;
			public bool chainToolLocked;
			public bool lockToolLocked;
			public bool fallDirectionToolLocked;
		}

		public ToolsState toolsState;

		/// <summary>
		/// Setting the tool also updates the cornerstone markers. Cornerstone and Spawner show
		/// every marker including plain spawners. CornerstoneTarget shows only explicit targets and
		/// flagged spawners. Any other tool hides the markers.
		/// </summary>
		public EditorTool CurrentTool
		{
			get
			{
				return toolsState.currentTool;
			}
			set
			{
				toolsState.currentTool = value;
				switch (value)
				{
					case EditorTool.Cornerstone:
					case EditorTool.CornerstoneTarget:
					case EditorTool.Spawner:
						ShowCornerstoneTargets(value != EditorTool.CornerstoneTarget);
						break;
					default:
						HideCornerstoneTargets();
						break;
				}
			}
		}
		/// <summary>
		/// Holding Alt inverts the stored flag, so the user can switch between click-cycling and
		/// drag-painting for the moment. For example, a stored true with Alt held reads as false.
		/// The other family flags below work the same way.
		/// </summary>
		public bool BlockToolLocked
		{
			get
			{
				return toolsState.blockToolLocked ^ Input.IsKeyPressed(Key.Alt);
			}
			set
			{
				toolsState.blockToolLocked = value;
			}
		}
		public bool StickerToolLocked
		{
			get
			{
				return toolsState.stickerToolLocked ^ Input.IsKeyPressed(Key.Alt);
			}
			set
			{
				toolsState.stickerToolLocked = value;
			}
		}
		public bool TrashToolLocked
		{
			get
			{
				return toolsState.trashToolLocked ^ Input.IsKeyPressed(Key.Alt);
			}
			set
			{
				toolsState.trashToolLocked = value;
			}
		}
		public bool ChainToolLocked
		{
			get
			{
				return toolsState.chainToolLocked ^ Input.IsKeyPressed(Key.Alt);
			}
			set
			{
				toolsState.chainToolLocked = value;
			}
		}
		public bool LockToolLocked
		{
			get
			{
				return toolsState.lockToolLocked ^ Input.IsKeyPressed(Key.Alt);
			}
			set
			{
				toolsState.lockToolLocked = value;
			}
		}
		/// <summary>
		/// Unlike the other lock flags, this one ignores Alt. While it is set,
		/// OnAfterDesertRendered shows the fall arrows whatever tool is active.
		/// </summary>
		public bool FallDirectionLocked
		{
			get
			{
				return toolsState.fallDirectionToolLocked;
			}
			set
			{
				toolsState.fallDirectionToolLocked = value;
			}
		}

		/// <summary>
		/// Checks bounds only. A position can pass this test while its cell is null, which is why
		/// drawing code also tests the cell before using it.
		/// </summary>
		public bool IsCellInBoard(IntVector2 c)
		{
			return c.X >= 0 && c.X < width && c.Y >= 0 && c.Y < height;
		}

		/// <summary>
		/// Starts the history with the current board as entry 0 and marks that entry as saved, so
		/// NeedSave is false until a change is committed.
		/// </summary>
		public void InitUndoRedo()
		{
			undoRedoBuffer = new List<string>();
			undoRedoBuffer.Add(SaveToString());
			undoRedoIndex = 0;
			lastSavedIndex = 0;
		}

		/// <summary>
		/// If undo steps were taken, the redo tail is dropped first. For example, with 5 entries
		/// and index 2, count is 2 and entries 3 and 4 are removed, and a lastSavedIndex of 4
		/// becomes -1. An unchanged board produces the same string, so closing a stroke that
		/// changed nothing adds no entry and raises no event.
		/// </summary>
		public void CommitChange()
		{
			int count = undoRedoBuffer.Count - (undoRedoIndex + 1);
			if (count > 0)
			{
				undoRedoBuffer.RemoveRange(undoRedoIndex + 1, count);
				if (lastSavedIndex > undoRedoIndex)
				{
					lastSavedIndex = -1;
				}
			}
			string newBoard = SaveToString();
			if (newBoard != undoRedoBuffer[undoRedoIndex])
			{
				undoRedoBuffer.Add(newBoard);
				undoRedoIndex++;
				// Derived state is refreshed only when the board really changed, so the cell
				// positions, fall sources and markers match the new snapshot.
				UpdateCellPositions();
				UpdateFallSources();
				MarkCornerstoneTargets();
				if (cornerstoneTargets != null)
				{
					ShowCornerstoneTargets();
				}
				OnBoardChanged.SafeInvoke();
			}
		}

		/// <summary>
		/// Steps back one snapshot and does nothing at index 0. The entries are not removed, so
		/// Redo can return to them until the next CommitChange drops the tail.
		/// </summary>
		public void Undo()
		{
			if (undoRedoIndex > 0)
			{
				// Ice and lock visuals are unlinked before the cells are dropped. LoadFromString builds new
				// cells, and the old visuals would otherwise stay in the scene.
				for (int y = 0; y < width; y++)
				{
					for (int x = 0; x < height; x++)
					{
						if (cells[y, x] != null && cells[y, x].iceVisual != null)
						{
							cells[y, x].iceVisual.Unlink();
						}
						if (cells[y, x] != null && cells[y, x].lockVisual != null)
						{
							cells[y, x].lockVisual.Unlink();
						}
						cells[y, x] = null;
					}
				}
				// The index moves before the load so the board and undoRedoIndex stay in step.
				// This is what NeedSave compares against.
				undoRedoIndex--;
				LoadFromString(undoRedoBuffer[undoRedoIndex], true);
				UpdateCellPositions();
				UpdateFallSources();
				MarkCornerstoneTargets();
				if (cornerstoneTargets != null)
				{
					ShowCornerstoneTargets();
				}
				OnBoardChanged.SafeInvoke();
			}
		}

		/// <summary>
		/// Mirror of Undo. It does nothing when the index is already at the newest entry, which is
		/// always the case right after a CommitChange that added one.
		/// </summary>
		public void Redo()
		{
			if (undoRedoIndex < undoRedoBuffer.Count - 1)
			{
				// Old ice and lock visuals are unlinked here, for the same reason as in Undo.
				for (int y = 0; y < width; y++)
				{
					for (int x = 0; x < height; x++)
					{
						if (cells[y, x] != null && cells[y, x].iceVisual != null)
						{
							cells[y, x].iceVisual.Unlink();
						}
						if (cells[y, x] != null && cells[y, x].lockVisual != null)
						{
							cells[y, x].lockVisual.Unlink();
						}
						cells[y, x] = null;
					}
				}
				undoRedoIndex++;
				LoadFromString(undoRedoBuffer[undoRedoIndex], true);
				UpdateCellPositions();
				UpdateFallSources();
				MarkCornerstoneTargets();
				if (cornerstoneTargets != null)
				{
					ShowCornerstoneTargets();
				}
				OnBoardChanged.SafeInvoke();
			}
		}

		/// <summary>
		/// Marks the current snapshot as the saved one. NeedSave then stays false until the index
		/// moves.
		/// </summary>
		public void Saved()
		{
			lastSavedIndex = undoRedoIndex;
		}

		/// <summary>
		/// Compares indices only. Undoing back to the saved entry makes this false again, even
		/// though changes were made and then undone.
		/// </summary>
		public bool NeedSave()
		{
			return lastSavedIndex != undoRedoIndex;
		}

		/// <summary>
		/// Re-adds any visible marker widgets to the new frame. It also creates a layer-19 child
		/// frame with the id ErrorsFrame, and Detach finds it by that id.
		/// </summary>
		public override void Attach(Frame frame, bool legacyBoardUpdates)
		{
			base.Attach(frame, legacyBoardUpdates);
			if (cornerstoneTargets != null)
			{
				foreach (Widget c in cornerstoneTargets)
				{
					frame.Nodes.Add(c);
				}
			}
			var errorsFrame = new Frame() { Id = "ErrorsFrame", Layer = 19 };
			frame.AddNode(errorsFrame);
			errorsFrame.AddEventOnRendered(DrawCellsWithErrors);
		}

		/// <summary>
		/// Reverses Attach. Like the DisableInput setter, it closes an open stroke and commits it,
		/// and this happens before base.Detach runs.
		/// </summary>
		public override void Detach()
		{
			var errorsFrame = frame.Find<Frame>("ErrorsFrame");
			errorsFrame.RemoveEventOnRendered(DrawCellsWithErrors);
			errorsFrame.UnlinkAndDispose();
			if (cornerstoneTargets != null)
			{
				foreach (Widget c in cornerstoneTargets)
				{
					c.Unlink();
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

		/// <summary>
		/// Computes cell positions, fall sources and cornerstone marks once at creation, so the
		/// editor view is right before the first commit.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			UpdateCellPositions();
			UpdateFallSources();
			MarkCornerstoneTargets();
		}

		/// <summary>
		/// Draws the cross texture over every coordinate LoadDiff recorded.
		/// </summary>
		void DrawCellsWithErrors()
		{
			foreach (IntVector2 c in cellsWithErrors)
			{
				DrawSpriteOverCell(discrepantCellTexture, c.X, c.Y, new Color4(255, 255, 255, 255));
			}
		}

		/// <summary>
		/// Draws dots along a segment about every 15 units. stepCount is floor(length/15)+1 and
		/// stepCount+1 dots are drawn, both ends included. For a length of 40, stepCount is 3, with
		/// dots at k = 0, 1/3, 2/3 and 1 (about 13.3 apart), each tinted by lerping the two colors.
		/// Each dot is a 10x10 sprite centred on its point.
		/// </summary>
		private void DrawPointLine(Vector2 first, Vector2 last, Color4 colorStart, Color4 colorEnd)
		{
			Vector2 dir = last - first;
			float totalLength = dir.Length;
			dir = dir.Normalized;
			int stepCount = (int)(totalLength / 15.0f) + 1;
			for (int i = 0; i <= stepCount; i++)
			{
				float k = (float)i / stepCount;
				Vector2 p = first + totalLength * k * dir;
				RendererWrapper.Current.DrawSprite(dotTexture, Color4.Lerp(k, colorStart, colorEnd), new Vector2(p.X - 5, p.Y - 5), new Vector2(10, 10), Vector2.Zero, Vector2.One);
			}
		}

		/// <summary>
		/// The line starts 0.6 of a cell beyond the entry cell's centre along that cell's fall
		/// direction. It ends 0.6 of a cell before the exit cell's centre against the exit cell's
		/// fall direction, so it joins the edges the portal uses.
		/// </summary>
		private void DrawPortalConnection(int x1, int y1, int x2, int y2)
		{
			Vector2 p1 = CellCenter(x1, y1) + 0.6f * CellSize * DirectionHelpers.ToVector(GetDir(x1, y1));
			Vector2 p2 = CellCenter(x2, y2) - 0.6f * CellSize * DirectionHelpers.ToVector(GetDir(x2, y2));
			DrawPointLine(p1, p2, new Color4(255, 187, 115), new Color4(127, 192, 255));
		}

		/// <summary>
		/// Fills cell (x,y) with the texture and rotates it by cycling the four UV corners once for
		/// each clockwise step from Down to dir. With dir Down the loop does not run and the
		/// texture is drawn unrotated.
		/// </summary>
		private void DrawSpriteOverCell(ITexture tex, int x, int y, Color4 color, Direction dir = Direction.Down)
		{
			Vector2 t1 = Vector2.Zero;
			Vector2 t2 = Vector2.Right;
			Vector2 t3 = Vector2.One;
			Vector2 t4 = Vector2.Down;
			for (Direction curDir = Direction.Down; curDir != dir; curDir = DirectionHelpers.RotateCW(curDir))
			{
				Vector2 t = t4;
				t4 = t3;
				t3 = t2;
				t2 = t1;
				t1 = t;
			}
			Vector2 p = CellSize * new Vector2(x, y);
			Toolbox.DrawQuad(tex, p, p + Vector2.Right * CellSize, p + CellSize, p + Vector2.Down * CellSize, t1, t2, t3, t4, color);
		}

		/// <summary>
		/// Draws the texture at its own image size, centred on the origin. It is then scaled,
		/// rotated (degrees converted to radians) and moved to center. The model state is pushed
		/// and popped so the transform does not leak into later drawing.
		/// </summary>
		private void DrawCenteredSprite(ITexture tex, Vector2 center, Vector2 scale, float rotationDeg, Color4 color)
		{
			Vector2 halfSize = (Vector2)tex.ImageSize;
			RendererWrapper.Current.PushState(RenderState.Model);
			RendererWrapper.Current.MultiplyTransform1(Matrix32.Transformation(Vector2.Zero, scale, Mathf.DegToRad * rotationDeg, center));
			RendererWrapper.Current.DrawSprite(tex, color, -halfSize / 2, halfSize, Vector2.Zero, Vector2.One);
			RendererWrapper.Current.PopState();
		}

		/// <summary>
		/// Wall (X,Y) lies on the right edge (vertical) or bottom edge (horizontal) of cell (X,Y).
		/// For isDraw, A is the top-left corner and B is the size, as OnAfterBoardRendered passes
		/// them straight to DrawSprite. A vertical strip is 17 wide and 84 tall and starts 76 right
		/// of the cell's corner, and a horizontal strip is the same shape turned.
		/// </summary>
		Rectangle GetWallHighlightRect(IntVector2 boardCellPos, bool isVerticalWall, bool isDraw)
		{
			Vector2 center = CellSize * new Vector2(boardCellPos.X, boardCellPos.Y);
			Vector2 horizontalSide = center + new Vector2(76f, 8f);
			Vector2 verticalSide = center + new Vector2(8f, 76f);

			if (isDraw)
			{
				if (isVerticalWall)
				{
					return new Rectangle(center + new Vector2(76f, 0), new Vector2(17f, 84f));
				}
				return new Rectangle(center + new Vector2(0, 76f), new Vector2(84f, 17f));
			}

			if (isVerticalWall)
			{
				return new Rectangle(horizontalSide, horizontalSide + new Vector2(17f, 76f));
			}

			return new Rectangle(verticalSide, verticalSide + new Vector2(76f, 17f));
		}

		/// <summary>
		/// Finds the interior wall closest to the mouse. Rounding each coordinate to the nearest
		/// grid line gives the cell before that line. The nearer of the two lines decides the
		/// orientation. The result is true only if the wall lies inside the board and the mouse is
		/// within 0.36 of a cell of its midpoint. Example with CellSize 100 and mouse (130,195):
		/// the coordinates are 0 and 1, x distance 30 and y distance 5, so the wall is horizontal
		/// (1,1) with midpoint (150,200) about 20.6 away. It returns true when Height &gt; 2. The
		/// out values are set even when it returns false.
		/// </summary>
		bool GetClosestWall(Vector2 mouse, out IntVector2 wall, out bool vertical)
		{
			var verticalCellCoord = (int)Math.Floor((mouse.X + CellSize.X * 0.5) / CellSize.X) - 1;
			var horizontalCellCoord = (int)Math.Floor((mouse.Y + CellSize.Y * 0.5) / CellSize.Y) - 1;
			var xDiff = Mathf.Abs(mouse.X - (verticalCellCoord + 1) * CellSize.X);
			if (Mathf.Abs(mouse.Y - (horizontalCellCoord + 1) * CellSize.Y) < xDiff)
			{
				var col = (int)Math.Floor(mouse.X / CellSize.X);
				wall = new IntVector2(col, horizontalCellCoord);
				vertical = false;
				var wallCenter = new Vector2((wall.X + 0.5f) * CellSize.X, (wall.Y + 1) * CellSize.Y);
				// Horizontal walls exist only between rows, so row indices run from 0 to Height-2.
				// Vertical walls below use 0 to Width-2 in the same way.
				if (horizontalCellCoord >= 0 && horizontalCellCoord < Height - 1 && col >= 0 && col < Width)
				{
					var diff = wallCenter - mouse;
					return diff.Length < CellSize.X * 0.36f;
				}
				return false;
			}
			var row = (int)Math.Floor(mouse.Y / CellSize.Y);
			wall = new IntVector2(verticalCellCoord, row);
			vertical = true;
			var wallCenter2 = new Vector2((wall.X + 1) * CellSize.X, (wall.Y + 0.5f) * CellSize.Y);
			if (verticalCellCoord >= 0 && verticalCellCoord < Width - 1 && row >= 0 && row < Height)
			{
				var diff = wallCenter2 - mouse;
				return diff.Length < CellSize.Y * 0.36f;
			}
			return false;
		}

		/// <summary>
		/// Draws the hover feedback only when the cursor is on the board, input is enabled and the
		/// host reports the mouse over the edit area. Wall tools show the nearest wall while no
		/// stroke is running. Every other tool highlights the cell. Positions without a valid cell
		/// are drawn half transparent.
		/// </summary>
		protected override void OnAfterBoardRendered()
		{
			if (IsCellInBoard(BoardCellPos) && !disableInput && IsMouseOverEditArea())
			{
				if (CurrentTool == EditorTool.Walls || CurrentTool == EditorTool.WallLv1 || CurrentTool == EditorTool.WallLv2 || CurrentTool == EditorTool.WallLv3)
				{
					if (!drawingMode && !erasingMode)
					{
						Matrix32 localToWorldTransform = frame.LocalToWorldTransform;
						localToWorldTransform = localToWorldTransform.CalcInversed();
						Vector2 mousePosition = localToWorldTransform.TransformVector(frame.Input.MousePosition);
						IntVector2 boardCellPos;
						bool vertical;
						if (GetClosestWall(mousePosition, out boardCellPos, out vertical))
						{
							// A wall is drawn fully opaque when at least one of the two cells it
							// separates exists.
							Color4 color = ((IsValidCell(boardCellPos) || IsValidCell(vertical ? boardCellPos.X + 1 : boardCellPos.X, vertical ? boardCellPos.Y : boardCellPos.Y + 1)) ? Color4.White : new Color4(255, 255, 255, 128));
							Rectangle wallHighlightRect = GetWallHighlightRect(boardCellPos, vertical, true);
							RendererWrapper.Current.DrawSprite(highlightTextures[(!vertical) ? 2 : 1], color, wallHighlightRect.A, wallHighlightRect.B, Vector2.Zero, Vector2.One);
						}
					}
				}
				else
				{
					Color4 color2 = (IsValidCell(BoardCellPos) ? Color4.White : new Color4(255, 255, 255, 128));
					DrawSpriteOverCell(highlightTextures[0], BoardCellPos.X, BoardCellPos.Y, color2);
				}
			}
			// Outlines each longboard area across the whole board on the other axis. Each outline
			// is offset by 5 units per index so overlapping areas stay apart, and labels are
			// numbered from 1. For a vertical area at i=0 of 2, inset.X is -2 and outset.X is 0,
			// so the left edge moves 10 units out and the right edge stays.
			for (int i = 0; i < LongboardActiveAreas.Count; i++)
			{
				IntVector2 first = IntVector2.Zero;
				IntVector2 last = new IntVector2(width, height);
				LongboardActiveArea area = LongboardActiveAreas[i];
				Vector2 inset = Vector2.Zero;
				Vector2 outset = Vector2.Zero;
				if (area.Direction == LongboardDirection.Vertical)
				{
					first.Y = area.First;
					last.Y = area.Last;
					first.X = -1;
					last.X = width;
					inset.X = i - LongboardActiveAreas.Count;
					outset.X = i;
				}
				else
				{
					first.X = area.First;
					last.X = area.Last;
					first.Y = 0;
					last.Y = height;
					inset.Y = i - LongboardActiveAreas.Count - 5f;
					outset.Y = i - 5f;
				}
				Vector2 v1 = CellCenter(first) - CellSize / 2 + inset * 5f;
				Vector2 v2 = CellCenter(last) + CellSize / 2 + outset * 5f;
				RendererWrapper.Current.DrawRectOutline(v1, v2, RainbowDash.NiceColors.DarkTextColor(i), 3f);
				RendererWrapper.Current.DrawTextLine(v1.X, v1.Y, $" Area {i + 1}", 32f, RainbowDash.NiceColors.AccentColor(i));
			}
		}

		/// <summary>
		/// Returns Down for positions without a valid cell, so portal previews over empty or
		/// off-board cells still have a direction to draw with.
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

		/// <summary>
		/// Draws portal entry and exit sprites turned to each cell's fall direction, and a dotted
		/// link from every entry to its target. It then draws the preview of a portal being drawn
		/// from drawPortalCell to the hovered cell, and the timer tool's selection.
		/// </summary>
		protected override void OnAfterItemsRendered()
		{
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					Cell cell = cells[i, j];
					if (cell != null)
					{
						if (cell.teleportTarget != Board.InvalidCell)
						{
							DrawSpriteOverCell(portalInTexture, i, j, Color4.White, GetDir(i, j));
							DrawPortalConnection(i, j, cell.teleportTarget.X, cell.teleportTarget.Y);
						}
						if (cell.teleportSource != Board.InvalidCell)
						{
							DrawSpriteOverCell(portalOutTexture, i, j, Color4.White, GetDir(i, j));
						}
					}
				}
			}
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
				if ((SelectedCellPos.X != -1) && (SelectedCellPos.Y != -1))
				{
					// The selection is taken only from cells that passed IsValidCell. It turns
					// grey if the cell was removed after being selected.
					bool isValidCell = cells[SelectedCellPos.X, SelectedCellPos.Y] != null;
					DrawSpriteOverCell(highlightTextures[0], SelectedCellPos.X, SelectedCellPos.Y, isValidCell ? Color4.Orange : new Color4(120, 120, 120, 128));
				}
			}
		}

		/// <summary>
		/// Draws the gravity overlay while the FallDirection tool is active or the overlay is
		/// locked on. Each cell with GravityVisible gets a dark blurred box and an arrow turned to
		/// its fall direction. The arrow is opaque (255) with the tool active and faded (150)
		/// otherwise. The silhouette shader is set inside a pushed blend state and undone by the
		/// pop.
		/// </summary>
		protected override void OnAfterDesertRendered()
		{
			base.OnAfterDesertRendered();
			if (CurrentTool == EditorTool.FallDirection || FallDirectionLocked)
			{
				Color4 dark = Color4.Black;
				dark.A = 120;
				// Scales the blurred box to 1.1 times the cell size.
				Vector2 scaleFactor = CellSize / (Vector2)boxBlurredTexture.ImageSize * 1.1f;
				RendererWrapper.Current.PushState(RenderState.Blend);
				RendererWrapper.Current.Shader = ShaderId.Silhuette;
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						Cell cell = cells[x, y];
						if (cell != null && cell.GravityVisible)
						{
							DrawCenteredSprite(boxBlurredTexture, CellCenter(x, y), scaleFactor, 0.0f, dark);
							Color4 gravityColor = ColorForDirection(cell.FallDirection);
							gravityColor.A = (CurrentTool == EditorTool.FallDirection) ? (byte)255 : (byte)150;;
							DrawCenteredSprite(fallDirectionTexture, CellCenter(x, y), Vector2.Half, DirectionHelpers.ToAngleDeg(cell.FallDirection), gravityColor);
						}
					}
				}
				RendererWrapper.Current.PopState();
			}
		}

		/// <summary>
		/// Left is yellow, Up orange and Right LightBlue. Down and any other value fall to green.
		/// </summary>
		private Color4 ColorForDirection(Direction dir)
		{
			switch (dir)
			{
				case Direction.Left:
					return Color4.Yellow;
				case Direction.Up:
					return Color4.Orange;
				case Direction.Right:
					return LightBlue;
				default:
					return Color4.Green;
			}
		}

		/// <summary>
		/// Handles single left clicks. Each tool family has its own block, and since every block
		/// tests CurrentTool, at most one acts. Nothing here calls CommitChange. Most branches skip
		/// cells that belong to a match-around object.
		/// </summary>
		protected internal void ButtonPress()
		{
			bool isControlPressed = Input.IsKeyPressed(Key.Control);

			// A press on a cell that already holds a portal end starts dragging it. A press
			// anywhere else on the board starts drawing a new link, and ButtonRelease later
			// requires both ends to be valid cells.
			if (CurrentTool == EditorTool.Portal && IsCellInBoard(BoardCellPos))
			{
				if (!IsValidCell(BoardCellPos) || !GetCell(BoardCellPos).IsMatchAround)
				{
					if (IsValidCell(BoardCellPos) && (GetCell(BoardCellPos).teleportSource != Board.InvalidCell || GetCell(BoardCellPos).teleportTarget != Board.InvalidCell))
					{
						dragPortalCell = BoardCellPos;
					}
					else
					{
						drawPortalCell = BoardCellPos;
					}
				}
			}

			// The counter changes when turnLimit is 0, or when the click is on the already
			// selected cell after isFirstClick was cleared. Otherwise the click only clears
			// isFirstClick. A 0 becomes 3 and any other value goes up by one, and turnsLeft is
			// reset to match. Cells without an item, with blocked -2 or holding a key clear the
			// selection.
			if (CurrentTool == EditorTool.TimedMarble || CurrentTool == EditorTool.IceBomb)
			{
				if (IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
				{
					Cell cell = GetCell(BoardCellPos);
					if (cell.Item != null && cell.blocked != -2 && !cell.Item.hasKey)
					{
						if ((cell.Item.turnLimit != 0) && (isFirstClick || (SelectedCellPos != BoardCellPos)))
						{
							isFirstClick = false;
						}
						else
						{
							// The IceBomb tool leaves blocker bombs unchanged but still selects
							// them.
							if ((CurrentTool != EditorTool.IceBomb) || (cell.Item.kind != ItemKind.BlockerBomb))
							{
								if (cell.Item.turnLimit == 0)
									cell.Item.turnLimit = 3;
								else
									cell.Item.turnLimit++;
								cell.Item.turnsLeft = cell.Item.turnLimit;
								cell.Item.iceBomb = (CurrentTool == EditorTool.IceBomb);
							}
						}
						SelectedCellPos = BoardCellPos;
					}
					else
					{
						SelectedCellPos = new IntVector2(-1, -1);
						isFirstClick = true;
					}
				}
			}
			if (CurrentTool == EditorTool.Key && IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
			{
				Cell cell = GetCell(BoardCellPos);
				TryApplyKey(cell);
			}
			// Toggles the spawn inversion and rebuilds the markers with all spawners shown,
			// matching what the CurrentTool setter shows for this tool.
			if (CurrentTool == EditorTool.Spawner && IsValidCell(BoardCellPos))
			{
				Cell cell = GetCell(BoardCellPos);
				cell.IsSpawnInversed = !cell.IsSpawnInversed;
				HideCornerstoneTargets();
				ShowCornerstoneTargets();
			}
			// Toggles the target inversion and rebuilds the markers in targets-only mode, as the
			// CurrentTool setter does for this tool.
			if (CurrentTool == EditorTool.CornerstoneTarget && IsValidCell(BoardCellPos))
			{
				Cell cell = GetCell(BoardCellPos);
				cell.IsCornerstoneTargetInversed = !cell.IsCornerstoneTargetInversed;
				HideCornerstoneTargets();
				ShowCornerstoneTargets(false);
			}
			// Locks an eligible cell at state 1. RightButtonPress lowers lockState again.
			if (CurrentTool == EditorTool.Lock && IsValidCell(BoardCellPos))
			{
				Cell cell = GetCell(BoardCellPos);
				if (CanApplyLockTo(cell))
				{
					cell.lockState = 1;
				}
			}
			// Cycles the bonus of regular (kind >= 0) or Random items: None or AreaBomb goes to
			// HorizontalBomb, then VerticalBomb, then AreaBomb. Other bonus values are left alone.
			if (CurrentTool == EditorTool.PowerUp && IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell.Item != null)
				{
					if (cell.Item.kind >= 0 || cell.Item.kind == ItemKind.Random)
					{
						if (cell.Item.bonus == BonusType.None || cell.Item.bonus == BonusType.AreaBomb)
						{
							cell.Item.bonus = BonusType.HorizontalBomb;
						}
						else
						{
							if (cell.Item.bonus == BonusType.HorizontalBomb)
							{
								cell.Item.bonus = BonusType.VerticalBomb;
							}
							else
							{
								if (cell.Item.bonus == BonusType.VerticalBomb)
								{
									cell.Item.bonus = BonusType.AreaBomb;
								}
							}
						}
					}
				}
			}
			// Without Ctrl and with the tool unlocked, a click on a free cell places the tool's
			// level. Clicks on a block cycle 1→2→3→1, and every change removes the cell's item.
			// With Ctrl, every block on the board at the clicked level moves up one step in the
			// same cycle.
			if ((CurrentTool >= EditorTool.BlockLv1 && CurrentTool <= EditorTool.BlockLv3) && IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell != null && !cell.BlockedByLock)
				{
					if (isControlPressed)
					{
						if (cell.blocked != 0)
						{
							if (cell.blocked == 1)
							{
								// The filter compares against the clicked cell's level, which
								// itself changes during the update, so the matching cells are
								// collected with ToList before any of them change. Each cell moves
								// exactly one step.
								EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c => c.blocked = c.originallyBlocked = 2);
							}
							else
							{
								if (cell.blocked == 2)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c => c.blocked = c.originallyBlocked = 3);
								}
								else
								{
									if (cell.blocked == 3)
									{
										EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c => c.blocked = c.originallyBlocked = 1);
									}
								}
							}
						}
					}
					else if (!BlockToolLocked)
					{
						if (cell.blocked == 0)
						{
							// The level is the tool's offset from BlockLv1 plus one, so BlockLv1
							// gives 1. originallyBlocked is kept equal to blocked.
							cell.blocked = (int)CurrentTool - (int)EditorTool.BlockLv1 + 1;
							cell.originallyBlocked = (int)CurrentTool - (int)EditorTool.BlockLv1 + 1;
							cell.Item = null;
						}
						else
						{
							if (cell.blocked == 1)
							{
								cell.blocked = 2;
								cell.originallyBlocked = 2;
								cell.Item = null;
							}
							else
							{
								if (cell.blocked == 2)
								{
									cell.blocked = 3;
									cell.originallyBlocked = 3;
									cell.Item = null;
								}
								else
								{
									if (cell.blocked == 3)
									{
										cell.blocked = 1;
										cell.originallyBlocked = 1;
										cell.Item = null;
									}
								}
							}
						}
					}
				}
			}
			// Same scheme as blocks, using blocked values 4, 5 and 6 for sticker levels 1 to 3.
			if ((CurrentTool >= EditorTool.StickerLv1 && CurrentTool <= EditorTool.StickerLv3) && IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell != null && !cell.BlockedByLock)
				{
					if (isControlPressed)
					{
						if (cell.blocked != 0)
						{
							if (cell.blocked == 4)
							{
								EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c => c.blocked = 5);
							}
							else
							{
								if (cell.blocked == 5)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c => c.blocked = 6);
								}
								else
								{
									if (cell.blocked == 6)
									{
										EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c => c.blocked = 4);
									}
								}
							}
						}
					}
					else if (!StickerToolLocked)
					{
						if (cell.blocked == 0)
						{
							// The sticker value is the tool's offset from StickerLv1 plus 4, so
							// StickerLv1 gives 4.
							cell.blocked = (int)CurrentTool - (int)EditorTool.StickerLv1 + 4;
							cell.originallyBlocked = (int)CurrentTool - (int)EditorTool.StickerLv1 + 4;
							cell.Item = null;
						}
						else
						{
							if (cell.blocked == 4)
							{
								cell.blocked = 5;
								cell.originallyBlocked = 5;
								cell.Item = null;
							}
							else
							{
								if (cell.blocked == 5)
								{
									cell.blocked = 6;
									cell.originallyBlocked = 6;
									cell.Item = null;
								}
								else
								{
									if (cell.blocked == 6)
									{
										cell.blocked = 4;
										cell.originallyBlocked = 4;
										cell.Item = null;
									}
								}
							}
						}
					}
				}
			}
			// Trash goes only on non-sticker cells. An existing item of kind Trash1, Trash2 or
			// Trash3 cycles 1→2→3→1, and other item kinds are left unchanged. With Ctrl, every
			// item of the clicked kind is cycled. An empty cell gets a new trash item matching the
			// tool's level.
			if ((CurrentTool >= EditorTool.TrashLv1 && CurrentTool <= EditorTool.TrashLv3) && IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround && !GetCell(BoardCellPos).IsSticker)
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell != null)
				{
					if (cell.Item != null)
					{
						if (isControlPressed)
						{
							if (cell.Item.kind == ItemKind.Trash1)
							{
								// The filter reads the clicked cell's item kind, which changes
								// during the update, so the matches are collected before any
								// change.
								EnumerateCells().Where(c => c.Item != null && c.Item.kind == cell.Item.kind).ToList().ForEach(c => c.Item.kind = ItemKind.Trash2);
							}
							else
							{
								if (cell.Item.kind == ItemKind.Trash2)
								{
									EnumerateCells().Where(c => c.Item != null && c.Item.kind == cell.Item.kind).ToList().ForEach(c => c.Item.kind = ItemKind.Trash3);
								}
								else
								{
									if (cell.Item.kind == ItemKind.Trash3)
									{
										EnumerateCells().Where(c => c.Item != null && c.Item.kind == cell.Item.kind).ToList().ForEach(c => c.Item.kind = ItemKind.Trash1);
									}
								}
							}
						}
						else if (!TrashToolLocked)
						{
							if (cell.Item.kind == ItemKind.Trash1)
							{
								cell.Item.kind = ItemKind.Trash2;
							}
							else
							{
								if (cell.Item.kind == ItemKind.Trash2)
								{
									cell.Item.kind = ItemKind.Trash3;
								}
								else
								{
									if (cell.Item.kind == ItemKind.Trash3)
									{
										cell.Item.kind = ItemKind.Trash1;
									}
								}
							}
						}
					}
					else if (!TrashToolLocked)
					{
						int kind = 0;
						if (CurrentTool == EditorTool.TrashLv1)
						{
							kind = -13;
						}
						else
						{
							if (CurrentTool == EditorTool.TrashLv2)
							{
								kind = -14;
							}
							else
							{
								if (CurrentTool == EditorTool.TrashLv3)
								{
									kind = -15;
								}
							}
						}
						cell.Item = new Item()
						{
							kind = (ItemKind)kind,
						};
					}
				}
			}
			// Chains use blocked values -1 (level 1) and -4 (level 2). A free cell gets the tool's
			// level and a click on a chain toggles between the two. With Ctrl, all chains of the
			// clicked level switch.
			if ((CurrentTool >= EditorTool.ChainLvl1 && CurrentTool <= EditorTool.ChainLvl2) && IsValidCell(BoardCellPos) && !GetCell(BoardCellPos).IsMatchAround)
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell != null && !cell.BlockedByLock)
				{
					if (isControlPressed)
					{
						if (cell.blocked != 0)
						{
							if (cell.blocked == -1)
							{
								EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c => c.blocked = -4);
							}
							else
							{
								if (cell.blocked == -4)
								{
									EnumerateCells().Where(c => c.blocked == cell.blocked).ToList().ForEach(c => c.blocked = -1);
								}
							}
						}
					}
					else if (!ChainToolLocked)
					{
						if (cell.blocked == 0)
						{
							cell.blocked = CurrentTool == EditorTool.ChainLvl2 ? -4 : -1;
						}
						else
						{
							if (cell.blocked == -1)
							{
								cell.blocked = -4;
							}
							else
							{
								if (cell.blocked == -4)
								{
									cell.blocked = -1;
								}
							}
						}
					}
					// A chained cell cannot keep a key. TryApplyKey likewise requires blocked ==
					// 0.
					if (cell.blocked == -1 || cell.blocked == -4)
					{
						if (cell.Item != null && cell.Item.hasKey)
						{
							cell.Item.hasKey = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Right-click counterpart of ButtonPress. Levels step down by one and the lowest level
		/// goes back to empty. With Ctrl the step applies to every object of the clicked level.
		/// Only the timer branch commits on its own.
		/// </summary>
		protected internal void RightButtonPress()
		{
			bool isControlPressed = Input.IsKeyPressed(Key.Control);

			//for timed marbles
			if (CurrentTool == EditorTool.TimedMarble || CurrentTool == EditorTool.IceBomb)
			{
				if (IsValidCell(BoardCellPos))
				{
					Cell cell = GetCell(BoardCellPos);
					if (cell.Item != null && cell.blocked != -2)
					{
						// As with left clicks, the first right-click on an unselected cell only
						// selects it.
						if (isFirstClick || (SelectedCellPos != BoardCellPos))
						{
							isFirstClick = false;
						}
						else
						{
							// Counters step down one at a time, but 3 is the floor: 5 becomes 4
							// and 3 becomes 0, which also clears iceBomb. A 0 stays 0.
							if (cell.Item.turnLimit == 3)
							{
								cell.Item.turnLimit = 0;
								cell.Item.iceBomb = false;
							}
							else
							{
								if (cell.Item.turnLimit > 3)
								{
									cell.Item.turnLimit--;
									cell.Item.iceBomb = CurrentTool == EditorTool.IceBomb && cell.Item.kind != ItemKind.BlockerBomb;
								}
							}
							cell.Item.turnsLeft = cell.Item.turnLimit;
							CommitChange();
						}
						// The selection is dropped once the counter reaches zero, so the orange
						// highlight disappears along with the timer.
						if (cell.Item.turnsLeft == 0)
							SelectedCellPos = new IntVector2(-1, -1);
						else
							SelectedCellPos = BoardCellPos;
					}
					else
					{
						SelectedCellPos = new IntVector2(-1, -1);
						isFirstClick = true;
					}
				}
			}

			//for blocked cells
			if ((CurrentTool >= EditorTool.BlockLv1 && CurrentTool <= EditorTool.BlockLv3) && IsValidCell(BoardCellPos))
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell != null && !cell.BlockedByLock)
				{
					// With Ctrl, every block at the clicked level drops one level. For example,
					// all level-1 blocks become empty cells and lose their items.
					if (isControlPressed)
					{
						if (cell.blocked == 1)
						{
							EnumerateCells().Where(c => c.blocked == 1).ToList().ForEach(c => { c.blocked = 0; c.originallyBlocked = 0; c.Item = null; });
						}
						else
						{
							if (cell.blocked == 2)
							{
								EnumerateCells().Where(c => c.blocked == 2).ToList().ForEach(c => { c.blocked = 1; c.originallyBlocked = 1; c.Item = null; });
							}
							else
							{
								if (cell.blocked == 3)
								{
									EnumerateCells().Where(c => c.blocked == 3).ToList().ForEach(c => { c.blocked = 2; c.originallyBlocked = 2; c.Item = null; });
								}
							}
						}
					}
					else if (!BlockToolLocked)
					{
						// A single click steps the block down 3→2→1→0 and clears the item each
						// time.
						if (cell.blocked == 1)
						{
							cell.blocked = 0;
							cell.originallyBlocked = 0;
							cell.Item = null;
						}
						else
						{
							if (cell.blocked == 2)
							{
								cell.blocked = 1;
								cell.originallyBlocked = 1;
								cell.Item = null;
							}
							else
							{
								if (cell.blocked == 3)
								{
									cell.blocked = 2;
									cell.originallyBlocked = 2;
									cell.Item = null;
								}
							}
						}
					}
				}
			}

			//for stickers
			if (CurrentTool >= EditorTool.StickerLv1 && CurrentTool <= EditorTool.StickerLv3 && IsValidCell(BoardCellPos))
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell != null && !cell.BlockedByLock)
				{
					// Sticker levels step down 6→5→4→0. With Ctrl, every sticker at the clicked
					// level moves down.
					if (isControlPressed)
					{
						if (cell.blocked == 4)
						{
							EnumerateCells().Where(c => c.blocked == 4).ToList().ForEach(c => { c.blocked = 0; c.originallyBlocked = 0; c.Item = null; });
						}
						else
						{
							if (cell.blocked == 5)
							{
								EnumerateCells().Where(c => c.blocked == 5).ToList().ForEach(c => { c.blocked = 4; c.originallyBlocked = 4; c.Item = null; });
							}
							else
							{
								if (cell.blocked == 6)
								{
									EnumerateCells().Where(c => c.blocked == 6).ToList().ForEach(c => { c.blocked = 5; c.originallyBlocked = 5; c.Item = null; });
								}
							}
						}
					}
					else if (!StickerToolLocked)
					{
						if (cell.blocked == 4)
						{
							cell.blocked = 0;
							cell.originallyBlocked = 0;
							cell.Item = null;
						}
						else
						{
							if (cell.blocked == 5)
							{
								cell.blocked = 4;
								cell.originallyBlocked = 4;
								cell.Item = null;
							}
							else
							{
								if (cell.blocked == 6)
								{
									cell.blocked = 5;
									cell.originallyBlocked = 5;
									cell.Item = null;
								}
							}
						}
					}
				}
			}

			//for trash
			if (CurrentTool >= EditorTool.TrashLv1 && CurrentTool <= EditorTool.TrashLv3 && IsValidCell(BoardCellPos))
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell != null && cell.Item != null)
				{
					// Trash1 items are removed and higher trash levels drop one level. With Ctrl,
					// this applies to every item of the clicked kind.
					if (isControlPressed)
					{
						if (cell.Item.kind == ItemKind.Trash1)
						{
							EnumerateCells().Where(c => c.Item != null && c.Item.kind == ItemKind.Trash1).ToList().ForEach(c => c.Item = null);
						}
						else
						{
							if (cell.Item.kind == ItemKind.Trash2)
							{
								EnumerateCells().Where(c => c.Item != null && c.Item.kind == ItemKind.Trash2).ToList().ForEach(c => c.Item.kind = ItemKind.Trash1);
							}
							else
							{
								if (cell.Item.kind == ItemKind.Trash3)
								{
									EnumerateCells().Where(c => c.Item != null && c.Item.kind == ItemKind.Trash3).ToList().ForEach(c => c.Item.kind = ItemKind.Trash2);
								}
							}
						}
					}
					else if (!TrashToolLocked)
					{
						if (cell.Item.kind == ItemKind.Trash1)
						{
							cell.Item = null;
						}
						else
						{
							if (cell.Item.kind == ItemKind.Trash2)
							{
								cell.Item.kind = ItemKind.Trash1;
							}
							else
							{
								if (cell.Item.kind == ItemKind.Trash3)
								{
									cell.Item.kind = ItemKind.Trash2;
								}
							}
						}
					}
				}
			}

			//for chains
			if (CurrentTool >= EditorTool.ChainLvl1 && CurrentTool <= EditorTool.ChainLvl2 && IsValidCell(BoardCellPos))
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell != null && !cell.BlockedByLock)
				{
					// Chains step down -4→-1→0.
					if (isControlPressed)
					{
						if (cell.blocked == -1)
						{
							EnumerateCells().Where(c => c.blocked == -1).ToList().ForEach(c => { c.blocked = 0; });
						}
						else
						{
							if (cell.blocked == -4)
							{
								EnumerateCells().Where(c => c.blocked == -4).ToList().ForEach(c => { c.blocked = -1; });
							}
						}
					}
					else if (!ChainToolLocked)
					{
						if (cell.blocked == -1)
						{
							cell.blocked = 0;
						}
						else
						{
							if (cell.blocked == -4)
							{
								cell.blocked = -1;
							}
						}
					}
					// Any right-click with a chain tool on a cell that is not lock-blocked removes
					// the item's key, whatever the chain level.
					if (cell.Item != null && cell.Item.hasKey)
					{
						cell.Item.hasKey = false;
					}
				}
			}

			if (CurrentTool == EditorTool.Lock && IsValidCell(BoardCellPos))
			{
				Cell cell = GetCell(BoardCellPos);
				if (cell != null && !cell.IsMatchAround)
				{
					if (cell.BlockedByLock)
					{
						// Each right-click lowers lockState by one while the cell counts as
						// lock-blocked.
						cell.lockState -= 1;
					}
				}
			}
		}

		/// <summary>
		/// Compares only the fields listed below, and two nulls are equal. Fields not listed, such
		/// as hasKey and position, are not compared, so LoadDiff does not flag them.
		/// </summary>
		private bool AreItemsEqual(Item a, Item b)
		{
			if (a == null)
			{
				return b == null;
			}
			if (b == null)
			{
				return false;
			}
			return a.blockerBombBasisItemKind == b.blockerBombBasisItemKind
				&& a.kind == b.kind
				&& a.turnLimit == b.turnLimit
				&& a.turnsLeft == b.turnsLeft
				&& a.iceBomb == b.iceBomb
				&& a.bonus == b.bonus;
		}

		/// <summary>
		/// Field-by-field comparison that LoadDiff uses to spot changed cells. It goes down into
		/// the item, the hidden object and the match-around object.
		/// </summary>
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
			return a.armour == b.armour
				&& a.autoBreakAttribute == b.autoBreakAttribute
				&& a.blocked == b.blocked
				&& a.blockedByTornado == b.blockedByTornado
				&& a.blockedHitCount == b.blockedHitCount
				&& a.cornerstoneSpawner == b.cornerstoneSpawner
				&& a.cornerstoneTarget == b.cornerstoneTarget
				&& a.flag == b.flag
				&& a.iceVisualState == b.iceVisualState
				&& a.isSqueezed == b.isSqueezed
				&& a.state == b.state
				&& a.stickerRegenerating == b.stickerRegenerating
				&& a.teleportSpawner == b.teleportSpawner
				&& a.unremovableBlocker == b.unremovableBlocker
				&& AreItemsEqual(a.Item, b.Item)
				&& a.isLockedByLongboard == b.isLockedByLongboard
				&& AreHiddenObjectsEqual(a.HiddenObject, b.HiddenObject)
				&& AreMatchAroundItemsEqual(a.MatchAroundItem, b.MatchAroundItem);
		}

		/// <summary>
		/// Match-around objects are compared by bounds, level, level count and visual id rather
		/// than by reference. This lets the clones made by CopyCells match the objects built by
		/// LoadFromString.
		/// </summary>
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
			return
				a.CellMin == b.CellMin
				&& a.CellMax == b.CellMax
				&& a.Level == b.Level
				&& a.NumLevels == b.NumLevels
				&& a.Visual.Id == b.Visual.Id;
		}

		/// <summary>
		/// Hidden objects are compared by value in the same way, including the collected, rotation
		/// and size fields.
		/// </summary>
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
			return
				a.Collected == b.Collected
				&& a.CellMin == b.CellMin
				&& a.CellMax == b.CellMax
				&& a.Id == b.Id
				&& a.Rotated == b.Rotated
				&& a.SizeUnrotated == b.SizeUnrotated
				&& a.Type == b.Type;
		}

		/// <summary>
		/// Keeps a copy of the current cells, loads the other board into this one, and records
		/// every coordinate where old and new cells differ. The board then shows the other board
		/// with those cells marked by crosses.
		/// </summary>
		public void LoadDiff(string otherBoard)
		{
			// The copy has to be made before LoadFromString, because loading replaces the contents
			// of cells.
			Cell[,] oldCells = CopyCells(cells);
			LoadFromString(otherBoard, true);
			cellsWithErrors.Clear();
			for (int i = 0; i < Width; i++)
			{
				for (int j = 0; j < Height; j++)
				{
					if (!AreCellsEqual(oldCells[i, j], cells[i, j]))
					{
						cellsWithErrors.Add(new IntVector2(i, j));
					}
				}
			}
		}

		/// <summary>
		/// Clones every cell and its hidden object. A match-around clone is collected for each cell
		/// that has one, and then each clone is assigned to every cell in its Cells() range. All
		/// cells of one object therefore end up sharing the same clone, as they shared one object
		/// before.
		/// </summary>
		private Cell[,] CopyCells(Cell[,] cells)
		{
			int w = cells.GetLength(0);
			int h = cells.GetLength(1);
			var newCells = new Cell[w, h];
			var matchArounds = new HashSet<MatchAroundItem>();
			for (int i = 0; i < w; i++)
			{
				for (int j = 0; j < h; j++)
				{
					if (cells[i, j] != null)
					{
						newCells[i, j] = cells[i, j].Clone();
						newCells[i, j].HiddenObject = cells[i, j].HiddenObject == null ? null : cells[i, j].HiddenObject.Clone();
						if (newCells[i, j].MatchAroundItem != null)
						{
							matchArounds.Add(newCells[i, j].MatchAroundItem.Clone());
						}
					}
				}
			}
			foreach (var matchAround in matchArounds)
			{
				foreach (var c in matchAround.Cells())
				{
					newCells[c.X, c.Y].MatchAroundItem = matchAround;
				}
			}
			return newCells;
		}

		/// <summary>
		/// A link is made only between two distinct valid cells where neither already has an entry
		/// or exit. Otherwise the draw is dropped. Both portal gestures are cleared in every case.
		/// </summary>
		private void ButtonRelease()
		{
			if (IsValidCell(drawPortalCell) && IsValidCell(BoardCellPos) && drawPortalCell != BoardCellPos)
			{
				Cell cell = GetCell(drawPortalCell);
				Cell cell2 = GetCell(BoardCellPos);
				if (cell.teleportSource == Board.InvalidCell && cell.teleportTarget == Board.InvalidCell && cell2.teleportSource == Board.InvalidCell && cell2.teleportTarget == Board.InvalidCell)
				{
					cell.teleportTarget = BoardCellPos;
					cell2.teleportSource = drawPortalCell;
				}
			}
			drawPortalCell = Board.InvalidCell;
			dragPortalCell = Board.InvalidCell;
		}

		/// <summary>
		/// Adds the editor labels on top of the base item drawing. A turn limit shows as two digits
		/// (7 becomes "07", 12 stays "12"), with the text size divided by the world scale. A
		/// blocker bomb icon is tinted with its basis kind's palette colour. A Random basis uses
		/// the palette's last entry plus a translucent random overlay.
		/// </summary>
		protected override void DrawItem(Cell cell, Color4 globalColor, out float scale, out Vector2 center, out Color4 color)
		{
			base.DrawItem(cell, globalColor, out scale, out center, out color);
			if (cell.Item.turnLimit > 0)
			{
				string arg = cell.Item.turnLimit <= 9 ? $"0{cell.Item.turnLimit}" : $"{cell.Item.turnLimit}";
				RenderInfoString(cell.Item.position, 30f / ResolutionWorldCoordinator.Instance.WorldScale, arg);
			}
			if (cell.Item.kind == ItemKind.BlockerBomb)
			{
				var coords = GetCellCoords(cell.Item.position);
				if (cell.Item.blockerBombBasisItemKind == ItemKind.Random)
				{
					DrawSpriteOverCell(blockerBombTexture, coords.X, coords.Y, palette.Last().Value);
					DrawSpriteOverCell(randomItemTexture, coords.X, coords.Y, new Color4(255, 255, 255, 128));
				}
				else
				{
					DrawSpriteOverCell(blockerBombTexture, coords.X, coords.Y, palette[cell.Item.blockerBombBasisItemKind.ToString()]);					
				}
			}
		}

		/// <summary>
		/// Sets the wall nearest the press point to the given value. Nothing happens when
		/// GetClosestWall finds no wall in reach.
		/// </summary>
		private void SetFirstBaffleWall(Vector2 mouse, Wall value)
		{
			IntVector2 boardCellPos;
			bool vertical;
			if (GetClosestWall(mouse, out boardCellPos, out vertical))
			{
				if (vertical)
				{
					baffleWallsBoard.verticalWalls[boardCellPos.X, boardCellPos.Y] = value;
				}
				else
				{
					baffleWallsBoard.horizontalWalls[boardCellPos.X, boardCellPos.Y] = value;
				}
			}
		}

		/// <summary>
		/// Snaps the mouse to the nearest grid vertex, from 0 to width and 0 to height, and resets
		/// the stroke when the vertex is outside that range. When the vertex moves one step along
		/// an axis, the interior segment between the old and new vertex is set. Diagonal or longer
		/// jumps only move the vertex. Example with CellSize 100: from vertex (2,3), mouse
		/// (148,290) snaps to (1,3), so horizontalWalls[1,2] is set, the bottom edge of cell (1,2).
		/// </summary>
		private void ContinueDrawingBaffleWalls(Vector2 mouse, Wall value)
		{
			var floorX = (int)Math.Floor((mouse.X + CellSize.X * 0.5f) / CellSize.X);
			var floorY = (int)Math.Floor((mouse.Y + CellSize.Y * 0.5f) / CellSize.Y);
			if (floorX < 0 || floorX > width || floorY < 0 || floorY > height)
			{
				drawWallVertex = Board.InvalidCell;
				return;
			}
			if (drawWallVertex != Board.InvalidCell)
			{
				if (drawWallVertex.Y == floorY && floorY > 0 && floorY < height)
				{
					if (drawWallVertex.X - 1 == floorX)
					{
						baffleWallsBoard.horizontalWalls[floorX, floorY - 1] = value;
					}
					else if (drawWallVertex.X + 1 == floorX)
					{
						baffleWallsBoard.horizontalWalls[drawWallVertex.X, floorY - 1] = value;
					}
				}
				else if (drawWallVertex.X == floorX && floorX > 0 && floorX < width)
				{
					if (drawWallVertex.Y - 1 == floorY)
					{
						baffleWallsBoard.verticalWalls[floorX - 1, floorY] = value;
					}
					else if (drawWallVertex.Y + 1 == floorY)
					{
						baffleWallsBoard.verticalWalls[floorX - 1, drawWallVertex.Y] = value;
					}
				}
			}
			drawWallVertex.X = floorX;
			drawWallVertex.Y = floorY;
		}

		/// <summary>
		/// Clears every item of the given kind, and every blocker bomb whose basis is that kind.
		/// </summary>
		public void RemoveItemKind(int kind)
		{
			Cell[,] array = cells;
			int upperBound = array.GetUpperBound(0);
			int upperBound2 = array.GetUpperBound(1);
			for (int i = array.GetLowerBound(0); i <= upperBound; i++)
			{
				for (int j = array.GetLowerBound(1); j <= upperBound2; j++)
				{
					Cell cell = array[i, j];
					if (cell != null && cell.Item != null && (cell.Item.kind == (ItemKind)kind || cell.Item.blockerBombBasisItemKind == (ItemKind)kind))
					{
						cell.Item = null;
					}
				}
			}
		}

		/// <summary>
		/// Per-frame driver. It maps the mouse to BoardCellPos, starts and ends strokes, applies
		/// the draw or erase side of the current tool, then handles fall-direction strokes, wheel
		/// rotation, portal dragging and item positions. On a release frame the commit comes before
		/// the painting switch, and because drawingMode is already false, nothing more is painted
		/// after the commit.
		/// </summary>
		protected override void OnUpdate(float delta)
		{
			Matrix32 localToWorldTransform = frame.LocalToWorldTransform;
			localToWorldTransform = localToWorldTransform.CalcInversed();
			Vector2 v = localToWorldTransform.TransformVector(frame.Input.MousePosition);
			int floorX = (int)Math.Floor(v.X / CellSize.X);
			int floorY = (int)Math.Floor(v.Y / CellSize.Y);
			BoardCellPos = new IntVector2(floorX, floorY);
			// A Ctrl press registered during this frame also counts as held.
			bool controlHeld = Input.IsKeyPressed(Key.Control) || frame.Input.WasKeyPressed(Key.Control);
			if (!disableInput)
			{
				if (active && frame.Input.WasKeyPressed(Key.Mouse0) && IsMouseOverEditArea())
				{
					drawingMode = true;
					if (CurrentTool == EditorTool.Walls)
					{
						SetFirstBaffleWall(v, Wall.Unbreakable);
					}
					else if (CurrentTool == EditorTool.WallLv1 || CurrentTool == EditorTool.WallLv2 || CurrentTool == EditorTool.WallLv3)
					{
						IntVector2 boardCellPos;
						bool vertical;
						if (GetClosestWall(v, out boardCellPos, out vertical))
						{
							// Clicking an existing level 1, 2 or 3 wall cycles it 1→2→3→1 and
							// stops the stroke, so the drag does not overwrite the cycled wall.
							// Any other wall gets the tool's level and the stroke continues
							// through ContinueDrawingBaffleWalls.
							Wall wall = (!vertical) ? baffleWallsBoard.horizontalWalls[boardCellPos.X, boardCellPos.Y] : baffleWallsBoard.verticalWalls[boardCellPos.X, boardCellPos.Y];
							if (wall == Wall.Level1)
							{
								wall = Wall.Level2;
								drawingMode = false;
							}
							else
							{
								if (wall == Wall.Level2)
								{
									wall = Wall.Level3;
									drawingMode = false;
								}
								else
								{
									if (wall == Wall.Level3)
									{
										wall = Wall.Level1;
										drawingMode = false;
									}
									else
									{
										if (CurrentTool == EditorTool.WallLv1)
										{
											wall = Wall.Level1;
										}
										else
										{
											if (CurrentTool == EditorTool.WallLv2)
											{
												wall = Wall.Level2;
											}
											else
											{
												if (CurrentTool == EditorTool.WallLv3)
												{
													wall = Wall.Level3;
												}
											}
										}
									}
								}
							}
							if (vertical)
							{
								baffleWallsBoard.verticalWalls[boardCellPos.X, boardCellPos.Y] = wall;
							}
							else
							{
								baffleWallsBoard.horizontalWalls[boardCellPos.X, boardCellPos.Y] = wall;
							}
						}
					}
					else if (CurrentTool == EditorTool.FallDirection)
					{
						// A fall-direction stroke starts at the pressed cell and is extended by
						// the walk below.
						lastDrawFallDirectionCell = BoardCellPos;
					}
				}
			}
			// Releasing ends the stroke, finishes any portal gesture and records a single undo
			// step for the whole drag.
			if (drawingMode && frame.Input.WasKeyReleased(Key.Mouse0))
			{
				drawingMode = false;
				ButtonRelease();
				CommitChange();
			}
			if (!disableInput)
			{
				if (active && frame.Input.WasKeyPressed(Key.Mouse1) && IsMouseOverEditArea())
				{
					erasingMode = true;
					// Erasing with a wall tool clears the nearest wall at once. The rest of the
					// stroke clears segments through ContinueDrawingBaffleWalls.
					if (CurrentTool == EditorTool.Walls || CurrentTool == EditorTool.WallLv1 || CurrentTool == EditorTool.WallLv2 || CurrentTool == EditorTool.WallLv3)
					{
						SetFirstBaffleWall(v, Wall.None);
					}
				}
			}
			if (erasingMode && frame.Input.WasKeyReleased(Key.Mouse1))
			{
				erasingMode = false;
				CommitChange();
			}
			if (!(drawingMode || erasingMode) || !IsCellInBoard(BoardCellPos))
			{
				drawWallVertex = Board.InvalidCell;
			}
			active = The.Application.Window.Active;
			// Runs on every frame while the button is held. Most assignments give the same result
			// when repeated, but the item tools replace the cell's item with a new one on each
			// frame.
			if (drawingMode && !erasingMode && IsCellInBoard(BoardCellPos))
			{
				Cell cell = cells[BoardCellPos.X, BoardCellPos.Y];
				EditorTool currentTool = CurrentTool;
				switch (currentTool)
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
						// Item tools paint onto cells that are free, chained or ice. The kind is
						// the tool's offset from Item1, so Item1 gives kind 0. Item8 is refused
						// while any hidden object exists, and placing a hidden object removes
						// items of kind 7.
						if (cell != null && !cell.IsMatchAround && (cell.blocked == 0 || cell.BlockedByChain || cell.IsIce))
						{
							if (CurrentTool == EditorTool.Item8 && HiddenObjects != null && HiddenObjects.Count > 0)
							{
								break;
							}
							cell.Item = new Item()
							{
								kind = (ItemKind)((int)CurrentTool - (int)EditorTool.Item1),
							};
						}
						break;
					case EditorTool.NormalCell:
					{
						// A new cell takes its fall direction from its neighbours. The loop
						// overwrites it each time, so the last valid neighbour in
						// DirectionHelpers.All order wins, and with no neighbour the cell keeps
						// its default.
						if (cell == null)
						{
							cell = new Cell();
							cells[BoardCellPos.X, BoardCellPos.Y] = cell;
							foreach (Direction dir in DirectionHelpers.All)
							{
								var coords = BoardCellPos + DirectionHelpers.ToIntVector(dir);
								if (IsValidCell(coords))
								{
									cell.FallDirection = GetCell(coords).FallDirection;
								}
							}
						}
						break;
					}
					case EditorTool.Walls:
						ContinueDrawingBaffleWalls(v, Wall.Unbreakable);
						break;
					case EditorTool.WallLv1:
						ContinueDrawingBaffleWalls(v, Wall.Level1);
						break;
					case EditorTool.WallLv2:
						ContinueDrawingBaffleWalls(v, Wall.Level2);
						break;
					case EditorTool.WallLv3:
						ContinueDrawingBaffleWalls(v, Wall.Level3);
						break;
					case EditorTool.ArmourLv1:
						// Armour is not applied to blocked value -3, and DeepDesert in turn
						// refuses cells that have armour.
						if (cell != null && cell.blocked != -3)
						{
							cell.armour = 1;
						}
						break;
					case EditorTool.ArmourLv2:
						if (cell != null && cell.blocked != -3)
						{
							cell.armour = 2;
						}
						break;
					case EditorTool.ChainLvl1:
						// Chains are painted only in locked mode and only onto free, unlocked
						// cells. A chained cell cannot keep a key.
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && ChainToolLocked && !cell.BlockedByLock)
						{
							cell.blocked = -1;
							if (cell.Item != null && cell.Item.hasKey)
							{
								cell.Item.hasKey = false;
							}
						}
						break;
					case EditorTool.ChainLvl2:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && ChainToolLocked && !cell.BlockedByLock)
						{
							cell.blocked = -4;
							if (cell.Item != null && cell.Item.hasKey)
							{
								cell.Item.hasKey = false;
							}
						}
						break;
					case EditorTool.IceCubeLv1:
						// Ice sets blocked to 9 on free, unlocked cells and removes any key from
						// the item.
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && !cell.BlockedByLock)
						{
							cell.blocked = 9;
							if (cell.Item != null && cell.Item.hasKey)
							{
								cell.Item.hasKey = false;
							}
						}
						break;
					case EditorTool.BlockLv1:
						// Painted blocks and stickers only cover free cells in locked mode.
						// Existing ones are changed by clicking, not by dragging.
						if (cell != null && !cell.BlockedByLock && !cell.IsMatchAround && cell.blocked == 0 && BlockToolLocked)
						{
							cell.blocked = 1;
							cell.originallyBlocked = 1;
							cell.Item = null;
						}
						break;
					case EditorTool.BlockLv2:
						if (cell != null && !cell.BlockedByLock && !cell.IsMatchAround && cell.blocked == 0 && BlockToolLocked)
						{
							cell.blocked = 2;
							cell.originallyBlocked = 2;
							cell.Item = null;
						}
						break;
					case EditorTool.BlockLv3:
						if (cell != null && !cell.BlockedByLock && !cell.IsMatchAround && cell.blocked == 0 && BlockToolLocked)
						{
							cell.blocked = 3;
							cell.originallyBlocked = 3;
							cell.Item = null;
						}
						break;
					case EditorTool.StickerLv1:
						if (cell != null && !cell.BlockedByLock && !cell.IsMatchAround && cell.blocked == 0 && StickerToolLocked)
						{
							cell.blocked = 4;
							cell.originallyBlocked = 4;
							cell.Item = null;
						}
						break;
					case EditorTool.StickerLv2:
						if (cell != null && !cell.BlockedByLock && !cell.IsMatchAround && cell.blocked == 0 && StickerToolLocked)
						{
							cell.blocked = 5;
							cell.originallyBlocked = 5;
							cell.Item = null;
						}
						break;
					case EditorTool.StickerLv3:
						if (cell != null && !cell.BlockedByLock && !cell.IsMatchAround && cell.blocked == 0 && StickerToolLocked)
						{
							cell.blocked = 6;
							cell.originallyBlocked = 6;
							cell.Item = null;
						}
						break;
					case EditorTool.TrashLv1:
						// Trash can be painted over free or chained cells and replaces whatever
						// item was there.
						if (cell != null && !cell.IsMatchAround && (cell.blocked == 0 || cell.BlockedByChain) && TrashToolLocked)
						{
							cell.Item = new Item()
							{
								kind = ItemKind.Trash1
							};
						}
						break;
					case EditorTool.TrashLv2:
						if (cell != null && !cell.IsMatchAround && (cell.blocked == 0 || cell.BlockedByChain) && TrashToolLocked)
						{
							cell.Item = new Item()
							{
								kind = ItemKind.Trash2
							};
						}
						break;
					case EditorTool.TrashLv3:
						if (cell != null && !cell.IsMatchAround && (cell.blocked == 0 || cell.BlockedByChain) && TrashToolLocked)
						{
							cell.Item = new Item()
							{
								kind = ItemKind.Trash3
							};
						}
						break;
					case EditorTool.Cornerstone:
						if (cell != null && !cell.IsMatchAround && (cell.blocked == 0 || cell.BlockedByChain))
						{
							cell.Item = new Item
							{
								kind = ItemKind.Cornerstone
							};
						}
						break;
					case EditorTool.BlockerBomb:
						// Wraps an existing item whose kind is above Marble3 into a blocker bomb
						// and stores the old kind as its basis, which DrawItem uses for the tint.
						if (cell != null && cell.Item != null && cell.Item.kind > ItemKind.Marble3)
						{
							cell.Item = new Item
							{
								kind = ItemKind.BlockerBomb,
								blockerBombBasisItemKind = cell.Item.kind
							};
						}
						break;
					case EditorTool.Desert:
						// Desert (-2) goes only on free cells whose item, if any, has no key.
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && (cell.Item == null || (cell.Item != null && !cell.Item.hasKey)))
						{
							cell.blocked = -2;
						}
						break;
					case EditorTool.DeepDesert:
						if (cell != null && !cell.IsMatchAround && cell.blocked == 0 && cell.armour == 0 && (cell.Item == null || (cell.Item != null && !cell.Item.hasKey)))
						{
							cell.blocked = -3;
						}
						break;
					case EditorTool.PowerUp:
						// An empty cell gets a FlashBomb item, and its blocked value is reset to
						// 0.
						if (cell != null && !cell.IsMatchAround && cell.Item == null)
						{
							cell.Item = new Item()
							{
								kind = ItemKind.FlashBomb
							};
							cell.blocked = 0;
						}
						break;
					case EditorTool.Random:
						if (cell != null && !cell.IsMatchAround)
						{
							cell.Item = new Item()
							{
								kind = ItemKind.Random
							};
						}
						break;
					case EditorTool.ExtraMovesBomb:
						if (cell != null && !cell.IsMatchAround)
						{
							cell.Item = new Item()
							{
								kind = ItemKind.ExtraMovesBomb,
							};
						}
						break;
					case EditorTool.MatchAround:
						if (cell != null && MatchAroundId != null)
						{
							TrySetupMatchAround(MatchAroundId, new IntVector2(BoardCellPos.X, BoardCellPos.Y));
						}
						break;
					case EditorTool.HiddenObject:
						if (cell != null && HiddenObjectId != null)
						{
							// Tries the unrotated placement first and the rotated one if that
							// fails. Items of kind 7 are then removed, matching the Item8 rule
							// above.
							if (!TrySetupHiddenObject(HiddenObjectId, false, new IntVector2(BoardCellPos.X, BoardCellPos.Y)))
								TrySetupHiddenObject(HiddenObjectId, true, new IntVector2(BoardCellPos.X, BoardCellPos.Y));
							RemoveItemKind(7);
						}
						break;
					case EditorTool.Lock:
						// Locks are painted only while the lock tool is locked. CanApplyLockTo
						// also handles a null cell.
						if (!LockToolLocked)
						{
							break;
						}
						if (CanApplyLockTo(cell))
						{
							cell.lockState = 1;
						}
						break;
					case EditorTool.Key:
						if (cell != null && !cell.IsMatchAround)
						{
							TryApplyKey(cell);
						}
						break;
				}
			}
			// Walks from the last stroke cell to the cursor, one step at a time using the sign of
			// the difference. Each visited cell gets the direction toward the next one. Example:
			// from (2,5) to a cursor at (2,7), cells (2,5) and (2,6) both get the direction of
			// (0,1). Steps whose direction is None are skipped, and the cell under the cursor is
			// set only after the stroke moves past it.
			if (drawingMode && CurrentTool == EditorTool.FallDirection)
			{
				while (lastDrawFallDirectionCell != BoardCellPos)
				{
					var step = (BoardCellPos - lastDrawFallDirectionCell).Sign();
					Direction dir = DirectionHelpers.ToDirection(step);
					if (dir != Direction.None && IsValidCell(lastDrawFallDirectionCell))
					{
						var cell = GetCell(lastDrawFallDirectionCell);
						cell.FallDirection = dir;
						cell.GravityVisible = true;
					}
					lastDrawFallDirectionCell += step;
				}
			}
			if (erasingMode && CurrentTool == EditorTool.FallDirection && IsValidCell(BoardCellPos))
			{
				var cell = GetCell(BoardCellPos);
				cell.FallDirection = Direction.Down;
				cell.GravityVisible = false;
			}
			if (!drawingMode && IsCellInBoard(BoardCellPos))
			{
				// The mouse wheel over a hidden object toggles its rotation around the same
				// minimum corner. If the rotated shape does not fit, the old orientation is
				// restored and nothing is committed.
				if (frame.Input.WasKeyPressed(Key.MouseWheelDown) || frame.Input.WasKeyPressed(Key.MouseWheelUp))
				{
					if (IsMouseOverEditArea())
					{
						var oldCell = cells[BoardCellPos.X, BoardCellPos.Y];
						bool needCommit = false;
						switch (CurrentTool)
						{
							case EditorTool.HiddenObject:
								if (oldCell != null && oldCell.HiddenObject != null)
								{
									var id = oldCell.HiddenObject.Id;
									var rotated = oldCell.HiddenObject.Rotated;
									var minCell = oldCell.HiddenObject.CellMin;
									RemoveHiddenObject(oldCell.HiddenObject);
									needCommit = TrySetupHiddenObject(id, !rotated, minCell);
									if (!needCommit)
										TrySetupHiddenObject(id, rotated, minCell);
								}
								break;
						}
						if (needCommit)
							CommitChange();
					}
				}
			}
			if (erasingMode && !drawingMode && IsCellInBoard(BoardCellPos))
			{
				Cell cell = cells[BoardCellPos.X, BoardCellPos.Y];
				EditorTool currentTool = CurrentTool;
				switch (currentTool)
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
						// With Ctrl, every item of the clicked kind is removed except on desert
						// cells (-2). Without it, only this cell's item is removed, and again not
						// on desert.
						if (controlHeld)
						{
							if (cell != null && cell.Item != null)
							{
								EnumerateCells().Where(c => c.blocked != -2 && c.Item != null && c.Item.kind == cell.Item.kind).ToList().ForEach(c => c.Item = null);
								break;
							}
						}
						else
						{
							if (cell != null && cell.blocked != -2)
							{
								cell.Item = null;
								break;
							}
						}
						break;
					// Deletes the cell entirely. Multi-cell objects on it are removed and portal
					// partners are unlinked. Its ice and lock visuals are unlinked, and walls on
					// edges that no longer face any neighbouring cell are cleared.
					case EditorTool.NormalCell:
						if (cell != null && cell.HiddenObject != null)
						{
							RemoveHiddenObject(cell.HiddenObject);
						}
						if (cell != null && cell.IsMatchAround)
						{
							RemoveMatchAround(cell.MatchAroundItem);
						}
						if (cell != null && IsValidCell(cell.teleportSource))
						{
							GetCell(cell.teleportSource).teleportTarget = Board.InvalidCell;
						}
						if (cell != null && IsValidCell(cell.teleportTarget))
						{
							GetCell(cell.teleportTarget).teleportSource = Board.InvalidCell;
						}
						if (cell != null && cell.iceVisual != null)
						{
							cell.iceVisual.Unlink();
						}
						if (cell != null && cell.lockVisual != null)
						{
							cell.lockVisual.Unlink();
						}
						cells[BoardCellPos.X, BoardCellPos.Y] = null;
						if (IsWallOnLeft(BoardCellPos, Board.WallDetectionMode.Default) && !IsValidCell(BoardCellPos.X - 1, BoardCellPos.Y))
						{
							baffleWallsBoard.verticalWalls[BoardCellPos.X - 1, BoardCellPos.Y] = Wall.None;
						}
						if (IsWallOnRight(BoardCellPos, Board.WallDetectionMode.Default) && !IsValidCell(BoardCellPos.X + 1, BoardCellPos.Y))
						{
							baffleWallsBoard.verticalWalls[BoardCellPos.X, BoardCellPos.Y] = Wall.None;
						}
						if (IsWallAbove(BoardCellPos, Board.WallDetectionMode.Default) && !IsValidCell(BoardCellPos.X, BoardCellPos.Y - 1))
						{
							baffleWallsBoard.horizontalWalls[BoardCellPos.X, BoardCellPos.Y - 1] = Wall.None;
						}
						if (IsWallBelow(BoardCellPos, Board.WallDetectionMode.Default) && !IsValidCell(BoardCellPos.X, BoardCellPos.Y + 1))
						{
							baffleWallsBoard.horizontalWalls[BoardCellPos.X, BoardCellPos.Y] = Wall.None;
						}
						break;
					case EditorTool.Walls:
					case EditorTool.WallLv1:
					case EditorTool.WallLv2:
					case EditorTool.WallLv3:
						ContinueDrawingBaffleWalls(v, Wall.None);
						break;
					case EditorTool.ArmourLv1:
						// With Ctrl, level-1 armour is removed from every cell. Without it, only
						// this cell's armour is removed.
						if (controlHeld)
						{
							List<Cell> list = EnumerateCells().Where(c => c.armour == 1).ToList();
							list.ForEach(c => c.armour = 0);
							ButtonRelease();
						}
						else
						{
							if (cell != null && cell.armour == 1)
							{
								cell.armour = 0;
							}
						}
						break;
					case EditorTool.ArmourLv2:
						// Erasing lowers level-2 armour to 1. With Ctrl this applies to every
						// cell.
						if (controlHeld)
						{
							var list = EnumerateCells().Where(c => c.armour == 2).ToList();
							list.ForEach(c => c.armour = 1);
							ButtonRelease();
						}
						else
						{
							if (cell != null && cell.armour == 2)
							{
								cell.armour = 1;
							}
						}
						break;
					case EditorTool.ChainLvl1:
					case EditorTool.ChainLvl2:
						// Erasing with a chain tool clears the chain only in locked mode and
						// without Ctrl.
						if (cell != null && cell.BlockedByChain && ChainToolLocked)
						{
							if (!controlHeld)
							{
								cell.blocked = 0;
							}
						}
						break;
					case EditorTool.IceCubeLv1:
						// With Ctrl, all ice is cleared. For a single cell, a standalone key item
						// is removed too, since TryApplyKey creates one only inside ice.
						if (controlHeld)
						{
							var list = EnumerateCells().Where(c => c.IsIce).ToList();
							list.ForEach(c => 
								{
									c.blocked = 0;
									c.originallyBlocked = 0;
								});
						}
						else
						{
							if (cell != null && cell.IsIce)
							{
								cell.blocked = 0;
								cell.originallyBlocked = 0;
								if (cell.Item != null && cell.Item.kind == ItemKind.Key)
								{
									cell.Item = null;
								}
							}
						}
						break;
					case EditorTool.BlockLv1:
					case EditorTool.BlockLv2:
					case EditorTool.BlockLv3:
						// Erasing blocks, stickers and trash works only in locked mode and without
						// Ctrl. Unlocked removal goes through RightButtonPress.
						if (cell != null && cell.blocked >= 1 && cell.blocked <= 3 && BlockToolLocked)
						{
							if (!controlHeld)
							{
								cell.blocked = 0;
								cell.originallyBlocked = 0;
							}
						}
						break;
					case EditorTool.StickerLv1:
					case EditorTool.StickerLv2:
					case EditorTool.StickerLv3:
						if (cell != null && cell.blocked >= 4 && cell.blocked <= 6 && StickerToolLocked)
						{
							if (!controlHeld)
							{
								cell.blocked = 0;
								cell.originallyBlocked = 0;
							}
						}
						break;
					case EditorTool.TrashLv1:
						if (cell != null && cell.Item != null && cell.Item.kind == ItemKind.Trash1 && TrashToolLocked)
						{
							if (!controlHeld)
							{
								cell.Item = null;
							}
						}
						break;
					case EditorTool.TrashLv2:
						if (cell != null && cell.Item != null && cell.Item.kind == ItemKind.Trash2 && TrashToolLocked)
						{
							if (!controlHeld)
							{
								cell.Item = null;
							}
						}
						break;
					case EditorTool.TrashLv3:
						if (cell != null && cell.Item != null && cell.Item.kind == ItemKind.Trash3 && TrashToolLocked)
						{
							if (!controlHeld)
							{
								cell.Item = null;
							}
						}
						break;
					case EditorTool.Desert:
						if (controlHeld)
						{
							var list = EnumerateCells().Where(c => c.blocked == -2).ToList();
							list.ForEach(c => c.blocked = 0);
						}
						else
						{
							if (cell != null && cell.blocked == -2)
							{
								cell.blocked = 0;
							}
						}
						break;
					case EditorTool.DeepDesert:
						if (controlHeld)
						{
							var list = EnumerateCells().Where(c => c.blocked == -3).ToList();
							list.ForEach(c => c.blocked = 0);
						}
						else
						{
							if (cell != null && cell.blocked == -3)
							{
								cell.blocked = 0;
							}
						}
						break;
					case EditorTool.Portal:
					{
						if (cell == null)
						{
							break;
						}
						// Unlinks both ends of any link through this cell before clearing the
						// cell's own portal fields.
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
						break;
					}
					case EditorTool.PowerUp:
						// Removes the bonus. FlashBomb items exist only to carry a bonus, so they
						// are removed entirely. With Ctrl, this applies to every item of the
						// clicked kind except on desert cells.
						if (cell != null && cell.Item != null)
						{
							if (controlHeld)
							{
								EnumerateCells().Where(c => c.blocked != -2 && c.Item != null && c.Item.kind == cell.Item.kind).ToList().ForEach(c =>
								{
									c.Item.bonus = BonusType.None;
									if (c.Item.kind == ItemKind.FlashBomb)
									{
										c.Item = null;
									}
								});
							}
							else
							{
								cell.Item.bonus = BonusType.None;
								if (cell.Item.kind == ItemKind.FlashBomb)
								{
									cell.Item = null;
								}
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
						// With Ctrl, every key on the board is removed. On the cell itself, a
						// standalone key item is removed rather than left without its key.
						if (controlHeld)
						{
							List<Cell> list = EnumerateCells().Where(c => c.Item != null && c.Item.hasKey).ToList();
							list.ForEach(c => c.Item.hasKey = false);
						}
						if (cell != null && cell.Item != null && cell.Item.hasKey)
						{
							cell.Item.hasKey = false;
							if (cell.Item.kind == ItemKind.Key)
							{
								cell.Item = null;
							}
						}
						break;
					case EditorTool.Lock:
						// With Ctrl, every lock is cleared. Without it, only this cell's lock is
						// cleared, and only while the lock tool is locked.
						if (controlHeld)
						{
							EnumerateCells().Where(c => c.BlockedByLock).ToList().ForEach(c => c.lockState = 0);
						}
						else if (cell != null && cell.BlockedByLock && LockToolLocked)
						{
							cell.lockState = 0;
						}
						break;
				}
			}
			// Moves a dragged portal end onto a free cell, then updates the partner so it points
			// at the new position. If the cell under the cursor already holds a portal end, the
			// drag waits.
			if (dragPortalCell != Board.InvalidCell && dragPortalCell != BoardCellPos && IsValidCell(BoardCellPos))
			{
				Cell cell3 = GetCell(dragPortalCell);
				Cell cell4 = GetCell(BoardCellPos);
				if (cell4.teleportSource == Board.InvalidCell && cell4.teleportTarget == Board.InvalidCell)
				{
					cell4.teleportSource = cell3.teleportSource;
					cell4.teleportTarget = cell3.teleportTarget;
					cell3.teleportSource = Board.InvalidCell;
					cell3.teleportTarget = Board.InvalidCell;
					dragPortalCell = BoardCellPos;
					if (IsValidCell(cell4.teleportTarget))
					{
						GetCell(cell4.teleportTarget).teleportSource = BoardCellPos;
					}
					if (IsValidCell(cell4.teleportSource))
					{
						GetCell(cell4.teleportSource).teleportTarget = BoardCellPos;
					}
				}
			}
			// Puts every item, and its widget if any, at its cell's centre each frame, so items
			// follow cells after shifts, undo and painting.
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					Cell cell5 = cells[i, j];
					if (cell5 != null && cell5.Item != null)
					{
						cell5.Item.position = CellCenter(i, j);
						if (cell5.Item.widget != null)
						{
							cell5.Item.widget.Position = cell5.Item.position;
						}
					}
				}
			}
			UpdateDesertMaskSize();
		}

		/// <summary>
		/// A lock needs an existing cell that is not part of a match-around object, not chained,
		/// not ice and not a sticker, and whose item, if any, has no key.
		/// </summary>
		private bool CanApplyLockTo(Cell cell)
		{
			bool castResult = cell != null && !cell.IsMatchAround && !cell.BlockedByChain && !cell.IsIce && !cell.IsSticker;
			if (castResult && cell.Item != null && cell.Item.hasKey)
			{
				return false;
			}
			return castResult;
		}

		/// <summary>
		/// An item on a free, unlocked cell gets a key if it has no timer and is not a blocker
		/// bomb. An unlocked ice cell instead gets a new key item, which replaces whatever it held.
		/// </summary>
		private void TryApplyKey(Cell cell)
		{
			if (cell.Item != null && cell.blocked == 0 && cell.Item.turnLimit == 0 && !cell.BlockedByLock && cell.Item.kind != ItemKind.BlockerBomb)
			{
				cell.Item.hasKey = true;
			}
			else if (cell.IsIce && !cell.BlockedByLock)
			{
				cell.Item = new Item();
				cell.Item.kind = ItemKind.Key;
				cell.Item.hasKey = true;
			}
		}

		/// <summary>
		/// Moves the portal coordinates by the shift direction and wraps them around the board, so
		/// links still point at the cells they followed. With Width 9, a target at (0,4) shifted
		/// left becomes (-1,4) and then (8,4).
		/// </summary>
		private void OffsetCell(Cell c, IntVector2 direction)
		{
			if (c == null)
			{
				return;
			}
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

		/// <summary>
		/// Moves both corners by the shift. When CellMin leaves the board on one side, both corners
		/// move by the full width or height, which keeps the object's size. Only the first matching
		/// wrap case is applied.
		/// </summary>
		private void ShiftHiddenObjects(IntVector2 direction)
		{
			foreach (var hiddenObject in HiddenObjects)
			{
				hiddenObject.CellMin += direction;
				hiddenObject.CellMax += direction;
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

		/// <summary>
		/// Shifts and wraps match-around objects in the same way as hidden objects. Each visual is
		/// tinted red when IsValidPosition rejects the new position and white otherwise.
		/// </summary>
		public void ShiftMatchAround(IntVector2 direction)
		{
			foreach (var matchAroundItem in MatchArounds)
			{
				matchAroundItem.CellMin += direction;
				matchAroundItem.CellMax += direction;
				if (matchAroundItem.CellMin.X < 0)
				{
					matchAroundItem.CellMin.X += width;
					matchAroundItem.CellMax.X += width;
				}
				else if (matchAroundItem.CellMin.Y < 0)
				{
					matchAroundItem.CellMin.Y += height;
					matchAroundItem.CellMax.Y += height;
				}
				else if (matchAroundItem.CellMin.X >= width)
				{
					matchAroundItem.CellMin.X -= width;
					matchAroundItem.CellMax.X -= width;
				}
				else if (matchAroundItem.CellMin.Y >= height)
				{
					matchAroundItem.CellMin.Y -= height;
					matchAroundItem.CellMax.Y -= height;
				}
				if (!IsValidPosition(matchAroundItem))
				{
					matchAroundItem.Visual.Color = new Color4(255, 50, 50);
				}
				else
				{
					matchAroundItem.Visual.Color = new Color4(255, 255, 255);
				}
			}
		}

		/// <summary>
		/// Rotates every row one cell left. Column 0 is held aside, the other columns move down one
		/// index, and column 0 goes to the last column. Walls move with their cells and each moved
		/// cell's portal links are offset. Objects then follow, and the whole shift is one undo
		/// step.
		/// </summary>
		public void ShiftLeft()
		{
			IntVector2 a = new IntVector2(-1, 0);
			for (int i = 0; i < height; i++)
			{
				Cell cell = cells[0, i];
				Wall horizontal = baffleWallsBoard.horizontalWalls[0, i];
				Wall vertical = baffleWallsBoard.verticalWalls[0, i];
				for (int j = 1; j < width; j++)
				{
					cells[j - 1, i] = cells[j, i];
					OffsetCell(cells[j - 1, i], a);
					baffleWallsBoard.horizontalWalls[j - 1, i] = baffleWallsBoard.horizontalWalls[j, i];
					baffleWallsBoard.verticalWalls[j - 1, i] = baffleWallsBoard.verticalWalls[j, i];
				}
				cells[width - 1, i] = cell;
				OffsetCell(cell, a);
				baffleWallsBoard.horizontalWalls[width - 1, i] = horizontal;
				baffleWallsBoard.verticalWalls[width - 1, i] = vertical;
			}
			ShiftHiddenObjects(a);
			ShiftMatchAround(a);
			UpdateCellGraphicsPositions();
			CommitChange();
		}

		/// <summary>
		/// Right-hand counterpart of ShiftLeft. The last column is held aside and goes to column 0.
		/// </summary>
		public void ShiftRight()
		{
			IntVector2 a = new IntVector2(1, 0);
			for (int i = 0; i < height; i++)
			{
				Cell cell = cells[width - 1, i];
				Wall horizontal = baffleWallsBoard.horizontalWalls[width - 1, i];
				Wall vertical = baffleWallsBoard.verticalWalls[width - 1, i];
				for (int j = width - 1; j > 0; j--)
				{
					cells[j, i] = cells[j - 1, i];
					OffsetCell(cells[j, i], a);
					baffleWallsBoard.horizontalWalls[j, i] = baffleWallsBoard.horizontalWalls[j - 1, i];
					baffleWallsBoard.verticalWalls[j, i] = baffleWallsBoard.verticalWalls[j - 1, i];
				}
				cells[0, i] = cell;
				OffsetCell(cell, a);
				baffleWallsBoard.horizontalWalls[0, i] = horizontal;
				baffleWallsBoard.verticalWalls[0, i] = vertical;
			}
			ShiftHiddenObjects(a);
			ShiftMatchAround(a);
			UpdateCellGraphicsPositions();
			CommitChange();
		}

		/// <summary>
		/// Rotates every column one cell up, with row 0 wrapping to the last row.
		/// </summary>
		public void ShiftUp()
		{
			IntVector2 a = new IntVector2(0, -1);
			for (int i = 0; i < width; i++)
			{
				Cell cell = cells[i, 0];
				Wall horizontal = baffleWallsBoard.horizontalWalls[i, 0];
				Wall vertical = baffleWallsBoard.verticalWalls[i, 0];
				for (int j = 1; j < height; j++)
				{
					cells[i, j - 1] = cells[i, j];
					OffsetCell(cells[i, j - 1], a);
					baffleWallsBoard.horizontalWalls[i, j - 1] = baffleWallsBoard.horizontalWalls[i, j];
					baffleWallsBoard.verticalWalls[i, j - 1] = baffleWallsBoard.verticalWalls[i, j];
				}
				cells[i, height - 1] = cell;
				OffsetCell(cell, a);
				baffleWallsBoard.horizontalWalls[i, height - 1] = horizontal;
				baffleWallsBoard.verticalWalls[i, height - 1] = vertical;
			}
			ShiftHiddenObjects(a);
			ShiftMatchAround(a);
			UpdateCellGraphicsPositions();
			CommitChange();
		}

		/// <summary>
		/// Rotates every column one cell down, with the last row wrapping to row 0.
		/// </summary>
		public void ShiftDown()
		{
			IntVector2 a = new IntVector2(0, 1);
			for (int i = 0; i < width; i++)
			{
				Cell cell = cells[i, height - 1];
				Wall horizontal = baffleWallsBoard.horizontalWalls[i, height - 1];
				Wall vertical = baffleWallsBoard.verticalWalls[i, height - 1];
				for (int j = height - 1; j > 0; j--)
				{
					cells[i, j] = cells[i, j - 1];
					OffsetCell(cells[i, j], a);
					baffleWallsBoard.horizontalWalls[i, j] = baffleWallsBoard.horizontalWalls[i, j - 1];
					baffleWallsBoard.verticalWalls[i, j] = baffleWallsBoard.verticalWalls[i, j - 1];
				}
				cells[i, 0] = cell;
				OffsetCell(cell, a);
				baffleWallsBoard.horizontalWalls[i, 0] = horizontal;
				baffleWallsBoard.verticalWalls[i, 0] = vertical;
			}
			ShiftHiddenObjects(a);
			ShiftMatchAround(a);
			UpdateCellGraphicsPositions();
			CommitChange();
		}

		/// <summary>
		/// Rebuilds the markers from scratch. A widget is cloned for each explicit target or
		/// flagged spawner, and for each spawner cell when showEverything or
		/// allowStonesSpawnEverywhere is set. It is placed at the cell centre and turned to the
		/// fall direction minus 90 degrees. Widgets are added to the frame only when one exists,
		/// and Attach adds them later otherwise.
		/// </summary>
		void ShowCornerstoneTargets(bool showEverything = true)
		{
			HideCornerstoneTargets();
			cornerstoneTargets = new List<Widget>();
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					if (IsValidCell(i, j) && (cells[i, j].cornerstoneTarget || cells[i, j].cornerstoneSpawner ||
						(showEverything && IsSpawner(i, j)) || (IsSpawner(i, j) && allowStonesSpawnEverywhere)))
					{
						var target = BoardAnimsFrame[cells[i, j].cornerstoneTarget ? "CornerstoneTarget" : "CornerstoneSpawner"].DeepCloneFast() as Widget;
						target.Position = CellCenter(i, j);
						target.Rotation = DirectionHelpers.ToAngleDeg(cells[i, j].FallDirection) - 90;
						target.RunAnimation("Start");
						cornerstoneTargets.Add(target);
						if (frame != null)
						{
							frame.Nodes.Add(target);
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlinks every marker and sets the list to null, which also tells CommitChange, Undo and
		/// Redo not to rebuild them.
		/// </summary>
		void HideCornerstoneTargets()
		{
			if (cornerstoneTargets != null)
			{
				foreach (Widget c in cornerstoneTargets)
				{
					c.Unlink();
				}
			}
			cornerstoneTargets = null;
		}

		/// <summary>
		/// Returns false while no checker is set, so no stroke can start and no hover is drawn
		/// until the host assigns MouseOverEditAreaChecker.
		/// </summary>
		bool IsMouseOverEditArea()
		{
			return (MouseOverEditAreaChecker != null && MouseOverEditAreaChecker());
		}

		public System.Func<bool> MouseOverEditAreaChecker;

		protected override bool IsEditorBoard()
		{
			return true;
		}

		/// <summary>
		/// Ids used by the MatchAround and HiddenObject tools when placing. While an id is null,
		/// that tool places nothing.
		/// </summary>
		public string MatchAroundId;
		public string HiddenObjectId;
	}
}

/*
 * Holds the board's per-frame visual updates and its cell queries, all reading and writing the
 * shared `cells` grid of `width` by `height`, where a null entry means no cell. The three Update
 * methods walk every cell, create overlay widgets lazily from `BoardAnimsFrame` templates, move
 * them by conveyor offset and scale, and hand a widget that is playing its closing animation to a
 * local copy that unlinks it on `AnimationStopped`. `IsValidCell` is the base test for most
 * queries; unlike `CellExists`, it also rejects cells locked by the longboard. The fall, slide,
 * spawner and cornerstone checks build on each other, and `MarkCornerstoneTargets` stores their
 * results in per-cell flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;
using Match.Testing;

namespace Match
{
	public partial class Board
	{
		/// <summary>
		/// Puts `w` in phase with the first other decorative visual found, scanning column by
		/// column, that is not on its "Spawn" marker, by copying that visual's animation time. If
		/// no such visual exists, `w` keeps its own time.
		/// </summary>
		private void SynchronizeDecorativeLiteItemAnimation(Widget w)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					var cell = GetCell(i, j);
					if (
						cell?.Item != null && cell.Item.HasDecorativeLiteItem && cell.Item.decorativeLiteItemVisual != null &&
						cell.Item.decorativeLiteItemVisual.DefaultAnimation.RunningMarkerId != "Spawn" &&
						cell.Item.decorativeLiteItemVisual != w
					) {
						// Returning on the first match means `w` copies exactly one clock, and the
						// scan stops there.
						w.DefaultAnimation.Time = cell.Item.decorativeLiteItemVisual.DefaultAnimation.Time;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Same phase matching as the decorative case, but it reads the ticket mania visuals. `w`
		/// is skipped as a source so it never copies its own time.
		/// </summary>
		private void SynchronizeTicketManiaItemAnimation(Widget w)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					var cell = GetCell(i, j);
					if (
						cell?.Item != null && cell.Item.HasTicketManiaItem && cell.Item.ticketManiaItemVisual != null &&
						cell.Item.ticketManiaItemVisual.DefaultAnimation.RunningMarkerId != "Spawn" &&
						cell.Item.ticketManiaItemVisual != w
					) {
						w.DefaultAnimation.Time = cell.Item.ticketManiaItemVisual.DefaultAnimation.Time;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Each frame, shrinks the contents of locked cells, grows them back while a lock is
		/// opening, and creates, moves or detaches lock widgets to match each cell's `lockState`.
		/// </summary>
		public void UpdateLockState(float delta)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					var cell = GetCell(i, j);
					if (cell is null) {
						continue;
					}
					if (cell.lockState > 0) {
						float scale = scaleUnderLock, itemScale;
						// Horizontal and vertical bomb items use `scaleUnderLockLine` for
						// `ScaleUnderLock`. The ice and item widgets always use `scaleUnderLock`.
						if (cell.Item is { } && (cell.Item.bonus == BonusType.HorizontalBomb || cell.Item.bonus == BonusType.VerticalBomb)) {
							itemScale = scaleUnderLockLine;
						} else {
							itemScale = scaleUnderLock;
						}
						cell.ScaleUnderLock = itemScale;
						if (cell.iceVisual != null) {
							cell.iceVisual.Scale = new Vector2(scale);
						}
						if (cell.Item is { } && cell.Item.widget != null) {
							cell.Item.widget.Scale = new Vector2(scale);
						}
					} else if (cell.LockOpeningTimer > 0) {
						float scale = scaleUnderLock, itemScale;
						if (cell.Item is { } && (cell.Item.bonus == BonusType.HorizontalBomb || cell.Item.bonus == BonusType.VerticalBomb)) {
							itemScale = scaleUnderLockLine;
						} else {
							itemScale = scaleUnderLock;
						}
						// The timer counts down by `delta`, so this branch first runs on the call
						// after the lock is opened further down.
						cell.LockOpeningTimer -= delta;
						// The formula is 1 - (1 - s) * T. It gives `s` at T = 1 and grows linearly
						// to 1 at T = 0; larger timers are clamped to `s`. For example, with s =
						// 0.8 and T = 0.5 the result is 1 - 0.2 * 0.5 = 0.9.
						float gt = Mathf.Clamp(
							1 - (1 - itemScale) * cell.LockOpeningTimer,
							itemScale,
							1
						);
						float gtt = Mathf.Clamp(
							1 - (1 - scale) * cell.LockOpeningTimer,
							scale,
							1
						);
						cell.ScaleUnderLock = gt;
						if (cell.iceVisual != null) {
							cell.iceVisual.Scale = new Vector2(gtt);
						}
						if (cell.Item is { }  && cell.Item.widget != null) {
							cell.Item.widget.Scale = new Vector2(gtt);
						}

						// Once the timer runs out, full scale is restored and the cell returns to
						// Idle, which ends the LockOpening state set below.
						if (cell.LockOpeningTimer <= 0) {
							cell.LockOpeningTimer = 0;
							cell.ScaleUnderLock = 1;
							cell.state = CellState.Idle;
						}
					}

					// A lock that reaches zero while its widget still exists starts opening. Both
					// timers get the gap between the "Open" and "UnlockCellHere" markers, so the
					// cell regrows and stays blocked from falling until the animation reaches the
					// unlock point.
					if (cell.lockState == 0 && cell.lockVisual != null) {
						var t = cell.lockVisual.DefaultAnimation.Markers["UnlockCellHere"].Time -
							cell.lockVisual.DefaultAnimation.Markers["Open"].Time;
						cell.LockOpeningTimer = (float)t;
						cell.lockedFromFallingTimer = (float)t;
						cell.lockVisual.Unlink();
						// Moving the widget to `topLockContainer` keeps the opening animation on
						// its own layer after it leaves `lockContainer`.
						topLockContainer.AddNode(cell.lockVisual);
						cell.lockVisual.RunAnimation("Open");

						var visualCopy = cell.lockVisual;
						// Clearing the reference means this branch runs once per unlock. The local
						// copy keeps the widget alive until its animation stops and it unlinks
						// itself.
						cell.lockVisual = null;
						cell.state = CellState.LockOpening;

						visualCopy.AnimationStopped += () => {
							visualCopy.Unlink();
						};
					} else if (cell.lockState > 0 && cell.lockVisual == null) {
						cell.lockVisual = BoardAnimsFrame.FindNode("Lock").DeepCloneFast() as Widget;
						cell.lockVisual.Scale = new Vector2(0.75f);
						lockContainer.AddNode(cell.lockVisual);
						cell.lockVisual.RunAnimation("Def");
					}

					// The position is refreshed every frame so the lock follows conveyor movement
					// of the cell.
					if (cell.lockVisual != null) {
						cell.lockVisual.Position = CellCenter(i, j) + cell.ConveyorOffset;
						cell.lockVisual.Scale = 0.75f * cell.ConveyorScaleModifier;
					}
				}
			}
		}

		/// <summary>
		/// Counts down each generator cell's `GeneratorTimer`, resumes its "Camera" animation when
		/// the timer runs out, and lazily creates and registers generator widgets. Columns are
		/// walked from right to left.
		/// </summary>
		private void UpdateGeneratorState(float delta)
		{
			for (int i = width - 1; i >= 0; i--) {
				for (int j = 0; j < height; j++) {
					var cell = GetCell(i, j);
					if (cell is null) {
						continue;
					}
					if (cell.IsGenerator && cell.generatorVisual != null) {
						if (cell.GeneratorTimer > 0) {
							cell.GeneratorTimer -= delta;
							// The resume fires only on the frame the timer crosses zero. Later
							// frames skip it because the timer is no longer positive. In
							// frame-skip mode the animation is not started.
							if (cell.GeneratorTimer <= 0 && !Bot.FrameSkipMode) {
								cell.generatorVisual["Camera"].RunAnimation("Resume");
								cell.generatorVisual["Camera"].AnimationSpeed = 1f;
							}
						}
					} else if (cell.IsGenerator && cell.generatorVisual == null) {
						cell.generatorVisual = BoardAnimsFrame.FindNode("Generator").DeepCloneFast() as Widget;
						GeneratorContainer.PushNode(cell.generatorVisual);
						// This guard keeps `generatorCells` free of duplicates if a widget is
						// recreated for a cell that is already registered.
						if (!generatorCells.Contains(cell)) {
							generatorCells.Add(cell);
						}
						cell.generatorVisual.Position = CellCenter(i, j);
						if (!Bot.FrameSkipMode) {
							cell.generatorVisual["Camera"].RunAnimation("Idle");
						}
					}
					if (cell.generatorVisual != null) {
						cell.generatorVisual.Position = CellCenter(i, j) + cell.ConveyorOffset;
						cell.generatorVisual.Scale = Vector2.One * cell.ConveyorScaleModifier;
					}
				}
			}
		}

		/// <summary>
		/// Brings each cell's ice cube widget in line with its ice level. `newVisualState` is
		/// `blocked - 6` for ice cells and 0 otherwise; for example, blocked 8 gives level 2 and
		/// the "Level02" animation.
		/// </summary>
		public void UpdateIceCubeState(float delta)
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					var cell = GetCell(i, j);
					if (cell is null) {
						continue;
					}
					int newVisualState = cell.IsIce ? cell.blocked - 7 + 1 : 0;
					// A rising level or a missing widget waits out `iceCubeAppearDelay` first.
					// While it waits, the cell is skipped entirely, so `iceVisualState` keeps its
					// old value and the same check repeats on the next frame.
					if (newVisualState > cell.iceVisualState || cell.iceVisual == null) {
						cell.iceCubeAppearDelay -= delta;
						if (cell.iceCubeAppearDelay > 0) {
							continue;
						}
					}
					// There is no upward transition: a higher level replaces the widget with a new
					// one at the new level.
					if (newVisualState > cell.iceVisualState && cell.iceVisual != null) {
						cell.iceVisual.Unlink();
						cell.iceVisual = null;
					}
					if (newVisualState > 0 && cell.iceVisual == null) {
						cell.iceVisual = BoardAnimsFrame.FindNode("IceCube").Clone() as Widget;
						iceContainer.AddNode(cell.iceVisual);
						cell.iceVisual["Cube"].RunAnimation("Level0" + newVisualState.ToString());
						// Frame-skip mode jumps straight to the "Shown" state. Otherwise
						// `playIceCubeAppearAnimations` chooses between "Show" and "Shown".
						if (Bot.FrameSkipMode) {
							cell.iceVisual.RunAnimation("Shown");
						} else {
							cell.iceVisual.RunAnimation(playIceCubeAppearAnimations ? "Show" : "Shown");
						}
					} else if (newVisualState < cell.iceVisualState && cell.iceVisual != null) {
						if (!Bot.FrameSkipMode) {
							cell.iceVisual["Cube"].RunAnimation("ToLevel0" + newVisualState.ToString());
						}
						// At level 0 the widget is detached from the cell but left to finish its
						// animation, then it unlinks itself when the animation stops.
						if (newVisualState == 0) {
							var visualCopy = cell.iceVisual;
							cell.iceVisual = null;
							visualCopy.AnimationStopped += () => {
								visualCopy.Unlink();
							};
						}
						playIceCubeBreakSound = true;
					}
					if (cell.iceVisual != null) {
						cell.iceVisual.Position = CellCenter(i, j) + cell.ConveyorOffset;
						cell.iceVisual.Scale = Vector2.One * cell.ConveyorScaleModifier;
					}
					// The state is recorded and the delay reset only after a cell has been fully
					// processed this frame.
					cell.iceVisualState = newVisualState;
					cell.iceCubeAppearDelay = 0;
				}
			}
		}

		/// <summary>
		/// Empty hook that derived boards can override. It takes the frame's `delta`.
		/// </summary>
		protected virtual void OnUpdate(float delta)
		{
		}

		protected virtual void OnUpdated(float delta)
		{
		}

		/// <summary>
		/// True only if every cell covered by the area item passes `IsValidCell`. An item that
		/// covers no cells counts as valid.
		/// </summary>
		public bool IsValidPosition(AreaBoardItem item)
		{
			foreach (var cell in item.Cells()) {
				if (!IsValidCell(cell)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks every match-around and hidden-object area. The first invalid one makes the result
		/// false.
		/// </summary>
		public bool IsAllPositionsValid()
		{
			foreach (var info in MatchArounds) {
				if (!IsValidPosition(info)) {
					return false;
				}
			}
			foreach (var info in HiddenObjects) {
				if (!IsValidPosition(info)) {
					return false;
				}
			}
			return true;
		}

		public bool IsValidCell(IntVector2 c)
		{
			return IsValidCell(c.X, c.Y);
		}

		public bool IsValidCell(int x, int y)
		{
			// The bounds are checked first so the array is never indexed out of range. Cells
			// locked by the longboard count as invalid here.
			return x >= 0 && x < width && y >= 0 && y < height && cells[x, y] != null && !cells[x, y].isLockedByLongboard;
		}

		public bool CellExists(int x, int y)
		{
			// Like `IsValidCell`, but it ignores the longboard lock and only asks whether a cell
			// is present.
			return x >= 0 && x < width && y >= 0 && y < height && cells[x, y] != null;
		}

		public bool AnyCellExistsOnRow(int y)
		{
			for (int x = 0; x < width; x++) {
				if (CellExists(x, y)) {
					return true;
				}
			}
			return false;
		}

		public bool AnyCellExistsOnColumn(int x)
		{
			for (int y = 0; y < height; y++) {
				if (CellExists(x, y)) {
					return true;
				}
			}
			return false;
		}

		public bool IsCellWithinBoard(IntVector2 c)
		{
			return IsCellWithinBoard(c.X, c.Y);
		}

		public bool IsCellWithinBoard(int x, int y)
		{
			return x >= 0 && x < width && y >= 0 && y < height;
		}

		/// <summary>
		/// Divides a board-space point by `CellSize` and converts it to integer coordinates. It
		/// does not check the result against the board bounds.
		/// </summary>
		public IntVector2 GetCellCoords(Vector2 p)
		{
			return (IntVector2)(p / CellSize);
		}

		public IntVector2 GetCellCoords(Item item)
		{
			return GetCellCoords(item.position);
		}

		public Cell GetCell(IntVector2 v)
		{
			// Does no bounds check: coordinates outside the array throw, and a hole in the board
			// returns null.
			return cells[v.X, v.Y];
		}

		public Cell GetCell(int x, int y)
		{
			return cells[x, y];
		}

		/// <summary>
		/// Maps a cell to window space from `hdl`'s on-screen box. The cell size is the box width
		/// divided by at most 9 columns. For example, a 900-wide box on a 12-wide board gives
		/// 100-pixel cells, and cell (2,3) maps to (left+250, top+350).
		/// </summary>
		public Vector2 GetCellCenterDesktopPosition(IntVector2 v)
		{
			var rect = hdl.CalcAABBInWindowSpace();
			int cellCountAroundHand = Width > 9 ? 9 : Width;
			var cellSize = new Vector2(rect.Size.X / cellCountAroundHand);
			return new Vector2(rect.Left, rect.Top) + v.ToVector2() * cellSize + cellSize / 2;
		}

		public IntVector2 GetMouseCell()
		{
			int c_x, c_y;
			var wtl = hdl.LocalToWorldTransform;
			wtl = wtl.CalcInversed();
			var p = wtl.TransformVector(hdl.Input.MousePosition);
			// `Math.Floor` makes positions left of or above the board map to negative coordinates,
			// for example x = -10 with 80-wide cells gives -1, rather than truncating to 0.
			c_x = (int)Math.Floor(p.X / CellSize.X);
			c_y = (int)Math.Floor(p.Y / CellSize.Y);
			return new IntVector2(c_x, c_y);
		}

		/// <summary>
		/// Lazily yields the valid cells in an inclusive rectangle, column by column. Invalid or
		/// missing cells are skipped, so the count can be lower than the rectangle's area.
		/// </summary>
		public IEnumerable<Cell> GetCells(int fromX, int fromY, int toX, int toY)
		{
			for (int i = fromX; i <= toX; i++) {
				for (int j = fromY; j <= toY; j++) {
					var v = new IntVector2(i, j);
					if (IsValidCell(v)) {
						yield return GetCell(v);
					}
				}
			}
		}

		public Vector2 CellLeftTop(int x, int y)
		{
			return new Vector2(x, y) * CellSize;
		}

		public Vector2 CellLeftTop(IntVector2 pos)
		{
			return CellLeftTop(pos.X, pos.Y);
		}

		public Vector2 CellCenter(int x, int y)
		{
			// Adding half a cell gives the centre. For example, with an 80 by 80 `CellSize`, cell
			// (2,3) maps to (200,280).
			return new Vector2(x + 0.5f, y + 0.5f) * CellSize;
		}

		public Vector2 CellCenter(IntVector2 pos)
		{
			return CellCenter(pos.X, pos.Y);
		}

		/// <summary>
		/// Asks whether an item at `p` has anywhere to go: the cell one step along the cell's fall
		/// direction, or one of the two diagonals beside it. With `checkForWalls`, only unbreakable
		/// walls and the slide rules can block the move.
		/// </summary>
		private bool CanFall(IntVector2 p, bool checkForWalls)
		{
			var dir = GetCell(p).FallDirection;
			var down = p + dir.ToIntVector();
			var ccwSlide = down + dir.RotateCW().ToIntVector();
			var cwSlide = down + dir.RotateCCW().ToIntVector();
			if (checkForWalls) {
				if (IsValidCell(down) && !IsWallOnDirection(p, dir, WallDetectionMode.OnlyUnbreakable)) {
					return true;
				}
				if (IsValidCell(ccwSlide) && CanSlideLeft_New(p, WallDetectionMode.OnlyUnbreakable)) {
					return true;
				}
				if (IsValidCell(cwSlide) && CanSlideRight_New(p, WallDetectionMode.OnlyUnbreakable)) {
					return true;
				}
				return false;
			} else {
				return IsValidCell(down) || IsValidCell(ccwSlide) || IsValidCell(cwSlide);
			}
		}

		/// <summary>
		/// A move only counts when its target cell's `flag` is clear. The teleport exit is checked
		/// first, and `withSlides` and `withPortals` switch the diagonal and teleport options on or
		/// off. Walls use the Default detection mode.
		/// </summary>
		private bool CanFallEx(IntVector2 p, bool withSlides, bool withPortals)
		{
			var dir = GetCell(p).FallDirection;
			var down = p + dir.ToIntVector();
			var ccwSlide = down + dir.RotateCW().ToIntVector();
			var cwSlide = down + dir.RotateCCW().ToIntVector();
			if (withPortals && GetCell(p).teleportTarget != InvalidCell && !GetCell(GetCell(p).teleportTarget).flag) {
				return true;
			}
			if (IsValidCell(down) && !GetCell(down).flag && !IsWallOnDirection(p, dir, WallDetectionMode.Default)) {
				return true;
			}
			if (withSlides && IsValidCell(ccwSlide) && !GetCell(ccwSlide).flag && CanSlideLeft_New(p, WallDetectionMode.Default)) {
				return true;
			}
			if (withSlides && IsValidCell(cwSlide) && !GetCell(cwSlide).flag && CanSlideRight_New(p, WallDetectionMode.Default)) {
				return true;
			}
			return false;
		}

		protected bool IsMatchProcessing(int x, int y)
		{
			return IsValidCell(x, y) && cells[x, y].matchProcessing;
		}

		private bool IsSpawnerLegacy(int x, int y)
		{
			// A legacy spawner has no valid cell directly above or diagonally above, and no
			// teleport feeding into it.
			bool isSpawner = !IsValidCell(x, y - 1) && !IsValidCell(x - 1, y - 1) && !IsValidCell(x + 1, y - 1) && cells[x, y].teleportSource == InvalidCell;
			// Watersource handling
			if (isSpawner && IsValidCell(x, y - 1) && !cells[x, y - 1].IsWater) {
				return false;
			}

			// A walled-off top can still make a spawner: walls above both neighbours, a wall above
			// one neighbour with no cell diagonally above on the other side, or side walls that
			// shut off sideways entry.
			if (!isSpawner && IsWallAbove(x, y, WallDetectionMode.Default)) {
				if ((IsWallAbove(x - 1, y, WallDetectionMode.Default) && IsWallAbove(x + 1, y, WallDetectionMode.Default))
					|| (!IsValidCell(x - 1, y - 1) && IsWallAbove(x + 1, y, WallDetectionMode.Default))
					|| (!IsValidCell(x + 1, y - 1) && IsWallAbove(x - 1, y, WallDetectionMode.Default))
				) {
					isSpawner = true;
				}
				if (IsWallOnLeft(x, y, WallDetectionMode.Default) && !IsValidCell(x + 1, y) && cells[x, y].teleportSource == InvalidCell) {
					isSpawner = true;
				}
				if (IsWallOnRight(x, y, WallDetectionMode.Default) && !IsValidCell(x - 1, y) && cells[x, y].teleportSource == InvalidCell) {
					isSpawner = true;
				}
				if (IsWallOnLeft(x, y, WallDetectionMode.Default) && IsWallOnRight(x, y, WallDetectionMode.Default) && cells[x, y].teleportSource == InvalidCell) {
					isSpawner = true;
				}
				if (
					IsWallOnLeft(x, y, WallDetectionMode.Default) && IsWallAbove(x, y, WallDetectionMode.Default) &&
					IsWallAbove(x + 1, y, WallDetectionMode.Default) && cells[x, y].teleportSource == InvalidCell
				) {
					isSpawner = true;
				}
				if (
					IsWallOnRight(x, y, WallDetectionMode.Default) && IsWallAbove(x, y, WallDetectionMode.Default) &&
					IsWallAbove(x - 1, y, WallDetectionMode.Default) && cells[x, y].teleportSource == InvalidCell
				) {
					isSpawner = true;
				}
			}
			return isSpawner;
		}

		/// <summary>
		/// Wall tests inside the helper see only unbreakable walls while this runs, and `finally`
		/// restores the previous mode even if the helper throws. `IsSpawnInversed` flips the
		/// computed answer.
		/// </summary>
		public bool IsSpawner(int x, int y)
		{
			var oldMode = DefaultWallDetection;
			DefaultWallDetection = WallDetectionMode.OnlyUnbreakable;
			try {
				return IsSpawnerHelper(x, y) ^ (cells[x, y]?.IsSpawnInversed ?? false);
			} finally {
				DefaultWallDetection = oldMode;
			}
		}

		protected bool IsSpawnerHelper(int x, int y)
		{
			// Boards before version 2 must keep default fall directions and use the legacy rules.
			// Newer boards with custom directions use the four-direction check.
			if (version < 2) {
				if (haveModifiedFallDirection) {
					throw new Exception("Legacy boards can't have modified fall directions");
				}
				return IsSpawnerLegacy(x, y);
			} else if (haveModifiedFallDirection) {
				return IsSpawnerHelper_New(x, y);
			} else {
				// With default downward fall, the cell is not a spawner if anything can reach it
				// from above: straight down through an open top, through a teleport, or by sliding
				// in from either upper diagonal.
				if (IsValidCell(x, y - 1) && !IsWallAbove(x, y, WallDetectionMode.Default)) {
					return false;
				}
				if (cells[x, y].teleportSource != InvalidCell) {
					return false;
				}
				if (IsValidCell(x - 1, y - 1) && CanSlideRight(x - 1, y - 1)) {
					return false;
				}
				if (IsValidCell(x + 1, y - 1) && CanSlideLeft(x + 1, y - 1)) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Looks at all four neighbours, starting Up and turning clockwise. If any neighbour can
		/// feed this cell, by falling straight in without a wall between or by sliding in
		/// diagonally, the cell is not a spawner.
		/// </summary>
		protected bool IsSpawnerHelper_New(int x, int y)
		{
			if (cells[x, y].teleportSource != InvalidCell) {
				return false;
			}

			var c = new IntVector2(x, y);
			var dir = Direction.Up;
			for (int i = 0; i < 4; i++) {
				var inv = dir.Inverse();
				var o = c + dir.ToIntVector();
				// If there's anything that can directly fall in this spot, it isn't a spawner
				if (IsValidCell(o) && !IsWallOnDirection(c, dir, WallDetectionMode.Default) && GetCell(o).FallDirection == inv) {
					return false;
				}

				// If it's the target of a slope, we have to check whether something could actually slide down
				var ccwSlide = o + dir.RotateCCW().ToIntVector();
				if (IsValidCell(ccwSlide) && GetCell(ccwSlide).FallDirection == inv && CanSlideRight_New(ccwSlide, WallDetectionMode.Default)) {
					return false;
				}

				var cwSlide = o + dir.RotateCW().ToIntVector();
				if (IsValidCell(cwSlide) && GetCell(cwSlide).FallDirection == inv && CanSlideLeft_New(cwSlide, WallDetectionMode.Default)) {
					return false;
				}
				dir = dir.RotateCW();
			}

			return true;
		}

		/// <summary>
		/// Version 2 rejects a diagonal move only when both corner paths are walled off, or when
		/// one path is walled and the cell the item would rest on along the other path is missing.
		/// </summary>
		protected bool CanSlideRight(int x, int y)
		{
			if (version < 2) {
				return !IsWallBelow(x, y, WallDetectionMode.Default) && !IsWallOnLeft(x + 1, y + 1, WallDetectionMode.Default);
			} else {
				bool hasWallBelow = IsWallBelow(x, y, WallDetectionMode.Default) || IsWallOnLeft(x + 1, y + 1, WallDetectionMode.Default);
				bool hasWallAbove = IsWallOnRight(x, y, WallDetectionMode.Default) || IsWallAbove(x + 1, y + 1, WallDetectionMode.Default);
				if (hasWallBelow && hasWallAbove) {
					return false;
				} else if (hasWallBelow && !IsValidCell(x + 1, y)) {
					return false;
				} else if (hasWallAbove && !IsValidCell(x, y + 1)) {
					return false;
				} else {
					return true;
				}
			}
		}

		protected bool CanSlideLeft(int x, int y)
		{
			if (version < 2) {
				return !IsWallBelow(x, y, WallDetectionMode.Default) && !IsWallOnRight(x - 1, y + 1, WallDetectionMode.Default);
			} else {
				bool hasWallBelow = IsWallBelow(x, y, WallDetectionMode.Default) || IsWallOnRight(x - 1, y + 1, WallDetectionMode.Default);
				bool hasWallAbove = IsWallOnLeft(x, y, WallDetectionMode.Default) || IsWallAbove(x - 1, y + 1, WallDetectionMode.Default);
				if (hasWallBelow && hasWallAbove) {
					return false;
				} else if (hasWallBelow && !IsValidCell(x - 1, y)) {
					return false;
				} else if (hasWallAbove && !IsValidCell(x, y + 1)) {
					return false;
				} else {
					return true;
				}
			}
		}

		/// <summary>
		/// Tests the diagonal move that mixes the fall direction with its counter-clockwise turn.
		/// `straight` and `obliq` are the two orthogonal neighbours the diagonal passes between,
		/// and `rot135` is the diagonal target. The slide is refused if the target's own fall
		/// direction points back against `fall`.
		/// </summary>
		public bool CanSlideRight_New(IntVector2 pos, WallDetectionMode mode = WallDetectionMode.Default)
		{
			var fall = GetCell(pos).FallDirection;
			var rot45 = fall.RotateCCW();
			var straight = pos + fall.ToIntVector();
			var obliq = pos + rot45.ToIntVector();
			var rot135 = pos + fall.Rotate45CCW().ToIntVector();
			// Don't allow slide heads that block each other
			// Diagonal squares are blocked if there's a wall on either side, or if there's a wall on a flat side and nothing to fall onto
			bool blocksStraight = IsWallOnDirection(pos, fall, mode) || IsWallOnDirection(straight, rot45, mode);
			bool blocksObliq = IsWallOnDirection(pos, rot45, mode) || IsWallOnDirection(obliq, fall, mode);
			if (blocksStraight && blocksObliq) {
				return false;
			}
			if (blocksStraight && !IsValidCell(obliq)) {
				return false;
			} else if (blocksObliq && !IsValidCell(straight)) {
				return false;
			}
			if (GetCell(rot135).FallDirection.Inverse() == fall) {
				// It's the target of a slope
				return false;
			}
			return true;
		}

		/// <summary>
		/// Mirror of `CanSlideRight_New` using clockwise turns. `CanFall` and the spawner checks
		/// pair each one with the matching diagonal.
		/// </summary>
		public bool CanSlideLeft_New(IntVector2 pos, WallDetectionMode mode = WallDetectionMode.Default)
		{
			var fall = GetCell(pos).FallDirection;
			var rot45 = fall.RotateCW();
			var straight = pos + fall.ToIntVector();
			var obliq = pos + rot45.ToIntVector();
			var rot135 = pos + fall.Rotate45CW().ToIntVector();
			// Don't allow slide heads that block each other
			// Diagonal squares are blocked if there's a wall on either side, or if there's a wall on a flat side and nothing to fall onto
			bool blocksStraight = IsWallOnDirection(pos, fall, mode) || IsWallOnDirection(straight, rot45, mode);
			bool blocksObliq = IsWallOnDirection(pos, rot45, mode) || IsWallOnDirection(obliq, fall, mode);
			if (blocksStraight && blocksObliq) {
				return false;
			}
			if (blocksStraight && !IsValidCell(obliq)) {
				return false;
			} else if (blocksObliq && !IsValidCell(straight)) {
				return false;
			}
			if (GetCell(rot135).FallDirection.Inverse() == fall) {
				// It's the target of a slope
				return false;
			}
			return true;
		}

		public bool IsCornerstoneTarget(int x, int y)
		{
			// `IsCornerstoneTargetInversed` lets a cell flip the computed result.
			return IsCornerstoneTargetInternal(x, y) ^ cells[x, y].IsCornerstoneTargetInversed;
		}

		/// <summary>
		/// A cell is a target when the whole line through it, across its fall direction, is cells
		/// where nothing can fall further, all sharing one fall direction. Under the new logic the
		/// line ends at an unbreakable wall. Teleport exits never qualify.
		/// </summary>
		private bool IsCornerstoneTargetInternal(int x, int y)
		{
			if (cells[x, y].teleportTarget != InvalidCell) {
				return false;
			}
			bool useNewLogic = haveModifiedFallDirection;

			Direction fallDir = cells[x, y].FallDirection;
			IntVector2 l = fallDir.RotateCCW().ToIntVector();
			IntVector2 r = fallDir.RotateCW().ToIntVector();

			for (IntVector2 p = new IntVector2(x, y); IsValidCell(p); p += l) {
				if (CanFall(p, useNewLogic) || GetCell(p).FallDirection != fallDir)
					return false;
				// Walls always infect the part of the row or column that goes in the direction of its sides
				// This can break the spawners that are arranged in rows and columns with adjacent spawners perpendicular to them,
				// but those could be manually tagged
				if (useNewLogic && IsWallOnDirection(p, l, WallDetectionMode.OnlyUnbreakable)) {
					break;
				}
			}
			// The wall on the `l` side of `p` lies between `p` and the cell checked just before
			// it. Testing it first stops the walk before a cell on the far side of a wall is
			// judged.
			for (IntVector2 p = new IntVector2(x, y) + r; IsValidCell(p); p += r) {
				if (useNewLogic && IsWallOnDirection(p, l, WallDetectionMode.OnlyUnbreakable)) {
					break;
				}
				if (CanFall(p, useNewLogic) || GetCell(p).FallDirection != fallDir) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Follows teleports or moves one row down until it reaches a marked cornerstone target. A
		/// wall below or leaving the valid cells ends the path. The cap of 100 steps stops a cycle
		/// of teleports from looping forever.
		/// </summary>
		private bool HasPathDownToCornerstoneTarget(int x, int y)
		{
			for (int i = 0; IsValidCell(x, y) && (i < 100); i++) {
				if (cells[x, y].cornerstoneTarget) {
					return true;
				}
				var t = cells[x, y].teleportTarget;
				if (t != InvalidCell) {
					x = t.X;
					y = t.Y;
				} else {
					if (IsWallBelow(x, y, WallDetectionMode.Default)) {
						return false;
					}
					y++;
				}
			}
			return false;
		}

		public bool HasCornerstoneTargets()
		{
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					if (IsValidCell(i, j) && IsCornerstoneTarget(i, j)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Needs two passes because the path test in the second pass reads the `cornerstoneTarget`
		/// flags set in the first. `allowStonesSpawnEverywhere` stays true only if no spawner ends
		/// up marked.
		/// </summary>
		public void MarkCornerstoneTargets()
		{
			// `minY` ends as the topmost row holding any valid cell. If the board has none, it
			// stays -1 and the second pass finds nothing.
			int minY = -1;
			allowStonesSpawnEverywhere = true;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					if (IsValidCell(x, y)) {
						if (minY == -1 || y < minY) {
							minY = y;
						}
						cells[x, y].cornerstoneTarget = IsCornerstoneTarget(x, y);
						if (IsSpawner(x, y)) {
							cells[x, y].cornerstoneSpawner = (cells[x, y].Item != null && cells[x, y].Item.kind == ItemKind.Cornerstone);
							if (cells[x, y].cornerstoneSpawner) {
								allowStonesSpawnEverywhere = false;
							}
						} else {
							cells[x, y].cornerstoneSpawner = false;
						}
					}
				}
			}
			// With default fall directions, top-row spawners that have a clear path down to a
			// target also spawn cornerstones.
			if (!haveModifiedFallDirection) {
				for (int x = 0; x < width; ++x) {
					if (IsValidCell(x, minY) && IsSpawner(x, minY)) {
						var c = cells[x, minY];
						if (!c.cornerstoneSpawner) {
							c.cornerstoneSpawner = HasPathDownToCornerstoneTarget(x, minY);
							if (c.cornerstoneSpawner) {
								allowStonesSpawnEverywhere = false;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts cells with armour. `localOnLongboard` skips longboard-locked cells, and clearing
		/// `countBlockedByLock` skips cells blocked by a lock.
		/// </summary>
		public int NumArmoredTiles(bool localOnLongboard = false, bool countBlockedByLock = true)
		{
			int num = 0;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x, y];
					if (cell != null && cell.armour > 0) {
						if (!localOnLongboard || !cell.isLockedByLongboard) {
							if (countBlockedByLock || !cell.BlockedByLock) {
								num++;
							}
						}
					}
				}
			}
			return num;
		}

		public int NumCellsWithCarpet(bool localOnLongboard = false, bool countBlockedByLock = true)
		{
			int num = 0;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x, y];
					if (cell != null && cell.HasCarpet) {
						if (!localOnLongboard || !cell.isLockedByLongboard) {
							if (countBlockedByLock || !cell.BlockedByLock) {
								num++;
							}
						}
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Water cells are left out, so this count and the carpet count need not add up to all
		/// cells.
		/// </summary>
		public int NumCellsWithoutCarpet(bool localOnLongboard = false, bool countBlockedByLock = true)
		{
			int num = 0;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x, y];
					if (cell != null && !cell.HasCarpet && !cell.IsWater) {
						if (!localOnLongboard || !cell.isLockedByLongboard) {
							if (countBlockedByLock || !cell.BlockedByLock) {
								num++;
							}
						}
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Needs at least one carpeted cell and one cell without carpet, and returns as soon as
		/// both are seen. Water cells count as uncarpeted here.
		/// </summary>
		public bool HasCarpetGoal()
		{
			bool hasTiles = false, hasEmptySpaces = false;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x, y];
					if (cell != null) {
						if (cell.HasCarpet) {
							hasTiles = true;
						} else {
							hasEmptySpaces = true;
						}
						if (hasTiles && hasEmptySpaces) {
							return true;
						}
					}
				}
			}
			return hasTiles && hasEmptySpaces;
		}

		public int NumExtraMovesBombs()
		{
			int num = 0;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x, y];
					if (cell != null && cell.Item is { } && cell.Item.kind == ItemKind.ExtraMovesBomb) {
						num++;
					}
				}
			}
			return num;
		}

		public int NumMatchArounds(bool localOnLongboard = false)
		{
			int n = 0;
			foreach (var info in MatchArounds) {
				// Match-arounds that have reached their final level are already finished and are
				// not counted.
				if (info.Level >= info.NumLevels) {
					continue;
				}
				// don't localize if no cells are in longboard
				if (localOnLongboard && !info.Cells().Any(IsValidCell)) {
					continue;
				}
				n++;
			}
			return n;
		}

		public int NumHiddenObjects(bool localOnLongboard = false)
		{
			int n = 0;
			foreach (var hiddenObject in HiddenObjects) {
				if (hiddenObject.Collected) {
					continue;
				}
				// don't localize if no cells are in longboard
				if (localOnLongboard && !hiddenObject.Cells().Any(IsValidCell)) {
					continue;
				}
				n++;
			}
			return n;
		}

		/// <summary>
		/// Returns the smallest `turnsLeft` among items that have a turn limit, or -1 if there are
		/// none. For example, items with 5 and 3 turns left give 3. `countIceBombs` and
		/// `localOnLongboard` narrow the set.
		/// </summary>
		public int GetTurnsLeft(bool countIceBombs, bool localOnLongboard = false)
		{
			int turnsLeft = -1;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x, y];
					if (cell != null && (cell.Item != null && cell.Item.turnLimit > 0)) {
						if (localOnLongboard && cell.isLockedByLongboard) {
							continue;
						}
						if (!countIceBombs && cell.Item.iceBomb) {
							continue;
						}
						if (turnsLeft < 0 || cell.Item.turnsLeft < turnsLeft) {
							turnsLeft = cell.Item.turnsLeft;
						}
					}
				}
			}
			return turnsLeft;
		}

		private bool CanSpreadDesertTo(int x, int y)
		{
			// A cell can receive desert only if it is valid and not water, its `blocked` value is
			// in the listed set, it is not locked or tornado-blocked, it holds an item, it has no
			// conveyor and it is Idle.
			bool isAvailableCell = IsValidCell(x, y) && !cells[x, y].IsWater && cells[x, y].blocked is 0 or 16 or 17 && !cells[x, y].BlockedByLock && cells[x, y].blockedByTornado == 0 && cells[x, y].Item != null && cells[x, y].Conveyor == null && cells[x, y].state == CellState.Idle;
			return isAvailableCell;
		}
	}
}

/*
 * Runs the board's gravity and turn flow. TrySwap starts a swap between the selected cell and a
 * neighbour. DropItems turns last call's falling cells into landed ones, then runs one of two fall
 * solvers. DropItemsDefault does straight-down falls with a fixed pass limit.
 * DropItemsVariableFallDirection follows each cell's fall direction and teleports, using a linked
 * list of empty cells. Both solvers move items only between cells that pass CanFallFrom/CanFallTo
 * and refill spawn cells through SpawnItems. DropItems then plays landing effects and, once the
 * field has stayed static, runs the end-of-turn steps before EndTurn.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Testing;

#nullable enable

namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// The target is the selected cell plus (dirX, dirY). Returns false and changes nothing
		/// unless both cells exist, no wall separates them, and both are idle, unblocked,
		/// unsqueezed and hold items. On success both cells enter SwappingForward with opposite
		/// directions, their items are exchanged, and the selection is cleared.
		/// </summary>
		public bool TrySwap(int dirX, int dirY)
		{
			if (!IsValidCell(selectedCell.X, selectedCell.Y) || !IsValidCell(selectedCell.X + dirX, selectedCell.Y + dirY))
			{
				return false;
			}
			// Each wall check only fires for an exact ±1 step, so one of the two direction
			// components is expected to be zero.
			if (dirX == 1 && IsWallOnRight(selectedCell, WallDetectionMode.Default))
			{
				return false;
			}
			if (dirX == -1 && IsWallOnLeft(selectedCell, WallDetectionMode.Default))
			{
				return false;
			}
			if (dirY == 1 && IsWallBelow(selectedCell, WallDetectionMode.Default))
			{
				return false;
			}
			if (dirY == -1 && IsWallAbove(selectedCell, WallDetectionMode.Default))
			{
				return false;
			}
			var cellA = cells[selectedCell.X, selectedCell.Y];
			if (!cellA.allowToSwap)
			{
				return false;
			}
			var cellB = cells[selectedCell.X + dirX, selectedCell.Y + dirY];
			// Only cellB's lock state is checked, so a locked cellB rejects the swap while cellA
			// only needs allowToSwap.
			if (cellA.isSqueezed || cellB.isSqueezed || cellA.Item == null || cellA.state != CellState.Idle || cellA.blocked != 0 || cellB.Item == null || cellB.state != CellState.Idle || cellB.blocked != 0 || cellB.lockState != CellLockState.None)
			{
				return false;
			}
			cellA.state = CellState.SwappingForward;
			cellA.timer = 0.0f;
			cellA.direction = new IntVector2(dirX, dirY);
			cellA.swapTarget = false;
			cellB.state = CellState.SwappingForward;
			cellB.timer = 0.0f;
			cellB.direction = new IntVector2(-dirX, -dirY);
			// swapTarget tells the two cells apart: false for the cell the player moved, true for
			// the neighbour it was swapped with.
			cellB.swapTarget = true;
			// The event fires before SwapItems, so handlers still see each item in its original
			// cell.
			OnBeforeSwap?.Invoke(cellA.Item, cellB.Item);
			SwapItems(cellA, cellB);
			selectedCell = InvalidCell;
			The.SoundManager.PlaySound("Swap", null, 0f, 50, 1f, 0.5f, 1f, false);
			return true;
		}

		/// <summary>
		/// Gravity for boards where everything falls down in +Y. It runs at most 10 passes, and a
		/// pass with no movement ends the loop early. somethingFalling is set only after a pass
		/// that moved at least one item.
		/// </summary>
		void DropItemsDefault(bool initialBoardFilling)
		{
			somethingFalling = false;
			for (var i = 0; i < 10; i++)
			{
				// Starts true and is cleared by any straight, teleport or diagonal move in this
				// pass, so it stays true only when the pass changed nothing.
				var hasMovedStraightItemsDown = true;
				for (var y = height - 1; y >= 0; y--)
				{
					for (var x = 0; x < width; x++)
					{
						// For each row y the whole column segment from y up to the top is
						// rescanned. An item can therefore drop several cells within one pass as
						// lower cells empty out.
						for (var py = y; py >= 0; py--)
						{
							// A wall below blocks the fall unless the cell has a teleport target,
							// in which case the item goes to that cell instead of the one below.
							if (CanFallFrom(cells[x, py]) && (!IsWallBelow(x, py, WallDetectionMode.Default) || (IsWallBelow(x, py, WallDetectionMode.Default) && cells[x, py].teleportTarget != InvalidCell)))
							{
								var target = cells[x, py].teleportTarget != InvalidCell ? cells[x, py].teleportTarget : new IntVector2(x, py + 1);
								var teleportFall = cells[x, py].teleportTarget != InvalidCell;
								// A bottom-row cell with no teleport target would point below the
								// board, so it is skipped.
								if (target.Y >= height)
								{
									continue;
								}
								var targetCell = GetCell(target);
								if (!CanFallTo(targetCell))
								{
									continue;
								}
								targetCell.Item = cells[x, py].Item;

								// Carpet spreading follows the item: a spreading item, or a
								// cornerstone leaving a carpeted cell, carpets the destination. A
								// cornerstone landing on carpet becomes a spreader. The source is
								// still populated here, so cells[x, py].Item is the moving item.
								if (cells[x, py].Item.IsSpreadingCarpet ||
								    (cells[x, py].Item.kind == ItemKind.Cornerstone && cells[x, py].HasCarpet))
								{
									ApplyCarpet(targetCell);
								}
								else if (targetCell.HasCarpet && cells[x, py].Item.kind == ItemKind.Cornerstone)
								{
									cells[x, py].Item.IsSpreadingCarpet = true;
								}

								SetFallingState(targetCell, teleportFall);
								targetCell.sideFall = 0;

								cells[x, py].Item = null;
								hasMovedStraightItemsDown = false;
								if (teleportFall)
								{
									// Records the teleport exit on the item so a repeated pass
									// through the same exit can turn that exit into a spawn point.
									ItemRegisterTeleport(targetCell.Item, target);
								}
							}
						}
					}

					// Spawning between row scans lets freshly spawned items fall within the same
					// pass.
					SpawnItems(initialBoardFilling);

					// Diagonal slides are tried for every row except the bottom, since they target
					// row y + 1.
					if (y < height - 1)
					{
						var yy = y;
						for (var x = 0; x < width; x++)
						{
							if (cells[x, yy] == null || !CanFallFrom(cells[x, yy]))
							{
								continue;
							}
							// Cornerstones only fall straight, never diagonally.
							if (cells[x, yy].Item.kind == ItemKind.Cornerstone)
							{
								continue;
							}

							// Right-down is tried first, and left-down only if that fails.
							// sideFall records the horizontal origin: -1 means the item came from
							// the left (moved right), +1 means it came from the right.
							if (x + 1 < width && CanFallTo(cells[x + 1, yy + 1]) && CanSlideRight(x, yy) && CanSlideTo(x + 1, yy + 1))
							{
								cells[x + 1, yy + 1].Item = cells[x, yy].Item;
								SetFallingState(cells[x + 1, yy + 1], false);
								cells[x + 1, yy + 1].sideFall = -1;
								cells[x, yy].Item = null;
								hasMovedStraightItemsDown = false;
							}
							else
							{
								// CanSlideTo makes sure no straight falling item above would claim
								// the target cell.
								if (x - 1 < 0 || !CanFallTo(cells[x - 1, yy + 1]) || !CanSlideLeft(x, yy) || !CanSlideTo(x - 1, yy + 1))
								{
									continue;
								}

								cells[x - 1, yy + 1].Item = cells[x, yy].Item;
								SetFallingState(cells[x - 1, yy + 1], false);
								cells[x - 1, yy + 1].sideFall = 1;
								cells[x, yy].Item = null;
								hasMovedStraightItemsDown = false;
							}
						}
					}

					SpawnItems(initialBoardFilling);
				}

				if (hasMovedStraightItemsDown)
				{
					break;
				}

				somethingFalling = true;
			}
		}

		/// <summary>
		/// Moves one item between cells in the variable-direction solver. It hands carpet spreading
		/// on first, because the checks read the source item before it is moved. It also stores the
		/// side offset and the direction the item arrived from on the destination.
		/// </summary>
		private void MoveItem(Cell from, Cell to, int sideFall, Direction fromDir)
		{
			if (from.Item.IsSpreadingCarpet)
			{
				ApplyCarpet(to);
			}
			else if (to.HasCarpet && from.Item.kind == ItemKind.Cornerstone)
			{
				from.Item.IsSpreadingCarpet = true;
			}

			to.Item = from.Item;
			SetFallingState(to, false);
			to.sideFall = sideFall;
			to.currentFallSource = fromDir;
			from.Item = null;
		}

		/// <summary>
		/// Finds how close pos is, upstream along fall sources, to a cornerstone. Returns 1 if pos
		/// itself holds a cornerstone, 1 + the best source value otherwise, and GenericPriority if
		/// none is reachable. Example: a source whose own source holds a cornerstone gives 2.
		/// </summary>
		private int CalcFallPriority(IntVector2 pos, int skipTeleports = 0)
		{
			var targetCell = GetCell(pos);
			if (targetCell.Item != null && targetCell.Item.kind == ItemKind.Cornerstone)
			{
				return 1;
			}
			var r = GenericPriority;
			foreach (var fallSource in targetCell.FallSources.Enumerate())
			{
				var sourcePos = pos + fallSource.ToIntVector();
				if (CheckFallSource(sourcePos))
				{
					r = r.Min(CalcFallPriority(sourcePos, skipTeleports) + 1);
				}
			}
			// Teleports add no step cost. skipTeleports is a bitmask of teleports already
			// followed, so each teleport is walked at most once per chain.
			if (targetCell.teleportSource != InvalidCell && (skipTeleports & targetCell.TeleportFlag) == 0)
			{
				r = r.Min(CalcFallPriority(targetCell.teleportSource, skipTeleports | targetCell.TeleportFlag));
			}
			return r;
		}

		/// <summary>
		/// A source qualifies if its item can fall and there is no wall on the side of its own fall
		/// direction.
		/// </summary>
		private bool CheckFallSource(IntVector2 pos)
		{
			var cell = GetCell(pos);
			return CanFallFrom(cell) && !IsWallOnDirection(pos, cell.FallDirection, WallDetectionMode.Default);
		}

		/// <summary>
		/// Picks the neighbour an empty cell should take an item from. A single fall source is used
		/// only if it qualifies. With several sources, the one with the lowest CalcFallPriority
		/// wins, so sources fed by cornerstones go first. Returns Undefined when nothing qualifies.
		/// </summary>
		private Direction GetValidFall(Cell target)
		{
			Direction dir;
			if (target.FallSources == Directions.Down)
			{
				dir = Direction.Down;
			}
			else if (target.FallSources == Directions.Up)
			{
				dir = Direction.Up;
			}
			else if (target.FallSources == Directions.Left)
			{
				dir = Direction.Left;
			}
			else if (target.FallSources == Directions.Right)
			{
				dir = Direction.Right;
			}
			else if (target.FallSources == Directions.None)
			{
				return Direction.Undefined;
			}
			else
			{
				var selectedDir = Direction.Undefined;
				var bestFallPriority = int.MaxValue;
				foreach (var d in target.FallSources.Enumerate())
				{
					var sourcePos = target.Position + d.ToIntVector();
					if (CheckFallSource(sourcePos))
					{
						var fallPriority = CalcFallPriority(sourcePos);
						// Among sources with no cornerstone upstream, the one straight upstream
						// (opposite the target's fall direction) gets a one-point edge over side
						// sources. Because the comparison is strict, the first source found wins
						// any remaining tie.
						if (fallPriority == GenericPriority && d.Inverse() == target.FallDirection)
						{
							fallPriority--;
						}
						if (fallPriority < bestFallPriority)
						{
							selectedDir = d;
							bestFallPriority = fallPriority;
						}
					}
				}
				return selectedDir;
			}
			if (CheckFallSource(target.Position + dir.ToIntVector()))
			{
				return dir;
			}
			return Direction.Undefined;
		}

		/// <summary>
		/// Only while filling: records, per item and side (0 for left sources, 1 for right), each
		/// cell the item has slid from. Returns true when the item already slid from this cell on
		/// this side. Outside filling it always returns false and records nothing.
		/// </summary>
		bool PreventSlide(Cell source, int id)
		{
			if (filling)
			{
				if (source.Item.slideHistory != null && source.Item.slideHistory[id].Contains(source))
				{
					return true;
				}
				if (source.Item.slideHistory == null)
				{
					source.Item.slideHistory = new List<Cell>[] { new List<Cell>(), new List<Cell>() };
				}
				source.Item.slideHistory[id].Add(source);
			}
			return false;
		}

		/// <summary>
		/// Looks for an item that can slide diagonally into target. Left slide sources are checked
		/// before right ones. A source whose straight fall would land on the cell downstream of
		/// target is ignored.
		/// </summary>
		private Diagonal GetValidSlide(Cell target, out int sideFall)
		{
			sideFall = 0;
			foreach (var direction in target.LeftSlideSources.Enumerate())
			{
				var pos = target.Position + direction.ToIntVector();
				var cell = GetCell(pos);
				var newPos = pos + cell.FallDirection.ToIntVector();
				var targetPos = target.Position + target.FallDirection.ToIntVector();
				if (CanFallFrom(cell) && cell.Item.kind != ItemKind.Cornerstone && newPos != targetPos && CanSlideLeft_New(pos))
				{
					// A failing check on the target rejects the whole target, not just this
					// source, so no right source is tried either.
					if (!CanSlideTo_New(target.Position))
					{
						return Diagonal.Undefined;
					}
					if (!PreventSlide(cell, 0))
					{
						sideFall = 1;
						return direction;
					}
				}
			}
			foreach (var direction in target.RightSlideSources.Enumerate())
			{
				var pos = target.Position + direction.ToIntVector();
				var cell = GetCell(pos);
				var newPos = pos + cell.FallDirection.ToIntVector();
				var targetPos = target.Position + target.FallDirection.ToIntVector();
				if (CanFallFrom(cell) && cell.Item.kind != ItemKind.Cornerstone && newPos != targetPos && CanSlideRight_New(pos))
				{
					if (!CanSlideTo_New(target.Position))
					{
						return Diagonal.Undefined;
					}
					if (!PreventSlide(cell, 1))
					{
						sideFall = -1;
						return direction;
					}
				}
			}
			return Diagonal.Undefined;
		}

		/// <summary>
		/// Once a spawn has happened, cells that just received an item are dropped from the empty
		/// list so later sweeps don't treat them as empty.
		/// </summary>
		void SpawnItemsAndRemoveThemFromTheList(ref Cell? emptyCells, bool initialBoardFilling)
		{
			if (SpawnItems(initialBoardFilling))
			{
				var cell = emptyCells;
				while (cell != null)
				{
					// The successor is read before RemoveFromList, so the walk never relies on the
					// removed cell's link.
					var nextCell = cell.ListNext;
					if (!CanFallTo(cell))
					{
						cell.RemoveFromList(ref emptyCells);
					}
					cell = nextCell;
				}
			}
		}

		/// <summary>
		/// Gravity for boards with custom fall directions or teleports. Each outer round repeats
		/// straight and teleport sweeps over the empty-cell list until one moves nothing. It then
		/// spawns and performs at most one diagonal slide. The rounds stop when a round moved
		/// nothing at all. Unlike the default solver, there is no fixed pass limit.
		/// </summary>
		void DropItemsVariableFallDirection(bool initialBoardFilling)
		{
			somethingFalling = false;
			// An intrusive linked list threaded through Cell.ListNext, seeded in top-to-bottom
			// order. A cell leaves the list when it is filled, and a source joins it when its move
			// leaves it able to receive.
			Cell? emptyCells = null;
			foreach (var c in cellsFromTopToBottom)
			{
				if (CanFallTo(c))
				{
					c.AddToList(ref emptyCells);
				}
			}
			while (true)
			{
				var hasMovedStraightItemsDown = true;
				while (true)
				{
					var hasMovedSmthd = true;
					var cell = emptyCells;
					while (cell != null)
					{
						var nextCell = cell.ListNext;
						var direction = GetValidFall(cell);
						if (direction != Direction.Undefined)
						{
							var sourcePos = cell.Position + direction.ToIntVector();
							var sourceCell = GetCell(sourcePos);
							MoveItem(sourceCell, cell, 0, direction);
							hasMovedSmthd = false;
							cell.RemoveFromList(ref emptyCells);
							if (CanFallTo(sourceCell))
							{
								sourceCell.AddToList(ref emptyCells);
							}
						}
						else if (cell.teleportSource != InvalidCell)
						{
							var sourceCell = GetCell(cell.teleportSource);
							if (CanFallFrom(sourceCell))
							{
								MoveItem(sourceCell, cell, 0, cell.FallDirection.Inverse());
								hasMovedSmthd = false;
								ItemRegisterTeleport(cell.Item, cell.Position);
								cell.RemoveFromList(ref emptyCells);
								if (CanFallTo(sourceCell))
								{
									sourceCell.AddToList(ref emptyCells);
								}
							}
						}
						cell = nextCell;
					}
					if (hasMovedSmthd)
					{
						break;
					}
					hasMovedStraightItemsDown = false;
				}

				SpawnItemsAndRemoveThemFromTheList(ref emptyCells, initialBoardFilling);

				// Only the first successful slide is applied. The break right after RemoveFromList
				// also keeps the loop from following the removed cell's link.
				for (var cell = emptyCells; cell != null; cell = cell.ListNext)
				{
					int sideFall;
					var direction = GetValidSlide(cell, out sideFall);
					if (direction != Diagonal.Undefined)
					{
						var sourcePos = cell.Position + direction.ToIntVector();
						var sourceCell = GetCell(sourcePos);
						MoveItem(sourceCell, cell, sideFall, sourceCell.FallDirection.Inverse());
						cell.RemoveFromList(ref emptyCells);
						if (CanFallTo(sourceCell))
						{
							sourceCell.AddToList(ref emptyCells);
						}
						hasMovedStraightItemsDown = false;
						SpawnItemsAndRemoveThemFromTheList(ref emptyCells, initialBoardFilling);
						break;
					}
				}
				// Slides do not set hasMovedSmthd, so a slide is recorded here and forces another
				// round of straight falls.
				if (hasMovedStraightItemsDown)
				{
					break;
				}
				somethingFalling = true;
			}
		}

		/// <summary>
		/// Moves a flagged blocker bomb's widget into blockerBombsContainer on landing. The flag is
		/// cleared, so this happens once per bomb.
		/// </summary>
		void OnItemLandedInCell(Cell cell)
		{
			if (cell.Item != null && (cell.Item.kind == ItemKind.BlockerBomb && cell.Item.ShouldMoveBlockerBombToUnclippedContainer))
			{
				cell.Item.ShouldMoveBlockerBombToUnclippedContainer = false;
				cell.Item.widget.Unlink();
				blockerBombsContainer.AddNode(cell.Item.widget);
			}
		}

		/// <summary>
		/// Called repeatedly. Cells still Falling from the previous call become Landed first, so an
		/// item lands one call after it started falling. Landed cells are processed further down
		/// and reset to Idle.
		/// </summary>
		void DropItems(bool initialBoardFilling = false)
		{
			for (var x = 0; x < width; x++)
			{
				for (var y = 0; y < height; y++)
				{
					var cell = cells[x, y];
					if (cell == null || cell.state != CellState.Falling)
					{
						continue;
					}
					cell.state = CellState.Landed;

					OnItemLandedInCell(cell);
				}
			}
			// The variable-direction solver is used only when haveModifiedFallDirection is set.
			if (haveModifiedFallDirection)
			{
				DropItemsVariableFallDirection(initialBoardFilling);
			}
			else
			{
				DropItemsDefault(initialBoardFilling);
			}
			if (!initialBoardFilling && somethingFalling)
			{
				IsNotInitialDropItemsHappend = true;
			}

			var bounceAnimationCounter = 0;
			for (var x = 0; x < width; x++)
			{
				for (var y = 0; y < height; y++)
				{
					if (cells[x, y] != null && cells[x, y].state == CellState.Landed)
					{
						var cell = cells[x, y];
						var item = cell.Item;
						if (item != null)
						{
							if (!filling && CanOverrideAnimation(item) && !Bot.FrameSkipMode)
							{
								// A marble caught mid-fall gets the stronger Drop bounce;
								// otherwise it gets SoftDrop. The UnAnimateItem handler restores
								// the item when the bounce ends.
								var wasMarbleFalling = item.widget is { CurrentAnimation: "Fall" };
								AnimateItem(item, "MarbleNEW", wasMarbleFalling ? "Drop" : "SoftDrop");
								item.widget.AnimationSpeed = bounceAnimationCounter > 0 ? 0.9f : Mathf.RandomFloat(Toolbox.LogicRng, 0.8f, 1f);
								item.widget.AnimationStopped += () => UnAnimateItem(item);
							}

							var cellPos = CellCenter(x, y);
							// Horizontal offset of the landing cell from the board centre, in
							// units of 20 cell widths, clamped to [-1, 1]. Example: 5 cells right
							// of centre gives 5/20 = 0.25. It is overwritten for each landed cell,
							// so the last one in x-then-y order wins.
							somethingLanded = ((cellPos.X - boardCenter.X) / (CellSize.X * 20f)).Clamp(-1f, 1f);

							// A cornerstone that lands on carpet starts spreading; a spreading one
							// landing on bare ground carpets its cell.
							if (item.kind == ItemKind.Cornerstone)
							{
								if (cell.HasCarpet)
								{
									item.IsSpreadingCarpet = true;
								}
								else if (item.IsSpreadingCarpet)
								{
									ApplyCarpet(cell);
								}
							}
						}

						// Closes both portal visuals opened by SetFallingState when an item
						// arrived through this teleport exit.
						if (IsValidCell(cell.teleportSource) && cell.teleportaionInProgress && !filling)
						{
							if (cell.teleportVisual != null)
							{
								cell.teleportVisual.SwitchAnimation("Close");
							}
							cell.teleportaionInProgress = false;
							var teleportSource = GetCell(cell.teleportSource);
							if (teleportSource.teleportVisual != null)
							{
								teleportSource.teleportVisual.SwitchAnimation("Close");
							}
							teleportSource.teleportaionInProgress = false;
						}
						cell.state = CellState.Idle;
					}
				}
			}

			// Only when idleSteps is positive and the field is static does the count go down. At
			// zero, the post-turn actions are tried in a fixed order. An action that does
			// something resets idleSteps to 2 and returns, which gives the field time to settle
			// again. EndTurn runs only when none of them acts.
			if (idleSteps > 0 && IsFieldStatic2())
			{
				idleSteps--;
				if (idleSteps == 0)
				{
					if (TryLaunchKiteGenerators())
					{
						idleSteps = 2;
						return;
					}

					// Short-circuit: hidden objects are only tried when PostExplodeAutoBombs
					// returns false.
					if (PostExplodeAutoBombs() || TryCollectHiddenObjects())
					{
						idleSteps = 2;
						return;
					}

					if (waitForStaticFieldFlag == 1)
					{
						waitForStaticFieldFlag = 2;
						idleSteps = 2;
						return;
					}

					// Conveyor work returns without resetting idleSteps, so it stays at 0 here.
					if (TryMoveConveyors() || tasks.AnyTagged(ConveyorMovementTaskTag))
						return;

					EndTurn();
				}
			}
		}

		/// <summary>
		/// Keeps a per-item list of teleport exits it has arrived at. Arriving at the same exit a
		/// second time makes that exit a teleport spawner and adds it to spawns, so SpawnItems will
		/// fill it from then on.
		/// </summary>
		private void ItemRegisterTeleport(Item item, IntVector2 target)
		{
			if (item.teleports == null)
			{
				item.teleports = new List<IntVector2>();
			}
			foreach (var p in item.teleports)
			{
				if (p == target)
				{
					var cell = GetCell(target);
					// An exit that is already a spawner is only re-added when missing from spawns
					// while the bot is running after a test turn.
					if (!cell.teleportSpawner || (!spawns.Contains(target) && Bot.Running && Bot.MadeTestTurn))
					{
						cell.teleportSpawner = true;
						spawns.Add(target);
					}
					return;
				}
			}
			item.teleports.Add(target);
		}

		/// <summary>
		/// Fires at most one pending auto-destroy bonus per call and returns true if it did. If
		/// none fired and no dying flash bomb was seen during the scan, every ice bomb whose
		/// countdown reached zero is fired. The sound plays once for all of them. Firing ice bombs
		/// still returns false.
		/// </summary>
		private bool PostExplodeAutoBombs()
		{
			var hasToWaitForFlashBomb = false;
			for (var x = 0; x < width; x++)
			{
				for (var y = 0; y < height; y++)
				{
					if (cells[x, y] == null)
					{
						continue;
					}
					var a = cells[x, y].Item;
					if (a != null)
					{
						if (a.kind == ItemKind.FlashBomb && a.dyingFlashBonus)
						{
							hasToWaitForFlashBomb = true;
						}
						if (a.bonus != BonusType.None && a.autoDestroyBonus)
						{
							a.autoDestroyBonus = false;
							FireBonus(new IntVector2(x, y));
							return true;
						}
					}
				}
			}
			// The first scan returns as soon as a bonus fires, so it is only complete, and this
			// flag only final, when no bonus fired.
			if (!hasToWaitForFlashBomb)
			{
				var hasFiredIceBomb = false;
				for (var x = 0; x < width; x++)
				{
					for (var y = 0; y < height; y++)
					{
						if (cells[x, y] == null)
						{
							continue;
						}
						var a = cells[x, y].Item;
						if (a != null && a.turnLimit > 0 && a.iceBomb && a.turnsLeft == 0)
						{
							FireIceBomb(x, y);
							hasFiredIceBomb = true;
						}
					}
				}
				if (hasFiredIceBomb)
				{
					The.SoundManager.PlaySound("IceFreezingBomb");
				}
			}
			return false;
		}

		/// <summary>
		/// Walks one step at a time from pos toward center, diagonal steps included, and returns
		/// true on reaching center. A straight vertical step is blocked by a wall in that
		/// direction. A step with a horizontal part is blocked only when both L-shaped routes
		/// (horizontal then vertical, vertical then horizontal) meet a wall. Example: (3,3) to
		/// (5,4) steps to (4,4), then to (5,4).
		/// </summary>
		private bool CheckExplosionWave(IntVector2 pos, IntVector2 center)
		{
			var dir = (center - pos).Sign();
			if (dir.X == 0)
			{
				if (dir.Y == 0)
				{
					return true;
				}
				if (IsWallOnDirection(pos, dir, WallDetectionMode.Default))
				{
					return false;
				}
			}
			else
			{
				var hDir = new IntVector2(dir.X, 0);
				var vDir = new IntVector2(0, dir.Y);
				if (IsWallOnDirection(pos, hDir, WallDetectionMode.Default) || IsWallOnDirection(pos + hDir, vDir, WallDetectionMode.Default))
				{
					if (IsWallOnDirection(pos, vDir, WallDetectionMode.Default) || IsWallOnDirection(pos + vDir, hDir, WallDetectionMode.Default))
					{
						return false;
					}
				}
			}
			return CheckExplosionWave(pos + dir, center);
		}

		/// <summary>
		/// Clears the bomb's countdown and flag, then freezes the 3×3 area around it, the bomb's
		/// own cell included. A cell is frozen only if it is unblocked, ice or a kite generator,
		/// reachable through CheckExplosionWave, and neither next to a match nor locked.
		/// </summary>
		void FireIceBomb(int cx, int cy)
		{
			var cell = GetCell(cx, cy);
			cell.Item.turnLimit = 0;
			cell.Item.turnsLeft = 0;
			cell.Item.iceBomb = false;
			if (!Bot.FrameSkipMode)
			{
				AnimateItem(cell.Item, "IceBombMarble", "Explosion");
				cell.Item.widget.AnimationStopped += () => UnAnimateItem(cell.Item);
			}
			for (var x = cx - 1; x <= cx + 1; x++)
			{
				for (var y = cy - 1; y <= cy + 1; y++)
				{
					if (IsValidCell(x, y))
					{
						var cell2 = GetCell(x, y);
						if (cell2.blocked == 0 || cell2.IsIce || cell2.IsKiteGenerator)
						{
							if (CheckExplosionWave(new IntVector2(x, y), new IntVector2(cx, cy)))
							{
								if (!cell2.IsMatchAround && !cell2.BlockedByLock)
								{
									cell2.blocked = 9;
									cell2.state = CellState.Idle;
									playIceCubeAppearAnimations = true;
									// The ice appears later the farther the cell is from the bomb.
									// Distance beyond 50 is divided by the wave speed, plus 0.01,
									// so the centre cell gets 0.01. An existing positive delay
									// keeps the smaller of the two values.
									var delay = (Math.Max((CellCenter(cx, cy) - CellCenter(x, y)).Length - 50, 0) / BlackHoleWaveSpeedModifier) + 0.01f;
									if (cell2.iceCubeAppearDelay > 0f)
									{
										cell2.iceCubeAppearDelay = Math.Min(cell2.iceCubeAppearDelay, delay);
									}
									else
									{
										cell2.iceCubeAppearDelay = delay;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// True when any blocking condition holds: ice, neighbouring match, lock, fall timer,
		/// squeeze, longboard, tornado or path target.
		/// </summary>
		private bool IsCellBlocked(Cell cell)
		{
			return cell.blocked != 0 || cell.IsMatchAround || cell.BlockedByLock || cell.lockedFromFallingTimer > 0.0f ||
				cell.isSqueezed || cell.isLockedByLongboard || cell.blockedByTornado != 0 || IsPathTarget(cell.Position);
		}

		/// <summary>
		/// An item can leave a cell only if the cell is unblocked and Idle or Landed, and has no
		/// fall lock of either kind. A blocker bomb already holding BlockerBombCapacity items stays
		/// put.
		/// </summary>
		private bool CanFallFrom(Cell cell)
		{
			return cell != null && !cell.isSqueezed && cell.blocked == 0 && !cell.BlockedByLock &&
				(cell.state == CellState.Idle || cell.state == CellState.Landed) &&
				cell.Item != null && (cell.Item.kind != ItemKind.BlockerBomb || cell.Item.blockerBombCollectedItems != BlockerBombCapacity) &&
				cell.lockedFromFallingTimer == 0.0f && cell.lockedFromFallingCounter == 0;
		}

		/// <summary>
		/// A cell can receive only when it is empty and free of every blocker, is not a path
		/// target, and is either dry or water the item can cross.
		/// </summary>
		private bool CanFallTo(Cell cell)
		{
			if (cell != null && !cell.isSqueezed && cell.blocked == 0 && !cell.BlockedByLock && cell.Item == null &&
				cell.lockedFromFallingTimer == 0.0f && cell.lockedFromFallingCounter == 0 && cell.blockedByTornado == 0 && !cell.IsMatchAround && !cell.isLockedByLongboard &&
				(!cell.IsWater || CanTraverseWater(cell)))
				return !IsPathTarget(cell.Position);
			return false;
		}

		/// <summary>
		/// Walks up the column from the cell above (x, y). Walls, missing cells and blocked cells
		/// end the scan. Returns false if an item, a spawner or a timer-locked cell is found first,
		/// because straight falls from above have priority over a diagonal slide into that cell.
		/// </summary>
		private bool CanSlideTo(int x, int y)
		{
			for (y--; y >= 0; y--)
			{
				var cell = cells[x, y];
				if (cell == null || StraightFallBlocked(cell) || this.IsWallAbove(x, y + 1, WallDetectionMode.Default)) break;
				if (StraightFallDetected(cell)) return false;
			}
			return true;
		}

		/// <summary>
		/// Cells that stop a straight fall from passing through them; the upward scans treat these
		/// as the end of the column.
		/// </summary>
		private bool StraightFallBlocked(Cell cell)
		{
			if (cell.isSqueezed)
			{
				return true;
			}
			if (cell.blocked != 0 || cell.blockedByTornado != 0 || cell.isLockedByLongboard || cell.lockState != CellLockState.None)
			{
				return true;
			}
			if (cell.IsMatchAround)
			{
				return true;
			}
			if (IsPathTarget(cell.Position))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Something above that will, or may soon, fall straight down.
		/// </summary>
		private bool StraightFallDetected(Cell cell)
		{
			return cell.Item != null || cell.spawner || cell.lockedFromFallingTimer > 0.0f;
		}

		/// <summary>
		/// CanSlideTo generalised to fall sources and teleports: it searches upstream along every
		/// open fall source and, once per teleport, the teleport source. Returns false as soon as a
		/// straight falling item, spawner or timer-locked cell is reachable.
		/// </summary>
		private bool CanSlideToRecursive(IntVector2 pos, int skipTeleports = 0)
		{
			var cell = GetCell(pos);
			foreach (var dir in cell.FallSources.Enumerate())
			{
				var srcPos = pos + dir.ToIntVector();
				var srcCell = GetCell(srcPos);
				if (StraightFallBlocked(srcCell) || IsWallOnDirection(pos, dir, WallDetectionMode.Default))
				{
					continue;
				}
				if (StraightFallDetected(srcCell))
				{
					return false;
				}
				if (!CanSlideToRecursive(srcPos, skipTeleports))
				{
					return false;
				}
			}
			if (cell.teleportSource != InvalidCell && (skipTeleports & cell.TeleportFlag) == 0)
			{
				var srcCell = GetCell(cell.teleportSource);
				if (!StraightFallBlocked(srcCell))
				{
					if (StraightFallDetected(srcCell))
					{
						return false;
					}
					if (!CanSlideToRecursive(cell.teleportSource, skipTeleports | cell.TeleportFlag))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// First requires no straight supply upstream. It then walks downstream along fall
		/// directions until a wall, the board edge, a blocked cell or an item is reached. It fails
		/// if it meets an item still sliding sideways, so two slides don't share one lane.
		/// </summary>
		private bool CanSlideTo_New(IntVector2 pos, int skipTeleports = 0)
		{
			if (!CanSlideToRecursive(pos, 0))
			{
				return false;
			}
			for (; ; )
			{
				var dir = GetCell(pos).FallDirection;
				if (IsWallOnDirection(pos, dir, WallDetectionMode.Default))
				{
					break;
				}
				pos += dir.ToIntVector();

				if (!IsValidCell(pos))
				{
					break;
				}
				var cell = GetCell(pos);
				if (StraightFallBlocked(cell))
				{
					break;
				}
				if (cell.state == CellState.Falling && cell.Item != null && cell.sideFall != 0)
				{
					return false;
				}
				if (cell.Item != null)
				{
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// Fills each empty spawn cell. Spawning needs spawns to exist, at least one allowed item,
		/// and a zero spawn timer. Returns whether anything spawned, which the callers use to prune
		/// their empty-cell lists.
		/// </summary>
		bool SpawnItems(bool initialBoardFilling)
		{
			var spawned = false;
			if (spawns != null && AllowedItems.Count > 0 && blockSpawnTimer == 0)
			{
				foreach (var pos in spawns)
				{
					var target = GetCell(pos);
					var boardCell = cells[pos.X, pos.Y];
					if (!CanFallTo(target))
					{
						continue;
					}
					Item? item;
					var spawnedFromLongboards = TrySpawnItemFromLongboard(pos, out item);
					var spawnedStabilized = !spawnedFromLongboards && TrySpawnStabilizedItem(pos, out item);
					// The item comes from a longboard first, then from the stabilized queues.
					// Outside initial filling, a non-null SpawnOrder on the board cell takes
					// precedence over both.
					if ((!spawnedFromLongboards && !spawnedStabilized) || (!initialBoardFilling && boardCell.SpawnOrder != null))
					{
						var forbiddenMarble = ItemKind.None;
						// If the last two spawns here were the same kind, that kind is forbidden
						// for the next random marble, which blocks three in a row from one
						// spawner.
						if (PreventMatchedColumns && target.previousSpawn1 == target.previousSpawn2)
						{
							forbiddenMarble = target.previousSpawn1;
						}
						if (!initialBoardFilling && boardCell.SpawnOrder != null && boardCell.SpawnOrder.Count > 0)
						{
							item = boardCell.SpawnOrder.Next();
						}
						else if (initialBoardFilling || !TryGenerateRandomNonMarbleItem(allowStonesSpawnEverywhere || target.cornerstoneSpawner, out item))
						{
							item = new Item { kind = RandomMarbleKind(forbiddenMarble, target.SpawnWeights) };
							// At most one time-bonus marble per turn; BeginTurn clears
							// spawnedTimeBonus.
							if (SpawnTimeBonuses && comboMarbleCounter >= The.Config.MatchedMarblesForTimeBonus && !spawnedTimeBonus)
							{
								spawnedTimeBonus = true;
								item.timeBonus = true;
							}
						}
					}

					if (item.kind == ItemKind.BlockerBomb)
					{
						InitBlockerBomb(item);
					}

					if (target.teleportSpawner)
					{
						item.spawnedByTeleport = true;
					}
					target.Item = item;
					if (!initialBoardFilling)
					{
						totalSpawnedItems++;
					}
					if (decorativeItemsInitialized)
					{
						if (CanSpawnDecorativeItem(target) && ShouldSpawnDecorativeItem())
						{
							item.HasDecorativeItem = true;
							SpawnedDecorativeItems++;
						}
					}
					if (decorativeLiteItemsInitialized)
					{
						if (CanSpawnDecorativeLiteItem(target) && ShouldSpawnDecorativeLiteItem())
						{
							item.HasDecorativeLiteItem = true;
							SpawnedDecorativeLiteItems++;
						}
					}
					if (ticketManiaItemsInitialized)
					{
						if (CanSpawnTicketManiaItem(target) && ShouldSpawnTicketManiaItem())
						{
							item.HasTicketManiaItem = true;
							SpawnedTicketManiaItems++;
						}
					}
					// Shifts the two-entry spawn history used by the forbidden-marble check above.
					target.previousSpawn2 = target.previousSpawn1;
					target.previousSpawn1 = target.Item.kind;
					SetFallingState(target, false, true);
					target.sideFall = 0;
					target.currentFallSource = target.FallDirection.Inverse();
					// BeginTurn sets -1 outside bot test turns; the first spawn of the turn turns
					// it into 0.
					if (comboCounter == -1)
					{
						comboCounter = 0;
					}
					spawned = true;

					if (!filling && item.IsMarble)
					{
						OnMarbleSpawned?.Invoke(item);
					}
				}
			}
			return spawned;
		}

		/// <summary>
		/// Only when stabilizeSpawns is on. A queued special item is used when its index equals
		/// totalSpawnedItems, i.e. on that exact non-initial spawn. Otherwise the last entry of
		/// this position's queue is popped. Returns whether an item was produced.
		/// </summary>
		private bool TrySpawnStabilizedItem(IntVector2 c, out Item? item)
		{
			item = null;
			if (!stabilizeSpawns)
			{
				return item != null;
			}
			if (specialsSpawnsQueue != null && specialsSpawnsQueue.TryPeek(out var top) && top.Item1 == totalSpawnedItems)
			{
				var next = specialsSpawnsQueue.Dequeue();
				item = next.Item2;
				return item != null;
			}

			if (spawnsQueue.TryGetValue(c, out var spawnqueue) && spawnqueue.Count > 0)
			{
				item = Toolbox.Last(spawnqueue);
				spawnqueue.RemoveAt(spawnqueue.Count - 1);
			}

			return item != null;
		}

		/// <summary>
		/// Sets cell to Falling and clears the item's predefined flag. Visual changes happen only
		/// when the cell was not already Falling, unless forceEffect is set, as it is for fresh
		/// spawns.
		/// </summary>
		private void SetFallingState(Cell cell, bool isFallingFromTeleport, bool forceEffect = false)
		{
			if ((cell.state != CellState.Falling || forceEffect) && cell.Item != null)
			{
				// Items appearing at a spawner or teleport exit drop any leftover Fall or
				// FlyCancel animation.
				if (cell.spawner || IsValidCell(cell.teleportSource))
				{
					if (cell.Item.widget != null)
					{
						if (cell.Item.widget.CurrentAnimation == "Fall" || cell.Item.widget.CurrentAnimation == "FlyCancel")
						{
							UnAnimateItem(cell.Item);
						}
					}
					// A teleport arrival outside filling opens both portal visuals and marks both
					// ends in progress; DropItems closes them on landing.
					if (IsValidCell(cell.teleportSource) && isFallingFromTeleport && !filling)
					{
						cell.teleportaionInProgress = true;
						if (cell.teleportVisual != null)
						{
							cell.teleportVisual.SwitchAnimation("Open");
						}
						var teleportSource = GetCell(cell.teleportSource);
						teleportSource.teleportaionInProgress = true;
						if (teleportSource.teleportVisual != null)
						{
							teleportSource.teleportVisual.SwitchAnimation("Open");
						}
					}
				}
				else if (IsValidCell(cell.teleportTarget))
				{
					// An item entering a teleport mid-fall switches to FlyCancel.
					if (cell.Item.widget != null && cell.Item.widget.CurrentAnimation == "Fall")
					{
						AnimateItem(cell.Item, "MarbleNEW", "FlyCancel");
					}
				}
				else if (cell.Item.widget == null || cell.Item.widget.CurrentAnimation != "Fall")
				{
					if (CanOverrideAnimation(cell.Item))
					{
						AnimateItem(cell.Item, "MarbleNEW", "Fall");
					}
				}
			}
			cell.state = CellState.Falling;
			if (cell.Item != null)
			{
				cell.Item.predefined = false;
			}
		}

		/// <summary>
		/// Resets per-turn state. With dontTakeTurn the turn is a dummy: TurnsMade is not
		/// incremented, AtLeastOneTurnMade becomes false, and item countdowns are left alone.
		/// </summary>
		private void BeginTurn(bool dontTakeTurn = false)
		{
			if (!dontTakeTurn)
			{
				TurnsMade++;
			}
			dummyTurn = dontTakeTurn;
			chainReactionCounter = 0;
			AtLeastOneTurnMade = !dontTakeTurn;
			processingTurn = true;
			desertPieceDestroyed = dontTakeTurn;
			if (Bot.MadeTestTurn && Bot.Running)
			{
				comboCounter = 0;
			}
			else
			{
				comboCounter = -1;
			}
			comboMarbleCounter = 0;
			tipCheckCounter = -1;
			spawnedTimeBonus = false;
			foundMoves.Clear();
			matchTipTimer = -1f;
			choosedMatchTip = null;
			waveTimer = -1f;
			anims["SwapHint"].RunAnimation("Stop");
			// Releases the cells that tornados blocked at their previous positions.
			foreach (var tornado in tornados)
			{
				if (IsValidCell(tornado.previousCell))
				{
					cells[tornado.previousCell.X, tornado.previousCell.Y].blockedByTornado = 0;
				}
			}
			if (!dontTakeTurn)
			{
				for (var x = 0; x < width; x++)
				{
					for (var y = 0; y < height; y++)
					{
						var cell = cells[x, y];
						// Turn-limited items count down once per real turn unless held by a
						// longboard or lock. This is how ice bombs reach the zero that
						// PostExplodeAutoBombs checks.
						if (cell?.Item != null && cell.Item.turnLimit > 0 && cell.Item.turnsLeft > 0 && !cell.isLockedByLongboard && !cell.BlockedByLock)
						{
							cell.Item.turnsLeft--;
						}
						if (cell?.Item != null && cell.Item.matchHighlightTimer > 0f)
						{
							// The highlight timer is reduced modulo 0.6666667f, which keeps it
							// below that value.
							cell.Item.matchHighlightTimer = cell.Item.matchHighlightTimer % 0.6666667f;
						}
					}
				}
				conveyorsMoved = false;
				OnBeginTurn?.Invoke();
			}
		}
	}
}

/*
 * Runs conveyor belts, kite bonuses and click-driven power-ups for the play board.
 * TryMoveConveyors sorts belts into blocked ones, which play "Block" and highlight blockers, and
 * movable ones. Movable belts shift at once under the bot, or through the ConveyorItemMovement
 * task, which waits for a static field and copies animation widget offsets onto cells frame by
 * frame. Only after the animations and any portal transition tasks end does
 * SwapItemsAndPropsOnConveyorBelts move the cell contents. TryHandlePowerUp is polled with the
 * current click; a handler returns Waiting until a press, Failed for a bad target, or Success
 * after scheduling breaks and calling BeginTurn(true).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Source.Game;
using Match.BoardItems;
using Match.Testing;
using static Match.Cell;

namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// Applies the kite's carpet to its landing cell if that cell accepts one, then fires the
		/// kite's bonus from that position. An area bomb spreads carpet if the kite carried one or
		/// the landing cell already has one and accepts bonus carpet. A horizontal or vertical bomb
		/// also schedules the kite's own cell to auto-break almost at once, unless a lock covers
		/// it.
		/// </summary>
		private void ActivateKiteBonus(KiteWithBonus kiteWithBonus)
		{
			var cell = GetCell(kiteWithBonus.Position);
			if (kiteWithBonus.HasCarpet && CanApplyCarpetWithBonus(cell)) {
				ApplyCarpet(cell);
			}
			
			switch (kiteWithBonus.BonusType) {
			case BonusType.AreaBomb:
				Explode(kiteWithBonus.Position, radius: 1, waveSpeed: 0.1f, hasCarpet: kiteWithBonus.HasCarpet || (CanApplyCarpetWithBonus(cell) && cell.HasCarpet));
				break;

			case BonusType.HorizontalBomb:
				FireBombBonus(kiteWithBonus.Position, new IntVector2(1, 0), kiteWithBonus.Kind);
				break;

			case BonusType.VerticalBomb:
				FireBombBonus(kiteWithBonus.Position, new IntVector2(0, 1), kiteWithBonus.Kind);
				break;
			}

			if (kiteWithBonus.BonusType == BonusType.HorizontalBomb || kiteWithBonus.BonusType == BonusType.VerticalBomb) {
				if (!cell.BlockedByLock) {
					cell.AutoBreak(0.0001f);
				}
			}
		}
		
		/// <summary>
		/// Launches one kite per cell from the target finder, passing a count of 3 and a
		/// lock/chain/gummy predicate. It returns the longest launch delay so a caller can wait for
		/// every kite; for delays 0.4, 0.7 and 0.5 it returns 0.7, and with no targets it returns
		/// 0.
		/// </summary>
		private float ActivateBonusesWithKites(IntVector2 source, BonusType bonus, bool hasCarpet)
		{
			var cells = targetFinder.GetTargetsForBonus(bonus, 3, hasCarpet, cell => cell.BlockedByLocksChainsGummy);
			float maxDelay = 0f;
			foreach (var cell in cells) {
				var delay = ActivateBonusWithKite(source, cell.Position, bonus, hasCarpet);
				maxDelay = Mathf.Max(maxDelay, delay);
			}
			return maxDelay;
		}
		
		/// <summary>
		/// Runs once per conveyorsMoved cycle and sets the flag even when no belt moves. Belts
		/// locked by a longboard are skipped and get neither the block animation nor movement.
		/// </summary>
		protected bool TryMoveConveyors()
		{
			if (conveyorsMoved) {
				return false;
			}

			var belts = new List<ConveyorBelt>();
			foreach (var conveyorBelt in ConveyorBelts.Where(b => !b.IsLockedByLongboard())) {
				if (IsConveyorBeltBlocked(conveyorBelt)) {
					if (!Bot.FrameSkipMode) {
						foreach (var conveyor in conveyorBelt.ConveyorChain) {
							conveyor.Graphic.RunAnimation("Block");
							HighlightConveyorBlockers(conveyor);
						}
					}
				} else {
					belts.Add(conveyorBelt);
				}
			}

			var beltsCanMove = belts.Count > 0;
			if (beltsCanMove) {
				// The bot shifts contents synchronously and sets idleSteps the same way the
				// animated task does when it finishes. A human game animates first, and the swap
				// happens at the end of ConveyorItemMovement.
				if (Bot.Running) {
					idleSteps = 2;
					SwapItemsAndPropsOnConveyorBelts(belts);
				} else {
					tasks.Add(ConveyorItemMovement(belts), ConveyorMovementTaskTag);
				}
			}

			conveyorsMoved = true;
			return beltsCanMove;
		}
		
		/// <summary>
		/// The timer counts down only while positive. When it runs out and controls are not locked,
		/// it resets to 6 seconds and plays "Idle" on every conveyor whose default animation is not
		/// already running, so a block or move animation is not cut off.
		/// </summary>
		private void TryRunConveyorIdleAnimation(float delta)
		{
			if (Bot.Running) {
				return;
			}
			if (!Conveyors.Any()) {
				return;
			}
			if (conveyorIdleAnimationTimer > 0f) {
				conveyorIdleAnimationTimer -= delta;
			}
			if (conveyorIdleAnimationTimer > 0f || LockControl()) {
				return;
			}
			conveyorIdleAnimationTimer = 6f;
			foreach (var conveyor in Conveyors) {
				if (conveyor.Graphic != null && !conveyor.Graphic.DefaultAnimation.IsRunning) {
					conveyor.Graphic?.RunAnimation("Idle");
				}
			}
		}
		
		/// <summary>
		/// Visual half of a belt shift. The logical swap runs only at the end, so during the
		/// animation each item still belongs to its old cell and is drawn with a ConveyorOffset.
		/// </summary>
		protected IEnumerator<object> ConveyorItemMovement(List<ConveyorBelt> belts)
		{
			if (belts.Count == 0) {
				yield break;
			}
			yield return Task.WaitWhile(() => !IsFieldStatic() || !IsFieldStatic2() || NeedToWaitBeforeConveyorMovement(belts));
			// The first conveyor's graphic stands in for all of them: if a Block or Idle animation
			// is still playing, the task waits on that widget before starting "Active".
			var conveyorVisualAnimation = belts.First().ConveyorChain[0].Graphic;
			if (conveyorVisualAnimation.DefaultAnimation.IsRunning) {
				yield return conveyorVisualAnimation;
			}

			foreach (var belt in belts) {
				foreach (var conveyor in belt.ConveyorChain) {
					conveyor.Graphic.RunAnimation("Active");
					conveyor.PortalWidget?.RunAnimation("Open");
				}
			}
			The.SoundManager.PlaySound("Conveyor", null, 0f);

			while (true) {
				bool somethingIsMoving = false;
				foreach (var belt in belts) {
					bool hasPortal = IsConveyorBeltHavingPortal(belt);
					// On a belt with a portal, the last conveyor is skipped here;
					// ConveyorPortalTransitionTask moves its content instead.
					var conveyorsCount = hasPortal ? belt.Count - 1 : belt.Count;
					for (int i = 0; i < conveyorsCount; ++i) {
						var conveyor = belt[i];
						var targetWidget = conveyor.Graphic["Target"];
						// While the belt animation plays, the "Target" widget's scale and position
						// drive the cell's content. Subtracting half the graphic size makes the
						// offset relative to the cell centre. For example, with an 80×80 graphic,
						// direction (1,0) and Target at (60,40), the offset is (20,0).
						if (conveyor.Graphic.DefaultAnimation.IsRunning) {
							conveyor.Cell.ConveyorScaleModifier = targetWidget.Scale;
							var direction = belt[i + 1].Cell.Position - belt[i].Cell.Position;
							conveyor.Cell.ConveyorOffset = GetConveyorAnimationOffset(targetWidget, conveyor.Graphic, direction, conveyor.Direction.IsComplexDirection()) - conveyor.Graphic.Size / 2f;
							somethingIsMoving = true;
						}
					}
					// HandledPortalCell makes sure each movement starts only one portal task per
					// belt. It is cleared again after the movement finishes. No task starts unless
					// both end cells have an attached wall.
					if (hasPortal && !belt.HandledPortalCell) {
						belt.HandledPortalCell = true;
						var nextCellInPortal = belt.Last.Cell;
						var conveyorInWallDirection = GetAttachedWallDirection(nextCellInPortal);
						var conveyorOutWallDirection = GetAttachedWallDirection(belt[0].Cell);
						if (conveyorInWallDirection != null && conveyorOutWallDirection != null) {
							tasks.Add(ConveyorPortalTransitionTask(nextCellInPortal, belt[0].Cell, conveyorInWallDirection.Value, conveyorOutWallDirection.Value), ConveyorPortalTransitionTaskTag);
						}
					}
				}
				// The loop ends on the first frame where no conveyor animation is running on any
				// belt.
				if (!somethingIsMoving) {
					break;
				}
				yield return null;
			}

			while (tasks.AnyTagged(ConveyorPortalTransitionTaskTag)) {
				yield return null;
			}

			// Offsets and scales must go back to neutral before the swap. Otherwise the moved
			// items would keep being drawn displaced from their new cells.
			foreach (var belt in belts) {
				foreach (var conveyor in belt.ConveyorChain) {
					conveyor.Cell.ConveyorOffset = Vector2.Zero;
					conveyor.Cell.ConveyorScaleModifier = Vector2.One;
				}
				belt.HandledPortalCell = false;
			}

			idleSteps = 2;
			SwapItemsAndPropsOnConveyorBelts(belts);

			conveyorIdleAnimationTimer = 6f;
		}
		
		/// <summary>
		/// Maps an animation widget's position into board space for the belt's step direction. If
		/// the step lies along the animation's axis (isInverse is not 0), X and Y are used as they
		/// are; otherwise they are exchanged, turning the animation onto the other axis. A negative
		/// step mirrors that coordinate across the widget size. For example, with
		/// isVerticalAnimation false, direction (-1,0), Target.X 20 and Size.X 80, x is -20+80=60,
		/// and y stays Target.Y.
		/// </summary>
		Vector2 GetConveyorAnimationOffset(Widget targetWidget, Widget portalCellAnimation, IntVector2 direction, bool isVerticalAnimation)
		{
			var isInverse = isVerticalAnimation ? direction.Y : direction.X;
			var x = isInverse != 0 ? targetWidget.Position.X : targetWidget.Position.Y;
			if (direction.X == -1) {
				x = -x + portalCellAnimation.Size.X;
			}
			var y = isInverse != 0 ? targetWidget.Position.Y : targetWidget.Position.X;
			if (direction.Y == -1) {
				y = -y + portalCellAnimation.Size.Y;
			}
			return new Vector2(x, y);
		}
		
		/// <summary>
		/// Animates the in-cell's content in two phases while the content logically stays in
		/// inCell. First it sinks into the entry portal, and then it emerges at the exit portal.
		/// The effects play only when the cell holds an item or a blocker.
		/// </summary>
		IEnumerator<object> ConveyorPortalTransitionTask(Cell inCell, Cell outCell, IntVector2 directionIn, IntVector2 directionOut)
		{
			var straightDirectionIn = directionIn;
			var straightDirectionOut = directionOut;

			bool somethingOnConveyor = inCell.blocked != 0 || inCell.Item != null;

			var portalWidget = inCell.Conveyor.PortalWidget;
			var portalCellInAnimation = portalWidget["PortalCellAni"];
			portalCellInAnimation.RunAnimation("PortalIn");
			var placeholderItem = portalCellInAnimation["Placeholder"];
			var initialPos = placeholderItem.Position;
			if (somethingOnConveyor) {
				portalWidget["PortalCellFX"].RunAnimation("InFX");
			}
			while (portalCellInAnimation.DefaultAnimation.IsRunning) {
				inCell.ConveyorScaleModifier = placeholderItem.Scale;
				inCell.ConveyorOffset = GetConveyorAnimationOffset(placeholderItem, portalCellInAnimation, straightDirectionIn, true) - initialPos;
				yield return null;
			}
			inCell.Conveyor.PortalWidget?.RunAnimation("Close");

			// During the second phase, the in-cell's content is drawn at the out-cell. This fixed
			// offset is the distance between the two cell centres, and it is added to the exit
			// animation's offset.
			var fixedOffset = CellCenter(outCell.Position) - CellCenter(inCell.Position);

			portalWidget = outCell.Conveyor.PortalWidget;
			var portalCellOutAnimation = portalWidget["PortalCellAni"];
			portalCellOutAnimation.RunAnimation("PortalOut");
			// The direction is negated so that the exit animation runs mirrored, pointing away
			// from its wall. initialPos is still the entry placeholder's start, which keeps both
			// phases on the same baseline.
			straightDirectionOut *= -1;
			placeholderItem = portalCellOutAnimation["Placeholder"];
			if (somethingOnConveyor) {
				portalWidget["PortalCellFX"].RunAnimation("OutFX");
			}
			while (portalCellOutAnimation.DefaultAnimation.IsRunning) {
				inCell.ConveyorScaleModifier = placeholderItem.Scale;
				inCell.ConveyorOffset = fixedOffset + GetConveyorAnimationOffset(placeholderItem, portalCellOutAnimation, straightDirectionOut, true) - initialPos;
				yield return null;
			}
			outCell.Conveyor.PortalWidget?.RunAnimation("Close");
		}
		
		/// <summary>
		/// Moves every belt's contents forward one index, and the last cell's contents wrap to
		/// index 0. This is done by swapping adjacent cells from the back. For A,B,C,D: swapping
		/// 2↔1 gives A,C,B,D, then 1↔0 gives C,A,B,D, and the final 0↔3 gives D,A,B,C. Items,
		/// blockers and regenerateCount move together, and each touched cell's state resets to
		/// None. A two-cell belt skips the loop and only swaps its ends.
		/// </summary>
		protected void SwapItemsAndPropsOnConveyorBelts(List<ConveyorBelt> belts) {
			foreach (var belt in belts) {
				var lastCell = belt.Last.Cell;
				for (int j = belt.Count - 2; j > 0; --j) {
					var destCell = belt[j].Cell;
					var sourceCell = belt[j - 1].Cell;
					destCell.state = sourceCell.state = CellState.None;
					SwapItems(belt[j].Cell, belt[j - 1].Cell);
					SwapBlocked(belt[j].Cell, belt[j - 1].Cell);
					(destCell.regenerateCount, sourceCell.regenerateCount) = (sourceCell.regenerateCount, destCell.regenerateCount);
				}
				belt[0].Cell.state = lastCell.state = CellState.None;
				SwapItems(belt[0].Cell, lastCell);
				SwapBlocked(belt[0].Cell, lastCell);
				(belt[0].Cell.regenerateCount, lastCell.regenerateCount) = (lastCell.regenerateCount, belt[0].Cell.regenerateCount);
			}
		}
		
		/// <summary>
		/// A belt is blocked by any live match-around item or baking mold on it. In frame-skip
		/// mode, a mold blocks even while it is dying. After these checks, wall blocking is tested.
		/// </summary>
		public bool IsConveyorBeltBlocked(ConveyorBelt belt) {
			for (int i = 0; i < belt.Count; i++) {
				var cell = belt[i].Cell;
				if ((cell.IsMatchAround && !cell.MatchAroundItem.IsDying) || (cell.IsBakingMold && (Bot.FrameSkipMode || !cell.BakingMold.IsDying))) {
					return true;
				}
			}
			return IsConveyorBeltBlockedByWall(belt);
		}
		
		/// <summary>
		/// Returns true for conditions that should delay movement rather than block it. These are
		/// pending mold removal or flash tasks, nonzero idleSteps, a match-around item that is
		/// dying, or a lock with keys still flying toward it.
		/// </summary>
		private bool NeedToWaitBeforeConveyorMovement(List<ConveyorBelt> belts)
		{
			if (tasks.AnyTagged(BakingMoldRemovalTaskTag) || tasks.AnyTagged(FlashTaskTag)) {
				return true;
			}
			
			if (idleSteps != 0) {
				return true;
			}
			
			foreach (var belt in belts) {
				foreach (var conveyor in belt.ConveyorChain) {
					var cell = conveyor.Cell;
					if (cell != null) {
						if (cell.IsMatchAround && cell.MatchAroundItem.IsDying) {
							return true;
						}
						if (cell.BlockedByLock && cell.incomingKeys > 0) {
							return true;
						}
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Scans the whole board for the first and last cells of portal belts. The first cell gets
		/// a "ConveyorTeleportOut" widget and the last a "ConveyorTeleportIn" widget. An existing
		/// PortalWidget is reused; otherwise a clone is made, and the clone is only kept if the
		/// cell has an attached wall.
		/// </summary>
		public void ShowOrUpdateConveyorPortalsPositions()
		{
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = GetCellSafe(x, y);
					if (cell?.Conveyor != null && IsConveyorBeltHavingPortal(cell.Conveyor.Belt)) {
						if (cell.Conveyor.Belt[0].Cell == cell || cell.Conveyor.Belt.Last.Cell == cell) {
							var portalAnimationName = (cell == cell.Conveyor.Belt[0].Cell) ? "ConveyorTeleportOut" : "ConveyorTeleportIn";
							var wallPosition = GetAttachedWallDirection(cell);
							Widget portal = cell.Conveyor.PortalWidget ?? (Widget)BoardAnimsFrame[portalAnimationName].Clone();
							if (portal != null && wallPosition != null) {
								// The portal sits half a cell from the cell centre toward its wall
								// and is rotated from the wall direction less 90 degrees. "Start"
								// runs again on each call, including for reused widgets.
								portal.Position = CellCenter(x, y) + wallPosition.Value.ToVector2() * 0.5f * CellSize;
								portal.Rotation = (wallPosition.Value.ToDirection().ToAngleDeg() - 90);
								portal.RunAnimation("Start");
								cell.Conveyor.PortalWidget = portal;
							}
						}
						if (cell.Conveyor.PortalWidget != null) {
							// Portals hide while a longboard locks their cell and show again on
							// the next call after it is released.
							cell.Conveyor.PortalWidget.Visible = !cell.isLockedByLongboard;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Shows why one conveyor cannot move. The direction is taken from this conveyor to the
		/// next one in the chain. A wall gets a wall highlight, a live match-around item plays its
		/// own "Highlight", and a live baking mold gets a cell highlight.
		/// </summary>
		private void HighlightConveyorBlockers(Conveyor conveyor)
		{
			Widget highlight = null;
			var position = conveyor.Cell;
			var belt = conveyor.Belt;
			var conveyorIndex = belt.ConveyorChain.IndexOf(conveyor);
			var direction = belt[conveyorIndex + 1].Cell.Position - conveyor.Cell.Position;

			if (IsConveyorBlockedByWall(conveyor, direction)) {
				var wallLocationDirection = direction.ToDirection();
				var isHorizontalWall = wallLocationDirection == Direction.Down || wallLocationDirection == Direction.Up;
				var positionShift = IntVector2.Zero;
				// Only Up and Left walls shift the highlight back one cell. The others are placed
				// on this cell's far edge by the +1 in the position formula.
				switch (wallLocationDirection) {
				case Direction.Up: positionShift = IntVector2.Up; break;
				case Direction.Left: positionShift = IntVector2.Left; break;
				}
				highlight = ((Widget)Blueprints["WallHighlight" + (isHorizontalWall ? "_Hor" : "_Ver")]).DeepCloneFast();
				var highlightPosition = isHorizontalWall ?
					new Vector2((position.Position.X + positionShift.X), (position.Position.Y + 1 + positionShift.Y)) * CellSize + new Vector2(1, -8) :
					new Vector2((position.Position.X + 1 + positionShift.X), (position.Position.Y + positionShift.Y)) * CellSize + new Vector2(-9, 2);
				highlight.Position = highlightPosition;	
			}
			
			if (position.IsMatchAround && !position.MatchAroundItem.IsDying) {
				position.MatchAroundItem.Visual.RunAnimation("Ani", "Highlight");
			}
			// When both a wall and a mold apply, this assignment replaces the wall highlight, so
			// only the mold highlight is added.
			if (position.IsBakingMold && !position.BakingMold.IsDying) {
				highlight = ((Widget)Blueprints["ObstacleCellHighlight"]).DeepCloneFast();
				highlight.Position = CellCenter(position.Position);
			}
			if (highlight != null) {
				conveyorHighlightsContainer.AddNode(highlight);
				highlight.RunAnimation("Ani");
				// Each highlight removes and disposes itself when its animation stops, so nothing
				// else has to track it.
				highlight.AnimationStopped += () => {
					highlight.UnlinkAndDispose();
				};
			}
		}
		
		public void SwitchToFrameInputSource()
		{
			Input = new PlayBoardInputSource(hdl.Input);
		}

		public void SwitchToMouseSimulatorInputSource()
		{
			Input = MouseSimulator.Instance;
		}
		
		/// <summary>
		/// Dispatches a press to the handler for the active power-up. ExtraTime, BombFreeze and
		/// FrozenTime need only a click on any valid cell to activate. An unknown type keeps
		/// Waiting. Most handlers read the mouseCell field rather than this parameter; Stripes
		/// takes only its X.
		/// </summary>
		private PowerUpApplyingResult TryHandlePowerUp(PowerUpType powerUpType, IntVector2 mouseCell)
		{
			switch (powerUpType) {
			case PowerUpType.Shovel:
				return TryHandleShovelPowerUp();
			case PowerUpType.Waterfall:
				return TryHandleWaterfallPowerUp();
			case PowerUpType.Stripes:
				return TryHandleStripesPowerUp(mouseCell.X);
			case PowerUpType.Wind:
				return TryHandleWindPowerUp();
			case PowerUpType.ColorBomb:
				return TryHandleColorBombPowerUp();
			case PowerUpType.Oasis:
				return TryHandleOasisPowerUp();
			case PowerUpType.Earthquake:
				return TryHandleEarthquakePowerUp();
			case PowerUpType.Sunshine:
				return TryHandleSunshinePowerUp();
			case PowerUpType.SonicWave:
				return TryHandleSonicWavePowerUp();
			case PowerUpType.Shuffle:
				return TryHandleShufflePowerUp();
			case PowerUpType.Cloud:
				return TryHandleCloudPowerUp();
			case PowerUpType.ExtraTime:
			case PowerUpType.BombFreeze:
			case PowerUpType.FrozenTime:
				selectedCell = InvalidCell;
				mouseHold = false;
				if (Input.WasMousePressed()) {
					if (IsValidCell(mouseCell)) {
						PowerUpMode = null;
						PowerUpActivated.SafeInvoke(mouseCell);
						return PowerUpApplyingResult.Success;
					} else {
						return PowerUpApplyingResult.Failed;
					}
				} else {
					return PowerUpApplyingResult.Waiting;
				}
			default:
				return PowerUpApplyingResult.Waiting;
			}
		}
		
		/// <summary>
		/// Like the other handlers, it clears selectedCell and mouseHold so a normal swap cannot
		/// begin while the power-up is active.
		/// </summary>
		private PowerUpApplyingResult TryHandleShovelPowerUp()
		{
			selectedCell = InvalidCell;
			mouseHold = false;
			if (Input.WasMousePressed()) {
				if (CanApplyShovelTo(mouseCell)) {
					var cell = GetCell(mouseCell);
					HitCellWithShovel(cell);
					return PowerUpApplyingResult.Success;
				} else {
					return PowerUpApplyingResult.Failed;
				}
			} else {
				return PowerUpApplyingResult.Waiting;
			}
		}

		/// <summary>
		/// The actual hit is deferred to the effect's "Hit" marker. shouldWaitPowerUp stays true
		/// until then. The effect position and the activation event use the mouseCell field, not
		/// cell.Position.
		/// </summary>
		public void HitCellWithShovel(Cell cell)
		{
			PowerUpMode = null;
			PowerUpActivated?.Invoke(mouseCell);
			shouldWaitPowerUp = true;
			var overlaysForShovel = overlays;
			// A cell blocked by a walker gets the effect in walkersContainer instead of the
			// general overlays.
			if (cell.blocked == (int)BlockType.Walker) {
				overlaysForShovel = walkersContainer;
			}
			var anim = FireEffect("ShovelActGroup", CellCenter(mouseCell), "Start", overlaysForShovel);
			Marker marker;
			// "Shake" is optional, but "Hit" is looked up directly and must exist on the
			// animation. Each action clears itself so it runs only once.
			if (anim.DefaultAnimation.Markers.TryFind("Shake", out marker)) {
				marker.CustomAction = () => {
					foreach (var neighbour in GetCellNeighbours(cell)) {
						ShakeCell(cell.Position, neighbour.Position);
					}
					marker.CustomAction = null;
				};
			}
			var hitMarker = anim.DefaultAnimation.Markers["Hit"];
			hitMarker.CustomAction = () => {
				if (cell.Item != null && cell.Item.kind != ItemKind.Cornerstone) {
					// A bonus fires only when the item is not in ice and has no chain level. The
					// item then dies unless it is a cornerstone, and the cell breaks either way.
					if (cell.Item.bonus != BonusType.None && !cell.IsIce && cell.GetChainLevel() < 1) {
						FireBonus(cell.Position);
					}
					Die(cell, BreakType.Shovel);
				}
				BreakCell(cell.Position.X, cell.Position.Y, true, BreakType.Shovel);
				cell.lockedFromFallingTimer = 0.7f;
				BeginTurn(true);
				shouldWaitPowerUp = false;
				hitMarker.CustomAction = null;
			};
		}

		/// <summary>
		/// The local IsValidCell shadows the board method: only a cell with an item can shake. The
		/// force points from the item toward the source cell centre, scaled by forceMultiplier.
		/// </summary>
		private void ShakeCell(IntVector2 forceSource, IntVector2 target, float forceMultiplier = 1, float shakeTime = 0.2f)
		{
			bool IsValidCell(Cell cell) => cell != null && cell.Item != null;
			var cellTarget = GetCellSafe(target);
			var cellSource = GetCellSafe(forceSource);
			if (IsValidCell(cellTarget) && !cellTarget.isLockedByLongboard) {
				var item = cellTarget.Item;
				item.shakeEffectForce = (CellCenter(cellSource.Position) - item.position) * forceMultiplier;
				item.shakeEffectTimer = shakeTime;
			}
		}

		/// <summary>
		/// Yields the 3×3 block around the cell, the cell included, and skips null or off-board
		/// positions. That gives up to 9 cells.
		/// </summary>
		private IEnumerable<Cell> GetCellNeighbours(Cell cell)
		{
			for (var x = cell.Position.X - 1; x <= cell.Position.X + 1; x++) {
				for (var y = cell.Position.Y - 1; y <= cell.Position.Y + 1; y++) {
					var neighbourCell = GetCellSafe(x, y);
					if (neighbourCell != null) {
						yield return neighbourCell;
					}
				}
			}
		}

		private PowerUpApplyingResult TryHandleWaterfallPowerUp()
		{
			selectedCell = InvalidCell;
			mouseHold = false;
			if (Input.WasMousePressed()) {
				if (IsValidCell(mouseCell) && !GetCell(mouseCell).BlockedByLock) {
					PowerUpMode = null;
					PowerUpActivated?.Invoke(mouseCell);
					var x = mouseCell.X;
					bool prevCellHasCarpet = false;
					// Breaks the clicked column from top to bottom, 0.1 s per row: row 0 at 0.1 s
					// and row 3 at 0.4 s. Every cell is held from falling for the same
					// 0.2+height·0.1 s. For height 9 that is 1.1 s, which is longer than the last
					// break at 0.9 s, so nothing refills mid-sweep.
					for (int y = 0; y < height; y++) {
						var cell = cells[x, y];
						// Carpet is carried down from a carpeted cell to later cells without
						// carpet. The carry stops at a locked cell or one whose blocker carpet
						// spreaders cannot crush.
						if (cell != null && prevCellHasCarpet && (!carpetSpreadersCrushableObstacles.Contains(cell.blocked) || cell.BlockedByLock)) {
							prevCellHasCarpet = false;
						}
						if (cell != null && !cell.isLockedByLongboard && !cell.BlockedByLock) {
							cell.autoBreakTimer = 0.1f + y * 0.1f;
							cell.autoBreakAttribute = BreakType.Waterfall;
							cell.lockedFromFallingTimer = 0.2f + height * 0.1f;
							if (cell.HasCarpet) {
								prevCellHasCarpet = true;
							} else {
								cell.AutoBreakWithCarpet = prevCellHasCarpet;
							}
						}
					}
					IntVector2 boardRight;
					IntVector2 boardLeft;
					if (CalcBoardMaxMins(out boardLeft, out boardRight)) {
						var fx = CellCenter(mouseCell);
						// The effect keeps the clicked column's X but is centred vertically on the
						// board.
						fx.Y = (CellCenter(boardLeft) + CellCenter(boardRight)).Y / 2;
						FireEffect("WaterfallFX", fx);
					}
					BeginTurn(true);
					return PowerUpApplyingResult.Success;
				} else {
					return PowerUpApplyingResult.Failed;
				}
			} else {
				return PowerUpApplyingResult.Waiting;
			}
		}
		
		private PowerUpApplyingResult TryHandleStripesPowerUp(int mouseX)
		{
			selectedCell = InvalidCell;
			mouseHold = false;
			// Releasing before dragging to another cell cancels the selection and returns Failed.
			if (Input.WasMouseReleased()) {
				if (IsValidCell(stripesSelectedCell)) {
					anims["PaintStripes"].RunAnimation("Hide");
				}
				stripesSelectedCell = InvalidCell;
				return PowerUpApplyingResult.Failed;
			}
			if (IsValidCell(stripesSelectedCell) && mouseCell != stripesSelectedCell) {
				// Dragging within the same column makes a vertical stripe; any other target cell
				// makes a horizontal one.
				var bonusType = mouseX == stripesSelectedCell.X ? BonusType.VerticalBomb : BonusType.HorizontalBomb;
				var cell = GetCell(stripesSelectedCell);
				// Eligibility is checked again at drag time. Both branches return Success, but
				// only the valid branch clears PowerUpMode and adds the bonus.
				if (cell.isSqueezed || cell.BlockedByLock || 
					!(cell.blocked == (int)BlockType.Normal || cell.BlockedByChain) || cell.Item == null || cell.Item.kind < 0 || cell.Item.bonus != BonusType.None)
				{
					anims["PaintStripes"].RunAnimation("Hide");

				}
				else
				{
					PowerUpMode = null;
					PowerUpActivated?.Invoke(InvalidCell);
					cell.Item.bonus = bonusType;
					cell.Item.bonusHighlightTimer = 1;
					OnBonusSpawned?.Invoke(cell.Item);
					anims["PaintStripes"].RunAnimation(bonusType == BonusType.VerticalBomb ? "HideVert" : "HideHoriz");
				}
				stripesSelectedCell = InvalidCell;
				return PowerUpApplyingResult.Success;
			} else if (Input.WasMousePressed()) {
				if (CanApplyStripesTo(mouseCell)) {
					stripesSelectedCell = mouseCell;
					anims["PaintStripes"].Position = CellCenter(stripesSelectedCell);
					anims["PaintStripes"].RunAnimation("Show");
					return PowerUpApplyingResult.Waiting;
				} else {
					return PowerUpApplyingResult.Failed;
				}
			} else {
				return PowerUpApplyingResult.Waiting;
			}
		}
		
		private PowerUpApplyingResult TryHandleWindPowerUp()
		{
			selectedCell = InvalidCell;
			mouseHold = false;
			if (Input.WasMousePressed()) {
				// The first valid click selects a cell and returns Waiting. A second valid click
				// swaps the two items if the cell differs, or deselects if it is the same cell,
				// and returns Success in both cases. An invalid click returns Failed and keeps the
				// selection.
				if (CanSwapWithCrane(mouseCell)) {
					if (IsValidCell(windSelectedCell)) {
						if (windSelectedCell != mouseCell) {
							PowerUpMode = null;
							PowerUpActivated?.Invoke(InvalidCell);
							SwapItems(windSelectedCell, mouseCell);
							var selectedS = GetCell(windSelectedCell);
							var selectedD = GetCell(mouseCell);
							// After SwapItems, each cell holds the other's item. An item leaving a
							// carpeted cell therefore spreads carpet into the cell it now sits in.
							if (selectedS.HasCarpet) {
								selectedD.Item.IsSpreadingCarpet = true;
							}
							if (selectedD.HasCarpet) {
								selectedS.Item.IsSpreadingCarpet = true;
							}
							StartFlyingEffect(windSelectedCell, mouseCell);
							StartFlyingEffect(mouseCell, windSelectedCell);
							The.SoundManager.PlaySound("WindBonus", null, 0f);
							windSelectedCell = InvalidCell;
							BeginTurn(true);
						}
						OnWindPowerUpFirstCellDeselected?.Invoke();
						windSelectedCell = InvalidCell;
						anims["CraneSelection"].RunAnimation("Stop");
						return PowerUpApplyingResult.Success;
					} else {
						windSelectedCell = mouseCell;
						var craneAnimation = anims["CraneSelection"];
						craneAnimation.Position = CellCenter(mouseCell);
						craneAnimation.RunAnimation("Start");
						The.SoundManager.PlaySound("ButtonClick", null, 0f);
						OnWindPowerUpFirstCellSelected?.Invoke(windSelectedCell);
						return PowerUpApplyingResult.Waiting;
					}
				} else {
					return PowerUpApplyingResult.Failed;
				}
			} else {
				return PowerUpApplyingResult.Waiting;
			}
		}
		
		private PowerUpApplyingResult TryHandleColorBombPowerUp()
		{
			selectedCell = InvalidCell;
			mouseHold = false;
			if (Input.WasMousePressed()) {
				if (CanApplyColorBombTo(mouseCell)) {
					PowerUpMode = null;
					PowerUpActivated?.Invoke(mouseCell);
					var cell = GetCell(mouseCell);
					// A blocker bomb counts as its basis kind and is recorded as
					// prioritizedBlockerBomb. If the clicked item is trash, every trash item
					// breaks as well.
					var kind = cell.Item.kind;
					if (kind == ItemKind.BlockerBomb) {
						kind = cell.Item.blockerBombBasisItemKind;
						prioritizedBlockerBomb = cell.Item;
					}
					var hasCarpet = cell.HasCarpet;
					bool crushTrash = cell.Item.IsTrash;
					for (int x = 0; x < width; x++) {
						for (int y = 0; y < height; y++) {
							var destCell = cells[x, y];
							// Only idle cells (state None) that are not under a longboard or lock
							// are scheduled.
							if (destCell != null && destCell.state == CellState.None && destCell.Item != null && !destCell.isLockedByLongboard && !destCell.BlockedByLock && (destCell.Item.kind == kind || (crushTrash && destCell.Item.IsTrash))) {
								// Break delays are random between 0.1 and 0.5 s from the logic
								// RNG. The falling lock of 0.5+DieTime covers the latest of them.
								destCell.autoBreakTimer = Mathf.RandomFloat(Toolbox.LogicRng, 0.1f, 0.5f);
								destCell.autoBreakAttribute = BreakType.ColorBomb;
								destCell.lockedFromFallingTimer = 0.5f + DieTime;
								destCell.Item.destroyTrashLevel = 3;
								destCell.AutoBreakWithCarpet = hasCarpet;
							}
						}
					}
					The.SoundManager.PlaySound("ColorBomb", null, 0f);
					BeginTurn(true);
					return PowerUpApplyingResult.Success;
				} else {
					return PowerUpApplyingResult.Failed;
				}
			} else {
				return PowerUpApplyingResult.Waiting;
			}
		}
		
		private PowerUpApplyingResult TryHandleOasisPowerUp()
		{
			selectedCell = InvalidCell;
			mouseHold = false;
			if (Input.WasMousePressed()) {
				// Unlike the shovel, Oasis breaks at once, without an animation marker. Any bonus
				// fires before the item dies, and the cell is locked from falling for 0.7 s.
				if (CanApplyOasisTo(mouseCell)) {
					PowerUpMode = null;
					PowerUpActivated?.Invoke(mouseCell);
					var cell = GetCell(mouseCell);
					if (cell.Item != null) {
						if (cell.Item.bonus != BonusType.None) {
							FireBonus(mouseCell);
						}
						Die(cell, BreakType.Default);
					}
					BreakCell(mouseCell.X, mouseCell.Y, true, BreakType.Oasis);
					cell.lockedFromFallingTimer = 0.7f;
					FireEffect("OasisFX", CellCenter(mouseCell));
					BeginTurn(true);
					return PowerUpApplyingResult.Success;
				} else {
					return PowerUpApplyingResult.Failed;
				}
			} else {
				return PowerUpApplyingResult.Waiting;
			}
		}
	}
}

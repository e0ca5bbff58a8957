/*
 * Runs the board's per-frame update and its layered render hooks, and decides where each power-up
 * may be applied. OnUpdate maps the pointer to a cell and sends input either to power-up handling
 * or to swap selection. It then advances tasks, item dropping, tornados, waves, match tips, queued
 * one-shot sounds, break animations and projectiles, and clears input state last. The render
 * overrides split projectiles into passes by UnderMarbles, OverMarbleAnims and kite-generator
 * source, batching each pass through the shared renderChain. Blocker bombs fill through a
 * coroutine that flies a marble to the blocker and triggers the blast once capacity is reached.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Overlay.Modes;

namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// Coroutine that yields 0 once per frame. The flight animation is skipped in bot
		/// frame-skip mode, so the count still goes up at once.
		/// </summary>
		IEnumerator<object> CollectBlockerBombItemTask(Item blocker, Item item)
		{
			var flying = (Widget)BoardAnimsFrame[$"BlockerBombMarbleFly"].Clone();
			var spline = flying["Spline"];
			var start = spline.Find<SplinePoint>("Start");
			var end = spline.Find<SplinePoint>("End");
			flying.PushToNode(overlays);
			flying.Position = Vector2.Zero;
			start.Position = item.position / spline.Size;
			TexturizeMarble(flying, GetMarbleSprite(item.kind));
			if (!Testing.Bot.FrameSkipMode) {
				flying.RunAnimation("Fly");
				// The end point is refreshed on every frame because the blocker can move while the
				// marble is in flight.
				while (flying.DefaultAnimation.IsRunning) {
					end.Position = blocker.position / spline.Size;
					yield return 0;
				}
			}
			blocker.blockerBombCollectedItems++;
			// The fill is collected divided by capacity. For example, 3 of 5 gives 0.6.
			Toolbox.SetProgressBar(blocker.widget["FillGroup"], "Start", "End", blocker.blockerBombCollectedItems / (double)BlockerBombCapacity);
			flying.UnlinkAndDispose();
			// The equality test means the blast sequence starts once, on the item that fills the
			// bomb.
			if (blocker.blockerBombCollectedItems == BlockerBombCapacity) {
				blockerBombs.Remove(blocker);
				// The blast waits until the blocker has stopped falling, so it does not start
				// mid-drop.
				while (blocker.cell.state == CellState.Falling) {
					yield return 0;
				}
				var startTime = blocker.widget.DefaultAnimation.Markers["Active"].Time;
				var blastTime = blocker.widget.DefaultAnimation.Markers["Blast"].Time;
				// Marker times are in milliseconds. For example, Active at 200 and Blast at 700
				// lock the cell from falling for 0.5 s.
				blocker.cell.lockedFromFallingTimer = (float)((blastTime - startTime) / 1000.0);
				blocker.cell.state = CellState.Dying;
				// The widget is reparented into the top container so the blast animation draws
				// above the board.
				blocker.widget.Unlink();
				topBlockerBombsContainer.AddNode(blocker.widget);
				blocker.widget.RunAnimation($"Active");
				DestroyBlockerBombChain(blocker, blocker.cell.GetChainLevel(), true);
				Action markerAction = () => {
					// A cell already in DyingSpecial skips the cross-shaped bomb fire, but its key
					// and the blast callbacks still run.
					if (blocker.cell.state != CellState.DyingSpecial) {
						blocker.blockerBombBlast = true;
						FireBombBonus(GetCellCoords(blocker), new IntVector2(0, 1), null, false);
						FireBombBonus(GetCellCoords(blocker), new IntVector2(1, 0), null, false);
					}
					if (blocker.hasKey) {
						LaunchKey(blocker.cell);
					}
					AfterBlockerBombBlast.SafeInvoke();
					BlockerBombsDestroyed++;
				};
				// In testing there is no animation to reach the Blast marker, so the action runs
				// immediately.
				if (!IsTesting) {
					var marker = blocker.widget.DefaultAnimation.Markers["Blast"];
					marker.CustomAction += markerAction;
				} else {
					markerAction();
				}
			}
		}

		public void SpawnTornado()
		{
			// Tries the default placement first, then GetPosForTornado(false). If both are
			// invalid, no tornado spawns.
			var pos = GetPosForTornado();
			if (!IsValidCell(pos)) {
				pos = GetPosForTornado(false);
				if (!IsValidCell(pos)) {
					return;
				}
			}
			var tornado = new Tornado();
			tornado.currentCell = pos;
			tornado.previousCell = InvalidCell;
			tornado.widget = BoardAnimsFrame.FindNode("Tornado").DeepCloneFast() as Widget;
			tornado.widget.Position = CellCenter(pos);
			tornado.widget.RunAnimation("Run");
			overlays.AddNode(tornado.widget);
			tornados.Add(tornado);
			var cell = cells[pos.X, pos.Y];
			// The cell is blocked for tornados with value 2, the same value used when a moving
			// tornado lands in OnUpdate.
			cell.blockedByTornado = 2;
			BreakCellHelper(tornado.currentCell.X, tornado.currentCell.Y, bonus: true, attribute: BreakType.Tornado);
			if (cell.Item != null) {
				Die(cell, BreakType.Tornado);
			}
		}

		protected override void OnAfterBoardRendered()
		{
			if (IsValidCell(selectedCell)) {
				var color = Color4.White;
				// Widget opacity is turned into alpha. For example, 0.5 gives 127, and the clamp
				// keeps the value within byte range.
				color.A = (byte)Mathf.Clamp(hdl.Opacity * 255f, 0, 255);
				RendererWrapper.Current.DrawSprite(selectionSprite, color, CellSize * selectedCell, CellSize);
			}
			// Break animations and under-marble projectiles are gathered into renderChain and
			// drawn in one call. The chain is then cleared so the next pass starts empty.
			if (breakAnims.Any() || projectiles.Any(p => p.UnderMarbles)) {
				RendererWrapper.Current.PushState(RenderState.Transform1 | RenderState.Transform2);
				RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;

				foreach (var b in breakAnims) {
					b.AddToRenderChain(renderChain);
				}

				foreach (var p in projectiles) {
					// Kite-generator projectiles are left out here because
					// RenderKiteGeneratorProjectiles draws them in OnAfterPostRender.
					if (p.UnderMarbles && p.Source != KiteSource.KiteGenerator) {
						p.AddToRenderChain(renderChain);
					}
				}

				RendererWrapper.Current.DrawRenderChain(renderChain);
				renderChain.Clear();
				RendererWrapper.Current.PopState();

				// Blending is set back to Alpha after the pop so later board drawing starts from a
				// known mode.
				RendererWrapper.Current.Blending = Blending.Alpha;
			}
		}

		void RenderProjectilesAfterMarbleAnims()
		{
			// This pass draws the above-marble projectiles flagged OverMarbleAnims. The rest of
			// that group were drawn in OnAfterDesertRendered.
			if (projectiles.Any(p => !p.UnderMarbles && p.Source != KiteSource.KiteGenerator)) {
				RendererWrapper.Current.PushState(RenderState.Transform1 | RenderState.Transform2);
				RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;

				foreach (var p in projectiles) {
					if (!p.UnderMarbles && p.OverMarbleAnims) {
						p.AddToRenderChain(renderChain);
					}
				}

				RendererWrapper.Current.DrawRenderChain(renderChain);
				renderChain.Clear();
				RendererWrapper.Current.PopState();

				RendererWrapper.Current.Blending = Blending.Alpha;
			}

			// The base desert hook is called again here with Opaque blending inside a pushed
			// blending state, so the blend mode is restored afterwards.
			RendererWrapper.Current.PushState(RenderState.Blending);
			RendererWrapper.Current.Blending = Blending.Opaque;
			base.OnAfterDesertRendered();
			RendererWrapper.Current.PopState();
		}

		protected override void OnAfterPostRender()
		{
			// The draw order is scores, then kite-generator projectiles, then the projectiles
			// drawn over marble animations.
			DrawScores();
			RenderKiteGeneratorProjectiles();
			RenderProjectilesAfterMarbleAnims();
		}

		protected override void OnAfterItemsRendered()
		{
			var qaMode = Toolbox.QAEnvironment();
			// Debug lines for matches and found moves are drawn only in the QA environment, and
			// before the base item overlay.
			if (qaMode) {
				DrawMatchEntries();
				DrawFoundMoves();
			}
			base.OnAfterItemsRendered();
		}

		void DrawFoundMoves()
		{
			// Drawn only while the board-highlights debug overlay mode is active.
			if (foundMoves == null || !(The.Application.DebugOverlayManager.CurrentMode is GameScreenBoardHighlights)) {
				return;
			}
			foreach (var fm in foundMoves) {
				const float offset = 3f;
				var leftTop = fm.leftTop;
				// A horizontal move pairs a cell with its right neighbour, and a vertical move
				// pairs it with the cell below. Each endpoint is moved 3 units toward the other so
				// neighbouring lines do not meet.
				var rightBottom = fm.horizontal ? (leftTop + IntVector2.Right) : (leftTop + IntVector2.Down);
				Vector2 p1, p2;
				if (fm.horizontal) {
					p1 = CellCenter(leftTop) + Vector2.Right * offset;
					p2 = CellCenter(rightBottom) + Vector2.Left * offset;
				} else {
					p1 = CellCenter(leftTop) + Vector2.Down * offset;
					p2 = CellCenter(rightBottom) + Vector2.Up * offset;
				}
				RendererWrapper.Current.DrawLine(p1, p2, Color4.Green, 8);
			}
		}

		void DrawMatchEntries()
		{
			// Matches are shown five per page, and DebugHighlightMatchesGroup chooses the page.
			const int matchesPerPage = 5;
			if (DebugHighlightMatchesList == null || !(The.Application.DebugOverlayManager.CurrentMode is GameScreenModelHighlights)) {
				return;
			}
			// For example, 12 entries give a last page of 2, which shows entries 10 and 11. With
			// exactly 10 entries, page 2 draws nothing.
			var lastGroupIndex = DebugHighlightMatchesList.Count / matchesPerPage;
			DebugHighlightMatchesGroup = Mathf.Clamp(DebugHighlightMatchesGroup, 0, lastGroupIndex);
			var upTo = matchesPerPage * (DebugHighlightMatchesGroup + 1);
			var startFrom = matchesPerPage * DebugHighlightMatchesGroup;
			for (var i = startFrom; i < DebugHighlightMatchesList.Count && i < upTo; ++i) {
				var solution = DebugHighlightMatchesList[i];
				var lst = solution?.MatchEntry?.Match?.ToList();
				if (lst == null || lst.Count == 0) {
					continue;
				}
				// Red segments join the matched cells in order, and a green line joins the swap
				// cell to its swap target.
				for (var j = 1; j < lst.Count; ++j) {
					var p0 = CellCenter(lst[j - 1]);
					var p1 = CellCenter(lst[j]);
					RendererWrapper.Current.DrawLine(p0, p1, Color4.Red, 8f);
				}
				var start = CellCenter(solution.MatchEntry.SwapCellPos);
				var end = CellCenter(solution.SwapPos);
				RendererWrapper.Current.DrawLine(start, end, Color4.Green, 8f);
			}
		}

		protected override void OnAfterDesertRendered()
		{
			// Projectiles above marbles that are not flagged OverMarbleAnims are drawn here, under
			// the marble animations. The flagged ones wait for RenderProjectilesAfterMarbleAnims.
			if (projectiles.Any(p => !p.UnderMarbles && p.Source != KiteSource.KiteGenerator)) {
				RendererWrapper.Current.PushState(RenderState.Transform1 | RenderState.Transform2);
				RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;

				foreach (var p in projectiles) {
					if (!p.UnderMarbles && !p.OverMarbleAnims) {
						p.AddToRenderChain(renderChain);
					}
				}

				RendererWrapper.Current.DrawRenderChain(renderChain);
				renderChain.Clear();
				RendererWrapper.Current.PopState();

				RendererWrapper.Current.Blending = Blending.Alpha;
			}

			RendererWrapper.Current.PushState(RenderState.Blending);
			RendererWrapper.Current.Blending = Blending.Opaque;
			base.OnAfterDesertRendered();
			RendererWrapper.Current.PopState();
		}

		public bool CanSwapWithCrane(IntVector2 pos)
		{
			// Cells that are path targets can never be picked by the crane.
			if (!IsValidCell(pos) || IsPathTarget(pos)) {
				return false;
			}
			var hasBonusTutorCheats = false;
			// In the wind tutorial, only unblocked, non-ice, unlocked cornerstones and the fixed
			// cells (4..7, 7) are allowed, on top of the normal checks.
			if (UglyWindTutorKludge) {
				var possiblePos = EnumerateCells()
					.Where(c => c.Item != null && c.Item.kind == ItemKind.Cornerstone && !c.IsIce && c.blocked == 0 && !c.BlockedByLock)
					.Select(c => c.Position);
				foreach (var p in possiblePos.Concat(new IntVector2[] { new IntVector2(4, 7), new IntVector2(5, 7), new IntVector2(6, 7), new IntVector2(7, 7) })) {
					if (p == pos) {
						hasBonusTutorCheats = true;
						break;
					}
				}
			}
			var cell = GetCell(pos);
			// The normal rule is that the cell holds an item and is neither blocked nor locked.
			return cell.Item != null && cell.blocked == 0 && !cell.BlockedByLock && (!UglyWindTutorKludge || hasBonusTutorCheats);
		}

		void StartFlyingEffect(IntVector2 from, IntVector2 to)
		{
			var cell = GetCell(to);
			cell.state = CellState.FlyingTo;
			cell.timer = 0;
			// The offset points from the destination back to the source. For example, moving from
			// (0,0) to (2,0) with 100-unit cells gives (-200,0), and the trace's rotation comes
			// from the negated offset, 0°.
			cell.flyingOffset = CellCenter(from) - CellCenter(to);
			var e = FireEffect("WindTrace", CellCenter(from));
			e.Rotation = (-cell.flyingOffset).Atan2Deg;
			// Any earlier wind particle emitter is unlinked before a new one is attached. The
			// destination cell must already hold an item.
			if (cell.Item.windEffect != null) {
				cell.Item.windEffect.Unlink();
			}
			cell.Item.windEffect = BoardAnimsFrame.FindNode("WindLeaves").DeepCloneFast() as ParticleEmitter;
			overlays.AddNode(cell.Item.windEffect);
		}

		/// <summary>
		/// Sets up the same fly-in state as StartFlyingEffect but with no trace or leaves, for
		/// shuffles.
		/// </summary>
		void StartShuffleFlyingEffect(IntVector2 from, IntVector2 to)
		{
			var cell = GetCell(to);
			cell.state = CellState.FlyingTo;
			cell.timer = 0;
			cell.flyingOffset = CellCenter(from) - CellCenter(to);
		}

		public bool CanApplyShovelTo(IntVector2 coord)
		{
			if (!IsValidCell(coord)) {
				return false;
			}
			var cell = GetCell(coord);
			var onlyAreaBombAllowed = false;
			var onlyStickerAllowed = false;
			// In the shovel tutorial only stickers qualify. In the legacy squeeze setup, where new
			// FTUE tutorials are off, only area bombs qualify.
			if (UglyShovelTutorKludge) {
				onlyStickerAllowed = true;
			} else if (!The.Config.NewFTUETutorials && AllowedBonusesInSqueeze.Contains(PowerUpType.Shovel)) {
				onlyAreaBombAllowed = true;
			}
			// A match-around cell with both its horizontal and vertical parts broken has nothing
			// left to dig.
			if (cell.IsMatchAround && cell.MatchAroundHorzBroken && cell.MatchAroundVertBroken) {
				return false;
			}
			// The cell needs something to act on: a squeeze, a block, a match-around, an item or
			// armour.
			if (!(cell.isSqueezed || cell.blocked != 0 || cell.IsMatchAround || cell.Item != null || cell.armour != 0)) {
				return false;
			}
			// Cells with blocked == -3 are excluded here. Those are exactly the cells
			// CanApplyOasisTo accepts.
			if (cell.blocked == -3 || cell.blockedVisual != null || cell.BlockedByLock) {
				return false;
			}
			// Free, non-ice cornerstones and plasma balls cannot be dug out.
			if (cell.Item != null && ((cell.Item.kind == ItemKind.Cornerstone && cell.blocked == 0 && !cell.IsIce) || cell.Item.kind == ItemKind.PlasmaBall)) {
				return false;
			}
			if (onlyAreaBombAllowed && (cell.Item == null || cell.Item.bonus != BonusType.AreaBomb)) {
				return false;
			}
			if (cell.IsBakingMold && cell.IsBakingMoldFull) {
				return false;
			}
			var allowed = !onlyStickerAllowed || cell.IsSticker;
			return allowed;
		}

		public bool CanApplyStripesTo(IntVector2 coord)
		{
			if (!IsValidCell(coord)) {
				return false;
			}
			var cell = GetCell(coord);
			// Stripes need a plain coloured item, with kind >= 0 and no bonus, in a cell that is
			// unblocked or held only by a chain.
			if (!cell.isSqueezed && !cell.BlockedByLock && (cell.blocked == 0 || cell.BlockedByChain) && cell.Item != null && cell.Item.kind >= 0 && cell.Item.bonus == BonusType.None) {
				return true;
			}
			return false;
		}

		public bool CanApplyColorBombTo(IntVector2 coord)
		{
			if (!IsValidCell(coord)) {
				return false;
			}
			var cell = GetCell(coord);
			return cell.Item != null && cell.Item.kind != ItemKind.Cornerstone && cell.Item.kind != ItemKind.FlashBomb && cell.Item.kind != ItemKind.PlasmaBall && !cell.BlockedByLock;
		}

		public bool CanApplyOasisTo(IntVector2 coord)
		{
			return IsValidCell(coord) && GetCell(coord).blocked == -3;
		}

		public bool CanApplyEarthquakeTo(IntVector2 coord)
		{
			if (!IsValidCell(coord)) {
				return false;
			}
			var cell = GetCell(coord);
			var bombOrSomething = cell.Item != null && (cell.Item.kind == ItemKind.FlashBomb || cell.Item.kind == ItemKind.BlockerBomb || cell.Item.kind == ItemKind.Cornerstone);
			// Bomb-like items and cornerstones qualify only while armoured or blocked, so the
			// quake hits the covering and not the item.
			return !cell.IsEmpty &&
				cell.blocked != -3 &&
				cell.blockedByTornado == 0 &&
				!cell.BlockedByLock &&
				(!bombOrSomething || cell.armour > 0 || cell.blocked != 0);
		}

		/// <summary>
		/// Raised by OnUpdate with the power-up type and the pointer cell when TryHandlePowerUp
		/// reports Success.
		/// </summary>
		public event Action<PowerUpType, IntVector2> OnPowerUpApplied;

		protected override void OnUpdate(float delta)
		{
			// The pointer is mapped into board space through the inverse transform. Floor makes
			// slightly negative positions give -1 instead of 0, so off-board points stay invalid.
			var transform = hdl.LocalToWorldTransform;
			transform = transform.CalcInversed();
			var mp = transform.TransformVector(Input.MousePosition);
			var mouseX = (int)Math.Floor(mp.X / CellSize.X);
			var mouseY = (int)Math.Floor(mp.Y / CellSize.Y);
			mouseCell = new IntVector2(mouseX, mouseY);
			if (Match.Testing.Bot.Running) {
				Match.Testing.Bot.OnBoardUpdate(delta, Cells);
			}
			bool saveState = false;
			// While control is locked, any selection and drag are dropped so no swap can start.
			if (LockControl() || CheatLocked) {
				selectedCell = InvalidCell;
				mouseHold = false;
			} else if (PowerUpMode.HasValue) {
				var pu = PowerUpMode.Value;
				var r = TryHandlePowerUp(PowerUpMode.Value, mouseCell);
				if (r == PowerUpApplyingResult.Success) {
					OnPowerUpApplied?.Invoke(pu, mouseCell);
				}
				if (r == PowerUpApplyingResult.Failed && saveState) {
					DisablePowerUpMode(PowerUpMode.Value);
				}
			} else {
				// A press on an unblocked, unlocked cell starts selection or a tap swap. Releasing
				// the pointer ends a drag.
				if (Input.WasMousePressed() && IsValidCell(mouseCell) && cells[mouseCell.X, mouseCell.Y].blocked == 0 && !cells[mouseCell.X, mouseCell.Y].BlockedByLock) {
					HandleSwap();
				}
				if (Input.WasMouseReleased()) {
					mouseHold = false;
				}
			}
			// Crane and stripes selections are cleared once their power-up mode has ended.
			if (!IsInPowerUpMode(PowerUpType.Wind) && IsValidCell(windSelectedCell)) {
				windSelectedCell = InvalidCell;
				anims["CraneSelection"].RunAnimation("Stop");
			}
			if (!IsInPowerUpMode(PowerUpType.Stripes) && IsValidCell(stripesSelectedCell)) {
				stripesSelectedCell = InvalidCell;
			}
			tasks.Update(delta);
			// A drag makes at most one swap per hold. Leaving the selected cell's column is
			// checked before leaving its row, so a diagonal drag swaps horizontally.
			if (mouseHold && mouseX > selectedCell.X) {
				TrySwap(1, 0);
				mouseHold = false;
			} else if (mouseHold && mouseX < selectedCell.X) {
				TrySwap(-1, 0);
				mouseHold = false;
			} else if (mouseHold && mouseY > selectedCell.Y) {
				TrySwap(0, 1);
				mouseHold = false;
			} else if (mouseHold && mouseY < selectedCell.Y) {
				TrySwap(0, -1);
				mouseHold = false;
			}
			if (mouseHold) {
				mouseHoldTime += delta;
			}
			// When the spawn-block timer runs out, every cell still in DyingSpecial is emptied and
			// set back to Idle.
			if (blockSpawnTimer > 0) {
				blockSpawnTimer -= delta;
				if (blockSpawnTimer <= 0) {
					blockSpawnTimer = 0;
					for (int x = 0; x < width; x++) {
						for (int y = 0; y < height; y++) {
							var c = cells[x, y];
							if (c == null || c.state != CellState.DyingSpecial) {
								continue;
							}
							if (c.Item != null) {
								UnAnimateItem(c.Item);
							}
							c.Item = null;
							c.state = CellState.Idle;
						}
					}
				}
			}
			// Queued kite bonuses are activated once and then cleared, so each fires in a single
			// frame.
			foreach (var b in kiteBonuses) {
				ActivateKiteBonus(b);
			}
			kiteBonuses.Clear();
			bonusPitchTimer -= delta;
			if (bonusPitchTimer <= 0) {
				bonusPitch = 1;
				bonusPitchTimer = 0;
			}
			somethingLanded = null;
			// Each whole unit of accumulated fall time runs one DropItems step, and the fraction
			// carries over. For example, 0.8 plus 1.5 gives two drops and leaves 0.3.
			fallTime += delta * fallSpeed;
			while (fallTime >= 1) {
				DropItems();
				if (saveState) {
					fallTime = 0;
				} else {
					fallTime--;
				}
			}
			// Fall speed grows while items are falling, up to ItemFallMaxSpeed, and drops back to
			// ItemFallSpeed once they stop.
			if (somethingFalling) {
				fallSpeed = Mathf.Min(ItemFallMaxSpeed, fallSpeed + delta * ItemFallAcceleration);
			} else {
				fallSpeed = ItemFallSpeed;
			}
			if (somethingLanded != null) {
				The.SoundManager.PlaySound("GemFall" + Mathf.RandomInt(1, 5), null, somethingLanded.Value);
			}
			UpdateWalkers(delta);
			foreach (var t in tornados) {
				if (!t.moving) {
					continue;
				}
				t.moveTime += delta;
				// Tornados move at 1000 units per second with a minimum of 0.245 s. For example, a
				// 150-unit hop takes 0.245 s, not 0.15 s.
				float duration = (t.moveTarget - t.moveSource).Length / 1000f;
				duration = Mathf.Max(duration, 0.245f);
				// On arrival, the crack effect disposes of itself when its animation stops. The
				// landing cell is broken, blocked for the tornado and its item is killed.
				if (t.moveTime >= duration) {
					t.widget.Position = t.moveTarget;
					t.moving = false;
					Widget explAnim = BoardAnimsFrame["TornadoCrackShowFX"].DeepCloneFast() as Widget;
					explAnim.InsertAfter(t.widget);
					explAnim.RunAnimation("Show");
					explAnim.Position = t.moveTarget;
					explAnim.AnimationStopped += () => { explAnim.UnlinkAndDispose(); };
					var revertDesertPieceDestroyed = desertPieceDestroyed;
					BreakCell(t.currentCell.X, t.currentCell.Y, bonus: true, attribute: BreakType.Tornado);
					desertPieceDestroyed = revertDesertPieceDestroyed; // Cancel destroying of desert piece helper piece.
					var cell = GetCell(t.currentCell);
					cell.blockedByTornado = 2;
					if (cell.Item != null) {
						Die(cell, BreakType.Tornado);
					}
				} else {
					// While moving, the position eases along a sine curve from moveSource to
					// moveTarget.
					var k = Toolbox.SineSoftMotion(t.moveTime / duration);
					t.widget.Position = Vector2.Lerp(k, t.moveSource, t.moveTarget);
				}
			}
			foreach (var wind in animatedCarpetShowing) {
				wind?.Update(delta);
			}
			UpdateWaterAnimations(delta);
			UpdateState(delta);
			// The selection is dropped once its cell loses its item or leaves Idle, for example
			// during a cascade.
			if (IsValidCell(selectedCell)) {
				var cell = cells[selectedCell.X, selectedCell.Y];
				if (cell.Item == null || cell.state != CellState.Idle) {
					selectedCell = InvalidCell;
					mouseHold = false;
				}
			}
			if (matchTipTimer >= 0 && !SuppressMatchTips) {
				matchTipTimer += delta;
				// An intro-specific delay overrides the others. Otherwise the repeat delay is used
				// once a tip has been chosen. A tip is shown only after move search has finished.
				if (matchTipTimer > (introMatchTipTimer ?? ((choosedMatchTip != null) ? The.Config.MatchTipAgainTimer : The.Config.MatchTipTimer)) && AreAllMovesFound()) {
					ShowSwapTip();
					matchTipTimer = 0;
				}
			}
			// With a modified fall direction, the gravity wave pauses while screen animations,
			// transitions or initialization lock the board.
			var disableGravityShiftWaveTimer =
				haveModifiedFallDirection
				&& (IsLockedByGameScreenAnimation || isTransitionLocked || ShowingInitialization);
			if (waveTimer >= 0 && !disableGravityShiftWaveTimer) {
				waveTimer -= delta;
				if (waveTimer <= 0) {
					if (haveModifiedFallDirection) {
						// With a modified fall direction, the next wave waits for this wave's
						// returned duration plus the configured interval. Otherwise the wave
						// repeats every 20 s.
						waveTimer = Wave() + The.Config.GravityWaveInterval;
					} else {
						Wave();
						waveTimer = 20f;
					}
				}
			}
			wallsWaveTimer += delta;
			if (wallsWaveTimer > ItemRotationStopSpeed) {
				// When the wave timer has been stopped (negative), no walls wave fires and the
				// timer is set to 9.5 instead.
				if (waveTimer < 0) {
					wallsWaveTimer = 9.5f;
				} else {
					WallsWave();
					wallsWaveTimer = 0;
				}
			}
			// Each sound flag is a one-shot request set elsewhere and cleared here. However many
			// requests arrive in a frame, each sound plays at most once per frame.
			if (playMatchSound) {
				playMatchSound = false;
				// The index picks Match1 through Match5 and stays at Match5 from the fifth match
				// on, while the index keeps counting.
				The.SoundManager.PlaySound("Match" + (Math.Min(matchSoundIndex, 4) + 1));
				matchSoundIndex++;
			}
			if (playPaperLayer1Sound) {
				playPaperLayer1Sound = false;
				The.SoundManager.PlaySound("PaperLayer1", "PaperCut", 0f, 50, 1f, 0.2f, 1f, false);
			}
			if (playStickerFallSound) {
				playStickerFallSound = false;
				The.SoundManager.PlaySound("BlockerPartlyRemoved", "Sticker", 0f, 50, 1f, 0.2f, 1f, false);
			}
			if (playStickerRegenerateSound) {
				playStickerRegenerateSound = false;
				The.SoundManager.PlaySound("PaperStickerBack", "Sticker", 0f, 50, 1f, 0.2f, 0.8f, false);
			}
			if (playIceCubeBreakSound) {
				playIceCubeBreakSound = false;
				The.SoundManager.PlaySound("IceCracking", "IceBreak", 0f, 100, 1f, 0.2f, 0.5f, false);
				The.SoundManager.PlaySound("GlassBreaking", "GlassBreak", 0f, 100, 1f, 0.2f, 0.5f, false);
			}
			if (playChainBreakSound) {
				playChainBreakSound = false;
				The.SoundManager.PlaySound("IceBreak");
			}
			if (playSandSound) {
				playSandSound = false;
				removeSandSound = The.SoundManager.PlaySound("SandRemove");
				// The sand sound is halved in volume when a cloud sound is also pending.
				if (playCloudSound) {
					removeSandSound.Volume = 0.5f;
				}
			}
			if (playWallBreakSound) {
				playWallBreakSound = false;
				The.SoundManager.PlaySound("BlockerCrack", "BlockerCrack", 0f, 20, 1f, 0.25f, 1f, false);
			}
			if (playBombOffSound) {
				playBombOffSound = false;
				The.SoundManager.PlaySound("BombOff", null, 0f, 50, 1f, 0.5f, 1f, false);
			}
			if (playPaperTrashRemoveSound) {
				playPaperTrashRemoveSound = false;
				The.SoundManager.PlaySound("FireThrashDeathV3", null, 0f, 50, 1f, 0.5f, 0.7f, false);
			}
			if (playPaperTrashHitSound) {
				playPaperTrashHitSound = false;
				The.SoundManager.PlaySound("FireThrashHitV3", null, 0f, 50, 1f, 0.5f, 0.7f, false);
			}
			if (playWallDestroySound) {
				playWallDestroySound = false;
				The.SoundManager.PlaySound("WallDestroy", "WallDestroy", 0f, 20, 1f, 0.5f, 1f, false);
			}
			if (waterSplashSoundRequest != null) {
				PlayWaterSound(waterSplashSoundRequest);
				waterSplashSoundRequest = null;
			}
			foreach (var a in breakAnims) {
				a.Update(delta);
			}
			// Animations and projectiles are updated before being pruned, so each gets its final
			// frame before removal.
			breakAnims.RemoveAll(w => !w.DefaultAnimation.IsRunning);
			foreach (var p in projectiles) {
				p.Update(delta);
			}
			projectiles.RemoveAll(p => p.IsDead());
			flashBombAccumulatedScore.Update(delta);
			TryRunConveyorIdleAnimation(delta);
			TryDestroyGeneratorsDuringTesting();
			// Input is reset last so presses and releases count only for this frame.
			Input.ResetInputState();
		}

		/// <summary>
		/// Tapping a cell orthogonally next to the selection tries a swap. Any other outcome makes
		/// the tapped cell the new selection and starts a drag hold.
		/// </summary>
		void HandleSwap()
		{
			bool success = false;
			if (IsValidCell(selectedCell)) {
				var last = cells[selectedCell.X, selectedCell.Y];
				var curr = cells[mouseCell.X, mouseCell.Y];
				if (last.Item != null && last.state == CellState.Idle && curr.Item != null && curr.state == CellState.Idle && last.blocked == 0) {
					var directions = new IntVector2[] { IntVector2.Right, IntVector2.Down, IntVector2.Left, IntVector2.Up };
					var diff = mouseCell - selectedCell;
					for (int i = 0; i < 4; i++) {
						// Only a difference of exactly one step right, down, left or up counts.
						// Diagonal or distant taps fall through to reselection.
						if (diff == directions[i]) {
							// TrySwap runs before the squeeze checks, so the swap is attempted
							// even when a squeezed cell then marks the tap as unsuccessful.
							success = TrySwap(directions[i].X, directions[i].Y) && !last.isSqueezed && !curr.isSqueezed;
							break;
						}
					}
				}
			}
			// A selected cell whose allowToSwap is false turns even a swap that was made into
			// reselection.
			if (selectedCell.X != -1 && selectedCell.Y != -1) {
				success = success && cells[selectedCell.X, selectedCell.Y].allowToSwap;
			}
			if (!success) {
				mouseHold = true;
				mouseHoldTime = 0;
				selectedCell = mouseCell;
				if (OnCellSelected != null) {
					OnCellSelected();
				}
			}
		}

		void ShowSwapTipHelper(FoundMove fm)
		{
			// CheckMatchForTip fills the set with the items of the hinted match and reports
			// whether a blocker bomb is involved.
			var set = new HashSet<Item>();
			bool isBlockerBombRelated;
			CheckMatchForTip(fm.leftTop, fm.horizontal, out isBlockerBombRelated, set);
			OnMatchTipShown?.Invoke(fm, isBlockerBombRelated);
			foreach (var item in set) {
				// Each hinted item is highlighted by setting its timer to 2.
				item.matchHighlightTimer = 2f;
			}
		}

		void ShowSwapTip()
		{
			// A tip that was already chosen is shown again, so repeated hints point at the same
			// move.
			if (choosedMatchTip != null) {
				ShowSwapTipHelper(choosedMatchTip.Value);
			} else if (foundMoves.Count > 0) {
				// Priorities run from 1 to 8, or from 8 down to 1 when reversed in config. A
				// random move is taken from the first priority that has any, and it is stored as
				// the chosen tip.
				for (int curPriority = 1; curPriority <= 8; ++curPriority) {
					var priority = The.Config.ReversedPriorityForMatrch3Tips ? (8 - curPriority + 1) : curPriority;
					if (MovesByPriority(priority).ForRandomIn(fm => {
						ShowSwapTipHelper(fm);
						choosedMatchTip = fm;
					}, TrashingRng)) {
						break;
					}
				}
			}
		}
	}
}

/*
 * Handles end-of-turn upkeep and the resolution of swaps between special items, plus small
 * coroutines for moving widgets and waiting on a flag. EndTurn does its turn work only while
 * processingTurn is set: it moves and reorders tornadoes, spreads desert, queues sticker
 * regeneration, and then always clears spawns and teleports and raises OnEndTurn. CheckSwap picks
 * one combination branch from the two swapped items. Most branches set per-cell autoBreakTimer and
 * lockedFromFallingTimer values or add tasks, so cells break later and stay still until the effect
 * ends. Breaking and falling are left to other board code reading those cell fields and tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using Yuzu.Json;
using Color4 = Lime.Color4;
using Mathf = Lime.Mathf;
using Vector2 = Lime.Vector2;


namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// Advances the tornadoes to their next cells.
		/// </summary>
		public void AdvanceTornadoes()
		{
			// For each tornado a target comes from GetPosForTornado(false). With a valid target,
			// the old cell is marked 1, the new cell -1, and the move interpolation restarts at
			// time zero from the widget's current position toward the new cell centre. An invalid
			// target leaves that tornado untouched.
			foreach (var tornado in tornados) {
				IntVector2 nextCell = GetPosForTornado(false);
				if (IsValidCell(nextCell)) {
					GetCell(tornado.currentCell).blockedByTornado = 1;
					tornado.previousCell = tornado.currentCell;
					tornado.currentCell = nextCell;
					GetCell(tornado.currentCell).blockedByTornado = -1;
					tornado.moving = true;
					tornado.moveSource = tornado.widget.Position;
					tornado.moveTarget = CellCenter(nextCell);
					tornado.moveTime = 0;
					tornado.widget.RunAnimation("Move");
					tornado.moveSound = The.SoundManager.PlaySound("Tornado", "TornadoMove");
				}
			}
		}

		public void SortTornados()
		{
			// With no overlay container or no child nodes, there is nothing to reorder.
			if (overlays != null && overlays.Nodes.Count > 0) {
				overlays.Nodes.Sort((lhs, rhs) => {
					// Only the left node's Id is checked. A non-tornado right node is caught
					// below, because its lookup in tornados finds nothing.
					if (lhs?.Id != "Tornado") {
						return 0;
					}

					// Linear search of the tornado list on every comparison.
					Tornado lht = tornados.Where(t => t.widget == lhs).FirstOrDefault();
					Tornado rht = tornados.Where(t => t.widget == rhs).FirstOrDefault();
					if (lht == null || rht == null) {
						return 0;
					}

					// A tornado on a larger Y row sorts before one on a smaller Y row. For
					// example, rows 5 and 3 compare as -1, so the row-5 widget comes first. Equal
					// rows compare as 0.
					if (lht.currentCell.Y > rht.currentCell.Y) {
						return -1;
					}
					if (lht.currentCell.Y < rht.currentCell.Y) {
						return 1;
					}
					return 0;
				});
			}
		}

		// procesingTurn を false にして multicombo を処理し、 chain にいくつ反応したかのカウンタを消す
		// wave のタイマーを更新、マッチサウンドのカウンタを消す
		// prioritzedBlockerBomb の destroy を消し、tornado を動かす
		// desert になっているかを確認
		private void EndTurn()
		{
			// The flag is cleared first, so a repeated call skips all the turn bookkeeping. The
			// spawn and teleport cleanup after this block still runs on every call.
			if (processingTurn) {
				processingTurn = false;
				// Listeners get the final combo count before it is reset to -2.
				OnMulticombo?.Invoke(comboCounter);
				chainReactionCounter = 0;
				comboCounter = -2;

				tipCheckCounter = 0;
				matchTipTimer = 0f;

				// With a changed fall direction the wave interval comes from config; otherwise it
				// is 20 seconds.
				waveTimer = haveModifiedFallDirection ? The.Config.GravityWaveInterval : 20f;
				matchSoundIndex = 0;

				prioritizedBlockerBomb = null;
				AdvanceTornadoes();
				SortTornados();

				// deepDesertTurns counts consecutive turns with no desert piece destroyed. Any
				// destruction resets it to 0.
				if (desertPieceDestroyed)
				{
					deepDesertTurns = 0;
				}
				else
				{
					deepDesertTurns += 1;
				}

				// Only when no desert piece was destroyed: Toolbox.ForRandomIn runs the lambda
				// that sets blocked to -2 on candidates from DesertCandidates. A true result
				// requests the sand sound.
				if (!desertPieceDestroyed && Toolbox.ForRandomIn(DesertCandidates(), c =>
				{
					c.blocked = -2;
				}))
				{
					playSandSound = true;
				}

				// The counter reaching 2 means two quiet turns in a row, for example 0 → 1 → 2. It
				// resets to 0, and each deep desert position is marked and spreads again.
				if (deepDesertTurns == 2)
				{
					deepDesertTurns = 0;
					foreach (var pos in deepDeserts)
					{
						MarkDesert(pos);

						if (Toolbox.ForRandomIn(FlaggedDesertCandidates(), c =>
						{
							c.blocked = -2;
						}))
						{
							playSandSound = true;
						}
					}
				}

				// Dummy turns do not advance sticker regeneration.
				if (!dummyTurn)
				{
					tasks.Add(StickersRegenerateTask());
				}
			}

			// decrease unprocessed spawner count to destroy the unspawned item
			CleanUpSpawns();
			// Teleport lists on every item are cleared each time the turn ends. Empty cells and
			// cells without items are skipped.
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					if (cells[x, y]?.Item?.teleports != null)
					{
						cells[x, y].Item.teleports.Clear();
					}
				}
			}

			// Order: the first-turn flag is set, then OnEndTurn fires, then generators are
			// accentuated.
			IsFirstTurnEnded = true;
			OnEndTurn?.Invoke();
			TryToAccentuateGenerators();
		}

		/// <summary>
		/// remove the destroy if unspawned.
		/// <para>teleporter coordinator broke the unspawned teleporter, and spawn item.</para>
		/// <para>indeed, When no teleports, the remove of the overlays list should be done. because there are lots of teleport spawn.</para>
		/// <para>above is the cost effective bug fix.</para>
		/// </summary>
		private void CleanUpSpawns()
		{
			// Walks backwards so RemoveAt does not shift unvisited entries. Only spawn positions
			// whose cell is a teleport spawner and not a regular spawner are dropped, and their
			// teleport flag is cleared.
			for (int i = spawns.Count - 1; i >= 0; i--)
			{
				var cell = GetCell(spawns[i]);
				if (!cell.spawner && cell.teleportSpawner)
				{
					cell.teleportSpawner = false;
					spawns.RemoveAt(i);
				}
			}
		}

		private void ResetBoltHitState()
		{
			// Clears boltHit on every item on the board; null cells and empty cells are skipped.
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					var cell = cells[x, y];
					if (cell != null && cell.Item != null) cell.Item.boltHit = false;
				}
			}
		}

		/// <summary>
		/// Resets the match processing flags of all cells.
		/// </summary>
		private void ResetMatchProcessingFlags()
		{
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					var cell = cells[x, y];
					if (cell != null) cell.matchProcessing = false;
				}
			}
		}

		private IEnumerator<object> StickersRegenerateTask()
		{
			// Waits until no conveyor-tagged task is running, so regeneration sees the cells in
			// their post-conveyor positions.
			yield return Task.WaitWhile(() => tasks.AnyTagged(ConveyorMovementTaskTag));

			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					var cell = cells[x, y];
					// Only cells whose blocked value lies in the sticker range from StickerYellow
					// to StickerRed take part.
					if (cell != null && cell.blocked >= (int)CellBlockType.StickerYellow && cell.blocked <= (int)CellBlockType.StickerRed)
					{
						// regenerateCount counts down turns before regrowth. At 0, a sticker that
						// is not at its original level steps up one level. At -1 both branches
						// fail, so the sticker stays as it is.
						if (cell.regenerateCount > 0)
						{
							cell.regenerateCount -= 1;
						}
						else if (cell.regenerateCount == 0 && cell.originallyBlocked != cell.blocked)
						{
							// The visual effect is optional. When the template is missing, only
							// the level change below happens.
							var effect = BoardAnimsFrame.FindNode("Sticker").DeepCloneFast<Widget>();
							if (effect != null)
							{
								effect.Position = CellCenter(x, y);
								overlays.AddNode(effect);
								effect.RunAnimation("Regenerate");
								playStickerRegenerateSound = true;

								// The level animation is picked from the level before the
								// increment: StickerYellow plays "Two", and StickerYellow + 1
								// plays "Three".
								if (cell.blocked == (int)CellBlockType.StickerYellow)
								{
									((Widget)effect["Level"]).RunAnimation("Two");
								}
								else if (cell.blocked == (int)CellBlockType.StickerYellow + 1)
								{
									((Widget)effect["Level"]).RunAnimation("Three");
								}

								// stickerRegenerating stays true while the effect plays. When the
								// animation stops, the handler removes the effect and clears the
								// flag.
								cell.stickerRegenerating = true;
								effect.AnimationStopped += () =>
								{
									effect.Unlink();
									cell.stickerRegenerating = false;
								};
							}

							// Steps the sticker up one level, capped at StickerRed.
							cell.blocked = cell.blocked < (int)CellBlockType.StickerRed ? ++cell.blocked : (int)CellBlockType.StickerRed;
							// Reaching StickerRed sets the count to -1, which stops any further
							// regeneration of this cell.
							if (cell.blocked == (int)CellBlockType.StickerRed)
							{
								cell.regenerateCount = -1;
							}
						}
					}
				}
			}
		}

		/// <summary>
		///  Runs a particle effect that visualizes the combo bonus.
		/// </summary>
		/// <param name="pos">A position where the effect is running.</param>
		/// <param name="color">A color scheme of the matched partisles.</param>
		/// <param name="innerAnimation">Inner animation for the effect.</param>
		private void RunComboBonusFX(Vector2 pos, ItemKind color, string innerAnimation)
		{
			// In bot frame-skip mode no effect widget is created.
			if (Match.Testing.Bot.FrameSkipMode)
			{
				return;
			}

			var effect = FireEffect("ComboBonusFX", pos, "Start");
			Colorize(effect, color, null);
			effect["Ico"].RunAnimation(innerAnimation);
		}

		ItemKind GetColorSafe(IntVector2 center)
		{
			// Gives the kind of the item at the cell, or ItemKind.None for an invalid or empty
			// cell. Score colour lookups use it so they never dereference a missing item.
			return IsValidCell(center) && GetCell(center).Item != null ? GetCell(center).Item.kind : ItemKind.None;
		}
		
		/// <summary>
		/// Resolves a swap of two cells, both of which must hold items, since every branch reads
		/// c1.Item and c2.Item directly. Only the first branch, a flash bomb with a regular piece,
		/// sets freezeMatched above 0. hasActivatedBonus makes both swapped items die and break at
		/// the end. The plasma-ball branch leaves it unset and starts its own task instead.
		/// </summary>
		private void CheckSwap(IntVector2 p1, IntVector2 p2, out float freezeMatched)
		{
			freezeMatched = 0;

			Cell c1 = cells[p1.X, p1.Y];
			Cell c2 = cells[p2.X, p2.Y];

			// When flash bomb is involved on swap to initiate the matching, incorporate one more turn
			if (c2.Item.kind == ItemKind.FlashBomb || c1.Item.kind == ItemKind.FlashBomb)
			{
				// When a flash bomb is in the swap, an ice bomb that carries a bonus and has 1
				// turn left gets one more turn, going from 1 to 2.
				if (c2.Item.iceBomb && c2.Item.bonus != BonusType.None && c2.Item.turnsLeft == 1)
				{
					c2.Item.turnsLeft += 1;
				}

				if (c1.Item.iceBomb && c1.Item.bonus != BonusType.None && c1.Item.turnsLeft == 1)
				{
					c1.Item.turnsLeft += 1;
				}
			}

			OnSwap?.Invoke(c1.Item, c2.Item);
			// Score and effects are centred on whichever cell is flagged swapTarget; if neither
			// is, p2 is used.
			IntVector2 swapScorePos = c1.swapTarget ? new IntVector2(p1.X, p1.Y) : new IntVector2(p2.X, p2.Y);
			bool hasActivatedBonus = false;
			bool swapedOnBoard = false;
			// Either cell having carpet makes every effect of this swap spread carpet.
			bool carpets = c1.HasCarpet || c2.HasCarpet;
			// Flash bomb and any colored or trash piece is involved
			if ((c1.Item.kind == ItemKind.FlashBomb && ((int)c2.Item.kind >= 0 || c2.Item.IsTrash || c2.Item.kind == ItemKind.WrappedCandy))
				|| (c2.Item.kind == ItemKind.FlashBomb && ((int)c1.Item.kind >= 0 || c1.Item.IsTrash || c1.Item.kind == ItemKind.WrappedCandy)))
			{
				// Flash bomb with a piece of non-negative kind, trash or a wrapped candy. The
				// partner's kind and bonus decide the flash colour and type, and the flash is
				// anchored at the flash bomb's own cell.
				DelegateExtensions.SafeInvoke(TutorialConditionDone);
				ItemKind bombColor = ItemKind.None;
				BonusType bonusType;
				IntVector2 targetCoordinate;
				if (c1.Item.kind == ItemKind.FlashBomb)
				{
					// The flash bomb breaks at once and is marked as dying from a flash bonus.
					// Both cells are set back to Idle.
					c1.autoBreakTimer = 0f;
					c1.autoBreakAttribute = BreakType.Default;
					c1.Item.dyingFlashBonus = true;
					c1.state = CellState.Idle;
					c2.state = CellState.Idle;
					bombColor = c2.Item.kind;
					bonusType = c2.Item.bonus;
					targetCoordinate = p1;
				}
				else
				{
					c2.autoBreakTimer = 0f;
					c2.autoBreakAttribute = BreakType.Default;
					c2.Item.dyingFlashBonus = true;
					c2.state = CellState.Idle;
					c1.state = CellState.Idle;
					bombColor = c1.Item.kind;
					bonusType = c1.Item.bonus;
					targetCoordinate = p2;
				}

				// Snapshot of every item currently on the board. It is passed to both StartFlash
				// and FlashTask.
				HashSet<Item> fireworkedItems = new HashSet<Item>();
				for (int x = 0; x < width; ++x)
				{
					for (int y = 0; y < height; ++y)
					{
						if (cells[x, y] != null && cells[x, y].Item != null)
						{
							fireworkedItems.Add(cells[x, y].Item);
						}
					}
				}

				// When only the partner has carpet, carpet is applied to the flash bomb's cell as
				// well.
				if (c1.HasCarpet && !c2.HasCarpet && c2.Item.kind == ItemKind.FlashBomb)
				{
					ApplyCarpet(c2);
				}

				if (c2.HasCarpet && !c1.HasCarpet && c1.Item.kind == ItemKind.FlashBomb)
				{
					ApplyCarpet(c1);
				}

				// StartFlash reports lastPower and maxDist, and lastPower is raised by one for the
				// task. For example, a reported 2 becomes 3, giving freezeMatched = 3 ×
				// DefaultBobEffectTime + DieTime outside testing.
				StartFlash(bombColor, bonusType, out int lastPower, out float maxDist, fireworkedItems);
				lastPower += 1;
				tasks.Add(FlashTask(targetCoordinate, bombColor, lastPower, maxDist, fireworkedItems, carpets), FlashTaskTag);

				freezeMatched = IsTesting ? DieTime : lastPower * DefaultBobEffectTime + DieTime;
				// Score depends on the partner's bonus: none, area bomb, or any other bonus.
				if (bonusType == BonusType.None)
					AddScore(swapScorePos, The.Config.FireFlashBombScore, 0, bombColor);
				else if (bonusType == BonusType.AreaBomb)
					AddScore(swapScorePos, The.Config.FireFlashAnd3x3BombScore, 0, bombColor);
				else
					AddScore(swapScorePos, The.Config.FireFlashAndLineBombScore, 0, bombColor);
				// This branch never sets hasActivatedBonus, so it begins the turn itself.
				BeginTurn();
				PopupBloggerTournament(c1, c2);
				PopupTeamTournament(c1, c2);
				The.SoundManager.PlaySound("Lightning");
				RunComboBonusFX(CellCenter(targetCoordinate), bombColor, "BombLightning");
			}
			else if (c1.Item.kind == ItemKind.FlashBomb && c2.Item.kind == ItemKind.FlashBomb)
			{
				// Double flash bomb. Every idle cell not locked by a longboard or lock is
				// scheduled to break. Cells are skipped when they hold nothing to break: empty or
				// negative-kind items, no blocker above None, no match around, and no wrapped
				// candy.
				List<Cell> envolvedCells = new List<Cell>();
				float effectTime = 0.4f;
				for (int x = 0; x < width; ++x)
				{
					for (int y = 0; y < height; ++y)
					{
						Cell c = cells[x, y];
						if (c != null && c.state == CellState.Idle && !c.isLockedByLongboard && !c.BlockedByLock)
						{
							if ((c.Item == null || (int)c.Item.kind < 0)
								&& c.blocked <= (int)CellBlockType.None
								&& !c.IsMatchAround
								&& c.Item?.kind != ItemKind.WrappedCandy)
							{
								continue;
							}
							Vector2 distanceToBlackHole = CellCenter(swapScorePos) - CellCenter(x, y);
							// additionalDelay is never below 0.1 seconds.
							float additionalDelay = Mathf.Max(0.1f, distanceToBlackHole.Length / BlackHoleWaveSpeedModifier);
							// The break time grows with distance, so the wave spreads outward. A
							// cell whose centre is d units away breaks after 0.01 + d /
							// BlackHoleWaveSpeedModifier seconds.
							c.autoBreakTimer = 0.01f + distanceToBlackHole.Length / BlackHoleWaveSpeedModifier;
							c.autoBreakAttribute = BreakType.FlashBomb;
							c.lockedFromFallingTimer = 0.8f + DieTime;
							c.flyingOffset = distanceToBlackHole;
							// effectTime, starting at 0.4, becomes the latest break time plus its
							// extra delay over all scheduled cells.
							effectTime = Mathf.Max(effectTime, c.autoBreakTimer + additionalDelay);
							envolvedCells.Add(c);

							if (carpets)
							{
								c.AutoBreakWithCarpet = true;
							}
						}
					}
				}

				// Breakable walls are timed by the same wave, and their latest delay can extend
				// effectTime.
				effectTime = NumericExtensions.Max(effectTime, DestroyWallsWithBlackHole(CellCenter(swapScorePos)));
				// Once the full length is known, every involved cell is locked for the whole
				// effect, replacing the 0.8 + DieTime set above.
				foreach (Cell cell in envolvedCells)
				{
					cell.lockedFromFallingTimer = effectTime;
				}

				if (carpets)
				{
					ApplyCarpet(c1);
					ApplyCarpet(c2);
				}

				c1.lockedFromFallingTimer = effectTime;
				c2.lockedFromFallingTimer = effectTime;
				flashBombAccumulatedScore.Start(swapScorePos, effectTime, null);
				flashBombAccumulatedScore.Add(The.Config.FireDoubleFlashBombScore, 1.2f);
				hasActivatedBonus = true;
				// Only this branch sets the flag that makes chainReactionCounter -1 at the end.
				swapedOnBoard = true;
				RunComboBonusFX(CellCenter(swapScorePos), ItemKind.None, "LightningLightning");

				if (!Testing.Bot.FrameSkipMode)
				{
					// The update handler captures effectTime and counts it down each frame. When
					// it first reaches zero or below, the effect plays "Stop"; the
					// greater-than-zero check keeps that to one call. The legacy and non-legacy
					// paths differ only in how the handler is registered.
					Widget effect = FireEffect("FlashHoleEffect", CellCenter(swapScorePos), "Start");
					if (LegacyBoardUpdates)
					{
						effect.Updating += delta =>
						{
							if (effectTime > 0f)
							{
								effectTime -= delta;
								if (effectTime <= 0f)
								{
									effect.RunAnimation("Stop");
								}
							}
						};
					}
					else
					{
						this.UpdateBehaviourNode.RegisterUpdating(effect, (delta) =>
						{
							if (effectTime > 0f)
							{
								effectTime -= delta;
								if (effectTime <= 0f)
								{
									effect.RunAnimation("Stop");
								}
							}
						});
					}
				}
			}
			else
			{
				#region CombineBombs
				// We combine two compatible bombs here: line + line; line + 3x3; 3x3 + 3x3.
				if ((c1.Item.bonus == BonusType.HorizontalBomb || c1.Item.bonus == BonusType.VerticalBomb)
					&& (c2.Item.bonus == BonusType.HorizontalBomb || c2.Item.bonus == BonusType.VerticalBomb))
				{
					// Two line bombs, horizontal or vertical in any mix: the full row and the full
					// column through swapScorePos break outward from there with no initial delay.
					if (carpets)
					{
						ApplyCarpet(c1);
						ApplyCarpet(c2);
					}

					IntVector2 direction = new IntVector2(1, 0);

					// Each call returns how many cells it scheduled in its direction. Carpet is
					// not passed here; the two cells get carpet directly above.
					int count0 = AutoBreakInDirection(swapScorePos, direction, 0.0f, LineBreakSpeed, false);
					int count1 = AutoBreakInDirection(swapScorePos, direction * -1, 0.0f, LineBreakSpeed, false);
					// The lock lasts until the longer arm finishes. For example, counts 4 and 2
					// give 4 × LineBreakSpeed + DieTime + 0.1.
					float lockTime = (Math.Max(count0, count1) * LineBreakSpeed) + DieTime + 0.1f;
					LockFromFallInDirection(swapScorePos, direction, count0, lockTime);
					LockFromFallInDirection(swapScorePos, direction * -1, count1, lockTime);

					direction = new IntVector2(0, 1);
					count0 = AutoBreakInDirection(swapScorePos, direction, 0.0f, LineBreakSpeed, false);
					count1 = AutoBreakInDirection(swapScorePos, direction * -1, 0.0f, LineBreakSpeed, false);
					float lockTime2 = (Math.Max(count0, count1) * LineBreakSpeed) + DieTime + 0.1f;
					LockFromFallInDirection(swapScorePos, direction, count0, lockTime2);
					LockFromFallInDirection(swapScorePos, direction * -1, count1, lockTime2);

					Cell cell = cells[swapScorePos.X, swapScorePos.Y];
					// The centre cell keeps whichever lock is longest: its own, the row's or the
					// column's.
					cell.lockedFromFallingTimer = Mathf.Max(cell.lockedFromFallingTimer, Mathf.Max(lockTime, lockTime2));

					ItemKind lineBonusColor = GetColorSafe(swapScorePos);
					AddScore(swapScorePos, The.Config.FireDoubleLineBombScore, 0, lineBonusColor);
					// Both line bombs are counted.
					++ExplodedLineBombs;
					++ExplodedLineBombs;
					hasActivatedBonus = true;
					The.SoundManager.PlaySound("LineExp", "LineBonusExplosion", 0f, 10, 1f, DefaultTurnLimitDieTime);
					bonusPitch = 1f;
					bonusPitchTimer = 0f;
					RunComboBonusFX(CellCenter(swapScorePos), lineBonusColor, "LineLine");
				}
				else if (c1.Item.bonus == BonusType.AreaBomb && c2.Item.bonus == BonusType.AreaBomb)
				{
					if (carpets)
					{
						ApplyCarpet(c1);
						ApplyCarpet(c2);
					}

					// Two area bombs become one Explode call at swapScorePos with arguments 2 and
					// 0.1.
					DelegateExtensions.SafeInvoke(OnBigExplosion);
					Explode(swapScorePos, 2, 0.1f, carpets);
					ItemKind areaBonusScoreColor = GetColorSafe(swapScorePos);
					AddScore(swapScorePos, The.Config.FireDouble3x3BombScore, 0, areaBonusScoreColor);
					++ExplodedAreaBombs;
					++ExplodedAreaBombs;
					hasActivatedBonus = true;
				}
				// Mix of both area and line bombs.
				else if ((c1.Item.bonus == BonusType.HorizontalBomb || c1.Item.bonus == BonusType.VerticalBomb) && c2.Item.bonus == BonusType.AreaBomb ||
					(c2.Item.bonus == BonusType.HorizontalBomb || c2.Item.bonus == BonusType.VerticalBomb) && c1.Item.bonus == BonusType.AreaBomb)
				{
					// Line with area bomb: three rows centred on the swap break from 0.7 seconds,
					// the outer rows one LineBreakSpeed later. Three columns follow the same way
					// from 1.5 seconds.
					float baseDelay = 0.7f;
					if (carpets)
					{
						ApplyCarpet(c1);
						ApplyCarpet(c2);
					}

					int delayLeftCount = AutoBreakInDirection(swapScorePos, new IntVector2(-1, 0), baseDelay, LineBreakSpeed, carpets);
					int delayRightCount = AutoBreakInDirection(swapScorePos, new IntVector2(1, 0), baseDelay, LineBreakSpeed, carpets);
					int delayBottomLeftCount = AutoBreakInDirection(swapScorePos + new IntVector2(0, -1), new IntVector2(-1, 0),
						baseDelay + LineBreakSpeed, LineBreakSpeed, carpets);
					int delayBottomRightCount = AutoBreakInDirection(swapScorePos + new IntVector2(0, -1), new IntVector2(1, 0),
						baseDelay + LineBreakSpeed, LineBreakSpeed, carpets);
					int delayTopLeftCount = AutoBreakInDirection(swapScorePos + new IntVector2(0, 1), new IntVector2(-1, 0),
						baseDelay + LineBreakSpeed, LineBreakSpeed, carpets);
					int delayTopRightCount = AutoBreakInDirection(swapScorePos + new IntVector2(0, 1), new IntVector2(1, 0),
						baseDelay + LineBreakSpeed, LineBreakSpeed, carpets);

					// The outer rows start one step late, so each non-empty outer arm adds one
					// LineBreakSpeed. For example, centre arms 3 and 5 with a bottom-left arm of 6
					// give max(5L, 6L + L) = 7L, before DieTime + 0.1 is added.
					float lockTime = Math.Max(delayLeftCount, delayRightCount) * LineBreakSpeed;
					if (delayBottomLeftCount > 0)
					{
						lockTime = Mathf.Max(lockTime, (delayBottomLeftCount * LineBreakSpeed) + LineBreakSpeed);
					}

					if (delayBottomRightCount > 0)
					{
						lockTime = Mathf.Max(lockTime, (delayBottomRightCount * LineBreakSpeed) + LineBreakSpeed);
					}

					if (delayTopLeftCount > 0)
					{
						lockTime = Mathf.Max(lockTime, (delayTopLeftCount * LineBreakSpeed) + LineBreakSpeed);
					}

					if (delayTopRightCount > 0)
					{
						lockTime = Mathf.Max(lockTime, (delayTopRightCount * LineBreakSpeed) + LineBreakSpeed);
					}

					lockTime += DieTime + 0.1f;
					LockFromFallInDirection(swapScorePos, new IntVector2(-1, 0), delayLeftCount, lockTime);
					LockFromFallInDirection(swapScorePos, new IntVector2(1, 0), delayRightCount, lockTime);
					LockFromFallInDirection(swapScorePos + new IntVector2(0, -1), new IntVector2(-1, 0), delayBottomLeftCount, lockTime);
					LockFromFallInDirection(swapScorePos + new IntVector2(0, -1), new IntVector2(1, 0), delayBottomRightCount, lockTime);
					LockFromFallInDirection(swapScorePos + new IntVector2(0, 1), new IntVector2(-1, 0), delayTopLeftCount, lockTime);
					LockFromFallInDirection(swapScorePos + new IntVector2(0, 1), new IntVector2(1, 0), delayTopRightCount, lockTime);

					// The column pass repeats the row logic with its own start delay and its own
					// lock time.
					float delayDistance = 1.5f;
					int delayTopCount = AutoBreakInDirection(swapScorePos, new IntVector2(0, -1), delayDistance, LineBreakSpeed, carpets);
					int delayBottomCount = AutoBreakInDirection(swapScorePos, new IntVector2(0, 1), delayDistance, LineBreakSpeed, carpets);
					int delayLeftBottomCount = AutoBreakInDirection(swapScorePos + new IntVector2(-1, 0), new IntVector2(0, -1),
						delayDistance + LineBreakSpeed, LineBreakSpeed, carpets);
					int delayLeftTopCount = AutoBreakInDirection(swapScorePos + new IntVector2(-1, 0), new IntVector2(0, 1),
						delayDistance + LineBreakSpeed, LineBreakSpeed, carpets);
					int delayRightBottomCount = AutoBreakInDirection(swapScorePos + new IntVector2(1, 0), new IntVector2(0, -1),
						delayDistance + LineBreakSpeed, LineBreakSpeed, carpets);
					int delayRightTopCount = AutoBreakInDirection(swapScorePos + new IntVector2(1, 0), new IntVector2(0, 1),
						delayDistance + LineBreakSpeed, LineBreakSpeed, carpets);

					float lockTime2 = Math.Max(delayTopCount, delayBottomCount) * LineBreakSpeed;
					if (delayLeftBottomCount > 0)
					{
						lockTime2 = Mathf.Max(lockTime2, (delayLeftBottomCount * LineBreakSpeed) + LineBreakSpeed);
					}

					if (delayLeftTopCount > 0)
					{
						lockTime2 = Mathf.Max(lockTime2, (delayLeftTopCount * LineBreakSpeed) + LineBreakSpeed);
					}

					if (delayRightBottomCount > 0)
					{
						lockTime2 = Mathf.Max(lockTime2, (delayRightBottomCount * LineBreakSpeed) + LineBreakSpeed);
					}

					if (delayRightTopCount > 0)
					{
						lockTime2 = Mathf.Max(lockTime2, (delayRightTopCount * LineBreakSpeed) + LineBreakSpeed);
					}

					lockTime2 += DieTime + 0.1f;
					LockFromFallInDirection(swapScorePos, new IntVector2(0, -1), delayTopCount, lockTime2);
					LockFromFallInDirection(swapScorePos, new IntVector2(0, 1), delayBottomCount, lockTime2);
					LockFromFallInDirection(swapScorePos + new IntVector2(-1, 0), new IntVector2(0, -1), delayLeftBottomCount, lockTime2);
					LockFromFallInDirection(swapScorePos + new IntVector2(-1, 0), new IntVector2(0, 1), delayLeftTopCount, lockTime2);
					LockFromFallInDirection(swapScorePos + new IntVector2(1, 0), new IntVector2(0, -1), delayRightBottomCount, lockTime2);
					LockFromFallInDirection(swapScorePos + new IntVector2(1, 0), new IntVector2(0, 1), delayRightTopCount, lockTime2);

					ItemKind comboBombColor = GetColorSafe(swapScorePos);
					AddScore(swapScorePos, The.Config.FireLineAnd3x3BombScore, 0, comboBombColor);
					++ExplodedLineBombs;
					++ExplodedAreaBombs;
					hasActivatedBonus = true;
					The.SoundManager.PlaySound("Triple", null, 0f, 50, 1f, DefaultTurnLimitDieTime);
					Widget effect = FireEffect("ComboBombLineAdditional", CellCenter(swapScorePos), "Start");
					Colorize(effect, comboBombColor, null);
				}
				else if ((c1.Item.bonus == BonusType.Kite && (c2.Item.bonus == BonusType.HorizontalBomb || c2.Item.bonus == BonusType.VerticalBomb
					|| c2.Item.bonus == BonusType.AreaBomb || c2.Item.kind == ItemKind.FlashBomb)) ||
					(c2.Item.bonus == BonusType.Kite && (c1.Item.bonus == BonusType.HorizontalBomb || c1.Item.bonus == BonusType.VerticalBomb
					|| c1.Item.bonus == BonusType.AreaBomb || c1.Item.kind == ItemKind.FlashBomb)))
				{
					BonusType firstBonus;
					ItemKind comboBombColor = ItemKind.None;
					if (c1.Item.bonus == BonusType.Kite)
					{
						// With a flash bomb as the partner, the kite combo uses Kite as the bonus
						// and no colour; otherwise it uses the partner's bonus and kind.
						firstBonus = c2.Item.kind == ItemKind.FlashBomb ? BonusType.Kite : c2.Item.bonus;
						comboBombColor = c2.Item.kind == ItemKind.FlashBomb ? ItemKind.None : c2.Item.kind;
					}
					else
					{
						firstBonus = c1.Item.kind == ItemKind.FlashBomb ? BonusType.Kite : c1.Item.bonus;
						comboBombColor = c1.Item.kind == ItemKind.FlashBomb ? ItemKind.None : c1.Item.kind;
					}

					if (carpets)
					{
						ApplyCarpet(c1);
						ApplyCarpet(c2);
					}

					// ActivateBonusesWithKites returns the break delay, and both swapped cells are
					// locked from falling for that long.
					float breakDelay = ActivateBonusesWithKites(swapScorePos, firstBonus, carpets);
					hasActivatedBonus = true;
					c1.lockedFromFallingTimer = breakDelay;
					c2.lockedFromFallingTimer = breakDelay;
					The.SoundManager.PlaySound("KiteBonus");
					AddScore(swapScorePos, The.Config.FireKiteAndOtherBonusScore, 0, comboBombColor);
				}
				else if (c1.Item.bonus == BonusType.Kite && c2.Item.bonus == BonusType.Kite)
				{
					if (carpets)
					{
						ApplyCarpet(c1);
						ApplyCarpet(c2);
					}

					// Two kites just fire their own bonuses at both cells.
					FireBonus(p1);
					FireBonus(p2);
					hasActivatedBonus = true;
				}
				#endregion
				#region CombinePlasmaBall
				else if (c1.Item.kind == ItemKind.PlasmaBall || c2.Item.kind == ItemKind.PlasmaBall)
				{
					// Two plasma balls fall through with no effect in this method.
					if (c1.Item.kind != c2.Item.kind)
					{
						IntVector2 plasmaPos;
						IntVector2 compositionVector;
						Item bombTypeItem;
						if (c1.Item.kind == ItemKind.PlasmaBall)
						{
							plasmaPos = p1;
							// compositionVector points from the partner to the plasma ball, and a
							// zero Y means a horizontal swap. For example, plasma at (3,4) and
							// partner at (2,4) give (1,0), so a line-bomb partner launches
							// VerticalBomb.
							compositionVector = p1 - p2;
							bombTypeItem = c2.Item;
							c2.state = CellState.Idle;
						}
						else
						{
							plasmaPos = p2;
							compositionVector = p2 - p1;
							bombTypeItem = c1.Item;
							c1.state = CellState.Idle;
						}

						bool horizontalFlow = compositionVector.Y == 0;
						BeginTurn(); // It clears previous break reqests and hence let us to break explosive and make more explosions.

						Cell cell = GetCell(plasmaPos);
						Widget plasma = cell.Item.widget;
						// The item is removed from the cell while its widget is kept for the
						// animation and the task. The empty cell is set to auto-break at once.
						cell.Item = null;

						cell.autoBreakTimer = 0f;
						cell.autoBreakAttribute = BreakType.Default;
						if (carpets)
						{
							cell.AutoBreakWithCarpet = true;
						}
						plasma.RunAnimation("Act");
						The.SoundManager.PlaySound("PlasmaBall", null, 0f, 50, 1f, 1f);
						// The partner decides the task's arguments. An area bomb keeps AreaBomb
						// with -1. Line bombs use the line across the swap direction with 5. A
						// flash bomb uses that line with -1, and any other piece uses it with 3.
						if (bombTypeItem.bonus == BonusType.AreaBomb)
						{
							tasks.Add(StartPlasmaBall(plasma, plasmaPos, compositionVector, BonusType.AreaBomb, -1, false, true, carpets));
						}
						else if (bombTypeItem.bonus == BonusType.HorizontalBomb || bombTypeItem.bonus == BonusType.VerticalBomb)
						{
							tasks.Add(StartPlasmaBall(plasma, plasmaPos, compositionVector, horizontalFlow ? BonusType.VerticalBomb : BonusType.HorizontalBomb, 5, true, false, carpets));
						}
						else if (bombTypeItem.kind == ItemKind.FlashBomb)
						{
							tasks.Add(StartPlasmaBall(plasma, plasmaPos, compositionVector, horizontalFlow ? BonusType.VerticalBomb : BonusType.HorizontalBomb, -1, false, false, carpets));
						}
						else // Bomb pice colored.
						{
							tasks.Add(StartPlasmaBall(plasma, plasmaPos, compositionVector, horizontalFlow ? BonusType.VerticalBomb : BonusType.HorizontalBomb, 3, false, false, carpets));
						}
					}
				}
				#endregion
			}

			// Break swapped items if some bonus was activated.
			if (hasActivatedBonus)
			{
				// Both swapped items die and their cells break right away, after BeginTurn has
				// cleared earlier break requests.
				BeginTurn();
				Die(c1, BreakType.Default);
				c1.autoBreakTimer = 0f;
				c1.autoBreakAttribute = BreakType.Default;
				BreakCell(p1.X, p1.Y, false, BreakType.Default);
				Die(c2, BreakType.Default);
				c2.autoBreakTimer = 0f;
				c2.autoBreakAttribute = BreakType.Default;
				BreakCell(p2.X, p2.Y, false, BreakType.Default);
				PopupBloggerTournament(c1, c2);
				PopupTeamTournament(c1, c2);
			}

			// Set only by the double flash bomb branch.
			if (swapedOnBoard)
			{
				// NOTE: Weird chainbreaking support for autobreak when chain reaction is already processing.
				chainReactionCounter = -1;
			}

		}

		/// <summary>
		/// Creates a vertical and horizontal break lists that covers the whole board. Break is initiated over the time
		/// depending on the distance from the center.
		/// </summary>
		/// <param name="center">Center around which break lists are centered.</param>
		/// <returns>Max delay time.</returns>
		private float DestroyWallsWithBlackHole(Vector2 center)
		{
			// Stays 0 when no breakable wall exists, so the caller's effectTime is unchanged.
			float maxDelay = 0.0f;
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					// Blow barriers under the cell.
					if (IsWallBelow(x, y, WallDetectionMode.OnlyBreakable) && !GetCell(x, y).isLockedByLongboard)
					{
						// A wall below a cell is timed from the middle of the cell's bottom edge,
						// at (x + 0.5, y + 1) × CellSize.
						Vector2 distanceToBlackHole = center - new Vector2(x + 0.5f, y + 1f) * CellSize;
						float additionalDelay = 0.01f + distanceToBlackHole.Length / BlackHoleWaveSpeedModifier;
						baffleWallsBoard.horizontalBreakList.Add(new IntVector2(x, y), additionalDelay);
						maxDelay = Mathf.Max(maxDelay, additionalDelay);
					}

					// Blow walls on the right from the cell.
					if (IsWallOnRight(x, y, WallDetectionMode.OnlyBreakable) && !GetCell(x, y).isLockedByLongboard)
					{
						// A wall on the right is timed from the middle of the right edge, at (x +
						// 1, y + 0.5) × CellSize.
						Vector2 distanceToBlackHole = center - new Vector2(x + 1f, y + 0.5f) * CellSize;
						float additionalDelay = 0.01f + distanceToBlackHole.Length / BlackHoleWaveSpeedModifier;
						baffleWallsBoard.verticalBreakList.Add(new IntVector2(x, y), additionalDelay);
						maxDelay = Mathf.Max(maxDelay, additionalDelay);
					}
				}
			}

			return maxDelay;
		}

		private IEnumerator<object> MoveWidget(Widget widget, Vector2 target, float speed)
		{
			bool done = false;
			UpdateHandler onUpdate = delta =>
			{
				// Moves speed × delta per update toward the target. When that step reaches or
				// passes the remaining distance, the widget snaps to the target and finishes, so
				// it never overshoots.
				Vector2 distance = target - widget.Position;
				float move = speed * delta;
				if (move >= distance.Length)
				{
					widget.Position = target;
					done = true;
				}
				else
				{
					distance = distance.Normalized;
					widget.Position += distance * move;
				}
			};
			widget.Updated += onUpdate;
			while (!done)
			{
				// Yields once per frame until the update handler reports arrival; the handler is
				// then removed.
				yield return 0;
			}

			widget.Updated -= onUpdate;
		}

		private IEnumerator<object> MoveWidgetBy(Widget widget, Vector2 offset, float moveTime)
		{
			Vector2 start = widget.Position;
			var time = 0f;

			// DevNote: Add this for unification of update mechanism.
			UpdateHandler legacyOnUpdate = null;
			Action<float> onUpdate = null;
			if (LegacyBoardUpdates)
			{
				legacyOnUpdate = delta =>
				{
					time += delta;
					// Position is start plus offset scaled by the fraction of moveTime elapsed, so
					// movement is linear in time.
					widget.Position = start + offset * (time / moveTime);
				};
				widget.Updated += legacyOnUpdate;
			}
			else
			{
				onUpdate = delta =>
				{
					time += delta;
					widget.Position = start + offset * (time / moveTime);
				};
				this.UpdateBehaviourNode.RegisterUpdated(widget, onUpdate);
			}

			while (time < moveTime)
			{
				yield return 0;
			}

			// Unsubscribes through the same mechanism that was used to subscribe.
			if (LegacyBoardUpdates)
			{
				widget.Updated -= legacyOnUpdate;
			}
			else
			{
				this.UpdateBehaviourNode.UpdatedEvent -= onUpdate;
			}
		}

		/// <summary>
		/// Waiting to static field lock, this wait function correspond to signal and reset lock object.
		/// </summary>
		/// <returns>enumerator.</returns>
		private IEnumerator<object> WaitForStaticField()
		{
			// Flag protocol: 0 means free. This waiter first waits for 0, claims the flag by
			// setting it to 1, waits for something else to set 2, then resets it to 0.
			while (this.waitForStaticFieldFlag != 0)
			{
				yield return 0;
			}

			waitForStaticFieldFlag = 1;

			while (waitForStaticFieldFlag != 2)
			{
				yield return 0;
			}

			waitForStaticFieldFlag = 0;
		}
	}
}

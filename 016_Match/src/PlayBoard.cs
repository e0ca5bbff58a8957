/*
 * Resolves a swap of two special items on the match board. CheckSwap picks the first matching pair
 * rule. It then schedules breaks, fall locks, scores and effects, mostly by setting the per-cell
 * autoBreakTimer and lockedFromFallingTimer fields. Pairs with a kind -2 item call StartFlash to
 * count targets and assign bonuses, then queue the FlashTask coroutine, which bolts from target to
 * target at a fixed pace. Pairs with a kind -4 item queue StartPlasmaBall, which first waits on
 * the shared waitForStaticFieldFlag handshake in WaitForStaticField and then moves the ball across
 * the board, turning items into bonuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using Yuzu.Binary;
using Yuzu.Extensions;
using Point = Yuzu.Point;
using Random = Lime.Random;

namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// Scans the whole grid once and counts every eligible target into maxJumps. A cell is
		/// eligible when it exists, is Idle, is not locked by longboard or lock, and holds an item
		/// from itemSet. A positive trash level for destroyKind selects trash items outside ice.
		/// Otherwise it selects items whose kind equals destroyKind exactly. Targets with no bonus
		/// and kind &gt;= 0 also receive a bonus copied from destroyBonus.
		/// </summary>
		private void StartFlash(
			int destroyKind, BonusType destroyBonus,
			out int maxJumps, out float bonusSpawnTimer,
			HashSet<Item> itemSet
		) {
			maxJumps = 0;
			bonusSpawnTimer = 0;
			var destroyTrash = Item.GetTrashLevel(destroyKind);
			for (var i = 0; i < width; i++) {
				for (var j = 0; j < height; j++) {
					var cell = cells[i, j];
					if (
						cell != null && cell.state == CellState.Idle && !cell.isLockedByLongboard &&
						cell.Item != null  &&
						!cell.BlockedByLock && itemSet.Contains(cell.Item)
					) {
						if (
							destroyTrash <= 0 && cell.Item.kind == destroyKind ||
							destroyTrash > 0 && cell.Item.IsTrash && !cell.IsIce
						) {
							// maxJumps counts every target, including those that end up with no
							// new bonus.
							maxJumps++;
							var item = cell.Item;
							if (item.bonus == BonusType.None && item.kind >= 0) {
								if (destroyBonus == BonusType.HorizontalBomb || destroyBonus == BonusType.VerticalBomb) {
									// Each line-bomb conversion picks horizontal or vertical with
									// equal odds and draws from Toolbox.LogicRng. Highlights are
									// staggered by 0.1s: the first item gets 1.0, the second 1.1,
									// the third 1.2, and bonusSpawnTimer ends at 0.3.
									item.bonus = Mathf.RandomFloat(Toolbox.LogicRng) < 0.5 ? BonusType.HorizontalBomb : BonusType.VerticalBomb;
									item.bonusHighlightTimer = 1 + bonusSpawnTimer;
									bonusSpawnTimer += 0.1f;
								}
							}
							if (item.bonus == BonusType.None && item.kind >= 0 && destroyBonus == BonusType.AreaBomb) {
								item.bonus = BonusType.AreaBomb;
								item.bonusHighlightTimer = 1 + bonusSpawnTimer;
								bonusSpawnTimer += 0.1f;
							}
							if (item.bonus == BonusType.None && item.kind >= 0 && destroyBonus == BonusType.Kite) {
								item.bonus = BonusType.Kite;
								// A kite conversion leaves the highlight timer alone and sets the
								// wait to a flat 0.8 instead of adding to it.
								bonusSpawnTimer = 0.8f;
							}
							item.destroyTrashLevel = destroyTrash;
						}
					}
				}
			}
		}

		/// <summary>
		/// Single-cell form; the bolt starts from a one-cell rectangle.
		/// </summary>
		private IEnumerator<object> FlashTask(
			IntVector2 boltStart, int destroyKind, int maxJumps, float bonusSpawnTimer,
			HashSet<Item> itemSet
		) {
			return FlashTask(boltStart, boltStart, destroyKind, maxJumps, bonusSpawnTimer, itemSet);
		}

		/// <summary>
		/// Coroutine run from tasks. It first waits out the bonus highlights, then marks the start
		/// cells, then chains bolts. Each step picks a random remaining target and shoots a bolt
		/// from the previous target. DefaultBobEffectTime passes between jumps. The loop ends when
		/// Toolbox.ForRandomIn finds no position that passes the predicate.
		/// </summary>
		private IEnumerator<object> FlashTask(
			IntVector2 boltStartMin, IntVector2 boltStartMax, int destroyKind, int maxJumps, float bonusSpawnTimer,
			HashSet<Item> itemSet
		) {
			if (bonusSpawnTimer > 0) yield return bonusSpawnTimer;
			for (var x = boltStartMin.X; x <= boltStartMax.X; x++) {
				for (var y = boltStartMin.Y; y <= boltStartMax.Y; y++) {
					var startCell = GetCell(x, y);
					startCell.autoBreakTimer = 0.1f;
					// The start cells stay locked for all jumps plus DieTime. Under IsTesting the
					// jumps count as taking no time.
					startCell.lockedFromFallingTimer = (IsTesting ? 0 : maxJumps * DefaultBobEffectTime) + DieTime;
				}
			}
			yield return 0.1f;
			// Runs before this task marks any item boltHit, because the predicate below relies on
			// that flag.
			ResetBoltHitState();
			var destroyTrash = Item.GetTrashLevel(destroyKind) > 0;
			var boltStartPos = CellsCenter(boltStartMin, boltStartMax);
			var currentJumps = 1;
			var currentDelta = CoolWorkflow.Current.Delta;
			// Conditions are checked again on every jump because the board can change during the
			// waits. Setting boltHit inside the action keeps each item from being hit twice.
			while (Toolbox.ForRandomIn(SpecificCellPositions(pos => {
				var cell = GetCell(pos);
				return
					cell.state == CellState.Idle && cell.Item != null &&
					(cell.Item.kind == destroyKind || destroyTrash && cell.Item.IsTrash) &&
					!cell.Item.boltHit && itemSet.Contains(cell.Item) &&
					!cell.isLockedByLongboard && !cell.BlockedByLock;
			}), pos => {
				var cell = GetCell(pos);
				cell.Item.boltHit = true;
				cell.autoBreakTimer = 0.1f;
				// The lock shrinks as jumps progress. For example, with maxJumps 5, currentJumps 2
				// and currentDelta 0, the lock is 3 * DefaultBobEffectTime + DieTime.
				cell.lockedFromFallingTimer =
					(IsTesting ? 0 : (maxJumps - currentJumps + currentDelta) * DefaultBobEffectTime) + DieTime;
				var boltTargetPos = CellCenter(pos);
				Bolt(boltStartPos, boltTargetPos, GetColorSafe(pos));
				// The next bolt starts from this target, which turns the bolts into a chain.
				boltStartPos = boltTargetPos;
			})) {
				// Waits frame by frame until one DefaultBobEffectTime has built up, then carries
				// the overshoot into the next jump. For example, with a step of 0.1 and 0.04s
				// frames, passedTime reaches 0.12 and currentDelta becomes 0.02. Under IsTesting
				// no frames pass and the carry is 0.001.
				var passedTime = currentDelta;
				if (IsTesting) passedTime = DefaultBobEffectTime + 0.001f;
				while (passedTime < DefaultBobEffectTime) {
					yield return 0;
					passedTime += CoolWorkflow.Current.Delta;
				}
				currentDelta = passedTime - DefaultBobEffectTime;
				currentJumps++;
			}
		}

		/// <summary>
		/// Applies the effect of swapping the items at p1 and p2. Only the first matching branch
		/// runs. freezeMatched stays 0 except in the kind -2 plus ordinary or trash case, where it
		/// is the full bolt duration.
		/// </summary>
		private void CheckSwap(IntVector2 p1, IntVector2 p2, out float freezeMatched)
		{
			freezeMatched = 0;
			var cell1 = cells[p1.X, p1.Y];
			var cell2 = cells[p2.X, p2.Y];
			// When either item is kind -2, any iceBomb bonus item in the pair with turnsLeft of 1
			// is raised to 2.
			if (cell2.Item.kind == -2 || cell1.Item.kind == -2) {
				if (cell2.Item.iceBomb && cell2.Item.bonus != BonusType.None && cell2.Item.turnsLeft == 1) {
					cell2.Item.turnsLeft++;
				}
				if (cell1.Item.iceBomb && cell1.Item.bonus != BonusType.None && cell1.Item.turnsLeft == 1) {
					cell1.Item.turnsLeft++;	
				}
			}

			if (OnSwap != null) {
				OnSwap(cell1.Item, cell2.Item);
			}
			// The effect center is the cell flagged swapTarget, or p2 when p1 is not flagged.
			var center = cell1.swapTarget ? new IntVector2(p1.X, p1.Y) : new IntVector2(p2.X, p2.Y);
			var destroyBonuses = false;
			var extraStep = false;
			if (
				cell1.Item.kind == -2 && (cell2.Item.kind >= 0 || cell2.Item.IsTrash) ||
				cell2.Item.kind == -2 && (cell1.Item.kind >= 0 || cell1.Item.IsTrash)
			) {
				int destroyKind;
				BonusType destroyBonus;
				IntVector2 boltStart;
				if (cell1.Item.kind == -2) {
					// The kind -2 cell breaks at once. Both cells are set Idle so StartFlash's
					// Idle filter accepts the partner, whose kind is destroyKind.
					cell1.autoBreakTimer = 0;
					cell1.autoBreakAttribute = BreakType.Default;
					cell1.Item.dyingFlashBonus = true;
					cell1.state = CellState.Idle;
					cell2.state = CellState.Idle;
					destroyKind = cell2.Item.kind;
					destroyBonus = cell2.Item.bonus;
					boltStart = p1;
				} else {
					cell2.autoBreakTimer = 0;
					cell2.autoBreakAttribute = BreakType.Default;
					cell2.Item.dyingFlashBonus = true;
					cell2.state = CellState.Idle;
					cell1.state = CellState.Idle;
					destroyKind = cell1.Item.kind;
					destroyBonus = cell1.Item.bonus;
					boltStart = p2;
				}

				// Snapshot of the items on the board at swap time. Items that appear later are not
				// in the set, so neither StartFlash nor FlashTask targets them.
				HashSet<Item> itemSet = new HashSet<Item>();
				for (var i = 0; i < width; i++)
					for (var j = 0; j < height; j++)
						if (cells[i,j] != null && cells[i,j].Item != null)
							itemSet.Add(cells[i,j].Item);

				int maxJumps;
				float bonusSpawnTimer;
				StartFlash(destroyKind, destroyBonus, out maxJumps, out bonusSpawnTimer, itemSet);
				// freezeMatched uses the incremented count. For example, 4 targets give maxJumps 5
				// and a freeze of 5 * DefaultBobEffectTime + DieTime.
				maxJumps++;
				tasks.Add(FlashTask(boltStart, destroyKind, maxJumps, bonusSpawnTimer, itemSet));
				freezeMatched = (IsTesting ? 0 : maxJumps * DefaultBobEffectTime) + DieTime;
				// The score depends on the partner's bonus. AreaBomb has its own score, and every
				// other bonus, kite included, scores as a line bomb.
				if (destroyBonus == BonusType.None) {
					AddScore(center, The.Config.FireFlashBombScore, 0, destroyKind);
				} else if (destroyBonus == BonusType.AreaBomb) {
					AddScore(center, The.Config.FireFlashAnd3x3BombScore, 0, destroyKind);
				} else {
					AddScore(center, The.Config.FireFlashAndLineBombScore, 0, destroyKind);	
				}
				BeginTurn(false);
				PopupBloggerTournament(cell1, cell2);
				The.SoundManager.PlaySound("Lightning", null, 0, 50, 1, 0.5f);
				RunComboBonusFX(CellCenter(boltStart), destroyKind, "BombLightning");
			} else if (cell1.Item.kind == -2 && cell2.Item.kind == -2) {
				var cells = new List<Cell>();
				var effectTime = 0.4f;
				for (var i = 0; i < width; i++)
					for (var j = 0; j < height; j++) {
						var cell = this.cells[i, j];
						if (cell != null && cell.state == CellState.Idle && !cell.isLockedByLongboard && !cell.BlockedByLock) {
							if (cell.Item != null && cell.Item.kind >= 0 || cell.blocked > 0) {
								var vector = CellCenter(center) - CellCenter(i, j);
								var t = Mathf.Max(0.1f, vector.Length / 500);
								cell.autoBreakTimer = 0.01f + vector.Length / 500;
								cell.autoBreakAttribute = BreakType.FlashBomb;
								cell.lockedFromFallingTimer = 0.8f + DieTime;
								cell.flyingOffset = vector;
								effectTime = Mathf.Max(effectTime, cell.autoBreakTimer + t);
								cells.Add(cell);
							}
						}
					}
				// Breakable walls use the same distance timing. The fall locks set above are then
				// replaced by the longest effect time, so nothing falls until the whole wave ends.
				effectTime = Math.Max(effectTime, DestroyWallsWithBlackHole(CellCenter(center)));
				foreach (var cell in cells)
					cell.lockedFromFallingTimer = effectTime;
				cell1.lockedFromFallingTimer = effectTime;
				cell2.lockedFromFallingTimer = effectTime;
				AddScore(center, The.Config.FireDoubleFlashBombScore, 0 , -1);
				destroyBonuses = true;
				// Sets chainReactionCounter to -1 once the swap has been handled.
				extraStep = true;
				RunComboBonusFX(CellCenter(center), -1, "LightningLightning");
				Widget effect = FireEffect("FlashHoleEffect", CellCenter(center), "Start");
				// The closure counts down the captured effectTime. The > 0 guard means Stop runs
				// only once.
				effect.Updating += delta => {
					if (effectTime > 0) {
						effectTime -= delta;
						if (effectTime <= 0) {
							effect.RunAnimation("Stop");
						}
					}	
				};
			} else if (
				(cell1.Item.bonus == BonusType.HorizontalBomb || cell1.Item.bonus == BonusType.VerticalBomb) &&
				(cell2.Item.bonus == BonusType.HorizontalBomb || cell2.Item.bonus == BonusType.VerticalBomb)
			) {
				// Two line bombs clear the full row and column through the center. The return
				// values of AutoBreakInDirection are scaled by LineBreakSpeed into durations. Each
				// axis is locked for its longer side plus DieTime + 0.1.
				var dir1 = new IntVector2(1, 0);
				var bounds = AutoBreakInDirection(center, dir1, 0, LineBreakSpeed);
				var lock2 = AutoBreakInDirection(center, dir1 * -1, 0, LineBreakSpeed);
				var t = Math.Max(bounds, lock2) * LineBreakSpeed + DieTime + 0.1f;
				LockFromFallInDirection(center, dir1, bounds, t);
				LockFromFallInDirection(center, dir1 * -1, lock2, t);

				var dir2 = new IntVector2(0, 1);
				bounds = AutoBreakInDirection(center, dir2, 0, LineBreakSpeed);
				lock2 = AutoBreakInDirection(center, dir2 * -1, 0, LineBreakSpeed);
				var t2 = Math.Max(bounds, lock2) * LineBreakSpeed + DieTime + 0.1f;
				LockFromFallInDirection(center, dir2, bounds, t2);
				LockFromFallInDirection(center, dir2 * -1, lock2, t2);
				var cell = cells[center.X, center.Y];
				// The center cell lies on both lines, so it keeps the larger of the two lock
				// times.
				cell.lockedFromFallingTimer = Mathf.Max(cell.lockedFromFallingTimer, Mathf.Max(t, t2));
				var cellColor = GetColorSafe(center);
				AddScore(center, The.Config.FireDoubleLineBombScore, 0, cellColor);
				ExplodedLineBombs += 2;

				destroyBonuses = true;
				The.SoundManager.PlaySound("LineExp", "LineBonusExplosion", 0, 10, 1, DefaultTurnLimitDieTime);
				// Resets the bonus sound pitch ramp to its start.
				bonusPitch = 1;
				bonusPitchTimer = 0;
				RunComboBonusFX(CellCenter(center), cellColor, "LineLine");
			} else if (cell1.Item.bonus == BonusType.AreaBomb && cell2.Item.bonus == BonusType.AreaBomb) {
				DelegateExtensions.SafeInvoke(OnBigExplosion);
				Explode(center, 2, 0.1f);
				var cellColor = GetColorSafe(center);
				AddScore(center, The.Config.FireDouble3x3BombScore, 0, cellColor);
				ExplodedAreaBombs += 2;
				destroyBonuses = true;
			} else if (
				(cell1.Item.bonus == BonusType.HorizontalBomb || cell1.Item.bonus == BonusType.VerticalBomb) &&
				cell2.Item.bonus == BonusType.AreaBomb ||
				(cell2.Item.bonus == BonusType.HorizontalBomb || cell2.Item.bonus == BonusType.VerticalBomb) &&
				cell1.Item.bonus == BonusType.AreaBomb
			) {
				// A line bomb plus an area bomb clears three rows starting at 0.7 and then three
				// columns starting at 1.5. The outer row or column on each side starts one
				// LineBreakSpeed later.
				var t = 0.7f;
				var l1 = AutoBreakInDirection(center, new IntVector2(-1, 0), t, LineBreakSpeed);
				var l2 = AutoBreakInDirection(center, new IntVector2(1, 0), t, LineBreakSpeed);
				var l3 = AutoBreakInDirection(center + new IntVector2(0, -1), new IntVector2(-1, 0), t + LineBreakSpeed, LineBreakSpeed);
				var l4 = AutoBreakInDirection(center + new IntVector2(0, -1), new IntVector2(1, 0), t + LineBreakSpeed, LineBreakSpeed);
				var l5 = AutoBreakInDirection(center + new IntVector2(0, 1), new IntVector2(-1, 0), t + LineBreakSpeed, LineBreakSpeed);
				var l6 = AutoBreakInDirection(center + new IntVector2(0, 1), new IntVector2(1, 0), t + LineBreakSpeed, LineBreakSpeed);
				var dlbreak = Math.Max(l1, l2) * LineBreakSpeed;
				// An offset line adds its extra LineBreakSpeed only when it broke anything. For
				// example, l1 = 3, l2 = 5 and l3 = 6 give max(5S, 6S + S) = 7S before DieTime +
				// 0.1 is added.
				if (l3 > 0) dlbreak = Mathf.Max(dlbreak, l3 * LineBreakSpeed + LineBreakSpeed) ;
				if (l4 > 0) dlbreak = Mathf.Max(dlbreak, l4 * LineBreakSpeed + LineBreakSpeed) ;
				if (l5 > 0) dlbreak = Mathf.Max(dlbreak, l5 * LineBreakSpeed + LineBreakSpeed) ;
				if (l6 > 0) dlbreak = Mathf.Max(dlbreak, l6 * LineBreakSpeed + LineBreakSpeed) ;
				dlbreak += DieTime + 0.1f;
				LockFromFallInDirection(center, new IntVector2(-1, 0), l1, dlbreak);
				LockFromFallInDirection(center, new IntVector2(1, 0), l2, dlbreak);
				LockFromFallInDirection(center + new IntVector2(0, -1), new IntVector2(-1, 0), l3, dlbreak);
				LockFromFallInDirection(center + new IntVector2(0, -1), new IntVector2(1, 0), l4, dlbreak);
				LockFromFallInDirection(center + new IntVector2(0, 1), new IntVector2(-1, 0), l5, dlbreak);
				LockFromFallInDirection(center + new IntVector2(0, 1), new IntVector2(1, 0), l6, dlbreak);

				t = 1.5f;
				var c1 = AutoBreakInDirection(center, new IntVector2(0, -1), t, LineBreakSpeed);
				var c2 = AutoBreakInDirection(center, new IntVector2(0, 1), t, LineBreakSpeed);
				var c3 = AutoBreakInDirection(center + new IntVector2(-1, 0), new IntVector2(0, -1), t + LineBreakSpeed, LineBreakSpeed);
				var c4 = AutoBreakInDirection(center + new IntVector2(-1, 0), new IntVector2(0, 1), t + LineBreakSpeed, LineBreakSpeed);
				var c5 = AutoBreakInDirection(center + new IntVector2(1, 0), new IntVector2(0, -1), t + LineBreakSpeed, LineBreakSpeed);
				var c6 = AutoBreakInDirection(center + new IntVector2(1, 0), new IntVector2(0, 1), t + LineBreakSpeed, LineBreakSpeed);
				var dcbreak = Math.Max(c1, c2) * LineBreakSpeed;
				if (c3 > 0) dcbreak = Mathf.Max(dcbreak, c3 * LineBreakSpeed + LineBreakSpeed) ;
				if (c4 > 0) dcbreak = Mathf.Max(dcbreak, c4 * LineBreakSpeed + LineBreakSpeed) ;
				if (c5 > 0) dcbreak = Mathf.Max(dcbreak, c5 * LineBreakSpeed + LineBreakSpeed) ;
				if (c6 > 0) dcbreak = Mathf.Max(dcbreak, c6 * LineBreakSpeed + LineBreakSpeed) ;
				dcbreak += DieTime + 0.1f;
				LockFromFallInDirection(center, new IntVector2(0, -1), c1, dcbreak);
				LockFromFallInDirection(center, new IntVector2(0, 1), c2, dcbreak);
				LockFromFallInDirection(center + new IntVector2(-1, 0), new IntVector2(0, -1), c3, dcbreak);
				LockFromFallInDirection(center + new IntVector2(-1, 0), new IntVector2(0, 1), c4, dcbreak);
				LockFromFallInDirection(center + new IntVector2(1, 0), new IntVector2(0, -1), c5, dcbreak);
				LockFromFallInDirection(center + new IntVector2(1, 0), new IntVector2(0, 1), c6, dcbreak);

				var cellColor = GetColorSafe(center);
				AddScore(center, The.Config.FireLineAnd3x3BombScore, 0, cellColor);
				ExplodedLineBombs++;
				ExplodedAreaBombs++;

				destroyBonuses = true;
				The.SoundManager.PlaySound("Triple", null, 0, 50, 1, DefaultTurnLimitDieTime);
				var effect = FireEffect("ComboBombLineAdditional", CellCenter(center), "Start");
				Colorize(effect, cellColor);
			} else if (
				// check if one on the pair is Kite and other is not Marble
				(cell1.Item.bonus == BonusType.Kite &&
					(
						cell2.Item.bonus == BonusType.HorizontalBomb ||
						cell2.Item.bonus == BonusType.VerticalBomb ||
						cell2.Item.bonus == BonusType.AreaBomb ||
						cell2.Item.kind == -2
					)
				) ||
				(cell2.Item.bonus == BonusType.Kite &&
					(
						cell1.Item.bonus == BonusType.HorizontalBomb ||
						cell1.Item.bonus == BonusType.VerticalBomb ||
						cell1.Item.bonus == BonusType.AreaBomb ||
						cell1.Item.kind == -2
					)
				)
			) {
				int kind;
				BonusType bonus;

				if (cell1.Item.bonus == BonusType.Kite) {
					// The kite hands out the partner's bonus, or another kite when the partner is
					// kind -2. kind becomes -1 in that case, which skips the same-kind search
					// below.
					bonus = cell2.Item.kind == -2 ? BonusType.Kite : cell2.Item.bonus;
					kind = cell2.Item.kind == -2 ? -1 : cell2.Item.kind;
				} else {
					bonus = cell1.Item.kind == -2 ? BonusType.Kite : cell1.Item.bonus;
					kind = cell1.Item.kind == -2 ? -1 : cell1.Item.kind;
				}
				var fxTime = 0.0f;
				// Makes three conversions. Each one first prefers a plain item of the partner's
				// kind, then falls back to any plain item of kind >= 0. Cells already scheduled to
				// break (autoBreakTimer > 0) or blocked in any way are skipped.
				for (var repeats = 1; repeats <= 3; repeats++) {
					var exists = false;
					// first attempt to find cell with kind
					if (kind >= 0) {
						exists = Toolbox.ForRandomIn(SpecificCellPositions(pos => {
							var c = GetCell(pos);
							return c.Item != null && c.Item.kind == kind &&
								c.Item.bonus == BonusType.None &&
								!c.isLockedByLongboard && c.blockedByTornado == 0 &&
								c.blocked == 0 && !c.BlockedByLock && c.autoBreakTimer <= 0;
						}), pos => {
							ConvertMarbleWithKite(center, pos, bonus);
							fxTime = Mathf.Max(fxTime, GetCell(pos).Item.bonusHighlightTimer);
						});
					}
					if (!exists) {
						Toolbox.ForRandomIn(SpecificCellPositions(pos => {
							var c = GetCell(pos);
							return c.Item != null && c.Item.kind >= 0 &&
								c.Item.bonus == BonusType.None &&
								!c.isLockedByLongboard && c.blockedByTornado == 0 &&
								c.blocked == 0 && !c.BlockedByLock && c.autoBreakTimer <= 0;
						}), pos => {
							ConvertMarbleWithKite(center, pos, bonus);
							fxTime = Mathf.Max(fxTime, GetCell(pos).Item.bonusHighlightTimer);
						});
					}
				}
				destroyBonuses = true;
				// Both swapped cells stay locked until the longest bonus highlight ends.
				cell1.lockedFromFallingTimer = fxTime;
				cell2.lockedFromFallingTimer = fxTime;
				The.SoundManager.PlaySound("KiteBonus", null, 0, 50, 1, 0.5f);
				AddScore(center, The.Config.FireKiteAndOtherBonusScore, 0, kind);
			} else if (cell1.Item.bonus == BonusType.Kite && cell2.Item.bonus == BonusType.Kite) {
				// Two kites simply fire one after the other, with no combined effect.
				FireBonus(p1);
				FireBonus(p2);
				destroyBonuses = true;
			} else if (cell1.Item.kind == -4 || cell2.Item.kind == -4) {
				// Two kind -4 items fall through this branch, and nothing happens to them.
				if (cell1.Item.kind != cell2.Item.kind) {
					IntVector2 pos, swipe;
					Item plasmaBallItem;
					if (cell1.Item.kind == -4) {
						pos = p1;
						// swipe points from the partner toward the kind -4 cell, so the ball keeps
						// travelling in the swipe direction. A swipe with Y equal to 0 counts as
						// horizontal.
						swipe = p1 - p2;
						plasmaBallItem = cell2.Item;
						cell2.state = CellState.Idle;
					} else {
						pos = p2;
						swipe = p2 - p1;
						plasmaBallItem = cell1.Item;
						cell1.state = CellState.Idle;
					}

					var isHorizontal = swipe.Y == 0;
					BeginTurn(false);
					var plasmaCell = GetCell(pos);
					var plasmaCell2 = plasmaCell.Item.widget;
					// The item is taken out of the cell, but its widget is kept and animated as
					// the travelling ball.
					plasmaCell.Item = null;
					plasmaCell.autoBreakTimer = 0;
					plasmaCell.autoBreakAttribute = BreakType.Default;
					plasmaCell2.RunAnimation("Act");
					The.SoundManager.PlaySound("PlasmaBall", null, 0, 50, 1, 1);
					// The spawn settings depend on the partner. An area bomb spawns area bombs
					// with no limit and detonates them afterwards. A line bomb spawns 5 line bombs
					// across the path and may wrap once. A kind -2 partner spawns line bombs with
					// no limit. Anything else spawns 3.
					if (plasmaBallItem.bonus == BonusType.AreaBomb) {
						tasks.Add(StartPlasmaBall(plasmaCell2, pos, swipe, BonusType.AreaBomb, -1, false, true));
					} else if (
						plasmaBallItem.bonus == BonusType.HorizontalBomb || plasmaBallItem.bonus == BonusType.VerticalBomb
					) {
						tasks.Add(StartPlasmaBall(plasmaCell2, pos, swipe,
							isHorizontal ? BonusType.VerticalBomb : BonusType.HorizontalBomb, 5, true, false));
					} else if (plasmaBallItem.kind == -2) {
						tasks.Add(StartPlasmaBall(plasmaCell2, pos, swipe,
							isHorizontal ? BonusType.VerticalBomb : BonusType.HorizontalBomb, -1, false, false));
					} else {
						tasks.Add(StartPlasmaBall(plasmaCell2, pos, swipe,
							isHorizontal ? BonusType.VerticalBomb : BonusType.HorizontalBomb, 3, false, false));
					}
				}
			}
			// For bonus combos, both swapped cells die and break at once, and their pending
			// auto-break is cleared.
			if (destroyBonuses) {
				BeginTurn(false);
				Die(cell1, BreakType.Default);
				cell1.autoBreakTimer = 0;
				cell1.autoBreakAttribute = BreakType.Default;
				BreakCell(p1.X, p1.Y, false, BreakType.Default);
				Die(cell2, BreakType.Default);
				cell2.autoBreakTimer = 0;
				cell2.autoBreakAttribute = BreakType.Default;
				BreakCell(p2.X, p2.Y, false, BreakType.Default);
		
				PopupBloggerTournament(cell1, cell2);
			}
			if (extraStep) {
				chainReactionCounter = -1;
			}
		}

		/// <summary>
		/// Queues every breakable wall to break after a delay based on its distance from center,
		/// using the same 0.01 + distance/500 formula as cells. A wall below cell (i, j) is
		/// measured at its bottom-edge midpoint (i + 0.5, j + 1) * CellSize. A wall on the right is
		/// measured at (i + 1, j + 0.5) * CellSize. Returns the longest delay, or 0 when no wall
		/// breaks.
		/// </summary>
		private float DestroyWallsWithBlackHole(Vector2 center) {
			var maxTimer = 0.0f;
			for (var i = 0; i < width; i++) {
				for (var j = 0; j < height; j++) {
					if (IsWallBelow(i, j, WallDetectionMode.OnlyBreakable)) {
						var distance = center - new Vector2(i + 0.5f, j + 1) * CellSize;
						var timer = 0.01f + distance.Length / 500;
						baffleWallsBoard.horizontalBreakList.Add(new IntVector2(i, j), timer);
						maxTimer = Math.Max(maxTimer, timer);
					}
					if (IsWallOnRight(i, j, WallDetectionMode.OnlyBreakable)) {
						var distance = center - new Vector2(i + 1, j + 0.5f) * CellSize;
						var timer = 0.01f + distance.Length / 500;
						baffleWallsBoard.verticalBreakList.Add(new IntVector2(i, j), timer);
						maxTimer = Math.Max(maxTimer, timer);
					}
				}
			}
			return maxTimer;
		}

		/// <summary>
		/// Moves the ball one cell every 0.28s from start along dir and gives spawnBonus to plain
		/// items it passes. A negative numSpawns is never decremented, so it means no limit. The
		/// ball stops when it returns to start or leaves the board bounds. With wrap it may
		/// re-enter once from the opposite edge. When explode is set, the converted cells are
		/// broken at the end.
		/// </summary>
		private IEnumerator<object> StartPlasmaBall(
			Widget anim, IntVector2 start, IntVector2 dir,
			BonusType spawnBonus, int numSpawns, bool wrap,
			bool explode
		) {
			IntVector2 mins, maxs;

			// Gives up and removes the widget if the board bounds cannot be computed or dir is
			// zero, since a zero step would never move.
			if (!CalcBoardMaxMins(out mins, out maxs) || dir == IntVector2.Zero) {
				anim.Unlink();
				yield break;
			}

			yield return WaitForStaticField();

			var spawned = explode ? new List<Cell>() : null;
			var pos = start;

			while (true) {
				// The start cell itself is checked first, but its item was removed before this
				// task was queued, so nothing spawns there.
				if (numSpawns != 0 && IsValidCell(pos)) {
					var cell = GetCell(pos);
					
					if (cell != null && cell.Item != null && cell.Item.kind >= 0 && cell.Item.bonus == BonusType.None && !cell.BlockedByLock) {
						cell.Item.bonus = spawnBonus;
						cell.Item.bonusHighlightTimer = 1;

						FireEffect("PlasmaBallTokenSpawnFX", CellCenter(pos), "Start");
						if (spawned != null) {
							spawned.Add(cell);
						}
						if (numSpawns > 0) {
							numSpawns--;
						}
					}
				}

				pos += dir;
				yield return MoveWidgetBy(anim, CellSize * (Vector2)dir, 0.28f);

				// stop at start pos to sync vfx with clip
				if (pos == start)
					break;
				
				if (pos.X >= mins.X && pos.Y >= mins.Y && pos.X <= maxs.X && pos.Y <= maxs.Y) {
					continue;
				}

				// Wrapping is pointless once the spawn count is used up, so the ball stops.
				if (!wrap || numSpawns == 0) {
					break;
				}
				// Places pos one cell outside the opposite edge and teleports the widget there.
				// The next step then enters at the edge cell.
				if (dir.X > 0) {
					pos.X = mins.X - 1;
				} else if (dir.X < 0) {
					pos.X = maxs.X + 1;
				} else if (dir.Y > 0) {
					pos.Y = mins.Y - 1;
				} else if (dir.Y < 0) {
					pos.Y = maxs.Y + 1;
				}
				// Allows wrapping only once.
				wrap = false;
				anim.Position = CellCenter(pos);
			}

			anim.RunAnimation("Hide");
			// Converted cells break 0.1s after the ball hides.
			if (spawned != null) {
				foreach (var cell in spawned) {
					cell.autoBreakTimer = 0.1f;
				}
			}
		}

		/// <summary>
		/// Moves the widget toward target at speed units per second from its Updated event. It
		/// snaps to target once a step would reach or pass it, then removes the handler.
		/// </summary>
		private IEnumerator<object> MoveWidget(Widget widget, Vector2 target, float speed) {
			var done = false;
			UpdateHandler onUpdate = delta => {
				var v = target - widget.Position;
				var l = speed * delta;
				if (l >= v.Length) {
					widget.Position = target;
					done = true;
				} else {
					v = v.Normalized;
					widget.Position += v * l;
				}
			};
			widget.Updated += onUpdate;
			while (!done) {
				yield return 0;
			}
			widget.Updated -= onUpdate;
		}

		/// <summary>
		/// Moves the widget linearly by offset over moveTime seconds, based on elapsed time, then
		/// removes the handler. The last frame can place it slightly past the offset.
		/// </summary>
		private IEnumerator<object> MoveWidgetBy(Widget widget, Vector2 offset, float moveTime) {
			var start = widget.Position;
			var time = 0.0f;
			UpdateHandler onUpdate = delta => {
				time += delta;
				widget.Position = start + offset * (time / moveTime);
			};
			widget.Updated += onUpdate;
			while (time < moveTime) {
				yield return 0;
			}
			widget.Updated -= onUpdate;
		}

		/// <summary>
		/// Handshake on waitForStaticFieldFlag, one waiter at a time. It waits for the flag to be
		/// 0, claims it with 1, and waits until the flag becomes 2, which this method never sets
		/// itself. It then releases the flag back to 0.
		/// </summary>
		private IEnumerator<object> WaitForStaticField() {
			while (waitForStaticFieldFlag != 0) {
				yield return 0;
			}
			waitForStaticFieldFlag = 1;
			while (waitForStaticFieldFlag != 2) {
				yield return 0;
			}
			waitForStaticFieldFlag = 0;
		}

	}
}

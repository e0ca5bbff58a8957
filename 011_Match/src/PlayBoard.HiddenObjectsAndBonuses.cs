/*
 * Resolves uncovered hidden objects and fires bonus items on the board. ReleaseHiddenObjectTask
 * clears the object's cells, schedules its score, locks every cell from falling, waits, then
 * dispatches on the object type to one Collect method. The Line, Bomb, Kite and Lightning
 * collectors hang their effect on a "Bonus" marker of the hide animation when one exists, so it
 * lands in sync with the visual. Explosions, line breaks and kites all work by writing per-cell
 * autoBreakTimer and lockedFromFallingTimer values, so cells break in a timed wave and stay
 * unrefilled until it has passed. FireBonus routes a fired item to an area explosion, a line bomb
 * or a kite volley, sharing bonusPitch, the bonus counters and the projectiles list.
 */
using Lime;
using Match.BoardItems;
using Match.Testing;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TravelMatch.Types;
using Yuzu;

namespace Match {
	public partial class PlayBoard : Board {
		
		/// <summary>
		/// Clears the object's cells, then breaks lines outward from its two long sides, one line
		/// per unit of its unrotated height. Rotation swaps the axes: unrotated objects fire along
		/// X and step along Y.
		/// </summary>
		private void CollectLineHiddenObject(HiddenObject ho) {
			Action doCollect = () => {
				float collectDelay = 0.7f;
				DestroyCells(ho.CellMin, ho.CellMax, collectDelay + DieTime + 0.1f, BreakType.HiddenObjectRelease);
				ExplodedLineBombs++;
				IntVector2 dRotated = ho.Rotated ? new IntVector2(0, 1) : new IntVector2(1, 0);
				IntVector2 dUniRotated = ho.Rotated ? new IntVector2(1, 0) : new IntVector2(0, 1);
				int length = ho.SizeUnrotated.Y;
				string tag = ho.Id + "Projectile";
				int distBot = AutoBreakInDirection(ho.CellMax, -dUniRotated, dRotated, length, collectDelay, LineBreakSpeed, tag);
				int distTop = AutoBreakInDirection(ho.CellMin, dUniRotated, -dRotated, length, collectDelay, LineBreakSpeed, tag);
				// Lock lasts until the farther line finishes. For example, if distBot is 4 and
				// distTop is 6, it is 0.7 + 6 × LineBreakSpeed + DieTime + 0.1.
				float lockTimer = collectDelay + Math.Max(distBot, distTop) * LineBreakSpeed + DieTime + 0.1f;
				// For each line, extends the lock on cells already scheduled to break, on both
				// sides of the object.
				for (int i = 0; i < length; i++) {
					LockFromFallInDirection(ho.CellMax - dUniRotated * i, dRotated, int.MaxValue, lockTimer);
					LockFromFallInDirection(ho.CellMin + dUniRotated * i, -dRotated, int.MaxValue, lockTimer);
				}
				FireEffect(ho.Id + "FX", ho.Visual.Position, ho.Visual.Rotation, "Start");
				// The explosion sound is delayed 0.5 so it lands with the visual effect rather
				// than at marker time.
				The.World.Tasks.Add(Toolbox.RunWithDelayTask(0.5f, () => {
					The.SoundManager.PlaySound("LineExp", "LineBonusExplosion", ItemWalkerSwapTime, 10, bonusPitch, 0.6f);
				}));
				// Each line bonus raises the pitch by 0.04, capped at 4.3. From 4.28 it goes to
				// 4.3, not 4.32.
				bonusPitch = Mathf.Min(4.3f, bonusPitch + 0.04f);
				bonusPitchTimer = 0.5f;
			};
			Marker marker = ho.Visual.DefaultAnimation.Markers.TryFind("Bonus");
			// In frame-skip mode the effect runs at once instead of waiting for the animation
			// marker.
			if (!Bot.FrameSkipMode) {
				if (marker != null) {
					marker.CustomAction += doCollect;
				} else {
					doCollect();
				}
			} else {
				doCollect();
			}
			ho.RenderAboveItems = true;
			ho.Visual.RunAnimation("Hide");
			// The visual is dropped only after the hide animation stops. The collected event is
			// raised right away, independent of the deferred effect.
			ho.Visual.AnimationStopped += () => { ho.Visual = null; };
			HiddenObjectCollected.SafeInvoke(ho);
		}


		/// <summary>
		/// Explodes a ring of radius 1 around the whole object rectangle, passing through walls,
		/// with a 0.5 delay and the sound after 0.55. The area bomb counter rises immediately, even
		/// when the explosion waits for the marker.
		/// </summary>
		private void CollectBombHiddenObject(HiddenObject ho) {
			Action doCollect = () => {
				Explode(ho.CellMin, ho.CellMax, 1, 0.1f, 0.5f, ho.Id + "FX", null, null, true, false, 0.55f);
			};
			Marker marker = ho.Visual.DefaultAnimation.Markers.TryFind("Bonus");
			if (marker != null) {
				marker.CustomAction += doCollect;
			} else {
				doCollect();
			}
			ExplodedAreaBombs++;
			ho.RenderAboveItems = true;
			ho.Visual.RunAnimation("Hide");
			ho.Visual.AnimationStopped += () => { ho.Visual = null; };
			HiddenObjectCollected.SafeInvoke(ho);
		}

		/// <summary>
		/// Fires kites whose count is the sum of the unrotated width and height; a 2×3 object fires
		/// 5. Their colour comes from a random coloured item on the board, or Red if none is found.
		/// </summary>
		private void CollectKiteHiddenObject(HiddenObject ho) {
			Action doCollect = () => {
				DestroyCells(ho.CellMin, ho.CellMax, 1, BreakType.HiddenObjectRelease);
				Cell c = GetRandomCellOnBoard(
					(cell) => {
						if (cell.Item == null) return false;
						if (cell.Item.kind < 0) return false;
						return true;
					}
				);
				ItemKind color = c == null ? ItemKind.Red : c.Item.kind;
				int length = ho.SizeUnrotated.X + ho.SizeUnrotated.Y;
				FireKiteBonus(
					CellsCenter(ho.CellMin, ho.CellMax),
					length,
					color,
					(cell) =>
						(cell.Position.X < ho.CellMin.X || cell.Position.X > ho.CellMax.X
						|| cell.Position.Y < ho.CellMin.Y || cell.Position.Y > ho.CellMax.Y)
						&& !cell.IsKiteGenerator);
			};
			Marker marker = ho.Visual.DefaultAnimation.Markers.TryFind("Bonus");
			if (marker != null) {
				marker.CustomAction += doCollect;
			} else {
				doCollect();
			}
			ho.RenderAboveItems = true;
			ho.Visual.RunAnimation("Hide");
			ho.Visual.AnimationStopped += () => { ho.Visual = null; };
			HiddenObjectCollected.SafeInvoke(ho);
		}

		/// <summary>
		/// Breaks every cell in the inclusive rectangle min..max, so every cell in it must exist.
		/// Wrapped candy is only hit, not locked or auto-broken.
		/// </summary>
		private void DestroyCells(IntVector2 min, IntVector2 max, float lockedFromFallingTimer = 1, BreakType? breakType = null) {
			for (int x = min.X; x <= max.X; x++) {
				for (int y = min.Y; y <= max.Y; y++) {
					if (cells[x, y].Item?.kind == ItemKind.WrappedCandy) {
						WrappedCandy wc = cells[x, y].Item.WrappedCandy;
						// A kite hit removes one layer of wrapped candy. Any other source hits
						// once per remaining health point, counted at the start, which removes it
						// entirely.
						if (breakType == BreakType.Kite) {
							HitWrappedCandy(wc.Item.cell);
						} else {
							for (int i = wc.Health; i > 0; --i)
								HitWrappedCandy(wc.Item.cell);
						}
					} else {
						// Ordinary cells are locked from refilling for the given time and break
						// after float.Epsilon, meaning on the next break check. They are tagged
						// with the break type when one is given.
						cells[x, y].LockFromFalling(lockedFromFallingTimer);
						cells[x, y].AutoBreak(float.Epsilon);
						if (breakType.HasValue) {
							cells[x, y].autoBreakAttribute = breakType.Value;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns a uniformly random cell that satisfies pred, or null when none does.
		/// </summary>
		private Cell GetRandomCellOnBoard(Func<Cell, bool> pred) {
			var list = EnumerateCells().Where(pred).ToList();
			return list.Count > 0 ? Toolbox.Random(list) : null;
		}

		/// <summary>
		/// Picks the flash colour from a random coloured item, falling back to Marble1. It also
		/// snapshots every item outside the object's rectangle now, before any marker delay, as the
		/// set the flash may act on.
		/// </summary>
		private void CollectLightningHiddenObject(HiddenObject ho) {
			Cell cell = GetRandomCellOnBoard(
				(c) => {
					if (c.Item == null) return false;
					if ((int)c.Item.kind < 0) return false;
					return true;
				}
			);
			ItemKind destroyKind = cell == null ? ItemKind.Marble1 : cell.Item.kind;
			HashSet<Item> itemSet = new HashSet<Item>();
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (x >= ho.CellMin.X && x <= ho.CellMax.X && y >= ho.CellMin.Y && y <= ho.CellMax.Y) continue;
					if (cells[x, y] == null) continue;
					if(cells[x, y].Item != null) itemSet.Add(cells[x, y].Item);
				}
			}
			Action doCollect = () => {
				// StartFlash computes the flash count and per-flash delay that FlashTask then uses
				// for the same colour and item set.
				StartFlash(destroyKind, BonusType.None, out int count, out float perFlashDelay, itemSet);
				tasks.Add(FlashTask(ho.CellMin, ho.CellMax, destroyKind, count, perFlashDelay, itemSet, false));
				The.SoundManager.PlaySound("Lightning", null, 0f, 50, 1f, 0.5f);
				Widget effect = FireEffect(ho.Id + "FX", CellsCenter(ho.CellMin, ho.CellMax));
				Colorize(effect, destroyKind);
				FlashItemsDestroyed++;
			};
			Marker marker = ho.Visual.DefaultAnimation.Markers.TryFind("Bonus");
			if (marker != null) {
				marker.CustomAction += doCollect;
			} else {
				doCollect();
			}
			ho.RenderAboveItems = true;
			ho.Visual.RunAnimation("Hide");
			ho.Visual.AnimationStopped += () => { ho.Visual = null; };
			HiddenObjectCollected.SafeInvoke(ho);
		}

		/// <summary>
		/// Coroutine run on release. It clears the object's cells, plays a collect sound, and
		/// schedules a second sound and the score after DefaultTurnLimitDieTime. Unknown object
		/// types throw.
		/// </summary>
		private IEnumerator<object> ReleaseHiddenObjectTask(HiddenObject ho) {
			DestroyCells(ho.CellMin, ho.CellMax, 0.5f, BreakType.HiddenObjectRelease);
			The.SoundManager.PlaySound("HiddenObjectCollect", null, 0f, 50, 1f, 1f, 0.5f);
			float lockTimer = 0;
			hdl.Tasks.Add(WaitAndRunTask(DefaultTurnLimitDieTime, () => {
				The.SoundManager.PlaySound("HiddenObjectCollect", null, 0f, 50, 1.5f, 0.5f, 0.5f);
				// The first argument is the integer cell midpoint; the popup position is the pixel
				// centre. For min (2,3) and max (3,4): (2,3) and CellSize × (6,8)/2 = CellSize ×
				// (3,4). The final flag is true only for Regular objects.
				AddScore((ho.CellMin + ho.CellMax) / 2, The.Config.CollectHiddenObjectScore, 0, ItemKind.None, CellScoreType.Cell, CellSize * (Vector2)(ho.CellMin + ho.CellMax + new IntVector2(1, 1)) / 2f, ho.Type == HiddenObjectType.Regular);
			}));
			// Every cell on the board is locked from falling for 1.5 so nothing refills during the
			// collect sequence.
			foreach (var cell in EnumerateCells()) {
				lockTimer = Mathf.Max(lockTimer, cell.lockedFromFallingTimer);
				cell.LockFromFalling(1.5f);
			}
			// Pauses the task 0.5 before the type-specific collect starts.
			yield return 0.5f;
			ho.RenderAboveItems = true;
			switch (ho.Type) {
			case HiddenObjectType.Line:
				CollectLineHiddenObject(ho);
				break;
			case HiddenObjectType.Bomb:
				CollectBombHiddenObject(ho);
				break;
			case HiddenObjectType.Kite:
				CollectKiteHiddenObject(ho);
				break;
			case HiddenObjectType.Lightning:
				CollectLightningHiddenObject(ho);
				break;
			case HiddenObjectType.Regular:
				CollectRegularHiddenObject(ho);
				break;
			default:
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Regular objects fire no bonus; their cells are just cleared and locked for 1.
		/// </summary>
		private void CollectRegularHiddenObject(HiddenObject ho) {
			DestroyCells(ho.CellMin, ho.CellMax, 1, BreakType.HiddenObjectRelease);
			// Regular objects report collection only after the hide animation finishes; if the
			// animation cannot run, the event is raised at once and the visual is dropped.
			if (ho.Visual != null && ho.Visual.TryRunAnimation("Hide")) {
				ho.Visual.AnimationStopped += () => {
					HiddenObjectCollected.SafeInvoke(ho);
				};
			} else {
				HiddenObjectCollected.SafeInvoke(ho);
				ho.Visual = null;
			}
		}

		public void EnableProjectileFireworks() {
			fireworkCounter = 3;
		}

		/// <summary>
		/// Animates one firework along a random trail. Keys go every 3 frames up to the frame of
		/// the first Stop marker; with no Stop marker the trail is just its starting point.
		/// </summary>
		private void SpawnFirework(Vector2 pos, Vector2 velocity, float angle, Color4? color) {
			var fw = FireEffect("BonusProjectileFirework", pos);
			fw.Rotation = angle;
			Colorize(fw, color);
			int start = 0;
			foreach (var m in fw.DefaultAnimation.Markers) {
				if (m.Action == MarkerAction.Stop) {
					start = m.Frame;
					break;
				}
			}
			IAnimator animator = fw["Firework"].Animators["Position", null];
			animator.Keys.Clear();
			List<Vector2> longestTrail = null;
			// Tries 5 random trails and keeps the one whose final point has the largest Y.
			for (int attempts = 0; attempts < 5; attempts++) {
				List<Vector2> trail = new List<Vector2>();
				float ac = -90;
				float dis = 15;
				// The first segment is velocity length × 0.05, then each step shrinks by 30 down
				// to 30, while the turn jitter grows from 15 by 30 up to 120. For length 1200:
				// steps 60, 30, 30…, jitter 15, 45, 75, 105, 120.
				float step = (float)(velocity.Length * 3f / 30d * 0.5);
				Vector2 p = fw.Size / 2;
				trail.Add(p);
				for (int i = 3; i <= start; i += 3) {
					ac += Mathf.RandomFloat(-dis, dis);
					p += Vector2.CosSinRough(ac * Mathf.DegToRad) * step;
					trail.Add(p);
					dis = Mathf.Min(dis + 30, 120);
					step = Mathf.Max(30, step - 30);
				}
				if (longestTrail == null || longestTrail[longestTrail.Count - 1].Y < p.Y) {
					longestTrail = trail;
				}
			}
			for (int i = 0; i < longestTrail.Count; i++) {
				animator.Keys.Add(i * 3, longestTrail[i], SimpleKeyFunction.Spline);
			}
			int rndSnd = Mathf.RandomInt(1, 6);
			The.SoundManager.PlaySound("BonusFireworks/BonusFirework" + rndSnd, "BonusFirework");
		}

		/// <summary>
		/// Single-cell explosion coloured by the centre item's kind, or Marble1 if the cell is
		/// invalid or empty. The effect is scaled by the radius, with no delay; walls block it.
		/// </summary>
		private void Explode(IntVector2 center, int radius, float waveSpeed, bool hasCarpet) {
			ItemKind itemKind = ItemKind.Marble1;
			if (IsValidCell(center)) {
				Cell cell = GetCell(center);
				if (cell.Item != null) {
					itemKind = cell.Item.kind;
				}
			}
			Explode(center, center, radius, waveSpeed, 0, "BonusBombExp", new Vector2(radius, radius), ColorFromPalette(itemKind), false, hasCarpet);
		}

		/// <summary>
		/// Schedules breaks over the centre rectangle grown by radius; centre (4,4) with radius 1
		/// covers (3,3)–(5,5). It then locks that area, shakes items outside it, and plays the
		/// effect and sound unless frame skipping.
		/// </summary>
		private void Explode(IntVector2 centerMin, IntVector2 centerMax, int radius, float waveSpeed, float delay, string fxName, Vector2? scale, Color4? color, bool passThroughWalls, bool hasCarpet, float? delaySound = null) {
			void PlayBombSFX() {
				The.SoundManager.PlaySound("BombExp", "BombExplosion", 0f, 50, 1f, 0.6f);
			}
			IntVector2 min = centerMin - new IntVector2(radius, radius);
			IntVector2 max = centerMax + new IntVector2(radius, radius);
			HashSet<IntVector2> horizontalWallInRect = new HashSet<IntVector2>();
			HashSet<IntVector2> verticalWallInRect = new HashSet<IntVector2>();
			float lockFromFallingTimer = 0;
			for (int x = min.X; x <= max.X; x++) {
				for (int y = min.Y; y <= max.Y; y++) {
					if (!IsValidCell(x, y)) continue;
					if (GetCell(x, y).BlockedByLock) continue; // blocker bomb was exploded by a different source
					// A cell beyond one side of the centre rectangle is skipped when that side of
					// the rectangle, in the same row or column, has a wall.
					if (!passThroughWalls) {
						if (centerMin.X > x && IsWallOnLeft(new IntVector2(centerMin.X, y))) continue;
						if (centerMax.X < x && IsWallOnRight(new IntVector2(centerMax.X, y))) continue;
						if (centerMin.Y > y && IsWallAbove(new IntVector2(x, centerMin.Y))) continue;
						if (centerMax.Y < y && IsWallBelow(new IntVector2(x, centerMax.Y))) continue;
					}
					// Break time grows with the distance from the blast centre in cell units, with
					// a floor of 0.05. With waveSpeed 0.1, a diagonal neighbour breaks at delay +
					// 0.141 and the centre at delay + 0.05.
					Vector2 distance = (CellCenter(x, y) - CellsCenter(min, max)) / CellSize;
					float timer = delay + Mathf.Max(0.05f, distance.Length * waveSpeed);
					// Match-around cells get break requests in both directions instead of the
					// carpet flag.
					if (cells[x, y].IsMatchAround) {
						cells[x, y].MatchAroundRequestForBreakHorz = cells[x, y].MatchAroundRequestForBreakVert = true;
					} else if (hasCarpet) cells[x, y].AutoBreakWithCarpet = true;
					cells[x, y].autoBreakTimer = timer;
					cells[x, y].autoBreakAttribute = BreakType.Default;
					// Tracks the latest break time in the blast, plus DieTime and 0.1, as the
					// shared lock length.
					lockFromFallingTimer = Mathf.Max(lockFromFallingTimer, timer + DieTime + 0.1f);
					IntVector2 pos = new IntVector2(x, y);
					// Breakable walls touching each cell are queued with that cell's break time.
					// The sets keep any wall key from being queued twice within one explosion.
					if (IsWallAbove(pos, WallDetectionMode.OnlyBreakable) && horizontalWallInRect.Add(pos + IntVector2.Up)) {
						baffleWallsBoard.horizontalBreakList.Add(pos + IntVector2.Up, timer);
					}
					if (IsWallBelow(pos, WallDetectionMode.OnlyBreakable) && horizontalWallInRect.Add(pos)) {
						baffleWallsBoard.horizontalBreakList.Add(pos, timer);
					}
					if (IsWallOnLeft(pos, WallDetectionMode.OnlyBreakable) && verticalWallInRect.Add(pos + IntVector2.Left)) {
						baffleWallsBoard.verticalBreakList.Add(pos + IntVector2.Left, timer);
					}
					if (IsWallOnRight(pos, WallDetectionMode.OnlyBreakable) && verticalWallInRect.Add(pos)) {
						baffleWallsBoard.verticalBreakList.Add(pos, timer);
					}
				}
			}
			// Applies the shared lock to every valid cell in the area, including cells skipped
			// above, so no part refills before the last break ends.
			for (int x = min.X; x <= max.X; x++) {
				for (int y = min.Y; y <= max.Y; y++) {
					if (!IsValidCell(x, y)) continue;
					cells[x, y].lockedFromFallingTimer = Mathf.Max(cells[x, y].lockedFromFallingTimer, lockFromFallingTimer);
				}
			}
			// Items outside the area shake, with force equal to their offset in cells and timing
			// matched to when the wave would reach them.
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (x >= min.X && y >= min.Y && x <= max.X && y <= max.Y) continue;
					if (!IsValidCell(x, y)) continue;
					Item item = cells[x, y].Item;
					if (item != null) {
						Vector2 diff = (CellCenter(x, y) - CellsCenter(min, max)) / CellSize;
						float timer = delay + Mathf.Max(0.05f, diff.Length * waveSpeed);
						item.shakeEffectForce = diff;
						item.shakeEffectTimer = timer;
					}
				}
			}
			if (!Bot.FrameSkipMode) {
				Widget effect = BoardAnimsFrame.FindNode(fxName).DeepCloneFast() as Widget;
				Colorize(effect, color);
				effect.Position = CellsCenter(min, max);
				if (scale.HasValue) {
					effect.Scale = scale.Value;
				}
				overlays.AddNode(effect);
				effect.RunAnimation("Boom");
				effect.AnimationStopped += () => effect.Unlink();
				if (delaySound == null) {
					PlayBombSFX();
				} else {
					hdl.Tasks.Add(WaitAndRunTask((float)delaySound, PlayBombSFX));
				}
			}
		}

		/// <param name="c">Position</param>
		/// <param name="dir">Direction</param>
		/// <param name="cnt">Tiles after this tile</param>
		/// <param name="time">Time to lock</param>
		private void LockFromFallInDirection(IntVector2 c, IntVector2 dir, int cnt, float time) {
			// Walks up to cnt cells from c, excluding c, stopping at the board edge. Only cells
			// already scheduled to break get their lock raised to at least their break time plus
			// 0.2; time does not enter the result.
			while (cnt > 0) {
				c += dir;
				if (!IsCellWithinBoard(c)) break;
				cnt--;
				Cell cell = cells[c.X, c.Y];
				if (cell != null && cell.autoBreakTimer > 0) {
					cell.lockedFromFallingTimer = Mathf.Max(cell.lockedFromFallingTimer, cell.autoBreakTimer + 0.2f);
				}
			}
		}

		/// <summary>
		/// Uses the Kite_1 widget for distances over 400 and Kite_2 otherwise, coloured by the
		/// given kind.
		/// </summary>
		private Cell DestroyCellWithKite(Vector2 src, IntVector2 dst, ItemKind color, bool carpet) {
			float distance = (CellCenter(dst) - src).Length;
			int kiteIndex = distance > 400 ? 1 : 2;
			var props = new KiteProjecileProperties() {
				KiteFX = "KiteNewHitFX",
				KiteWidget = BoardAnimsFrame.Find<Widget>("Kite_" + kiteIndex).Clone<Widget>(),
				ShouldColorized = true,
				Color = color
			};
			return DestroyCellWithKite(src, dst, props, carpet);
		}

		/// <summary>
		/// Generator kites fly a fixed 0.9 and set no break timer. When the kite dies, items in the
		/// 3×3 around the target shake for 0.2 and the cell is destroyed on the next update.
		/// Returns the projectile.
		/// </summary>
		private KiteProjectile DestroyCellWithKiteGenerator(Vector2 src, IntVector2 dst, KiteProjecileProperties props, bool carpet) {
			float time = 0.9f;
			Cell cell = GetCell(dst);
			cell.IsTargeted = true;
			var effectActionDest = new Action(() => {
				Widget effect = FireEffect(props.KiteFX, CellCenter(dst.X, dst.Y));
				IntVector2 min = dst + new IntVector2(-1, -1);
				IntVector2 max = dst + new IntVector2(+1, +1);
				for (int x = 0; x < width; x++) {
					for (int y = 0; y < height; y++) {
						if (x < min.X || y < min.Y || x > max.X || y > max.Y) continue;
						if (!IsValidCell(x, y)) continue;
						Item item = cells[x, y].Item;
						if (item != null) {
							Vector2 diff = (CellCenter(x, y) - CellsCenter(min, max)) / CellSize;
							float timer = 0.2f;
							item.shakeEffectForce = diff;
							item.shakeEffectTimer = timer;
						}
					}
				}
				if (props.ShouldColorized) {
					Colorize(effect, props.Color);
				}
				Application.InvokeOnNextUpdate(() => {
					DestroyCell(cell.Position.X, cell.Position.Y, BreakType.KiteGenerator);
				});
			});
			var kite = new KiteProjectile(props.KiteWidget, src, CellCenter(dst), time, 0f, KiteSource.KiteGenerator, null, false) {
				Died = effectActionDest
			};
			if (props.ShouldColorized) {
				kite.Colorize(this, props.Color);
			}
			projectiles.Add(kite);
			return kite;
		}

		/// <summary>
		/// Flight time is 2 × distance / BlackHoleWaveSpeedModifier. The cell's break timer is the
		/// flight time plus ItemWalkerSwapTime minus 0.2, and the kite's death only adds a hit
		/// effect. Returns the target cell.
		/// </summary>
		private Cell DestroyCellWithKite(Vector2 src, IntVector2 dst, KiteProjecileProperties props, bool carpet) {
			var vec = CellCenter(dst) - src;
			float time = 2 * vec.Length / BlackHoleWaveSpeedModifier;

			Cell cell = GetCell(dst);
			cell.autoBreakTimer = time + ItemWalkerSwapTime - 0.2f;
			cell.autoBreakAttribute = BreakType.Kite;
			cell.AutoBreakWithCarpet = carpet;
			cell.IsTargeted = true;
			var kite = new KiteProjectile(props.KiteWidget, src, CellCenter(dst), time, ItemWalkerSwapTime, KiteSource.None, null, true) {
				Died = () => {
					Widget effect = FireEffect(props.KiteFX, CellCenter(dst.X, dst.Y));
					if (props.ShouldColorized) {
						Colorize(effect, props.Color);
					}
				}
			};
			if (props.ShouldColorized) {
				kite.Colorize(this, props.Color);
			}
			projectiles.Add(kite);
			return cell;
		}

		/// <summary>
		/// Computes flight time as for kite hits and passes it to applyToCell before launch. The
		/// source cell must hold an item, whose kind colours the kite. Returns flight time + 0.2.
		/// </summary>
		private float LaunchKiteWithBonus(IntVector2 src, IntVector2 dst, BonusType bonus, Action<Cell, float> applyToCell, Action onFinish = null) {
			Vector2 vec = CellCenter(dst) - CellCenter(src);
			float distance = vec.Length;
			float flyingTime = 2f * distance / BlackHoleWaveSpeedModifier;
			Cell c = GetCell(dst);
			if (applyToCell != null) {
				applyToCell(c, flyingTime);
			}
			ItemKind kind = GetCell(src).Item.kind;
			vec = vec.Normalized;
			string bonusEFFX = null;
			// Effect name: AreaBomb gives "Bomb", Kite gives "Electro", any other bonus "Line".
			switch (bonus) {
			case BonusType.AreaBomb:
				bonusEFFX = "Bomb";
				break;
			case BonusType.Kite:
				bonusEFFX = "Electro";
				break;
			default:
				bonusEFFX = "Line";
				break;
			}
			int kiteIndex = distance > 400 ? 1 : 2;
			var kite = new KiteProjectile(BoardAnimsFrame.Find<Widget>("Kite_" + kiteIndex).Clone<Widget>(), 
				CellCenter(src), 
				CellCenter(dst), 
				flyingTime, ItemWalkerSwapTime, 
				KiteSource.None, 
				bonusEFFX, 
				true) {
				Died = onFinish
			};
			kite.Colorize(this, kind);
			projectiles.Add(kite);
			return flyingTime + 0.2f;
		}

		/// <summary>
		/// Reads the activator's kind at launch. On landing, it queues a KiteWithBonus at the
		/// target to be fired later.
		/// </summary>
		private float ActivateBonusWithKite(IntVector2 src, IntVector2 dst, BonusType bonus, bool hasCarpet) {
			Cell activatorCell = GetCell(src);
			ItemKind kind = activatorCell.Item.kind;
			return LaunchKiteWithBonus(src, dst, bonus, null, () => {
				kiteBonuses.Add(new KiteWithBonus(dst, bonus, kind, hasCarpet));
			});
		}

		/// <summary>
		/// Gives the target's item the bonus at launch and highlights it for flight time + 1.2; the
		/// target must hold an item.
		/// </summary>
		private void ConvertMarbleWithKite(IntVector2 src, IntVector2 dst, BonusType bonus) {
			LaunchKiteWithBonus(src, dst, bonus, (c, flyingTime) => {
				c.Item.bonus = bonus;
				c.Item.bonusHighlightTimer = flyingTime + 1f + 0.2f;
			}, null);
		}

		/// <summary>
		/// Breaks outward both ways along dir and locks both lines and the centre until the longer
		/// line ends. With distances 3 and 5, the lock is 5 × LineBreakSpeed + DieTime + 0.1.
		/// </summary>
		private void FireBombBonus(IntVector2 center, IntVector2 dir, ItemKind? itemKind = null, bool hasCarpet = false) {
			Item i = cells[center.X, center.Y].Item;
			int breakDistance1 = AutoBreakInDirection(center, dir, 0, LineBreakSpeed, hasCarpet);
			int breakDistance2 = AutoBreakInDirection(center, dir * -1, 0, LineBreakSpeed, hasCarpet);
			float lockTimer = Math.Max(breakDistance1, breakDistance2) * LineBreakSpeed + DieTime + 0.1f;
			LockFromFallInDirection(center, dir, breakDistance1, lockTimer);
			LockFromFallInDirection(center, dir * -1, breakDistance2, lockTimer);
			Cell cell = cells[center.X, center.Y];
			cell.lockedFromFallingTimer = Mathf.Max(cell.lockedFromFallingTimer, lockTimer);

			// Score kind is the explicit kind if given; otherwise the centre item's kind, with
			// blocker bombs scored as their basis kind.
			ItemKind itemKindForScore;
			if (itemKind != null) {
				itemKindForScore = (ItemKind)itemKind;
			} else {
				itemKindForScore = i.kind;
				if (itemKindForScore == ItemKind.BlockerBomb) {
					itemKindForScore = i.blockerBombBasisItemKind;
				}
			}
			AddScore(center, The.Config.FireLineBombScore, 0, (ItemKind)(itemKind != null ? itemKind : itemKindForScore), CellScoreType.Cell);
			// Blocker bombs do not count toward ExplodedLineBombs.
			if (i != null && i.kind != ItemKind.BlockerBomb) {
				ExplodedLineBombs++;
			}
			The.SoundManager.PlaySound("LineExp", "LineBonusExplosion", 0f, 10, bonusPitch, 0.6f);
			bonusPitch = Mathf.Min(4.3f, bonusPitch + 0.04f);
			bonusPitchTimer = 0.5f;
		}

		/// <summary>
		/// Does nothing for invalid cells, empty cells or items without a bonus.
		/// </summary>
		private void FireBonus(IntVector2 center) {
			if (!IsValidCell(center) || cells[center.X, center.Y].Item == null) return;
			Cell cell = cells[center.X, center.Y];
			Item i = cell.Item;
			BonusType bonus = i.bonus;
			if (bonus == BonusType.None) return;
			if (bonus == BonusType.AreaBomb) {
				Explode(center, 1, 0.1f, cell.HasCarpet);
				AddScore(center, The.Config.Fire3x3BombScore, 0, i.kind, CellScoreType.Cell);
				// areaBombExplosionCount rises on every firing, while ExplodedAreaBombs counts
				// each item only once through areaBombScoreCounted.
				i.areaBombExplosionCount++;
				if (!i.areaBombScoreCounted) {
					ExplodedAreaBombs++;
					i.areaBombScoreCounted = true;
				}
			} else if (bonus == BonusType.HorizontalBomb) {
				FireBombBonus(center, new IntVector2(1, 0), null, false);
			} else if (bonus == BonusType.VerticalBomb) {
				FireBombBonus(center, new IntVector2(0, 1), null, false);
			} else if (bonus == BonusType.Kite) {
				// Kite bonuses fire 3 kites, never at the firing cell or at cells whose blocked
				// value is 17.
				FireKiteBonus(CellCenter(center), 3, i.kind, c => c.Position != center && c.blocked != 17, cell.HasCarpet);
				AddScore(center, The.Config.FireKiteScore, 0, i.kind, CellScoreType.Cell);
			}
			PopupBloggerTournament(cells[center.X, center.Y], null);
			PopupTeamTournament(cells[center.X, center.Y], null);
			// Line and kite items keep areaBombExplosionCount at 0, so they always notify; an area
			// bomb notifies only on its first explosion.
			if (i.areaBombExplosionCount <= 1 && OnFireBonus != null) {
				OnFireBonus(i);
			}
		}
		public bool TournamentDisabled { get; set; }
		public bool TeamTournamentDisabled { get; set; }
		public bool DecorativeEventDisabled { get; set; }
		public bool DecorativeEventLiteDisabled { get; set; }
	}
}

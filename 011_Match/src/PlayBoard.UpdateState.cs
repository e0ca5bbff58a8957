/*
 * Advances the board by one tick. It first walks every cell and moves each item according to its
 * cell's state (falling, swapping, flying, dying), ages item and cell timers, and runs any
 * auto-destruction that is due. It then breaks queued baffle walls and turns the matches on the
 * board into deaths, bonuses, carpet and score. Swaps that produced no match are reverted, and
 * bonuses left by matches are fired. Finally, cornerstones are delivered, and idleSteps is set
 * while anything is still in motion. Swap results gathered in the cell loop are used later by
 * CheckSwap and by the revert pass, and the matchProcessing flags set on matched cells are cleared
 * by ResetMatchProcessingFlags before the final sweep.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Testing;
using Yuzu;

namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// dt is added to every state timer here, while the integrations for velocity and the
		/// rotation spring use the capped fdt instead.
		/// </summary>
		private void UpdateState(float dt)
		{
			// A forward swap finishing sets requestTestingForMatch. swapFirst and swapSecond keep
			// the first two such cells in scan order, so CheckSwap runs only when both halves of a
			// swap finish in the same tick.
			var requestTestingForMatch = false;
			IntVector2? swapFirst = null;
			IntVector2? swapSecond = null;
			// Caps the step at 0.06 for the gravity and spring integrations; for example, a 0.1
			// frame advances them by only 0.06.
			float fdt = Mathf.Min(dt, 60 * 0.001f);
			// The falling item is drawn scale cells back toward its fall source; for example,
			// fallTime 0.25 gives an offset of 0.75 of a cell, shrinking to zero as fallTime
			// reaches 1.
			float scale = 1 - fallTime;
			Vector2 cellSize = scale * CellSize;
			for (var i = 0; i < width; i++) {
				for (var j = 0; j < height; j++) {
					var cell = cells[i, j];
					if (cell == null) {
						continue;
					}
				
					bool autoDestroy = false;
					BreakType autoDestroyAttribute = BreakType.Default;

					if (cell.Item != null) {
						var item = cell.Item;

						// The spawnedByTeleport flag is dropped as soon as the item sits in a cell
						// that is not a teleport spawner.
						if (cell.teleportSpawner == false && item.spawnedByTeleport == true) {
							item.spawnedByTeleport = false;
						}

						Direction itemPrevClipDirection = Direction.Up;
						float itemClip = 0;

						if (cell.state == CellState.Falling) {
							Vector2 p = CellCenter(i, j) + (cell.currentFallSource).ToVector() * cellSize;
							// A non-zero sideFall adds a sideways offset along the fall-source
							// direction turned clockwise, so diagonal falls are drawn between
							// columns.
							if (cell.sideFall != 0) {
								p += (cell.currentFallSource).RotateCW().ToVector() * (float)cell.sideFall * cellSize;
							}

							item.position = p;

							// Because && binds tighter than ||, this reads as "spawner, or
							// teleport target with no side fall"; items entering that way are
							// clipped by scale on the side they come from.
							if (cell.spawner || cell.teleportSource != Board.InvalidCell && cell.sideFall == 0) {
								itemClip = scale;
								itemPrevClipDirection = cell.currentFallSource;
								// When the teleport source is not held by a longboard, this stores
								// the offset from the item to the matching point at the source
								// cell, along with that cell's fall direction, as the clipping
								// pair.
								if (cell.teleportSource != Board.InvalidCell && cell.sideFall == 0 && !GetCell(cell.teleportSource).isLockedByLongboard) {
									item.clippingPairOffset = CellCenter(cell.teleportSource) + GetCell(cell.teleportSource).FallDirection.ToVector() * fallTime * CellSize - item.position;
									item.clippingPairDirection = GetCell(cell.teleportSource).FallDirection;
								} else {
									item.clippingPairOffset = Vector2.Zero;
									item.clippingPairDirection = Direction.Undefined;
								}
							}
						} else if (cell.state == CellState.SwappingForward || cell.state == CellState.SwappingBackward) {
							cell.timer += dt;
							// s runs from 1 down to 0 as 1 - sin² of the clamped progress, so the
							// item starts one cell away along direction and eases into the centre;
							// at half of SwapTime, s is 0.5.
							float s = 1 - Mathf.Sqr(Mathf.Sin(Mathf.Clamp(cell.timer / Board.SwapTime, 0.0f, 1.0f) * 0.5f * Mathf.Pi));
							item.position = CellCenter(i, j) + (Vector2) cell.direction * s * CellSize;
							// A finished forward swap waits in TestingForMatch for the match pass
							// below, while a finished backward (revert) swap simply goes idle.
							if (cell.timer >= Board.SwapTime) {
								if (cell.state == CellState.SwappingForward) {
									cell.state = CellState.TestingForMatch;
									requestTestingForMatch = true;
									if (!swapFirst.HasValue) {
										swapFirst = new IntVector2(i, j);
									} else if (!swapSecond.HasValue) {
										swapSecond = new IntVector2(i, j);
									}
								} else {
									cell.state = CellState.Idle;
								}
							}
						} else if (cell.state == CellState.SwappingWithWalker) {
							cell.timer += dt;
							// The walker swap uses the same easing over ItemWalkerSwapTime; a
							// BlockerBomb's widget is moved along with it.
							float s = 1 - Mathf.Sqr(Mathf.Sin(Mathf.Clamp(cell.timer / ItemWalkerSwapTime, 0.0f, 1.0f) * 0.5f * Mathf.Pi));
							cell.Item.position = CellCenter(i, j) + (Vector2)cell.direction * s * CellSize;
							if(cell.Item.widget != null && cell.Item.kind == ItemKind.BlockerBomb) {
								cell.Item.widget.Position = cell.Item.position;
							}
							if (cell.timer >= ItemWalkerSwapTime) {
								cell.state = CellState.Idle;
							}
						} else if (cell.state == CellState.FlyingTo) {
							// Items carrying a wind effect hold at the start offset for 0.4 before
							// flying (see the else branch).
							float extraDelay = item.windEffect != null ? 0.4f : 0;
							cell.timer += dt;
							if (cell.timer >= extraDelay) {
								var fallingTimer = cell.timer - extraDelay;
								float totalDistance = cell.flyingOffset.Length;
								// Flight time is distance/600 but at least 0.4; for example, 300
								// gives 0.5 and 120 gives 0.4.
								float totalDistanceT = Mathf.Max(0.4f, totalDistance / 600);
								float t = Toolbox.SineSoftMotion(Mathf.Min(1, fallingTimer / totalDistanceT));
								// normal is the offset turned 90° and scaled by 0.2; scaled by
								// sin(tπ), it bends the path into an arc that peaks mid-flight
								// while the item moves from centre+flyingOffset to the centre.
								Vector2 normal = new Vector2(-cell.flyingOffset.Y, cell.flyingOffset.X) * 0.2f;
								item.position = CellCenter(i, j) + (1 - t) * cell.flyingOffset + normal * Mathf.Sin(t * Mathf.Pi);
								item.rotation = t * (totalDistance > BlackHoleWaveSpeedModifier ? 720 : 360);
								if(item.windEffect != null) {
									item.windEffect.Position = item.position;
									item.windEffect.Number = Mathf.Lerp(t, 40, 20);
								}
								// On arrival, a Cornerstone keeps spreading carpet, while other
								// items stop. The rotation is reset with a speed of 110, which the
								// spring further down then damps out.
								if (fallingTimer >= totalDistanceT) {
									cell.state = CellState.Idle;
									if (item.IsSpreadingCarpet) {
										if (item.kind != ItemKind.Cornerstone) {
											item.IsSpreadingCarpet = false;
										}

										ApplyCarpet(cell);
									}

									item.rotation = 0;
									item.rotationSpeed = 110;
									if (item.windEffect != null) {
										item.windEffect.Number = 0;
										// dieTimer is captured by the callback, so the wind effect
										// unlinks itself 1.5 after it lands; LegacyBoardUpdates
										// chooses between hooking the node's Updating event and
										// registering with UpdateBehaviourNode.
										float dieTimer = 0;
										if (LegacyBoardUpdates) {
											var windEffect = item.windEffect;
											windEffect.Updating += (float delta) =>
											{
												dieTimer += delta;
												if (dieTimer > 1.5f) {
													item.windEffect.Unlink();
												}
											};
										} else {
											UpdateBehaviourNode.RegisterUpdating(item.windEffect, (float delta) =>
											{
												dieTimer += delta;
												if (dieTimer > 1.5f) {
													item.windEffect.Unlink();
												}
											});
										}
									}
								}
							} else {
								item.position = CellCenter(i, j) + cell.flyingOffset;
							}
						} else if (cell.state == CellState.DyingSpecial) {
							// Plain Euler integration, with a downward acceleration of 1500 per
							// second squared.
							item.velocity += new Vector2(0, 1500 * fdt);
							item.position += item.velocity * fdt;
							item.rotation += item.rotationSpeed * fdt;
						} else if (cell.state == CellState.DyingSpiral) {
							cell.timer += dt;
							// The spiral lasts distance/600 but at least 0.1. At timer 0 the
							// rotated offset cancels flyingOffset, so the item sits at the centre;
							// as ft reaches 1 the subtracted term vanishes and the item ends at
							// centre+flyingOffset, spinning at an angle of
							// timer^1.5·spiralDyingSpeed.
							float totalDistance = cell.flyingOffset.Length;
							float totalDistanceT = Mathf.Max(0.1f, totalDistance / 600);
							float ft = Mathf.Min(1, cell.timer / totalDistanceT);
							Vector2 itemPosition = CellCenter(i, j) + cell.flyingOffset - Matrix32.Rotation(Mathf.Pow(cell.timer, 1.5f) * cell.spiralDyingSpeed) * cell.flyingOffset * (1 - ft * ft);
							item.position = itemPosition;

							var marbleRotation = Mathf.Pow(cell.timer, 1.5f) * cell.spiralDyingSpeed * 60;
							// Only kinds whose numeric value lies between -8 and -5 take the
							// spiral spin as their drawn rotation.
							if ((int)item.kind <= -5 && (int)item.kind >= -8) {
								item.rotation = marbleRotation;
							}
						} else {
							// Items in any other state snap to the centre; autoDestroyTimer only
							// flags destruction, which runs at the end of this cell's iteration.
							item.position = CellCenter(i, j);

							if (item.autoDestroyTimer > 0) {
								item.autoDestroyTimer -= dt;
								if (item.autoDestroyTimer <= 0) {
									autoDestroy = true;
								}
							}
						}

						// Outside the spawner/teleport falling case, these reset the clipping to 0
						// and the direction to Up.
						item.clipping = itemClip;
						item.clipDirection = itemPrevClipDirection;

						if (item.squatTime > 0) {
							// squatTime falls from 2 to 0, so t rises from 0 to 4. m eases in
							// until t reaches ItemWalkerSwapTime and then eases back out over 0.7,
							// pushing the item up to 8 units along the fall direction.
							var t = (1 - item.squatTime / 2) * 4;
							var m = t < ItemWalkerSwapTime ? Toolbox.SineSoftMotion(t / ItemWalkerSwapTime) : Toolbox.SineSoftMotion(1 - (t - ItemWalkerSwapTime) / 0.7f);
							item.position += cell.FallDirection.ToVector() * (m * 8f);
						}

						// Kites and plasma balls get their widget on first need; other widgets are
						// removed when CanOverrideAnimation is false, except for BlockerBomb,
						// ExtraMovesBomb, and a FlashBomb whose widget is not IceBombMarble.
						if (item.bonus == BonusType.Kite) {
							if (item.widget == null && item.cell.state != CellState.Dying) {
								AnimateItem(item, "KiteOnBoard", "Def");
							}
						} else if(item.kind == ItemKind.PlasmaBall) {
							if(item.widget == null) {
								AnimateItem(item, "PlasmaBall", "Show");
							}
						} else if (item.widget != null) {
							if (!CanOverrideAnimation(item)) {
								if(item.kind != ItemKind.BlockerBomb && item.kind != ItemKind.ExtraMovesBomb) {
									if (item.kind != ItemKind.FlashBomb || item.widget.Id == "IceBombMarble") {
										UnAnimateItem(item);
									}
								}
							}
						}

						// The widget follows the item, offset and scaled by the cell's conveyor
						// values.
						if (item.widget != null) {
							item.widget.Position = item.position;
							item.widget.Position += item.cell.ConveyorOffset;
							item.widget.Scale = Vector2.One * item.cell.ConveyorScaleModifier;
						}

						// Turn-limited items get a looping background effect cloned from
						// BoardAnimsFrame on their first tick. Because it is unlinked, it is
						// updated manually on later ticks; the ice icon's rotation wraps at 360.
						if (item.turnLimit > 0) {
							if (item.bombFX == null) {
								string fxAnimationName = item.iceBomb ? "IceBackFX" : "BombBackFX";
								var node = BoardAnimsFrame.FindNode(fxAnimationName);
								var cloned = node.DeepCloneFast<Widget>();
								cloned.Unlink();
								cloned.Position = CellCenter(i, j) + item.cell.ConveyorOffset;
								cloned.TryRunAnimation("Loop");
								item.bombFX = cloned;
							} else {
								item.bombFX.Update(dt);
								item.bombFX.Position = item.position + item.cell.ConveyorOffset;
								if (item.iceBomb) {
									item.iceBombIcoRotation = (item.iceBombIcoRotation + IceBombIcoRotationSpeed * dt) % 360;
								}
							}
						}

						// Highlight timers count down and stop at zero, while
						// cornerstoneVisualTimer only ever grows.
						item.bobEffectTimer = Mathf.Max(0, item.bobEffectTimer - dt);
						item.matchHighlightTimer = Mathf.Max(0, item.matchHighlightTimer - dt);
						item.bonusHighlightTimer = Mathf.Max(0, item.bonusHighlightTimer - dt);
						item.cornerstoneVisualTimer += dt;

						// Once its highlight has expired, a kite still on Def switches to Show.
						if (item.bonus == BonusType.Kite && item.widget != null && item.bonusHighlightTimer <= 0 && item.widget.CurrentAnimation == "Def") {
							item.widget.TryRunAnimation("Show");
						}

						// When a shake timer expires on an idle cell with blocked >= 0, a
						// directional MarbleNEW animation is chosen from the force direction; it
						// is skipped in Bot.FrameSkipMode.
						if (item.shakeEffectTimer > 0 && !Bot.FrameSkipMode) {
							item.shakeEffectTimer -= dt;
							if (item.shakeEffectTimer <= 0) {
								var cellIsMoving = cell.state != CellState.Idle;
								var itemBlockedByChainOrLock = cell.blocked >= 0;
								if (!cellIsMoving && CanOverrideAnimation(item) && itemBlockedByChainOrLock) {
									var animationName = "";
									bool shouldAddMore = false;
									// The angle is shifted so that 0 points up and then offset by
									// 22.5 before bucketing by 45°; for example, a force of (1,0)
									// gives 0+90+22.5 = 112.5, which is Right, and (0,-1) gives
									// 0+22.5, which is Up.
									float angle = item.shakeEffectForce.Atan2Deg + 90;
									if (angle < 0) {
										angle += 360;
									}

									angle += 22.5f;
									if (angle < 45) {
										animationName += "Up";
										shouldAddMore = true;
									} else if (angle < 90) {
										animationName += "UpRight";
									} else if (angle < 135) {
										animationName += "Right";
										shouldAddMore = true;
									} else if (angle < 180) {
										animationName += "DownRight";
									} else if (angle < 225) {
										animationName += "Down";
										shouldAddMore = true;
									} else if (angle < 270) {
										animationName += "DownLeft";
									} else if (angle < 315) {
										animationName += "Left";
										shouldAddMore = true;
									} else {
										animationName += "UpLeft";
									}

									// Cardinal directions get "More" appended when the force
									// length is below 5.
									if (shouldAddMore && item.shakeEffectForce.SqrLength < 5.0f.Sqr()) {
										animationName += "More";
									}

									AnimateItem(item, "MarbleNEW", animationName);
									// When the shake animation stops, the item goes back to its
									// default look.
									item.widget.AnimationStopped += () => {
										UnAnimateItem(item);
									};
								}
							}
						}

						// A damped spring pulls rotation back to zero, with acceleration of
						// -100·rotation - 5·rotationSpeed. Flying and special or spiral dying are
						// excluded because those branches set rotation directly.
						if (cell.state != CellState.FlyingTo) {
							if (cell.state != CellState.DyingSpecial && cell.state != CellState.DyingSpiral) {
								var rotationSpeedInverse = item.rotationSpeed * -5;
								var rotationInverse = item.rotation * -100;
								item.rotationSpeed += rotationInverse * fdt + rotationSpeedInverse * fdt;
								var wasItemRotationPositive = item.rotation > 0;
								item.rotation += item.rotationSpeed * fdt;
								var isItemRotationPositive = item.rotation > 0;
								// If rotation crosses zero while the speed is below
								// ItemRotationStopSpeed, it snaps to rest instead of oscillating
								// further.
								if (wasItemRotationPositive != isItemRotationPositive && item.rotationSpeed.Abs() < ItemRotationStopSpeed) {
									item.rotationSpeed = 0;
									item.rotation = 0;
								}
							}
						}

						item.squatTime = Mathf.Max(item.squatTime - dt, 0);

						// When waveTimer expires, the item gets a spin kick. The kick is reversed
						// when the fall direction is modified to Left or Up with gravity visible,
						// and in that case a squat of 2 also starts.
						if (item.waveTimer > 0) {
							item.waveTimer -= dt;
							if (item.waveTimer <= 0) {
								if (haveModifiedFallDirection && (cell.FallDirection == Direction.Left || cell.FallDirection == Direction.Up) && cell.GravityVisible) {
									item.rotationSpeed -= ItemRotationSpringAcceleration;
								} else {
									item.rotationSpeed += ItemRotationSpringAcceleration;
								}

								if (haveModifiedFallDirection && cell.GravityVisible) {
									item.squatTime = 2;
								}
							}
						}

						// Holding the selected cell for more than 0.4 zooms its item toward 1.8 at
						// 3 per second; everything else returns to 1 at 4 per second, so a full
						// zoom-out takes 0.2.
						if (mouseHold && mouseHoldTime > 0.4f && i == selectedCell.X && j == selectedCell.Y) {
							item.zoomInFactor = Mathf.Min(item.zoomInFactor + dt * 3, 1.8f);
						} else {
							item.zoomInFactor = Mathf.Max(item.zoomInFactor - dt * 4, 1.0f);
						}

						// Key, surprise, decorative and ticket overlays are scaled to the item's
						// zoom.
						if (item.kind != ItemKind.BlockerBomb && item.hasKey && item.keyVisual != null) {
							item.keyVisual.Scale = new Vector2(item.zoomInFactor);
						}

						if (item.hasSurpriseReward && item.surpriseRewardVisual != null) {
							item.surpriseRewardVisual.Scale = new Vector2(item.zoomInFactor);
						}

						if (item.HasDecorativeItem && item.decorativeItemVisual != null) {
							item.decorativeItemVisual.Scale = new Vector2(item.zoomInFactor);
						}

						if (item.HasDecorativeLiteItem && item.decorativeLiteItemVisual != null) {
							item.decorativeLiteItemVisual.Scale = new Vector2(item.zoomInFactor);
						}

						if (item.HasTicketManiaItem && item.ticketManiaItemVisual != null) {
							item.ticketManiaItemVisual.Scale = new Vector2(item.zoomInFactor);
						}

						// A dying item finishes after DieTime (TurnLimitDieTime for turn-limited
						// items) or as soon as its widget's default animation has stopped.
						if (cell.state == CellState.Dying) {
							cell.timer += dt;
							if (cell.timer >= (item.turnLimit > 0 ? TurnLimitDieTime : DieTime)
								|| (item.widget != null && !item.widget.DefaultAnimation.IsRunning)) {
								// A BlockerBomb requests auto-destruction if it blasts, but it
								// leaves the cell only once its animation has stopped or it is
								// fully transparent; otherwise the check repeats on the next tick.
								if (item.kind == ItemKind.BlockerBomb) {
									autoDestroy |= item.blockerBombBlast;

									if (item.widget != null && (!item.widget.DefaultAnimation.IsRunning || item.widget.Opacity == 0f)) {
										item.widget.UnlinkAndDispose();
										cell.Item = null;
									}
								} else {
									// Other items leave the cell at once. A widget still animating
									// is unlinked by its AnimationStopped handler, using wcopy
									// because item.widget is set to null next.
									if (item.widget != null) {
										if (!item.widget.DefaultAnimation.IsRunning || item.widget.Opacity == 0) {
											item.widget.Unlink();
										} else {
											var wcopy = item.widget;
											wcopy.AnimationStopped += () =>
											{
												wcopy.Unlink();
											};

										}
										item.widget = null;
									}
									cell.Item = null;
								}
							}
						} else if (cell.state == CellState.DyingSpiral) {
							// The spiral ends at the same duration as the motion above. A non-ice
							// cell dies with FlashBombFinish and keeps its item as a
							// SurpriseReward only if the item has one and the cell is blocked; an
							// ice cell just goes idle.
							float totalDistance = cell.flyingOffset.Length;
							float totalDistanceT = Mathf.Max(0.1f, totalDistance / 600);
							if (cell.timer >= totalDistanceT) {
								if (!cell.IsIce) {
									Die(cell, BreakType.FlashBombFinish);
									cell.state = CellState.Idle;
									UnAnimateItem(cell.Item);
									if (cell.Item != null && cell.Item.hasSurpriseReward && cell.blocked > 0) {
										cell.Item.kind = ItemKind.SurpriseReward;
									} else {
										cell.Item = null;
									}
								} else {
									cell.state = CellState.Idle;
								}
							}
						}
					}

					cell.lockedFromFallingTimer = Mathf.Max(0, cell.lockedFromFallingTimer - dt);

					// When autoBreakTimer expires, the stored break attribute is used for this
					// destruction and then reset to Default.
					if (cell.autoBreakTimer > 0) {
						cell.autoBreakTimer -= dt;
						if (cell.autoBreakTimer <= 0) {
							autoDestroy = true;
							autoDestroyAttribute = cell.autoBreakAttribute;
							cell.autoBreakAttribute = BreakType.Default;
						}
					}

					if (cell.GravityWaveTimer > 0) {
						cell.GravityWaveTimer -= dt;
						// The gravity effect starts when the timer expires, unless gravity is
						// hidden or frames are being skipped.
						if (cell.GravityWaveTimer <= 0 && !Bot.FrameSkipMode && cell.GravityVisible) {
							StartGravityFX(i, j);
						}
					}

					// The destruction is deferred to this point, so all of the cell's updates for
					// this tick have already run.
					if (autoDestroy) {
						DestroyCell(i, j, autoDestroyAttribute);
					}
				}
			}

			// Execute(dt) yields the wall positions whose break is due this tick. Horizontal walls
			// pass true and vertical walls pass false, matching the neighbour checks in the match
			// pass.
			foreach (IntVector2 pos in baffleWallsBoard.horizontalBreakList.Execute(dt)) {
				BreakWall(pos.X, pos.Y, true);
			}

			foreach (var pos in baffleWallsBoard.verticalBreakList.Execute(dt)) {
				BreakWall(pos.X, pos.Y, false);
			}

			// The wave lights up breakable walls above and to the left of each position, which are
			// stored at (x, y-1) and (x-1, y) respectively.
			foreach (IntVector2 pos in baffleWallsBoard.UpdateWave(dt)) {
				if (IsWallAbove(pos, WallDetectionMode.OnlyBreakable)) {
					RunWallAnimation(pos.X, pos.Y - 1, true, "BreakableWallFXAdd", "Start");
				}
				if (IsWallOnLeft(pos, WallDetectionMode.OnlyBreakable)) {
					RunWallAnimation(pos.X - 1, pos.Y, false, "BreakableWallFXAdd", "Start");
				}
			}

			// check for matches

			float scoreMultiplier = 0;

			if (swapFirst != null && swapSecond != null) {
				// scoreMultiplier is filled here and later becomes the falling lock timer for
				// matched cells.
				CheckSwap(swapFirst.Value, swapSecond.Value, out scoreMultiplier);
			}

			List<MatchRec> matches = null;
			// The list is created on the first match only, so null means nothing matched this
			// tick; each match is a rectangle from lt to rb, coloured by its lt cell.
			FindMatches((lt, rb) => {
				if (matches == null) {
					matches = new List<MatchRec>();
				}
				matches.Add(new MatchRec(lt, rb, GetColorSafe(lt)));
			}, false);
			List<IntVector2> matchLeftovers = null;

			if (matches != null) {
				var cell1 = GetCell(swapFirst.GetValueOrDefault());
				var cell2 = GetCell(swapSecond.GetValueOrDefault());
				// A Cornerstone in the swap either spreads carpet to its cell or starts spreading
				// if its cell already has carpet; when both cells hold one, only cell1 is handled.
				if(cell1 != null && cell2 != null) {
					if (cell1.Item != null && cell1.Item.kind == ItemKind.Cornerstone) {
						if (cell1.Item.IsSpreadingCarpet) {
							ApplyCarpet(cell1);
						} else if (cell1.HasCarpet) {
							cell1.Item.IsSpreadingCarpet = true;
						}
					} else if (cell2.Item != null && cell2.Item.kind == ItemKind.Cornerstone) {
						if (cell2.Item.IsSpreadingCarpet) {
							ApplyCarpet(cell2);
						} else if (cell2.HasCarpet) {
							cell2.Item.IsSpreadingCarpet = true;
						}
					}
				}

				bool swapMatched = false;

				// The first pass marks every matched cell. It records as swapPoint the last cell
				// found still in TestingForMatch, and flags any match that contains a kite.
				for (int k = 0; k < matches.Count; k++) {
					var m = matches[k];
					for (int i = m.lt.X; i <= m.rb.X; i++) {
						for (int j = m.lt.Y; j <= m.rb.Y; j++) {
							var cell = cells[i, j];
							cells[i, j].matchProcessing = true;
							if (cells[i, j].state == CellState.TestingForMatch) {
								swapMatched = true;
								m.swapPoint = new IntVector2(i, j);
							}
							if (cell.Item != null && cell.Item.bonus == BonusType.Kite) {
								m.HasKite = true;
							}
						}
					}
				}

				if (swapMatched) {
					BeginTurn(false);
				}

				// A wall between two matched neighbours breaks: a matched right neighbour breaks
				// the vertical wall, and a matched lower neighbour breaks the horizontal one.
				for (int j = 0; j < height; j++) {
					for (int i = 0; i < width; i++) {
						if (IsMatchProcessing(i, j)) {
							if (IsMatchProcessing(i + 1, j)) {
								BreakWall(i, j, false);
							}
							if (IsMatchProcessing(i, j + 1)) {
								BreakWall(i, j, true);
							}
						}
					}
				}

				bool hasCarpet = false;

				for (int k = 0; k < matches.Count; k++) {
					bool kiteArea = false;
					var m = matches[k];
					for (int i = m.lt.X; i <= m.rb.X; i++) {
						for (int j = m.lt.Y; j <= m.rb.Y; j++) {
							var cell = cells[i, j];
							if (cell.HasCarpet) {
								hasCarpet = true;
							}

							// Cells not yet dying are killed here. Bonuses that ended up Dying or
							// DyingSpiral are queued in matchLeftovers to fire after the match
							// pass.
							if (cell.state != CellState.Dying) {
								var item = cell.Item;
								bool isBonus = item != null && item.kind >= ItemKind.BonusFirst && item.bonus != BonusType.None;
								if (item != null && item.bonus == BonusType.Kite) {
									kiteArea = true;
								}
								// kiteArea turns true at the kite in scan order, so non-bonus
								// items before it get Down or Right and items from it onward get
								// Left or Up, depending on the match orientation.
								if (item != null && m.HasKite && !isBonus) {
									item.KiteDirection = kiteArea ? (m.Horizontal ? Direction.Left : Direction.Up) : (m.Horizontal ? Direction.Down : Direction.Right);
								}

								Die(cell, BreakType.Default);

								if (isBonus && (cell.state == CellState.Dying || cell.state == CellState.DyingSpiral)) {
									if (matchLeftovers == null) {
										matchLeftovers = new List<IntVector2>();
									}

									matchLeftovers.Add(new IntVector2(i, j));
								}

								if (scoreMultiplier > 0) {
									cell.lockedFromFallingTimer = scoreMultiplier;
								}

								m.breakScore += BreakCellHelper(i, j, false);
								AreaBob(i, j);
							} else if (!cell.IsIce) {
								bool needFlashBomb = false;
								for (int z = 0; z < k; z++) {
									if (m.CheckIntersection(matches[z])) {
										if (!m.crossSpawn && !matches[z].crossSpawn) {
											// The shared cell is counted once, so two crossing
											// 3-matches score as 5 marbles plus both breakScores.
											// The score is added only when neither match has
											// crossed another before.
											int swapChainLength = m.Length + matches[z].Length - 1;
											AddScoreByMarbleCount(i, j, swapChainLength, m.color);
											int sumScore = m.breakScore + matches[z].breakScore;
											AddScore(i, j, sumScore, 0, ItemKind.None, CellScoreType.Cell);
										}
										// needFlashBomb takes its value from the last earlier
										// match that intersects; crossSpawn stops both matches
										// from spawning line bombs or scoring again at the end.
										needFlashBomb = m.Length >= 5 || matches[z].Length >= 5;
										m.crossSpawn = matches[z].crossSpawn = true;
									}
								}

								var cellContainingKite = cell.Item.bonus == BonusType.Kite;
								if (needFlashBomb) {
									Item newItem = new Item();
									newItem.kind = ItemKind.FlashBomb;
									newItem.position = cell.Item.position;
									cell.Item = newItem;
									The.SoundManager.PlaySound("LightningAppear");
								} else if (matches.Count >= 6) {
									// Skip spawning new items when we have some big complex match which will still be processed after those new marbles are spawned.
									continue;
								} else {
									Item newItem = new Item();
									newItem.kind = cell.Item.kind;
									newItem.position = cell.Item.position;
									newItem.bonus = BonusType.AreaBomb;
									cell.Item = newItem;
									The.SoundManager.PlaySound("BombAppear");
									if (OnBonusSpawned != null) {
										OnBonusSpawned(newItem);
									}
								}

								// The kite fires over 3 cells, excluding its own cell and cells
								// whose blocked value is 17.
								if (cellContainingKite) {
									FireKiteBonus(CellCenter(i, j), 3, cell.Item.kind, c => c.Position != cell.Position && c.blocked != 17, cell.HasCarpet);
								}

								// Setting the cell to Idle keeps the newly spawned bonus from
								// being cleared by the dying logic on the next tick.
								cell.state = CellState.Idle;
							}
						}
					}
				}

				// Carpet spreads to every unblocked cell of any match that has both carpeted and
				// uncarpeted non-water unblocked cells. The pass repeats because crossing matches
				// can pass carpet on to each other, and it stops after a full pass that applies
				// nothing.
				if (hasCarpet) {
					bool carpetAdded = false;
					do {
						carpetAdded = false;
						foreach (var match in matches) {
							bool hasCarpet2 = false;
							bool hasNotCarpet = false;
							for (int i = match.lt.X; i <= match.rb.X; i++) {
								for (int j = match.lt.Y; j <= match.rb.Y; j++) {
									var cell = cells[i, j];
									if (cell.blocked == 0) {
										if (cell.HasCarpet) {
											hasCarpet2 = true;
										} else if (!cell.IsWater) {
											hasNotCarpet = true;
										}
									}
								}
							}

							if (hasCarpet2 && hasNotCarpet) {
								for (int i = match.lt.X; i <= match.rb.X; i++) {
									for (int j = match.lt.Y; j <= match.rb.Y; j++) {
										var cell = cells[i, j];
										if (cell.blocked == 0) {
											ApplyCarpet(cell);
											carpetAdded = true;
										}
									}
								}
							}
						}
					} while (carpetAdded);
				}
			}

			// Cells still in TestingForMatch had no match. A pair whose partner along direction is
			// also testing swaps back, and because the partner is then SwappingBackward, it is not
			// handled again; a cell without such a partner just goes idle.
			if (requestTestingForMatch) {
				for (int i = 0; i < width; i++) {
					for (int j = 0; j < height; j++) {
						var cell = cells[i, j];
						if (cell != null) {
							if (cell.state == CellState.TestingForMatch) {
								var other = cells[i + cell.direction.X, j + cell.direction.Y];
								if (other != null && other.state == CellState.TestingForMatch) {
									SwapItems(cell, other);
									cell.state = CellState.SwappingBackward;
									cell.timer = 0;
									other.state = CellState.SwappingBackward;
									other.timer = 0;
									The.SoundManager.PlaySound("Swap");
								} else {
									cell.state = CellState.Idle;
								}
							}
						}
					}
				}
			}

			// A queued bonus fires now. A non-auto-destroy AreaBomb is put back as an idle
			// AreaBomb with autoDestroyBonus set and any auto-break cleared.
			if (matchLeftovers != null) {
				foreach (var pos in matchLeftovers) {
					var cell = GetCell(pos);
					var itemWasAreaBomb = cell.Item.bonus == BonusType.AreaBomb && cell.Item.autoDestroyBonus == false;
					FireBonus(pos);
					if (itemWasAreaBomb) {
						cell.Item.bonus = BonusType.AreaBomb;
						cell.state = CellState.Idle;
						cell.Item.autoDestroyBonus = true;
						cell.autoBreakTimer = 0;
						cell.autoBreakAttribute = BreakType.Default;
					}
				}
			}

			if (matches != null) {
				foreach (MatchRec m in matches) {
					if (!m.crossSpawn) {
						if (m.Length > 3) {
							var swapPoint = m.swapPoint;
							// Without a valid swap point, the bonus lands at the middle of the
							// rectangle; for example, a match from (2,5) to (6,5) gives (4,5).
							if (!IsValidCell(swapPoint)) {
								swapPoint = (m.lt + m.rb) / 2;
							}

							var cell = cells[swapPoint.X, swapPoint.Y];
							if (!cell.Item.autoDestroyBonus && !cell.IsIce) {
								Item newItem = new Item();
								newItem.position = cell.Item.position;
								// A 4-match gives a line bomb crossing the match (a horizontal
								// match gives VerticalBomb), but only for marble or resource
								// kinds; 5 or more gives a FlashBomb.
								if (m.Length == 4) {
									newItem.kind = cell.Item.kind;
									if (newItem.kind.IsMarble() || newItem.kind.IsResource()) {
										if (m.Horizontal) {
											newItem.bonus = BonusType.VerticalBomb;
										} else {
											newItem.bonus = BonusType.HorizontalBomb;
										}

										cell.autoBreakTimer = 0;
										cell.autoBreakAttribute = BreakType.Default;
										The.SoundManager.PlaySound("LineAppear");
									}
								} else {
									newItem.kind = ItemKind.FlashBomb;
									The.SoundManager.PlaySound("LightningAppear");
									if(Bot.Running) {
										idleSteps = 2;
									}
								}

								UnAnimateItem(cell.Item);
								cell.Item = newItem;
								if (OnBonusSpawned != null) {
									OnBonusSpawned(newItem);
								}

								cell.state = CellState.Idle;
								AddScoreByMarbleCount(swapPoint.X, swapPoint.Y, m.Length, m.color);
								AddScore(swapPoint, m.breakScore, 0, ItemKind.None, CellScoreType.Cell);
							}
						} else {
							// A 3-match only scores, at its middle cell.
							IntVector2 h = (m.lt + m.rb) / 2;
							AddScoreByMarbleCount(h.X, h.Y, m.Length, m.color);
							AddScore(h, m.breakScore, 0, ItemKind.None, CellScoreType.Cell);
						}
					}
				}

				// No matches should remaind in .marked state
				ResetMatchProcessingFlags();
			}

			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					var cell = cells[i, j];
					// An idle Cornerstone on its target cell, not chained, locked or iced, is
					// delivered for DeliverCornerstoneScore.
					if (cell != null && cell.Item != null && cell.state == CellState.Idle && cell.cornerstoneTarget == true
					    && cell.Item.kind == ItemKind.Cornerstone && !cell.BlockedByChain && !cell.BlockedByLock && !cell.IsIce) {
						Die(cell, BreakType.Default);
						AddScore(new IntVector2(i, j), The.Config.DeliverCornerstoneScore, 0, ItemKind.None, CellScoreType.Cell);
						The.SoundManager.PlaySound("CornerStoneDown");
					}

					if (cell != null) {
						// Precedence reads this as "non-idle item, or a running lock or auto-break
						// timer".
						if (cell.Item != null && cell.state != CellState.Idle || cell.lockedFromFallingTimer > 0 || cell.autoBreakTimer > 0) {
							// give extra action points to continue current momentum
							idleSteps = 2;
						}
					}

					// A blockedVisual that has been detached from its parent is dropped.
					if (cell != null && cell.blockedVisual != null && cell.blockedVisual.Parent == null) {
						cell.blockedVisual = null;
					}
				}
			}

			if (!baffleWallsBoard.AreBreakListsEmpty()) {
				idleSteps = 2;
			}

			if (!LockControl()) {
				// While control is unlocked, the tip counter advances five times per tick.
				for (int i = 0; i < 5; ++i) {
					AdvanceTipCounter(false);
				}
			}
		}
	}
}

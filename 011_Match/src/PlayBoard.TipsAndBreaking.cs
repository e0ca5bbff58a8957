/*
 * Finds hint moves and applies hits to board cells. The hint search examines one adjacent pair per
 * call, with tipCheckCounter as the cursor and foundMoves as the results. Each candidate swap is
 * made on the real board, checked for matches and then swapped back. The breaking code takes a hit
 * on a cell and works through its layers in a fixed order: sand, armour, chains, blockers, ice,
 * walls and then the neighbours. The layers share board-level flags such as the sound flags,
 * desertPieceDestroyed and IceCubesBroken. Scores are mostly summed and returned, then credited
 * through AddScore by BreakCell or BreakWall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;

namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// Each call checks one adjacent pair, chosen by tipCheckCounter: all vertical pairs first,
		/// then all horizontal ones. Example: width 8, height 9 gives 8*8=64 vertical and 9*7=63
		/// horizontal checks, 127 in all. When the counter reaches the total, it stops moving and
		/// further calls do nothing.
		/// </summary>
		private void AdvanceTipCounter(bool checkOnly = false)
		{
			// A negative counter means scanning is switched off.
			if (tipCheckCounter < 0) {
				return;
			}

			int numVerticalChecks = width * (height - 1);
			int numHorizontalChecks = height * (width - 1);
			int numAllChecks = numVerticalChecks + numHorizontalChecks;

			// Starting from zero begins a fresh pass, so moves from the previous pass are dropped.
			if (tipCheckCounter == 0) {
				foundMoves.Clear();
			}
			if (tipCheckCounter < numVerticalChecks) {
				IntVector2 cell = new IntVector2();
				// Vertical pairs are numbered column by column, index = X*(height-1)+Y. Example:
				// height 9, index 17 gives X=2, Y=1, which is the pair (2,1)-(2,2).
				cell.X = tipCheckCounter / (height - 1);
				cell.Y = tipCheckCounter - cell.X * (height - 1);
				bool tlm = false;
				int score = (int)CheckMatchForTip(cell, false, out tlm);
				// A move is kept only when the priority's integer value is not negative.
				if (score >= 0) {
					foundMoves.Add(new FoundMove(cell, false, score));
				}
			} else if (tipCheckCounter < numAllChecks) {
				// Horizontal pairs are numbered row by row after the vertical ones. Example: width
				// 8 and counter 70 give x=6, Y=0, X=6, which is the pair (6,0)-(7,0).
				int x = tipCheckCounter - numVerticalChecks;
				IntVector2 cell = new IntVector2();
				cell.Y = x / (width - 1);
				cell.X = x - cell.Y * (width - 1);
				bool tlm = false;
				int score = (int)CheckMatchForTip(cell, true, out tlm);
				if (score >= 0) {
					foundMoves.Add(new FoundMove(cell, true, score));
				}
			} else {
				// Returning before the increment keeps the counter pinned at the total, so
				// AreAllMovesFound stays true and the event cannot fire again.
				return;
			}
			tipCheckCounter++;
			// checkOnly advances the scan without raising OnAllMovesFound. The event argument is
			// true when the finished pass found no move.
			if (!checkOnly && tipCheckCounter == numAllChecks) {
				OnAllMovesFound.SafeInvoke(foundMoves.Count == 0);
			}
		}

		/// <summary>
		/// Uses the same total as AdvanceTipCounter. A disabled (negative) or unfinished counter
		/// reports false.
		/// </summary>
		public bool AreAllMovesFound()
		{
			int numVerticalChecks = width * (height - 1);
			int numHorizontalChecks = height * (width - 1);
			int numAllChecks = numVerticalChecks + numHorizontalChecks;
			return tipCheckCounter == numAllChecks;
		}

		/// <summary>
		/// Checks what happens if two horizontally or vertically adjucent cells swap.
		/// </summary>
		/// <param name='leftTop'>
		/// Top-left cell. Left or top cell will swap with its neighbour.
		/// </param>
		/// <param name='horizontal'>
		/// Set it to true to check combination [leftTop;leftTop.X+1].
		/// Otherwise [leftTop;leftTop.Y+1] will be checked.
		/// </param>
		/// <param name='topLeftMove'>
		/// If true, a match is created with an item from top-left cell,
		/// otherwise a match is created with bottom-right item.
		/// Valid only if returned score is >= 0.
		/// </param>
		private PlayBoard.SwapPriority CheckMatchForTip(IntVector2 leftTop, bool horizontal, out bool topLeftMove, HashSet<Item> matchedItems = null)
		{
			// Set first so that every early return leaves the out value defined.
			topLeftMove = false;
			// cell2 is indexed directly, so leftTop must leave room for the neighbour. The
			// decoding in AdvanceTipCounter keeps X below width-1 for horizontal pairs and Y below
			// height-1 for vertical ones.
			Cell cell1 = GetCell(leftTop);
			Cell cell2;
			if (horizontal) {
				cell2 = cells[leftTop.X + 1, leftTop.Y];
			} else {
				cell2 = cells[leftTop.X, leftTop.Y + 1];
			}
			// The swap is impossible if either cell is empty, blocked, held by a longboard or
			// locked.
			if (cell1 == null || cell2 == null ||
				cell1.Item == null || cell2.Item == null ||
				cell1.blocked != Blocked.None || cell2.blocked != Blocked.None ||
				cell1.isLockedByLongboard || cell2.isLockedByLongboard ||
				cell1.BlockedByLock || cell2.BlockedByLock) {
				return SwapPriority.None;
			}
			// && binds tighter than ||, so only the wall between this particular pair is tested.
			if (horizontal && IsWallOnRight(leftTop, WallDetectionMode.Default) || !horizontal && IsWallBelow(leftTop, WallDetectionMode.Default) ) {
				return SwapPriority.None;
			}
			// This test must come before the bonus-pair test, because two flash bombs would also
			// satisfy that one.
			if (cell1.Item.kind == ItemKind.FlashBomb && cell2.Item.kind == ItemKind.FlashBomb) {
				if (matchedItems != null) {
					matchedItems.Add(cell1.Item);
					matchedItems.Add(cell2.Item);
				}
				return SwapPriority.DoubleLightning;
			}
			// Any pairing of bonus items and flash bombs gives the double bonus priority. Two
			// flash bombs never get here.
			if (cell1.Item.bonus != BonusType.None || cell1.Item.kind == ItemKind.FlashBomb) {
				if (cell2.Item.bonus != BonusType.None || cell2.Item.kind == ItemKind.FlashBomb) {
					if (matchedItems != null) {
						matchedItems.Add(cell1.Item);
						matchedItems.Add(cell2.Item);
					}
					return SwapPriority.DoubleBonusFire;
				}
			}
			// A flash bomb next to an ordinary or trash item with no bonus gives LightningFire.
			// Pairs with a bonus were caught above.
			if ((cell1.Item.kind == ItemKind.FlashBomb && (cell2.Item.kind >= 0 || cell2.Item.IsTrash || cell2.Item.kind == ItemKind.FlashBomb)) || (cell2.Item.kind == ItemKind.FlashBomb && (cell1.Item.kind >= 0 || cell1.Item.IsTrash))) {
				if (matchedItems != null) {
					matchedItems.Add(cell1.Item);
					matchedItems.Add(cell2.Item);
				}
				return SwapPriority.LightningFire;
			}

			// The callback allocates the list lazily, so matches stays null when no line matches.
			// The check after the swap-back relies on that.
			List<MatchRec> matches = null;
			MatchCallback callback = (lt, rb) => {
				if (matches == null) {
					matches = new List<MatchRec>();
				}
				matches.Add(new MatchRec(lt, rb, ItemKind.None));
			};

			// The board itself is swapped for the test. Every return after this point swaps the
			// items back first, so a hint check never leaves the board changed.
			SwapItems(cell1, cell2);
			if (horizontal) {
				// Only the shared row and the two affected columns can change. Example: leftTop
				// (3,5) horizontal scans row 5 and columns 3 and 4.
				FindMatchesInLine(new IntVector2(0, leftTop.Y), new IntVector2(1, 0), callback, false);
				FindMatchesInLine(new IntVector2(leftTop.X, 0), new IntVector2(0, 1), callback, false);
				FindMatchesInLine(new IntVector2(leftTop.X + 1, 0), new IntVector2(0, 1), callback, false);
			} else {
				FindMatchesInLine(new IntVector2(leftTop.X, 0), new IntVector2(0, 1), callback, false);
				FindMatchesInLine(new IntVector2(0, leftTop.Y), new IntVector2(1, 0), callback, false);
				FindMatchesInLine(new IntVector2(0, leftTop.Y + 1), new IntVector2(1, 0), callback, false);
			}

			bool createsBonus = false;
			bool hasWith4PlusMatches = false;
			bool breaksArmor = false;
			bool hasMatch = false;

			if (matches != null) {
				for (int i = 0; i < matches.Count; i++) {
					MatchRec match = matches[i];
					// A run longer than 3 spawns a bonus. A run of 5 drops the whole move when
					// ShowLightningSpawnTips is off.
					if (match.Length > 3) {
						if (match.Length == 5 && !ShowLightningSpawnTips) {						
							SwapItems(cell1, cell2);
							return SwapPriority.None;
						}
						hasWith4PlusMatches = true;
					}
					// A match starting past leftTop on the swap axis is built from the item that
					// came from leftTop. Example: for (3,5) horizontal, a vertical run in column 4
					// sets the flag, but a row run starting at column 2 does not. Once set, the
					// flag stays set.
					if (horizontal) {
						if (leftTop.X < match.lt.X) {
							topLeftMove = true;
						}
					} else {
						if (leftTop.Y < match.lt.Y) {
							topLeftMove = true;
						}
					}
					// Every cell of the match rectangle is visited; one of the two ranges is
					// always a single line.
					for(int x = match.lt.X; x <= match.rb.X; x++)
					for(int y = match.lt.Y; y <= match.rb.Y; y++) {
						Cell matchCell = cells[x, y];
						if (matchCell.Item.bonus != BonusType.None) {
							createsBonus = true;
						}
						// Relies on enum order: kinds from Apple up to just before Trash1 count as
						// collectable resources.
						if (matchCell.Item.kind >= ItemKind.Apple && matchCell.Item.kind < ItemKind.Trash1) {
							hasMatch = true;
						}
						if (matchCell.armour > 0) {
							breaksArmor = true;
						}
						if (matchedItems != null) {
							matchedItems.Add(matchCell.Item);
						}
					}
					// A match crossing an earlier one forms an L or T shape. With
					// ShowBombSpawnTips on, it counts as a bonus spawn; otherwise the whole swap
					// is rejected. The break leaves only the inner loop.
					for (int j = 0; j < i; j++) {
						if (match.CheckIntersection(matches[j])) {
							if (ShowBombSpawnTips) {
								hasWith4PlusMatches = true;
								break;
							} else {
								SwapItems(cell1, cell2);
								return SwapPriority.None;
							}
						}
					}
				}
			}

			// The board is restored before the result is classified.
			SwapItems(cell1, cell2);
			if (matches == null) {
				return SwapPriority.None;
			}
			// The checks run from the highest priority down. Example: a run of 4 that contains a
			// bonus item gives DoubleBonusFire rather than BonusSpawn.
			if (createsBonus && hasWith4PlusMatches) {
				return SwapPriority.DoubleBonusFire;
			} else if (createsBonus) {
				return SwapPriority.SingleBonusFire;
			} else if (hasWith4PlusMatches) {
				return SwapPriority.BonusSpawn;
			} else if (breaksArmor) {
				return SwapPriority.BreaksArmor;
			} else if (hasMatch) {
				return SwapPriority.CollectResource;
			}
			// Reached when matches exist but no flag was set, for example a plain run of kinds
			// outside the resource range.
			return SwapPriority.Regular;
		}

		/// <summary>
		/// Plays the break effect for wall, sticker or ice blockers and holds the cell from falling
		/// for at least 0.25 seconds. Effects are skipped in FrameSkipMode, but the timer is still
		/// extended.
		/// </summary>
		private void AnimateBlockedDestroy(int x, int y)
		{
			var item = cells[x, y];
			if (item.blocked >= Blocked.Wall1005 && item.blocked <= Blocked.Wall1050) {
				if (!Testing.Bot.FrameSkipMode) {
					// Without a custom visual, one of the numbered fall widgets is picked at
					// random.
					string widget = item.blockedVisual == null
						? $"Obstacle{Mathf.RandomInt(1, 3)}Fall"
						: "SOObstacleFX";
					var fx = FireEffect(widget, CellCenter(x, y));
					if (item.blockedVisual == null) {
						if (item.blocked == Blocked.Wall1005) {
							fx["Level"].RunAnimation("One");
						} else if (item.blocked == Blocked.Wall1010) {
							fx["Level"].RunAnimation("Two");
						} else if (item.blocked == Blocked.Wall1050) {
							fx["Level"].RunAnimation("Three");
						}
					}
					// Only raises the sound flag; this method plays nothing.
					playWallBreakSound = true;
				}
				// Max keeps any longer delay that is already running.
				item.lockedFromFallingTimer = Mathf.Max(item.lockedFromFallingTimer, 0.25f);
			}
			if (item.blocked >= Blocked.Wall2005 && item.blocked <= Blocked.Wall2050) {
				if (!Testing.Bot.FrameSkipMode) {
					var fx = StickerFallEffect("Sticker", CellCenter(x, y));
					if (item.blocked == Blocked.Wall2005) {
						fx["Level"].RunAnimation("One");
						fx["PaperClipGroup"].RunAnimation("Remove");
					} else if (item.blocked == Blocked.Wall2010) {
						fx["Level"].RunAnimation("Two");
					} else if (item.blocked == Blocked.Wall2050) {
						fx["Level"].RunAnimation("Three");
					}
					playWallBreakSound = true;
				}
				item.lockedFromFallingTimer = Mathf.Max(item.lockedFromFallingTimer, 0.25f);
			}
			if (item.IsIce) {
				playWallBreakSound = true;
				item.lockedFromFallingTimer = Mathf.Max(item.lockedFromFallingTimer, 0.25f);
			}
		}

		/// <summary>
		/// The source is (0,0), so a target in row 0 or column 0 counts as lined up with the source
		/// for match-around hits. Chains are not hit.
		/// </summary>
		public void BreakNearby(int x, int y)
		{
			BreakNearby(x, y, 0, 0);
		}

		/// <summary>
		/// Applies a hit from the neighbour (xSrc,ySrc) to the cell (x,y). Cells off the board are
		/// ignored. Blocker layers are handled first, then items, match-around, generators,
		/// rewards, walkers, keys, molds and wrapped candy.
		/// </summary>
		private void BreakNearby(int x, int y, int xSrc, int ySrc, bool hitChains = false)
		{
			if (IsValidCell(x, y)) {
				var cell = cells[x, y];
				// Marks that the hit was spent on sand, which suppresses the kite generator and
				// wrapped candy hits below.
				bool desertHit = false;
				if (cell.blocked > Blocked.None && !cell.BlockedByLock) {
					// A yellow blocker without a visual loses one level per hit. Example: Yellow3
					// becomes Yellow2 and scores HitWallScore; a decrement that reaches None
					// scores DestroyWallScore.
					if (!cell.unremovableBlocker && cell.blocked >= Blocked.Yellow1 && cell.blocked <= Blocked.Yellow3 && cell.blockedVisual == null) {
						AnimateBlockedDestroy(x, y);
						cell.blocked--;
						AddScore(x, y, cell.blocked == Blocked.None ? The.Config.DestroyWallScore : The.Config.HitWallScore, 0, ItemKind.None, CellScoreType.Cell);
					}

					// Blockers with a visual count hits in blockedHitCount, clamped at 0. Example:
					// originallyBlocked 3 with the count dropping from 3 to 2 plays animation "1".
					// An unremovable blocker at zero plays "2".
					if (cell.blockedVisual != null && cell.blocked == Blocked.Yellow1) {
						cell.blockedHitCount = Math.Max(0, cell.blockedHitCount - 1);
						int animationNumber = cell.unremovableBlocker && cell.blockedHitCount == 0 ? 2 : (cell.originallyBlocked - cell.blockedHitCount);
						if (cell.originallyBlocked > 0) {
							cell.blockedVisual.RunAnimation(animationNumber.ToString());
						}
						// Clearing originallyBlocked makes the animation guard skip all later hits
						// on the unremovable blocker.
						if (cell.unremovableBlocker && cell.blockedHitCount == 1) {
							cell.originallyBlocked = 0;
						} else if (cell.blockedHitCount == 0 && !cell.unremovableBlocker) {
							cell.blocked = Blocked.None;
							cell.lockedFromFallingTimer = Mathf.Max(cell.lockedFromFallingTimer, 0.25f);
						}
					}

					// A sticker drops one level and its regenerateCount resets to 2. Going below
					// the lowest sticker level removes it and scores.
					if (cell.blocked >= Blocked.Sticker1005 && cell.blocked <= Blocked.Sticker1050) {
						AnimateBlockedDestroy(x, y);
						cell.blocked--;
						cell.regenerateCount = 2;
						if (cell.blocked < Blocked.Sticker1005) {
							cell.blocked = Blocked.None;
							AddScore(x, y, The.Config.RemoveStickerBlockerScore, 0, ItemKind.None, CellScoreType.Cell);
						}
					}

					// Ice cracks only while the cell is idle or being tested and is not being
					// processed as a match.
					if (cell.IsIce && (cell.state == CellState.None || cell.state == CellState.TestingForMatch) && !cell.matchProcessing) {
						AnimateBlockedDestroy(x, y);
						cell.blocked--;
						// When the last ice layer is removed, the kite generator marker comes
						// back. The early return skips every later item check for this hit.
						if (cell.blocked < Blocked.IceCubeIdle1) {
							cell.blocked = cell.IsKiteGenerator ? Blocked.KiteGenerator : Blocked.None;
							AddScore(x, y, The.Config.RemoveIceCubeBlockerScore, 0, ItemKind.None, CellScoreType.Cell);
							IceCubesBroken++;
							if (cell.Item != null && !cell.Item.IsTrash && cell.Item.hasSurpriseReward) {
								LaunchReward(cell);
							}
							if (cell.Item != null && cell.Item.kind == ItemKind.Key && cell.Item.hasKey) {
								LaunchKey(cell);
							}
							return;
						}
					}
				} else if (cell.blocked == Blocked.Desert2020) {
					if (cell.IsGenerator) {
						cell.blocked = Blocked.GeneratorReplacement;
					} else if (cell.IsKiteGenerator) {
						cell.blocked = Blocked.KiteGenerator;
					} else {
						cell.blocked = Blocked.None;
					}
					desertPieceDestroyed = true;
					desertHit = true;
					playSandSound = true;
				} else if (hitChains && cell.BlockedByChain && !cell.BlockedByLock) {
					int chainLevel = cell.GetChainLevel();
					var chainFx = chainLevel == 1 ? "BlockerOffDouble": "BlockerOff";
					cell.blocked = chainLevel == 1 ? Blocked.IceCubeChain1: Blocked.None;
					AddScore(x, y, The.Config.DestroyIceScore, 0, ItemKind.None, CellScoreType.Cell);
					playChainBreakSound = true;
					if (cell.Item != null) {
						if (cell.Item.kind != ItemKind.BlockerBomb) {
							if (!Testing.Bot.FrameSkipMode) {
								FireEffect(chainFx, CellCenter(x, y));
							}
						} else {
							// A blocker bomb item animates its own chain removal instead of the
							// generic effect.
							DestroyBlockerBombChain(cell.Item, chainLevel, false);
						}
					}
				}
				// An extra-moves bomb dies from a neighbour hit only while its cell is idle or
				// being tested.
				if (cell.Item != null) {
					if (cell.state == CellState.None || cell.state == CellState.TestingForMatch) {
						if (cell.Item.kind == ItemKind.ExtraMovesBomb) {
							Die(cell, BreakType.Default);
						}
					}
				}
				if (cell.Item != null) {
					if (cell.state == CellState.None || cell.state == CellState.TestingForMatch) {
						// Trash is removed only from a fully unblocked, unlocked cell. The score
						// depends on the trash level, and any other kind scores 0.
						if (cell.Item.IsTrash && cell.blocked == Blocked.None && !cell.BlockedByLock) {
							int score = 0;
							if (cell.Item.kind == ItemKind.Trash1) {
								score = The.Config.RemoveTrashLv1ItemScore;
							} else if (cell.Item.kind == ItemKind.Trash2) {
								score = The.Config.RemoveTrashLv2ItemScore;
							} else if (cell.Item.kind == ItemKind.Trash3) {
								score = The.Config.RemoveTrashLv3ItemScore;
							}
							Die(cell, BreakType.Default);
							AreaBob(x, y);
							AddScore(x, y, score, 0, ItemKind.None, CellScoreType.Cell);
						}
					}
				}
				// Each orientation is requested at most once. The horizontal side breaks when the
				// hit shares the source's row, the vertical side when it shares the column.
				// Example: source (4,2) hitting (5,2) requests horizontal; if that was already
				// requested, the column test fails and nothing breaks.
				if (cell.IsMatchAround) {
					var item = cell.MatchAroundItem;
					if (item.Level < item.NumLevels) {
						bool requestBreak = true;
						if (y == ySrc && !cell.MatchAroundHorzBroken && !cell.MatchAroundRequestForBreakHorz) {
							cell.MatchAroundRequestForBreakHorz = true;
						} else if (x == xSrc && !cell.MatchAroundVertBroken && !cell.MatchAroundRequestForBreakVert) {
							cell.MatchAroundRequestForBreakVert = true;
						} else {
							requestBreak = false;
						}
						if (requestBreak) {
							BreakMatchAround(x, y);
						}
					}
				}
				// Sand consumed this hit, so the kite generator is not hit in the same call.
				if (cell.IsKiteGenerator && cell.blocked == Blocked.KiteGenerator && !cell.BlockedByLock && !desertHit) {
					ApplyKiteGeneratorHit(cell.Item.KiteGenerator);
				}
				if (cell.IsGenerator && cell.blocked == Blocked.GeneratorReplacement && !cell.BlockedByLock) {
					OnGeneratorHit(cell);
				}
				// Rewards and keys are released only once their cell is free of blockers.
				if (cell.blocked == Blocked.None && cell.Item != null && cell.Item.kind == ItemKind.SurpriseReward && cell.Item.hasSurpriseReward) {
					LaunchReward(cell);
				}
				if (cell.blocked == Blocked.Walker) {
					HitWalker(new IntVector2(x, y), BreakType.Default);
				}
				if (cell.blocked == Blocked.None && cell.Item != null && cell.Item.kind == ItemKind.Key && cell.Item.hasKey) {
					LaunchKey(cell);
				}
				// Calling AnimateBlockedDestroy here mostly has no effect unless the mold shares a
				// wall, sticker or ice state. The mold's own score comes from HitBakingMold.
				if (cell.IsBakingMold && !cell.IsBakingMoldFull && cell.BakingMold != null) {
					AnimateBlockedDestroy(x, y);
					AddScore(x, y, HitBakingMold(cell), 0, ItemKind.None, CellScoreType.Cell);
				}
				// Wrapped candy needs a clear, unlocked cell and a hit that was not spent on sand.
				if (cell.Item?.kind == ItemKind.WrappedCandy && cell.blocked == Blocked.None && !desertHit && !cell.BlockedByLock) {
					HitWrappedCandy(cell);
				}
			}
		}

		/// <summary>
		/// Horizontal walls sit on the cell's bottom edge (y+1) and vertical walls on its right
		/// edge (x+1), with fixed pixel nudges. Example: (2,3) horizontal is drawn at
		/// (2,4)*CellSize+(1,-8) with the widget name plus "_Hor".
		/// </summary>
		private void RunWallAnimation(int x, int y, bool horizontal, string widget, string anim = "Start")
		{
			Vector2 effectPosition = horizontal
				? new Vector2(x, y + 1) * CellSize + new Vector2(1.0f, -8.0f)
				: new Vector2(x + 1, y) * CellSize + new Vector2(-9.0f, 2.0f);
			FireEffect(widget + (horizontal ? "_Hor" : "_Ver"), effectPosition, anim);
		}

		/// <summary>
		/// Returns whether a hit passes the wall slot. Slots off the board pass. A breakable wall
		/// drops one level, scores by its level before the hit and always blocks that hit, even
		/// when it ends at None. Any other wall passes only if the slot is None.
		/// </summary>
		private bool BreakWallHelper(int x, int y, bool horizontal, ref int score)
		{
			if (x < 0 || x >= width || y < 0 || y >= height) {
				return true;
			}
			// The ! operators assert the walls board exists; this code has no null path for it.
			var walls = horizontal ? baffleWallsBoard!.horizontalWalls : baffleWallsBoard!.verticalWalls;
			var wall = walls[x, y];
			if (wall == Wall.Level1 || wall == Wall.Level2 || wall == Wall.Level3) {
				// Relies on consecutive enum values. Example: Level2 becomes Level1, scores the
				// Lv2 amount and plays "Hit" followed by the old level's number.
				walls[x, y] = wall - 1;
				RunWallAnimation(x, y, horizontal, "BreakableWallFX", $"Hit{(int)wall}");
				playWallDestroySound = true;
				switch (wall) {
				case Wall.Level1: score += The.Config.HitBreakableWallLv1Score; break;
				case Wall.Level2: score += The.Config.HitBreakableWallLv2Score; break;
				case Wall.Level3: score += The.Config.HitBreakableWallLv3Score; break;
				}
				return false;
			}
			return walls[x, y] == Wall.None;
		}

		/// <summary>
		/// Horizontal wall [x,y] lies below cell (x,y) and vertical wall [x,y] to its right, so the
		/// upper and left walls use y-1 and x-1.
		/// </summary>
		private bool BreakWallAbove(int x, int y, ref int score)
		{
			return BreakWallHelper(x, y - 1, true, ref score);
		}

		private bool BreakWallBelow(int x, int y, ref int score)
		{
			return BreakWallHelper(x, y, true, ref score);
		}

		private bool BreakWallOnLeft(int x, int y, ref int score)
		{
			return BreakWallHelper(x - 1, y, false, ref score);
		}

		private bool BreakWallOnRight(int x, int y, ref int score)
		{
			return BreakWallHelper(x, y, false, ref score);
		}

		/// <summary>
		/// Hits one wall slot and credits its score at once, tagged by orientation.
		/// </summary>
		private bool BreakWall(int x, int y, bool horizontal)
		{
			int score = 0;
			bool res = BreakWallHelper(x, y, horizontal, ref score);
			if (score > 0) {
				AddScore(x, y, score, 0, ItemKind.None, horizontal ? CellScoreType.HorizontalWall : CellScoreType.VerticalWall);
			}
			return res;
		}

		/// <summary>
		/// A hidden object release bypasses AddScore. Its score is multiplied by ScoreMultiplier
		/// and added to Score directly.
		/// </summary>
		private void BreakCell(int x, int y, bool bonus, BreakType attribute = BreakType.Default)
		{
			int score = BreakCellHelper(x, y, bonus, attribute);
			if (attribute != BreakType.HiddenObjectRelease) {
				AddScore(x, y, score, 0, ItemKind.None, CellScoreType.Cell);
			} else {
				score *= ScoreMultiplier;
				Score += score;
			}
		}

		/// <summary>
		/// Applies one hit of the given type to a cell and returns the score gathered. Some
		/// branches credit points at once through AddScore and do not add them to the returned
		/// value. The layer order matters, because each step sees the blocked state left by the
		/// previous one.
		/// </summary>
		private int BreakCellHelper(int x, int y, bool bonus, BreakType attribute = BreakType.Default)
		{
			bool isEarthquake = attribute == BreakType.Earthquake;
			bool isWaterFall = attribute == BreakType.Waterfall;
			bool isKite = attribute == BreakType.Kite || attribute == BreakType.KiteGenerator;
			bool isSonicWave = attribute == BreakType.SonicWave;
			bool isColorBomb = attribute == BreakType.ColorBomb;
			bool isShovel = attribute == BreakType.Shovel;
			bool isFlashBomb = attribute == BreakType.FlashBomb;
			bool isCloud = attribute == BreakType.Cloud;
			bool isOasis = attribute == BreakType.Oasis;
			bool isDefault = attribute == BreakType.Default;
			bool isHiddenObjectRelease = attribute == BreakType.HiddenObjectRelease;
			int score = 0;
			var cell = cells[x, y];
			// Snapshots are taken before any change. They decide the shovel and oasis rules, the
			// deep desert reset and the wrapped candy hit.
			bool originallyDesert = cell.blocked == Blocked.Desert2020Deep;
			int originallyBlocked = cell.blocked;
			bool desertHit = false;
			// A hidden object release sets the trash destroy level to 3.
			if (cell.Item != null && cell.Item.IsTrash && isHiddenObjectRelease) {
				cell.Item.destroyTrashLevel = 3;
			}
			// Sand is removed by any hit type, revealing a generator marker if one is present.
			if (cell.blocked == Blocked.Desert2020) {
				if (cell.IsGenerator) {
					cell.blocked = Blocked.GeneratorReplacement;
				} else if (cell.IsKiteGenerator) {
					cell.blocked = Blocked.KiteGenerator;
				} else {
					cell.blocked = Blocked.None;
				}
				desertHit = true;
				desertPieceDestroyed = true;
				playSandSound = true;
				if (isCloud && !Testing.Bot.FrameSkipMode) {
					FireEffect("CloudFX", CellCenter(x, y));
				}
			}
			// Only an oasis clears deep desert.
			if (originallyDesert && isOasis) {
				cell.blocked = Blocked.None;
				playSandSound = true;
			}
			// An ice bomb loses its frozen state, effect and turn limit once it is no longer
			// inside ice or a level 1 chain.
			if (cell.Item != null && cell.Item.bonus == BonusType.AreaBomb && cell.Item.iceBomb && !cell.IsIce && cell.GetChainLevel() != 1) {
				if (cell.Item.bombFX != null) {
					cell.Item.bombFX.Unlink();
				}
				cell.Item.bombFX = null;
				cell.Item.iceBomb = false;
				cell.Item.turnLimit = 0;
			}
			// Armour ignores cloud and sonic wave hits, and is skipped under stickers, ice, molds
			// and generators. A waterfall strips all armour at once. Reaching zero may uncover
			// hidden objects.
			if (!isCloud && cell.armour > 0 && !isSonicWave) {
				if (cell.blocked < Blocked.Sticker1005 || cell.blocked > Blocked.Sticker1050) {
					if (cell.blocked != -4 && !cell.IsIce && !cell.IsBakingMold && !cell.IsGenerator) {
						string effect = cell.armour >= 2 ? "ClearDoubleCellFX" : "ClearCellFX";
						FireEffect(effect, CellCenter(x, y), container: tilesContainer);
						playPaperLayer1Sound = true;
						if (isWaterFall) {
							cell.armour = 0;
						} else {
							cell.armour--;
						}
						if (cell.armour == 0) {
							score += The.Config.DestroyArmourScore;
							TryCollectHiddenObjects();
						} else {
							score += The.Config.HitArmourScore;
						}
					}
				}
			}
			if (isEarthquake) {
				// Earthquake cracks are drawn at a random rotation.
				FireUncoverFx("EarthQuakeCrack", null, CellCenter(cell.Position), Mathf.RandomFloat(0, 360));
			}
			// Chains and blockers are skipped by cloud hits, and under deep desert unless the hit
			// is a shovel.
			if (!isCloud && (!originallyDesert || isShovel)) {
				if (cell.BlockedByChain) {
					int chainLevel = cell.GetChainLevel();
					var chainFx = chainLevel == 1 ? "BlockerOffDouble" : "BlockerOff";
					// A hidden object release removes a chain of any level.
					cell.blocked = isHiddenObjectRelease
						? Blocked.None
						: chainLevel == 1 ? Blocked.IceCubeChain1 : Blocked.None;
					// A colour bomb on a chained kite generator restores the marker and scores per
					// chain level. Example: chainLevel 1 gives 2×DestroyIceScore. desertHit stops
					// the kite hit at the end.
					if (cell.IsKiteGenerator && isColorBomb) {
						cell.blocked = Blocked.KiteGenerator;
						desertHit = true;
						score += The.Config.DestroyIceScore * (chainLevel + 1);	
					} else {
						score += The.Config.DestroyIceScore;
					}
					playChainBreakSound = true;
					if (cell.Item != null) {
						if (cell.Item.kind != ItemKind.BlockerBomb) {
							if (!Testing.Bot.FrameSkipMode) {
								FireEffect(chainFx, CellCenter(x, y));
							}
							// Once the chain is fully gone, any generator marker is restored.
							// desertHit then suppresses the kite generator hit in this same call.
							if (cell.blocked == Blocked.None) {
								desertHit = true;
								if (cell.IsGenerator) {
									cell.blocked = Blocked.GeneratorReplacement;
								} else if (cell.IsKiteGenerator) {
									cell.blocked = Blocked.KiteGenerator;
								}
							}
						} else {
							DestroyBlockerBombChain(cell.Item, chainLevel, isHiddenObjectRelease);
						}
					}
				}
				// Blockers other than chains, ice and sand react only to bonus hits.
				if (bonus && cell.blocked != Blocked.None) {
					// An unremovable blocker at Yellow1 or below ignores the hit.
					if (!cell.unremovableBlocker || cell.blocked > Blocked.Yellow1) {
						if (cell.blockedVisual != null) {
							if (cell.blocked > Blocked.None) {
								if (isShovel) {
									cell.blockedVisual.Unlink();
									cell.blocked = Blocked.None;
								} else {
									AnimateBlockedDestroy(x, y);
									cell.blockedHitCount = Math.Max(0, cell.blockedHitCount - 1);
									// This branch credits its points immediately rather than
									// through the returned score.
									AddScore(x, y, cell.blockedHitCount == 0 ? The.Config.DestroyWallScore : The.Config.HitWallScore, 0, ItemKind.None, CellScoreType.Cell);
									int animationNumber = cell.unremovableBlocker && cell.blockedHitCount == 0 ? 2 : (cell.originallyBlocked - cell.blockedHitCount);
									if (cell.originallyBlocked > 0) {
										cell.blockedVisual.RunAnimation(animationNumber.ToString());
									}
									if (cell.unremovableBlocker && cell.blockedHitCount == 1) {
										cell.originallyBlocked = 0;
									} else if (cell.blockedHitCount == 0 && !cell.unremovableBlocker) {
										cell.blocked = Blocked.None;
									}
								}
							}
						} else {
							// Scoring uses the level before the decrement below. A flash bomb or
							// kite on a multi-level blocker scores HitWallScore; other blocked
							// cells score DestroyWallScore, except molds and generator markers.
							if ((isFlashBomb || isKite) && (cell.blocked > Blocked.Yellow1 && cell.blocked != Blocked.GeneratorReplacement && !cell.IsKiteGenerator && !cell.IsBakingMoldFull)) {
								score += The.Config.HitWallScore;
							} else if (cell.blocked > Blocked.None && !cell.IsBakingMold && cell.blocked != Blocked.GeneratorReplacement && !cell.IsKiteGenerator) {
								score += The.Config.DestroyWallScore;
							}
							// A flash bomb turns the blocker into a new spiralling item that
							// replaces the cell's Item. The surprise reward is launched now on the
							// last layer; otherwise it is carried on the new item.
							if (isFlashBomb && cell.blocked >= Blocked.Yellow1 && cell.blocked <= Blocked.Sticker1050) {
								bool containsSurpriseReward = false;
								if (cell.Item != null && cell.Item.hasSurpriseReward) {
									if (cell.blocked == Blocked.Yellow1 || cell.blocked == Blocked.Sticker1005) {
										LaunchReward(cell);
									} else {
										containsSurpriseReward = true;
									}
								}
								cell.Item = new Item();
								cell.Item.hasSurpriseReward = containsSurpriseReward;
								// The fake kind comes from the original and current levels.
								// Example: originally Yellow3, now Yellow2, gives FakePaper23.
								if (cell.originallyBlocked == Blocked.Yellow2 && cell.blocked == Blocked.Yellow2) {
									cell.Item.kind = ItemKind.FakePaper22;
								} else if (cell.originallyBlocked == Blocked.Yellow3 && cell.blocked == Blocked.Yellow2) {
									cell.Item.kind = ItemKind.FakePaper23;								
								} else if (cell.originallyBlocked == Blocked.Yellow3 && cell.blocked == Blocked.Yellow3) {
									cell.Item.kind = ItemKind.FakePaper33;								
								} else if (cell.blocked == Blocked.Sticker1005) {
									cell.Item.kind = ItemKind.Sticker1;								
								} else if (cell.blocked == Blocked.Sticker1010) {
									cell.Item.kind = ItemKind.Sticker2;								
								} else if (cell.blocked == Blocked.Sticker1050) {
									cell.Item.kind = ItemKind.Sticker3;								
								} else {
									cell.Item.kind = ItemKind.FakePaper11;
								}
								cell.Item.position = CellCenter(x, y);
								cell.state = CellState.DyingSpiral;
								cell.timer = 0;
								cell.spiralDyingSpeed = Mathf.RandomFloat(1.5f, 3.5f);
							} else {
								AnimateBlockedDestroy(x, y);
							}
							// Yellow drops one level only for flash bomb, kite, waterfall or sonic
							// wave hits; any other hit clears it. Example: Yellow3 becomes None on
							// a Default hit but Yellow2 on a Kite hit. Stickers also step down on
							// Default and Earthquake hits, and their regenerateCount resets.
							if (cell.blocked >= Blocked.Yellow1 && cell.blocked <= Blocked.Yellow3) {
								cell.blocked = (isFlashBomb || isKite || isWaterFall || isSonicWave) && cell.blocked > Blocked.Yellow1 ? cell.blocked - 1: Blocked.None;
							} else if (cell.blocked >= Blocked.Sticker1005 && cell.blocked <= Blocked.Sticker1050) {
								cell.blocked = (isFlashBomb || isEarthquake || isKite || isDefault || isWaterFall || isSonicWave) && cell.blocked > Blocked.Sticker1005 ? cell.blocked - 1: Blocked.None;
								cell.regenerateCount = 2;
							} else if (cell.IsBakingMold && !cell.IsBakingMoldFull && cell.BakingMold != null) {
								score += HitBakingMold(cell);
							}
						}
					}
				}
			}

			if (isColorBomb) {
				Widget fx = FireEffect("ColorBombFX", CellCenter(x, y));
				// The effect takes the colour of the item, or TrashDead when the cell is empty.
				Colorize(fx, cell.Item == null ? ItemKind.TrashDead : cell.Item.kind);
			}

			// The ice score is added for any hit, even when only one layer goes. Sonic wave,
			// colour bomb and hidden object release clear all layers; bonus hits remove one layer.
			if (cell.IsIce) {
				if (cell.Item != null && cell.Item.hasSurpriseReward && !cell.Item.IsTrash && cell.blocked == Blocked.IceCubeIdleBegin2020) {
					LaunchReward(cell);
				}
				score += The.Config.RemoveIceCubeBlockerScore;
				if (isSonicWave || isColorBomb || isHiddenObjectRelease) {
					cell.blocked = Blocked.None;
					if (cell.IsKiteGenerator) {
						cell.blocked = Blocked.KiteGenerator;
					} else {
						cell.blocked = Blocked.None;
					}
					IceCubesBroken++;
					desertHit = true;
				} else if (bonus) {
					if (cell.blocked > Blocked.IceCubeIdleBegin2020) {
						cell.blocked--;
					} else {
						if (cell.IsKiteGenerator) {
							cell.blocked = Blocked.KiteGenerator;
						} else {
							cell.blocked = Blocked.None;
						}
						desertHit = true;
						IceCubesBroken++;
					}
				} else {
					// A plain match hit removes one layer and returns immediately, skipping
					// neighbour spreading, walls and the later item checks, and leaving IsTargeted
					// set.
					AnimateBlockedDestroy(x, y);
					if (cell.blocked > Blocked.IceCubeIdleBegin2020)
					{
						cell.blocked--;
					} else {
						if (cell.IsKiteGenerator) {
							cell.blocked = Blocked.KiteGenerator;
						} else {
							cell.blocked = Blocked.None;
						}
						IceCubesBroken++;
					}
					return score;
				}
			}

			// A plain hit spreads to each neighbour unless a wall absorbs it. A neighbour that is
			// being match-processed is hit without touching the wall, because || short-circuits.
			if (!bonus) {
				if (IsMatchProcessing(x - 1, y) || BreakWallOnLeft(x, y, ref score)) {
					BreakNearby(x - 1, y, x, y);
				}
				if (IsMatchProcessing(x + 1, y) || BreakWallOnRight(x, y, ref score)) {
					BreakNearby(x + 1, y, x, y);
				}
				if (IsMatchProcessing(x, y - 1) || BreakWallAbove(x, y, ref score)) {
					BreakNearby(x, y - 1, x, y);
				}
				if (IsMatchProcessing(x, y + 1) || BreakWallBelow(x, y, ref score)) {
					BreakNearby(x, y + 1, x, y);
				}
			}
			// Sonic wave also damages the wall above and waterfall the wall below. Whether the
			// wall passes is not used.
			if (attribute == BreakType.SonicWave) {
				BreakWallAbove(x, y, ref score);
			} else if (attribute == BreakType.Waterfall) {
				BreakWallBelow(x, y, ref score);
			}
			// Deep deserts are set up again once this deep desert cell has changed.
			if (originallyDesert && cell.blocked != Blocked.Desert2020Deep) {
				InitDeepDeserts();
			}
			// Directional hit types request both orientations first, so both sides can break.
			// Other types call BreakMatchAround with only the requests already made.
			if (cell.IsMatchAround && cell.MatchAroundItem.Level < cell.MatchAroundItem.NumLevels) {
				if (isShovel || isSonicWave || isWaterFall || isEarthquake || isKite || isFlashBomb) {
					cell.MatchAroundRequestForBreakHorz = true;
					cell.MatchAroundRequestForBreakVert = true;
				}
				BreakMatchAround(x, y);
			}
			if (cell.Item != null && cell.Item.hasSurpriseReward && cell.blocked == Blocked.None && !cell.Item.IsTrash) {
				LaunchReward(cell);
			}
			if (cell.Item != null && cell.Item.kind == ItemKind.Key && cell.blocked == Blocked.None) {
				LaunchKey(cell);
			}
			if (cell.blocked == Blocked.Walker) {
				HitWalker(new IntVector2(x, y), attribute);
			}
			// The carpet flag is consumed on the first hit and applied only if the cell ended free
			// or holds a walker.
			if (cell.AutoBreakWithCarpet) {
				cell.AutoBreakWithCarpet = false;
				if (cell.blocked == Blocked.None || cell.blocked == Blocked.Walker) {
					ApplyCarpet(cell);
				}
			}
			if (cell.IsKiteGenerator && cell.blocked == Blocked.KiteGenerator && !cell.BlockedByLock && !isCloud && !desertHit) {
				// The ! operators assume a kite generator cell always carries an item with a
				// KiteGenerator.
				ApplyKiteGeneratorHit(cell.Item!.KiteGenerator!);
			}
			if (cell.IsGenerator && cell.blocked == Blocked.GeneratorReplacement && !cell.BlockedByLock && !isCloud) {
				OnGeneratorHit(cell);
			}
			if (cell.Item?.kind == ItemKind.WrappedCandy) {
				// Wrapped candy is hit if the cell started unblocked, or started as sand and the
				// item had a bolt hit or this is a flash bomb.
				if (originallyBlocked == Blocked.None || (originallyBlocked == Blocked.Desert2020 && ((cell.Item?.boltHit ?? false) || isFlashBomb))) {
					if (!cell.BlockedByLock) {
						HitWrappedCandy(cell);
					}
				}
			}
			// Reached by every hit except a plain ice hit, which returns earlier.
			cell.IsTargeted = false;
			return score;
		}

		/// <summary>
		/// Uses |= rather than ||, so every hidden object is checked even after one is collected.
		/// </summary>
		private bool TryCollectHiddenObjects()
		{
			bool ret = false;
			foreach (var ho in HiddenObjects) {
				ret |= TryCollectHiddenObject(ho);
			}
			return ret;
		}

		/// <summary>
		/// An object is collected once every covered cell has no armour, lock, match-around or
		/// mold. The scan stops at the first cell that fails, leaving Collected false.
		/// </summary>
		private bool TryCollectHiddenObject(HiddenObject ho)
		{
			// Returning early for collected objects keeps the release task from being queued
			// twice.
			if (ho.Collected) {
				return false;
			}
			for (int x = ho.CellMin.X; x <= ho.CellMax.X; x++) {
				for (int y = ho.CellMin.Y; y <= ho.CellMax.Y; y++) {
					var cell = cells[x, y];
					ho.Collected = cell.armour == 0 && !cell.BlockedByLock && !cell.IsMatchAround && !cell.IsBakingMold;
					if (!ho.Collected) {
						break;
					}
				}
				if (!ho.Collected) {
					break;
				}
			}
			if (ho.Collected) {
				tasks.Add(ReleaseHiddenObjectTask(ho));
			}
			return ho.Collected;
		}

		/// <summary>
		/// A coroutine that yields the timeout value to the task runner as its wait, then runs the
		/// action if it is not null.
		/// </summary>
		private IEnumerator<object> WaitAndRunTask(float timeout, Action action)
		{
			yield return timeout;
			action?.Invoke();
		}
	}
}

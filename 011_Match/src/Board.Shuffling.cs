/*
 * Part of the play board that reshuffles items when the board needs new moves, and also holds
 * effect, key and lock, generator, surprise-reward and longboard helpers. Shuffle escalates
 * through TryShuffle calls, and each call gathers swap pairs from AddValidMoveSwaps and
 * FindSwapPair, applies them, then keeps or re-swaps them based on HasMatches and HasMoves. The
 * shuffle steps share the per-cell reservedForShuffle flags, which TryShuffle clears before each
 * attempt. Keys flow from LaunchKey to DestroyLockWithKey to a projectile that calls BreakLock,
 * with incomingKeys counting keys in flight. Generator hits from OnGeneratorHit add to
 * HittedGenerators until DestroyGenerators tears every generator down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public partial class PlayBoard : Board
	{
		/// <summary>
		/// Keeps only position groups from EnumeratePositions whose every cell passes
		/// CanShuffleCell, then returns one of them at random, or null when no group qualifies.
		/// </summary>
		Lime.IntVector2[] FindValidPosition()
		{
			var items = new List<Lime.IntVector2[]>();
			foreach (var positions in this.EnumeratePositions()) {
				bool ok = true;
				for (int i = 0; i < positions.Length; i++) {
					if (!CanShuffleCell(positions[i])) {
						ok = false;
						break;
					}
				}
				if (ok) {
					items.Add(positions);
				}
			}
			if (items.Count > 0) {
				return items.Random();
			}
			return null;
		}
		
		/// <summary>
		/// Scans row by row and buckets shufflable cells by kind, returning the first three cells
		/// of whichever kind reaches three first. Example: kind A at (0,0) and (2,0) in row 0 and
		/// at (1,1) in row 1 returns those three cells once (1,1) is reached. Returns null if no
		/// kind has three.
		/// </summary>
		Lime.IntVector2[] FindItemsForValidMatch()
		{
			var itemMap = new Dictionary<ItemKind, List<Lime.IntVector2>>();
			for (int r = 0; r < height; r++) {
				for (int c = 0; c < width; c++) {
					if (!CanShuffleCell(new Lime.IntVector2(c, r)))
						continue;
					var kind = cells[c, r].Item.kind;
					// Negative kinds are never grouped.
					if (kind >= 0) {
						List<Lime.IntVector2> list;
						if (!itemMap.TryGetValue(kind, out list)) {
							list = new List<Lime.IntVector2>();
							itemMap[kind] = list;
						}
						list.Add(new IntVector2(c, r));
						if (list.Count >= 3) {
							return new IntVector2[3] { list[0], list[1], list[2] };
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Plans swaps that move the three same-kind items into a shufflable position group. Items
		/// already on a target cell are reserved first so they stay put. Each remaining item is
		/// then paired with the first unreserved target, and both cells are reserved so neither is
		/// used twice. Example: items A, B, C and targets P, Q, R with B equal to Q gives the pairs
		/// A-P and C-R. An item with no free target is left unswapped.
		/// </summary>
		void AddValidMoveSwaps(List<SwapPair> swapPairs)
		{
			var items = FindItemsForValidMatch();
			var validPositions = FindValidPosition();
			if (items != null && validPositions != null) {
				for (var i = 0; i < items.Length; i++) {
					for (var j = 0; j < validPositions.Length; j++) {
						if (items[i] == validPositions[j]) {
							GetCell(items[i]).reservedForShuffle = true;
						}
					}
				}
				for (var i = 0; i < items.Length; i++) {
					var pos1 = items[i];
					var pos2 = InvalidCell;
					if (!GetCell(pos1).reservedForShuffle) {
						for (var j = 0; j < validPositions.Length; j++) {
							if (!GetCell(validPositions[j]).reservedForShuffle) {
								pos2 = validPositions[j];
								break;
							}
						}
						if (pos2 != InvalidCell) {
							GetCell(pos1).reservedForShuffle = true;
							GetCell(pos2).reservedForShuffle = true;
							SwapPair swapPair;
							swapPair.pos1 = pos1;
							swapPair.pos2 = pos2;
							swapPairs.Add(swapPair);
						}
					}
				}
			}
		}		

		/// <summary>
		/// Runs the tip search to completion from a zero counter to count available moves, then
		/// puts back the previous foundMoves value and tipCheckCounter so a tip search already in
		/// progress resumes where it was.
		/// </summary>
		public bool HasMoves(bool checkOnly = false)
		{
			var prevMoves = foundMoves;
			var counter = tipCheckCounter;
			tipCheckCounter = 0;
			while (!AreAllMovesFound()) {
				AdvanceTipCounter(checkOnly);
			}
			var hasMoves = foundMoves.Count > 0;
			foundMoves = prevMoves;
			tipCheckCounter = counter;
			return hasMoves;
		}

		/// <summary>
		/// True when FindMatches reports at least one match; the match bounds passed to the
		/// callback are ignored.
		/// </summary>
		bool HasMatches()
		{
			var hasMatches = false;
			FindMatches((lt, rb) => {hasMatches = true;} );
			return hasMatches;
		}

		public bool TryShuffle(bool allowMatches, bool generateValidMove)
		{
			// Flags left by a previous attempt are cleared here, because AddValidMoveSwaps treats
			// reserved cells as taken.
			for (var r = 0; r < width; r++) {
				for (var c = 0; c < height; c++) {
					if (cells[r, c] != null)
						cells[r, c].reservedForShuffle = false;
				}
			}
			var swapPairs = new List<SwapPair>();
			if (generateValidMove)
				AddValidMoveSwaps(swapPairs);
			SwapPair pair;
			// Random pairs are appended after any valid-move pairs, until FindSwapPair reports no
			// more.
			while (FindSwapPair(out pair)) {
				swapPairs.Add(pair);
			}
			// An attempt with nothing to swap fails without touching the board.
			if (swapPairs.Count == 0)
				return false;
			foreach (var sp in swapPairs) {
				SwapItems(sp.pos1, sp.pos2);
			}
			// With allowMatches, the result is rejected only when it has neither a match nor a
			// move. Without it, the result must have no match and at least one move. A rejected
			// result has each swap applied a second time.
			if ((allowMatches && !HasMatches() && !HasMoves(checkOnly: true))
				|| (!allowMatches && (HasMatches() || !HasMoves(checkOnly: true))))
			{
				foreach (var sp in swapPairs) {
					SwapItems(sp.pos1, sp.pos2);
				}
				return false;
			}
			// Each pair flies both ways because both items change cells.
			foreach (var sp in swapPairs) {
				StartShuffleFlyingEffect(sp.pos1, sp.pos2);
				StartShuffleFlyingEffect(sp.pos2, sp.pos1);
			}
			The.SoundManager.PlaySound(
				"Shuffle",
				null,
				0f,
				50,
				1f,
				0.5f, // minPitch
				1f, // maxPitch
				false);
			// BeginTurn is called with dontTakeTurn set only when no turn is already being
			// processed.
			if (!processingTurn) {
				BeginTurn(dontTakeTurn: true);
			}
			return true;
		}

		/// <summary>
		/// Escalates through at most 21 attempts. That is up to 10 strict attempts when matches are
		/// disallowed, then 10 that allow matches, then one that also plants a guaranteed move.
		/// Returns false only if all of them fail.
		/// </summary>
		public bool Shuffle(bool allowMatches = true)
		{
			if (!allowMatches) {
				for (int i = 0; i < 10; i++) {
					if (TryShuffle(allowMatches: false, generateValidMove: false))
						return true;
				}
			}
			for (int i = 0; i < 10; i++) {
				if (TryShuffle(allowMatches: true, generateValidMove: false))
					return true;
			}
			if (TryShuffle(allowMatches: true, generateValidMove: true))
				return true;
			return false;
		}

		/// <summary>
		/// Old markers are cleared first so repeated calls don't stack them, and while a
		/// game-screen animation holds the board none are shown. Each marker is rotated to the
		/// cell's fall direction minus 90 degrees.
		/// </summary>
		public void ShowCornerstoneTargets()
		{
			anims.FindNode("CornerstoneTargets").Nodes.Clear();
			if (IsLockedByGameScreenAnimation)
				return;
			for (var r = 0; r < width; r++) {
				for (var c = 0; c < height; c++) {
					if (IsValidCell(r, c) && cells[r, c].cornerstoneTarget) {
						var target = BoardAnimsFrame["CornerstoneTarget"].DeepCloneFast() as Widget;
						target.Position = CellCenter(r, c);
						target.Rotation = cells[r, c].FallDirection.ToAngleDeg() - 90;
						target.RunAnimation("Start");
						anims.FindNode("CornerstoneTargets").AddNode(target);
					}
				}
			}
		}
		
		/// <summary>
		/// Same as the overload below with zero rotation.
		/// </summary>
		Widget FireEffect(string name, Vector2 pos, string animation = "Start", Widget container = null)
		{
			return FireEffect(name, pos, 0, animation, container);
		}
		
		/// <summary>
		/// Clones the named template, adds it to the given container or to overlays when none is
		/// given, and unlinks it when its animation stops.
		/// </summary>
		Widget FireEffect(string name, Vector2 pos, float rotation, string animation = "Start", Widget container = null)
		{
			if (container == null)
				container = overlays;
			var effect = BoardAnimsFrame.Find<Widget>(name).Clone<Widget>();
			effect.Position = pos;
			effect.Rotation = rotation;
			container.AddNode(effect);
			effect.RunAnimation(animation);
			effect.AnimationStopped += () => { effect.Unlink(); };
			return effect;
		}

		/// <summary>
		/// Returns null and does nothing when the named node is missing or is not a Widget. On
		/// success it also sets playStickerFallSound.
		/// </summary>
		Widget StickerFallEffect(string name, Vector2 pos)
		{
			var effect = BoardAnimsFrame.FindNode(name).DeepCloneFast() as Widget;
			if (effect != null) {
				effect.Position = pos;
				overlays.AddNode(effect);
				effect.RunAnimation("Fall");
				effect.AnimationStopped += () => { effect.Unlink(); };
				playStickerFallSound = true;
			}
			return effect;
		}

		/// <summary>
		/// Plays "Shown" or "None" depending on show, and otherwise behaves like StickerFallEffect
		/// but sets no sound flag.
		/// </summary>
		Widget IceEffect(string name, Vector2 pos, bool show)
		{
			var effect = BoardAnimsFrame.FindNode(name).DeepCloneFast() as Widget;
			if (effect != null) {
				effect.Position = pos;
				overlays.AddNode(effect);
				effect.RunAnimation(show ? "Shown" : "None");
				effect.AnimationStopped += () => { effect.Unlink(); };
			}
			return effect;
		}

		/// <summary>
		/// Preloads the assets of the AddScore children named by two-digit numbers 01 to 03, then
		/// builds the accumulated score display used for flash bombs.
		/// </summary>
		public void Preload()
		{
			var node = BoardAnimsFrame.FindNode("AddScore");
			for (var i = 1; i <= 3; i++)
				node.FindNode(i.ToString("D2")).PreloadAssets();
			flashBombAccumulatedScore = new AccumulativeScore(BoardAnimsFrame["AddScoreAccumulated"].Clone<Widget>(), this, anims.Find<Widget>("Scores"));
		}

		/// <summary>
		/// Raises collection events for any attached decorative or ticket item. Resources are
		/// counted and reported, and other kinds are offered to TryToCollectMarble.
		/// onBonusAnimationFinished is invoked only for FlashBomb, after the lightning animation or
		/// at once in frame-skip mode. The old widget is detached from the item immediately, but it
		/// is disposed only when its current animation stops.
		/// </summary>
		public void ReplaceMarbleWithBonus(Item item, ItemKind newKind, System.Action onBonusAnimationFinished)
		{
			Logger.Debug($"ReplaceMarbleWithBonus: newKind({newKind}) \n {item.Dump()}");
			if(item.HasDecorativeItem)
				DecorativeItemCollected?.Invoke(item);
			if(item.HasDecorativeLiteItem)
				DecorativeLiteItemCollected?.Invoke(item);
			if(item.HasTicketManiaItem)
				TicketManiaItemCollected?.Invoke(item);
			if (item.kind.IsResource() && CollectedResource != null) {
				// MatchedMarbles is indexed by the kind's integer value.
				MatchedMarbles[(int)item.kind]++;
				CollectedResource(item.position, item.kind);
			} else if (TryToCollectMarble != null) {
				// Or try to collect this kind.
				TryToCollectMarble(item.position, item.kind);
				// Animate this marble with special event marble animation.
				if (ShouldAnimateMarbleOnMatch(item.kind))
					AnimateItem(item, "MarbleNEW", "Match");
			}
			if (newKind == ItemKind.FlashBomb) {
				if (!Testing.Bot.FrameSkipMode) {
					var lightningWidget = AnimateForcedItem(item, "BonusLightning", "Show");
					lightningWidget.AnimationStopped += () => {
						lightningWidget.UnlinkAndDispose();
						onBonusAnimationFinished.SafeInvoke();
						SetTimeOffsetForItem(item);
					};
				} else {
					onBonusAnimationFinished.SafeInvoke();
				}
			}
			var widget = item.widget;
			if (widget != null) {
				widget.AnimationStopped += () => {
					widget.UnlinkAndDispose();
				};
				item.widget = null;
			}
		}

		private void SetTimeOffsetForItem(Item item)
		{
			item.TimeOffset = -time;
		}

		/// <summary>
		/// Item animations are suppressed while the board is filling.
		/// </summary>
		protected override void AnimateItem(Item item, string sourceWidgetName, string animation, Widget container = null)
		{
			if (!filling)
				base.AnimateItem(item, sourceWidgetName, animation, container);
		}

		/// <summary>
		/// True for non-negative kinds or trash, and only when the item carries no bonus.
		/// </summary>
		bool CanOverrideAnimation(Item item)
		{
			return (item.kind >= 0 || item.IsTrash)
				&& item.bonus == BonusType.None;
		}

		void InitBlockerBomb(Cell cell)
		{
			InitBlockerBomb(cell.Item);
			var chain = cell.GetChainLevel();
			// Chain level -1 shows no chain, 0 shows the single chain, and 1 shows both chains.
			cell.Item.widget["Chain"].Visible = chain >= 0;
			cell.Item.widget["ChainDouble"].Visible = chain >= 1;
		}

		void InitBlockerBomb(Item blocker)
		{
			blocker.widget = BoardAnimsFrame["BlockerBomb"].DeepCloneFast<Widget>();
			blocker.widget.RunAnimation("Def");
			Colorize(blocker.widget, blocker.blockerBombBasisItemKind);
			// Predefined blockers go straight to the unclipped container. Others start clipped and
			// are flagged to be moved later.
			if (blocker.predefined) {
				blockerBombsContainer.AddNode(blocker.widget);
			} else {
				blocker.ShouldMoveBlockerBombToUnclippedContainer = true;
				blockerBombsClippedContainer.AddNode(blocker.widget);
			}
			blockerBombs.Add(blocker);
		}

		/// <summary>
		/// Also works when the widget is already gone, and removes the blocker from blockerBombs
		/// either way.
		/// </summary>
		void RemoveBlockerBomb(Item blocker)
		{
			if (blocker.widget != null) {
				blocker.widget.UnlinkAndDispose();
				blocker.widget = null;
			}
			blockerBombs.Remove(blocker);
		}
		
		/// <summary>
		/// Lazily yields deep-desert cells column by column. With localOnLongboard, cells locked by
		/// the longboard are skipped.
		/// </summary>
		public IEnumerable<Cell> GetDesertPieces(bool localOnLongboard = false)
		{
			for(var x = 0; x < width; x++)
			for(var y = 0; y < height; y++)
				if (cells[x,y] != null && cells[x,y].blocked == BlockedType.DeepDesert)
					if (!localOnLongboard || !cells[x,y].isLockedByLongboard)
						yield return cells[x,y];
		}
	
		/// <summary>
		/// Finds the first adjacent FlashBomb–trash pair that can be swapped, checking horizontal
		/// neighbours before vertical ones and skipping pairs split by a wall. leftTop is the left
		/// or upper cell of the pair. Returns false with a zero position when none is found.
		/// </summary>
		public bool FindFlashAndPaperMove(out Lime.IntVector2 leftTop, out bool horizontal)
		{
			// Both cells must exist, hold items, be unblocked, and be free of longboard and
			// padlock locks.
			bool CanSwap(Cell c1, Cell c2)
			{
				return c1 != null && c2 != null && c1.Item != null && c2.Item != null
					&& c1.blocked == 0 && c2.blocked == 0
					&& !c1.isLockedByLongboard && !c2.isLockedByLongboard
					&& !c1.BlockedByLock && !c2.BlockedByLock;
			}
			bool CanSwapFlashBombAndTrash(Cell c1, Cell c2)
			{
				return CanSwap(c1, c2) && ((c1.Item.kind == ItemKind.FlashBomb && c2.Item.IsTrash) ||
					(c2.Item.kind == ItemKind.FlashBomb && c1.Item.IsTrash));
			}
			for (var r = 0; r < width - 1; r++) {
				for (var c = 0; c < height; c++) {
					if (!IsWallOnRight(r, c)) {
						if (CanSwapFlashBombAndTrash(GetCell(r, c), GetCell(r + 1, c))) {
							leftTop = new Lime.IntVector2(r, c);
							horizontal = true;
							return true;
						}
					}
				}
			}
			for (var r = 0; r < width; r++) {
				for (var c = 0; c < height - 1; c++) {
					if (!IsWallBelow(r, c)) {
						if (CanSwapFlashBombAndTrash(GetCell(r, c), GetCell(r, c + 1))) {
							leftTop = new Lime.IntVector2(r, c);
							horizontal = false;
							return true;
						}
					}
				}
			}
			leftTop = Lime.IntVector2.Zero;
			horizontal = false;
			return false;
		}
		
		public ItemKind RandomMarbleKind(ItemKind ignoreMarbleKind = ItemKind.None, Dictionary<ItemKind, int> overrideWeights = null)
		{
			return RandomMarbleKind(AllowedItems, ignoreMarbleKind, overrideWeights);
		}

		/// <summary>
		/// Acts on the first qualifying cell in column-major order and then returns, so at most one
		/// effect happens per call. A cornerstone is delivered (freed from ice or a level-1 chain
		/// first), a chibi is hit with a shovel, or a hit blocked visual is reset. Only when no
		/// cell qualifies does it spend one of SpawnMoreStones and raise CornerstoneDropped.
		/// </summary>
		public void DropCornerstoneOrDecWallStageOrMoveChibi()
		{
			for (var x = 0; x < width; x++) {
				for (var y = 0; y < height; y++) {
					var cell = cells[x, y];
					if (cell == null) continue;
					if (cell.Item != null && cell.Item.kind == ItemKind.Cornerstone) {
						if (cell.IsIce) {
							cell.blocked = BlockedType.None;
						} else if (cell.GetChainLevel() == 1) {
							cell.blocked = BlockedType.None;
						}
						Die(cell);
						stoneSpawnCounter = StoneSpawnInterval;
						AddScore(0, 0, The.Config.DeliverCornerstoneScore, 0, ItemKind.None);
						return;
					} else if (cell.blocked == BlockedType.Chibi) {
						HitWalker(new Lime.IntVector2(x, y), BreakType.Shovel);
						return;
					} else if (cell.blockedHitCount > 0 && cell.blockedVisual != null) {
						cell.blockedHitCount = 0;
						cell.blocked = BlockedType.None;
						cell.blockedVisual.Visible = false;
						return;
					}
				}
			}
			if (SpawnMoreStones > 0) {
				SpawnMoreStones--;
				CornerstoneDropped.SafeInvoke(Vector2.Zero);
			}
		}

		public void SelectCell(Lime.IntVector2 cell)
		{
			selectedCell = cell;
		}

		/// <summary>
		/// Set fast animation times.
		/// </summary>
		public void ConfigFast()
		{
			ItemFallSpeed = 20;
			ItemFallAcceleration = 15;
			ItemFallMaxSpeed = 50;
			DieTime = 0.05f;
			TurnLimitDieTime = 0.1f;
			LineBreakSpeed = DefaultLineBreakSpeed;
			SwapTime = 0.01f;
			BobEffectTime = 0.01f;
			SuppressMatchTips = true;
		}
		
		/// <summary>
		/// Walks upward from the cell above c through longboard-locked, unblocked cells and takes
		/// the first item it meets, clearing it from that cell. Example: for c = (2,5), if (2,4) is
		/// locked and empty and (2,3) holds an item, that item is returned. A missing, unlocked or
		/// blocked cell ends the walk.
		/// </summary>
		bool TrySpawnItemFromLongboard(Lime.IntVector2 c, out Item item)
		{
			item = null;
			
			// Only longboard areas have fancy hidden cells that spawn items.
			if (!IsLongboard)
				return false;
			
			// Spawn postponed from upper cell.
			for (var r = c.Y - 1; r >= 0; r--) {
				if (cells[c.X, r] == null || !cells[c.X, r].isLockedByLongboard || cells[c.X, r].blocked != BlockedType.None)
					break;
				if (cells[c.X, r].Item != null) {
					item = cells[c.X, r].Item;
					cells[c.X, r].Item = null;
					break;
				}
			}
			
			return item != null;
		}
		
		/// <summary>
		/// Runs a full move search from a zero counter, as HasMoves does, but keeps its results for
		/// the new area before spawns and the centre are reset.
		/// </summary>
		public override void StartNextLongboardArea()
		{
			base.StartNextLongboardArea();
			tipCheckCounter = 0;
			deepDesertTurns = 0;
			while (!AreAllMovesFound()) {
				AdvanceTipCounter();
			}
			InitSpawns();
			UpdateBoardCenter();
		}
		
		protected override bool CalcLongboardMaxMins(int areaIndex, out Lime.IntVector2 mins, out Lime.IntVector2 maxs)
		{
			// Calculate only once. Safe to cache cause when it is longboard zone it doesn't change anymore.
			if (longboardAreaSizeCache == null) {
				// The array is sized once to LongboardActiveAreas.Count, and each area's bounds
				// are computed on first request only.
				longboardAreaSizeCache = new Tuple<Lime.IntVector2, Lime.IntVector2>[LongboardActiveAreas.Count];
			}
			if (longboardAreaSizeCache[areaIndex] == null) {
				var res = base.CalcLongboardMaxMins(areaIndex, out mins, out maxs);
				longboardAreaSizeCache[areaIndex] = Tuple.Create(mins, maxs);
				return res;
			}
			mins = longboardAreaSizeCache[areaIndex].Item1;
			maxs = longboardAreaSizeCache[areaIndex].Item2;
			// On a cache hit the result is derived again as non-empty bounds on both axes.
			return maxs.X >= mins.X && maxs.Y >= mins.Y;
		}

		public void MakeFakeTurn()
		{
			AtLeastOneTurnMade = true;
		}
		
		/// <summary>
		/// Removes the key and plays its death animation. An item that is only a key is removed
		/// from the cell. The key then targets the nearest lock still short of keys, where keys
		/// already flying count toward the lock. Example: a lock with lockState 2 and one incoming
		/// key still qualifies, but with two incoming keys it does not.
		/// </summary>
		void LaunchKey(Cell cell)
		{
			cell.Item.hasKey = false;
			if (cell.Item.keyVisual != null) {
				var keyItem = cell.Item;
				var keyVisual = keyItem.keyVisual;
				keyVisual.RunAnimation("Die");
				keyVisual.AnimationStopped += () => {
					// The cell may hold a different item by the time the animation ends, so the
					// key visual and its item are captured instead of being looked up again.
					keyVisual.UnlinkAndDispose();
					if (keyItem.keyVisual == keyVisual) {
						keyItem.keyVisual = null;
					}
				};
			}
			if (cell.Item.kind == ItemKind.Key)
				cell.Item = null;
			var locks = EnumerateCells()
				.Where(c => c.BlockedByLock && !c.isLockedByLongboard && c.incomingKeys < c.lockState)
				.OrderBy(c => (c.Position - cell.Position).ToVector2().Length);
			if (!locks.Any())
				return;
			var target = locks.First();
			DestroyLockWithKey(CellCenter(cell.Position), target);
			DisableLockIdleAnimations(target);
		}
		
		/// <summary>
		/// Switches the Show and Disable markers to Stop so the padlock and glow stop at those
		/// markers instead of looping.
		/// </summary>
		void DisableLockIdleAnimations(Cell cell)
		{
			if (cell.lockVisual != null) {
				cell.lockVisual["PadLock"].DefaultAnimation.Markers["Show"].Action = MarkerAction.Stop;
				cell.lockVisual["GlowEffect"].DefaultAnimation.Markers["Disable"].Action = MarkerAction.Stop;
			}
		}
		
		void DestroyLockWithKey(Vector2 startPos, Cell cell)
		{
			var distant = CellCenter(cell.Position) - startPos;
			// Flight time grows with distance but is never under 1.3.
			var time = Mathf.Max(distant.Length / BlackHoleWaveSpeedModifier, 1.3f);
			// Incremented before launch and decremented on arrival so LaunchKey never sends more
			// keys than a lock can take.
			cell.incomingKeys += 1;
			var p = new KeyProjectile(BoardAnimsFrame, this, startPos, CellCenter(cell.Position), time, 0, () => {
				cell.incomingKeys -= 1;
				BreakLock(cell);
			});
			projectiles.Add(p);
		}

		void BreakLock(Cell cell)
		{
			// A lock already opened is not decremented further.
			if (cell.BlockedByLock) {
				cell.lockState--;
			}
		}

		/// <summary>
		/// Reuses the most recently cached effect widget if there is one, and otherwise clones the
		/// template, which is looked up once. When the animation stops, the widget is emptied of
		/// particles, unlinked and returned to the cache.
		/// </summary>
		void StartGravityFX(int x, int y)
		{
			Widget fx;
			if (gravityFXWidgetsCache.Count > 0) {
				fx = gravityFXWidgetsCache[gravityFXWidgetsCache.Count - 1];
				gravityFXWidgetsCache.RemoveAt(gravityFXWidgetsCache.Count - 1);
			} else {
				if (gravityFXWidgetTemplate == null) {
					gravityFXWidgetTemplate = BoardAnimsFrame["GravityFX"];
				}
				fx = gravityFXWidgetTemplate.Clone<Widget>();
			}
			gravityFXContainer.PushNode(fx);
			fx.Position = CellCenter(x, y);
			fx.Rotation = GetCell(x, y).FallDirection.ToAngleDeg() - 90;
			fx.RunAnimation("Start");
			fx.AnimationStopped += () => {
				Toolbox.DeleteAllParticles(fx);
				// Can't use UnlinkAndDispose method here through particles mechanic.
				fx.Unlink();
				// We move every dead particle to cache and can reuse them later.
				gravityFXWidgetsCache.Add(fx);
			};
		}

		public Cell GetCellForSurpriseReward()
		{
			// Candidates are stickers, unblocked trash and ice, excluding padlocked cells. Returns
			// null when there are none.
			var list = EnumerateCells().Where(c => {
				if (c.BlockedByLock)
					return false;
				return c.IsSticker || (c.Item != null && c.Item.IsTrash
					&& c.blocked == BlockedType.None) || c.IsIce;
			}).ToList();
			if (list.Count == 0)
				return null;
			return list.Random();
		}
		
		public void SetupSurpriseReward(Cell cell)
		{
			// An empty cell gets a placeholder SurpriseReward item to carry the reward.
			if (cell.Item == null) {
				cell.Item = new Item();
				cell.Item.kind = ItemKind.SurpriseReward;
			}
			cell.Item.hasSurpriseReward = true;
			SurpriseRewardItem = cell.Item;
		}
		
		/// <summary>
		/// Expects SurpriseRewardItem to be set, because it is dereferenced without a check. A
		/// placeholder item is removed from the cell, but a real item keeps its place.
		/// </summary>
		void LaunchReward(Cell cell)
		{
			cell.Item.hasSurpriseReward = false;
			if (cell.Item.kind == ItemKind.SurpriseReward)
				cell.Item = null;
			if (SurpriseRewardItem.surpriseRewardVisual != null)
				SurpriseRewardItem.surpriseRewardVisual.UnlinkAndDispose();
			SurpriseRewardItem = null;
			OnSurpriseRewardPopup(cell.Position);
		}
		
		public void ApplyCarpet(Cell cell)
		{
			// Skips water, cells that already have carpet, and cells whose grow animation is still
			// showing.
			if (animatedCarpetShowing[cell.Position.X, cell.Position.Y] != null || cell.HasCarpet || cell.IsWater)
				return;
			// The carpet flag is set at once. The animation is only visual and is skipped under
			// the bot.
			cell.HasCarpet = true;
			if (!Testing.Bot.Running) {
				var carpetAnimation = BoardAnimsFrame["CarpetAnimation"].Clone<Widget>();
				carpetAnimation.Position = CellCenter(cell.Position);
				animatedCarpetShowing[cell.Position.X, cell.Position.Y] = carpetAnimation;
				carpetAnimation.RunAnimation("Grow");
				SoundManager.Instance.PlaySound("Slime_" + Mathf.RandomInt(1, 5), null, 0f, 50, 1f, 0.5f, 1f, false);
				carpetAnimation.AnimationStopped += () => {
					carpetAnimation.UnlinkAndDispose();
					animatedCarpetShowing[cell.Position.X, cell.Position.Y] = null;
				};
			}
		}
		
		/// <summary>
		/// Ignores cells without a Camera widget, hits after a positive goal is met, cells with a
		/// pending timer, and, outside testing, cameras still in Hit or Resume.
		/// </summary>
		void OnGeneratorHit(Cell cell)
		{
			Widget camera;
			if (cell.generatorVisual != null && cell.generatorVisual.TryFind<Widget>("Camera", out camera)) {
				if(GeneratorGoal > 0 && HittedGenerators >= GeneratorGoal)
					return;
				if (cell.GeneratorTimer > 0 || (!IsTesting && (camera.DefaultAnimation.RunningMarkerId == "Hit" || camera.DefaultAnimation.RunningMarkerId == "Resume")))
					return;
				generatorLastHittedCell = cell;
				
				// Skip animation, make an instant result.
				if (Testing.Bot.Running) {
					if (cell.GeneratorTimer <= 0) {
						// Under the bot the timer is the time between the Hit and Spline markers,
						// and the hit is reported at once with photo "01".
						cell.GeneratorTimer = (float)AnimationUtils.FramesToSeconds(camera.DefaultAnimation.Markers["Spline"].Frame - camera.DefaultAnimation.Markers["Hit"].Frame);
						HittedGenerators++;
						GeneratorHitted?.Invoke(cell.Item.position, "01", IsTesting);
					}
					return;
				}

				// Animate generator irl.
				camera.RunAnimation("Hit");
				// Picks a random photo animation name from the generator's own random source.
				var photoAnimation = Mathf.RandomInt(generatorRandom, 1, 6).ToString("D2");
				camera["Photo"].RunAnimation(photoAnimation);
				HitedGeneratorCameraPhotos.Add(camera);
				HittedGenerators++;
				
				// Delays TryToAccentuateGenerators from idling cameras for three calls.
				generatorIdleTurns = 3;

				// Determine if everything is hited and we should skip idle animation.
				if (generatorCells.Any(c => c.generatorVisual["Camera"].DefaultAnimation.RunningMarkerId == "Hit"
					|| camera.DefaultAnimation.RunningMarkerId == "Resume"
					|| cell.GeneratorTimer > 0)) // Next one hitted.
				{
					// When the stop handler runs, this cell's timer is set just past the largest
					// generator timer and the camera is frozen.
					camera.AnimationStopped += () => {
						// What generator we will hit the last (the biggest timer).
						var last = generatorCells.OrderBy(c => c.GeneratorTimer).Last();
						// We need to wait less with a delay before our hitting event.
						cell.GeneratorTimer = last.GeneratorTimer + 0.03f;
						camera.AnimationSpeed = 0.0f;
					};
				} else {
					// Resume hitting animation.
					camera.AnimationStopped += () => {
						camera.RunAnimation("Resume");
						Toolbox.UpdateOneFrame(camera);
					};
				}
				
				// Marker "Spline" is positioned to the top of the camera animation (to the top of the animation to Hit -> Idle path).
				// As in replays we don't animate @hdl so all tasks to handle after a delay is not working and generator is starved out.
				// So this hack with a custom action moves this part of job to Update. But will work in replays and not in game, if run non-animated.
				camera.DefaultAnimation.Markers["Spline"].CustomAction = () => {
					if (cell.Item != null) {
						camera.RunAnimation("Idle");
						cell.GeneratorTimer = 0;
						GeneratorHitted?.Invoke(cell.Item.position + cell.ConveyorOffset, photoAnimation, IsTesting);
					}
				};
			}
		}
		
		/// <summary>
		/// After a 0.5 delay, clears every generator cell, playing chain-break effects for chained
		/// ones and briefly holding items from falling. Each generator then shuts down after a
		/// delay of 0.1 per unit of distance from the last hit cell, so the shutdown spreads
		/// outward. Expects generatorLastHittedCell to be set.
		/// </summary>
		public void DestroyGenerators()
		{
			tasks.Add(Task.Delay(0.5f, () => {
				foreach (var cell in generatorCells) {
					var chainLevel = cell.GetChainLevel();
					if (chainLevel >= 0) {
						playChainBreakSound = true;
						if (!Testing.Bot.FrameSkipMode) {
							if (chainLevel == 1) {
								FireEffect("BlockerOffDouble", CellCenter(cell.Position.X, cell.Position.Y));
							}
							FireEffect("BlockerOff", CellCenter(cell.Position.X, cell.Position.Y));
						}
					}
					cell.Item = null;
					cell.blocked = BlockedType.None;
					cell.lockedFromFallingTimer = 0.8f;
				}
				var pairs = generatorCells.Select(cell => {
					var distance = (generatorLastHittedCell.Position - cell.Position).Length();
					return Tuple.Create(cell, distance, cell.generatorVisual);
				}).ToList();
				var volume = 1f;
				foreach (var k in pairs) {
					tasks.Add(Task.Delay(k.Item2 * 0.1f, () => {
						SoundManager.Instance.PlaySound("Generator_Regular_Shutdown", null, volume, 0, 1f, 1f, 1f, false);
						volume -= 1;
						var cell = k.Item1;
						var visual = k.Item3;
						if (!Testing.Bot.FrameSkipMode) {
							visual.RunAnimation("Loose");
							visual["Camera"].RunAnimation("Die");
							visual["Sparkle"].RunAnimation("Die");
						}
						visual.AnimationStopped += () => {
							visual.UnlinkAndDispose();
						};
					}));
				}
				generatorCells.Clear();
				generatorLastHittedCell = null;
			}));
		}

		void TryDestroyGeneratorsDuringTesting()
		{
			// Destroys generators only in testing, once a positive goal is reached and generators
			// remain.
			if (IsTesting && GeneratorGoal > 0 && generatorCells.Any() && HittedGenerators >= GeneratorGoal) // All hit or not
				 // If previous destroy animation is not yet accomplish, wait for it.
				if (hdl.Tasks.Count == 0) {
					DestroyGenerators();
				}
		}
		
		/// <summary>
		/// Each call counts down generatorIdleTurns, and at zero it sets idle on cameras whose
		/// visual isn't animating, then resets the count to 2. After a hit sets it to 3, calls one
		/// to three only count down, call four accentuates, and every third call after that does
		/// too.
		/// </summary>
		public void TryToAccentuateGenerators()
		{
			if (generatorIdleTurns > 0) {
				generatorIdleTurns--;
			} else {
				// In any other case.
				if (!Testing.Bot.FrameSkipMode) {
					foreach (var cell in generatorCells) {
						if (!cell.generatorVisual.DefaultAnimation.IsRunning) // Hit, Resume or already Idle
							cell.generatorVisual["Camera"].RunAnimation("Idle");
					}
				}
				generatorIdleTurns = 2;
			}
		}

		public void ClearGeneratorCells()
		{
			generatorCells.Clear();
		}
		
		public void UpdateAnimatableMarbleOnMatch()
		{
			// Caches the marble event's choice, which ShouldAnimateMarbleOnMatch then compares
			// against.
			marbleEventAnimatableMarble = The.EventManager.MarbleEvent.GetAnimatableMarbleOnMatch();
		}

		public bool ShouldAnimateMarbleOnMatch(ItemKind marble)
		{
			return marbleEventAnimatableMarble == marble;
		}
	}
}

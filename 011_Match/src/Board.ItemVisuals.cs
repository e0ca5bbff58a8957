/*
 * Board queries, scoring helpers and item visuals, all working over the shared cells grid, which
 * every loop scans with x outer and y inner. The queries yield cells or positions that meet game
 * conditions, such as desert spread targets, tornado targets, plain marbles, power-ups and timed
 * bombs. MarkDesert flood-fills the per-cell flag, and FlaggedDesertCandidates then reads it. The
 * visual half clones template widgets from BoardAnimsFrame for items and textures and colours them
 * by kind. It also fills or removes their decorative placeholders and keeps wall, ice, desert and
 * other cell graphics placed at CellCenter.
 */
using Lime;
using System;
using System.Collections.Generic;
using System.Linq;

using Match.BoardItems;
using Match.Testing;


namespace Match
{
	public partial class Board
	{
		/// <summary>
		/// Yields each cell that CanSpreadDesertTo accepts and that has an orthogonal neighbour
		/// whose blocked value is -2, with no wall on the candidate's side facing that neighbour.
		/// </summary>
		protected IEnumerable<Cell> DesertCandidates()
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (CanSpreadDesertTo(x, y)) {
						// && binds tighter than ||, so each of the four lines is a separate
						// neighbour test, and the wall check always uses the candidate's side that
						// faces that neighbour.
						if ((IsValidCell(x - 1, y) && cells[x - 1, y].blocked == -2 && !IsWallOnLeft(x, y, WallDetectionMode.Default) ||
							 IsValidCell(x + 1, y) && cells[x + 1, y].blocked == -2 && !IsWallOnRight(x, y, WallDetectionMode.Default) ||
							 IsValidCell(x, y - 1) && cells[x, y - 1].blocked == -2 && !IsWallAbove(x, y, WallDetectionMode.Default)||
							 IsValidCell(x, y + 1) && cells[x, y + 1].blocked == -2 && !IsWallBelow(x, y, WallDetectionMode.Default))) {

							yield return cells[x, y];
						}
					}
				}
			}
		}


		/// <summary>
		/// Same neighbour and wall test as DesertCandidates, but the neighbour must carry the flag
		/// instead, so the result depends on the last MarkDesert or ResetFlags call.
		/// </summary>
		protected IEnumerable<Cell> FlaggedDesertCandidates()
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (CanSpreadDesertTo(x, y)) {
						if ((IsValidCell(x - 1, y) && cells[x - 1, y].flag && !IsWallOnLeft(x, y, WallDetectionMode.Default) ||
							 IsValidCell(x + 1, y) && cells[x + 1, y].flag && !IsWallOnRight(x, y, WallDetectionMode.Default) ||
							 IsValidCell(x, y - 1) && cells[x, y - 1].flag && !IsWallAbove(x, y, WallDetectionMode.Default) ||
							 IsValidCell(x, y + 1) && cells[x, y + 1].flag && !IsWallBelow(x, y, WallDetectionMode.Default))) {

							yield return cells[x, y];
						}
					}
				}
			}
		}

		/// <summary>
		/// Yields positions a tornado may land on: a valid cell not yet hit by a tornado, not
		/// water, with blocked not -3, no lock, no match-around and no longboard lock. The item
		/// must be absent, or be a normal-state item with non-negative kind or trash and no bonus.
		/// </summary>
		private IEnumerable<IntVector2> TornadoCandidates(bool clear)
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (IsValidCell(x, y)) {
						Cell cell = cells[x, y];
						if (cell.blockedByTornado == 0 &&
							!cell.IsWater &&
							!(cell.blocked == -3) &&
							!cell.BlockedByLock &&
							!cell.IsMatchAround &&
							!cell.isLockedByLongboard) {

							if (cell.Item == null ||
								(
									cell.Item != null &&
									cell.state == ItemState.Normal &&
									((int)cell.Item.kind >= 0 || cell.Item.IsTrash) && 
									cell.Item.bonus == BonusType.None
								)) {

								// With clear false any blocked or armour value passes; with clear
								// true both must be zero.
								if (clear == false || (clear && cell.blocked == 0 && cell.armour == 0)) {
									yield return new IntVector2(x, y);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Positions of idle, non-bonus items with non-negative kind that are not locked by a
		/// longboard; trash counts only if its kind is non-negative.
		/// </summary>
		public IEnumerable<IntVector2> NormalMarbles()
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (cells[x, y] != null) {
						Cell cell = cells[x, y];
						if (cell.Item != null) {
							if (cell.state == ItemState.Normal && (int)cell.Item.kind >= 0 && cell.Item.bonus == BonusType.None && !cell.isLockedByLongboard) {
								yield return new IntVector2(x, y);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Cells whose item has any bonus, is in Normal state and is not locked by a longboard.
		/// </summary>
		public IEnumerable<Cell> PowerUps()
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (cells[x, y] != null) {
						Cell cell = cells[x, y];
						if (cell.Item != null) {
							if (cell.state == ItemState.Normal && cell.Item.bonus != BonusType.None && !cell.isLockedByLongboard) {
								yield return cell;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Null cells are skipped before the predicate runs, so checkFunc never receives null.
		/// </summary>
		public IEnumerable<Cell> SpecificCells(CellChecker checkFunc)
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (cells[x, y] != null) {
						Cell cell = cells[x, y];
						if (checkFunc(cell)) {
							yield return cell;
						}
					}
				}
			}
		}

		/// <summary>
		/// The predicate gets only the position and is called only for non-null cells.
		/// </summary>
		public IEnumerable<IntVector2> SpecificCellPositions(CellPositionChecker checkFunc)
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (cells[x, y] != null) {
						IntVector2 pos = new IntVector2(x, y);
						if (checkFunc(pos)) {
							yield return pos;
						}
					}
				}
			}
		}

		/// <summary>
		/// Lazy sequence, so it reflects the grid at the time of enumeration, not when the method
		/// was called.
		/// </summary>
		public IEnumerable<IntVector2> ValidCellPositions()
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (cells[x, y] != null) {
						IntVector2 pos = new IntVector2(x, y);
						yield return pos;
					}
				}
			}
		}


		public IEnumerable<IntVector2> TimedBombPositions()
		{
			// A timed bomb here is any item with a positive turnLimit on a cell not locked by a
			// longboard.
			return ValidCellPositions().Where(delegate(IntVector2 pos) { return cells[pos.X, pos.Y].Item != null && cells[pos.X, pos.Y].Item.turnLimit > 0 && !cells[pos.X, pos.Y].isLockedByLongboard; });
		}


		/// <summary>
		/// Picks one tornado candidate uniformly in two passes: it counts the candidates, draws an
		/// index from the logic RNG, then walks the same sequence again. If the draw is 2, the
		/// second pass decrements past two candidates and returns the third. Both passes use the
		/// same clear flag, so the grid must not change in between. Returns InvalidCell when there
		/// are no candidates.
		/// </summary>
		protected IntVector2 GetPosForTornado(bool clear = true)
		{
			int count = 0;
			foreach (var pos in TornadoCandidates(clear)) {
				count++;
			}

			if (count > 0) {
				int rand = Mathf.RandomInt(Toolbox.LogicRng, count);
				foreach (var pos in TornadoCandidates(clear)) {
					if (rand == 0) {
						return pos;
					} else {
						rand--;
					}
				}
			}

			return InvalidCell;
		}

		/// <summary>
		/// Draws slices separate triangles around center, starting from the up direction (0,-1).
		/// Each covers (1 - spaceRatio) of its angular step and has half the gap on each side. For
		/// slices 4 and spaceRatio 0.2, the step is π/2 and the gap 0.1π, so the first triangle
		/// spans 0.05π to 0.45π and the second 0.55π to 0.95π. fanVertices is reused for every
		/// triangle.
		/// </summary>
		private void DrawFan(Vector2 center, float radius, Color4 color, int slices, int fullColoredSlices, float spaceRatio = 0.2f)
		{
			Vector2 start = new Vector2(0.0f, -1.0f);
			Vector2 pos = new Vector2(0.5f, 0.5f);
			float angleStep = Mathf.TwoPi / slices;
			float emptyAngleSpace = angleStep * spaceRatio;
			float filledAngleSpace = angleStep * (1.0f - spaceRatio);
			float fillImageAngleSpaceHalf = emptyAngleSpace / 2.0f;
			// The original alpha is captured once, so scaling each slice's alpha never compounds
			// across slices.
			float colorA = color.A / 255.0f;
			float opacity = hdl.Opacity;
			var fanSprite = circleSprite;
			fanVertices[0].Pos = center;
			fanVertices[0].Color = color;
			fanVertices[0].UV1 = fanSprite.TransformUVCoordinatesToAtlasSpace(pos);

			for (int i = 0; i < slices; i++) {
				float nextAngle = fillImageAngleSpaceHalf + filledAngleSpace;
				Vector2 filledSpaceStart = Vector2.RotateRad(start, fillImageAngleSpaceHalf);
				Vector2 filledSpaceEnd = Vector2.RotateRad(start, nextAngle);

				// fullColoredSlices counts down per slice: while it is positive the slice uses
				// hdl.Opacity, the slice where it hits zero uses 0.33, and later slices drop 0.05
				// each with a floor of 0.1. With 2 full slices out of 5, the opacities are hdl,
				// hdl, 0.33, 0.28, 0.23.
				if (fullColoredSlices == 0) {
					opacity = 0.33f;
				} else if (fullColoredSlices < 0) {
					opacity = Mathf.Max(opacity - 0.05f, 0.1f);
				}
				
				color.A = (byte)((int)(colorA * opacity * 255.0f)).Clamp(0, 255);

				fanVertices[1].Pos = center + filledSpaceStart * radius;
				fanVertices[1].Color = color;
				// pos + pos * direction maps the unit direction onto the circle sprite's 0..1 UV
				// square centred at (0.5, 0.5).
				fanVertices[1].UV1 = fanSprite.TransformUVCoordinatesToAtlasSpace(pos + pos * filledSpaceStart);
				fanVertices[2].Pos = center + filledSpaceEnd * radius;
				fanVertices[2].Color = color;
				fanVertices[2].UV1 = fanSprite.TransformUVCoordinatesToAtlasSpace(pos + pos * filledSpaceEnd);
				// The centre vertex is recoloured too, so the whole triangle shares this slice's
				// alpha.
				fanVertices[0].Color = color;

				RendererWrapper.Current.DrawTriangleFan(fanSprite.AtlasTexture, fanVertices, 3);

				fillImageAngleSpaceHalf += angleStep;
				fullColoredSlices--;
			}
		}

		/// <summary>
		/// Detaches ice and conveyor graphics and then nulls every cell, so all grid queries yield
		/// nothing afterwards. It also empties the conveyor collections, wrapped candies and kite
		/// generators.
		/// </summary>
		protected void ClearVisuals()
		{
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					if (cells[x, y] != null && cells[x, y].iceVisual != null) {
						cells[x, y].iceVisual.Unlink();
					}

					if (cells[x, y] != null && cells[x, y].Conveyor != null) {
						cells[x, y].Conveyor.Graphic?.UnlinkAndDispose();
					}

					cells[x, y] = null;
				}
			}

			Conveyors.Clear();
			ConveyorBelts.Clear();

			// Iterates a snapshot so RemoveWrappedCandy can change WrappedCandies without breaking
			// the loop.
			foreach (var item in WrappedCandies.ToArray()) {
				RemoveWrappedCandy(item);
			}

			ClearKiteGenerators();
		}

		protected void RenderInfoString(Vector2 pos, float height, string text)
		{
			// The null key takes the pool's default font; the text is drawn in black, shifted left
			// 10 and up 16 from pos.
			IFont font = FontPool.Instance[null];
			RendererWrapper.Current.DrawTextLine(font, pos - new Vector2(10.0f, 16.0f), text, height, Color4.Black);
		}

		protected void ResetFlags()
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					if (cells[x, y] != null) {
						cells[x, y].flag = false;
					}
				}
			}
		}

		/// <summary>
		/// Flood-fills the flag from the start cell across orthogonally adjacent cells whose
		/// blocked is -2 or -3. Unlike the candidate queries, walls are ignored. The start cell is
		/// flagged whatever its own blocked value; an invalid start leaves every flag false.
		/// </summary>
		protected void MarkDesert(IntVector2 from)
		{
			ResetFlags();

			if (IsValidCell(from)) {
				var fromCell = GetCell(from);
				fromCell.flag = true;

				bool didChange;
				// One sweep can carry the fill far in the scan direction but only one cell against
				// it, so sweeps repeat until none changes anything.
				do {
					didChange = MarkDesertHelper();
				} while (didChange);
			}
		}

		/// <summary>
		/// Returns true if this sweep flagged at least one new cell; flags set earlier in the same
		/// sweep already count as neighbours for later cells.
		/// </summary>
		private bool MarkDesertHelper()
		{
			bool didChange = false;

			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					if (cells[x, y] != null && cells[x, y].flag == false) {
						if (cells[x, y].blocked == -2 || cells[x, y].blocked == -3) {
							if ((IsValidCell(x - 1, y) && cells[x - 1, y].flag == true) ||
								(IsValidCell(x + 1, y) && cells[x + 1, y].flag == true) ||
								(IsValidCell(x, y - 1) && cells[x, y - 1].flag == true) ||
								(IsValidCell(x, y + 1) && cells[x, y + 1].flag == true)) {
								cells[x, y].flag = true;
								didChange = true;
							}
						}
					}
				}
			}

			return didChange;
		}

		/// <summary>
		/// Adds 0.45 per point of positive armour and positive blocked over all cells, then
		/// truncates. One cell with armour 2 gives 0.9, which truncates to 0 and is raised to 1.
		/// Three cells with blocked 1 give 1.35, so the result is 1. Negative blocked values add
		/// nothing.
		/// </summary>
		public int CalcAutoTurnLimit()
		{
			float result = 0.0f;
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x, y];
					if (cell != null) {
						if (cell.armour > 0)
							result += cell.armour * 0.45f;
						if (cell.blocked > 0)
							result += cell.blocked * 0.45f;
					}
				}
			}

			int turnLimitResult = (int)result;
			if (result > 0 && turnLimitResult == 0)
				turnLimitResult = 1;

			return turnLimitResult;
		}


		/// <summary>
		/// Sums config scores for everything that must be cleared: trash and cornerstone items,
		/// armour, chains, walls by strength and ice cubes. It then adds board-wide counts of
		/// match-arounds, baking molds, hidden objects and walkers, and truncates the total to int.
		/// </summary>
		public int CalcAutoScoreGoal()
		{
			float result = 0.0f;

			foreach (var cell in EnumerateCells()) {
				if (cell.Item != null) {
					switch (cell.Item.kind) {
						case ItemKind.Trash1: result += The.Config.RemoveTrashLv1ItemScore; break;
						case ItemKind.Trash2: result += The.Config.RemoveTrashLv2ItemScore; break;
						case ItemKind.Cornerstone: result += The.Config.DeliverCornerstoneScore; break;
						case ItemKind.Trash3:
							result += The.Config.RemoveTrashLv3ItemScore;
							break;
					}
				}

				if (cell.armour != 0)
					result += The.Config.DestroyArmourScore + The.Config.HitArmourScore * (cell.armour - 1);

				if (cell.BlockedByChain)
					result += The.Config.DestroyIceScore;

				// Blocked values 1 or 4, 2 or 5 and 3 or 6 score one, two or three times
				// DestroyWallScore respectively.
				if ((cell.blocked == 4) || (cell.blocked == 1))
					result += The.Config.DestroyWallScore;

				if ((cell.blocked == 5) || (cell.blocked == 2))
					result += The.Config.DestroyWallScore*2;

				if ((cell.blocked == 6) || (cell.blocked == 3))
					result += The.Config.DestroyWallScore*3;
				
				if (cell.blocked == 9)
					result += The.Config.RemoveIceCubeBlockerScore;
			}

			result += MatchArounds.Count * The.Config.DestroyMatchAroundScore;
			result += GetAllBakingMolds().Length * The.Config.RemoveWholeBakingMoldScore;
			result += HiddenObjects.Count * The.Config.CollectHiddenObjectScore;
			result += NumWalkers(false) * The.Config.RemoveWalkerScore;

			return (int)result;
		}


		/// <summary>
		/// Keeps an existing widget only if it came from the same source name; otherwise it is
		/// unlinked and a fresh clone is made. The widget then plays the animation at speed 1. In
		/// Bot frame-skip mode no clone is made, but a matching existing widget is still animated.
		/// </summary>
		protected virtual void AnimateItem(Item item, string sourceWidgetName, string animation, Widget container = null)
		{
			if (item.widget != null && item.widget.Id != sourceWidgetName) {
				item.widget.Unlink();
				item.widget = null;
			}

			var newWidget = AnimateItemHelper(item, item.widget, sourceWidgetName, container);
			if (item.widget == null)
				item.widget = newWidget;

			if (item.widget != null) {
				item.widget.RunAnimation(animation);
				item.widget.AnimationSpeed = 1.0f;
			}
		}

		/// <summary>
		/// Always builds a new clone and returns it without storing it in item.widget, so the
		/// caller owns the widget.
		/// </summary>
		protected virtual Widget AnimateForcedItem(Item item, string sourceWidgetName, string animation)
		{
			var newWidget = AnimateItemHelper(item, null, sourceWidgetName, null);
			newWidget.RunAnimation(animation);
			newWidget.AnimationSpeed = 1.0f;
			return newWidget;
		}

		/// <summary>
		/// Returns a passed-in widget untouched. Otherwise it clones the named node from
		/// BoardAnimsFrame, places it at item.position and adds it to container, or marbleAnims
		/// when none is given. It then textures it by kind, sets chain blocker visibility and fills
		/// or removes each decorative placeholder.
		/// </summary>
		Widget AnimateItemHelper(Item item, Widget widget, string sourceWidgetName, Widget container = null)
		{
			if (Bot.FrameSkipMode)
				return null;

			if (container == null)
				container = marbleAnims;

			if (widget == null) {
				var originalWidget = BoardAnimsFrame.FindNode(sourceWidgetName);
				widget = originalWidget.DeepCloneFast() as Widget;
				widget.Position = item.position;

				container.AddNode(widget);

				// Kinds from 0 up to Board.Walker use marbleSprites indexed by kind plus their
				// palette colour; the three trash kinds map to trashSprites 0 to 2.
				if ((int)item.kind >= 0 && (int)item.kind <= Board.Walker) {
					Board.TexturizeMarble(widget, marbleSprites[(int)item.kind], 1.0f);
					this.Colorize(widget, item.kind);
				} else if (item.kind == ItemKind.Trash1) {
					Board.TexturizeMarble(widget, trashSprites[0], 1.0f);
				} else if (item.kind == ItemKind.Trash2) {
					Board.TexturizeMarble(widget, trashSprites[1], 1.0f);
				} else if (item.kind == ItemKind.Trash3) {
					Board.TexturizeMarble(widget, trashSprites[2], 1.0f);
				} else if (item.kind == ItemKind.BlockerBomb || item.kind == ItemKind.WrappedCandy) {
					// A null sprite makes TexturizeMarble hide every Marble image.
					Board.TexturizeMarble(widget, null, 1.0f);
				} else if (item.kind == ItemKind.FlashBomb) {
					Board.TexturizeMarble(widget, FlashBombCoreSprite, 1.0f);
				} else if(item.kind == ItemKind.Random && item.bonus == BonusType.Kite && IsEditorBoard()) {
					Board.TexturizeMarble(widget, randomItemSprite, 1.0f);
				}

				if (item.cell != null) {
					// For IceBombMarble, ChainBlocker shows only at chain level 0; for other
					// sources it shows at any level of 0 or more.
					bool requireZeroLevel = sourceWidgetName == "IceBombMarble";
					Board.SetChainBlockerVisibility(widget, item.cell.GetChainLevel(), requireZeroLevel);
				}

				Widget decorativeItemPlaceholder = widget.TryFind<Widget>("DecorativeItemPlaceholder");
				if (decorativeItemPlaceholder != null) {
					if (item.HasDecorativeItem) {
						InsertDecorativeItem(decorativeItemPlaceholder, decorativeItemTemplate, item);
						if (haveModifiedFallDirection) {
							AdjustFallAnimation(item, decorativeItemPlaceholder);
						}
					} else {
						decorativeItemPlaceholder.UnlinkAndDispose();
					}
				}

				Widget decorativeLiteItemPlaceholder = widget.TryFind<Widget>("DecorativeLiteItemPlaceholder");
				if (decorativeLiteItemPlaceholder != null) {
					if (item.HasDecorativeLiteItem) {
						InsertDecorativeLiteItem(decorativeLiteItemPlaceholder, decorativeLiteItemTemplate, item);
						if (haveModifiedFallDirection) {
							AdjustFallAnimation(item, decorativeLiteItemPlaceholder);
						}
					} else {
						decorativeLiteItemPlaceholder.UnlinkAndDispose();
					}
				}

				Widget ticketItemPlaceholder = widget.TryFind<Widget>("TicketManiaItemPlaceholder");
				
				if (ticketItemPlaceholder != null) {
					
					if (item.HasTicketManiaItem) {
						InsertTicketManiaItem(ticketItemPlaceholder, ticketManiaItemTemplate, item);
						if (haveModifiedFallDirection) {
							AdjustFallAnimation(item, ticketItemPlaceholder);
						}
					} else {
						ticketItemPlaceholder.UnlinkAndDispose();
					}
					
				}

				Node timeBonusPlaceholder = widget.TryFindNode("TimeBonus");
				if (timeBonusPlaceholder != null && !item.timeBonus) {
					timeBonusPlaceholder.Unlink();
				} else if (haveModifiedFallDirection) {
					AdjustFallAnimation(item, timeBonusPlaceholder);
				}

				if (haveModifiedFallDirection) {
					AdjustFallAnimation(item, widget.Nodes.TryFind("MarbleGroup"));
					AdjustFallAnimation(item, widget.Nodes.TryFind("Marble"));
				}
			}

			return widget;
		}

		/// <summary>
		/// Finds the marker by name in the parent's default animation and overwrites the Position
		/// and Scale keys at the marker's frame. It uses the given values or, if none are given,
		/// the widget's current ones, so the animation starts from where the node is now. Nothing
		/// changes unless both keys sit exactly on that frame.
		/// </summary>
		public static void BlendInto(Node node, string animation, Vector2? position = null, Vector2? scale = null)
		{
			Marker marker = node.Parent.DefaultAnimation.Markers.TryFind(animation);
			if (marker != null) {
				var posAnimator = node.Animators["Position"] as Animator<Vector2>;
				var scaleAnimator = node.Animators["Scale"] as Animator<Vector2>;
				var posKey = posAnimator.Keys.FirstOrDefault(k => k.Frame == marker.Frame);
				var scaleKey = scaleAnimator.Keys.FirstOrDefault(k => k.Frame == marker.Frame);
				if ((posKey != null) && (scaleKey != null)) {
					posKey.Value = position.HasValue ? position.Value : node.AsWidget.Position;
					scaleKey.Value = scale.HasValue ? scale.Value : node.AsWidget.Scale;
					// Resets the animator caches so the edited key values are used.
					posAnimator.ResetCache();
					scaleAnimator.ResetCache();
				}
			}
		}

		protected void AdjustFallAnimation(Item item, Node node)
		{
			if (node == null || node.AsWidget == null) {
				return;
			}

			// The adjuster is created only for its constructor's effect; no reference is kept
			// here.
			new FallAnimationAdjuster(item, node, UpdateBehaviourNode,this.LegacyBoardUpdates);
		}


		protected void UnAnimateItem(Item item)
		{
			// Unlinks without disposing and accepts a null item or widget.
			if (item != null && item.widget != null) {
				item.widget.Unlink();
				item.widget = null;
			}
		}


		/// <summary>
		/// Computes the inclusive bounding box of valid cells. The 999 and -999 starting values
		/// stay in place when no cell is valid, which makes the return value false.
		/// </summary>
		public bool CalcBoardMaxMins(out IntVector2 mins, out IntVector2 maxs)
		{
			mins = new IntVector2(999, 999);
			maxs = new IntVector2(-999, -999);

			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					if (IsValidCell(x, y)) {
						mins.X = Math.Min(mins.X, x);
						mins.Y = Math.Min(mins.Y, y);
						maxs.X = Math.Max(maxs.X, x);
						maxs.Y = Math.Max(maxs.Y, y);
					}
				}
			}

			return (maxs.X >= mins.X && maxs.Y >= mins.Y);
		}

		public Vector2 CalcOffset()
		{
			IntVector2 mins, maxs;
			// Uses the longboard bounds when on a longboard and those succeed; otherwise it falls
			// back to the whole-board bounds.
			if (IsLongboard && CalcLongboardMaxMins(0, out mins, out maxs) || CalcBoardMaxMins(out mins, out maxs)) {
				Vector2 center = new Vector2(9.0f, 9.0f) * DefaultCellSize / 2.0f;
				// Centre of the used cell box in current cell size. With mins (1,1), maxs (7,7)
				// and cells of default size D, this gives 4.5D, which equals the 9×9 reference
				// centre, so the offset is zero.
				Vector2 boardCenter = ((Vector2)mins) * CellSize + ((Vector2)(maxs - mins + IntVector2.One)) * CellSize / 2.0f;

				float sizeMultiplierY = CellSize.Y / DefaultCellSize;

				// A cell height below default shifts the box centre up. With CellSize.Y 0.8D and
				// the same box, the centre Y goes from 3.6D to 2.9D, giving an offset Y of 1.6D.
				boardCenter.Y -= (maxs.Y - mins.Y + 1) * (1.0f - sizeMultiplierY) * DefaultCellSize * 0.5f;

				return (center - boardCenter);
			}

			return Vector2.Zero;
		}


		/// <summary>
		/// Maps each child node's Id to its colour multiplied by itself. A later child with a
		/// repeated Id overwrites an earlier one, and the Random entry is always forced to gray
		/// squared.
		/// </summary>
		Dictionary<string, Color4> CreatePalette(Node paletteContainer)
		{
			Dictionary<string, Color4> result = new Dictionary<string, Color4>();
			foreach (Node n in paletteContainer.Nodes) {
				result[n.Id] = n.AsWidget.Color;
				result[n.Id] *= result[n.Id]; // Square color.
			}
			result[ItemKind.Random.ToString()] = Color4.Gray * Color4.Gray;
			return result;
		}

		public void Colorize(Node n, ItemKind color, Dictionary<string, Color4> colorPalette = null)
		{
			if (colorPalette == null)
				colorPalette = palette;
			this.Colorize(n, this.ColorFromPalette(color, colorPalette));
		}

		/// <summary>
		/// Recursively sets the colour on every descendant widget whose Id starts with "Colorize";
		/// a null colour does nothing.
		/// </summary>
		public void Colorize(Node n, Color4? color)
		{
			if (color != null) {
				if (n.Id.StartsWith("Colorize")) {
					var widget = n.AsWidget;
					if (widget != null)
						widget.Color = color.Value;
				}

				foreach (Node n2 in n.Nodes) {
					Colorize(n2, color);
				}
			}
		}

		/// <summary>
		/// Returns null for kinds missing from the palette, which makes Colorize a no-op for them.
		/// </summary>
		public Color4? ColorFromPalette(ItemKind itemKind, Dictionary<string, Color4> colorPalette = null)
		{
			if (colorPalette == null)
				colorPalette = palette;

			if (colorPalette.ContainsKey(itemKind.ToString())) {
				return colorPalette[itemKind.ToString()];
			}

			return null;
		}

		/// <summary>
		/// Recursively sets the sprite on every Image named "Marble" and sizes it to sprite.Size ×
		/// scale; a null sprite hides it. It also descends into the Marble nodes' own children.
		/// </summary>
		public static void TexturizeMarble(Node n, ISprite sprite, float scale = 1f)
		{
			foreach (Node e in n.Nodes) {
				if (e.Id == "Marble") {
					if (e is Image image) {
						image.Sprite = sprite;
						if (image.Sprite != null) {
							image.Size = sprite.Size * scale;
						} else {
							image.Visible = false;
						}
					}
				}

				TexturizeMarble(e, sprite, scale);
			}
		}

		/// <summary>
		/// Puts a clone of template at the placeholder's centre and starts it on the item's shared
		/// decorative visual frame. On every update it copies that visual's time, so all clones
		/// stay in step. The hook is an Updated handler on legacy boards and is otherwise
		/// registered with UpdateBehaviourNode.
		/// </summary>
		public void InsertDecorativeItem(Widget placeholder, Widget template, Item item)
		{
			if (placeholder != null && template != null && item.decorativeItemVisual != null) {
				var clone = template.DeepCloneFast<Widget>();
				clone.Unlink();
				placeholder.AddNode(clone);
				clone.Position = placeholder.Size / 2.0f;
				clone.DefaultAnimation.Frame = item.decorativeItemVisual.DefaultAnimation.Frame;
				if (LegacyBoardUpdates) {
					clone.Updated += delta => {
						if (item != null && item.decorativeItemVisual != null) {
							clone.DefaultAnimation.Time = item.decorativeItemVisual.DefaultAnimation.Time;
						}
					};
				} else {
					UpdateBehaviourNode.RegisterUpdated(clone, delta => {
						if (item != null && item.decorativeItemVisual != null) {
							clone.DefaultAnimation.Time = item.decorativeItemVisual.DefaultAnimation.Time;
						}
					});
				}
			}
		}

		/// <summary>
		/// Same as InsertDecorativeItem but for the lite visual, and it always hooks Updated, since
		/// a static method cannot check LegacyBoardUpdates.
		/// </summary>
		public static void InsertDecorativeLiteItem(Widget placeholder, Widget template, Item item)
		{
			if (placeholder != null && template != null && item.decorativeLiteItemVisual != null) {
				var clone = template.DeepCloneFast<Widget>();
				clone.Unlink();
				placeholder.AddNode(clone);
				clone.Position = placeholder.Size / 2.0f;
				clone.DefaultAnimation.Frame = item.decorativeLiteItemVisual.DefaultAnimation.Frame;
				clone.Updated += delta => {
					if (item != null && item.decorativeLiteItemVisual != null) {
						clone.DefaultAnimation.Time = item.decorativeLiteItemVisual.DefaultAnimation.Time;
					}
				};
			}
		}

		/// <summary>
		/// Ticket visual counterpart of InsertDecorativeLiteItem, also always hooked through
		/// Updated.
		/// </summary>
		public static void InsertTicketManiaItem(Widget placeholder, Widget template, Item item)
		{
			if (placeholder != null && template != null && item.ticketManiaItemVisual != null) {
				var clone = template.DeepCloneFast<Widget>();
				clone.Unlink();
				placeholder.AddNode(clone);
				clone.Position = placeholder.Size / 2.0f;
				clone.DefaultAnimation.Frame = item.ticketManiaItemVisual.DefaultAnimation.Frame;
				clone.Updated += delta => {
					if (item != null && item.ticketManiaItemVisual != null) {
						clone.DefaultAnimation.Time = item.ticketManiaItemVisual.DefaultAnimation.Time;
					}
				};
			}
		}

		/// <summary>
		/// ChainBlockerDouble shows at level 1 or more. At level -1 both blockers are hidden; at
		/// level 1 both show unless an exact level is required.
		/// </summary>
		public static void SetChainBlockerVisibility(Node n, int level, bool requreExactLevel)
		{
			foreach (var widget in n.Nodes.OfType<Widget>()) {
				if (widget.Id == "ChainBlocker") {
					widget.Visible = requreExactLevel ? level == 0 : level >= 0;
				} else if (widget.Id == "ChainBlockerDouble") {
					widget.Visible = level >= 1;
				}

				SetChainBlockerVisibility(widget, level, requreExactLevel);
			}
		}

		/// <summary>
		/// Reallocates only when the array is not already of length 1.
		/// </summary>
		public void ReplaceCornerstoneTexture(string id)
		{
			if (cornerstoneSprites.Length != 1) {
				cornerstoneSprites = new ISprite[1];
			}

			cornerstoneSprites[0] = new SerializableSprite(id);
		}

		/// <summary>
		/// id is a format string for string.Format: with num 3 and baseIndex 1, it is formatted
		/// with 1, 2 and 3 into slots 0 to 2.
		/// </summary>
		public void ReplaceCornerstoneTextureSequence(string id, int num, int baseIndex = 1)
		{
			if (cornerstoneSprites.Length != num) {
				cornerstoneSprites = new ISprite[num];
			}

			for (int i = 0; i < num; i++) {
				cornerstoneSprites[i] = new SerializableSprite(string.Format(id, baseIndex + i));
			}
		}

		public ISprite GetCornerstoneSprite()
		{
			return cornerstoneSprites[0];
		}

		public ISprite GetMarbleSprite(ItemKind kind)
		{
			// Negative kinds have no marble sprite and give null.
			if ((int)kind >= 0)
				return marbleSprites[(int)kind];
			else
				return null;

		}

		public ISprite GetMatchAroundSprite()
		{
			// Reads the sprite from the first match-around's Thumbnail visual.
			return ((IMaterialComponentOwner)MatchArounds[0].Visual["Thumbnail"]).Sprite;
		}

		public void SetMarbleSprite(int kind, ISprite sprite)
		{
			// Negative kinds are ignored.
			if (kind >= 0) {
				marbleSprites[kind] = sprite;
			}
		}

		public void ConvertWalls(Widget visual)
		{
			int ignore;
			ConvertWalls(visual, out ignore);
		}

		/// <summary>
		/// Counts stage markers "1", "2", … up to the first missing one, and FlagUnremovable adds
		/// one more stage; markers 1 to 3 plus FlagUnremovable give 4 stages. Each cell with
		/// originallyBlocked 1 gets that hit count, the next wallIndex in scan order and its own
		/// clone of the visual. The clone is only added to overlays and set to "0" on a playable
		/// board.
		/// </summary>
		public void ConvertWalls(Widget visual, out int stages)
		{
			stages = 0;
			while (true) {
				Marker marker = visual.DefaultAnimation.Markers.TryFind((stages + 1).ToString());
				if (marker == null) {
					break;
				}

				stages++;
			}

			bool unremovable = (visual.DefaultAnimation.Markers.TryFind("FlagUnremovable") != null);
			if (unremovable) {
				stages++;
			}

			int index = 0;
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					var cell = cells[x, y];
					if (cell != null && cell.originallyBlocked == 1) {
						cell.blockedHitCount = stages;
						// originallyBlocked is overwritten with the stage count, so a later call
						// only matches these cells again when stages is 1.
						cell.originallyBlocked = stages;
						cell.wallIndex = index++;
						cell.unremovableBlocker = unremovable;
						cell.blockedVisual = visual.DeepCloneFast() as Widget;
						cell.blockedVisual.Position = CellCenter(x, y);
						if (playableBoard) {
							overlays.AddNode(cell.blockedVisual);
							cell.blockedVisual.RunAnimation("0");
						}
					}
				}
			}
		}

		/// <summary>
		/// Moves every existing per-cell graphic to its current CellCenter; call this after
		/// whatever CellCenter depends on has changed.
		/// </summary>
		public void UpdateCellGraphicsPositions()
		{
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = cells[x, y];
					if (cell != null) {
						if (cell.blockedVisual != null) {
							cell.blockedVisual.Position = CellCenter(x, y);
						}
						if (cell.iceVisual != null) {
							cell.iceVisual.Position = CellCenter(x, y);
						}
						if (desertWidgets[x, y] != null) {
							desertWidgets[x, y].Position = CellCenter(x, y);
						}
						if (cell.generatorVisual != null) {
							cell.generatorVisual.Position = CellCenter(x, y);
						}
						if (cell.lockVisual != null) {
							cell.lockVisual.Position = CellCenter(x, y);
						}
						if (cell.BakingMoldVisual != null) {
							cell.BakingMoldVisual.Position = CellCenter(x, y);
						}
					}
				}
			}
		}

		/// <summary>
		/// Swaps the items and generator visuals of two cells. It then re-syncs generatorCells by
		/// removing both cells and re-adding each one that IsGenerator now reports, so neither
		/// appears twice.
		/// </summary>
		public void SwapItems(Cell c1, Cell c2)
		{
			var i = c1.Item;
			c1.Item = c2.Item;
			c2.Item = i;

			var w = c1.generatorVisual;
			c1.generatorVisual = c2.generatorVisual;
			c2.generatorVisual = w;

			generatorCells.Remove(c1);
			generatorCells.Remove(c2);

			if (c1.IsGenerator) {
				generatorCells.Add(c1);
			}

			if (c2.IsGenerator) {
				generatorCells.Add(c2);
			}
		}
	}
}

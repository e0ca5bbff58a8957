/*
 * Draws board items with their overlays, and runs the longboard mode, where the board is split
 * into areas that become active one after another. DrawBonus builds an item from layered sprites.
 * Its scale is driven by the dying, swapping, bob, match-highlight and bonus-highlight timers, and
 * clipping and rotation go through DrawSpriteClipped and DrawClippedHelper. Items with a widget
 * are rendered through their render chain and then decorated by DrawItemAfterWidget. Carpet tiles
 * are picked from a four-bit mask of neighbouring carpet cells, and rows fade in as
 * fieldTransitionProgress grows. Longboard areas are parsed from a parameter line, and
 * StartNextLongboardArea locks cells outside the current area and moves CellCutout, which fades
 * everything outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;

namespace Match
{
	public partial class Board
	{
		/// <summary>
		/// Returns the item's final scale, center and tinted color through the out parameters. On
		/// an early return these stay at scale 1, white and the raw item position.
		/// </summary>
		protected virtual void DrawBonus(Cell cell, Color4 globalColor, out float scale, out Vector2 center, out Color4 color)
		{
			scale = 1f;
			color = Color4.White;
			center = cell.Item.position;
			if (cell.Item?.IsRenderingDisabled ?? false)
			{
				return;
			}
			// Items that have a widget are drawn by their render chain and decorated in
			// DrawItemAfterWidget, so none of the sprite layers below apply to them.
			if (cell.Item.widget != null)
			{
				DrawItemBeforeWidget(cell, globalColor);
				return;
			}
			var offset = cell.ConveyorOffset;
			var scaleModifier = cell.ConveyorScaleModifier;
			float matchHightlightFactor = 0;
			if (cell.state == CellState.Dying)
			{
				// Dying marbles whose kind lies from Circle_Red up to SpecialCount, and collected
				// marbles, vanish at once. Other dying items shrink linearly: timer 0.1 gives
				// scale 0.6, and at 0.25 they are gone.
				if (cell.Item.kind >= ItemKind.Circle_Red && cell.Item.kind < ItemKind.SpecialCount ||
					cell.Item.dyingCollectedMarble)
				{
					return;
				}
				scale = Mathf.Clamp(1 - cell.timer * 4, 0, 1);
			}
			else if (cell.state == CellState.SwappingForward || cell.state == CellState.SwappingBackward)
			{
				scale = CalculateSwappingCellScale(cell);
			}
			if (cell.Item.bobEffectTimer > 0)
			{
				// Triangle wave over the bob. The factor rises from 0 to 1 at half of
				// BobEffectTime and falls back to 0. At a quarter of the time it is 0.5, which
				// adds 0.015 to scale and pushes the item 2 pixels along bobEffectAngle.
				var factor = cell.Item.bobEffectTimer / BobEffectTime;
				factor = 1 - Mathf.Abs(factor - 0.5f) * 2;
				scale += factor * 0.03f;
				offset += Vector2.CosSinRough(cell.Item.bobEffectAngle * Mathf.DegToRad) * (factor * 4);
			}
			if (cell.Item.matchHighlightTimer > 0)
			{
				// The highlight pulses 1.5 times per unit of timer, and (1 - cos)/2 maps the phase
				// into 0..1. At timer 1/3 the factor is 1, which adds MatchHightlightSize to scale
				// and an additive overlay with alpha 0.5.
				var factor = cell.Item.matchHighlightTimer / 2f * 3;
				factor = (Mathf.Cos(factor * Mathf.Pi * 2) * -0.5f) + 0.5f;
				matchHightlightFactor = 0.5f * factor;
				scale += MatchHightlightSize * factor;
			}
			scale *= cell.Item.zoomInFactor;
			// Conveyor scale is the mean of both axes, so a modifier of (1, 0.5) gives 0.75.
			scale *= (scaleModifier.X + scaleModifier.Y) / 2;
			center = cell.Item.position + offset;
			ISprite marbleSprite = null;
			var originalSize = new Vector2();
			if (cell.Item.kind == ItemKind.FlashBomb)
			{
				marbleSprite = FlashBombBaseSprite;
			}
			else if (cell.Item.kind == ItemKind.Random)
			{
				marbleSprite = randomItemSprite;
				originalSize = CellSize;
			}
			else

			{
				marbleSprite = GetMarbleSprite(cell.Item.kind);
			}
			// Random items use CellSize, other items the sprite size, and 93x93 is used when there
			// is no sprite.
			if (originalSize == Vector2.Zero)
				originalSize = marbleSprite != null ? marbleSprite.Size : new Vector2(93, 93);

			var bonusEffectAlpha = 0f;
			var bonusEffectMul = 1f;
			var addGrowthOffset = Vector2.Zero;
			if (cell.Item.bonusHighlightTimer > 0)
			{
				// As bonusHighlightTimer falls from 1 to 0, alpha goes from 0 to 1. The flash
				// curve is zero at both ends and peaks in between. The growth curve reaches 1 at
				// the end, so at the start addGrowthOffset is minus half the tile size, and the
				// frame grows from zero width along its stretch axis to full size.
				var alpha = 1f - Mathf.Clamp(cell.Item.bonusHighlightTimer / 1f, 0f, 1f);
				bonusEffectMul = alpha;
				bonusEffectAlpha = ((Mathf.Cos(alpha * Mathf.Pi) * 0.5f) + 0.5f) * Mathf.Sqrt(alpha) * 2f;
				alpha = ((Mathf.Cos(alpha * Mathf.Pi) * 0.5f) + 1f) * Mathf.Sqrt(alpha) * 2f;
				addGrowthOffset = (1f - alpha) * originalSize * scale * -0.5f;
			}
			if (cell.BlockedByLock)
			{
				scale *= cell.ScaleUnderLock;
			}
			color *= globalColor;
			// Line and area bonuses draw a frame sprite under the marble, stretched along their
			// axis by a sine wobble that bonusEffectMul fades in. The marble is then shrunk by
			// 0.17 so the frame shows around it.
			if (cell.Item.bonus == BonusType.HorizontalBomb)
			{
				var factor = ((Mathf.Sin(time * 5) * 0.5f) + 0.5f) * LineBonusStretchEffectSize * bonusEffectMul;
				var infl = new Vector2(factor, 0);
				infl.X += addGrowthOffset.X;
				// GetBonusTextureIndex indexes the sprite arrays by item kind, and Random maps to
				// index 0.
				var t = horizontalBonusSprites[GetBonusTextureIndex(cell.Item)];
				var tileSize = originalSize * scale + infl * 2;
				var pos = center - tileSize * 0.5f;
				RendererWrapper.Current.DrawSprite(t, color, pos, tileSize);
				if (bonusEffectAlpha > 0)
				{
					// Blending is set back to Alpha right after the additive pass, because every
					// later draw here assumes alpha blending.
					RendererWrapper.Current.Blending = Blending.Add;
					RendererWrapper.Current.DrawSprite(t, color * Color4.FromFloats(1, 1, 1, bonusEffectAlpha), pos, tileSize);
					RendererWrapper.Current.Blending = Blending.Alpha;
				}
				scale -= 0.17f * bonusEffectMul;
			}
			else if (cell.Item.bonus == BonusType.VerticalBomb)
			{
				var factor = ((Mathf.Sin(time * 5) * 0.5f) + 0.5f) * LineBonusStretchEffectSize * bonusEffectMul;
				var infl = new Vector2(0, factor);
				infl.Y += addGrowthOffset.Y;
				var t = verticalBonusSprites[GetBonusTextureIndex(cell.Item)];
				var tileSize = originalSize * scale + infl * 2;
				var pos = center - tileSize * 0.5f;
				RendererWrapper.Current.DrawSprite(t, color, pos, tileSize);
				if (bonusEffectAlpha > 0)
				{
					RendererWrapper.Current.Blending = Blending.Add;
					RendererWrapper.Current.DrawSprite(t, color * Color4.FromFloats(1, 1, 1, bonusEffectAlpha), pos, tileSize);
					RendererWrapper.Current.Blending = Blending.Alpha;
				}
				scale -= 0.17f * bonusEffectMul;
			}
			else if (cell.Item.bonus == BonusType.AreaBomb)
			{
				if (cell.Item.autoDestroyBonus)
				{
					// Auto-destroying area bombs draw no frame. They pulse 2.3 times per second by
					// up to 10% and feed the same factor to the additive marble highlight.
					var factor = (Mathf.Cos(time * 2.3f * Mathf.Pi * 2) * -0.5f) + 0.5f;
					matchHightlightFactor = factor;
					scale *= 1f + factor * 0.1f;
				}
				else
				{
					var fVar = ((Mathf.Sin(time * 5) * 0.5f) + 0.5f);
					var f = new Vector2(fVar, fVar) * 4 * bonusEffectMul;
					f += addGrowthOffset * 0.7f;
					var t = bombBonusSprites[GetBonusTextureIndex(cell.Item)];
					var tileSize = originalSize * scale + f * 2;
					var pos = center - tileSize * 0.5f;
					RendererWrapper.Current.DrawSprite(t, color, pos, tileSize);
					if (bonusEffectAlpha > 0)
					{
						RendererWrapper.Current.Blending = Blending.Add;
						RendererWrapper.Current.DrawSprite(t, color * Color4.FromFloats(1, 1, 1, bonusEffectAlpha), pos, tileSize);
						RendererWrapper.Current.Blending = Blending.Alpha;
					}
					scale -= 0.17f * bonusEffectMul;
				}
			}
			// Clamped because the 0.17 frame shrink can push a small dying or zoomed scale below
			// zero.
			scale = Mathf.Max(scale, 0);
			var originalScale = scale;
			if (marbleSprite != null)
			{
				var size = originalSize * originalScale;
				var center2 = center - size * 0.5f;
				DrawSpriteClipped(cell.Item, marbleSprite, color, center2, size);
				if (matchHightlightFactor > 0)
				{
					RendererWrapper.Current.Blending = Blending.Add;
					DrawSpriteClipped(cell.Item, marbleSprite, color * Color4.FromFloats(1, 1, 1, matchHightlightFactor), center2, size);
					RendererWrapper.Current.Blending = Blending.Alpha;
				}
			}
			// The flash bomb core pulses with a per-item TimeOffset, so items with different
			// offsets are out of phase. Its additive highlight is drawn before the normal core,
			// not after it.
			if (cell.Item.kind == ItemKind.FlashBomb)
			{
				var factor = ((Mathf.Sin((time + cell.Item.TimeOffset) * 5) * 0.5f) + 0.5f);
				var f = new Vector2(factor, factor) * 4;
				marbleSprite = FlashBombCoreSprite;
				var size = originalSize * originalScale + f * 2;
				var pos = center - size * 0.5f;
				if (matchHightlightFactor > 0)
				{
					RendererWrapper.Current.Blending = Blending.Add;
					DrawSpriteClipped(cell.Item, marbleSprite, color * Color4.FromFloats(1, 1, 1, matchHightlightFactor), pos, size);
					RendererWrapper.Current.Blending = Blending.Alpha;
				}
				DrawSpriteClipped(cell.Item, marbleSprite, color, pos, size);
			}
			if (cell.Item.timeBonus)
			{
				RendererWrapper.Current.DrawSprite(timeBonusSprite, color, center - (originalSize * scale * 0.5f), (originalSize * scale));
			}
			if (cell.Item.HasDecorativeItem)
			{
				DrawDecorativeItem(cell, color);
			}
			if (cell.Item.HasDecorativeLiteItem)
			{
				DrawDecorativeLiteItem(cell, color);
			}
			if (cell.Item.HasTicketManiaItem)
			{
				DrawTicketManiaItem(cell, color);
			}
			// The turn fan uses the animated scale and center computed above.
			if (cell.Item.turnLimit > 0)
			{
				DrawTurnsOverlay(cell, globalColor, center, scale);
			}
		}

		/// <summary>
		/// A swapping cell flagged swapTarget bulges on a parabola. At timer = SwapTime/2 the term
		/// 1 - (2t-1)^2 equals 1, giving scale 1.5, and at both ends it is 1. The other cell of the
		/// swap stays at 1.
		/// </summary>
		public static float CalculateSwappingCellScale(Cell cell)
		{
			if (cell.state == CellState.SwappingForward || cell.state == CellState.SwappingBackward)
			{
				return 1 + (1 - Mathf.Sqr((cell.timer / SwapTime) * 2 - 1)) * (cell.swapTarget ? 0.5f : 0f);
			}
			else
				return 1;
		}

		/// <summary>
		/// R is 90% of the mean cell side times scale. Two shadow fans are drawn just outside and
		/// inside R, and the colored fan last so it sits on top. With a cutout, the shadow alpha
		/// follows the cell's cutout fade; otherwise it is the caller's alpha times the shadow
		/// color's alpha.
		/// </summary>
		private void DrawTurnsOverlay(Cell cell, Color4 color, Vector2 position, float scale)
		{
			var R = ((CellSize.X + CellSize.Y) * 0.5f) * 0.9f * scale;
			var shadowColor = CellCutoutEnabled ?
				ModulateAlpha(Board.shadowColor, (byte)(255 * CellCutoutTransitionProgress(cell.Position.X, cell.Position.Y))) :
				ModulateAlpha(Board.shadowColor, (byte)(color.A * (float)Board.shadowColor.A / 255f));
			DrawFan(position, R * 1.05f, shadowColor, cell.Item.turnLimit, cell.Item.turnsLeft, DefaultBobEffectTime);
			DrawFan(position, R * 0.95f, shadowColor, cell.Item.turnLimit, cell.Item.turnsLeft, DefaultBobEffectTime);
			DrawFan(position, R, color, cell.Item.turnLimit, cell.Item.turnsLeft, MatchHightlightSize);
		}

		/// <summary>
		/// When the widget has a MarbleGroup node, its offset from the parent's center is added, so
		/// overlays follow the animated marble and not the cell slot.
		/// </summary>
		private Vector2 GetItemPositionFromAnimation(Cell cell)
		{
			var pos = cell.Item.position;
			var group = cell.Item.widget.TryFindNode("MarbleGroup");
			if (group != null)
				pos += (group as Widget).Position - (group.Parent as Widget).Size * 0.5f;
			return pos;
		}
		private void DrawItemBeforeWidget(Cell cell, Color4 globalColor) {}
		/// <summary>
		/// Blocker bombs draw their turn overlay here using the same bob offset as DrawBonus, but
		/// at fixed scale 1 and with a 0.75 ice icon.
		/// </summary>
		protected void DrawBlockerBombOverlay(Cell cell, Color4 globalColor)
		{
			if (cell.state != CellState.Dying && cell.Item.turnLimit > 0)
			{
				var position = cell.Item.position;
				var offset = cell.ConveyorOffset;
				if (cell.Item.bobEffectTimer > 0)
				{
					var factor = cell.Item.bobEffectTimer / BobEffectTime;
					factor = 1 - Mathf.Abs(factor - 0.5f) * 2;
					offset += Vector2.CosSinRough(cell.Item.bobEffectAngle * Mathf.DegToRad) * (factor * 4);
				}
				position += offset;
				DrawTurnsOverlay(cell, globalColor, position, 1);
				if (cell.Item.iceBomb) {
					float displayScale = 0.75f;
					DrawIceBombIco(globalColor, position, displayScale, cell.Item.iceBombIcoRotation, CellCutoutTransitionProgress(cell.Position.X, cell.Position.Y));
				}
			}
		}

		/// <summary>
		/// Overlays drawn on top of an item's widget: the turn fan at the animated position, then
		/// the key and the surprise reward. Kites that are not in a special or spiral death also
		/// get the decorative, ticket and chain layers. All of these use the cutout-faded color.
		/// </summary>
		private void DrawItemAfterWidget(Cell cell, Color4 globalColor)
		{
			if (cell.state != CellState.Dying && cell.Item.kind != ItemKind.BlockerBomb)
			{
				var position = GetItemPositionFromAnimation(cell);
				if (cell.Item.turnLimit > 0)
				{
					DrawTurnsOverlay(cell, globalColor, position, 1);

					if (cell.Item.iceBomb) {
						float displayScale = cell.Item.kind == ItemKind.BlockerBomb ?  0.75f : 1;
						DrawIceBombIco(globalColor, position, displayScale, cell.Item.iceBombIcoRotation, CellCutoutTransitionProgress(cell.Position.X, cell.Position.Y));
					}
				}

				var newGlobalColor = CellCutoutEnabled ?
					ModulateAlpha(globalColor, (byte)(255 * CellCutoutTransitionProgress(cell.Position.X, cell.Position.Y))) :
					globalColor;

				if (cell.Item.hasKey)
				{
					DrawKey(cell, newGlobalColor);
				}
				if (cell.Item.hasSurpriseReward)
				{
					DrawSurpriseReward(cell, newGlobalColor);
				}
				if ((cell.Item.bonus == BonusType.Kite) && cell.state != CellState.DyingSpecial && cell.state != CellState.DyingSpiral)
				{
					if (cell.Item.HasDecorativeItem)
					{
						DrawDecorativeItem(cell, newGlobalColor);
					}
					if (cell.Item.HasDecorativeLiteItem)
					{
						DrawDecorativeLiteItem(cell, newGlobalColor);
					}
					if (cell.Item.HasTicketManiaItem)
					{
						DrawTicketManiaItem(cell, newGlobalColor);
					}
					if (cell.BlockedByChain)
					{
						DrawChain(cell, newGlobalColor);
					}
				}
			}
		}

		/// <summary>
		/// Draws the items queued as flying over the board, then empties the list, so an item has
		/// to be queued again every frame to stay visible.
		/// </summary>
		private void DrawFlyingItems(Color4 globalColor)
		{
			foreach (var f in flyingItems)
			{
				Vector2 position;
				if (f.Item.widget != null)
				{
					position = GetItemPositionFromAnimation(f);
					// State is pushed so that the transforms, view and projection in effect before
					// the widget chain are restored afterwards. The shared chain is cleared so it
					// can be reused by the next item.
					RendererWrapper.Current.PushState(RenderState.Transform1 | RenderState.Transform2 | RenderState.View | RenderState.Projection); {
						f.Item.widget.RenderChainBuilder.AddToRenderChain(flyingRenderChain);
						RendererWrapper.Current.DrawRenderChain(flyingRenderChain);
						flyingRenderChain.Clear();
					}

					RendererWrapper.Current.PopState();
					DrawItemAfterWidget(f, globalColor);
				}
				else
				{
					position = f.Item.position;
					// Flying items that have a bonus but no widget get no sprite here, only the
					// icon, key and reward layers below.
					if (f.Item.bonus == BonusType.None)
					{
						DrawItem(f, globalColor);
					}
				}
				if (f.Item.iceBomb) {
					float displayScale = f.Item.kind == ItemKind.BlockerBomb ? 0.75f : 1;
					DrawIceBombIco(globalColor, position, displayScale, f.Item.iceBombIcoRotation, CellCutoutTransitionProgress(f.Position.X, f.Position.Y));
				}

				// Optional Key
				if (f.Item.hasKey)
				{
					DrawKey(f, globalColor);
				}

				if (f.Item.hasSurpriseReward)
				{
					DrawSurpriseReward(f, globalColor);
				}
			}
			flyingItems.Clear();
		}

		private void PostDrawItem(Cell cell, Color4 globalColor)
		{
			if (cell.Item.widget != null)
			{
				DrawItemAfterWidget(cell, globalColor);
			}
		}

		protected int GetBonusTextureIndex(Item item)
		{
			if (item.kind == ItemKind.Random)
			{
				return 0;
			}
			else
				return (int)item.kind;
		}

		/// <summary>
		/// Bonus items ignore rotation. When rotated, the transform pivots about the image center
		/// and the sprite is drawn at -size/2 in that frame. With clip &gt; 0 (capped at 1) the
		/// visible part is drawn, and a paired part covering the remaining 1 - clip is drawn at
		/// leftTop plus clippingPairOffset. For example, clip 0.3 shows 70% here and 30% at the
		/// paired spot.
		/// </summary>
		private static void DrawSpriteClipped(Item item, ISprite sprite, Color4 color, Vector2 leftTop, Vector2 imageSize)
		{
			var clip = item.clipping;
			var rotation = item.rotation;
			if (item.bonus != BonusType.None)
				rotation = 0;
			Vector2 pos;
			if (rotation != 0)
			{
				RendererWrapper.Current.PushState(RenderState.Transform1);
				RendererWrapper.Current.MultiplyTransform1(
					Matrix32.Transformation(Vector2.Zero, Vector2.One, Mathf.DegToRad * rotation, leftTop + imageSize / 2));
				pos = -imageSize / 2;
			}
			else
			{
				pos = leftTop;
			}
			if (clip > 0)
			{
				var clip2offs = item.clippingPairOffset;
				clip = Mathf.Min(clip, 1);
				DrawClippedHelper(sprite, color, pos, imageSize, clip, item.clipDirection);
				if (rotation != 0)
				{
					RendererWrapper.Current.PopState();
				}
				// The paired part is drawn after the rotation is popped, so it is never rotated.
				// Items spawned by teleport skip it.
				if (clip2offs != Vector2.Zero && !item.spawnedByTeleport)
				{
					pos = leftTop + clip2offs;
					DrawClippedHelper(sprite, color, pos, imageSize, 1f - clip, item.clippingPairDirection);
				}
			}
			else
			{
				RendererWrapper.Current.DrawSprite(sprite, color, pos, imageSize);
				if (rotation != 0)
				{
					RendererWrapper.Current.PopState();
				}
			}
		}

		private static void DrawClippedHelper(ISprite sprite, Color4 color, Vector2 leftTop, Vector2 imageSize, float clip, Direction clipDir)
		{
			// clip is the fraction cut from the side named by clipDir. A holds the left and top
			// cuts, B the right and bottom ones. Clipping 0.25 from Left gives A=(0.25,0): the
			// quad starts a quarter in, is 75% wide, and samples UV 0.25..1 mapped into the atlas.
			var clipRect = new Rectangle(
					clipDir == Direction.Left ? clip : 0,
					clipDir == Direction.Up ? clip : 0,
					clipDir == Direction.Right ? clip : 0,
					clipDir == Direction.Down ? clip : 0);
			var pos = leftTop + clipRect.A * imageSize;
			var tileSize = imageSize * (Vector2.One - (clipRect.A + clipRect.B));
			RendererWrapper.Current.DrawTexture(sprite.AtlasTexture, color, pos, tileSize,
				sprite.TransformUVCoordinatesToAtlasSpace(clipRect.A),
				sprite.TransformUVCoordinatesToAtlasSpace(Vector2.One - clipRect.B));
		}

		private Vector2 TransitedPosition(int x, int y)
		{
			// Rows that have not finished their transition slide sideways by up to one cell: even
			// rows are offset to the right, odd rows to the left.
			var rowProg = 1f - RowTransitionProgress(y);
			return new Vector2(x + 1f * rowProg * (y % 2 == 0 ? 1 : -1), y);
		}

		private byte TransitedAlpha(int x, int y)
		{
			return (byte)(255 * RowTransitionProgress(y) * CellCutoutTransitionProgress(x, y));
		}

		private float RowTransitionProgress(int y)
		{
			// Each row fades over a window of width 1/(height+2), and rows with larger y start
			// first. With height 8, row 7 fades in over progress 0.1..0.2 and row 0 over 0.8..0.9.
			float normW = 1f / (height + 2);
			return Mathf.Clamp((fieldTransitionProgress - normW * (height - y)) / normW, 0, 1);
		}

		private float CellCutoutTransitionProgress(int x, int y)
		{
			// Alpha falls with distance outside CellCutout, and fractional bounds give partial
			// alpha. With A.X = 2.5, column 2 gets 0.5, column 1 gets 0 and column 3 gets 1. The B
			// side works the same way, with a cell at x = B.X + 1 getting 0.
			float alpha = 1f;
			if (CellCutoutEnabled)
			{
				alpha = alpha.Min(Mathf.Clamp(1f - (CellCutout.A.X - x), 0f, 1f));
				alpha = alpha.Min(Mathf.Clamp(1f - (CellCutout.A.Y - y), 0f, 1f));
				alpha = alpha.Min(Mathf.Clamp((CellCutout.B.X - (x - 1)), 0f, 1f));
				alpha = alpha.Min(Mathf.Clamp((CellCutout.B.Y - (y - 1)), 0f, 1f));
			}
			return alpha;
		}

		private void UpdateTransitionEffect(float delta)
		{
			// A locked PlayBoard holds the transition. Once it is unlocked, or on any other board,
			// the flag clears and is not set again here.
			if (isTransitionLocked)
			{
				if (!(this is PlayBoard) || !((PlayBoard)this).Locked)
				{
					isTransitionLocked = false;
				}
			}
			if (!isTransitionLocked)
			{
				fieldTransitionProgress += delta / transitionTime;
			}

			// After the rows are in place at progress 1, the anims alpha ramps from 0 to 255 as
			// progress goes from 1 to 2.
			var blackAlpha = Mathf.Clamp(fieldTransitionProgress - 1, 0, 1);
			var blackColor = (byte)(255 * blackAlpha);
			anims.Color = new Color4(255, 255, 255, blackColor);
		}

		private void RenderCarpet(Color4 globalColor)
		{
			var s = CellSize;
			var fieldOffset = s * 0.5f;
			var drawingArea = GetDrawingArea();
			// Widened by one cell on each side because each carpet tile sits between four cells,
			// so border tiles need indices just outside the area.
			drawingArea.A -= Lime.IntVector2.One;
			drawingArea.B += Lime.IntVector2.One;
			for (int y = drawingArea.Top; y < drawingArea.Bottom; y++)
			{
				for (int x = drawingArea.Left; x < drawingArea.Right; x++)
				{
					// Four carpet flags are packed into bits: bit 0 is (x+1,y), bit 1 is (x,y),
					// bit 2 is (x,y+1) and bit 3 is (x+1,y+1). Carpet at only (x,y) and (x+1,y)
					// gives 3. Index 0 draws nothing.
					int tileID = GetCarpetValue(x + 1, y) + (GetCarpetValue(x, y) << 1) + (GetCarpetValue(x, y + 1) << 2) + (GetCarpetValue(x + 1, y + 1) << 3);
					if (tileID > 0)
					{
						var pos = TransitedPosition(x, y);
						var color = ModulateAlpha(globalColor, TransitedAlpha(x, y));
						ISprite carpetSprite;
						if (tileID == BakingMoldFour)
						{
							var cell = GetCell(x, y);
							SetCarpetCenterTextureNumber(cell, x, y);
							carpetSprite = carpetDiversedCenterSprites[cell.CarpetCenterTextureNumber];
						}
						else
						{
							carpetSprite = carpetFrameSprites[tileID];
						}
						// The tile's top-left is placed at the center of cell (x,y), so it spans
						// the four cells its index encodes.
						RendererWrapper.Current.DrawSprite(carpetSprite, color, pos * s + fieldOffset, s);
					}
				}
			}

			// Animated carpet reveals are drawn in hdl's world transform. The shared chain is
			// cleared in finally, so a failed draw does not leave entries behind.
			RendererWrapper.Current.PushState(RenderState.Transform1 | RenderState.Transform2);
			RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
			try {
				foreach (var animatedView in animatedCarpetShowing)
				{
					animatedView?.RenderChainBuilder?.AddToRenderChain(carpetRenderChain);
				}
				RendererWrapper.Current.DrawRenderChain(carpetRenderChain);
			} finally {
				carpetRenderChain.Clear();
			}
			RendererWrapper.Current.PopState();
		}

		private void SetCarpetCenterTextureNumber(Cell cell, int x, int y)
		{
			// Chosen once and cached in the cell. It avoids numbers already taken by carpeted
			// neighbours on the four sides; a neighbour that has no number yet rules nothing out.
			if (cell.CarpetCenterTextureNumber == -1)
			{
				var random = new Random();
				var options = new List<int>(Enumerable.Range(0, carpetDiversedCenterSprites.Length));
				void RemoveNeighbour(Cell neighbour)
				{
					if (neighbour != null && neighbour.HasCarpet && neighbour.CarpetCenterTextureNumber != -1)
					{
						options.Remove(neighbour.CarpetCenterTextureNumber);
					}
				}
				RemoveNeighbour(GetCellSafe(x - 1, y));
				RemoveNeighbour(GetCellSafe(x + 1, y));
				RemoveNeighbour(GetCellSafe(x, y - 1));
				RemoveNeighbour(GetCellSafe(x, y + 1));

				cell.CarpetCenterTextureNumber = options[random.Next(0, options.Count)];
			}
		}

		private int GetCarpetValue(int x, int y)
		{
			if (IsCellWithinBoard(x, y))
			{
				var c = cells[x, y];
				if (c != null && c.HasCarpet)
				{
					// A carpeted cell counts as 1 unless its show animation is still before the
					// ShowTile marker, so the static tile appears only once that frame is reached.
					if (animatedCarpetShowing[x, y] == null)
					{
						return 1;
					}
					var animations = animatedCarpetShowing[x, y].Animations[0];
					return animations.Frame >=
						animations.Markers.Find("ShowTile").Frame ?
						1 : 0;
				}
			}
			return 0;
		}

		private void RenderCellNumbers()
		{
			if (!IsShowingCellNumbersCheatEnabled)
			{
				return;
			}
			var renderer = RendererWrapper.Current;
			foreach (var c in EnumerateCells())
			{
				var p = CellCenter(c.Position);
				// Text is drawn black at size 32 and then white at 28, so the label gets a dark
				// outline.
				renderer.DrawTextLine(p, c.Position.ToString(), 32, Color4.Black, 0);
				renderer.DrawTextLine(p, c.Position.ToString(), 28, Color4.White, 0);
			}
		}

		public void SkipTransitionEffect()
		{
			// At progress 2 every row is fully in place, since no row's window ends beyond 1, and
			// the anims alpha is at its maximum.
			fieldTransitionProgress = 2;
		}

		public bool IsLongboard { get { return LongboardActiveAreas.Count > 0; } }

		public Vector2 LongboardOffset {
			get {
				// Lerps between the offsets of the current and next areas, so setting
				// LongboardPositionFactor scrolls the board smoothly.
				return Mathf.Lerp(
						LongboardTransitionFactor,
						GetLongboardAreaOffset(CurrentLongboardAreaIndex),
						GetLongboardAreaOffset(CurrentLongboardAreaIndex + 1));
			}
		}

		private Vector2 GetLongboardAreaOffset(int areaIndex)
		{
			// The offset moves the center of the area's cell bounding box onto that of area 0.
			// Area 0 and boards with no areas give zero, and an index past the end clamps to the
			// last area. With area 0 centered at (3,2), area 1 at (3,9) and 60-pixel cells, area 1
			// gives (0,-420).
			if (LongboardActiveAreas.Count == 0 || areaIndex == 0)
				return Vector2.Zero;
			Lime.IntVector2 mins, maxs;
			if (!CalcLongboardMaxMins(0, out mins, out maxs))
				return Vector2.Zero;
			var cp1 = (Vector2)(maxs + mins) / 2 * CellSize;
			if (!CalcLongboardMaxMins(areaIndex.Clamp(0, LongboardActiveAreas.Count - 1), out mins, out maxs))
				return Vector2.Zero;
			var cp2 = (Vector2)(maxs + mins) / 2 * CellSize;
			return cp1 - cp2;
		}

		public float LongboardPositionFactor {
			get {
				return CurrentLongboardAreaIndex + LongboardTransitionFactor;
			}
			// One float holds both values: setting 2.3 selects area 2 with transition factor 0.3.
			set {
				CurrentLongboardAreaIndex = value.Floor();
				LongboardTransitionFactor = value - CurrentLongboardAreaIndex;
			}
		}

		public bool IsCellBelongsToCurrentAreaOnly(Lime.IntVector2 xy)
		{
			return IsCellBelongsToCurrentAreaOnly(xy.X, xy.Y);
		}

		/// <summary>
		/// True when the cell lies in the current area's range and in no later area; earlier areas
		/// are not checked. Vertical areas test y and horizontal areas test x.
		/// </summary>
		public bool IsCellBelongsToCurrentAreaOnly(int x, int y)
		{
			Func<int, bool> test = (int idx) => {
				var a = LongboardActiveAreas[idx];
				return a.Direction == LongboardDirection.Vertical
					? (y >= a.First && y <= a.Last)
					: (x >= a.First && x <= a.Last);
			};

			var result = test(CurrentLongboardAreaIndex);
			for (int i = CurrentLongboardAreaIndex + 1; i < LongboardActiveAreas.Count; ++i)
			{
				if (test(i))
					result = false;
			}
			return result;
		}

		private void ParseLongboardParameter(string param, out LongboardParameter paramType, out int a, out int b)
		{
			// Accepts text such as "Rows 2-5" or "Size 9x12": a keyword followed by two integers
			// split at the first 'x', '-' or ';', giving a=2, b=5. An unknown keyword throws.
			var d = new Dictionary<LongboardParameter, string>
			{
				{ LongboardParameter.Size, "Size" },
				{ LongboardParameter.Rows, "Rows" },
				{ LongboardParameter.Columns, "Columns" }
			};
			foreach (var p in d.Keys)
			{
				if (param.StartsWith(d[p]))
				{
					paramType = p;
					param = param.Substring(d[p].Length).Trim();
					var k = param.IndexOfAny(new[] { 'x', '-', ';' });
					a = int.Parse(param.Substring(0, k));
					param = param.Substring(k + 1);
					b = int.Parse(param);
					return;
				}
			}
			throw new Exception("Unknown longboard parameter: " + param);
		}

		private void ParseLongboardParameters(string line)
		{
			// Drops the first character, then reads parameters separated by commas up to ')'.
			// "(Size 9x20, Rows 0-8, Rows 9-19)" resizes the board and adds two vertical areas.
			// Rows give vertical areas (ranges of y), Columns give horizontal ones (ranges of x).
			// Parsing stops once no ')' is left.
			line = line.Substring(1);
			while (line.IndexOf(')') >= 0)
			{
				int i = line.IndexOfAny(new[] { ',', ')' });
				string param = line.Substring(0, i);
				LongboardParameter pt;
				int a, b;
				ParseLongboardParameter(param, out pt, out a, out b);
				switch (pt)
				{
					case LongboardParameter.Size:
						UpdateBoardSize(a, b);
						break;
					case LongboardParameter.Rows:
						LongboardActiveAreas.Add(new LongboardActiveArea(LongboardDirection.Vertical, a, b));
						break;
					case LongboardParameter.Columns:
						LongboardActiveAreas.Add(new LongboardActiveArea(LongboardDirection.Horizontal, a, b));
						break;
				}
				line = line.Substring(i + 1).Trim();
			}
		}

		private void UpdateLongboardConnections()
		{
			// A side of an area counts as connected when some existing cell on its edge has a
			// neighbour cell just beyond it, directly or diagonally (k = -1..1). The flags are
			// only ever set here, never cleared.
			for (int i = 0; i < LongboardActiveAreas.Count; ++i)
			{
				var a = LongboardActiveAreas[i];
				if (a.Direction == LongboardDirection.Horizontal)
				{
					var l = a.First;
					var r = a.Last;
					for (int j = 0; j < height; ++j)
					{
						for (int k = -1; k <= 1; ++k)
						{
							a.IsLeftConnected = a.IsLeftConnected ||
								(cells[l, j] != null && IsCellWithinBoard(l - 1, j + k) && cells[l - 1, j + k] != null);
							a.IsRightConnected = a.IsRightConnected ||
								(cells[r, j] != null && IsCellWithinBoard(r + 1, j + k) && cells[r + 1, j + k] != null);
						}
					}
				}
				else
				{
					var t = a.First;
					var b = a.Last;
					for (int j = 0; j < width; ++j)
					{
						for (int k = -1; k <= 1; ++k)
						{
							a.IsTopConnected = a.IsTopConnected ||
								(cells[j, t] != null && IsCellWithinBoard(j + k, t - 1) && cells[j + k, t - 1] != null);
							a.IsBottomConnected = a.IsBottomConnected ||
								(cells[j, b] != null && IsCellWithinBoard(j + k, b + 1) && cells[j + k, b + 1] != null);
						}
					}
				}
			}
		}

		public virtual void StartNextLongboardArea()
		{
			// Does nothing on the last area. Cells outside the new area are locked and their
			// teleport visuals hidden, and the cutout moves to this area so the rest fades out.
			// The factor restarts at 0, so LongboardOffset equals this area's offset, which is
			// where a finished transition from the previous area ended.
			if (CurrentLongboardAreaIndex < LongboardActiveAreas.Count - 1)
			{
				CurrentLongboardAreaIndex++;
				LongboardTransitionFactor = 0f;
				var a = LongboardActiveAreas[CurrentLongboardAreaIndex];
				for (int i = 0; i < width; ++i)
				{
					for (int j = 0; j < height; ++j)
					{
						if (cells[i, j] != null)
						{
							var b = (a.Direction == LongboardDirection.Vertical && j >= a.First && j <= a.Last) ||
									(a.Direction == LongboardDirection.Horizontal && i >= a.First && i <= a.Last);
							cells[i, j].isLockedByLongboard = !b;
							if (cells[i, j].teleportVisual != null)
							{
								cells[i, j].teleportVisual.Visible = !cells[i, j].isLockedByLongboard;
							}
						}
					}
				}
				CellCutoutEnabled = true;
				CellCutout = (Rectangle)CalcLongboardAreaCutout(CurrentLongboardAreaIndex);
			}
		}

		private bool TrySpawnItemFromLongboard(Lime.IntVector2 c, out Item item)
		{
			item = null;
			if (IsLongboard)
			{
				// Scans upward from the cell above c for the first item in the same column,
				// stopping at a missing, unlocked or blocked cell. The item found is removed from
				// its cell, so it is moved rather than created.
				for (int y = c.Y - 1; y >= 0; --y)
				{
					var cell = cells[c.X, y];
					if (cell == null || !cell.isLockedByLongboard || cell.blocked != 0)
					{
						break;
					}
					if (cell.Item != null)
					{
						item = cell.Item;
						cell.Item = null;
						break;
					}
				}
			}
			return item != null;
		}

		protected virtual bool CalcLongboardMaxMins(int areaIndex, out Lime.IntVector2 mins, out Lime.IntVector2 maxs)
		{
			var a = LongboardActiveAreas[areaIndex];
			// Starts from ±999 so that a false result means no existing cell fell inside the
			// area's range.
			mins = new Lime.IntVector2(999, 999);
			maxs = new Lime.IntVector2(-999, -999);
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					if (cells[x, y] != null)
					{
						var b = (a.Direction == LongboardDirection.Vertical && y >= a.First && y <= a.Last) ||
								(a.Direction == LongboardDirection.Horizontal && x >= a.First && x <= a.Last);
						if (b)
						{
							mins.X = Math.Min(mins.X, x);
							mins.Y = Math.Min(mins.Y, y);
							maxs.X = Math.Max(maxs.X, x);
							maxs.Y = Math.Max(maxs.Y, y);
						}
					}
				}
			}
			return (maxs.X >= mins.X && maxs.Y >= mins.Y);
		}

		private Lime.IntVector2 CalcFullBoardMaxs()
		{
			// Starts at zero, so an empty board gives (0,0).
			var maxs = Lime.IntVector2.Zero;
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					if (cells[x, y] != null)
					{
						maxs.X = Math.Max(maxs.X, x);
						maxs.Y = Math.Max(maxs.Y, y);
					}
				}
			}
			return maxs;
		}

		public Lime.IntRectangle CalcLongboardAreaCutout(int areaIndex)
		{
			Lime.IntVector2 mins, maxs;
			if (!CalcLongboardMaxMins(areaIndex, out mins, out maxs))
			{
				// With no matching cells, the whole board plus a one-cell border is returned.
				return new Lime.IntRectangle(-1, -1, width, height);
			}
			var isFirst = areaIndex == 0;
			var isLast = areaIndex == LongboardActiveAreas.Count - 1;
			// Across the area's axis the rectangle spans the whole board from -1 to width or
			// height. Along it, the first area is widened one cell before its start and the last
			// one after its end. With only one area, only the start is widened.
			if (LongboardActiveAreas[areaIndex].Direction == LongboardDirection.Horizontal)
			{
				mins.Y = -1;
				maxs.Y = height;
				if (isFirst)
				{
					--mins.X;
				}
				else if (isLast)
				{
					++maxs.X;
				}
			}
			else
			{
				mins.X = -1;
				maxs.X = width;
				if (isFirst)
				{
					--mins.Y;
				}
				else if (isLast)
				{
					++maxs.Y;
				}
			}
			return new Lime.IntRectangle(mins, maxs);
		}

		public bool IsOnLastLongboardArea()
		{
			// Also true when there are no areas, since Count - 1 is then -1.
			return CurrentLongboardAreaIndex >= LongboardActiveAreas.Count - 1;
		}

	}
}

using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
public partial class Board
    {
        /// <summary>
        /// Advances each uncover effect by delta, then drops those whose default animation has
        /// stopped. The removal runs after the loop because removing from the list inside the
        /// foreach would invalidate the enumerator.
        /// </summary>
        private void UpdateUncoverFxs(float delta)
        {
            foreach (Widget fx in uncoverFxs)
            {
                fx.Update(delta);
            }

            uncoverFxs.RemoveAll(fx => !fx.DefaultAnimation.IsRunning);
        }

        /// <summary>
        /// Draws the non-bonus items of the grid, plus chains on empty or plain cells and the small
        /// overlays on each drawn item. It does nothing until fieldTransitionProgress reaches 1.
        /// Alpha then ramps from 0 to 1 as progress goes from 1 to 1.1: at 1.05 the alpha is 0.5,
        /// giving byte 127. One cell can be held back and drawn after the loop so that it lands on
        /// top of all the others.
        /// </summary>
        private void RenderItems(Color4 globalColor)
        {
            if (fieldTransitionProgress < 1) {
                return;
            }

            float alphaProgress = (fieldTransitionProgress - 1) / 0.1f;
            alphaProgress = Mathf.Clamp(alphaProgress, 0, 1);
            globalColor = ModulateAlpha(globalColor, (byte)(255 * alphaProgress));
            // Holds the single cell deferred to the end. A flying cell with a widget overwrites
            // whatever is held, while a swapping or zoomed cell is taken only if nothing is held
            // yet.
            Cell explodingCell = null;

            // The first index of cells is the column, 0 to width-1, and the second is the row, 0
            // to height-1.
            for (int j = 0; j < width; j++) {
                for (int i = 0; i < height; i++) {
                    Cell c = cells[j, i];
                    if (c != null) {
                        // With cutout enabled, the alpha comes only from the per-cell cutout
                        // progress and the field fade is ignored; otherwise the faded globalColor
                        // is used.
                        Color4 color = CellCutoutEnabled ?
                            ModulateAlpha(globalColor, (byte)(255 * CellCutoutTransitionProgress(j, i))) : globalColor;
                        // These defaults survive when DrawItem is not called for the cell. The
                        // zero bonusIconCenter then makes the overlay block further down skip the
                        // cell.
                        float scale = 1;
                        Vector2 bonusIconCenter = Vector2.Zero;
                        Color4 bonusColor = Color4.White;

                        // Bonus items and flash bombs are left to RenderBonuses, so this pass
                        // handles only plain items.
                        if (c.Item != null && c.Item.bonus == BonusType.None && c.Item.kind != ItemKind.FlashBomb) {
                            // A flying cell is registered in flyingItems once and is not drawn
                            // here. Once it is registered, later frames fall through to the
                            // branches below and draw it normally.
                            if (c.state == CellState.FlyingTo && !flyingItems.Contains(c)) {
                                flyingItems.Add(c);

                                if (c.Item.widget != null) {
                                    explodingCell = c;
                                }
                            } else if (explodingCell == null && ((c.swapTarget && (c.state == CellState.SwappingForward || c.state == CellState.SwappingBackward))
                                       || c.Item.zoomInFactor > 1.0f)) {
                                explodingCell = c;
                            } else {
                                // The out values (scale, icon centre, color) feed the ice bomb
                                // icon, bomb effect, key and surprise reward overlays below.
                                DrawItem(c, color, out scale, out bonusIconCenter, out bonusColor);
                            }
                        }

                        // Chains are drawn here only for cells with no item, or with an item that
                        // has neither a widget nor a bonus. Generators and wrapped candy are
                        // excluded. Chains on bonus cells are drawn by RenderBonuses.
                        if ((c.Item == null || (c.Item.widget == null && c.Item.bonus == BonusType.None)) && !c.IsGenerator
                            && c.Item?.kind != ItemKind.WrappedCandy) {
                            if (c.BlockedByChain) {
                                DrawChain(c, globalColor);
                            }
                        }

                        // This runs only when DrawItem ran for the cell in this pass, since
                        // otherwise bonusIconCenter is still zero. Blocker bombs are handled
                        // separately below.
                        if (c.Item != null && c.Item.kind != ItemKind.BlockerBomb && c.Item.widget == null
                            && bonusIconCenter != Vector2.Zero) {
                            if (c.Item.iceBomb && c.Item?.kind != ItemKind.WrappedCandy) {
                                DrawIceBombIco(bonusColor, bonusIconCenter, scale, c.Item.iceBombIcoRotation, CellCutoutTransitionProgress(j, i));
                            }

                            // The bomb effect is scaled 1.275 times the item scale. Without
                            // cutout, its alpha is the field alpha times bombFXColor's own alpha
                            // over 255: 128 and 200 give 100. DrawItem for this cell has already
                            // run above, so later draws pick up these values.
                            if (c.Item.bombFX != null) {
                                c.Item.bombFX.Scale = new Vector2(scale * 1.275f);
                                c.Item.bombFX.Color = CellCutoutEnabled ?
                                    ModulateAlpha(bombFXColor, (byte)(255 * CellCutoutTransitionProgress(c.Position.X, c.Position.Y))) :
                                    ModulateAlpha(bombFXColor, (byte)(globalColor.A * bombFXColor.A / 255f));
                            }

                            // DrawItem returns early for keys with bonusColor still white, so the
                            // key color is rebuilt here from the cutout progress or the faded
                            // globalColor.
                            if (c.Item.kind == ItemKind.Key) {
                                bonusColor = CellCutoutEnabled ?
                                    ModulateAlpha(bonusColor, (byte)(255 * CellCutoutTransitionProgress(c.Position.X, c.Position.Y))) : globalColor;
                            }

                            if (c.Item.hasKey) {
                                DrawKey(c, bonusColor);
                            }

                            // Surprise rewards on ice cells are skipped here;
                            // DrawSurpriseRewardOnIce draws them.
                            if (c.Item.hasSurpriseReward && !c.IsIce) {
                                DrawSurpriseReward(c, bonusColor);
                            }
                        }

                        // Blocker bombs get their key drawn even when DrawItem did not run for
                        // them. In that case bonusColor is still white.
                        if (c.Item != null && c.Item.kind == ItemKind.BlockerBomb && c.Item.widget == null) {
                            if (c.Item.hasKey) {
                                DrawKey(c, bonusColor);
                            }
                        }
                    }
                }
            }

            // The deferred cell is drawn with the faded globalColor and no cutout modulation,
            // after every other cell, so it appears above them.
            if (explodingCell != null) {
                float scale = 1;
                Vector2 bonusIconCenter = Vector2.Zero;
                Color4 bonusColor = Color4.White;
                DrawItem(explodingCell, globalColor, out scale, out bonusIconCenter, out bonusColor);

                if (explodingCell != null && explodingCell.Item != null && explodingCell.Item.kind != ItemKind.BlockerBomb && explodingCell.Item.widget == null) {
                    // Unlike the grid pass, this does not exclude wrapped candy or ice cells.
                    if (explodingCell.Item.iceBomb) {
                        DrawIceBombIco(bonusColor, bonusIconCenter, scale, explodingCell.Item.iceBombIcoRotation,
                            CellCutoutTransitionProgress(explodingCell.Position.X, explodingCell.Position.Y));
                    }

                    if (explodingCell.Item.hasKey) {
                        DrawKey(explodingCell, globalColor);
                    }

                    if (explodingCell.Item.hasSurpriseReward) {
                        DrawSurpriseReward(explodingCell, globalColor);
                    }
                }
            }
        }

        /// <summary>
        /// One of two passes over bonus items: this one draws only bonuses on cells whose blocked
        /// value is non-zero.
        /// </summary>
        private void RenderBlockedBonuses()
        {
            RenderBonuses(shouldRenderBonusesUnderBlockers: true);
        }

        /// <summary>
        /// The other pass draws only bonuses on cells whose blocked value is zero.
        /// </summary>
        private void RenderFreeBonuses()
        {
            RenderBonuses(shouldRenderBonusesUnderBlockers: false);
        }

        /// <summary>
        /// Uses the same 1 to 1.1 fade as RenderItems, but takes the base color from
        /// hdl.GlobalColor instead of a parameter.
        /// </summary>
        private void RenderBonuses(bool shouldRenderBonusesUnderBlockers)
        {
            if (fieldTransitionProgress < 1) {
                return;
            }

            Color4 globalColor = hdl.GlobalColor;
            float alphaProgress = (fieldTransitionProgress - 1) / 0.1f;
            alphaProgress = Mathf.Clamp(alphaProgress, 0, 1);
            globalColor = ModulateAlpha(globalColor, (byte)(255 * alphaProgress));

            // cell.Item is read without a null check, so this relies on every enumerated cell
            // carrying an item.
            foreach (Cell cell in EnumerateCellsWithItems()) {
                // Only bonus items and flash bombs are drawn here, which is the complement of
                // RenderItems' filter.
                if (cell.Item.bonus == BonusType.None && cell.Item.kind != ItemKind.FlashBomb) {
                    continue;
                }

                // When the flag is true, only cells with blocked != 0 pass; when it is false, only
                // cells with blocked == 0 pass. Each bonus is therefore drawn by exactly one of
                // the two passes.
                if (shouldRenderBonusesUnderBlockers != (cell.blocked == 0)) {
                    // Flying bonus cells are registered as in RenderItems, but unlike there they
                    // are still drawn in this frame.
                    if (cell.state == CellState.FlyingTo && !flyingItems.Contains(cell)) {
                        flyingItems.Add(cell);
                    }

                    Color4 color = CellCutoutEnabled ?
                        ModulateAlpha(globalColor, (byte)(255 * CellCutoutTransitionProgress(cell.Position.X, cell.Position.Y))) : globalColor;
                    DrawBonus(cell, color, out float scale, out Vector2 bonusIconCenter, out Color4 bonusColor);

                    if (cell.Item.iceBomb) {
                        DrawIceBombIco(bonusColor, bonusIconCenter, scale, cell.Item.iceBombIcoRotation, CellCutoutTransitionProgress(cell.Position.X, cell.Position.Y));
                    }

                    if (cell.Item.hasKey) {
                        DrawKey(cell, bonusColor);
                    }

                    // The chain is drawn after the bonus and its icons, so it covers them.
                    if (cell.BlockedByChain) {
                        DrawChain(cell, globalColor);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the key visual of an item in the board's world space. The renderer state is pushed
        /// before Transform2 is replaced and popped afterwards, so later drawing keeps its own
        /// transform. The shared keyRenderChain is cleared after drawing, so the next call does not
        /// repeat this visual.
        /// </summary>
        private void DrawKey(Cell cell, Color4 color)
        {
            if (cell.Item != null && cell.Item.hasKey && cell.Item.keyVisual != null) {
                cell.Item.keyVisual.Color = color;
                RendererWrapper.Current.PushState(RenderState.ScissorTest | RenderState.Blending | RenderState.Transform1 | RenderState.Transform2);
                RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
                cell.Item.keyVisual.AddToRenderChain(keyRenderChain);
                RendererWrapper.Current.DrawRenderChain(keyRenderChain);
                keyRenderChain.Clear();
                RendererWrapper.Current.PopState();
            }
        }

        /// <summary>
        /// Covers surprise rewards on ice cells, which RenderItems skips.
        /// </summary>
        private void DrawSurpriseRewardOnIce(Color4 globalColor)
        {
            if (SurpriseRewardItem != null && SurpriseRewardItem.cell.IsIce) {
                Color4 color = CellCutoutEnabled ?
                    ModulateAlpha(globalColor, (byte)(255 * CellCutoutTransitionProgress(SurpriseRewardItem.cell.Position.X,
                        SurpriseRewardItem.cell.Position.Y))) : globalColor;
                DrawSurpriseReward(SurpriseRewardItem.cell, color);
            }
        }

        /// <summary>
        /// The sprite is centred on the cell: cell (2,3) with CellSize (80,80) is centred at
        /// (200,280). Its size uses the larger cell side, so (90,80) gives 90, scaled per axis by
        /// the conveyor modifier and shifted by the conveyor offset.
        /// </summary>
        private void DrawChain(Cell cell, Color4 globalColor)
        {
            Vector2 positionWorld = (new Vector2(cell.Position.X + 0.5f, cell.Position.Y + 0.5f)) * CellSize;
            float cellSize = Mathf.Max(CellSize.X, CellSize.Y);
            Vector2 modifiedCellSize = new Vector2(cellSize * cell.ConveyorScaleModifier.X, cellSize * cell.ConveyorScaleModifier.Y);
            ISprite blockSprite;
            Color4 color = CellCutoutEnabled ?
                        ModulateAlpha(globalColor, (byte)(255 * CellCutoutTransitionProgress(cell.Position.X, cell.Position.Y))) : globalColor;

            // A blocked value of -4 selects chain2SpriteFlat; every other value selects
            // chain1SpriteFlat.
            if (cell.blocked == -4) {
                blockSprite = chain2SpriteFlat;
            } else {
                blockSprite = chain1SpriteFlat;
            }

            RendererWrapper.Current.DrawSprite(blockSprite, color, positionWorld - modifiedCellSize * 0.5f + cell.ConveyorOffset, modifiedCellSize);
        }

        /// <summary>
        /// Follows the same push, set transform, draw, clear and pop sequence as DrawKey, using its
        /// own render chain.
        /// </summary>
        private void DrawSurpriseReward(Cell cell, Color4 color)
        {
            if (cell.Item != null && cell.Item.hasSurpriseReward && cell.Item.surpriseRewardVisual != null) {
                cell.Item.surpriseRewardVisual.Color = color;
                RendererWrapper.Current.PushState(RenderState.ScissorTest | RenderState.Blending | RenderState.Transform1 | RenderState.Transform2);
                RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
                cell.Item.surpriseRewardVisual.AddToRenderChain(surpriseRewardRenderChain);
                RendererWrapper.Current.DrawRenderChain(surpriseRewardRenderChain);
                surpriseRewardRenderChain.Clear();
                RendererWrapper.Current.PopState();
            }
        }

        /// <summary>
        /// Same sequence as DrawKey, for the decorative visual.
        /// </summary>
        private void DrawDecorativeItem(Cell cell, Color4 color)
        {
            if (cell.Item != null && cell.Item.HasDecorativeItem && cell.Item.decorativeItemVisual != null) {
                cell.Item.decorativeItemVisual.Color = color;
                RendererWrapper.Current.PushState(RenderState.ScissorTest | RenderState.Blending | RenderState.Transform1 | RenderState.Transform2);
                RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
                cell.Item.decorativeItemVisual.AddToRenderChain(decorativeItemRenderChain);
                RendererWrapper.Current.DrawRenderChain(decorativeItemRenderChain);
                decorativeItemRenderChain.Clear();
                RendererWrapper.Current.PopState();
            }
        }

        /// <summary>
        /// Same sequence as DrawKey, for the lite decorative visual.
        /// </summary>
        private void DrawDecorativeLiteItem(Cell cell, Color4 color)
        {
            if (cell.Item != null && cell.Item.HasDecorativeLiteItem && cell.Item.decorativeLiteItemVisual != null) {
                cell.Item.decorativeLiteItemVisual.Color = color;
                RendererWrapper.Current.PushState(RenderState.ScissorTest | RenderState.Blending | RenderState.Transform1 | RenderState.Transform2);
                RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
                cell.Item.decorativeLiteItemVisual.AddToRenderChain(decorativeLiteItemRenderChain);
                RendererWrapper.Current.DrawRenderChain(decorativeLiteItemRenderChain);
                decorativeLiteItemRenderChain.Clear();
                RendererWrapper.Current.PopState();
            }
        }

        /// <summary>
        /// Same sequence as DrawKey, for the ticket visual.
        /// </summary>
        private void DrawTicketManiaItem(Cell cell, Color4 color)
        {
            if (cell.Item != null && cell.Item.HasTicketManiaItem && cell.Item.ticketManiaItemVisual != null) {
                cell.Item.ticketManiaItemVisual.Color = color;
                RendererWrapper.Current.PushState(RenderState.ScissorTest | RenderState.Blending | RenderState.Transform1 | RenderState.Transform2);
                RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
                cell.Item.ticketManiaItemVisual.AddToRenderChain(ticketManiaItemRenderChain);
                RendererWrapper.Current.DrawRenderChain(ticketManiaItemRenderChain);
                ticketManiaItemRenderChain.Clear();
                RendererWrapper.Current.PopState();
            }
        }

        /// <summary>
        /// Draws the icon at its native sprite size times scale, centred on center.
        /// </summary>
        private void DrawTimeBombIco(Color4 color, Vector2 center, float scale)
        {
            Vector2 size = timeBombIcoSprite.Size;
            RendererWrapper.Current.PushState(RenderState.ScissorTest);
            RendererWrapper.Current.DrawSprite(
                timeBombIcoSprite,
                color,
                center - size * scale * 0.5f,
                size * scale);
            RendererWrapper.Current.PopState();
        }

        /// <summary>
        /// The icon is drawn at 1.4 times its sprite size. A shadow copy is drawn first at 1.1
        /// times the scale, so it shows as a rim behind the main icon.
        /// </summary>
        private void DrawIceBombIco(Color4 color, Vector2 center, float scale, float rotation, float cellCutoutTransitionProgress)
        {
            Vector2 size = iceBombIcoSprite.Size * 1.4f;
            // Transform1 is pushed so that the rotation multiplied in below is undone by PopState.
            RendererWrapper.Current.PushState(RenderState.ScissorTest | RenderState.Transform1);

            if (rotation != 0) {
                // Rotation is given in degrees and turns around center; a zero rotation skips the
                // matrix.
                RendererWrapper.Current.MultiplyTransform1(Matrix32.Transformation(center, Vector2.One, rotation * Mathf.DegToRad, Vector2.Zero));
            }

            float finalScale = scale * 1.1f;
            Color4 shadow = CellCutoutEnabled ?
                ModulateAlpha(shadowColor, (byte)(255 * cellCutoutTransitionProgress)) : ModulateAlpha(shadowColor, (byte)((color.A * shadowColor.A) / 255f));
            RendererWrapper.Current.DrawSprite(iceBombIcoSprite, shadow, center - size * finalScale * 0.5f, size * finalScale);
            RendererWrapper.Current.DrawSprite(iceBombIcoSprite, color, center - size * scale * 0.5f, size * scale);
            RendererWrapper.Current.PopState();
        }

        /// <summary>
        /// Applies the same fade and column-by-row walk as RenderItems, calling PostDrawItem for
        /// every cell that holds an item.
        /// </summary>
        private void PostRenderItems(Color4 globalColor)
        {
            if (fieldTransitionProgress < 1) {
                return;
            }

            float alphaProgress = (fieldTransitionProgress - 1) / 0.1f;
            alphaProgress = Mathf.Clamp(alphaProgress, 0, 1);
            globalColor = ModulateAlpha(globalColor, (byte)(255 * alphaProgress));

            for (int j = 0; j < width; j++) {
                for (int i = 0; i < height; i++) {
                    Cell c = cells[j, i];
                    if (c != null && c.Item != null) {
                        PostDrawItem(c, globalColor);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the blocker bomb overlays in a separate pass, using the same fade gate written as
        /// a single if around the loop.
        /// </summary>
        private void BlockerBombsOverlayRender()
        {
            Color4 globalColor = hdl.GlobalColor;

            if (fieldTransitionProgress >= 1) {
                float alphaProgress = (fieldTransitionProgress - 1) / 0.1f;
                alphaProgress = Mathf.Clamp(alphaProgress, 0, 1);
                globalColor = ModulateAlpha(globalColor, (byte)(255 * alphaProgress));

                for (int j = 0; j < width; j++) {
                    for (int i = 0; i < height; i++) {
                        Cell c = cells[j, i];

                        if (c != null && c.Item != null && c.Item.kind == ItemKind.BlockerBomb) {
                            DrawBlockerBombOverlay(c, globalColor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Here i walks columns and j walks rows, which matches cells[column, row] elsewhere. A
        /// blocked value of -3 selects the cells to draw.
        /// </summary>
        private void RenderDeepDesert(Color4 globalColor)
        {
            Vector2 cellSizeWorld = CellSize;

            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    Cell cell = cells[i, j];

                    if (cell != null && cell.blocked == -3) {
                        Vector2 position = TransitedPosition(i, j);
                        Color4 color = ModulateAlpha(globalColor, TransitedAlpha(i, j));

                        // Cells whose transited alpha makes the color fully transparent are
                        // skipped.
                        if (color.A > 0) {
                            // The sprite starts 0.1 cell up-left of the cell and is 1.2 cells
                            // wide, so it overhangs each side by 0.1 cell.
                            RendererWrapper.Current.DrawSprite(deepDesertSprite, color, (position - new Vector2(0.1f, 0.1f)) * cellSizeWorld,
                                cellSizeWorld * 1.2f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the range of path positions covered by walkers, in cell units along the path.
        /// Each walker adds its offset plus 0.5. While it is moving, MoveFrac times MoveDir is
        /// subtracted: offset 3, MoveFrac 0.25, MoveDir 1 gives 3.25. With no walkers, Min stays at
        /// the cell count and Max at 0, so RenderPath hides every cell.
        /// </summary>
        protected virtual PathClipping CalcPathClipping(Match.BoardItems.WalkerPath path)
        {
            PathClipping clipping;
            clipping.Min = path.Cells.Count;
            clipping.Max = 0;

            if (!Toolbox.IsNullOrEmpty(path.Walkers)) {
                foreach (Match.BoardItems.Walker walker in path.Walkers) {
                    float offset = walker.CurrentOffset + 0.5f;

                    if (walker.MoveFrac > 0) {
                        offset -= walker.MoveFrac * walker.MoveDir;
                    }

                    clipping.Min = offset.Min(clipping.Min);
                    clipping.Max = offset.Max(clipping.Max);
                }
            }

            return clipping;
        }

        /// <summary>
        /// Paths whose cell list is null or empty are skipped.
        /// </summary>
        private void RenderPaths(Color4 globalColor)
        {
            if (Paths.Count > 0) {
                foreach (Match.BoardItems.WalkerPath path in Paths) {
                    if (!Toolbox.IsNullOrEmpty(path.Cells)) {
                        RenderPath(path.Cells, CalcPathClipping(path), GetPathRenderOptions(path), globalColor);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a path cell by cell. A cell at index i is hidden when clipping.Min - i is 1 or
        /// more, cut when that value is between 0 and 1, and fully drawn otherwise.
        /// </summary>
        protected void RenderPath(List<IntVector2> cells, PathClipping clipping,
                                          Match.BoardItems.PathRenderOptions renderOptions, Color4 globalColor)
        {
            ISprite[] sprites = pathSprites;

            // Picks the end sprite (indices 6 to 9) for a cell that has a neighbour on only one
            // side.
            ISprite GetEndSprite(Direction dir)
            {
                switch (dir) {
                    case Direction.Left:
                        return sprites[6];
                    case Direction.Up:
                        return sprites[7];
                    case Direction.Right:
                        return sprites[8];
                    case Direction.Down:
                        return sprites[9];
                    default:
                        return null;
                }
            };

            // Picks the cap sprite (indices 10 to 13) that is drawn at a cut edge.
            ISprite GetCapSprite(Direction dir)
            {
                switch (dir) {
                    case Direction.Down:
                        return pathSprites[10];
                    case Direction.Left:
                        return pathSprites[11];
                    case Direction.Up:
                        return pathSprites[12];
                    case Direction.Right:
                        return pathSprites[13];
                    default:
                        return null;
                }
            };

            // If either direction is undefined, the end sprite for the other direction is used.
            // Otherwise the pair is put in ascending enum order so that each combination is tested
            // only once below. Unmatched pairs, including two undefined directions, return null
            // and the cell sprite is skipped.
            ISprite GetSprite(Direction dir1, Direction dir2)
            {
                if (dir1 == Direction.Undefined) {
                    return GetEndSprite(dir2);
                } else if (dir2 == Direction.Undefined) {
                    return GetEndSprite(dir1);
                } else if (dir1 > dir2) {
                    Lime.Toolbox.Swap(ref dir1, ref dir2);
                }

                if (dir1 == Direction.Left) {
                    if (dir2 == Direction.Up) {
                        return sprites[0];
                    } else if (dir2 == Direction.Right) {
                        return sprites[1];
                    } else if (dir2 == Direction.Down) {
                        return sprites[2];
                    }
                } else if (dir1 == Direction.Up) {
                    if (dir2 == Direction.Right) {
                        return sprites[3];
                    } else if (dir2 == Direction.Down) {
                        return sprites[4];
                    }
                } else if (dir1 == Direction.Right && dir2 == Direction.Down) {
                    return sprites[5];
                }

                return null;
            };

            Vector2 cellSizeWorld = CellSize;
            IntRectangle boardBounds = new IntRectangle(0, 0, width, height);
            Color4 color = globalColor;

            // In halves mode, opacity is twice the walker span minus 1, clamped to 0..1. A span of
            // 0.75 gives 0.5, and 1 - opacity is passed to Transparentify.
            if (renderOptions.HalvesMode) {
                float opacity = ((clipping.Max - clipping.Min).Abs() * 2 - 1f).Clamp(0f, 1f);
                color = color.Transparentify(1 - opacity);
            }

            // draw iff on board
            for (int i = 0; i < cells.Count; i++) {
                // Cells outside the board are not drawn, but they still set their neighbours'
                // directions.
                if (boardBounds.Contains(cells[i])) {
                    Direction fromDir = Direction.Undefined;
                    Direction toDir = Direction.Undefined;

                    if (i > 0) {
                        // Direction from this cell toward the previous one; it stays Undefined for
                        // the first cell.
                        fromDir = (cells[i - 1] - cells[i]).ToDirection();
                    }

                    if (i < cells.Count - 1) {
                        toDir = (cells[i + 1] - cells[i]).ToDirection();
                    }

                    ISprite sprite = GetSprite(fromDir, toDir);
                    IntVector2 p = cells[i];
                    Vector2 pos = TransitedPosition(p.X, p.Y);
                    Color4 clr = ModulateAlpha(color, TransitedAlpha(p.X, p.Y));

                    if (sprite != null) {
                        // This is how much of the cell lies before clipping.Min. With Min 3.25:
                        // cell 3 gets 0.25 and is cut, cell 4 gets -0.75 and is drawn whole, and
                        // cell 2 gets 1.25 and is hidden.
                        float fraction = clipping.Min - i;

                        // In halves mode, a cell reaching past clipping.Max is cut from the far
                        // end. With Max 5.4, cell 5 gets fraction 0.6 and swapped directions, and
                        // cell 6 gets 1.6 and is hidden.
                        if (renderOptions.HalvesMode && fraction <= 0) {
                            float maxCorner = clipping.Max - i;

                            if (maxCorner <= 1f) {
                                fraction = 1 - maxCorner;
                                Lime.Toolbox.Swap(ref fromDir, ref toDir);
                            }
                        }

                        if (fraction <= 0) // cell is fully visible
                        {
                            RendererWrapper.Current.DrawSprite(sprite, clr * renderOptions.Color, pos * cellSizeWorld, cellSizeWorld);
                        } else if (fraction < 1) // partial cell visibility
                          {
                            // At the path start there is no fromDir, so the side opposite toDir
                            // stands in for it. At the path end the side opposite fromDir stands
                            // in for toDir.
                            Direction hiddenSide = fromDir == Direction.Undefined ? toDir.Inverse() : fromDir;
                            Direction visibleSide = toDir == Direction.Undefined ? fromDir.Inverse() : toDir;
                            // Half the strip width, in cell units: 26 over the sprite width,
                            // halved. A 104-wide sprite gives 0.125.
                            float pathWidth = 26f / sprite.Size.X / 2f;
                            // Starts as an inverted rectangle so that the first Bounds call simply
                            // takes the other rectangle.
                            Rectangle rect = new Rectangle(new Vector2(float.MaxValue), new Vector2(float.MinValue));
                            // Outside halves mode, horizontal segments are shifted down by 20 over
                            // the sprite width.
                            Vector2 offsetToCenter = renderOptions.HalvesMode ? Vector2.Zero : Vector2.Down * (20f / sprite.Size.X);

                            // This builds a zero-length segment across the path at the cell
                            // centre. Two copies of it pushed along the visible side bound the
                            // visible part: from max(fraction, 0.5) - 0.5 out to 0.5. Fraction
                            // 0.75 keeps only the last quarter of the cell.
                            Vector2 pathOffset = (Mathf.Abs(visibleSide.RotateCW().ToVector()) * pathWidth);
                            Rectangle rr = new Rectangle(pathOffset * -1f, pathOffset);
                            Rectangle r = rr.OffsetBy(Vector2.Half + (visibleSide.IsHorizontal() ? offsetToCenter : Vector2.Zero));
                            rect = Rectangle.Bounds(rect, r.OffsetBy(visibleSide.ToVector() * 0.5f));
                            rect = Rectangle.Bounds(rect, r.OffsetBy(visibleSide.ToVector() * (fraction.Max(0.5f) - 0.5f)));

                            // At fraction 0.5 or less, the hidden-side half from the centre out to
                            // 0.5 - fraction is also kept. Fraction 0.25 therefore shows 0.75 of
                            // the cell.
                            if (fraction <= 0.5f) {
                                pathOffset = (Mathf.Abs(hiddenSide.RotateCW().ToVector()) * pathWidth);
                                rr = new Rectangle(pathOffset * -1f, pathOffset);
                                r = rr.OffsetBy(Vector2.Half + (hiddenSide.IsHorizontal() ? offsetToCenter : Vector2.Zero));
                                rect = Rectangle.Bounds(rect, r);
                                rect = Rectangle.Bounds(rect, r.OffsetBy(hiddenSide.ToVector() * (0.5f - fraction)));
                            }

                            // The same unit rectangle sets both the screen area and the atlas UV
                            // region, so the texture is cropped rather than squashed.
                            RendererWrapper.Current.DrawTexture(sprite.AtlasTexture, clr * renderOptions.Color, (pos + rect.A) * cellSizeWorld,
                                rect.Size * cellSizeWorld, sprite.TransformUVCoordinatesToAtlasSpace(rect.A),
                                sprite.TransformUVCoordinatesToAtlasSpace(rect.B));

                            // Outside halves mode, a cap sprite is drawn at the cut edge. Its size
                            // is taken relative to the path sprite and scaled to the cell.
                            if (!renderOptions.HalvesMode) {
                                if (fraction <= 0.5f) {
                                    bool hiddenSideIsHorizontalVisibleSideVertical = hiddenSide.IsHorizontal() && !visibleSide.IsHorizontal();
                                    bool hiddenSideIsDownVisibleSideIsHoriaontal = hiddenSide == Direction.Down && visibleSide.IsHorizontal();
                                    Vector2 centerPoint = (pos + Vector2.Half + (hiddenSide.IsHorizontal() ? offsetToCenter : Vector2.Zero)) *
                                                                cellSizeWorld;
                                    ISprite sprite0 = GetCapSprite(hiddenSide);
                                    Vector2 spriteSize = sprite0.Size / sprite.Size * cellSizeWorld;
                                    r = new Rectangle(centerPoint - spriteSize / 2, centerPoint + spriteSize / 2);
                                    // The cap sits 0.5 - fraction from the centre toward the
                                    // hidden side. It is kept at least 0.165 out on
                                    // horizontal-to-vertical turns and at least 0.4 out when
                                    // coming from below into a horizontal run.
                                    float offset = (0.5f - fraction);

                                    if (hiddenSideIsHorizontalVisibleSideVertical) {
                                        offset = offset.Max(0.165f);
                                    }

                                    if (hiddenSideIsDownVisibleSideIsHoriaontal) {
                                        offset = offset.Max(0.4f);
                                    }

                                    r = r.OffsetBy(hiddenSide.ToVector() * offset * cellSizeWorld);
                                    // The cap is pushed half its own size further out, so its
                                    // inner edge meets the cut.
                                    r = r.OffsetBy(hiddenSide.ToVector() * spriteSize * 0.5f);

                                    RendererWrapper.Current.DrawSprite(sprite0, clr * renderOptions.Color, r.A, r.Size);
                                } else {
                                    Vector2 centerPoint = (pos + Vector2.Half + (visibleSide.IsHorizontal() ? offsetToCenter : Vector2.Zero)) *
                                                                cellSizeWorld;
                                    ISprite sprite0 = GetCapSprite(visibleSide.Inverse());
                                    Vector2 spriteSize = sprite0.Size / sprite.Size * cellSizeWorld;
                                    r = new Rectangle(centerPoint - spriteSize / 2, centerPoint + spriteSize / 2);
                                    // For fraction above 0.5, the cap faces back against the
                                    // visible side and sits at the cut, fraction - 0.5 from the
                                    // centre, pulled in by half its own size.
                                    r = r.OffsetBy(visibleSide.ToVector() * (fraction.Max(0.5f) - 0.5f) * cellSizeWorld);
                                    r = r.OffsetBy(visibleSide.ToVector() * spriteSize * -0.5f);

                                    RendererWrapper.Current.DrawSprite(sprite0, clr * renderOptions.Color, r.A, r.Size);
                                }
                            }
                        }
                    }

                    // The last cell of a non-halves path always gets the options' texture over it,
                    // whatever the clipping.
                    if (toDir == Direction.Undefined && !renderOptions.HalvesMode) {
                        SerializableSprite bg = new SerializableSprite(renderOptions.TexturePath);
                        RendererWrapper.Current.DrawSprite(bg, clr, pos * cellSizeWorld, cellSizeWorld);
                    }
                }
            }
        }

        /// <summary>
        /// Overload for callers that do not need the scale, centre and color outputs.
        /// </summary>
        protected void DrawItem(Cell cell, Color4 globalColor)
        {
            DrawItem(cell, globalColor, out float scale, out Vector2 center, out Color4 color);
        }

        /// <summary>
        /// cell.Item must be non-null, because its position is read before anything else. On the
        /// early returns, the outputs keep scale 1, color white and centre at the item position.
        /// </summary>
        protected virtual void DrawItem(Cell cell, Color4 globalColor, out float scale, out Vector2 center, out Color4 color)
        {
            scale = 1;
            color = Color4.White;
            center = cell.Item.position;

            if (cell.Item?.IsRenderingDisabled ?? false) {
                return;
            }

            // The bomb effect of an item with a turn limit is drawn before the item itself, so the
            // item covers it.
            if (cell.Item.turnLimit > 0 && cell.Item.bombFX != null) {
                RendererWrapper.Current.PushState(RenderState.ScissorTest | RenderState.Blending | RenderState.Transform1 | RenderState.Transform2);
                RendererWrapper.Current.Transform2 = hdl.LocalToWorldTransform;
                cell.Item.bombFX.RenderChainBuilder.AddToRenderChain(bombFXRenderChain);
                RendererWrapper.Current.DrawRenderChain(bombFXRenderChain);
                bombFXRenderChain.Clear();
                RendererWrapper.Current.PopState();
            }

            // Keys draw nothing here beyond the bomb effect, and color stays white; RenderItems
            // recolours it for the key overlay.
            if (cell.Item.kind == ItemKind.Key) {
                return;
            }

            // Widget items are drawn through DrawItemBeforeWidget, and the rest of this method is
            // skipped.
            if (cell.Item.widget != null) {
                DrawItemBeforeWidget(cell, globalColor);
                return;
            }

            Vector2 offset = cell.ConveyorOffset;
            Vector2 cellSizeModifier = cell.ConveyorScaleModifier;

            float highlight = 0.0f;

            if (cell.state == CellState.Dying) {
                // Dying items in the Jewel1-to-Grid1 kind range, and collected marbles, vanish at
                // once. Others shrink as 1 - timer × 4, so timer 0.1 gives 0.6 and timer 0.25 or
                // more gives 0.
                if ((cell.Item.kind >= ItemKind.Jewel1 && cell.Item.kind < ItemKind.Grid1) ||
                        cell.Item.dyingCollectedMarble) {
                    return;
                }

                scale = (1 - cell.timer * 4).Clamp(0f, 1f);
            } else if (cell.state == CellState.SwappingForward || cell.state == CellState.SwappingBackward) {
                scale = CalculateSwappingCellScale(cell);
            }

            if (cell.Item.bobEffectTimer > 0) {
                // This forms a triangle pulse: 0 at the start and end of the bob, 1 halfway. At
                // the peak the item grows by 0.03 and moves 4 units along the bob angle.
                float bob = cell.Item.bobEffectTimer / BobEffectTime;
                bob = 1 - Mathf.Abs(bob - 0.5f) * 2;
                scale += bob * 0.03f;
                offset += Vector2.CosSinRough(cell.Item.bobEffectAngle * Mathf.DegToRad) * (bob * 4);
            }

            if (cell.Item.matchHighlightTimer > 0) {
                // h is the timer times 1.5, pushed through a raised cosine. At timer 1/3, h
                // becomes 1, giving a highlight of 0.5 and growth of the full MatchHightlightSize.
                float h = cell.Item.matchHighlightTimer / 2 * 3;
                h = Mathf.Cos(h * Mathf.Pi * 2) * -0.5f + 0.5f;
                highlight = 0.5f * h;
                scale += MatchHightlightSize * h;
            }

            scale *= cell.Item.zoomInFactor;
            // The conveyor scale is averaged over both axes: a modifier of (1, 0.8) gives 0.9.
            scale *= (cellSizeModifier.X + cellSizeModifier.Y) / 2;
            center = cell.Item.position + offset;
            ISprite sprite = null;
            Vector2 cSize = Vector2.Zero;

            if (cell.Item.kind == ItemKind.Cornerstone) {
                // A single sprite, or a negative timer, shows frame 0; the negative timer acts as
                // a pause between plays.
                if (cornerstoneSprites.Length == 1 || cell.Item.cornerstoneVisualTimer < 0) {
                    sprite = cornerstoneSprites[0];
                } else {
                    float flipDispatch = 0.0625f; // 16 spf at 60 FPS
                    // Frames play forward and then back. With 4 sprites, indices 0 to 3 run
                    // forward and 4 to 7 map to 3, 2, 1, 0. At 8 the animation returns to frame 0
                    // and the timer is set to a random value between -2.0 and -1.5.
                    int spriteIdx = (int)(cell.Item.cornerstoneVisualTimer / flipDispatch);

                    if (spriteIdx >= cornerstoneSprites.Length * 2) {
                        spriteIdx = 0;
                        cell.Item.cornerstoneVisualTimer = Mathf.RandomFloat(1.5f, 2.0f) * -1f;
                    } else if (spriteIdx >= cornerstoneSprites.Length) {
                        spriteIdx = cornerstoneSprites.Length * 2 - 1 - spriteIdx;
                    }

                    sprite = cornerstoneSprites[spriteIdx];
                }
            } else if (cell.Item.kind <= ItemKind.Trash1 && cell.Item.kind >= ItemKind.Trash3) {
                // These kinds run downward from Trash1 to Trash3, so Trash1 maps to index 0.
                sprite = trashSprites[ItemKind.Trash1 - cell.Item.kind];
            } else if (cell.Item.kind == ItemKind.ExtraMovesBomb) {
                // The level is 1-based and clamped at index 0. The fixed 0.65 replaces the scale
                // built above, so dying, bob, highlight, zoom and conveyor factors have no effect
                // on this kind.
                sprite = extraMovesBombSprites[Math.Max(cell.Item.extraMovesBombLevel - 1, 0)];
                scale = 0.65f;
            } else if (cell.Item.kind <= ItemKind.Sticker3 && cell.Item.kind >= ItemKind.Sticker1) {
                if (cell.Item.kind == ItemKind.Sticker1) {
                    // Stickers map to sprite indices 0, 3 and 4.
                    sprite = stickerSprites[0];
                }

                if (cell.Item.kind == ItemKind.Sticker2) {
                    sprite = stickerSprites[3];
                }

                if (cell.Item.kind == ItemKind.Sticker3) {
                    sprite = stickerSprites[4];
                }
            } else if (cell.Item.kind == ItemKind.FlashBomb) {
                sprite = FlashBombBaseSprite;
            } else if (cell.Item.kind <= ItemKind.PaperLU && cell.Item.kind >= ItemKind.PaperRD) {
                // Paper kinds also run downward from PaperLU. They and the random items are sized
                // to the full cell rather than to their sprite.
                sprite = paperSprites[ItemKind.PaperLU - cell.Item.kind];
                cSize = CellSize;
            } else if (cell.Item.kind == ItemKind.Random) {
                sprite = randomItemSprite;
                cSize = CellSize;
            } else if (cell.Item.kind == ItemKind.RandomItemForMatch3Tests) {
                sprite = randomItemForMatch3TestSprite;
                cSize = CellSize;
            } else {
                sprite = GetMarbleSprite(cell.Item.kind);
            }

            if (cSize == Vector2.Zero) {
                // Without a sprite, a 93 by 93 size is used, which still sizes the time bonus
                // overlay.
                cSize = sprite != null ? sprite.Size : new Vector2(93, 93);
            }
            if (cell.BlockedByLock) {
                scale *= cell.ScaleUnderLock;
            }

            // color was white, so it now equals globalColor. It is also returned for the caller's
            // overlays.
            color *= globalColor;
            // A negative scale would flip the sprite, so it is clamped at zero.
            scale = Mathf.Max(scale, 0);
            float scale2 = scale;

            if (sprite != null) {
                Vector2 cSize2 = cSize * scale2;
                Vector2 cPos = center - cSize2 * 0.5f;
                DrawSpriteClipped(cell.Item, sprite, color, cPos, cSize2);

                if (highlight > 0) {
                    // The highlight is a second copy drawn with additive blending at alpha
                    // highlight, after which blending is reset to alpha.
                    RendererWrapper.Current.Blending = Blending.Add;
                    DrawSpriteClipped(cell.Item, sprite, color * Color4.FromFloats(1, 1, 1, highlight), cPos, cSize2);
                    RendererWrapper.Current.Blending = Blending.Alpha;
                }
            }

            if (cell.Item.kind == ItemKind.FlashBomb) {
                // u swings between 0 and 1, phase-shifted per item. The core grows up to 8 units
                // beyond the scaled base size.
                float u = Mathf.Sin((time + cell.Item.TimeOffset) * 5) * 0.5f + 0.5f;
                Vector2 sz = new Vector2(u, u) * 4;
                sprite = FlashBombCoreSprite;
                Vector2 cSize2 = cSize * scale2 + sz * 2;
                Vector2 cPos = center - cSize2 * 0.5f;

                if (highlight > 0) {
                    RendererWrapper.Current.Blending = Blending.Add;
                    DrawSpriteClipped(cell.Item, sprite, color * Color4.FromFloats(1, 1, 1, highlight), cPos, cSize2);
                    RendererWrapper.Current.Blending = Blending.Alpha;
                }

                DrawSpriteClipped(cell.Item, sprite, color, cPos, cSize2);
            }

            // The time bonus overlay covers the same area as the base sprite.
            if (cell.Item.timeBonus) {
                RendererWrapper.Current.DrawSprite(timeBonusSprite, color, center - cSize * scale * 0.5f, cSize * scale);
            }

            if (cell.Item.HasDecorativeItem) {
                DrawDecorativeItem(cell, color);
            }

            if (cell.Item.HasDecorativeLiteItem) {
                DrawDecorativeLiteItem(cell, color);
            }

            if (cell.Item.HasTicketManiaItem) {
                DrawTicketManiaItem(cell, color);
            }

            // Blocker bombs get no turns overlay here.
            if (cell.Item.turnLimit > 0 && cell.Item.kind != ItemKind.BlockerBomb) {
                DrawTurnsOverlay(cell, globalColor, center, scale);
            }
        }
    }
}

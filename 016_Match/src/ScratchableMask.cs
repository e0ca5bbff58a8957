/*
 * Covers an image with a white mask that the player scratches away. A byte grid, one cell per ten
 * pixels, holds each cell's opacity and is copied into a small texture shown on the image. Scratch
 * stamps a round brush along the pointer path and re-uploads only the touched block, while
 * StopScratch ends the stroke. GetRevealedFactor measures how much of a world-space area is
 * cleared.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class ScratchableMask
	{
		/// <summary>
		/// Divides the image's pixel size to get the grid size, so a 400x300 image gives a 40x30
		/// grid.
		/// </summary>
		private const int qualityLevel = 10;
		private const int scratchRadius = 4;
		private IntVector2 mapSize;
		private Texture2D texture;
		private List<List<byte>> map;
		/// <summary>
		/// Last point stamped in the current stroke; null before a stroke's first point and after
		/// StopScratch.
		/// </summary>
		private Vector2? savedPosition;
		private Lime.Image image;

		public ScratchableMask(Lime.Image image)
		{
			this.image = image;
			PrepareTexture();
			this.image.Texture = texture;
		}

		private void PrepareTexture()
		{
			mapSize = new IntVector2(image.Width.Round() / qualityLevel, image.Height.Round() / qualityLevel);
			texture = new Texture2D();
			Color4[] view = new Color4[mapSize.X * mapSize.Y];
			map = new List<List<byte>>();
			for (int r = 0; r < mapSize.Y; r++) {
				var row = new List<byte>();
				for (int c = 0; c < mapSize.X; c++) {
					row.Add(255);
					view[r * mapSize.X + c] = Color4.White;
				}
				map.Add(row);
			}
			texture.LoadImage(view, mapSize.X, mapSize.Y);
		}

		public void StopScratch()
		{
			savedPosition = null;
		}

		public void Scratch(Vector2 position)
		{
			// fix painting too long lines when tapping to large distance
			const float minScratch = 0.25f;
			if (!savedPosition.HasValue || (position - savedPosition.Value).Length > minScratch) {
				if (!savedPosition.HasValue) {
					RemoveMoss(position);
				} else {
					Vector2 distance = position - savedPosition.Value;
					float fullLength = distance.Length;
					int parts = 1;
					float lineLength = fullLength / parts;
					// Picks the fewest equal parts no longer than one unit, so a length of 3.5
					// gives 4 parts of 0.875.
					while (lineLength > 1f) {
						parts ++;
						lineLength = fullLength / parts;
					}
					Vector2 direction = distance.Normalized;
					// Stamps the start of each part; the new end point is stamped as the start of
					// the next segment.
					for (int i = 0; i < parts; i ++) {
						RemoveMoss(savedPosition.Value + 1f * i * direction * lineLength);
					}
				}

				savedPosition = position;
			}
		}
			
		private bool IsInMapRange(int r, int c) => (r >= 0 && c >= 0 && r < mapSize.Y && c < mapSize.X);

		private void RemoveMoss(Vector2 position)
		{
			IntVector2 rc = GlobalXYtoLocalIntXY(position);
			int brushRadius = scratchRadius;
			for (int r = - brushRadius; r < brushRadius; r ++) {
				for (int c = - brushRadius; c < brushRadius; c ++) {
					// Opacity grows with the squared distance from the centre, so r=2, c=0 gives
					// dr 0.5 and a value of 63, and the centre gives 0; the loops span an 8x8
					// block.
					float dr = Mathf.Sqrt(Mathf.Sqr(r) + Mathf.Sqr(c)) / brushRadius;
					byte currentTransparentValue = (byte) (255f * Mathf.Min(Mathf.Sqr(dr), 1f));
					int row = rc.Y + r;
					int col = rc.X + c;
					if (IsInMapRange(row, col)) {
						// Keeping the minimum means repeated strokes never bring cover back.
						map [row] [col] = (byte)Mathf.Min(map[row][col], currentTransparentValue);
					}
				}
			}
					
			IntRectangle affectedRect = CalcRect(rc);
			if (affectedRect.Width > 0 && affectedRect.Height > 0) {
				Color4[] rect = new Color4[affectedRect.Width * affectedRect.Height];
				for (int r = affectedRect.Top; r < affectedRect.Bottom; r ++) {
					for (int c = affectedRect.Left; c < affectedRect.Right; c ++) {
						if (IsInMapRange(r, c)) {
							byte blackLevel = map[r][c];
							// make hard border
							if (blackLevel < 127) blackLevel = 0;
							int rrc = r - affectedRect.Top;
							int rcc = c - affectedRect.Left;
							rect[rrc * affectedRect.Width + rcc] = new Color4(255, 255, 255, blackLevel);
						}
					}
				}
				texture.LoadSubImage(rect, affectedRect.Left, affectedRect.Top, affectedRect.Width, affectedRect.Height);
			}	
		}

		private IntVector2 GlobalXYtoLocalIntXY(Vector2 position)
		{
			// We need to calculate image size in world coordinates due to WidgetContext hierarchy behaviour.
			var imageScale = image.Size * image.Scale;
			// Shifts from the image's pivot to its top-left corner, then divides to get a 0..1
			// fraction scaled to grid cells; results can fall outside the grid.
			Vector2 localRelative = (position - image.CalcPositionInSpaceOf(The.World) + imageScale * image.Pivot) / imageScale;
			int row = (localRelative.Y * mapSize.Y).Round();
			return new IntVector2((localRelative.X * mapSize.X).Round(), row);
		}

		private IntRectangle CalcRect(IntVector2 rc)
		{
			return (new IntRectangle {
				Left = Math.Max(0, rc.X - scratchRadius),
				Top = Math.Max(0, rc.Y - scratchRadius),
				Right = Math.Min(mapSize.X, rc.X + scratchRadius),
				Bottom = Math.Min(mapSize.Y, rc.Y + scratchRadius)
			});
		}

		public float GetRevealedFactor(Vector2 leftTop, Vector2 size)
		{
			var mapLeftTop = GlobalXYtoLocalIntXY(leftTop);
			var mapRightBottom = GlobalXYtoLocalIntXY(leftTop + size);
			var mapDiagonal = (mapLeftTop + mapRightBottom).ToVector2();
			var center = mapDiagonal * 0.5f;
			// Average of the half width and half height in cells; each cell's weight falls to zero
			// at this distance from the centre, so corners add nothing.
			float picRadius = (mapRightBottom.X - mapLeftTop.X + mapRightBottom.Y - mapLeftTop.Y) / 4f;
			float totalAlphaInRectangle = 0;
			float clearedAlphaInRectangle = 0;
			for (int i = mapLeftTop.X; i < mapRightBottom.X; i ++) {
				for (int j = mapLeftTop.Y; j < mapRightBottom.Y; j ++) {
					var point = new Vector2(i, j) - center;
					if (IsInMapRange(j, i)) {
						float dist = point.Length;
						float pointAlpha = Mathf.Max(0, picRadius - dist);
						totalAlphaInRectangle += pointAlpha;
						// Only cells well below the 127 hard-border cutoff count, so partly faded
						// cells are not cleared.
						if (map[j][i] < 64) {
							clearedAlphaInRectangle += pointAlpha;
						}
					}
				}
			}
			return clearedAlphaInRectangle / totalAlphaInRectangle;
		}
	}
}

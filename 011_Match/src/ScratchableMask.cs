/*
 * Implements a scratch-off cover over an Image. The cover is a low-resolution byte map, one cell
 * per 10 image units, that starts fully covered at 255 and is mirrored into the alpha of a white
 * texture. Scratch turns world positions into map cells, stamps a radial brush along the path and
 * uploads only the changed rectangle. GetRevealedFactor measures a weighted share of scratched
 * cells in a region. StopScratch ends a stroke, so the next Scratch starts fresh instead of
 * joining back to the last point.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class ScratchableMask
	{
		/// <summary>
		/// For example, a 300×200 image gives a 30×20 map.
		/// </summary>
		const int qualityLevel = 10;
		/// <summary>
		/// The brush radius is measured in map cells.
		/// </summary>
		const int scratchRadius = 9;
		IntVector2 mapSize;
		Texture2D texture;
		/// <summary>
		/// Indexed as map[row][column]; 255 means fully covered and lower values mean more
		/// scratched.
		/// </summary>
		List<List<byte>> map;
		/// <summary>
		/// The last point of the current stroke, or null between strokes.
		/// </summary>
		Vector2? savedPosition;
		Image image;

		public ScratchableMask(Image image)
		{
			this.image = image;
			PrepareTexture();
			image.Sprite = new Sprite(SpriteData.CreateRectangularFromTexture(texture));
		}

		void PrepareTexture()
		{
			mapSize = new IntVector2(image.Width.Round() / qualityLevel, image.Height.Round() / qualityLevel);
			texture = new Texture2D();

			var imageData = new Color4[mapSize.X * mapSize.Y];

			map = new List<List<byte>>();
			for (var r = 0; r < mapSize.Y; r++) {
				var rowList = new List<byte>();
				for (var c = 0; c < mapSize.X; c++) {
					rowList.Add(255);
					imageData[r * mapSize.X + c] = Color4.White;
				}

				map.Add(rowList);
			}

			// The texture starts opaque white, matching the all-255 map.
			texture.LoadImage(imageData, mapSize.X, mapSize.Y);
		}

		public void StopScratch()
		{
			savedPosition = null;
		}

		public void Scratch(Vector2 position)
		{
			// A move of 0.25 or less is ignored. The first point of a stroke stamps once, and
			// later points stamp along the segment from the saved point.
			if (savedPosition == null || (position - savedPosition.Value).Length > 0.25f) {
				if (savedPosition == null) {
					RemoveMoss(position);
				} else {
					var delta = position - savedPosition.Value;
					var totalDistance = delta.Length;
					var sectionCount = 1;
					var distance = totalDistance / sectionCount;
					// The segment is split into equal steps of at most 2 units. For example, a
					// length of 7 gives 4 steps of 1.75, with stamps at 0, 1.75, 3.5 and 5.25 from
					// the saved point.
					while (distance > 2.0f) {
						sectionCount++;
						distance = totalDistance / sectionCount;
					}
					var normalizedDelta = delta.Normalized;
					for (int i = 0; i < sectionCount; i++) {
						RemoveMoss(savedPosition.Value + i * normalizedDelta * distance);
					}
				}
				savedPosition = position;
			}
		}

		bool IsInMapRange(int r, int c)
		{
			return r >= 0 && c >= 0 && r < mapSize.Y && c < mapSize.X;
		}

		void RemoveMoss(Vector2 position)
		{
			IntVector2 rc = GlobalXYtoLocalIntXY(position);

			// Offsets run from -9 to 8 in each direction. The stamp is 255·min(d², 1), where d is
			// the distance divided by the radius: the centre gets 0, and 3 cells away gives
			// 255·(1/9) ≈ 28.
			for (int r = -scratchRadius; r < scratchRadius; r++) {
				for (int c = -scratchRadius; c < scratchRadius; c++) {
					float distance = (float)Mathf.Sqrt(Mathf.Sqr(r) + Mathf.Sqr(c)) / scratchRadius;
					byte value = (byte)(255 * Mathf.Min(Mathf.Sqr(distance), 1));
					var rr = rc.Y + r;
					var cc = rc.X + c;
					if (IsInMapRange(rr, cc)) {
						// Taking the minimum means a scratch only ever uncovers and never restores
						// coverage.
						map[rr][cc] = (byte)Mathf.Min(map[rr][cc], value);
					}
				}
			}

			// The upload rectangle is clamped to the map and covers the same span as the brush
			// loop.
			var rect = CalcRect(rc);

			if (rect.Width > 0 && rect.Height > 0) {
				var imageData = new Color4[rect.Width * rect.Height];
				for (int r = rect.Top; r < rect.Bottom; r++) {
					for (int c = rect.Left; c < rect.Right; c++) {
						if (IsInMapRange(r, c)) {
							var value = map[r][c];
							// Values below 0x7f are drawn fully transparent, which gives a hard
							// edge; cells at 0x7f or above keep their value as alpha.
							if (value < 0x7f) {
								value = 0;
							}
							var rr = r - rect.Top;
							var cc = c - rect.Left;
							imageData[rr * rect.Width + cc] = new Color4(255, 255, 255, value);
						}
					}
				}
				// The upload happens only once a platform texture exists; the map is updated
				// either way.
				if (texture.GetPlatformTexture() != null)
					texture.LoadSubImage(imageData, rect.Left, rect.Top, rect.Width, rect.Height);
			}
		}

		IntVector2 GlobalXYtoLocalIntXY(Vector2 position)
		{
			Vector2 scaledSize = image.Size * image.Scale;
			// The world point is shifted by the image's world position and its pivot, then divided
			// by the scaled size, giving a fraction of the image. With pivot 0.5, the image centre
			// maps to 0.5, which is cell mapSize/2.
			var relPositionA = (position - image.CalcPositionInSpaceOf(The.World) + scaledSize * image.Pivot) / scaledSize;
			var relY = (relPositionA.Y * mapSize.Y).Round();
			var relX = (relPositionA.X * mapSize.X).Round();
			return new IntVector2(relX, relY);
		}

		IntRectangle CalcRect(IntVector2 rc)
		{
			return new IntRectangle {
				Left = Math.Max(0, rc.X - scratchRadius),
				Top = Math.Max(0, rc.Y - scratchRadius),
				Right = Math.Min(mapSize.X, rc.X + scratchRadius),
				Bottom = Math.Min(mapSize.Y, rc.Y + scratchRadius),
			};
		}

		public float GetRevealedFactor(Vector2 leftTop, Vector2 size)
		{
			var local1 = GlobalXYtoLocalIntXY(leftTop);
			var local2 = GlobalXYtoLocalIntXY(leftTop + size);
			Vector2 localSum = (local1 + local2).ToVector2();
			Vector2 safeCenter = localSum*0.5f;
			// The radius is a quarter of width plus height in cells, the average half-extent.
			// Weights fall linearly to 0 at that radius, so the region's corners count for
			// nothing.
			float safeRadius = (local2.X - local1.X + local2.Y - local1.Y)/4f;
			float value = 0.0f;
			float weightSum = 0.0f;
			const byte revealBorder = 64;
			for (int x = local1.X; x < local2.X; x++) {
				for (int y = local1.Y; y < local2.Y; y++) {
					Vector2 pos = new Vector2(x, y) - safeCenter;
					if (IsInMapRange(y, x)) {
						float distance = pos.Length;
						float localWeight = Mathf.Max(0f, safeRadius - distance);
						weightSum += localWeight;
						// A cell counts as revealed only below 64, which is stricter than the 0x7f
						// threshold used for drawing.
						if (map[y][x] < revealBorder) {
							value += localWeight;
						}
					}
				}
			}
			// The result is the weighted share of revealed cells, from 0 to 1.
			return value/weightSum;
		}
	}
}

using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Map background drawn as a grid of cells. CellMask has one char per cell, row by row:
	/// '#' drawn, '.' drawn through MaskSprite, ' ' not drawn; a null mask draws every cell through MaskSprite.
	/// </summary>
	public class Grid
	{
		readonly IntVector2 size;
		readonly float[] cols, rows;
		readonly (ISprite Sprite, Vector2 UV0, Vector2 UV1)[] cells;
		public ISprite MaskSprite;
		public string CellMask;

		public Grid(IntVector2 size)
		{
			this.size = size;
			cols = new float[size.X + 1];
			rows = new float[size.Y + 1];
			cells = new (ISprite, Vector2, Vector2)[size.X * size.Y];
		}

		public void SetColumnPosition(int i, float x) => cols[i] = x;
		public void SetRowPosition(int i, float y) => rows[i] = y;
		public void SetupCell(int x, int y, ISprite sprite, Vector2 uv0, Vector2 uv1) => cells[y * size.X + x] = (sprite, uv0, uv1);

		public void Draw(Vector2 min, Vector2 max, Color4 color)
		{
			var end = new Vector2(cols[size.X], rows[size.Y]);
			for (int y = 0; y < size.Y; y++) {
				for (int x = 0; x < size.X; x++) {
					var i = y * size.X + x;
					var c = At(CellMask, i);
					var a = new Vector2(cols[x], rows[y]);
					var b = new Vector2(cols[x + 1], rows[y + 1]);
					var cell = cells[i];
					if (c == ' ' || cell.Sprite == null || b.X < min.X || b.Y < min.Y || a.X > max.X || a.Y > max.Y) {
						continue;
					}
					if (c == '#' || MaskSprite == null) {
						Renderer.DrawSprite(cell.Sprite.AtlasTexture, color, a, b - a, cell.UV0, cell.UV1);
						continue;
					}
					var v = new Vertex[4];
					for (int k = 0; k < 4; k++) {
						var p = new Vector2(k == 1 || k == 2 ? b.X : a.X, k < 2 ? a.Y : b.Y);
						var t = new Vector2(k == 1 || k == 2 ? 1 : 0, k < 2 ? 0 : 1);
						v[k] = new Vertex { Pos = p, Color = color, UV1 = cell.UV0 + (cell.UV1 - cell.UV0) * t, UV2 = p / end };
					}
					Renderer.DrawTriangleFan(cell.Sprite.AtlasTexture, MaskSprite.AtlasTexture, v, 4);
				}
			}
		}

		static char At(string mask, int i) => mask == null || i >= mask.Length ? '.' : mask[i];

		/// <summary>The city's mask for a key building count has no text form outside a GridMask component.</summary>
		public static string GetMask(City city, int keyBuilding) => null;

		public static string InverseMask(string mask) => mask == null ? null : new string(mask.Select(c => c == '#' ? ' ' : c == ' ' ? '#' : c).ToArray());

		/// <summary>Per cell, the more visible of the two.</summary>
		public static string MergeMasks(string a, string b)
		{
			if (a == null && b == null) {
				return null;
			}
			return new string(Enumerable.Range(0, System.Math.Max(a?.Length ?? 0, b?.Length ?? 0)).Select(i => {
				var x = At(a, i);
				var y = At(b, i);
				return x == '#' || y == '#' ? '#' : x == '.' || y == '.' ? '.' : ' ';
			}).ToArray());
		}
	}
}

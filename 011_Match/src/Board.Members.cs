using Match.BoardItems;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public partial class Board
	{
		public IEnumerable<IntVector2> EnumerateCellPositions(CellPositionChecker checkFunc) => SpecificCellPositions(checkFunc);

		public ITexture GetCornerstoneTexture() => GetCornerstoneSprite().AtlasTexture;

		public Frame BoardFrame => hdl;

		protected Frame Blueprints => BoardAnimsFrame;

		struct BakingMoldQuad
		{
			public IntVector2 pos;
			public Vector2 position;
			public Color4 color;
			public BakingMoldRemovalEffect removalEffect;
		}

		struct BigFishSprites
		{
			public ISprite[] sprites;
		}

		/// <summary>
		/// Mold cells take the tile of their mask of neighbours in the same mold (left 1, up 2, right 4,
		/// down 8); the tile set 1 is the part drawn over the items.
		/// </summary>
		void RenderBakingMolds(Color4 color, bool renderOverItem)
		{
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					var mold = cells[x, y]?.BakingMold;
					if (mold == null)
						continue;
					int mask = 0, bit = 1;
					foreach (var d in new[] { IntVector2.Left, IntVector2.Up, IntVector2.Right, IntVector2.Down }) {
						var n = new IntVector2(x, y) + d;
						if (IsValidCell(n) && cells[n.X, n.Y]?.BakingMold == mold)
							mask |= bit;
						bit <<= 1;
					}
					var sprite = bakingMoldTiles[mask, renderOverItem ? 1 : 0];
					var quad = new BakingMoldQuad { pos = new IntVector2(x, y), position = new Vector2(x, y), color = color, removalEffect = mold.RemovalEffect };
					if (sprite != null)
						DrawMoldTriangle(sprite, !renderOverItem, ref quad);
				}
			}
		}

		/// <summary>
		/// One draw from the allowed items (a kind listed twice is twice as likely), weighted by
		/// overrideWeights when given; kinds without a weight there are skipped unless none has one.
		/// </summary>
		public ItemKind RandomMarbleKind(Dictionary<ItemKind, int> overrideWeights, List<ItemKind> allowedItemsReweightedByHelper)
		{
			var items = allowedItemsReweightedByHelper;
			int Weight(ItemKind k) => overrideWeights == null ? 1 : overrideWeights.GetValueOrDefault(k);
			int total = 0;
			foreach (var k in items)
				total += Weight(k);
			if (total <= 0)
				return items[Toolbox.LogicRng.Next(items.Count)];
			int r = Toolbox.LogicRng.Next(total);
			foreach (var k in items) {
				r -= Weight(k);
				if (r < 0)
					return k;
			}
			return items[0];
		}
	}
}

/*
 * Stores water cells as a count followed by X and Y for each cell, and reads them back through a
 * lazy iterator.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BoardItems
{
	public static class WaterEncoder
	{
		public static string Encode(Board board)
		{
			var lst = board.SpecificCells(c => c != null && c.IsWater).Select(c => c.Position).ToList();
			return Encode(lst);
		}

		public static string Encode(List<IntVector2> positions)
		{
			BitStream bits = new BitStream(0);
			bits.WriteDimension(positions.Count);
			foreach (var pos in positions) {
				bits.WriteDimension(pos.X);
				bits.WriteDimension(pos.Y);
			}
			return (bits.GetBytes()).ToBase64Sensible();
		}

		/// <summary>
		/// Only sets IsWater on the listed cells; other cells keep their current flag.
		/// </summary>
		public static void Decode(string data, Board board)
		{
			foreach (var pos in Decode(data)) {
				board.GetCell(pos).IsWater = true;
			}
		}

		/// <summary>
		/// Bits are read only as the caller enumerates.
		/// </summary>
		public static IEnumerable<IntVector2> Decode(string data)
		{
			var bits = new BitStream(data.FromBase64Sensible());
			int size = bits.ReadDimension();
			for (int i = 0; i < size; i++) {
				int x = bits.ReadDimension();
				int y = bits.ReadDimension();
				yield return new IntVector2(x, y);
			}
		}
	}
}

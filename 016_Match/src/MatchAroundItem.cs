/*
 * Describes a multi-level element that covers a rectangle of cells, with its current level, level
 * count and visual.
 */
using System.Collections.Generic;
using Lime;
using Welnovo;

namespace Match
{
	public class MatchAroundItem
	{
		public IntVector2 CellMin;
		public IntVector2 CellMax;
		public int Level;
		public int NumLevels;
		public Widget Visual;

		/// <summary>
		/// Shallow copy; Visual stays shared with the original.
		/// </summary>
		public MatchAroundItem Clone()
		{
			return (MatchAroundItem) MemberwiseClone();
		}

		/// <summary>
		/// Yields the inclusive rectangle column by column.
		/// </summary>
		public IEnumerable<IntVector2> Cells()
		{
			for (int x = CellMin.X; x <= CellMax.X; x++)
			for (int y = CellMin.Y; y <= CellMax.Y; y++)
			{
				yield return new IntVector2(x, y);
			}
		}
	}
}

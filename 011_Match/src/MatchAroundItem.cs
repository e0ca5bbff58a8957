/*
 * Describes a grid item covering an inclusive rectangle of cells, with a Level out of NumLevels
 * and a widget.
 */
using System.Collections.Generic;
using Lime;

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
		/// A shallow copy, so Visual is shared.
		/// </summary>
		public MatchAroundItem Clone()
		{
			return (MatchAroundItem)MemberwiseClone ();
		}

		/// <summary>
		/// Inclusive, column by column; yields nothing if min exceeds max.
		/// </summary>
		public IEnumerable<IntVector2> Cells()
		{
			for (int x = CellMin.X; x <= CellMax.X; x++)
			{
				for (int y = CellMin.Y; y <= CellMax.Y; y++)
				{
					yield return new IntVector2(x, y);
				}
			}
		}
	}
}

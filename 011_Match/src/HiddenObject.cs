/*
 * Holds one hidden object on the cell grid: its type, rotation, collected flag, the inclusive
 * rectangle of cells it covers and its widget.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
    public class HiddenObject
    {
				public bool RenderAboveItems;
		public string Id;
		public HiddenObjectType Type;
		public bool Rotated;
		public bool Collected;
		public IntVector2 SizeUnrotated;
		public IntVector2 CellMin;
		public IntVector2 CellMax;
		public Widget Visual;

		/// <summary>
		/// A shallow copy, so Visual is shared with the original.
		/// </summary>
		public HiddenObject Clone()
		{
			return (HiddenObject)MemberwiseClone();
		}

		/// <summary>
		/// Walks the inclusive rectangle column by column: (1,2)–(2,3) yields (1,2), (1,3), (2,2),
		/// (2,3).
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

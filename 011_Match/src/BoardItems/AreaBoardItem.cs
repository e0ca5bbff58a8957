/*
 * Describes a rectangular board item by its inclusive min and max cells plus its widget, and
 * enumerates every cell it covers.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BoardItems
{
	public abstract class AreaBoardItem
	{
		public IntVector2 CellMin;
		public IntVector2 CellMax;
		public Widget Visual;
		public IEnumerable<IntVector2> Cells()
		{
			for (var x = CellMin.X; x <= CellMax.X; x++)
			{
				for (var y = CellMin.Y; y <= CellMax.Y; y++)
				{
					yield return new IntVector2(x, y);
				}
			}
		}
	}
}

using System.Collections.Generic;
using Lime;

namespace Match
{
	public partial class Board
	{
		public IEnumerable<IntVector2> EnumerateCellPositions(CellPositionChecker checkFunc) => SpecificCellPositions(checkFunc);

		public ITexture GetCornerstoneTexture() => GetCornerstoneSprite().AtlasTexture;
	}
}

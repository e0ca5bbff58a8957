/*
 * Declares nested helper types for Board: sprite and mold-removal data holders, wall detection
 * modes, and callback signatures that test cells or positions or receive a matched rectangle's
 * corners.
 */
using Lime;
using Yuzu;
using BindingFlags = System.Reflection.BindingFlags;
using TravelMatch.Types;
using TravelMatch;

namespace Match
{
	public partial class Board
	{
		private struct SpriteGroup
		{
			public ISprite[] sprites;
			public Board board;
		}

		private struct MoldRemovalInfo
		{
			public Vector2 position;
			public Color4 color;
			public BakingMoldRemovalEffect removalEffect;
			public IntVector2 pos;
		}

		public enum WallDetectionMode
		{
			Default,
			OnlyBreakable,
			OnlyUnbreakable,
			All
		}

		public delegate bool CellChecker(Cell cell);

		public delegate bool CellPositionChecker(IntVector2 pos);

		public delegate void MatchCallback(IntVector2 lt, IntVector2 rb);
	}
}

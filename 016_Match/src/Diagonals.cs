using System;

namespace Match
{
	/// <summary>
	/// Diagonals are set of diagonal directions
	/// </summary>
	[Flags]
	public enum Diagonals
	{
		/// <summary>
		/// Each direction is a distinct bit, so several can be combined in one value and tested
		/// with a bitwise AND.
		/// </summary>
		None = 0,
		LeftTop = 1,
		RightTop = 2,
		RightBottom = 4,
		LeftBottom = 8,
	}
}

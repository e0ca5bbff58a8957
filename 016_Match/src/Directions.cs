using System;

namespace Match
{
	/// <summary>
	/// Directions is a set of Direction
	/// </summary>
	[Flags]
	public enum Directions
	{
		/// <summary>
		/// Each direction is a single bit, so sides can be combined with OR.
		/// </summary>
		None = 0,
		Left = 1,
		Up = 2,
		Right = 4,
		Down = 8,
	}
}

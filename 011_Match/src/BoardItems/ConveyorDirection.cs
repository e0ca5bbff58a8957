/*
 * Direction bit flags where diagonals combine two bits, so UpLeft is 1 | 4 = 5.
 */
using System;

namespace Match.BoardItems
{
	[Flags]
	public enum ConveyorDirection
	{
		Undefined = 0,
		Up = 1,
		Down = 2,
		Left = 4,
		Right = 8,

		UpLeft = Up | Left,
		UpRight = Up | Right,

		DownLeft = Down | Left,
		DownRight = Down | Right,
	}
}

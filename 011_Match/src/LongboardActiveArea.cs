using System;
using Lime;


namespace Match
{
	/// <summary>
	/// A span of a longboard between First and Last inclusive, with flags telling which sides join
	/// neighbouring areas.
	/// </summary>
	public class LongboardActiveArea
	{
		public readonly LongboardDirection Direction;
		/// <summary>
		/// Index of the first element of the Longboard which is not blocked.
		/// </summary>
		public int First;
		/// <summary>
		/// Index of the last element of the Longboard which is not blocked.
		/// </summary>
		public int Last;
		public bool IsLeftConnected;
		public bool IsTopConnected;
		public bool IsRightConnected;
		public bool IsBottomConnected;

		public LongboardActiveArea(LongboardDirection direction, int first, int last)
		{
			Direction = direction;
			First = first;
			Last = last;
		}

		/// <summary>
		/// Copies every field, connection flags included, so the copy can be edited without
		/// touching the original.
		/// </summary>
		public LongboardActiveArea(LongboardActiveArea other)
		{
			Direction = other.Direction;
			First = other.First;
			Last = other.Last;
			IsLeftConnected = other.IsLeftConnected;
			IsTopConnected = other.IsTopConnected;
			IsRightConnected = other.IsRightConnected;
			IsBottomConnected = other.IsBottomConnected;
		}
	}
}

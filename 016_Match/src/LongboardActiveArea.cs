/*
 * Holds a fixed direction, an adjustable First/Last span and four side-connection flags.
 */
using Lime;

namespace Match
{
	public class LongboardActiveArea
	{
		public readonly LongboardDirection Direction;
		public int First;
		public int Last;

		/// <summary>
		/// The constructor leaves these flags false, so any connection must be set afterwards.
		/// </summary>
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
	}
}

/*
 * Holds a pair of inclusive integer bounds in either order, and parses it from comma-separated
 * text.
 */
using System;
using Lime;

namespace Match
{
	public class IntRange
	{
		public int LeftBound;
		public int RightBound;

		/// <summary>
		/// The bounds are not ordered, so Length is negative when RightBound is below LeftBound:
		/// (5, 2) gives -3.
		/// </summary>
		public int Length { get { return RightBound - LeftBound; } }

		public IntRange(int leftBound, int rightBound)
		{
			LeftBound = leftBound;
			RightBound = rightBound;
		}
		public IntRange()
		{
			LeftBound = 0;
			RightBound = 0;
		}
		public bool InRange(double value)
		{
			// Accepts either order of bounds, and both ends are inclusive, so (5, 2) contains 2,
			// 3.5 and 5.
			return LeftBound <= value && value <= RightBound || RightBound <= value && value <= LeftBound;
		}
		public static bool TryParse(string strValue, out IntRange value)
		{
			// Needs at least two parts and ignores any after the second, so "1, 2, 3" parses as
			// (1, 2).
			var parts = strValue.Split(',');
			if (parts.Length < 2) {
				value = null;
				return false;
			}
			int leftBound;
			if (!int.TryParse(parts[0].Trim(), out leftBound)) {
				value = null;
				return false;
			}
			int rightBound;
			if (!int.TryParse(parts[1].Trim(), out rightBound)) {
				value = null;
				return false;
			}
			value = new IntRange(leftBound, rightBound);
			return true;
		}

		public static bool TryParseWithOptionalRightBound(string value, out IntRange result)
		{
			result = null;
			var numbers = value.SplitTrim(',');
			int leftBound = 0;
			// A single number leaves the right bound at int.MaxValue, so "5" gives (5,
			// int.MaxValue); three or more numbers fail.
			int rightBound = int.MaxValue;
			if (numbers.Length < 1 || numbers.Length > 2) {
				return false;
			}
			if (numbers.Length >= 1 && !int.TryParse(numbers[0], out leftBound)) {
				return false;
			}
			if (numbers.Length == 2 && !int.TryParse(numbers[1], out rightBound)) {
				return false;
			}

			result = new IntRange(leftBound, rightBound);
			return true;
		}

		public override string ToString()
		{
			return string.Format("{0}, {1}", LeftBound, RightBound);
		}
	}
}

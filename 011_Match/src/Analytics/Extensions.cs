/*
 * Clamps integers, brightens or darkens colours, and defines exceptions for a statistics key
 * mismatch and a level hash mismatch.
 */
using System;
using System.Drawing;

namespace Match.Analytics
{
	public static class Extensions
	{
		public static int Restrict(this int number, int min, int max)
		{
			// Min is checked first, so if min exceeds max, any input below min returns min.
			if (number < min)
				return min;
			else if (number > max)
				return max;
			return number;
		}

		public static Color Highlight(this Color color, int value)
		{
			// Adds value to each channel and clamps it to 0..255 while keeping alpha, so R 250
			// plus 20 gives 255, and a negative value darkens.
			int R = (color.R + value).Restrict(min: 0, max: 255);
			int G = (color.G + value).Restrict(min: 0, max: 255);
			int B = (color.B + value).Restrict(min: 0, max: 255);
			return Color.FromArgb(color.A, R, G, B);
		}
	}

    public class StatisticsKeyFailException : Exception
    {
        public StatisticsKeyFailException() :
            base("Statistics key mismatch") { }
    }

	/// <summary>
	/// Throws If level changed (level's "Hash" not equal local "Hash")
	/// </summary>
    public class LevelHashFailException : Exception
    {
        public LevelHashFailException() :
            base("Level hash mismatch") { }
    }
}

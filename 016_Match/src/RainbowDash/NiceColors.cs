/*
 * Provides three cyclic palettes of twelve colors each, built from two intensity levels plus a
 * full channel. The channels are rotated through red, yellow, green, cyan, blue and magenta hues.
 */
using Lime;

namespace RainbowDash
{
	class NiceColors
	{
		static readonly Color4[] baseColors = MakeColors(204, 153);
		static readonly Color4[] accentColors = MakeColors(178, 102);
		static readonly Color4[] darkTextColors = MakeColors(30, 20, 0.3f);
		public static readonly Color4 DarkerGray = new Color4(32, 32, 32);

		/// <summary>
		/// All three levels are scaled by darken and truncated to bytes: with darken 0.3, the
		/// values 30, 20 and 255 become 9, 6 and 76.
		/// </summary>
		private static Color4[] MakeColors(byte i0, byte i1, float darken = 1f)
		{
			i0 = (byte)(darken * i0);
			i1 = (byte)(darken * i1);
			var a = (byte)(darken * 255);
			return new[] {
				new Color4(a, i1, i1),
				new Color4(a, i0, i1),
				new Color4(a, a, i1),
				new Color4(i0, a, i1),
				new Color4(i1, a, i1),
				new Color4(i1, a, i0),
				new Color4(i1, a, a),
				new Color4(i1, i0, a),
				new Color4(i1, i1, a),
				new Color4(i0, i1, a),
				new Color4(a, i1, a),
				new Color4(a, i1, i0),
			};
		}

		public static Color4 BasicColor(int i)
		{
			// The index wraps modulo 12, so 13 picks entry 1. A negative index leaves a negative
			// remainder and throws.
			return baseColors[i % baseColors.Length];
		}

		public static Color4 AccentColor(int i)
		{
			return accentColors[i % accentColors.Length];
		}

		public static Color4 DarkTextColor(int i)
		{
			return darkTextColors[i % darkTextColors.Length];
		}
	}

}

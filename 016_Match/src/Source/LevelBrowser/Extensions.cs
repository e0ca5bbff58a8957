/*
 * Integer clamping, and a colour brightener built on it.
 */
namespace Match.Source.LevelBrowser
{
    using System.Drawing;

    public static class Extensions
    {
        public static int Restrict(this int number, int min, int max)
        {
            if (number < min) return min;
            if (number > max) return max;

            return number;
        }

        /// <summary>
        /// Adds value to each RGB channel and clamps the result to 0–255, keeping alpha. Adding 20
        /// to (200, 10, 250) gives (220, 30, 255), and a negative value darkens the colour.
        /// </summary>
        public static Color Highlight(this Color color, int value)
        {
            int r = (color.R + value).Restrict(0, 255);
            int g = (color.G + value).Restrict(0, 255);
            int b = (color.B + value).Restrict(0, 255);

            return Color.FromArgb(color.A, r, g, b);
        }
    }
}

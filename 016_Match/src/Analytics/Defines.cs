/*
 * Supplies a clamp for ints, a color-shifting helper built on it, two exceptions with fixed
 * messages for key and hash mismatches, and single-use property attributes that carry a string, or
 * nothing for the median marker.
 */
namespace Match.Analytics {
    public static class Extensions {
        /// <summary>
        /// Checks min before max, so if min exceeds max, numbers below min give min and all others
        /// give max; for example 300 in 0..255 gives 255.
        /// </summary>
        public static int Restrict(this int number, int min, int max) {
            if (number < min) {
                return min;
            }
            if (number > max) {
                return max;
            }
            return number;
        }

        /// <summary>
        /// Adds value to each of R, G and B and clamps to 0..255, keeping alpha; a negative value
        /// darkens, and R 250 plus 10 becomes 255.
        /// </summary>
        public static System.Drawing.Color Highlight(this System.Drawing.Color color, int value) {
            var r = Restrict(color.R + value, 0, 255);
            var g = Restrict(color.G + value, 0, 255);
            var b = Restrict(color.B + value, 0, 255);
            return System.Drawing.Color.FromArgb(color.A, r, g, b);
        }
    }

    public class StatisticsKeyFailException : System.Exception {
        public StatisticsKeyFailException() 
            : base("Statistics key mismatch") {
        }
    }

    public class LevelHashFailException : System.Exception {
        public LevelHashFailException() 
            : base("Level hash mismatch") {
        }
    }

    /// <summary>
    /// AllowMultiple is false, so a property can carry at most one attribute of each of these
    /// kinds.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class GoalAttribute : System.Attribute {
        public string Value { get; private set; }

        public GoalAttribute(string value) {
            Value = value;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class TableColumnAttribute : System.Attribute {
        public string Name { get; private set; }

        public TableColumnAttribute(string columnName) {
            Name = columnName;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class TsvAttribute : System.Attribute {
        public string Name { get; private set; }

        public TsvAttribute(string columnName) {
            Name = columnName;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class MedianAttribute : System.Attribute {
        public MedianAttribute() {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class MedianTextAttribute : System.Attribute {
        public string Text { get; private set; }

        public MedianTextAttribute(string text) {
            Text = text;
        }
    }
}

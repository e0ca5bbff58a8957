/*
 * Compares two newline-separated board descriptions while ignoring line order in their tail.
 * IsEqual drops lines that start with a blockList entry, then runs each side through
 * SortedStrings. SortedStrings rewrites WrappedCandy lines through ReorganizeExtra, keeps every
 * line before the second line starting with " -" in order, and sorts that line and all later ones
 * case-insensitively. The two normalized arrays are then compared line by line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.GameScreenHighlights;

namespace Match.ScreensAndDialogs.GameScreen

{
    public static class BoardStringComparer 
    {
        /// <summary>
        /// IsEqual drops lines starting with any entry here before comparing, so they never cause a
        /// mismatch; SortedStrings does not filter them itself.
        /// </summary>
        private static List<string> blockList = new List<string> { "Extra: Tornado" };

        public static bool IsEqual(string lhs, string rhs)
        {
            var lhsStrings = lhs.Split('\n').Where(s => !blockList.Any(s.StartsWith)).ToArray();
            var rhsStrings = rhs.Split('\n').Where(s => !blockList.Any(s.StartsWith)).ToArray();
            var sortedLhsStrings = SortedStrings(lhsStrings);
            var sortedRhsStrings = SortedStrings(rhsStrings);
            if (sortedLhsStrings.Length != sortedRhsStrings.Length)
            {
                return false;
            }

            for (var i = 0; i < sortedLhsStrings.Length; ++i)
            {
                // String Equals is ordinal and case-sensitive, so the case-insensitive sort only
                // decides where a line sits, not whether two lines match.
                if (!sortedLhsStrings[i].Equals(sortedRhsStrings[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public static string[] SortedStrings(string[] s)
        {
            // An empty array comes back as the same instance.
            if (s.Length == 0)
            {
                return s;
            }

            var simpleBlock = new List<string>();
            bool isExtraPart = false;
            var extraBlock = new List<string>();
            var extraBlockStartToken = " -";
            int totalSimpleParts = 0;
            for (var i = 0; i < s.Length; i++)
            {
                var ss = ReorganizeExtra(s[i]);
                // The first " -" line only raises totalSimpleParts to 1 and stays in simpleBlock.
                // The second switches isExtraPart on for good, so it and every later line go to
                // extraBlock. Example: a, " -x", b, " -y", c gives simple a, " -x", b and extra "
                // -y", c. The test reads the raw s[i], not the rewritten ss.
                if (isExtraPart || s[i].StartsWith(extraBlockStartToken))
                {
                    if (totalSimpleParts == 1)
                    {
                        isExtraPart = true;
                        extraBlock.Add(ss);
                    }
                    else
                        totalSimpleParts++;
                }

                if (!isExtraPart)
                {
                    simpleBlock.Add(ss);
                }
            }

            var sortedExtraBlock = extraBlock.OrderBy((i1) => i1, StringComparer.OrdinalIgnoreCase);
            simpleBlock.AddRange(sortedExtraBlock);
            return simpleBlock.ToArray();
        }

        private static string ReorganizeExtra(string s)
        {
            if (s.StartsWith("WrappedCandy: "))
            {
                // Only the text after the prefix is passed to TryDecode, and its result replaces
                // the whole line, prefix included.
                return WrappedCandyMechanic.TryDecode(s.Substring("WrappedCandy: ".Length));
            }

            return s;
        }
    }
}

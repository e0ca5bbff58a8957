/*
 * Extension helper that returns the median of a float sequence after sorting a copy of it.
 */
using System.Linq;
using System.Collections.Generic;

namespace Match
{
	internal static class Ext
	{
		public static float Median(this IEnumerable<float> values)
		{
			// Sorting into a new list leaves the caller's sequence untouched.
			var list = values.OrderBy(f => f).ToList();
			if (list.Count == 0)
			{
				// An empty input yields 0 rather than throwing.
				return 0;
			}
			else if (list.Count == 1)
			{
				return list[0];
			}
			else if (list.Count % 2 == 1)
			{
				return list[list.Count / 2];
			}
			else
			{
				// For {4,1,3,2}: sorted 1,2,3,4, Count 4, so indices 2 and 1 give (3+2)/2 = 2.5.
				return (list[list.Count / 2] + list[list.Count / 2 - 1]) / 2;
			}
		}
	}
}

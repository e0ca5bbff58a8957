/*
 * Runs the marker whose numeric id is the largest one not above a given count, and does not rerun
 * it when the choice stays the same.
 */
using Lime;
using System;
using System.Linq;

namespace Match.BuildYourIsland.Animations
{
	public class CountAnimation : BasicAnimation
	{
		private int? count;
		private int[] ranges;
		public int Count => count.Value;

		public CountAnimation(Animation animation) : base(animation)
		{
			ranges = animation.Markers.Select(m => int.Parse(m.Id)).OrderBy(c => c).ToArray();
		}

		public void Set(int count)
		{
			var last = ranges.Last();
			foreach (var x in ranges)
			{
				// For markers 0, 5 and 10: a count of 7 stops at 10 and picks 5, a count of 12
				// keeps 10, and a count of -3 is clamped to index 0 and picks 0.
				if (x > count)
				{
					var prevIndex = (ranges.IndexOf(x) - 1).Max(0);
					last = ranges[prevIndex];
					break;
				}
			}
			if (this.count != last)
			{
				this.count = last;
				animation.Run(last.ToString());
			}
		}
	}

}

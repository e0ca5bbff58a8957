/*
 * Describes a matched run of same-colored cells as an inclusive rectangle from lt to rb, and
 * collects such runs into groups. A sequence enumerates its cells column by column. A group
 * reports overlap with a candidate when any of its members overlaps it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class MatchSequence : IEnumerable<IntVector2>
	{
		// Left col & top row (inclusive)
		public IntVector2 lt;
		// Right col & bot row (inclusive)
		public IntVector2 rb;
		// The point of swipe 
		public IntVector2 swapPoint;
		// Sequence color
		public int color;
		// Is sequence already extened by bonus
		public bool bonusSpawned;

		public MatchSequence(IntVector2 lt, IntVector2 rb, int color)
		{
			this.lt = lt;
			this.rb = rb;
			this.color = color;
			swapPoint = Board.InvalidCell;
		}
			
		/// <summary>
		/// Cell count of the rectangle: lt (2,3) and rb (4,3) give 3 × 1 = 3.
		/// </summary>
		public int Length { get { return (rb.X - lt.X + 1) * (rb.Y - lt.Y + 1); } }
		/// <summary>
		/// A single cell also counts as horizontal.
		/// </summary>
		public bool Horizontal { get { return lt.Y == rb.Y; } }
		public bool Valid { get { return lt.X <= rb.X && lt.Y <= rb.Y; } }

		public bool Intersects(MatchSequence other)
		{
			return
				lt.X <= other.rb.X &&
				rb.X >= other.lt.X &&
				lt.Y <= other.rb.Y &&
				rb.Y >= other.lt.Y;
		}

		public IntVector2 IntersectionPoint(MatchSequence other)
		{
			// Top-left corner of the overlap, meaningful only when Intersects holds: row
			// (1,2)-(3,2) and column (2,0)-(2,4) give (2,2).
			return new IntVector2(Math.Max(lt.X, other.lt.X), Math.Max(lt.Y, other.lt.Y));
		}

		public IEnumerator<IntVector2> GetEnumerator()
		{
			for (int x = lt.X; x <= rb.X; x++) {
				for (int y = lt.Y; y <= rb.Y; y++) {
					yield return new IntVector2(x, y);
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

	}

	public class MatchGroup : List<MatchSequence>
	{
		public int BreakScore;

		public bool Intersects(MatchSequence sequence)
		{
			foreach (var sequence2 in this) {
				if (sequence2.Intersects(sequence)) {
					return true;
				}
			}
			return false;
		}
	}
}

/*
 * Groups match sequences with a break score and reports whether any member intersects a given
 * sequence.
 */
using System.Collections.Generic;

namespace Match
{
	public class MatchGroup : List<MatchSequence>
	{
		public int BreakScore;

		public bool Intersects(MatchSequence sequence)
		{
			foreach (var s in this) {
				if (s.Intersects(sequence)) {
					return true;
				}
			}
			return false;
		}
	}
}

/*
 * Holds a walker route as ordered grid cells plus its walkers; HalvesMode reflects any half
 * walker.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BoardItems
{
	public class WalkerPath
	{
		public List<IntVector2> Cells;
		public List<Walker> Walkers;
		public bool HalvesMode => Walkers.Any(w => w.IsHalf);
		public PathRenderOptions? LockedRenderOptions = null;
		public int GoalId;
	}
}

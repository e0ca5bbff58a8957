using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public static partial class Toolbox
	{
		/// <summary>The behaviour components that the world's node tree updates each frame (debug overlays count them).</summary>
		public static IEnumerable<BehaviorComponent> EnumerateUpdates() =>
			The.World.Descendants.SelectMany(n => n.Components.OfType<BehaviorComponent>());

		public static int Floor(this float v) => (int)System.Math.Floor(v);
	}
}

/*
 * An island area identified by id, exposing its root widget, its background widget and its
 * UnlockAnimation.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public interface IArea : IEquitableById
	{
		Widget Root { get; }
		Widget BackgroundRoot { get; }
		UnlockAnimation UnlockAni { get; }
	}
}

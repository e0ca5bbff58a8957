/*
 * A side panel slot that exposes its Selection animation.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public interface ISelectableSlot
	{
		Selection SelectionAni { get; }
	}
}

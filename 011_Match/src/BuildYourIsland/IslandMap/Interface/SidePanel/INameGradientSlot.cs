/*
 * A side panel slot that returns the widget showing its gradient name.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public interface INameGradientSlot
	{
		Widget GetGradientNameWidget();
	}
}

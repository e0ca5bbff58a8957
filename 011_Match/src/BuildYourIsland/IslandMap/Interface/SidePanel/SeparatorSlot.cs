/*
 * Gives separator rows their own slot type on top of BasicSlot, without adding any behaviour.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class SeparatorSlot : BasicSlot
	{
		public SeparatorSlot(Widget root)
			: base(root)
		{
		}
	}
}

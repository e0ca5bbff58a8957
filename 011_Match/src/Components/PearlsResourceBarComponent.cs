/*
 * Resource bar slot that displays the pearl count held by the island event's economy manager.
 */
using Lime;

namespace Match.Components
{
    public class PearlsResourceBarComponent : ResourceBarComponent
	{
		public override ResourceType Type => ResourceType.Pearls;

		public PearlsResourceBarComponent(Widget widget) : base(widget)
		{
		}

		public override int GetAmount()
		{
			return The.EventManager.BuildYourIsland.EconomyManager.Pearls;
		}
	}
}

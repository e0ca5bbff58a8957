/*
 * Resource bar slot that displays the player's gem total, read from progress each time the bar
 * updates.
 */
using Lime;

namespace Match.Components
{
    public class GemsResourceBarComponent : ResourceBarComponent
	{
		public override ResourceType Type => ResourceType.Gems;

		public GemsResourceBarComponent(Widget widget) : base(widget)
		{
		}

		public override int GetAmount()
		{
			return The.Progress.GemsResources;
		}
	}
}

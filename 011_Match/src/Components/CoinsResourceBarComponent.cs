/*
 * Resource bar slot whose displayed amount is the player's gold total, read from progress each
 * time the bar updates.
 */
using Lime;

namespace Match.Components
{
    public class CoinsResourceBarComponent : ResourceBarComponent
	{
		public override ResourceType Type => ResourceType.Coins;

		public CoinsResourceBarComponent(Widget widget) : base(widget)
		{
		}

		public override int GetAmount()
		{
			return The.Progress.Gold;
		}
	}
}

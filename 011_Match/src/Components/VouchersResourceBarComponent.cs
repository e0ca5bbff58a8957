/*
 * Resource bar slot showing the player's vouchers. It hides its button at creation, so
 * MakeClickable is needed to show it again.
 */
using Lime;

namespace Match.Components
{
    public class VouchersResourceBarComponent : ResourceBarComponent
	{
		public override ResourceType Type => ResourceType.Vouchers;

		public VouchersResourceBarComponent(Widget widget) : base(widget)
		{
			widget["Btn"].Visible = false;
		}

		public override int GetAmount()
		{
			return The.Progress.Vouchers;
		}
	}
}

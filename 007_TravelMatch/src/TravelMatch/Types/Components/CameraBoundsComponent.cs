/*
 * Widget-only BuildYourIsland component that derives a camera bounds rectangle from its owner's
 * current size plus BoundsOffset, and an overflow rectangle that widens those bounds by
 * OverflowBoundsOffset; CameraBoundsPresenter draws both.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
	[TangerineRegisterComponent, TangerineMenuPath("BuildYourIsland/")]
	[AllowedComponentOwnerTypes(typeof(Widget))]
	public class CameraBoundsComponent : NodeComponent
	{
		[YuzuMember]
		public Rectangle BoundsOffset { get; set; }

		[YuzuMember]
		public Rectangle OverflowBoundsOffset { get; set; }

		public Rectangle CalcBounds()
		{
			Widget w = Owner.AsWidget;
			// A sets the top-left corner directly, while B is added to the owner size: size
			// (100,50) with B (10,-5) gives a bottom-right corner of (110,45).
			return new Rectangle(BoundsOffset.A, w.Size + BoundsOffset.B);
		}

		public Rectangle CalcOverflowBounds()
		{
			Rectangle bounds = CalcBounds();
			return new Rectangle(bounds.A + OverflowBoundsOffset.A, bounds.B + OverflowBoundsOffset.B);
		}
	}
}

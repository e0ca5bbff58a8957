/*
 * Adds only the owner widget, post presenter first, to a render chain. It skips the widget when
 * there is no owner, its size is zero or less, it is not globally visible or it lies outside the
 * clip region; children are never added.
 */
using Lime;

namespace TravelMatch.Types.Components
{
	public class RenderSortRenderChainBuilder : IRenderChainBuilder
	{
		public Widget Owner { get; set; }

		public void AddToRenderChain(RenderChain chain)
		{
			if (Owner == null || Owner.Width <= 0 || Owner.Height <= 0 || !Owner.GloballyVisible || 
				!Owner.ClipRegionTest(chain.ClipRegion)) {
				return;
			}
			if (Owner.PostPresenter != null) {
				chain.Add(Owner, Owner.PostPresenter);
			}
			if (Owner.Presenter != null) {
				chain.Add(Owner, Owner.Presenter);
			}
		}

		public IRenderChainBuilder Clone(Node newOwner)
		{
			return new RenderSortRenderChainBuilder { Owner = (Widget) newOwner };
		}
	}
}

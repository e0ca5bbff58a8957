/*
 * Holds the tap bar widget and a tap progress animation that is given this group.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class TapBarGroup
	{
		public Widget Root { private set; get; }

		public TapBar.TapProgress TapProgressAni { get; private set; }


		public TapBarGroup(Widget root)
		{
			Root = root;
			TapProgressAni = new TapBar.TapProgress(this);
		}
	}
}

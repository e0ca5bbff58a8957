/*
 * Holds the notify-text widget and the show animation built on it, nothing else.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class NotifyTextGroup
	{
		public Widget Root { private set; get; }

		public NotifyText.Show ShowAni { get; private set; }

		public NotifyTextGroup(Widget root)
		{
			Root = root;
			ShowAni = new NotifyText.Show(Root);
		}
	}
}

/*
 * A ListView that starts scrolled to its minimum scroll position as soon as it is constructed.
 */
using Lime;

namespace Match
{
	public class PageListView : ListView
	{
		public PageListView (Frame frame, ScrollDirection scrollDirection = ScrollDirection.Vertical, bool processChildrenFirst = false)
			: base(frame, scrollDirection, processChildrenFirst)
		{
			this.SetScrollPosition(base.MinScrollPosition);
		}
	}
}

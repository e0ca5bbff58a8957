/*
 * Lets the list scroll 40 units past each end: the minimum is -40, the maximum adds 40 unless the
 * base maximum is zero, and a new view starts at -40.
 */
using Lime;

namespace Match
{
	public class PageListView : ListView
	{
		public override float MinScrollPosition => -40f;

		public override float MaxScrollPosition
		{
			get
			{
				float maxScrollPosition = base.MaxScrollPosition;
				if (maxScrollPosition == 0f)
				{
					return 0f;
				}
				return maxScrollPosition + 40f;
			}
		}

		public PageListView(Frame frame, ScrollDirection scrollDirection = ScrollDirection.Vertical, bool processChildrenFirst = false)
			: base(frame, scrollDirection, processChildrenFirst)
		{
			SetScrollPosition(MinScrollPosition);
		}
	}
}

/*
 * Wraps a widget as a fixed-size slot that is shown on creation and, on Dispose, is unlinked and
 * disposed with its click callback cleared.
 */
using System;
using Lime;

namespace Match.BuildYourIsland
{
	public abstract class BasicSlot : IScrollViewSlot, IDisposable
	{
		public Widget Root { get; protected set; }

		public Action Clicked;

		public BasicSlot(Widget root)
		{
			Root = root;
			Root.Visible = true;
			Root.LayoutConstraints = new LayoutConstraints {
				MaxSize = Root.Size,
				MinSize = Root.Size,
			};
		}

		public virtual void Dispose()
		{
			Root?.UnlinkAndDispose();
			Root = null;
			Clicked = null;
		}
	}
}

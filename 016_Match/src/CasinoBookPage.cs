/*
 * Wraps a page widget: every descendant button is made draggable on creation, and the widget's
 * tasks resume on Activate and pause on Deactivate.
 */
using System.Linq;
using Lime;

namespace Match
{
	public class CasinoBookPage
	{
		public readonly Widget Root;

		public bool DragLocked;
		public bool IsStatsOnScreen;

		public CasinoBookPage(Widget root)
		{
			Root = root;
			MarkAsDraggable();
		}

		void MarkAsDraggable()
		{
			foreach (var btn in Root.Descendants.OfType<Button>()) {
				btn.Draggable = true;
			}
		}

		public virtual void Activate()
		{
			Root.Tasks.Resume();
		}

		public virtual void Deactivate()
		{
			Root.Tasks.Pause();
		}
	}
}

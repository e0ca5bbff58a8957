/*
 * Frame that is drawn only while the map reports its box in view, and updated only then unless
 * updateWidget is set.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class ViewCuller : Frame
	{
		private Map map;
		private Vector2 mins;
		private Vector2 maxs;
		private bool inView;
		bool updateWidget;

		public ViewCuller(Map map, Vector2 mins, Vector2 maxs, bool updateWidget = false)
		{
			this.map = map;
			this.mins = mins;
			this.maxs = maxs;
			this.updateWidget = updateWidget;
		}

		public override void Update(float delta)
		{
			// AddToRenderChain reads this value, so it reflects the last Update; before any
			// Update, nothing draws.
			inView = map.IsBoxInView(mins, maxs);
			if (inView || updateWidget) {
				base.Update(delta);
			}
		}

		public override void AddToRenderChain(RenderChain chain)
		{
			if (inView) {
				base.AddToRenderChain(chain);
			}
		}

		public void ScaleTo(float factor)
		{
			mins *= factor;
			maxs *= factor;
		}
	}
}

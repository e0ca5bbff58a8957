/*
 * Presenter that outlines a widget's CameraBoundsComponent rectangles. GetRenderObject reads the
 * widget's component, captures the widget's render state, and computes both rectangles into a
 * pooled render object. The render object's Render then draws the camera bounds in yellow and the
 * overflow bounds in red, each with width 2.
 */
using Lime;

namespace TravelMatch.Types.Components
{
	public class CameraBoundsPresenter : IPresenter
	{
		public Lime.RenderObject GetRenderObject(Node node)
		{
			var widget = (Widget)node;
			var c = widget.Components.Get<CameraBoundsComponent>();
			var ro = RenderObjectPool<RenderObject>.Acquire();
			ro.CaptureRenderState(widget);
			ro.Bounds = c.CalcBounds();
			ro.OverflowBounds = c.CalcOverflowBounds();
			return ro;
		}

		public bool PartialHitTest(Node node, ref HitTestArgs args)
		{
			return false;
		}

		private class RenderObject : WidgetRenderObject
		{
			public Rectangle Bounds;
			public Rectangle OverflowBounds;

			public override void Render()
			{
				PrepareRenderState();
				Renderer.DrawRectOutline(Bounds.A, Bounds.B, Color4.Yellow, 2);
				Renderer.DrawRectOutline(OverflowBounds.A, OverflowBounds.B, Color4.Red, 2);
			}
		}
	}
}

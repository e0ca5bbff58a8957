/*
 * Makes every child of the widget exactly as large as the widget and places it at the origin, and
 * re-arranges whenever the widget's size changes. Measuring constraints only marks them valid and
 * takes nothing from the children.
 */
using System.Collections.Generic;
using Lime;

namespace RainbowDash
{
	class FillLayout : CommonLayout, ILayout
	{
		public FillLayout()
		{
			DebugRectangles = new List<Rectangle>();
		}

		public void OnSizeChanged(Widget widget, Vector2 sizeDelta)
		{
			InvalidateArrangement(widget);
		}

		public override void ArrangeChildren(Widget widget)
		{
			ArrangementValid = true;
			var children = GetChildren(widget);
			if (children.Count == 0) {
				return;
			}
			foreach (var child in children) {
				child.Size = widget.Size;
				CommonLayout.LayoutWidgetWithinCell(child, Vector2.Zero, widget.Size, DebugRectangles);
			}
			// The debug rectangles collected for the children are dropped once the arrangement is
			// done.
			DebugRectangles.Clear();
		}

		public override void MeasureSizeConstraints(Widget widget)
		{
			ConstraintsValid = true;
			return;
		}
	}

}

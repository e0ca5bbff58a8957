/*
 * Decides whether a press-and-release counts as a swipe over one widget, and runs a callback when
 * it does. StartSwipe records the start point and time. EndSwipe checks the elapsed time, the
 * direction and distance along Y, and whether the path touches the widget, then invokes the
 * action.
 */
using Lime;
using System;

namespace Match
{
	public class SwipeHandler
	{
		private Vector2 startPosition;

		private Vector2 endPosition;

		private Widget widgetToSwipe;

		private DateTime swipeStartTime;

		private double maxSwipeTime;

		private Action onSwipe;

		private int minSwipeDistance;

		public SwipeHandler(Widget widget, double time, int swipeDistance, Action action)
		{
			this.widgetToSwipe = widget;
			this.maxSwipeTime = time;
			this.onSwipe = action;
			this.minSwipeDistance = swipeDistance;
		}

		public void StartSwipe(Vector2 pos)
		{
			this.startPosition = pos;
			this.swipeStartTime = DateTime.UtcNow;
		}

		public void EndSwipe(Vector2 pos)
		{
			this.endPosition = pos;
			if (this.IsSwipeValid())
			{
				this.onSwipe();
			}
		}

		private bool IsSwipeValid()
		{
			// The swipe must end with a larger Y than it started with, by at least
			// minSwipeDistance, within maxSwipeTime seconds. For example, with a minimum distance
			// of 50, going from Y 100 to Y 140 fails.
			return (DateTime.UtcNow - this.swipeStartTime).TotalSeconds <= this.maxSwipeTime && (this.IsWidgetSwiped() && this.startPosition.Y < this.endPosition.Y) && (float)this.minSwipeDistance <= this.endPosition.Y - this.startPosition.Y;
		}

		private bool IsWidgetSwiped()
		{
			// A start point inside the widget is enough. Otherwise, the path must cross both
			// horizontal edge segments built below from Position, size, Pivot and Scale.
			if (this.widgetToSwipe.HitTest(this.startPosition))
			{
				return true;
			}
			Vector2 a = new Vector2(this.widgetToSwipe.Position.X - this.widgetToSwipe.Width * this.widgetToSwipe.Pivot.X, this.widgetToSwipe.Position.Y - this.widgetToSwipe.Height * this.widgetToSwipe.Pivot.Y * this.widgetToSwipe.Scale.Y);
			Vector2 b = new Vector2(this.widgetToSwipe.Position.X + this.widgetToSwipe.Width * this.widgetToSwipe.Pivot.X, this.widgetToSwipe.Position.Y - this.widgetToSwipe.Height * this.widgetToSwipe.Pivot.Y * this.widgetToSwipe.Scale.Y);
			Vector2 a2 = new Vector2(this.widgetToSwipe.Position.X - this.widgetToSwipe.Width * this.widgetToSwipe.Pivot.X, this.widgetToSwipe.Position.Y + this.widgetToSwipe.Height * this.widgetToSwipe.Pivot.Y);
			Vector2 b2 = new Vector2(this.widgetToSwipe.Position.X + this.widgetToSwipe.Width * this.widgetToSwipe.Pivot.X, this.widgetToSwipe.Position.Y + this.widgetToSwipe.Height * this.widgetToSwipe.Pivot.Y);
			return this.Intersects(a, b, this.startPosition, this.endPosition) && this.Intersects(a2, b2, this.startPosition, this.endPosition);
		}

		/// <summary>
		/// Segment intersection by cross products: sParam and tParam are the parameters along each
		/// segment and must lie in [0,1]. Parallel segments (s 0) never count, even when they
		/// overlap.
		/// </summary>
		private bool Intersects(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
		{
			Vector2 av = a2 - a1;
			Vector2 bv = b2 - b1;
			float s = av.X * bv.Y - av.Y * bv.X;
			if (s == 0f)
			{
				return false;
			}
			Vector2 l = b1 - a1;
			// For a1 (0,0), a2 (10,0), b1 (5,-5) and b2 (5,5): s is 100, l is (5,-5), sParam is
			// 0.5 and tParam is 0.5, so the segments cross.
			float sParam = (l.X * bv.Y - l.Y * bv.X) / s;
			if (sParam < 0f || sParam > 1f)
			{
				return false;
			}
			float tParam = (l.X * av.Y - l.Y * av.X) / s;
			if (tParam < 0f || tParam > 1f)
			{
				return false;
			}
			return true;
		}
	}
}

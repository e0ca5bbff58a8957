/*
 * Recognises a quick swipe over a widget. StartSwipe stores the start point and UTC time, and
 * EndSwipe invokes the action only if the gesture lasted at most maxSwipeTime seconds, crossed the
 * widget, and moved toward larger Y by at least minSwipeDistance. A swipe crosses the widget if it
 * starts inside it, or if its segment intersects both the top and bottom edges.
 */
using System;
using Lime;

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
			widgetToSwipe = widget;
			maxSwipeTime = time;
			onSwipe = action;
			minSwipeDistance = swipeDistance;
		}

		public void StartSwipe(Vector2 pos) 
		{
			startPosition = pos;
			swipeStartTime = DateTime.UtcNow;
		}

		public void EndSwipe(Vector2 pos)
		{
			endPosition = pos;
			if (IsSwipeValid ()) {
				onSwipe ();
			}
		}

		private bool IsSwipeValid()
		{
			// Calling EndSwipe without StartSwipe leaves the start time at DateTime.MinValue, so
			// this check fails.
			if ((DateTime.UtcNow - swipeStartTime).TotalSeconds > maxSwipeTime)
				return false;
			if (!IsWidgetSwiped ())
				return false;
			// Example with minSwipeDistance 50: start Y 100 to end Y 180 passes, to end Y 140
			// fails.
			if (startPosition.Y >= endPosition.Y || minSwipeDistance > endPosition.Y - startPosition.Y) 
				return false;
			return true;
		}

		private bool IsWidgetSwiped()
		{
			if (widgetToSwipe.HitTest (startPosition)) 
				return true;
			var lineCenterLeftTop = new Vector2 (widgetToSwipe.Position.X - widgetToSwipe.Width * widgetToSwipe.Pivot.X, widgetToSwipe.Position.Y - widgetToSwipe.Height * widgetToSwipe.Pivot.Y * widgetToSwipe.Scale.Y);
			var lineCenterRightTop = new Vector2 (widgetToSwipe.Position.X + widgetToSwipe.Width * widgetToSwipe.Pivot.X, widgetToSwipe.Position.Y - widgetToSwipe.Height * widgetToSwipe.Pivot.Y * widgetToSwipe.Scale.Y);
			var lineCenterLeftBottom = new Vector2 (widgetToSwipe.Position.X - widgetToSwipe.Width * widgetToSwipe.Pivot.X, widgetToSwipe.Position.Y + widgetToSwipe.Height * widgetToSwipe.Pivot.Y);
			var lineCenterRightBottom = new Vector2 (widgetToSwipe.Position.X + widgetToSwipe.Width * widgetToSwipe.Pivot.X, widgetToSwipe.Position.Y + widgetToSwipe.Height * widgetToSwipe.Pivot.Y);
			if (Intersects (lineCenterLeftTop, lineCenterRightTop, startPosition, endPosition) && 
				Intersects (lineCenterLeftBottom, lineCenterRightBottom, startPosition, endPosition))
				return true;
			return false;
		}

		private bool Intersects(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
		{
			var av = a2 - a1;
			var bv = b2 - b1;
			
			var s = av.X * bv.Y - av.Y * bv.X;
			
			// Parallel segments, including overlapping collinear ones, never count as crossing.
			if(s == 0)
				return false;
			
			var l = b1 - a1;
			
			// Both parameters must lie in 0..1, ends included: (0,0)-(10,0) against (5,-5)-(5,5)
			// gives s 100 and both parameters 0.5, a hit.
			var sParam = (l.X * bv.Y - l.Y * bv.X) / s;
			if (sParam < 0 || sParam > 1)
				return false;
			var tParam = (l.X * av.Y - l.Y * av.X) / s;
			if (tParam < 0 || tParam > 1)
				return false;
			return true;
		}
	}
}

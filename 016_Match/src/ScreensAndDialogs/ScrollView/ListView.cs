/*
 * Stacks fixed-height rows in a ScrollView, placing item n at Y = ItemHeight * n and keeping
 * ContentHeight at count * ItemHeight. A per-frame task hides rows outside the frame, and
 * ScrollToItem animates toward a row.
 */
using System.Collections.Generic;
using Lime;


namespace Match.ScreensAndDialogs.ScrollView
{
	internal class ListView: ScrollView
	{
		private readonly List<Widget> items = new List<Widget>();

		public IEnumerable<Widget> Items { get { return items; } }
		
		public readonly float ItemHeight;

		public ListView(Lime.Frame frame, float itemHeight) : base(frame, 0, true)
		{
			ItemHeight = itemHeight;
			Tasks.Add(HideItemsOutsideVisibleRectTask());
		}
		
		public void Clear()
		{
			foreach (var widget in items)
				Content.Nodes.Remove(widget);
			
			items.Clear();
			
			ContentHeight = 0;
		}
		
		public void AddItem(Widget item)
		{
			item.Position = Vector2.Zero;
			item.Pivot = Vector2.Zero;
			
			Content.PushNode(item);
			
			// Example: with ItemHeight 50, the third item gets Y 100 and ContentHeight becomes
			// 150.
			item.Y = ItemHeight * items.Count;
			
			items.Add(item);
			
			ContentHeight = items.Count * ItemHeight;
		}
		
		public void ScrollToItem(int index)
		{
			Tasks.Add(ScrollToItemTask(index));
		}
		
		private IEnumerator<object> HideItemsOutsideVisibleRectTask()
		{
			for (;;) 
			{
				foreach (var widget in items)
				{
					// A row stays visible while any part of it overlaps the frame: with scroll
					// 100, row height 50 and frame height 300, a row at Y 60 shows and one at Y 40
					// does not.
					widget.Visible = widget.Y - ScrollPosition + widget.Height > 0 &&
										widget.Y - ScrollPosition < Frame.Height;
				}

				Content.Update(0);
				
				yield return 0;
			}
		}

		private IEnumerator<object> ScrollToItemTask(int index)
		{
			// The target is clamped to the scroll range, so indices near the end stop at
			// MaxScrollPosition; the move then eases over 0.5 seconds.
			float endPosition = (ItemHeight * index).Clamp(MinScrollPosition, MaxScrollPosition);

			foreach (var pos in CoolWorkflow.SinMotion(0.5f, ScrollPosition, endPosition))
			{
				ScrollPosition = pos;
				yield return 0;
			}
		}
	}
}

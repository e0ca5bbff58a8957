/*
 * Stacks fixed-height widgets in a ScrollView, growing the content by one row per item and hiding
 * rows outside the frame each update.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.ScrollView
{
	internal class ListView : ScrollView
	{
		public readonly float ItemHeight;

		private readonly List<Widget> items;

		public IEnumerable<Widget> Items => items;

		public ListView(Frame frame, float itemHeight) : base(frame, 0f)
		{
			items = new List<Widget>();
			ItemHeight = itemHeight;
			// Visibility is recomputed every update, so items added later are culled without any
			// extra call.
			Tasks.Add(HideItemsOutsideVisibleRectTask());
		}

		public void Clear()
		{
			foreach (Widget item in items) {
				Content.Nodes.Remove(item);
			}
			items.Clear();
			ContentHeight = 0f;
		}

		public void AddItem(Widget item)
		{
			item.Position = Vector2.Zero;
			item.Pivot = Vector2.Zero;
			Content.PushNode(item);
			// Item n sits at n*ItemHeight; with ItemHeight 100, the third added item (n=2) gets
			// Y=200.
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
			while (true) {
				foreach (var item in items) {
					// An item is shown when any part overlaps the frame: ItemHeight 100, Y=300,
					// ScrollPosition 250, Frame.Height 400 gives 150>0 and 50<400, so visible.
					item.Visible =
						item.Y - ScrollPosition + item.Height > 0 &&
						item.Y - ScrollPosition < Frame.Height;
				}
				Content.Update(0);
				yield return 0;
			}
		}

		private IEnumerator<object> ScrollToItemTask(int index)
		{
			// Clamping keeps the last items from scrolling past MaxScrollPosition and leaving
			// empty space below.
			var target = (ItemHeight * index).Clamp(MinScrollPosition, MaxScrollPosition);
			foreach (var pos in CoolWorkflow.SinMotion(0.5f, ScrollPosition, target)) {
				ScrollPosition = pos;
				yield return 0;
			}
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>Map work put off to the map's next update.</summary>
	public static class DeferredDataOrganizer
	{
		/// <summary>On the next update, orders the map's items by Y, lower ones first, so they are drawn over the ones behind them.</summary>
		public static void ScheduleMapItemsSorting(Widget map) => map.Tasks.Add(SortTask(map));

		private static IEnumerator<object> SortTask(Widget map)
		{
			yield return null;
			var items = map.Nodes.OfType<Widget>().OrderByDescending(w => w.Y).ToList();
			foreach (var w in items)
			{
				w.Unlink();
			}
			for (var i = items.Count - 1; i >= 0; i--)
			{
				map.Nodes.PushFront(items[i]);
			}
		}
	}
}

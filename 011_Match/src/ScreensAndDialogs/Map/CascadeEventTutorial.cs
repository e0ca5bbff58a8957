/*
 * Map flow step for the cascade tutorial: it forces the first cascade badge visible, waits for the
 * badge manager to show it and scroll to it, then plays the tutorial on that badge.
 */
using System.Collections.Generic;
using Match.Events;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>Brings out the cascade event badge and plays the event's map tutorial on it.</summary>
		public class CascadeEventTutorial : MapFlowEvent<Map>
		{
			public override bool ShouldShow(Map map) => The.EventManager.ActualCascadeEvent.ShouldShowMapTutorial(map.city);

			public override IEnumerator<object> PlayEventTask(Map map)
			{
				var badge = map.badgeManager.GetFirstBadgeOfType<CascadeEventBadge>();
				// Without a cascade badge the tutorial is skipped.
				if (badge == null) {
					yield break;
				}
				badge.ForceShow();
				yield return map.badgeManager.TryShowBadgeTask(badge);
				yield return map.badgeManager.ScrollToTask(badge);
				yield return The.EventManager.ActualCascadeEvent.ShowMapTutorial(map, badge, map.city);
			}
		}
	}
}

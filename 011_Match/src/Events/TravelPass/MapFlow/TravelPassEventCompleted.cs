using System.Collections.Generic;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;

namespace Match.Events.TravelPass.MapFlow;

public class TravelPassEventCompleted<T> : MapFlowEvent<T> where T : IMapInternals
{
	private TravelPassEvent @event => The.EventManager.TravelPass;

	/// <summary>
	/// Map-flow step for a finished Travel Pass. It clears the pending completion flag and waits
	/// for map activities and badge point collection. Then it shows the TravelPassDialog and
	/// refreshes money once the dialog closes.
	/// </summary>
	public override IEnumerator<object> PlayEventTask(T map)
	{
		// Cleared at the start, so ShouldShow returns false for this event from then on, even if
		// the dialogs below are interrupted.
		@event.EventCompletedPending = false;

		if (map is ScreensAndDialogs.Map.Map gameMap)
		{
			yield return gameMap.WaitForMapActivitiesTask();
		}

		var badgeManager = map.BadgeManager.GetFirstBadgeOfType<Badge>();
		// A map with no badge of this type gives null; yielding null only waits one step.
		yield return badgeManager?.WaitCollectPoints();

		var dialog = new TravelPassDialog(@event, map.City);
		yield return dialog.WaitTillClosed();
		map.RefreshMoneyAndResources();
		yield return dialog.WaitForDisappear();
	}

	public override bool ShouldShow(T map)
	{
		return @event.IsActive() && @event.EventCompletedPending;
	}
}

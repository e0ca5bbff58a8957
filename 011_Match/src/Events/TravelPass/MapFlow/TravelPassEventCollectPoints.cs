/*
 * Map-flow step that plays the badge's point-collection animation for the Travel Pass items a
 * level earned, taken from the level payload. It runs only when the map has a badge manager, the
 * event is active and the payload counts at least one item.
 */
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;

namespace Match.Events.TravelPass.MapFlow;

public class TravelPassEventCollectPoints : MapFlowEvent<ScreensAndDialogs.Map.Map>
{
	private readonly LevelTrackerPayload payload;

	private TravelPassEvent @event => The.EventManager.TravelPass;

	public TravelPassEventCollectPoints(LevelTrackerPayload payload)
	{
		this.payload = payload;
	}

	public override IEnumerator<object> PlayEventTask(ScreensAndDialogs.Map.Map map)
	{
		// Waits for any screen transition to end before animating on the map.
		yield return Task.WaitWhile(TransitionScreen.IsTransitionRunning);

		var badgeManager = map.BadgeManager.GetFirstBadgeOfType<Badge>();
		yield return badgeManager.CollectPoints(payload.Rewards.TravelPassItemsCount);
	}

	public override bool ShouldShow(ScreensAndDialogs.Map.Map map)
	{
		return map.HasBadgeManager && @event.IsActive() && payload.Rewards.TravelPassItemsCount > 0;
	}
}

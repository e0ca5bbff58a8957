/*
 * Automatic starter pack badge: a click opens the purchase dialog, and a purchase made there on
 * the global map then opens the island.
 */
namespace Match.BuildYourIsland.StarterPack;

public class MapBadge : Badge
{
	public MapBadge(StarterPack @event, IMapInternals map)
		: base(@event, isManualControl: false)
	{
		base.Clicked = delegate
		{
			StarterPackDialog dialog = new StarterPackDialog(@event, false);
			dialog.Closed += delegate
			{
				if (dialog.IsPurchased && map is GlobalMap globalMap)
				{
					globalMap.OpenIsland();
				}
			};
		};
	}
}

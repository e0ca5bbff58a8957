/*
 * Scripted island steps for narrative sequences: locking and unlocking dragging, zoom-and-fly
 * camera moves, showing and hiding the island UI, and intro tickets. Each step that returns
 * IEnumerator<object> is an iterator task, the same shape IMapInternals.AddTask accepts. The three
 * NarrativeZoomAndFlyTo overloads target a position with a scale, an area, or a spot inside an
 * area.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public interface IIslandNarrativeTasks
	{
		BuildYourIsland Event { get; }

		void NarrativeLockDraggingUnsafe();
		void NarrativeUnlockDraggingUnsafe();

		IEnumerator<object> NarrativeZoomAndFlyTo(Vector2 position, float scale, bool instant);
		IEnumerator<object> NarrativeZoomAndFlyTo(string areaId, bool instant);
		IEnumerator<object> NarrativeZoomAndFlyTo(string areaId, string spotId, bool instant);

		IEnumerator<object> NarrativeShowIslandUi(bool instant);
		IEnumerator<object> NarrativeHideIslandUi(bool instant);

		IEnumerator<object> ShowIntroTickets(int amount);
		IEnumerator<object> FlyIntroTickets(int amount, bool instant);
	}
}

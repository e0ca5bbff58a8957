/*
 * Hooks the "BackButton" child to enqueue the shared BackToAreasClicked instance on the given
 * queue, and starts with the indication badge disabled.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class BackToZoneList
	{
		public IndicationCount IndicationAni { get; }

		public BackToZoneList(Widget root, EventQueue queue)
		{
			IndicationAni = new IndicationCount(root);
			Widget b = root["BackButton"];
			b.Clicked += () => queue.Enqueue(BasicEventInstanced<BackToAreasClicked>.Instance);
			IndicationAni.Disable(instant: true);
		}
	}
}

/*
 * Chooses the first page controller from the panel's current page. The Spots and Upgrades pages
 * are bound to the panel's current area. Any other page gives no controller.
 */
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;

namespace Match.BuildYourIsland.IslandMap
{
	public class SidePanelController
		: SwitchControllerManager
	{
		private IslandMapDialog map;
		private UserInterface ui => map.UI;
		private SidePanelGroup sidePanel => ui.SidePanel;

		public SidePanelController(IslandMapDialog map) => this.map = map; 

		protected override SwitchController GetInitialController()
		{
			switch (sidePanel.CurrentPage)
			{
				case Interface.SidePanelPage.Areas:
					return new AreasPageController(map);
				case Interface.SidePanelPage.Spots:
					return new SpotsPageController(sidePanel.CurrentArea, map);
				case Interface.SidePanelPage.Upgrades:
					return new UpgradesPageController(sidePanel.CurrentArea, map);
				default:
					return null;
			}
		}
	}
}

/*
 * Lists the island side panel pages, separate from Match.SidePanelPage.
 */
namespace Match.BuildYourIsland.IslandMap.Interface
{
	public enum SidePanelPage
	{
		Areas,
		Spots,
		Upgrades
	}
}

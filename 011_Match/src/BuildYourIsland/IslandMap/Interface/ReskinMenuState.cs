/*
 * Lists the reskin menu modes: Spot, Monument or Upgrade.
 */
namespace Match.BuildYourIsland.IslandMap.Interface
{
	public enum ReskinMenuState
	{
		Spot,
		Monument,
		Upgrade
	}
}

/*
 * Lists the two upgrade purchase modes, enough or not enough to build.
 */
namespace Match.BuildYourIsland.IslandMap
{
	public enum UpgradePurchaseMode
	{
		EnoughToBuild,
		NotEnoughToBuild,
	}
}

/*
 * Lists upgrade purchase outcomes: Declined, Confirmed or ForceExit.
 */
namespace Match.BuildYourIsland.IslandMap
{
	public enum UpgradePurchaseResult
	{
		Declined,
		Confirmed,
		ForceExit
	}
}

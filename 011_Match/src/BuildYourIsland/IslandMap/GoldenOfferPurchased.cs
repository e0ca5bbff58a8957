/*
 * Event type with no members of its own, based on BasicEventInstanced.
 */
namespace Match.BuildYourIsland.IslandMap
{
	public class GoldenOfferPurchased : BasicEventInstanced<GoldenOfferPurchased>
	{
	}
}

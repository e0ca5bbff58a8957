/*
 * Lists the two golden offer purchase types, IAP = 0 and Pearls = 1.
 */
namespace Match.BuildYourIsland.TicketMania
{
	public enum GoldenOfferPurchaseType
	{
		IAP = 0,
		Pearls = 1,
	}
}

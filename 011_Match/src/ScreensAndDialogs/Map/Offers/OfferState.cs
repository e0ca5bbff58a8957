/*
 * Offer states; Available is 0, so it is the default.
 */
namespace Match.ScreensAndDialogs.Map.Offers
{
	public enum OfferState
	{
		Available,
		Hidden,
		Done
	}
}

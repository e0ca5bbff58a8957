/*
 * Shop-offer tracker for the compact shop that also keeps the id of the item whose purchase was
 * attempted and sends it with the click flag and stats.
 */
namespace Match;

public class CompactShopOffersDataTracker : ShopOffersDataTracker
{
	private readonly string attemptedPurchaseItemId;

	public CompactShopOffersDataTracker(
		ShopOffersDataTracking.LocationStatData locationStatData,
		string? attemptedPurchaseItemId = null) : base(locationStatData)
	{
		this.attemptedPurchaseItemId = attemptedPurchaseItemId;
	}

	public void FireShopOffersDataTrackingEvent()
	{
		ShopOffersDataTracking.FireCompactShopEvent(attemptedPurchaseItemId, this.wasSomeOfferClicked,
			this.locationStatData, this.GetShopStatData());
	}
}

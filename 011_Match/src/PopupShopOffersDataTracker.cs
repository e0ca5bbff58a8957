/*
 * Shop-offer tracker for a booster or power-up popup. It records the ids of entry packs and
 * whether the more-offers button was pressed. When fired, it sends either a start-level or an
 * in-level event named after the item, depending on the popup type.
 */
using System.Collections.Generic;
using Match.CIAP;

namespace Match;

public class PopupShopOffersDataTracker : ShopOffersDataTracker
{
	private readonly BoosterOrPowerUpItemInfo itemInfo;
	private bool wasMoreOffersButtonClicked;
	private readonly List<string> enterPacksIds = new();
	
	public PopupShopOffersDataTracker(
		BoosterOrPowerUpItemInfo itemInfo,
		ShopOffersDataTracking.LocationStatData locationStatData) : base(locationStatData)
	{
		this.itemInfo = itemInfo;
	}

	public void FireShopOffersDataTrackingEvent(CIAPPopupType popupType)
	{
		// Popup types other than StartLevel and InLevel send nothing.
		switch (popupType)
		{
			case CIAPPopupType.StartLevel:
				ShopOffersDataTracking.FireStartLevelShopEvent(
					itemInfo.GetDataTrackingName(),
					wasSomeOfferClicked,
					locationStatData,
					GetShopStatData()
				);
				break;
			case CIAPPopupType.InLevel:
				ShopOffersDataTracking.FireInLevelShopEvent(
					itemInfo.GetDataTrackingName(),
					wasSomeOfferClicked,
					locationStatData,
					GetShopStatData()
				);
				break;
		}
	}

	public void AddInfoAboutEnterPackId(string enterPackId) => enterPacksIds.Add(enterPackId);

	public void OnMoreOffersButtonClicked() => wasMoreOffersButtonClicked = true;

	/// <summary>
	/// Booster lists come from the item info, not from the base class lists. Tab sequence and
	/// infinite-lives lines are left at their empty defaults.
	/// </summary>
	protected override ShopOffersDataTracking.ShopStatData GetShopStatData()
	{
		return new ShopOffersDataTracking.ShopStatData
		{
			WasMoreOffersShown = this.wasMoreOffersButtonClicked,
			IAPSListLine = GetIAPSListLine(),
			IAPSPriceListLine = GetIAPSPriceListLine(),
			BoostersPacksListLine = itemInfo.GetShopOffersDataTrackingBoostersPackListLine(),
			BoostersPriceListLine = itemInfo.GetShopOffersDataTrackingBoostersPriceListLine(),
			EnterPacksLine = GetEnterPacksListLine(),
		};
	}

	/// <summary>
	/// Ids "a" and "b" give "a|b"; with none added the line is empty.
	/// </summary>
	private string GetEnterPacksListLine() => string.Join('|', enterPacksIds);
}

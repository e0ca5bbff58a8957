/*
 * Gathers what a shop visit showed and did: offer ids with prices, coin packs with infinite lives,
 * the order tabs were opened and whether any offer was clicked. GetShopStatData joins each list
 * into a '|'-separated string, and firing passes these with the location data to the common shop
 * event. Subclasses override GetShopStatData and fire their own events with the same collected
 * data.
 */
using System;
using System.Collections.Generic;

namespace Match;

public struct ShopOfferDataTrackingInfo
{
	public string Id;
	public string Price;

	public ShopOfferDataTrackingInfo(string id, string price)
	{
		this.Id = id;
		this.Price = price;
	}
}

public class ShopOffersDataTracker
{
	protected readonly ShopOffersDataTracking.LocationStatData locationStatData;
	protected bool wasSomeOfferClicked = false;
	
	/// <summary>
	/// Ids and prices grow together in each Add call, so index i in both lists describes the same
	/// offer.
	/// </summary>
	private readonly List<string> boosterPacksIds = new();
	private readonly List<string> boosterPacksPrices = new();

	private readonly List<string> iapsIds = new();
	private readonly List<string> iapsPrices = new();

	private readonly List<string> coinPacksWithInfiniteLivesIds = new();

	private string shopTabsOpeningSequence = string.Empty;

	public ShopOffersDataTracker(ShopOffersDataTracking.LocationStatData locationStatData)
	{
		this.locationStatData = locationStatData;
	}
	
	public void FireShopOffersDataTrackingEvent(ShopType shopType)
	{
		ShopOffersDataTracking.FireCommonShopEvent(shopType, wasSomeOfferClicked, locationStatData, GetShopStatData());
	}

	public void UpdatePagesSequence(ShopPages pageType)
	{
		// Tickets and Resources share the letter 'E'; any page not listed throws.
		char pageAcronym = pageType switch
		{
			ShopPages.Coins => 'C',
			ShopPages.Upgrades => 'B',
			ShopPages.Tickets or ShopPages.Resources => 'E',
			ShopPages.Pearls => 'P',
			ShopPages.Vouchers => 'V',
			_ => throw new NotImplementedException($"Attempted to track info about unknown shop page: {pageType}")
		};
			
		// Each letter is kept once, in first-opening order: opening Coins, Pearls, then Coins
		// again gives "C|P".
		if (!shopTabsOpeningSequence.Contains(pageAcronym))
		{
			if (shopTabsOpeningSequence != string.Empty)
				shopTabsOpeningSequence += "|";

			shopTabsOpeningSequence += pageAcronym;
		}
	}

	public void AddInfoAboutBooster(ShopOfferDataTrackingInfo info)
	{
		boosterPacksIds.Add(info.Id);
		boosterPacksPrices.Add(info.Price);
	}

	public void AddInfoAboutIAP(ShopOfferDataTrackingInfo info)
	{
		iapsIds.Add(info.Id);
		iapsPrices.Add(info.Price);
	}

	/// <summary>
	/// Once set, the flag stays true for the life of the tracker.
	/// </summary>
	public void OnSomeOfferClicked() => wasSomeOfferClicked = true;

	public void AddInfoAboutCoinPackWithInfiniteLives(string id) => coinPacksWithInfiniteLivesIds.Add(id);

	protected string GetBoostersPackListLine() => string.Join('|', boosterPacksIds);
	
	protected string GetBoostersPriceListLine() => string.Join('|', boosterPacksPrices);

	protected string GetIAPSListLine() => string.Join('|', iapsIds);
	
	protected string GetIAPSPriceListLine() => string.Join('|', iapsPrices);
	
	protected string GetInfiniteLivesLine() => string.Join('|', coinPacksWithInfiniteLivesIds);

	protected virtual ShopOffersDataTracking.ShopStatData GetShopStatData() => new()
	{
		TabsSequence = shopTabsOpeningSequence,
		BoostersPacksListLine = GetBoostersPackListLine(),
		BoostersPriceListLine = GetBoostersPriceListLine(),
		IAPSListLine = GetIAPSListLine(),
		IAPSPriceListLine = GetIAPSPriceListLine(),
		InfiniteLivesLine = GetInfiniteLivesLine()
	};
}

/*
 * Static entry points, one for each kind of shop event, each wrap their arguments in a handler
 * subclass that sets the event label and name. FireShopEventDataTracking sends the event only when
 * the config flag is on. The handler sends a "UI" event with action "leave", value 1 if an offer
 * was clicked or 0 if not, and stat groups in a fixed order. LocationStatData and ShopStatData are
 * plain carriers filled by the tracker classes.
 */
using System;

namespace Match;

public static class ShopOffersDataTracking
{
	public static void FireCommonShopEvent(
		ShopType shopType,
		bool wasSomeOfferClicked,
		LocationStatData locationStatData,
		ShopStatData shopStatData) => 
		FireShopEventDataTracking(
			new CommonShopEventHandler(shopType, wasSomeOfferClicked, locationStatData, shopStatData));

	public static void FireCompactShopEvent(
		string? attemptedPurchaseItemId,
		bool wasSomeOfferClicked,
		LocationStatData locationStatData,
		ShopStatData shopStatData) => 
		FireShopEventDataTracking(
			new CompactShopEventHandler(attemptedPurchaseItemId, wasSomeOfferClicked, locationStatData, shopStatData));
	

	public static void FireStartLevelShopEvent(
		string boosterName,
		bool wasSomeOfferClicked,
		LocationStatData locationStatData,
		ShopStatData shopStatData) => FireShopEventDataTracking(
		new StartLevelShopEventHandler(boosterName, wasSomeOfferClicked, locationStatData, shopStatData));

	public static void FireInLevelShopEvent(
		string boosterName,
		bool wasSomeOfferClicked, 
		LocationStatData locationStatData,
		ShopStatData shopStatData) => FireShopEventDataTracking(
		new InLevelShopEventHandler(boosterName, wasSomeOfferClicked, locationStatData, shopStatData));
		
	/// <summary>
	/// Maps a shop type to its event name, e.g. Globe gives "globus_shop"; unlisted types throw.
	/// </summary>
	public static string GetCommonShopEventNameByType(ShopType shopType) => 
		shopType switch
		{
			ShopType.Vouchers => "vouchers_shop",
			ShopType.Island => "island_shop",
			ShopType.City => "city_shop",
			ShopType.Globe => "globus_shop",
			ShopType.Unknown => "unknown_shop",
			ShopType.Avatars => "avatars_shop",
			_ => throw new NotImplementedException($"Attempted to track info about unknown page: {shopType}")
		};
	
	/// <summary>
	/// The handler is built before this check, so a constructor that throws (such as an unknown
	/// shop type) throws even when tracking is off.
	/// </summary>
	private static void FireShopEventDataTracking(ShopEventHandler eventHandler)
	{
		if (The.Config.TrackingShopOffersEnabled)
			eventHandler.FireEvent();
	}

	private class CompactShopEventHandler : ShopEventHandler
	{
		public CompactShopEventHandler(
			string? attemptedPurchaseItemId,
			bool wasSomeOfferClicked,
			LocationStatData locationStatData,
			ShopStatData shopStatData) : 
			base(wasSomeOfferClicked, locationStatData, shopStatData)
		{
			this.eventTypeLabel = "compact_shop";
			// A missing item id is sent as an empty event name.
			this.eventName = attemptedPurchaseItemId ?? string.Empty;
		}
	}

	private class CommonShopEventHandler : ShopEventHandler
	{
		public CommonShopEventHandler(
			ShopType shopType,
			bool wasSomeOfferClicked,
			LocationStatData locationStatData,
			ShopStatData shopStatData) : 
			base(wasSomeOfferClicked, locationStatData, shopStatData)
		{
			this.eventTypeLabel = "shop";
			this.eventName = GetCommonShopEventNameByType(shopType);
		}

		/// <summary>
		/// Inside this class the simple name resolves to this private table, not the outer public
		/// one, so only editing this one changes common shop event names.
		/// </summary>
		private static string GetCommonShopEventNameByType(ShopType shopType) => 
			shopType switch
			{
				ShopType.Vouchers => "vouchers_shop",
				ShopType.Island => "island_shop",
				ShopType.City => "city_shop",
				ShopType.Globe => "globus_shop",
				ShopType.Unknown => "unknown_shop",
				ShopType.Avatars => "avatars_shop",
				_ => throw new NotImplementedException($"Unknown tracking ID of shop with type: {shopType}")
			};
	}
	
	private class StartLevelShopEventHandler : ShopEventHandler
	{
		public StartLevelShopEventHandler(
			string eventTypeName,
			bool wasSomeOfferClicked,
			LocationStatData locationStatData,
			ShopStatData shopStatData) : 
			base(wasSomeOfferClicked, locationStatData, shopStatData)
		{
			this.eventTypeLabel = "shop_start_level";
			this.eventName = eventTypeName;
		}
	}

	private class InLevelShopEventHandler : ShopEventHandler
	{
		public InLevelShopEventHandler(
			string eventTypeName,
			bool wasSomeOfferClicked,
			LocationStatData locationStatData,
			ShopStatData shopStatData) : 
			base(wasSomeOfferClicked, locationStatData, shopStatData)
		{
			this.eventTypeLabel = "shop_in_level";
			this.eventName = eventTypeName;
		}
	}
	
	/// <summary>
	/// Subclasses must assign eventTypeLabel and eventName in their constructors; the null! initial
	/// values only silence nullable warnings.
	/// </summary>
	private abstract class ShopEventHandler
	{
		protected string eventTypeLabel = null!;
		protected string eventName = null!;
		protected int eventValue; // 0 or 1

		protected readonly LocationStatData locationStatData;
		protected readonly ShopStatData shopStatData;

		public ShopEventHandler(
			bool wasSomeOfferClicked,
			LocationStatData locationStatData,
			ShopStatData shopStatData)
		{
			this.locationStatData = locationStatData;
			this.shopStatData = shopStatData;

			eventValue = wasSomeOfferClicked ? 1 : 0;
		}

		public void FireEvent()
		{
			DataTracking.FireEvent(
				"UI",
				eventTypeLabel,
				eventName,
				"leave",
				eventValue,
				GetShopEventStatGroups());
		}

		/// <summary>
		/// A new array is built on each call, with standard stats first, location second and shop
		/// stats last.
		/// </summary>
		private DataTracking.StatGroup[] GetShopEventStatGroups() => new DataTracking.StatGroup[]
		{
			new DataTracking.StandardStats(),
			GetLocationStatGroup(),
			new DataTracking.UserStats(),
			new DataTracking.FlagStats(),
			new DataTracking.BalanceStats(),
			new DataTracking.EventStats(),
			new DataTracking.ABTestStats(),
			GetShopStatGroup()
		};

		private DataTracking.LocationStats GetLocationStatGroup()
		{
			return new DataTracking.LocationStats(
				city: locationStatData.City,
				lvl_title: locationStatData.LevelTitle,
				tier: locationStatData.LevelTierIndex);
		}
		
		/// <summary>
		/// Each ShopStatData value is copied as is, so stats a tracker never set go out as empty
		/// strings and WasMoreOffersShown as false.
		/// </summary>
		private DataTracking.ShopStat GetShopStatGroup()
		{
			return new DataTracking.ShopStat(
				iapsListLine: shopStatData.IAPSListLine,
				iapsPriceListLine: shopStatData.IAPSPriceListLine,
				boostersPacksListLine: shopStatData.BoostersPacksListLine,
				boostersPriceListLine: shopStatData.BoostersPriceListLine,
				tabsSequence: shopStatData.TabsSequence,
				wasMoreOffersShown: shopStatData.WasMoreOffersShown,
				enterPacksLine: shopStatData.EnterPacksLine,
				infiniteLivesLine: shopStatData.InfiniteLivesLine);
		}
	}

	public class LocationStatData
	{
		public string LevelTitle { get; set; } = string.Empty;
		public int LevelTierIndex { get; set; }
		public City? City { get; set; }
	}

	/// <summary>
	/// All strings default to empty so an override that sets only some fields still sends defined
	/// values.
	/// </summary>
	public class ShopStatData
	{
		public bool WasMoreOffersShown { get; set; }
		
		public string TabsSequence { get; set; } = string.Empty;
		public string IAPSListLine { get; set; } = string.Empty;
		public string IAPSPriceListLine { get; set; } = string.Empty;
		public string BoostersPacksListLine { get; set; } = string.Empty;
		public string BoostersPriceListLine { get; set; } = string.Empty;
		public string EnterPacksLine { get; set; } = string.Empty;
		public string InfiniteLivesLine { get; set; } = string.Empty;
	}
}

/*
 * Describes one shop item, either a booster or a power-up, as parallel arrays of pack quantities
 * and prices plus a popular-pack marker. The data comes from the Boosters or PowerUps tables, or
 * is passed in directly. Count, tracking-name, coin-pack config and product-id lookups go to the
 * booster or power-up side, depending on which enum field differs from the -1 sentinel. Tracking
 * helpers pair Quantities[i] with Prices[i] into strings such as name_3 with price 300.
 * ShowPurchaseDialog picks the dialog by pack count, and the cheat builder rebuilds items with
 * edited arrays to preview layouts.
 */
using System.Collections.Generic;
using System.Linq;
using Yuzu.Json;
using System;
using Match.Shop;
using RainbowDash;
using Lime;

namespace Match
{
	public class BoosterOrPowerUpItemInfo
	{
		/// <summary>
		/// -1 marks the kind this item is not; each enum-based constructor sets the other enum
		/// field to it.
		/// </summary>
		public bool IsBooster => Booster != (BoosterType)(-1);
		public bool IsPowerUp => PowerUp != (PowerUpType)(-1);

		public readonly string Type;
		public readonly int[] Quantities;
		public readonly int[] Prices;
		public readonly int PopularPack;
		public readonly BoosterType Booster;
		public readonly PowerUpType PowerUp;

		public BoosterOrPowerUpItemInfo(BoosterType type)
		{
			Booster = type;
			PowerUp = (PowerUpType)(-1);
			Type = type.ToString();
			Prices = Boosters.GetPackPrices(type) ?? Array.Empty<int>();
			int defaultQuantity = Boosters.GetPurchaseQuantity(type);
			var quantities = Boosters.GetPackQuantities(type);
			// A null price table became an empty array above, so Prices.Length is safe here. When
			// pack quantities are missing, the default purchase quantity is repeated once per
			// price: for example, 3 prices and a default of 1 give [1, 1, 1], which keeps both
			// arrays the same length.
			Quantities = quantities ?? Enumerable.Repeat(defaultQuantity, Prices.Length).ToArray();
			PopularPack = Boosters.GetPopularPack(type);
		}

		public BoosterOrPowerUpItemInfo(PowerUpType type, bool useCompactShopInfo = false)
		{
			Booster = (BoosterType)(-1);
			PowerUp = type;
			Type = type.ToString();
			// useCompactShopInfo switches all four lookups (prices, default quantity, pack
			// quantities, popular pack) to the compact-shop tables together, so the arrays come
			// from one source.
			Prices = (useCompactShopInfo ? PowerUps.GetPackPricesForCompactShop(type) : PowerUps.GetPackPrices(type)) ?? Array.Empty<int>();
			int defaultQuantity = useCompactShopInfo ? PowerUps.GetPurchaseQuantityForCompactShop(type) : PowerUps.GetPurchaseQuantity(type);
			var quantities = useCompactShopInfo ? PowerUps.GetPackQuantitiesForCompactShop(type) : PowerUps.GetPackQuantities(type);
			Quantities = quantities ?? Enumerable.Repeat(defaultQuantity, Prices.Length).ToArray();
			PopularPack = useCompactShopInfo ? PowerUps.GetPopularPackForCompactShop(type) : PowerUps.GetPopularPack(type);
		}

		/// <summary>
		/// Stores the given arrays as they are, without checking their lengths against each other;
		/// the cheat menu below uses this to preview edited pack lists.
		/// </summary>
		public BoosterOrPowerUpItemInfo(string type, int[] quantities, int[] prices, int popularPack)
		{
			Type = type;
			Prices = prices;
			Quantities = quantities;
			PopularPack = popularPack;
		}
		
		public void SetCount(int count)
		{
			if (IsBooster)
			{
				Boosters.SetCount(Booster, count);
			}
			else if (IsPowerUp)
			{
				PowerUps.SetCount(PowerUp, count);
			}
		}

		public int GetCount()
		{
			if (IsBooster)
			{
				return Boosters.GetCount(Booster);
			}
			if (IsPowerUp)
			{
				return PowerUps.GetCount(PowerUp);
			}

			return 0;
		}

		public string GetDataTrackingName()
		{
			if (IsBooster)
			{
				return Boosters.GetDataTrackingName(Booster);
			}
			if (IsPowerUp)
			{
				return PowerUps.GetDataTrackingName(PowerUp);
			}

			return null;
		}

		public Config.CoinPackConfig GetCoinPackConfig(int tier)
		{
			if (IsBooster) return The.Config.GetCoinPackConfig(Booster, tier);
			if (IsPowerUp) return The.Config.GetCoinPackConfig(PowerUp, tier);
			return null;
		}
        

		/// <summary>
		/// Пролистывает информацию по бустерам.
		/// </summary>
		/// <returns>Имя бустера, Количество в пачке, Цена в пачке.</returns>
		public IEnumerable<ShopOfferDataTrackingInfo> GetInfoForShopOffersDataTracking()
		{
			// Because this is an iterator, the name lookup and the length check run on the first
			// MoveNext, not when the method is called, so mismatched arrays throw only then.
			// Quantities [1, 3] and Prices [100, 270] yield name_1 priced "100" and name_3 priced
			// "270".
			var boosterDataTrackingName = GetDataTrackingName();
			if (Quantities.Length != Prices.Length)
			    throw new InvalidOperationException("ShopOffersDataTracking: boosters quantities list size not equal for prices list size");
			var boostersCount = Quantities.Length;
			for (int boosterIndex = 0; boosterIndex < boostersCount; boosterIndex++) {
				yield return new ShopOfferDataTrackingInfo(
					id: $"{boosterDataTrackingName}_{Quantities[boosterIndex]}",
				    price: $"{Prices[boosterIndex]}"
				    );
			}
		}

		public string GetShopOffersDataTrackingBoostersPackListLine()
		{
			var boosterDataTrackingName = GetDataTrackingName();
			// Quantities [1, 3, 5] give name_1|name_3|name_5, in the same order as the price line
			// below, so the two lines read as pairs.
			return string.Join('|', Quantities.Select(count => $"{boosterDataTrackingName}_{count}"));
		}

		public string GetShopOffersDataTrackingBoostersPriceListLine()
		{
			return string.Join('|', Prices);
		}

		public string GetShopOffersDataTrackingBoosterLineByIndex(int index)
		{
			var boosterDataTrackingName = GetDataTrackingName();
			return $"{boosterDataTrackingName}_{Quantities[index]}";
		}

		public string GetCIAPProductId(int tier)
		{
			if (IsBooster)
			{
				// tier is 1-based while the product-id lookup takes a 0-based pack index, so tier
				// 1 maps to index 0.
				return Purchases.GetBoosterCoinPackProductId(Booster, tier - 1);
			}
			if (IsPowerUp)
			{
				return Purchases.GetPowerUpCoinPackProductId(PowerUp, tier - 1);
			}

			return null;
		}
        
		public static Dialog ShowPurchaseDialog(City city, BoosterOrPowerUpItemInfo info, BuyPacks.OnPurchaseHandler onPurchase, Action shopHandler = null, bool allowMinimalCoinPack = true)
		{
			// Exactly one price shows the single-item description dialog; any other count, zero
			// included, goes to the multi-pack BuyPacks dialog.
			var purchaseDialog = info.Prices.Length == 1
				? (Dialog)new BoosterDescriptionDialog(city, info, onPurchase, shopHandler, allowMinimalCoinPack)
				: new BuyPacks(city, info, onPurchase, shopHandler, allowMinimalCoinPack: allowMinimalCoinPack);
			return purchaseDialog;
		}
		
		public static void AddCheatsForShowPurchaseDialog(Section section, City city = City.Sydney, BuyPacks.OnPurchaseHandler onPurchase = null , System.Action shopHandler = null,  Dialog purchaseDialog = null, BoosterOrPowerUpItemInfo previousItem = null) {

			// Adds one entry per power-up and per booster value, each building a fresh item from
			// the default tables.
			var sPowerUps = section.SubSection("PowerUps");

			foreach (var itemType in Toolbox.GetEnumValues<PowerUpType>()){
				var captureedType = itemType;

				sPowerUps.Item(captureedType.ToString(), () => {
					ShowPurchaseDialog(itemInfo: new BoosterOrPowerUpItemInfo(captureedType));
				});
			}

			var sBoosters = section.SubSection("Boosters");

			foreach (var itemType in Toolbox.GetEnumValues<BoosterType>()){
				var captureedType = itemType;

				sBoosters.Item(captureedType.ToString(), () =>
				{
					ShowPurchaseDialog(itemInfo: new BoosterOrPowerUpItemInfo(captureedType));
				});
			}

			// These entries copy previousItem's arrays, so the previewed item changes while
			// previousItem stays as it was.
			if (previousItem != null) {
				var sModifyCurrent = section.SubSection("Modify current options");

				void AddPack(int price, int quantity, int discount)
				{
					sModifyCurrent.Item($"Add Pack({price}, {quantity}, {discount})", () => {
						// Both arrays are copied for Prices.Length elements, so Quantities must be
						// at least that long; the discount argument appears only in the caption.
						var prevPrices = previousItem.Prices.Length;

						var newPrices = new int[prevPrices + 1];
						var newQuantities = new int[prevPrices + 1];

						Array.Copy(previousItem.Prices, newPrices, prevPrices);
						Array.Copy(previousItem.Quantities, newQuantities, prevPrices);

						newPrices[prevPrices] = price;
						newQuantities[prevPrices] = quantity;
					
						ShowPurchaseDialog(itemInfo: new BoosterOrPowerUpItemInfo(previousItem.Type, newQuantities, newPrices, previousItem.PopularPack));
					});
				}

				AddPack(price: 100, quantity: 1, 0);
				AddPack(price: 300, quantity: 3, 0);
				AddPack(price: 500, quantity: 5, 0);
				AddPack(price: 90, quantity: 1, 10);
				AddPack(price: 270, quantity: 3, 10);
				AddPack(price: 250, quantity: 5, 50);

				for (int i = 0; i < previousItem.Prices.Length; i++) {
					// The per-iteration copy is needed because the lambda would otherwise capture
					// the single loop variable i and read its final value, Prices.Length, when
					// clicked.
					var packIndex = i;
					sModifyCurrent.Item($"Remove pack({i + 1})", () => {
						var prevPrices = previousItem.Prices.Length;

						var prices = previousItem.Prices.ToList();
						prices.RemoveAt(packIndex);
						var newPrices = prices.ToArray();

						var quantities = previousItem.Quantities.ToList();
						quantities.RemoveAt(packIndex);
						var newQuantities = quantities.ToArray();
					
						ShowPurchaseDialog(itemInfo: new BoosterOrPowerUpItemInfo(previousItem.Type, newQuantities, newPrices, previousItem.PopularPack));
					});
				}
				
				sModifyCurrent.Item("Move PopularPack", () => {
					var newItemInfo = new BoosterOrPowerUpItemInfo(
						previousItem.Type,
						previousItem.Quantities,
						previousItem.Prices,
						Mathf.Wrap(previousItem.PopularPack + 1, 1, previousItem.Prices.Length));
					ShowPurchaseDialog(itemInfo: newItemInfo);
				});
			}
			return;

			// This local function shadows the static ShowPurchaseDialog by name, so the
			// class-qualified call is needed to reach it. The new dialog is opened before the one
			// passed in as purchaseDialog is closed.
			void ShowPurchaseDialog(BoosterOrPowerUpItemInfo itemInfo)
			{
				var localize = BoosterOrPowerUpItemInfo.ShowPurchaseDialog(city, itemInfo, onPurchase, shopHandler);
				purchaseDialog?.Close();
			}
		}
	}
}

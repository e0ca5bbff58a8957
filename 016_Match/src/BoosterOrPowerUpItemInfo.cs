/*
 * Describes a booster or power-up shop offer as parallel arrays of pack prices and quantities plus
 * a popular-pack value, and opens a purchase dialog for it. Offers are built from the Boosters or
 * PowerUps lookups, or from explicit arrays. ShowPurchaseDialog picks the dialog type from the
 * pack count. The cheat helper registers menu items that show each type's dialog and, given a
 * previous item, items that add or remove packs or move the popular pack on a copy.
 */
using System;
using System.Linq;

namespace Match
{
	public class BoosterOrPowerUpItemInfo
	{
		public readonly string Type;
		/// <summary>
		/// Indexed in parallel with Prices: the cheat edits below read and change entry i of both
		/// arrays together.
		/// </summary>
		public readonly int[] Quantities;
		public readonly int[] Prices;
		/// <summary>
		/// The Move PopularPack cheat passes this plus one through Lime.Mathf.Wrap with bounds 1
		/// and Prices.Length.
		/// </summary>
		public readonly int PopularPack;


		public BoosterOrPowerUpItemInfo(BoosterType type)
		{
			Type = type.ToString();
			// A null lookup becomes an empty array, so Prices.Length and the fallback below are
			// safe to use.
			Prices = Boosters.GetPackPrices(type) ?? new int[0];
			var quantity = Boosters.GetPurchaseQuantity(type);
			var quantities = Boosters.GetPackQuantities(type);
			// Without per-pack quantities, every pack gets the single purchase quantity; for
			// example, three prices and quantity 2 give {2, 2, 2}.
			Quantities = quantities ?? Enumerable.Repeat(quantity, Prices.Length).ToArray();
			PopularPack = Boosters.GetPopularPack(type);
		}

		public BoosterOrPowerUpItemInfo(PowerUpType type)
		{
			Type = type.ToString();
			Prices = PowerUps.GetPackPrices(type) ?? new int[0];
			var quantity = PowerUps.GetPurchaseQuantity(type);
			var quantities = PowerUps.GetPackQuantities(type);
			Quantities = quantities ?? Enumerable.Repeat(quantity, Prices.Length).ToArray();
			PopularPack = PowerUps.GetPopularPack(type);
		}

		/// <summary>
		/// The arrays are stored as given, so the cheats build fresh arrays rather than editing an
		/// existing item.
		/// </summary>
		public BoosterOrPowerUpItemInfo(string type, int[] quantities, int[] prices, int popularPack)
		{
			Type = type;
			Prices = prices;
			Quantities = quantities;
			PopularPack = popularPack;
		}

		public static Dialog ShowPurchaseDialog(
			City city,
			BoosterOrPowerUpItemInfo info,
			BuyPacks.OnPurchaseHandler onPurchase,
			Action shopHandler = null,
			Action<Dialog, string> tryButtonClicked = null,
			bool allowMinimalCoinPack = true)
		{
			// Exactly one price opens the single-item description dialog; zero or several prices
			// open the multi-pack BuyPacks dialog.
			if (info.Prices.Length == 1) {
				int quantity = info.Quantities[0];
				int price = info.Prices[0];
				return new BoosterDescriptionDialog(city, info, onPurchase, shopHandler, tryButtonClicked, allowMinimalCoinPack);
			}
			
			return new BuyPacks(city, info, onPurchase, shopHandler, tryButtonClicked, null, allowMinimalCoinPack);
		}

		public static void AddCheatsForShowPurchaseDialog(
			RainbowDash.Section section,
			City city = City.Sydney,
			BuyPacks.OnPurchaseHandler onPurchase = null,
			Action shopHandler = null,
			Action<Dialog, string> tryButtonClicked = null,
			Dialog purchaseDialog = null,
			BoosterOrPowerUpItemInfo previousItem = null
		)
		{
			// Shows the new dialog first, then closes purchaseDialog if one was passed in.
			Action<BoosterOrPowerUpItemInfo> showDialogHelper = (BoosterOrPowerUpItemInfo itemInfo) =>
			{
				ShowPurchaseDialog(city, itemInfo, onPurchase, shopHandler, tryButtonClicked);
				if (purchaseDialog != null) {
					purchaseDialog.Close();
				}
			};
			
			var sPowerUps = section.SubSection("PowerUps");
			foreach (var powerUpType in Toolbox.GetEnumValues<PowerUpType>()) {
				// Copied into a per-iteration local so each closure keeps its own type.
				var powerUpTypeLocal = powerUpType;
				sPowerUps.Item(powerUpTypeLocal.ToString(),() =>
				{
					BoosterOrPowerUpItemInfo info = new BoosterOrPowerUpItemInfo(powerUpTypeLocal);
					showDialogHelper(info);
				});
			}
			var sBoosters = section.SubSection("Boosters");
			foreach (var boosterType in Toolbox.GetEnumValues<BoosterType>()) {
				var boosterTypeLocal = boosterType;
				sBoosters.Item(boosterTypeLocal.ToString(), () => {
					BoosterOrPowerUpItemInfo info = new BoosterOrPowerUpItemInfo(boosterTypeLocal);
					showDialogHelper(info);
				});
			}

			if (previousItem != null) {
				var sModifyCurrent = section.SubSection("Modify current options");
				// Each call registers one menu item; the discount only appears in its label and is
				// not stored in the item.
				Action<int, int, int> CreateAddPack = (price, quantity, discount) => {
					sModifyCurrent.Item($"Add Pack({price}, {quantity}, {discount})", () => {
						// Appends the new pack after copies of the old arrays; for example, prices
						// {100, 300} with Add Pack(90, 1, 10) become {100, 300, 90}.
						var length = previousItem.Prices.Length;
						var newLength = length + 1;
						var newPrices = new int[newLength];
						var newQuantities = new int[newLength];
						Array.Copy(previousItem.Prices, newPrices, length);
						Array.Copy(previousItem.Quantities, newQuantities, length);
						newPrices[length] = price;
						newQuantities[length] = quantity;
						BoosterOrPowerUpItemInfo modifiedItem = new BoosterOrPowerUpItemInfo(previousItem.Type, newQuantities, newPrices, previousItem.PopularPack);
						showDialogHelper(modifiedItem);
					}); 
				};
				CreateAddPack(100, 1, 0);
				CreateAddPack(300, 3, 0);
				CreateAddPack(500, 5, 0);
				CreateAddPack(90, 1, 10);
				CreateAddPack(270, 3, 10);
				CreateAddPack(250, 5, 50);
				//RemovePack
				Action<int> CreateRemovePack = (index) => {
					// The label numbers packs from 1, while index is zero-based.
					sModifyCurrent.Item($"Remove pack({index + 1})", () => {
						var length = previousItem.Prices.Length;
						var newListOfPrices = previousItem.Prices.ToList();
						newListOfPrices.RemoveAt(index);
						var newListOfQuantities = previousItem.Quantities.ToList();
						newListOfQuantities.RemoveAt(index);
						BoosterOrPowerUpItemInfo modifiedItem = new BoosterOrPowerUpItemInfo(previousItem.Type, newListOfQuantities.ToArray(), newListOfPrices.ToArray(), previousItem.PopularPack);
						showDialogHelper(modifiedItem);
					});
				};
				// One remove item is registered for each pack previousItem has at the time the
				// menu is built.
				for (int i = 0; i < previousItem.Prices.Length; i++) {
					CreateRemovePack(i);
				}
				//ModifyPopularPack
				sModifyCurrent.Item($"Move PopularPack", () => {
					BoosterOrPowerUpItemInfo modifiedItem = new BoosterOrPowerUpItemInfo(previousItem.Type, previousItem.Quantities, previousItem.Prices, Lime.Mathf.Wrap(previousItem.PopularPack + 1, 1, previousItem.Prices.Length));
					showDialogHelper(modifiedItem);
				});
			}
		}
	}
}

/*
 * Decides, for a shortfall of coins, vouchers or pearls, whether to open the compact two-pack shop
 * or fall back to the full shop on the matching page. Each Show method first asks its pack-index
 * helper for the smallest pack that, added to the current balance, covers the need, and a result
 * of -1 means there is no compact offer. The compact path puts a currency-specific controller into
 * a CompactShopDialog and passes (dialog, purchased) to onExit when it closes. The fallback builds
 * a ShopBuilder that carries the same onExit.
 */
using Match.BuildYourIsland;
using Match.Shop;
using Match.Shop.Compact;
using Yuzu;

namespace Match
{
	public static class CompactShopBuilder
	{
		/// <summary>
		/// Returns the first pack whose amount plus current gold reaches needCoins, starting at
		/// index 1 when minimal packs are disallowed. For example, gold 50, need 300 and amounts
		/// 100, 500, 1000 give index 1. The result becomes -1 when the following pack has no
		/// positive amount, because the compact shop shows this pack and the next one.
		/// </summary>
		private static int GetMinNecessaryCoinPackIndex(int needCoins, bool allowMinimalCoinPack = true)
		{
			int minPack = -1;
			for (int i = allowMinimalCoinPack ? 0 : 1; i < The.Config.ShopCoinPackAmounts.Length; i++) {
				if (The.Config.GetCoinPackAmount(i) + The.Progress.Gold >= needCoins) {
					minPack = i;
					break;
				}
			}
			// Note: skip option only if the next pack has no asset.
			if (The.Config.GetCoinPackAmount(minPack + 1) <= 0) {
				minPack = -1;
			}
			return minPack;
		}

		public static bool ShowCoinsOrDefault(City city, int needCoins, System.Action<Dialog, bool> onExit, string attemptedPurchaseItemId = null, bool allowNewShopInstance = true, bool allowMinimalCoinPack = true, ScoreUpdater externalScoreUpdater = null)
		{
			int minPack = GetMinNecessaryCoinPackIndex(needCoins, allowMinimalCoinPack);
			// The compact dialog opens only for a real shortfall, when context-sensitive coin IAPs
			// are allowed and a usable pack pair exists.
			if (needCoins > 0 && Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins) && minPack != -1) {
				Toolbox.LogCustomPlacement(placementName: "context_iap_coins");
				var controller = new CoinsController(city, needCoins, minPack, attemptedPurchaseItemId);
				var d = new CompactShopDialog(controller, externalScoreUpdater);
				// On close, logs the not-enough-coins placement if nothing was bought, then
				// reports the dialog and purchase result.
				d.Closed += () => {
					if (!controller.IsPurchased) {
						Toolbox.LogCustomPlacement(placementName: "not_enough_coins");
					}
					onExit?.Invoke(d, controller.IsPurchased);
				};
				return true;
			} else {
				// When allowNewShopInstance is false nothing is shown and onExit is not called
				// here. The false return tells the caller that no compact dialog opened.
				if (allowNewShopInstance) {
					var builder = new ShopBuilder();
					builder
						.SetCity(city)
						.SetLackingCoinsMode(needCoins)
						.SetOnExitAction(onExit)
						.SetRequestedPage(ShopPages.Coins);
					builder.Build(ShopType.Unknown);
				}

				return false;
			}
		}

		public static Dialog ShowVouchersOrDefault(City city, int needVouchers, System.Action<Dialog, bool> onExit, string attemptedPurchaseItemId = null)
		{
			int minPack = GetMinNecessaryVoucherPackIndex(needVouchers);
			// Same gate as coins, but it checks the voucher context IAP flag. Unlike the coin
			// path, both branches return the dialog they open.
			if (needVouchers > 0 && Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Vouchers) && minPack != -1) {
				Toolbox.LogCustomPlacement(placementName: "context_iap_vouchers");
				var controller = new VouchersController(city, minPack, attemptedPurchaseItemId);
				var d = new CompactShopDialog(controller, null);
				d.Closed += () => { onExit?.Invoke(d, controller.IsPurchased); };
				return d;
			} else {
				var builder = new ShopBuilder();
				builder
					.SetCity(city)
					.SetOnExitAction(onExit)
					.SetRequiredPages(new[] { ShopPages.Vouchers })
					.SetRequestedPage(ShopPages.Vouchers);
				return builder.Build(ShopType.Unknown);
			}
		}

		/// <summary>
		/// Voucher counterpart of the coin helper, always starting at pack 0 and reading amounts
		/// through VouchersPage.
		/// </summary>
		private static int GetMinNecessaryVoucherPackIndex(int needVouchers)
		{
			int minPack = -1;
			for (int i = 0; i < The.Config.ShopVoucherPackAmounts.Length; i++) {
				if (VouchersPage.GetVouchersPackAmount(i) + The.Progress.Vouchers >= needVouchers) {
					minPack = i;
					break;
				}
			}
			// Note: skip option only if the next pack has no asset.
			if (VouchersPage.GetVouchersPackAmount(minPack + 1) <= 0) {
				minPack = -1;
			}

			return minPack;
		}
		
		public static Dialog ShowPearlsOrDefault(City city, int needPearls, System.Action<Dialog, bool> onExit, string attemptedPurchaseItemId = null)
		{
			int minPack = GetMinNecessaryPearlPackIndex(needPearls);
			// Pearls skip the context-sensitive IAP check; only the shortfall and pack
			// availability decide.
			if (needPearls > 0 && minPack != -1) {
				var controller = new PearlsController(city, minPack, attemptedPurchaseItemId);
				var d = new CompactShopDialog(controller, null);
				d.Closed += () => { onExit?.Invoke(d, controller.IsPurchased); };
				return d;
			} else {
				var builder = new ShopBuilder();
				builder
					.SetCity(city)
					.SetOnExitAction(onExit)
					.SetRequiredPages(new[] { ShopPages.Pearls })
					.SetRequestedPage(ShopPages.Pearls);
				return builder.Build(ShopType.Unknown);
			}
		}

		private static int GetMinNecessaryPearlPackIndex(int needPearls)
		{
			int minPack = -1;
			var e = The.EventManager.BuildYourIsland;
			var packs = e.Config.PearlOffers;
			var packCount = packs.Length;
			for (int i = 0; i < packCount; i++) {
				if (packs[i].Amount + e.EconomyManager.Pearls >= needPearls) {
					minPack = i;
					break;
				}
			}
			// Note: skip option if there is no next pack or the next pack has no asset.
			if (packCount <= minPack + 1 || packs[minPack + 1].Amount <= 0) {
				minPack = -1;
			}

			return minPack;
		}
	}
}

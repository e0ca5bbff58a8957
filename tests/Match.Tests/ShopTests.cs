using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (shop_globe.txt, intro and tutorials skipped) shared by the shop tests.
	/// </summary>
	public class ShopRun
	{
		public readonly string Log = QaStartTests.Run("--frames 2200 --testscript:shop_globe.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class ShopTests : IClassFixture<ShopRun>
	{
		readonly string log;

		public ShopTests(ShopRun run)
		{
			log = run.Log;
		}

		// The globe's store button opens the shop with its coins and upgrades pages' products; a booster bought there
		// with gold is granted (the game's analytics log) and its price taken from the profile's gold.
		[Fact]
		public void StoreFromTheGlobeSellsABoosterForGold()
		{
			Assert.Contains("Shell/UiScenes/Shop/CoinsFrame/SlotCoins", log);
			Assert.Contains("Dequeue event 'PageChangeRequest : Match.Shop.UpgradesPage'", log);
			Assert.Contains("booster: BoosterDescriptionPlus", log);
			Assert.Contains("Analytics event collect 3 0 economy/lightning/buy_powerups", log);
			Assert.Contains("gold before: 500", log);
			Assert.Contains("gold after: 400", log);
		}

		// A booster that costs more gold than the profile holds brings up the compact coins shop; a coin pack bought
		// there with real money ends in the game's no-network dialog, as the store gives no price: no gold is added.
		[Fact]
		public void NotEnoughGoldOpensTheCompactShopWhosePurchaseEndsUnpaid()
		{
			Assert.Contains("not enough gold: CompactShop", log);
			Assert.Contains("Dequeue event 'SlotClicked`1 : Match.Shop.Coins.CompactCoinsPackSlot'", log);
			Assert.Contains("after coins purchase: NoNetwork", log);
			Assert.Contains("gold after coins purchase: 400", log);
		}

		// The globe's travel vouchers button opens the shop on its vouchers page; a voucher pack bought with real money
		// ends in the game's no-network dialog, as the store gives no price for it: nothing is bought.
		[Fact]
		public void ShopFromTheGlobeShowsItsPageAndAPurchaseEndsUnpaid()
		{
			Assert.Contains("Finish loading dialog ShopDialog", log);
			Assert.Contains("shop: Shop", log);
			Assert.Contains("Dequeue event 'SlotClicked`1 : Match.Shop.Vouchers.VouchersSlot'", log);
			Assert.Contains("after purchase: NoNetwork", log);
		}

		// Restore purchases from the globe's options: the store finds nothing to restore, so the game's wait box closes
		// with no "not restored" alert and the options stay on top.
		[Fact]
		public void RestoreFromOptionsFindsNothingToRestore()
		{
			Assert.Contains("options: OptionsNEW", log);
			Assert.Contains("Closed dialog: Wait", log);
			Assert.Contains("after restore: OptionsNEW", log);
		}
	}
}

using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (shop_globe.txt, intro and tutorials skipped) shared by the shop tests.
	/// </summary>
	public class ShopRun
	{
		public readonly string Log = QaStartTests.Run("--frames 900 --testscript:shop_globe.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class ShopTests : IClassFixture<ShopRun>
	{
		readonly string log;

		public ShopTests(ShopRun run)
		{
			log = run.Log;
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
	}
}

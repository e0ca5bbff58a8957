using System;
using System.Reflection;
using Xunit;

namespace Match.Tests
{
	// Shop prices on the game's globals as the start makes them. The board tests boot the same
	// globals, so these run in their collection, never beside them.
	[Collection("Test collection for Match.Tests.BoardPlayTests")]
	public class WrittenLogicTests
	{
		// The globals as the board tests make them (the app, an empty profile, the shipped config, the events), once.
		static void Boot() => typeof(BoardPlayTests).GetMethod("Boot", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

		[Fact]
		public void StorePricesReachTheProductsAndThePayerTier()
		{
			Boot();
			Purchases.Register();
			// The store answers each product that Register asked for, as BFGPurchaseManager passes it on.
			var priceUpdated = (ProductPriceUpdatedHandler)typeof(BFGPurchaseManager)
				.GetField(nameof(BFGPurchaseManager.ProductPriceUpdated), BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			foreach (var id in BFGPurchaseManager.GetRegisteredProducts()) {
				priceUpdated(id, "4,99\u00A0₽", "RUB", 4.99);
			}

			Assert.Equal("4,99 RUB", Purchases.TravelPassPremium.GetPrice());
			Assert.Equal("4,99 RUB", Purchases.IslandPearlIds[0].GetPrice());
			The.Progress.RealMoneySpent["RUB"] = 20;
			The.Progress.LastPurchaseTime = DateTime.Now;
			Assert.Equal(2, The.Progress.GetPayerTier());
		}
	}
}

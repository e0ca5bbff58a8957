using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One QA start (map_shop.txt, intro and tutorials skipped) that reaches Sydney's city map and opens its shop.
	/// </summary>
	public class MapShopRun
	{
		public readonly string Log = QaStartTests.Run("--frames 4000 --testscript:map_shop.txt --TestLocal --DisableIntroAndTutorials");
	}

	/// <summary>
	/// Two QA starts on one HOME: the first makes the save a returning player's (returning_seen.txt); the second, with the
	/// bundles that the start's download task attaches up to the passport's, builds that player's globe
	/// (offer_language.txt).
	/// </summary>
	public class OfferAndLanguageRun
	{
		static readonly string[] Bundles = { "VO", "Skins", "Tournament", "Bingo", "TrialLifeLifter", "VipAccount", "CityList",
			"PuzzleEventCommon", "Passport" };

		public readonly string Log;

		public OfferAndLanguageRun()
		{
			var home = Directory.CreateTempSubdirectory("match-offer").FullName;
			QaStartTests.Run("--frames 600 --testscript:returning_seen.txt --TestLocal --DisableIntroAndTutorials", home);
			Log = QaStartTests.Run("--frames 3600 --testscript:offer_language.txt --TestLocal", home,
				System.Array.ConvertAll(Bundles, b => b + "_v0.iOS"));
		}
	}

	public class OffersAndLanguageTests : IClassFixture<MapShopRun>, IClassFixture<OfferAndLanguageRun>
	{
		readonly string map, globe;

		public OffersAndLanguageTests(MapShopRun mapRun, OfferAndLanguageRun globeRun)
		{
			map = mapRun.Log;
			globe = globeRun.Log;
		}

		// The city map's store button (Map.OpenStore) builds the city shop, whose coins page shows its packs; its upgrades
		// and resources pages show in turn.
		[Fact]
		public void StoreFromTheCityMapShowsItsPages()
		{
			Assert.Contains("map: CityMapScreenNEW", map);
			Assert.Contains("Finish loading dialog ShopDialog", map);
			Assert.Contains("Shell/UiScenes/Shop/CoinsFrame/SlotCoins", map);
			Assert.Contains("map store: Shop", map);
			Assert.Contains("Dequeue event 'PageChangeRequest : Match.Shop.UpgradesPage'", map);
			Assert.Contains("Dequeue event 'PageChangeRequest : Match.Shop.ResourcesPage'", map);
		}

		// The VIP pass offer that the config makes due is shown by the globe's popups; its purchase with real money ends
		// in the game's no-network dialog, as the store gives no price: unpaid.
		[Fact]
		public void GlobePopupShowsTheVipOfferWhosePurchaseEndsUnpaid()
		{
			Assert.Contains("Analytics event show 0 0 meta/vip_account/", globe);
			Assert.Contains("Finish loading dialog EventDialog", globe);
			Assert.Contains("offer: Dialog", globe);
			Assert.Contains("after offer purchase: NoNetwork", globe);
		}

		// Options' language button on the globe answers with the game's alert (language selection only from the main
		// menu), as the globe opens Options without language selection.
		[Fact]
		public void OptionsLanguageButtonOnTheGlobeAnswersWithItsAlert()
		{
			Assert.Contains("options: OptionsNEW", globe);
			Assert.Contains("Loading scene Shell/Alert", globe);
			Assert.Contains("after language button: Alert", globe);
		}
	}
}

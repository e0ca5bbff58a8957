using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Two QA starts on one HOME: the first makes the save a returning player's (returning_seen.txt); the second builds
	/// that player's common globe, with the server's config set by returning_globe.txt and opened with a link mid-run.
	/// </summary>
	public class ReturningPlayerRun
	{
		public readonly string Log;

		public ReturningPlayerRun()
		{
			var home = Directory.CreateTempSubdirectory("match-returning").FullName;
			QaStartTests.Run("--frames 600 --testscript:returning_seen.txt --TestLocal --DisableIntroAndTutorials", home);
			Log = QaStartTests.Run("--frames 1800 --testscript:returning_globe.txt --TestLocal --link https://deeplink.example/store/upgrades", home);
		}
	}

	public class ReturningPlayerTests : IClassFixture<ReturningPlayerRun>
	{
		readonly string log;

		public ReturningPlayerTests(ReturningPlayerRun run) => log = run.Log;

		// The globe's popups (PopupManager) show the king pack offer that the config makes due; its OK opens the shop,
		// where the king pack bought with real money ends in the game's no-network dialog: unpaid.
		[Fact]
		public void GlobeOfferShowsAndItsPurchaseEndsUnpaid()
		{
			Assert.Contains("[Info] Launching common globe", log);
			Assert.Contains("offer: PromoCoins.Sam", log);
			Assert.Contains("Dequeue event 'SlotClicked`1 : Match.Shop.Coins.KingPackSlot'", log);
			Assert.Contains("after purchase: NoNetwork", log);
		}

		// The link given mid-run is kept by DeepLinkManager and taken by the globe, which opens the shop on its page.
		[Fact]
		public void LinkOpensTheShopOnItsPage()
		{
			var linked = log.Substring(log.IndexOf("Deeplink - received https://deeplink.example/store/upgrades"));
			Assert.Contains("[CustomPlacement]: boost_enter", linked);
			Assert.Contains("after link: Shop", linked);
		}
	}
}

using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Two QA starts on one HOME with the island's bundle downloaded: the first wins Sydney's levels and begins the
	/// island's mini-game from the globe (island_promo_minigame.txt); the second opens Sydney's map, where the ticket
	/// mania's badge opens its promo, whose call to action opens the island (island_promo.txt). About a minute and a half.
	/// </summary>
	public class IslandPromoTests
	{
		// The mini-game begins (its start event, which saves it done); on Sydney's map the ticket mania's cheat activates
		// it (its start event), its badge shows the promo, whose call to action closes the map and shows the island
		// (IslandMapDialog, whose scene is Island; the game fires enter_island).
		[Fact]
		public void TheTicketManiaPromoOpensTheIslandFromTheMap()
		{
			var home = Directory.CreateTempSubdirectory("match-island-promo").FullName;
			var minigame = QaStartTests.Run("--frames 3000 --testscript:island_promo_minigame.txt --TestLocal --DisableIntroAndTutorials",
				home, "BuildYourIsland_v0.iOS");
			Assert.Contains("Analytics event start 0 0 buildyourisland/minigame/", minigame);
			var log = QaStartTests.Run("--frames 2000 --testscript:island_promo.txt --TestLocal", home, "BuildYourIsland_v0.iOS");
			Assert.Contains("Analytics event start 0 0 meta/ticket_mania/", log);
			Assert.Contains("promo: PromoDialog", log);
			var cta = log.Substring(log.IndexOf("promo: PromoDialog"));
			Assert.Contains("Closing dialog: CityMapScreenNEW", cta);
			Assert.Contains("Analytics event enter_island", cta);
			Assert.Contains("island: Island", cta);
		}
	}
}

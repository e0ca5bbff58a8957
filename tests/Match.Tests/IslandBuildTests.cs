using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Two QA starts on one HOME: the first makes the save a returning player's (returning_seen.txt); the second, with the
	/// island's bundle downloaded, opens the island from the globe and builds on it with tickets and pearls
	/// (island_build.txt).
	/// </summary>
	public class IslandBuildTests
	{
		// The cheats give 1000 tickets and 100 pearls (their balance read back from the cheats' own titles). The side
		// panel's first spot is built through its slot's build button and the reskin menu's OK: the game raises its
		// SpotBuiltTrigger and saves, and the tickets drop by the spot's cost (100). The built spot's menu buys a locked
		// skin with its purchase button: pearls drop by the skin's price (40), its fame (40) reaches the island's first
		// level, whose reward dialog gives 100 tickets.
		[Fact]
		public void ASpotIsBuiltForTicketsAndASkinBoughtForPearls()
		{
			var home = Directory.CreateTempSubdirectory("match-island-build").FullName;
			QaStartTests.Run("--frames 600 --testscript:returning_seen.txt --TestLocal --DisableIntroAndTutorials", home);
			var log = QaStartTests.Run("--frames 6000 --testscript:island_build.txt --TestLocal", home, "BuildYourIsland_v0.iOS");
			Assert.Contains("tickets before the build: Remove tickets, current 1000", log);
			Assert.Contains("pearls before the skin: Remove pearls, current 100", log);
			Assert.Contains("Dequeue event 'SpotClicked : SpotSlot : Spot : Area1/Spot1'", log);
			Assert.Contains("Raise trigger 'Match.BuildYourIsland.IslandMap.SpotBuiltTrigger'", log);
			Assert.Contains("tickets after the build: Remove tickets, current 900", log);
			Assert.Contains("Dequeue event 'PurchaseClicked'", log);
			Assert.Contains("Fly 23 resources for 40 fame", log);
			Assert.Contains("Finish loading dialog ThresholdRewardDialog", log);
			Assert.Contains("skin bought: true", log);
			Assert.Contains("pearls after the skin: Remove pearls, current 60", log);
			Assert.Contains("tickets after the reward: Remove tickets, current 1000", log);
		}
	}
}

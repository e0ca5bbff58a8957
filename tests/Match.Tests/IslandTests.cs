using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Two QA starts on one HOME: the first makes the save a returning player's (returning_seen.txt); the second, with the
	/// island's bundle downloaded, opens the island from the globe (island_open.txt).
	/// </summary>
	public class IslandTests
	{
		// The cheat menu enables the event and completes Sydney; the island's badge reopens the globe for the mini-game,
		// which starts (its analytics event) and marks itself done; the badge then selects the island's pin, whose popup's
		// Play opens the island: the game fires its enter_island event and IslandMapDialog is the top dialog.
		[Fact]
		public void TheIslandOpensFromTheGlobe()
		{
			var home = Directory.CreateTempSubdirectory("match-island").FullName;
			QaStartTests.Run("--frames 600 --testscript:returning_seen.txt --TestLocal --DisableIntroAndTutorials", home);
			var log = QaStartTests.Run("--frames 2400 --testscript:island_open.txt --TestLocal", home, "BuildYourIsland_v0.iOS");
			Assert.Contains("Done building index", log);
			Assert.Contains("Analytics event start 0 0 buildyourisland/minigame/", log);
			Assert.Contains("Analytics event enter_island 0 0 meta//click", log);
			Assert.Contains("island: true", log);
			// The first visit unlocks the first area and then raises the arrival trigger.
			Assert.Contains("Raise trigger 'Match.BuildYourIsland.IslandMap.ArrivalTrigger'", log);
		}
	}
}

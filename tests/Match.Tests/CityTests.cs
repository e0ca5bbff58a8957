using System.Text.RegularExpressions;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (city_map.txt, intro and tutorials skipped) shared by the city map tests: the intro level is
	/// won by its skip cheat and Sydney's map is shown; a tap closes the tutorial and Sam's first-run dialog,
	/// the arrival opens the first level, and the map's cheat menu opens a mini-game, whose play button starts a round,
	/// played by taps to its win and reward.
	/// </summary>
	public class CityMapRun
	{
		public readonly string Log = QaStartTests.Run("--frames 3800 --testscript:city_map.txt --TestLocal --DisableIntroAndTutorials");
	}

	/// <summary>The hub and the cities from the QA start, a new player each run, driven by the scripts city_*.txt.</summary>
	public class CityTests : IClassFixture<CityMapRun>
	{
		readonly string mapLog;

		public CityTests(CityMapRun run)
		{
			mapLog = run.Log;
		}

		// The intro level, tapped through its own button, shows its first tutorial; its tap-anywhere button closes it, and
		// the intro's skip cheat wins the level, which goes on to Sydney's map.
		[Fact]
		public void TheIntrosTutorialPassedLeadsToSydneysMap()
		{
			var log = QaStartTests.Run("--frames 2600 --testscript:city_intro.txt --TestLocal");
			Assert.Contains("top dialog: TutorialScene", log);
			Assert.Matches(new Regex("Closed dialog: TutorialScene[\\s\\S]*after the tutorial: *\r?$", RegexOptions.Multiline), log);
			Assert.Contains("[CHEAT]: Intro/Skip", log);
			Assert.Contains("Finish loading dialog SydneyNew", log);
			Assert.Contains("city: Sydney", log);
		}

		// The intro level won by its skip cheat completes once: the map loader shows Sydney's map, the city the script sees.
		[Fact]
		public void IntroSkippedLeadsToSydneysMap()
		{
			Assert.Single(Regex.Matches(mapLog, "Creating map \\(async\\) for city Sydney"));
			Assert.Contains("Finish loading dialog SydneyNew", mapLog);
			Assert.Contains("[MapLoader]: map_open", mapLog);
			Assert.Contains("city: Sydney", mapLog);
		}

		// Once Sam's first-run dialog is closed, Sydney's arrival (the avatar's jump from the boat) ends by opening the first
		// level's start dialog, as if its bullet were tapped.
		[Fact]
		public void SydneysArrivalOpensTheFirstLevel()
		{
			var ftue = mapLog.IndexOf("Closed dialog: FTUESam");
			Assert.True(ftue >= 0, mapLog);
			Assert.Contains("Finish loading dialog CityMapStartLevelPreloadedAsyncAssetDialog", mapLog.Substring(ftue));
			Assert.Contains("on the map: CityMapScreenNEW", mapLog);
		}

		// The map's cheat Main/MemoryGame (Map.OpenMemoryGameDialog) shows the memory game.
		[Fact]
		public void TheMapsCheatOpensTheMemoryGame()
		{
			Assert.Contains("[CHEAT]: Main/MemoryGame", mapLog);
			Assert.Contains("memory game: MemoryGameDialog", mapLog);
		}

		// The memory game's play button starts a round: the game logs the round's start.
		[Fact]
		public void TheMemoryGamesPlayButtonStartsARound()
		{
			Assert.Contains("Analytics event start 0 0 meta/memory_game/", mapLog);
			Assert.Contains("memory game round: MemoryGameDialog", mapLog);
		}

		// A round of two pairs played by taps on its cards, each card's pair read from its face, ends in the game's win; its
		// bonus pair's reward (5 gold, set by the script) is in the profile and its dialog's claim button closes it.
		[Fact]
		public void TheMemoryGamesRoundTappedThroughEndsInAWinAndItsReward()
		{
			var round = mapLog.Substring(mapLog.IndexOf("memory game round: "));
			Assert.Contains("Analytics event match_bonus 1 0 meta/memory_game/", round);
			Assert.Contains("Analytics event end 0 0 meta/memory_game/", round);
			Assert.Contains("Analytics event collect 5 0 economy/Coins/memory_game", round);
			Assert.Contains("gold before the round: 0", mapLog);
			Assert.Contains("gold after the round: 5", round);
			Assert.Contains("after the reward: MemoryGameDialog", round);
		}
	}
}

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (city_casino.txt, intro and tutorials skipped, Tokyo's bundle given): the globe's cheat
	/// opens Tokyo's map, the only map that opens the casino; its tutorial passed, the map's cheat opens the casino.
	/// </summary>
	public class CasinoRun
	{
		public readonly string Log = QaStartTests.Run("--frames 3000 --testscript:city_casino.txt --TestLocal --DisableIntroAndTutorials",
			null, "TokyoNew_v0.iOS");
	}

	/// <summary>Tokyo's map and its casino from the QA start.</summary>
	public class CasinoTests : IClassFixture<CasinoRun>
	{
		readonly string log;

		public CasinoTests(CasinoRun run)
		{
			log = run.Log;
		}

		// The globe's cheat Opencity/TokyoNew loads Tokyo's map from its shipped data and shows it, a tutorial on top.
		[Fact]
		public void TheGlobesCheatOpensTokyosMap()
		{
			Assert.Contains("[CHEAT]: Opencity/TokyoNew", log);
			Assert.Contains("Finish loading dialog Tokyo", log);
			Assert.Contains("city: Tokyo, top dialog: TutorialScene", log);
		}

		// With the game's flag ShowTutorials off only the necessary tutorial shows, the passport's; a tap on its button
		// closes it and leaves the map on top.
		[Fact]
		public void TokyosTutorialPassedLeavesTheMapOnTop()
		{
			Assert.Contains("Closed dialog: TutorialScene", log);
			Assert.Contains("after the passport's tutorial: CityMapScreenNEW", log);
		}

		// The map's cheat Main/OpenCasino (Map.ShowCasinoDialog) shows the slot machine; a spin of its first button, sure
		// to win blue by the script, takes its bet (1 gold) and pays its reward (3 gold) into the profile.
		[Fact]
		public void TheCasinosSpinPaysItsRewardIntoTheProfile()
		{
			Assert.Contains("casino: SlotMachine", log);
			Assert.Contains("gold before the spin: 500", log);
			Assert.Contains("Analytics event spend 1 0 economy/gold/slot_machine", log);
			Assert.Contains("Analytics event collect 3 0 economy/gold/slot_machine", log);
			Assert.Contains("gold after the spin: 502", log);
		}
	}
}

using System.Text.RegularExpressions;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (city_map.txt, intro and tutorials skipped) shared by the city map tests: the intro level is
	/// won by its skip cheat and Sydney's map is shown.
	/// </summary>
	public class CityMapRun
	{
		public readonly string Log = QaStartTests.Run("--frames 2400 --testscript:city_map.txt --TestLocal --DisableIntroAndTutorials");
	}

	/// <summary>The hub and the cities from the QA start, a new player each run, driven by the scripts city_*.txt.</summary>
	public class CityTests : IClassFixture<CityMapRun>
	{
		readonly string mapLog;

		public CityTests(CityMapRun run)
		{
			mapLog = run.Log;
		}

		// The intro level, tapped through its own button, ends its wait and shows the level's first tutorial.
		[Fact]
		public void TapOnTheIntroShowsItsTutorial()
		{
			var log = QaStartTests.Run("--frames 1800 --testscript:city_intro.txt --TestLocal");
			Assert.Contains("Clicking `BtnTapAnywhere`", log);
			Assert.Contains("top dialog: TutorialScene", log);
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
	}
}

using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Two QA starts on one HOME: the first makes the save a returning player's (returning_seen.txt); the second runs
	/// globe_hub.txt on that player's common globe.
	/// </summary>
	public class GlobeRun
	{
		public readonly string Log;

		public GlobeRun()
		{
			var home = Directory.CreateTempSubdirectory("match-globe").FullName;
			QaStartTests.Run("--frames 600 --testscript:returning_seen.txt --TestLocal --DisableIntroAndTutorials", home);
			Log = QaStartTests.Run("--frames 1200 --testscript:globe_hub.txt --TestLocal", home);
		}
	}

	public class GlobeTests : IClassFixture<GlobeRun>
	{
		readonly string log;

		public GlobeTests(GlobeRun run) => log = run.Log;

		// The globe shows its lives, its store, messages, options and passport buttons and the city list; the current
		// city's slot selects the city, whose popup opens unlocked.
		[Fact]
		public void HubShowsItsButtonsAndTheCityListAndACitySelectedOpensItsPopup()
		{
			Assert.Contains("[GlobalMap] PrepareCityListSlotsAsync completed", log);
			Assert.Contains("lives: 3", log);
			foreach (var button in new[] { "Store", "Messages", "Options", "Passport" }) {
				Assert.Contains($"Visible for /Btn{button}$ returned true", log);
			}
			Assert.Contains("city slots: 177", log);
			Assert.Contains("city popup: Unlocked", log);
		}
	}
}

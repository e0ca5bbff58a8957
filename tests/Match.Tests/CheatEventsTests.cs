using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// The cheat menu holds each event's cheat section (script cheats_events.txt): the building rush's, opened by F1 on the
	/// globe, turns the event on and reopens the globe.
	/// </summary>
	public class CheatEventsTests
	{
		[Fact]
		public void EventCheatSectionRunsFromTheGlobesCheatMenu()
		{
			var log = QaStartTests.Run("--frames 900 --testscript:cheats_events.txt --TestLocal --DisableIntroAndTutorials");
			Assert.Contains("Await for RainbowDash returned true", log);
			Assert.Matches(@"\[CHEAT\]: Buildingrush/EnableBuildingRush[\s\S]*Closed dialog: GlobalMapNewCamera[\s\S]*Finish loading dialog GlobalMap[\s\S]*reopened: GlobalMapNewCamera", log);
		}
	}

	/// <summary>
	/// The cheat menu holds the static sections too (script cheats_config.txt): on the globe the config section's local
	/// load reloads the bundle's config, in force after it, and the globe; its config loader opens, and the ads section
	/// finds no ad ready.
	/// </summary>
	public class CheatSectionsTests
	{
		[Fact]
		public void ConfigAndAdsSectionsRunFromTheCheatMenu()
		{
			var log = QaStartTests.Run("--frames 900 --testscript:cheats_config.txt --TestLocal --DisableIntroAndTutorials");
			Assert.Matches(@"\[CHEAT\]: Config/LoadlocalConfigtxt[\s\S]*\[Config\]: \S+  v1 - loaded[\s\S]*\[GlobalMap\]: Reinitialization completed![\s\S]*Match3Score: 20", log);
			Assert.DoesNotContain("Match3Score: 99", log);
			Assert.Matches(@"\[CHEAT\]: Config/Openconfigloader[\s\S]*config loader: true", log);
			Assert.Matches(@"\[CHEAT\]: Advertisement/Showadvertisement[\s\S]*after ad: Alert", log);
		}
	}
}

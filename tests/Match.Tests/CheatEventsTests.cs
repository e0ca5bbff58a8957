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
}

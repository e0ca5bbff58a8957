using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (a new player, intro and tutorials skipped) whose script makes the marathon due and wins
	/// Sydney's first three levels for it (events_level.txt), with the marathon's bundles (SocialRun's); the marathon, the
	/// achievements and the analytics of the first win are read from its log.
	/// </summary>
	public class EventsRun
	{
		public readonly string Log = QaStartTests.Run("--frames 13000 --testscript:events_level.txt --TestLocal --DisableIntroAndTutorials", null,
			System.Array.ConvertAll(SocialRun.Bundles, b => b + "_v0.iOS"));
	}

	public class EventsTests : IClassFixture<EventsRun>
	{
		readonly string log;

		public EventsTests(EventsRun run) => log = run.Log;

		// Sydney's map starts the marathon that the config makes due; each level won for it reaches its next target, whose
		// prize (100, 200, then 300 coins, the last its end) the map grants in its dialog (Map.ClaimMarathonRewardsTask).
		[Fact]
		public void LevelsWonForTheMarathonReachItsTargetsAndGrantTheirPrizes()
		{
			Assert.Contains("[BadgeManager]: Showing badge 'Match.Marathon+MarathonBadge'", log);
			Assert.Matches(@"win cheat[\s\S]*collect 100 0 economy/Coins/marathon[\s\S]*MarathonRewardDialog[\s\S]*gold: 110\s"
				+ @"[\s\S]*collect 200 0 economy/Coins/marathon[\s\S]*gold: 320\s[\s\S]*collect 300 0 economy/Coins/marathon[\s\S]*gold: 630\s", log);
		}

		// Game Center answers signed out, so the achievements never load and the game reports none (Achievements.Connect).
		[Fact]
		public void GameCenterAnswersSignedOut()
		{
			Assert.Contains("Game Center authentication failed", log);
		}

		// The level's win is logged with its values (DataTracking) and its coins set as Firebase's user property.
		[Fact]
		public void TheLevelsWinIsTrackedWithItsValues()
		{
			Assert.Matches(@"Analytics event end 1 0 saga/level/complete .* city=Sydney level=1 tier=1 .* collect_coins=10 ", log);
			Assert.Matches(@"win cheat[\s\S]*\[FirebaseAnalytics\] Set user property coins to 10", log);
		}
	}
}

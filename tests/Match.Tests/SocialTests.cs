using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (a new player, intro and tutorials skipped by the game's own flag) whose script opens the
	/// inbox from the globe, then the passport; first it sets a tournament due and reopens the globe.
	/// </summary>
	public class SocialRun
	{
		public readonly string Log = QaStartTests.Run("--frames 900 --testscript:social_inbox.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class SocialTests : IClassFixture<SocialRun>
	{
		readonly SocialRun run;

		public SocialTests(SocialRun run) => this.run = run;

		// A tournament that the config makes due is started by the reopened globe's own task, which no server is asked for.
		[Fact]
		public void GlobeStartsATournamentThatTheConfigMakesDue()
		{
			Assert.Contains("[Tournament] Changed tournament state to ActiveNotRegistered", run.Log);
		}

		// The globe's messages button opens the inbox (its scene), the top dialog.
		[Fact]
		public void GlobeMessagesButtonOpensTheInbox()
		{
			Assert.Contains("Loading scene Shell/FBMessagesNEW", run.Log);
			Assert.Contains("top dialog: FBMessagesNEW", run.Log);
		}

		// The globe's passport button opens the passport (the network is there), whose first-time flow shows its tutorial.
		[Fact]
		public void GlobePassportButtonOpensThePassport()
		{
			Assert.Contains("Finish loading dialog PassportDialog", run.Log);
			Assert.Contains("passport: TutorialScene", run.Log);
		}
	}
}

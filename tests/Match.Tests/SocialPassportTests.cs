using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (a new player, intro and tutorials skipped by the game's own flag) whose script opens the
	/// passport from the globe and closes its first tutorial by the engine's back key.
	/// </summary>
	public class SocialPassportRun
	{
		public readonly string Log = QaStartTests.Run("--frames 900 --testscript:social_passport.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class SocialPassportTests : IClassFixture<SocialPassportRun>
	{
		readonly SocialPassportRun run;

		public SocialPassportTests(SocialPassportRun run) => this.run = run;

		// The passport's first tutorial (a necessary one) closes by the back key with cheats on; the passport is then the
		// top dialog, open on Sydney's stamps page.
		[Fact]
		public void BackKeyClosesThePassportsFirstTutorial()
		{
			Assert.Matches(@"passport: TutorialScene[\s\S]*Closed dialog: TutorialScene[\s\S]*after back: PassportDialog_NEW", run.Log);
		}
	}
}

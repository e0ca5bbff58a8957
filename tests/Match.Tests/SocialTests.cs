using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (a new player, intro and tutorials skipped by the game's own flag) whose script opens the
	/// inbox from the globe, then the passport; first it sets a tournament due and reopens the globe, then the marathon.
	/// </summary>
	public class SocialRun
	{
		// The bundles that the start's download task attaches in its order, up to the marathon's (the last it asks for).
		internal static readonly string[] Bundles = { "VO", "Skins", "Tournament", "Bingo", "TrialLifeLifter", "VipAccount", "CityList",
			"PuzzleEventCommon", "Passport", "CityResourceOffer", "BuildYourIsland", "TeamTournament", "TimeTrial", "LiveOpsLite",
			"MarbleEvents", "Backpack", "TravelJar", "Marathon" };

		public readonly string Log = QaStartTests.Run("--frames 1300 --testscript:social_inbox.txt --TestLocal --DisableIntroAndTutorials", null,
			System.Array.ConvertAll(Bundles, b => b + "_v0.iOS"));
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

		// The globe's cheat "Enable marathon…" makes the marathon due; the reopened globe starts it and shows its badge.
		[Fact]
		public void GlobeStartsTheMarathonAndShowsItsBadge()
		{
			Assert.Matches(@"EnablemarathonanddisableBRandTimeTrial[\s\S]*\[BadgeManager\]: Showing badge 'Match.Marathon\+MarathonBadge'", run.Log);
		}

		// The globe's messages button opens the inbox (its scene), the top dialog.
		[Fact]
		public void GlobeMessagesButtonOpensTheInbox()
		{
			Assert.Contains("Loading scene Shell/FBMessagesNEW", run.Log);
			Assert.Contains("top dialog: FBMessagesNEW", run.Log);
		}

		// No local message exists signed out; the inbox's gifts page (friends' lives) offers to connect, whose login the
		// publisher's sign-in answers with an error: the player stays signed out.
		[Fact]
		public void InboxGiftsConnectEndsSignedOut()
		{
			Assert.Matches(@"top dialog: FBMessagesNEW[\s\S]*\[SocialManager.LoginPlacement\]: Inbox[\s\S]*Rave error while directly logging in[\s\S]*after connect: FBMessagesNEW", run.Log);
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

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

	/// <summary>
	/// Two QA starts on one HOME: the first makes the save a returning player's (returning_seen.txt), whose globe stays;
	/// the second sets a tournament due and taps its badge, with the bundles that the start's download task attaches in
	/// its order up to the tournament's.
	/// </summary>
	public class SocialTournamentRun
	{
		public readonly string Log;

		public SocialTournamentRun()
		{
			var home = System.IO.Directory.CreateTempSubdirectory("match-tournament").FullName;
			QaStartTests.Run("--frames 600 --testscript:returning_seen.txt --TestLocal --DisableIntroAndTutorials", home);
			Log = QaStartTests.Run("--frames 3000 --testscript:social_tournament.txt --TestLocal", home,
				"VO_v0.iOS", "Skins_v0.iOS", "Tournament_v0.iOS");
		}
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

	/// <summary>
	/// One QA start (the intro skipped to Sydney's map) whose script builds the second key building (as city_build.txt),
	/// goes to the globe and opens the passport there, whose claim tutorial waits for the built building's stamp.
	/// </summary>
	public class PassportStampRun
	{
		public readonly string Log = QaStartTests.Run("--frames 6000 --testscript:passport_stamp.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class PassportStampTests : IClassFixture<PassportStampRun>
	{
		readonly PassportStampRun run;

		public PassportStampTests(PassportStampRun run) => this.run = run;

		// The second key building's stamp, tapped, is claimed: its vouchers (KeyBuildingStampVouchersReward) are counted.
		[Fact]
		public void BuiltBuildingsStampIsClaimedForVouchers()
		{
			Assert.Matches(@"vouchers before: 0[\s\S]*Analytics event collect 20 0 economy/vouchers/passport_stamp[\s\S]*vouchers after the stamp: 20", run.Log);
		}
	}

	public class SocialTournamentTests : IClassFixture<SocialTournamentRun>
	{
		readonly SocialTournamentRun run;

		public SocialTournamentTests(SocialTournamentRun run) => this.run = run;

		// The started tournament's badge button opens its promo (the player not registered yet), whose OK closes it.
		[Fact]
		public void TournamentBadgeOpensItsPromo()
		{
			Assert.Matches(@"Loading scene Shell/Events/Tournament/PromoTournament[\s\S]*tournament: PromoTournament[\s\S]*Closed dialog: PromoTournament", run.Log);
		}

		// The tournament's cheat sends a score: its join request, signed out, fails (the game drops the failure), so the
		// player stays unregistered and the badge opens the promo again, not TournamentDialog.
		[Fact]
		public void ScoreCheatsJoinFailsSignedOut()
		{
			Assert.Matches(@"\[CHEAT\]: GummyTournament/AddNScoresendtoserver/100[\s\S]*\[BrainCloud.Tournaments.RegisterUser\]: Not authenticated[\s\S]*badge again: PromoTournament", run.Log);
		}
	}

	/// <summary>
	/// One QA start (the intro skipped to Sydney's city map) whose script opens the first level's start dialog.
	/// </summary>
	public class SocialLeaderboardRun
	{
		public readonly string Log = QaStartTests.Run("--frames 3000 --testscript:social_leaderboard.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class SocialLeaderboardTests : IClassFixture<SocialLeaderboardRun>
	{
		readonly SocialLeaderboardRun run;

		public SocialLeaderboardTests(SocialLeaderboardRun run) => this.run = run;

		// The start dialog's highscores panel (HighscoresPanel), the player signed out with no friends, offers to sign in.
		[Fact]
		public void StartDialogsHighscoresOfferToSignIn()
		{
			Assert.Matches(@"Finish loading dialog CityMapStartLevelPreloadedAsyncAssetDialog[\s\S]*highscores: SIWA", run.Log);
		}
	}
}

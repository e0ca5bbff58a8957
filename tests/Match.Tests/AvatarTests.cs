using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Two QA starts on one HOME, the game's new avatars on (a config line of each script): a new player's arrival in
	/// Sydney (avatar_ftue.txt), then a second start that opens the avatar choice from the passport (avatar_passport.txt).
	/// </summary>
	public class AvatarRun
	{
		public readonly string FtueLog;
		public readonly string PassportLog;

		public AvatarRun()
		{
			var home = System.IO.Directory.CreateTempSubdirectory("match-avatar").FullName;
			FtueLog = QaStartTests.Run("--frames 2600 --testscript:avatar_ftue.txt --TestLocal --DisableIntroAndTutorials", home);
			PassportLog = QaStartTests.Run("--frames 2400 --testscript:avatar_passport.txt --TestLocal --DisableIntroAndTutorials", home);
		}
	}

	public class AvatarTests : IClassFixture<AvatarRun>
	{
		readonly AvatarRun run;

		public AvatarTests(AvatarRun run) => this.run = run;

		// After Sam's first-run dialog Sydney's arrival shows the avatar choice; the portrait chosen there is saved (the
		// game's apply event) and is the profile's avatar at the next start (saved as the passport's choice opens).
		[Fact]
		public void SydneysArrivalChoosesTheAvatarKeptInTheProfile()
		{
			Assert.Matches(@"avatar choice: SelectAvatarDialogFTUE[\s\S]*Analytics event apply 0 0 avatar//01\.Portrait\|01\.Frame\|01\.Background", run.FtueLog);
			Assert.Matches(@"avatars: SelectAvatarDialog\s[\s\S]*?apply 0 0 avatar//01\.Portrait\|01\.Frame\|01\.Background", run.PassportLog);
		}

		// The passport's login slot opens the avatar choice; the first portrait chosen is saved and is the profile's avatar
		// when the choice opens again.
		[Fact]
		public void ThePassportsAvatarChoiceIsKeptInTheProfile()
		{
			Assert.Matches(@"Dequeue event 'AvatarElementClicked[\s\S]*apply 0 0 avatar//Def\.Portrait\|01\.Frame\|01\.Background[\s\S]*avatars: SelectAvatarDialog\s[\s\S]*apply 0 0 avatar//Def\.Portrait\|", run.PassportLog);
		}
	}
}

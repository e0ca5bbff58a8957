using System.IO;
using Lime;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Four QA starts on one HOME: the first runs options_globe.txt (Options from the globe); the second starts with its
	/// save; the third deletes the account (options_delete.txt); the fourth starts after it. The save is read after the
	/// second and the third as the game wrote it (its own serializer).
	/// </summary>
	public class OptionsGlobeRuns
	{
		public readonly string Log, Deletion, AfterDeletion;
		public readonly ApplicationData Reloaded, Wiped;

		public OptionsGlobeRuns()
		{
			var home = Directory.CreateTempSubdirectory("match-options").FullName;
			var save = Path.Combine(home, ".local", "share", "Match", "Documents", "AppData");
			LegacySerialization.Serializer = new Serializer();
			Log = QaStartTests.Run("--frames 900 --testscript:options_globe.txt --TestLocal --DisableIntroAndTutorials", home);
			QaStartTests.Run("--frames 400 --DisableIntroAndTutorials", home);
			Reloaded = LegacySerialization.ReadObjectFromFile<ApplicationData>(save);
			Deletion = QaStartTests.Run("--frames 900 --testscript:options_delete.txt --TestLocal --DisableIntroAndTutorials", home);
			Wiped = LegacySerialization.ReadObjectFromFile<ApplicationData>(save);
			AfterDeletion = QaStartTests.Run("--frames 400 --DisableIntroAndTutorials", home);
		}
	}

	public class OptionsGlobeTests : IClassFixture<OptionsGlobeRuns>
	{
		readonly OptionsGlobeRuns runs;

		public OptionsGlobeTests(OptionsGlobeRuns runs) => this.runs = runs;

		// The globe's options button opens Options; the music slider dragged to the full volume and the voiceovers check box
		// switched off are saved by OK and are there in the next start's save.
		[Fact]
		public void VolumeAndToggleChangedInOptionsAreKeptInTheSave()
		{
			Assert.Contains("options: OptionsNEW", runs.Log);
			Assert.Contains("after ok: GlobalMapNewCamera", runs.Log);
			Assert.Equal(1, runs.Reloaded.MusicVolume, 3);
			Assert.True(runs.Reloaded.DisableVoiceovers);
		}

		// Options' sign-in button asks the sign-in SDK, which cancels: Options still shows the social group signed out.
		[Fact]
		public void SignInFromOptionsIsCancelledAndTheGameStaysSignedOut()
		{
			Assert.Matches(@"\[Options\]: Click BtnFacebookLogin\n(?:(?!\[Trace\] \[Options\]).*\n)*?\[Trace\] \[SocialManager.LoginPlacement\]: Options \(\)", runs.Log);
			Assert.Contains("after login: OptionsNEW, Disconnected", runs.Log);
		}

		// Options' support, terms, privacy and help buttons call the publisher SDK's pages while Options stays up; Credits
		// shows and its OK brings Options back; the HQ button shows the game's help.
		[Fact]
		public void SupportLegalHelpAndCreditsAreReachedFromOptions()
		{
			Assert.Contains("sdk buttons: OptionsNEW", runs.Log);
			Assert.Contains("credits: Credits", runs.Log);
			Assert.Contains("after credits: OptionsNEW", runs.Log);
			Assert.Contains("hq: Help", runs.Log);
		}

		// Options' delete my account button, confirmed twice: the SDK's deletion succeeds, the game server's (a webhook)
		// is unreachable and kept; the local save is wiped (the options set before are gone) and the next start retries it.
		[Fact]
		public void DeleteAccountWipesTheSaveAndRetriesTheServerDeletionAtTheNextStart()
		{
			Assert.Contains("confirm: AccountDeletionConfirmationSecond", runs.Deletion);
			Assert.Contains("OnRaveAccountDeletionRequestSucceeded Logging Out", runs.Deletion);
			Assert.Contains("[DeleteAccount] Account deletion raveId:, status: False", runs.Deletion);
			Assert.Contains("deleted: DeletionProcessed", runs.Deletion);
			Assert.False(runs.Wiped.DisableVoiceovers);
			Assert.Contains("[DeleteAccount] Account deletion raveId:, status: False", runs.AfterDeletion);
		}
	}
}

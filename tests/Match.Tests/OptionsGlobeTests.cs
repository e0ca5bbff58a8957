using System.IO;
using Lime;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// QA starts on one HOME: the first runs options_globe.txt (Options from the globe), the second starts with its save,
	/// which is read after it as the game wrote it (its own serializer).
	/// </summary>
	public class OptionsGlobeRuns
	{
		public readonly string Log;
		public readonly ApplicationData Reloaded;

		public OptionsGlobeRuns()
		{
			var home = Directory.CreateTempSubdirectory("match-options").FullName;
			var save = Path.Combine(home, ".local", "share", "Match", "Documents", "AppData");
			Log = QaStartTests.Run("--frames 900 --testscript:options_globe.txt --TestLocal --DisableIntroAndTutorials", home);
			QaStartTests.Run("--frames 400 --DisableIntroAndTutorials", home);
			LegacySerialization.Serializer = new Serializer();
			Reloaded = LegacySerialization.ReadObjectFromFile<ApplicationData>(save);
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
			Assert.Matches(@"\[Options\]: Click BtnFacebookLogin\n.*\n\[Trace\] \[SocialManager.LoginPlacement\]: Options \(\)", runs.Log);
			Assert.Contains("after login: OptionsNEW, Disconnected", runs.Log);
		}
	}
}

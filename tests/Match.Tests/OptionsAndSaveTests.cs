using System.IO;
using Lime;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Three QA starts on one HOME: the first opens the cheat menu on the globe and runs its cheats, the second starts
	/// with the first one's save, the third with that save corrupted. Each start's save is read after it as the game
	/// wrote it (its own serializer).
	/// </summary>
	public class OptionsAndSaveRuns
	{
		public readonly string Cheats, Corrupted;
		public readonly ApplicationData Reloaded, Fresh;

		public OptionsAndSaveRuns()
		{
			var home = Directory.CreateTempSubdirectory("match-save").FullName;
			var save = Path.Combine(home, ".local", "share", "Match", "Documents", "AppData");
			Cheats = QaStartTests.Run("--frames 1000 --testscript:options_cheats.txt --TestLocal --DisableIntroAndTutorials", home, "Asuncion_v0.iOS");
			QaStartTests.Run("--frames 600 --DisableIntroAndTutorials", home);
			Reloaded = Read(save);
			File.WriteAllText(save, "corrupt");
			File.WriteAllText(save + ".bak", "corrupt");
			Corrupted = QaStartTests.Run("--frames 600 --DisableIntroAndTutorials", home);
			Fresh = Read(save);
		}

		static ApplicationData Read(string save)
		{
			LegacySerialization.Serializer = new Serializer();
			return LegacySerialization.ReadObjectFromFile<ApplicationData>(save);
		}
	}

	public class OptionsAndSaveTests : IClassFixture<OptionsAndSaveRuns>
	{
		readonly OptionsAndSaveRuns runs;

		public OptionsAndSaveTests(OptionsAndSaveRuns runs) => this.runs = runs;

		// F1 on the globe opens the cheat menu (the globe's debug items read the bundle's reskinnable city names); its
		// voucher cheat runs and saves.
		[Fact]
		public void CheatMenuOpensOnTheGlobeAndItsCheatRuns()
		{
			Assert.Contains("globe: true", runs.Cheats);
			Assert.Contains("Await for RainbowDash returned true", runs.Cheats);
			Assert.Matches(@"\[CHEAT\]: Main/Get5000vouchers\n(?:(?!\[Trace\] \[CHEAT\]).*\n)*?\[Trace\] ApplicationData.Save Call", runs.Cheats);
		}

		// The cheat "Reopen dialog" on the globe closes it and builds it again through its own Reopen; the globe's "Levels
		// Sandbox" opens the sandbox (the last city's bundle is there), whose download of the levels finds no server.
		[Fact]
		public void GlobeReopensAndOpensTheLevelsSandbox()
		{
			Assert.Matches(@"Reopendialog[\s\S]*Closed dialog: GlobalMapNewCamera[\s\S]*Finish loading dialog GlobalMap[\s\S]*reopened: GlobalMapNewCamera", runs.Cheats);
			Assert.Contains("[CHEAT]: Main/LevelsSandbox", runs.Cheats);
			Assert.Contains("Can't download http://git.levels.example:8111/WorldSaga/sandbox/sandbox.zip", runs.Cheats);
		}

		// The vouchers taken in the first start are in the profile that the second start loaded and saved again.
		[Fact]
		public void ProgressOfOneStartIsThereInTheNext()
		{
			Assert.Equal(5000, runs.Reloaded.Progress.Vouchers);
		}

		// The language cheat (Application.SetLanguageTask) reads French's dictionary; the next save (the voucher cheat's) keeps
		// the language.
		[Fact]
		public void LanguageSwitchIsKeptInTheSave()
		{
			Assert.Contains("[CHEAT]: Global/LanguageFR", runs.Cheats);
			Assert.DoesNotContain("Dictionary.FR.txt", runs.Cheats);
			Assert.Equal("FR", runs.Reloaded.CurrentLanguage);
		}

		// A corrupt save and backup: the game fails to read both and starts on a fresh profile, as far as the globe.
		[Fact]
		public void CorruptSaveGivesAFreshProfile()
		{
			Assert.Contains("[AsyncStorage]: Failed to load T from backup", runs.Corrupted);
			Assert.Contains("Finish loading dialog GlobalMap", runs.Corrupted);
			Assert.Equal(0, runs.Fresh.Progress.Vouchers);
		}
	}
}

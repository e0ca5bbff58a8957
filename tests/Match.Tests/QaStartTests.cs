using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// The QA build of the iOS start (configuration QA) run with the game's QA command line, from a working folder with
	/// the placeholder bundles Main.iOS and Sydney.iOS; the test scripts are copied into the start's bundle folder.
	/// </summary>
	public class QaStartTests
	{
		// Shared by the QA tests of each area: the start with these arguments, its log; with home, the start runs there
		// (HOME and working folder), so a later run finds what an earlier one saved. Each of downloaded (a bundle's file
		// name) is put in the data folder as a downloaded bundle.
		internal static string Run(string args, string home = null, params string[] downloaded)
		{
			var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			var root = bin.Parent.Parent.Parent.Parent.Parent.FullName;
			var start = Path.Combine(root, "011_Match", "bin", "QA", "net8.0");
			var tests = Directory.CreateDirectory(Path.Combine(start, "Data.iOS", "Testing", "Tests")).FullName;
			foreach (var script in Directory.GetFiles(Path.Combine(root, "tests", "Match.Tests", "Scripts"))) {
				File.Copy(script, Path.Combine(tests, Path.GetFileName(script)), true);
			}
			var work = home ?? Directory.CreateTempSubdirectory("match-qa").FullName;
			File.WriteAllText(Path.Combine(work, "Main.iOS"), "");
			File.WriteAllText(Path.Combine(work, "Sydney.iOS"), "");
			foreach (var bundle in downloaded) {
				File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(work, ".local", "share", "Match", "downloaded_content")).FullName, bundle), "");
			}
			var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(start, "Match.dll")}\" {args}") {
				WorkingDirectory = work, RedirectStandardOutput = true, RedirectStandardError = true
			};
			info.Environment["HOME"] = work;
			return StartTests.Output(info);
		}

		// The start runs the script once the placeholder bundles are attached.
		[Fact]
		public void ScriptAwaitsTheCheatMenuListsClicksAndCallsACheat()
		{
			var log = Run("--frames 600 --testscript:qa_start.txt --TestLocal");
			Assert.Contains("Await for RainbowDash returned true", log);
			Assert.Contains("cheats: ", log);
			Assert.Contains("[CHEAT]: Global/Purchaseanimation", log);
			Assert.Contains("Call_Clicked", log);
			Assert.Contains("script done", log);
		}

		// The bot asks for the last available city's bundle (Asuncion) first; then it opens Sydney's first level's game
		// screen and, in frame-skip mode, plays it to a result, which waits until that screen is the top dialog: so the
		// start is a returning player's (returning_seen.txt), whose globe shows no intro or tutorial above it. bot_stop.txt
		// presses the bot's stop key as the level runs, so that the batch ends after that level.
		[Fact]
		public void BotPlaysSydneysLevelsToAResult()
		{
			var home = Directory.CreateTempSubdirectory("match-bot").FullName;
			Run("--frames 600 --testscript:returning_seen.txt --TestLocal --DisableIntroAndTutorials", home);
			var log = Run("--frames 600 --StartBotInCity:Sydney --testscript:bot_stop.txt --TestLocal", home, "Asuncion_v0.iOS");
			Assert.Contains("[bot] Name: Sydney-1", log);
			Assert.Matches(@"\[bot\] (won|lost)", log);
		}
	}
}

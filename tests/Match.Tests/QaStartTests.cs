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
		// (HOME and working folder), so a later run finds what an earlier one saved.
		internal static string Run(string args, string home = null)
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
			var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(start, "Match.dll")}\" {args}") {
				WorkingDirectory = work, RedirectStandardOutput = true, RedirectStandardError = true
			};
			info.Environment["HOME"] = work;
			using var process = Process.Start(info);
			var error = process.StandardError.ReadToEndAsync();
			var output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(120000), "the start did not end");
			Assert.True(process.ExitCode == 0, output + error.Result);
			return output;
		}

		// The start runs the script once the placeholder bundles are attached, and goes on to the globe, whose loading
		// the engine stand-in doesn't yet serve (a viewport's camera): the start throws there before the script ends.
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

		// Past the globe, the bot opens the level's game screen, whose initialisation reads nodes that its scene would hold
		// (the event icons' "Back", EventIconGroup.Initialize; then the bonus tip's "Description" as a text,
		// GameScreen.18.cs): the engine stand-in doesn't make them yet.
		[Fact]
		public void BotPlaysSydneysLevelsToAResult()
		{
			var log = Run("--frames 600 --StartBotInCity:Sydney");
			Assert.Contains("[bot] Name: Sydney-1", log);
			Assert.Matches(@"\[bot\] (won|lost)", log);
		}
	}
}

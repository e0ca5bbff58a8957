using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>Each start runs as the README's command does, on the stand-ins, for a set number of frames.</summary>
	public class StartTests
	{
		// The start's build output beside this test's: bin/<configuration>/<framework> of the start's project.
		// With tap, the start loads this assembly's StartupHook, which taps the intro level.
		static string Run(string project, string assembly, int frames = 240, bool tap = false)
		{
			var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			var path = Path.Combine(bin.Parent.Parent.Parent.Parent.Parent.FullName, project, "bin", bin.Parent.Name, "net8.0", assembly);
			var info = new ProcessStartInfo("dotnet", $"\"{path}\" --frames {frames}") { RedirectStandardOutput = true, RedirectStandardError = true };
			// A new player each run: a save left by an earlier run (the intro's tutorial shown) would skip what is checked.
			info.Environment["HOME"] = Directory.CreateTempSubdirectory("match-start").FullName;
			if (tap) {
				info.Environment["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location;
			}
			using var process = Process.Start(info);
			var error = process.StandardError.ReadToEndAsync();
			var output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(120000), "the start did not end");
			Assert.True(process.ExitCode == 0, output + error.Result);
			return output;
		}

		[Fact]
		public void IosMainShowsTheGlobe() => Assert.Contains("Finish loading dialog GlobalMap", Run("011_Match", "Match.dll"));

		// The intro level waits for a tap; after it the level's tutorial comes up (a scene loaded from its frame).
		[Fact]
		public void TapOnTheIntroShowsItsTutorial()
		{
			var output = Run("011_Match", "Match.dll", 1800, tap: true);
			Assert.Contains("Loading scene  from frame", output.Substring(output.IndexOf("Finish loading dialog LevelGoals")));
		}

		[Fact]
		public void AndroidLauncherShowsTheGlobe() => Assert.Contains("Finish loading dialog GlobalMap", Run("015_TravelMatch", "TravelMatch.Android.dll"));
	}
}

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
		static string Run(string project, string assembly, int frames = 240)
		{
			var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			var path = Path.Combine(bin.Parent.Parent.Parent.Parent.Parent.FullName, project, "bin", bin.Parent.Name, "net8.0", assembly);
			var info = new ProcessStartInfo("dotnet", $"\"{path}\" --frames {frames}") { RedirectStandardOutput = true, RedirectStandardError = true };
			// A new player each run: a save left by an earlier run would skip what is checked.
			info.Environment["HOME"] = Directory.CreateTempSubdirectory("match-start").FullName;
			return Output(info);
		}

		// Shared by every test that runs a start: its output, once it has ended by itself with exit code 0.
		internal static string Output(ProcessStartInfo info)
		{
			using var process = Process.Start(info);
			var error = process.StandardError.ReadToEndAsync();
			var output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(120000), "the start did not end");
			Assert.True(process.ExitCode == 0, output + error.Result);
			return output;
		}

		[Fact]
		public void IosMainShowsTheGlobe() => Assert.Contains("Finish loading dialog GlobalMap", Run("011_Match", "Match.dll"));

		[Fact]
		public void AndroidLauncherShowsTheGlobe() => Assert.Contains("Finish loading dialog GlobalMap", Run("015_TravelMatch", "TravelMatch.Android.dll"));
	}
}

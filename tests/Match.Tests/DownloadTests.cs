using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Match.Tests
{
	// Each run's asset server takes a free port, set in the copied program's Info.plist (AssetServerURL).
	[CollectionDefinition("Asset server", DisableParallelization = true)]
	public class AssetServerCollection { }

	/// <summary>
	/// The built iOS start as a new user (an empty data folder) with the main bundle missing beside the program, against
	/// the README's asset server (python3's http.server on stubs/AssetServer): once as served, on a device in Japanese
	/// (the start asks for the Japanese pack and waits on the player's answer before the hub); once with a newer game
	/// version on the server, in English (the globe shows, and the game's download chain runs on to the marathon's
	/// bundle); once, in English, without the voiceovers' bundle on the server.
	/// </summary>
	public class DownloadRuns : IDisposable
	{
		static readonly string root = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Parent.Parent.Parent.Parent.FullName;
		readonly string temp = Directory.CreateTempSubdirectory("downloads").FullName;

		public string Served, Newer, Missing, DownloadedContent;

		public DownloadRuns()
		{
			Served = Run(Path.Combine(root, "stubs", "AssetServer"), "ja_JP.UTF-8", "served", 900);
			DownloadedContent = Path.Combine(temp, "served", "home", ".local", "share", "Match", "downloaded_content");
			var newer = Path.Combine(temp, "newer-server");
			CopyFolder(Path.Combine(root, "stubs", "AssetServer"), newer);
			File.WriteAllText(Path.Combine(newer, "force_updating", "iOS", "version.txt"), "9.0\n");
			File.WriteAllText(Path.Combine(newer, "force_updating", "iOS", "message.txt"), "A newer version is out\nhttps://store.example/update/\n");
			// The chain asks for a bundle about each second from the globe on (about frame 430), one more second when
			// its attach meets the intro level's loading: the marathon's comes at about frame 1450 to 1650.
			Newer = Run(newer, "C.UTF-8", "newer", 1800);
			var missing = Path.Combine(temp, "missing-server");
			CopyFolder(Path.Combine(root, "stubs", "AssetServer"), missing);
			File.Delete(Path.Combine(missing, "DLC4", "VO_v0.iOS"));
			Missing = Run(missing, "C.UTF-8", "missing", 600);
		}

		string Run(string served, string language, string name, int frames)
		{
			var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			var program = Path.Combine(temp, name, "program");
			CopyFolder(Path.Combine(root, "011_Match", "bin", bin.Parent.Name, "net8.0"), program);
			File.Delete(Path.Combine(program, "Main.iOS"));
			var home = Directory.CreateDirectory(Path.Combine(temp, name, "home")).FullName;
			var plist = Path.Combine(program, "Info.plist");
			var port = FreePort();
			File.WriteAllText(plist, Regex.Replace(File.ReadAllText(plist), @"(<key>AssetServerURL</key>\s*<string>http://localhost):\d+", "${1}:" + port));
			using var server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory \"{served}\"") { RedirectStandardError = true, RedirectStandardOutput = true });
			// Its request log is read and dropped, so that a full pipe never stalls it.
			server.BeginErrorReadLine();
			server.BeginOutputReadLine();
			try {
				WaitForPort(port);
				var info = new ProcessStartInfo("dotnet", $"Match.dll --frames {frames}") { WorkingDirectory = program, RedirectStandardOutput = true, RedirectStandardError = true };
				info.Environment["HOME"] = home;
				info.Environment["LANG"] = language;
				info.Environment.Remove("XDG_DATA_HOME");
				info.Environment.Remove("LC_ALL");
				return StartTests.Output(info);
			} finally {
				server.Kill();
			}
		}

		static int FreePort()
		{
			var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static void WaitForPort(int port)
		{
			for (var i = 0; i < 100; i++) {
				try {
					using var client = new TcpClient("127.0.0.1", port);
					return;
				} catch (SocketException) {
					Thread.Sleep(50);
				}
			}
			throw new TimeoutException($"the asset server did not listen on port {port}");
		}

		static void CopyFolder(string from, string to)
		{
			foreach (var file in Directory.EnumerateFiles(from, "*", SearchOption.AllDirectories)) {
				var target = Path.Combine(to, Path.GetRelativePath(from, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
		}

		public void Dispose() => Directory.Delete(temp, true);
	}

	[Collection("Asset server")]
	public class DownloadTests : IClassFixture<DownloadRuns>
	{
		readonly DownloadRuns runs;

		public DownloadTests(DownloadRuns runs) => this.runs = runs;

		// Attached: the start goes on past the checks that attach the main bundle or throw, to the language prompt.
		[Fact]
		public void MissingMainBundleIsDownloadedInstalledAndAttached()
		{
			var downloaded = runs.Served.IndexOf("Finished downloading bundle (Main_v0.iOS) with status: OK");
			Assert.True(downloaded >= 0, runs.Served);
			Assert.True(File.Exists(Path.Combine(runs.DownloadedContent, "Main_v0.iOS")));
			Assert.True(runs.Served.IndexOf("Loading scene Shell/NeedDownloadLanguagePackAtStartUp") > downloaded, runs.Served);
		}

		[Fact]
		public void ConfigIsUpdatedFromTheServerAndLoaded()
		{
			Assert.Contains("Config files updated to version 2", runs.Served);
			Assert.Matches(@"\[Config\]: \S+ +v2 - loaded", runs.Served);
		}

		[Fact]
		public void TextsAreUpdatedFromTheServerAndLoaded()
		{
			Assert.Contains("[Dictionary update] Dictionary files updated to version Dictionary.zip", runs.Served);
			Assert.DoesNotContain("Dictionary.txt", runs.Served);
		}

		[Fact]
		public void SameGameVersionOnTheServerNeedsNoUpdate() => Assert.Contains("Game is up to date.", runs.Served);

		// The locked game's update dialog (UpdateForcer, an alert) comes up as the globe shows.
		[Fact]
		public void NewerGameVersionOnTheServerOpensTheUpdateDialog()
		{
			var locked = runs.Newer.IndexOf("Game must be updated to 9.0 (current version is 1.0)");
			var globe = runs.Newer.IndexOf("Finish loading dialog GlobalMap");
			Assert.True(locked >= 0 && globe > locked, runs.Newer);
			Assert.Contains("Loading scene Shell/Alert from file", runs.Newer.Substring(globe));
		}

		// From the globe on, the game's download chain (Application.GetBundleToDownloadTask) fetches and attaches its
		// bundles one by one, in its order, from the voiceovers' to the marathon's.
		[Fact]
		public void DownloadChainFetchesItsBundlesInOrderUpToTheMarathon()
		{
			var last = -1;
			foreach (var bundle in new[] { "VO", "Skins", "Tournament", "Bingo", "TrialLifeLifter", "CityList", "PuzzleEventCommon",
				"Passport", "CityResourceOffer", "BuildYourIsland", "TeamTournament", "TimeTrial", "LiveOpsLite", "MarbleEvents",
				"Backpack", "TravelJar", "Marathon" }) {
				var downloaded = runs.Newer.IndexOf($"Finished downloading bundle ({bundle}_v0.iOS) with status: OK");
				Assert.True(downloaded > last, bundle + "\n" + runs.Newer);
				last = downloaded;
			}
		}

		// The voiceovers' bundle, the chain's first, taken off a copy of the served folder.
		[Fact]
		public void BundleTheServerDoesNotHoldEndsInTheDownloadError()
		{
			Assert.Contains("Finished downloading bundle (VO_v0.iOS) with status: NotFound", runs.Missing);
			Assert.Contains("Stopping trying to download bundle VO because its not found on server", runs.Missing);
		}
	}
}

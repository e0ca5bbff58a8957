using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The starts are paced to the clock, so runs of them at once slow each other's background work past their frames:
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Match.Tests
{
	/// <summary>
	/// One run of each start, as the README's commands with the host options, each in a fresh home folder: launched from
	/// a tapped notification and with a link and a push payload; the hosts play their events mid-run.
	/// </summary>
	public class HostEventRuns
	{
		static readonly string[] Options = { "--frames", "1200", "--notification", "351", "--link", "https://deeplink.example/store/gold" };
		public readonly string Ios, Android;
		// The iOS run's save, as the game wrote it.
		public ApplicationData IosSave;

		public HostEventRuns()
		{
			Ios = Run("011_Match", "Match.dll", [.. Options, "--push", "{\"aps\":{\"alert\":\"Hi\"}}"], home => {
				Lime.LegacySerialization.Serializer = new Serializer();
				IosSave = Lime.LegacySerialization.ReadObjectFromFile<ApplicationData>(Path.Combine(home, ".local", "share", "Match", "Documents", "AppData"));
			});
			Android = Run("015_TravelMatch", "TravelMatch.Android.dll", Options);
		}

		static string Run(string project, string assembly, string[] options, Action<string> read = null)
		{
			var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			var path = Path.Combine(bin.Parent.Parent.Parent.Parent.Parent.FullName, project, "bin", bin.Parent.Name, "net8.0", assembly);
			var home = Directory.CreateTempSubdirectory().FullName;
			var info = new ProcessStartInfo("dotnet", [path, .. options]) { RedirectStandardOutput = true, RedirectStandardError = true };
			info.Environment["HOME"] = home;
			info.Environment.Remove("XDG_DATA_HOME");
			var output = StartTests.Output(info);
			read?.Invoke(home);
			Directory.Delete(home, true);
			return output;
		}
	}

	public class HostEventTests : IClassFixture<HostEventRuns>
	{
		readonly HostEventRuns runs;

		public HostEventTests(HostEventRuns runs) => this.runs = runs;

		[Fact]
		public void IosBackgroundDeactivatesTheGame()
		{
			var background = runs.Ios.Substring(runs.Ios.IndexOf("[Stub]:OnResignActivation"));
			Assert.Contains("[Diagnostic]: disabling audio system", background);
			Assert.Contains("[Diagnostic]: Deactivating top dialog", background);
		}

		[Fact]
		public void MemoryWarningReachesTheGame()
		{
			Assert.Contains("[Stub]:ReceiveMemoryWarning", runs.Ios);
			Assert.Contains("[MainActivity]: OnLowMemory called", runs.Android);
		}

		[Fact]
		public void AndroidSchedulesTheNotificationJob()
		{
			Assert.Contains("[NotificationService] Scheduling : 1", runs.Android);
			Assert.Contains("[NotificationService] CheckForNotifications", runs.Android);
		}

		[Fact]
		public void TappedNotificationOpensTheGame()
		{
			Assert.Contains("UNUserNotificationCenterDelegate DidReceiveNotificationResponse", runs.Ios);
			Assert.Contains("Opened with notification local note", runs.Android);
		}

		// Scheduled as the app went to the background (a new player's welcome messages of days 3 and 5), kept in the save.
		[Fact]
		public void IosScheduledNotificationsAreKeptInTheSave()
		{
			Assert.Contains(15005, runs.IosSave.NotificationsInfo.PersistentSentNotifications.Keys);
			Assert.Contains(15006, runs.IosSave.NotificationsInfo.PersistentSentNotifications.Keys);
		}

		// Followed at launch (both) and, on Android, once more as the tap brings the paused app back (OnNewIntent).
		[Fact]
		public void TappedNotificationIsFollowed()
		{
			Assert.Contains("[Notifications]: FollowNotification end", runs.Ios);
			var resumed = runs.Android.Substring(runs.Android.IndexOf("[MainActivity]: base.OnPause()"));
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(resumed, @"\[Notifications\]: FollowNotification end"));
		}

		// Back on the globe: its exit confirmation comes up.
		[Fact]
		public void AndroidBackButtonIsHandledByTheGlobe()
		{
			var back = runs.Android.Substring(0, runs.Android.IndexOf("[MainActivity]: OnLowMemory called"));
			Assert.Contains("Loading scene Shell/Confirmation from file", back.Substring(back.LastIndexOf("Finish loading dialog GlobalMap")));
		}

		// Received in the background: the game counts it on the icon's badge.
		[Fact]
		public void IosPushIsCountedOnTheBadge()
		{
			var pushed = runs.Ios.Substring(runs.Ios.IndexOf("ApplicationDidReceiveRemoteNotification {aps = {alert = Hi}}"));
			Assert.StartsWith("[iOS stand-in] icon badge: 1", pushed.Substring(pushed.IndexOf('\n') + 1));
		}

		[Fact]
		public void IosRegistersForPush() => Assert.Matches(@"Push Device Token:<[0-9a-f]{64}>", runs.Ios);

		[Fact]
		public void LinkReachesTheDeepLinkManager()
		{
			Assert.Contains("Deeplink - received https://deeplink.example/store/gold", runs.Ios);
			Assert.Contains("Deeplink - received https://deeplink.example/store/gold", runs.Android);
		}
	}
}

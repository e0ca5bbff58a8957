using System;

namespace Match
{
	/// <summary>
	/// Game time in UTC. No time server answers here, so it is the device clock, shifted by the cheat offset;
	/// uptime is tracked so that a saved record can be restored and handed on.
	/// </summary>
	public static class TimeServer
	{
		static readonly DateTime sessionStart = DateTime.UtcNow;
		static TimeSpan lastUptime;
		static DateTime lastUptimeTime;

		public static TimeSpan CheatedTime { get; private set; }

		public static event Action<(TimeSpan Uptime, DateTime Time)> TimeUpdated;

		public static DateTime GetTime(bool local = false, bool fromCacheWhenDelayed = true, bool considerOfflineTime = true,
			bool throwExceptionIfTimeIsNotValid = true, bool needAdditionalMinutes = true)
		{
			var now = DateTime.UtcNow + CheatedTime;
			return local ? now.ToLocalTime() : now;
		}

		public static DateTime GetLocalTime(bool fromCacheWhenDelayed = true) => GetTime(true, fromCacheWhenDelayed);

		public static DateTime GetSessionStartTime() => sessionStart + CheatedTime;

		public static bool IsUsingServerTime() => false;

		public static IServerTimeSource GetServerTimeSource() => BrainCloudTimeSource.Instance;

		public static string GetStatus() => $"device clock, cheat shift {CheatedTime}, uptime {lastUptime} at {lastUptimeTime:u}";

		public static void AdvanceTimeCheat(TimeSpan shift)
		{
			CheatedTime += shift;
			SilentlySync();
		}

		public static void SetLastRegisteredUptime(TimeSpan uptime, DateTime time)
		{
			lastUptime = uptime;
			lastUptimeTime = time;
		}

		public static void SilentlySync()
		{
			lastUptime = TimeSpan.FromMilliseconds(Environment.TickCount64);
			lastUptimeTime = GetTime();
			TimeUpdated?.Invoke((lastUptime, lastUptimeTime));
		}

		public static void OnAppStartedOrActivated() => SilentlySync();

		public static void OnAppDeactivated() => SilentlySync();
	}
}

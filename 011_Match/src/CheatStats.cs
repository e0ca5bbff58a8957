/*
 * Holds an on/off switch and an optional Yuzu-read endpoint setting for reporting cheat usage
 * statistics.
 */
namespace Match
{
	public static class CheatStats
	{
        public class CheatSettings
		{
            [Yuzu.YuzuOptional]
			public string CheatStatsApiEndpoint = string.Empty;
		}

		public static bool StatSendingActive = true;
		public static CheatSettings Settings = null;

		public static void SendCheatUsageStats(string cheatId)
		{
		}
	}
}

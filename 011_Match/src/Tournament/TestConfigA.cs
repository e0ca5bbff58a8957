/*
 * Defines three test tournament configs that differ only in name and local leaderboard size (1000,
 * 2 and 20), each with a null difficulty curve. Each window opens one day before the current
 * server time and closes one day after, recomputed on every read. Each class exposes its own
 * shared Instance hiding the one from CommonTestConfig.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Match.Tournament
{
	public class TestConfigA : CommonTestConfig, IConfig, IConfigPrivate
	{
		public string Name => "SGFTestA2";
		public UnlockRange UnlockRange => new UnlockRange {
			Begin = TimeServer.GetTime () - TimeSpan.FromDays (1),
			End = TimeServer.GetTime () + TimeSpan.FromDays (1),
		};
		public int LocalLeaderboardSize => 1000;
		public int[] DifficultyCurve => null;

		public static new TestConfigA Instance = new TestConfigA ();
	}

	public class TestConfigB : CommonTestConfig, IConfig, IConfigPrivate
	{
		public string Name => "SGFTestB2";
		public UnlockRange UnlockRange => new UnlockRange {
			Begin = TimeServer.GetTime () - TimeSpan.FromDays (1),
			End = TimeServer.GetTime () + TimeSpan.FromDays (1),
		};
		public int LocalLeaderboardSize => 2;
		public int[] DifficultyCurve => null;

		public static new TestConfigB Instance = new TestConfigB ();
	}

	public class TestConfigC : CommonTestConfig, IConfig, IConfigPrivate
	{
		public string Name => "SGFTestC2";
		public UnlockRange UnlockRange => new UnlockRange {
			Begin = TimeServer.GetTime () - TimeSpan.FromDays (1),
			End = TimeServer.GetTime () + TimeSpan.FromDays (1),
		};
		public int LocalLeaderboardSize => 20;
		public int[] DifficultyCurve => null;

		public static new TestConfigC Instance = new TestConfigC ();
	}
}

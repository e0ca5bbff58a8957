/*
 * Supplies tournament settings through interchangeable config objects. DefaultConfig reads almost
 * everything from the shared The.Config. The three test configs hard-code fixed league and timing
 * values and differ only in name and local leaderboard size. CommonConfig holds the reward,
 * refresh and timeout values that both kinds forward to The.Config, and Cheats switches
 * Tournament.Config between the static Instance objects.
 */
using System;
using System.Collections.Generic;

namespace Match.Tournament
{
	public class CommonConfig
	{
		public List<ChestBonusConfig> FirstPlaceReward => The.Config.TournamentFirstPlaceReward;
		public List<ChestBonusConfig> SecondPlaceReward => The.Config.TournamentSecondPlaceReward;
		public List<ChestBonusConfig> ThirdPlaceReward => The.Config.TournamentThirdPlaceReward;
		public List<ChestBonusConfig> ConsolationReward => The.Config.TournamentConsolationReward;
		public int ScoresRefreshBeforeShowLeaderboardMinInterval => The.Config.TournamentScoresRefreshBeforeShowLeaderboardMinInterval;
		public int ConsolationPrizeRankCount => The.Config.TournamentConsolationPrizeRankCount;
		public int HttpRequestTimeout => The.Config.TournamentHttpRequestTimeout;
	}

	public class CommonTestConfig : CommonConfig
	{
		/// <summary>
		/// A per-instance field, so each test config keeps its own kill switch. It starts at 0 and
		/// lives only in memory.
		/// </summary>
		int killSwitch = 0;
		public int ScoresRefreshMinInterval => 60;
		public int KillSwitch { get { return killSwitch; } set { killSwitch = value; } }
		public int MinLevelsCompleted => 0;
		public int LeaguePromotionRankCount => 4;
		public int LeagueDemotionRankCount => 4;
		public int StartingLeague => 3;
		/// <summary>
		/// HighestLeague 1 and LowestLeague 5 put the top league at the lowest number;
		/// StartingLeague 3 is the middle one.
		/// </summary>
		public int HighestLeague => 1;
		public int LowestLeague => 5;
		/// <summary>
		/// Cheats adds this value to end offsets given in seconds.
		/// </summary>
		public int GracePeriodLength => 10;
	}

	public class DefaultConfig : CommonConfig, IConfig, IConfigPrivate
	{
		public static DefaultConfig Instance = new DefaultConfig();
		public string Name => The.Config.TournamentName;
		/// <summary>
		/// Builds a new UnlockRange on every read from The.Config's Begin and End.
		/// </summary>
		public UnlockRange UnlockRange => new UnlockRange { Begin = The.Config.TournamentUnlockRange.Begin, End = The.Config.TournamentUnlockRange.End };
		public int MinLevelsCompleted => The.Config.TournamentMinLevelsCompleted;
		public int ScoresRefreshMinInterval => The.Config.TournamentScoresRefreshMinInterval;
		public int LocalLeaderboardSize => The.Config.TournamentLocalLeaderboardSize;
		/// <summary>
		/// Unlike the test configs, writes go straight to The.Config.
		/// </summary>
		public int KillSwitch { get { return The.Config.TournamentKillSwitch; } set { The.Config.TournamentKillSwitch = value; } }
		public int LeaguePromotionRankCount => The.Config.TournamentLeaguePromotionRankCount;
		public int LeagueDemotionRankCount => The.Config.TournamentLeagueDemotionRankCount;
		public int StartingLeague => The.Config.TournamentStartingLeague;
		public int HighestLeague => The.Config.TournamentHighestLeague;
		public int LowestLeague => The.Config.TournamentLowestLeague;
		public int GracePeriodLength => The.Config.TournamentGracePeriodLength;
	}

	public class TestConfigA : CommonTestConfig, IConfig, IConfigPrivate
	{
		public static TestConfigA Instance = new TestConfigA();
		public string Name => "SGFTestA2";
		public UnlockRange UnlockRange => new UnlockRange { Begin = new DateTime(2019, 2, 27), End = new DateTime(2019, 4, 22) };

		/// <summary>
		/// The test configs differ only here and in Name, with sizes of 1000, 2 and 20.
		/// </summary>
		public int LocalLeaderboardSize => 1000;
	}

	public class TestConfigB : CommonTestConfig, IConfig, IConfigPrivate
	{
		public static TestConfigB Instance = new TestConfigB();
		public string Name => "SGFTestB2";
		public UnlockRange UnlockRange => new UnlockRange { Begin = new DateTime(2019, 2, 27), End = new DateTime(2019, 4, 22) };
		public int LocalLeaderboardSize => 2;
	}

	public class TestConfigC : CommonTestConfig, IConfig, IConfigPrivate
	{
		public static TestConfigC Instance = new TestConfigC();
		public string Name => "SGFTestC2";
		public UnlockRange UnlockRange => new UnlockRange { Begin = new DateTime(2019, 2, 27), End = new DateTime(2019, 4, 22) };
		public int LocalLeaderboardSize => 20;
	}
}

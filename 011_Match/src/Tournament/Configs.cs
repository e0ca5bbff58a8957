/*
 * Supplies tournament settings through property getters. Most getters read The.Config on every
 * access instead of caching, so a config change shows up on the next read. DefaultConfig serves
 * the regular tournament from the Tournament settings and inherits shared values from
 * CommonConfig. EoCTournamentConfig stands alone, reads the EoCTournament settings and pins the
 * league values to a single league. CommonTestConfig keeps constant league rules and a locally
 * stored kill switch. The two kill switch getters that read The.Config also fold in the event
 * manager's forced-disable flag.
 */
using System.Collections.Generic;

namespace Match.Tournament
{
	public class CommonConfig
	{
		public TournamentRewardConfig DefaultRewards => The.Config.TournamentDefaultRewardConfig;
		public Dictionary<int, TournamentRewardConfig> RewardsPerLeague => The.Config.TournamentRewardConfigsPerLeague;
		public int ScoresRefreshBeforeShowLeaderboardMinInterval => The.Config.TournamentScoresRefreshBeforeShowLeaderboardMinInterval;
		public int ConsolationPrizeRankCount => The.Config.TournamentConsolationPrizeRankCount;
		public int HttpRequestTimeout => The.Config.TournamentHttpRequestTimeout;
		public int StartingSubLeague => 1;
	}

	public class CommonTestConfig : CommonConfig
	{
		public int ScoresRefreshMinInterval => 60;

		/// <summary>
		/// The backing field starts at 0; setting the kill switch here changes only this object,
		/// not The.Config.
		/// </summary>
		int killSwitch = 0;

		public int KillSwitch
		{
			get
			{
				return killSwitch;
			}

			set
			{
				killSwitch = value;
			}
		}

		public int MinLevelsCompleted => 0;
		public int LeagueAndSubLeaguePromotionRankCount => 2;
		public int LeaguePromotionRankCount => 4;
		public int SubLeaguePromotionAndDemotionRankCount => 4;
		public int LeagueAndSubLeagueDemotionRankCount => 6;
		public int StartingLeague => 1;
		public int HighestLeague => 5;
		public int LowestLeague => 1;
		public int GracePeriodLength => 10;
		public TournamentGoalType GoalType => TournamentGoalType.LineBomb;
		public bool AllowLeaderboardOverflow => false;
	}

	public class DefaultConfig : CommonConfig, IConfig, IConfigPrivate
	{
		public string Name => The.Config.TournamentName;

		public UnlockRange UnlockRange
		{
			get
			{
				var c = The.Config.TournamentUnlockRange;
				// Returns a new UnlockRange on each read, filled from the configured range's Begin
				// and End.
				return new UnlockRange { Begin = c.Begin, End = c.End };
			}
		}

		public int MinLevelsCompleted => The.Config.TournamentMinLevelsCompleted;
		public int ScoresRefreshMinInterval => The.Config.TournamentScoresRefreshMinInterval;
		public int LocalLeaderboardSize => The.Config.TournamentLocalLeaderboardSize;

		public int KillSwitch
		{
			get
			{
				// The stored value is ORed with 1 when the event manager has forcefully disabled
				// the tournament: stored 0 reads as 1, stored 2 reads as 3, stored 1 stays 1. The
				// setter writes only the stored part, so setting 0 cannot clear a forced disable.
				return The.Config.TournamentKillSwitch | (The.EventManager.Tournament.DisabledForcefully ? 1 : 0);
			}

			set
			{
				The.Config.TournamentKillSwitch = value;
			}
		}

		public int LeagueAndSubLeaguePromotionRankCount => The.Config.TournamentLeagueAndSubLeaguePromotionRankCount;
		public int LeaguePromotionRankCount => The.Config.TournamentLeaguePromotionRankCount;
		public int SubLeaguePromotionAndDemotionRankCount => The.Config.TournamentSubLeaguePromotionAndDemotionRankCount;
		public int LeagueAndSubLeagueDemotionRankCount => The.Config.TournamentLeagueAndSubLeagueDemotionRankCount;
		public int StartingLeague => The.Config.TournamentStartingLeague;
		public int HighestLeague => The.Config.TournamentHighestLeague;
		public int LowestLeague => The.Config.TournamentLowestLeague;
		public int GracePeriodLength => The.Config.TournamentGracePeriodLength;
		public TournamentGoalType GoalType => The.Config.TournamentGoalType;
		/// <summary>
		/// The regular tournament has no difficulty curve; EoCTournamentConfig takes one from
		/// The.Config.
		/// </summary>
		public int[] DifficultyCurve => null;
		public bool AllowLeaderboardOverflow => false;

		public static DefaultConfig Instance = new DefaultConfig();
	}

	public class EoCTournamentConfig : IConfig, IConfigPrivate
	{
		public virtual string Name
		{
			get
			{
				// The name follows the server's calendar day: the prefix EoCTournament_ plus the
				// server date as year_month_day joined by underscores, so each day gets a distinct
				// name. It is virtual, so a subclass can supply a different name.
				var date = TimeServer.GetTime().Date;
				return $"EoCTournament_{date:yyyy_MM_dd}";
			}
		}

		public UnlockRange UnlockRange
		{
			get
			{
				// The range starts at midnight of the server's current date and lasts
				// EoCTournamentDuration seconds; a duration of 86400 ends it at the next midnight.
				// It is recomputed from the current server time on every read.
				var begin = TimeServer.GetTime().Date;
				var end = begin + System.TimeSpan.FromSeconds(The.Config.EoCTournamentDuration);
				return new UnlockRange { Begin = begin, End = end };
			}
		}

		public int GracePeriodLength => The.Config.EoCTournamentGracePeriodLength;
		public int LocalLeaderboardSize => The.Config.EoCTournamentLocalLeaderboardSize;
		public int ScoresRefreshMinInterval => The.Config.EoCTournamentScoresRefreshMinInterval;

		public int KillSwitch
		{
			get
			{
				// Same rule as DefaultConfig.KillSwitch, but with the EoCTournament stored value
				// and forced flag.
				return The.Config.EoCTournamentKillSwitch | (The.EventManager.EoCTournament.DisabledForcefully ? 1 : 0);
			}

			set
			{
				The.Config.EoCTournamentKillSwitch = value;
			}
		}

		public TournamentRewardConfig DefaultRewards => The.Config.EoCTournamentDefaultRewardConfig;
		public Dictionary<int, TournamentRewardConfig> RewardsPerLeague => The.Config.EoCTournamentRewardConfigsPerLeague;
		public int ScoresRefreshBeforeShowLeaderboardMinInterval => The.Config.EoCTournamentScoresRefreshBeforeShowLeaderboardMinInterval;
		public int ConsolationPrizeRankCount => The.Config.EoCTournamentConsolationPrizeRankCount;
		public int HttpRequestTimeout => The.Config.EoCTournamentHttpRequestTimeout;
		public int[] DifficultyCurve => The.Config.EoCTournamentDifficultyCurve;
		public int MinLevelsCompleted => 0;
		/// <summary>
		/// Zero promotion and demotion counts, with starting, highest and lowest league all 1,
		/// describe a single league.
		/// </summary>
		public int LeagueAndSubLeaguePromotionRankCount => 0;
		public int LeaguePromotionRankCount => 0;
		public int SubLeaguePromotionAndDemotionRankCount => 0;
		public int LeagueAndSubLeagueDemotionRankCount => 0;
		public int StartingLeague => 1;
		public int HighestLeague => 1;
		public int LowestLeague => 1;
		public int StartingSubLeague => 1;
		public TournamentGoalType GoalType => TournamentGoalType.LineBomb;
		public bool AllowLeaderboardOverflow => false;

		public static EoCTournamentConfig Instance = new EoCTournamentConfig();
	}
}

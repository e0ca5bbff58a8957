/*
 * Supplies settings for a single-league tournament, mostly forwarding to The.Config on every read,
 * with league numbers fixed at 1, promotion and demotion counts at 0 and an unlock range covering
 * all dates. The shared instance is built when the type initializes, so The.Config must be ready
 * by then.
 */
using System;
using System.Collections.Generic;

namespace Match.Tournament
{
	public class FTUETournamentConfig : IConfig, IConfigPrivate
	{
		virtual public TournamentRewardConfig DefaultRewards => The.Config.FTUETournamentRewardConfig;

		public Dictionary<int, TournamentRewardConfig> RewardsPerLeague { get; private set; }

		public FTUETournamentConfig()
		{
			// Rewards are captured once here, so later changes behind DefaultRewards do not reach
			// this dictionary.
			RewardsPerLeague = new Dictionary<int, TournamentRewardConfig> {
				{ 1, DefaultRewards }
			};
			UnlockRange = new UnlockRange {
				Begin = DateTime.MinValue,
				End = DateTime.MaxValue,
			};
		}

		public int MinLevelsCompleted => The.Config.FTUETournamentActivationLevel;

		public int LocalLeaderboardSize => The.Config.FTUETournamentLocalLeaderboardSize;

		public TournamentGoalType GoalType => The.Config.FTUETournamentGoalType;

		public int Duration => The.Config.FTUETournamentDuration;

		public int ScoresRefreshBeforeShowLeaderboardMinInterval => The.Config.TournamentScoresRefreshBeforeShowLeaderboardMinInterval;

		public int HttpRequestTimeout => The.Config.TournamentHttpRequestTimeout;

		public int ScoresRefreshMinInterval => The.Config.TournamentScoresRefreshMinInterval;

		public int GracePeriodLength => The.Config.TournamentGracePeriodLength;

		virtual public int KillSwitch {
			// Reads OR in 1 while the FTUE journey tournament is forcibly disabled; e.g. a config
			// value of 0 reads as 1. The setter stores only the config value.
			get => The.Config.FTUETournamentKillSwitch | (The.EventManager.FTUEJourneyEvent.Tournament.DisabledForcefully ? 1 : 0);
			set => The.Config.FTUETournamentKillSwitch = value;
		}

		public string Name => The.Config.FTUETournamentName;

		public int ConsolationPrizeRankCount => 0;
		public int StartingSubLeague => 1;
		public int StartingLeague => 1;
		public int HighestLeague => 1;
		public int LowestLeague => 1;
		public bool AllowLeaderboardOverflow => false;
		public int[] DifficultyCurve => null;

		public UnlockRange UnlockRange { get; private set; }

		public int LeagueAndSubLeaguePromotionRankCount => 0;

		public int LeaguePromotionRankCount => 0;

		public int SubLeaguePromotionAndDemotionRankCount => 0;

		public int LeagueAndSubLeagueDemotionRankCount => 0;

		public static readonly FTUETournamentConfig Instance = new FTUETournamentConfig();
	}
}

/*
 * Read-only tournament settings: rewards per league with defaults, unlock range, refresh
 * intervals, league bounds, promotion and demotion rank counts, a goal type and a difficulty
 * curve.
 */
using System.Collections.Generic;

namespace Match.Tournament
{
	public interface IConfig
	{
		TournamentRewardConfig DefaultRewards { get; }

		/// <summary>
		/// Keys are ints, and nothing here guarantees that every league has an entry.
		/// </summary>
		Dictionary<int, TournamentRewardConfig> RewardsPerLeague { get; }

		string Name { get; }

		UnlockRange UnlockRange { get; }

		int MinLevelsCompleted { get; }

		int KillSwitch { get; }

		int ScoresRefreshMinInterval { get; }

		int ScoresRefreshBeforeShowLeaderboardMinInterval { get; }

		int LocalLeaderboardSize { get; }

		bool AllowLeaderboardOverflow { get; }

		int StartingLeague { get; }

		int StartingSubLeague { get; }

		int LeagueAndSubLeaguePromotionRankCount { get; }

		int LeaguePromotionRankCount { get; }

		int SubLeaguePromotionAndDemotionRankCount { get; }

		int LeagueAndSubLeagueDemotionRankCount { get; }

		/// <summary>
		/// This interface enforces no ordering among HighestLeague, LowestLeague and
		/// StartingLeague.
		/// </summary>
		int HighestLeague { get; }

		int LowestLeague { get; }

		int GracePeriodLength { get; }

		int ConsolationPrizeRankCount { get; }

		int HttpRequestTimeout { get; }

		TournamentGoalType GoalType { get; }

		int[] DifficultyCurve { get; }
	}
}

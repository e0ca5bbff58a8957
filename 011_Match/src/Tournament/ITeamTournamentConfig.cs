/*
 * Team tournament settings extending the tournament IConfig with team size and count, minimum
 * leaderboard size, a long duration, team rewards and league thresholds.
 */
using System.Collections.Generic;

namespace Match.Tournament
{
	public interface ITeamTournamentConfig : IConfig
	{
		int TeamSize { get; }

		int TeamCount { get; }

		int MinLeaderboardSize { get; }

		long Duration { get; }

		Dictionary<int, TournamentRewardConfig> TeamRewardsPerLeague { get; }
		TournamentRewardConfig DefaultTeamRewards { get; }

		Dictionary<int, int> LeagueLevelThresholds { get; }
	}
}

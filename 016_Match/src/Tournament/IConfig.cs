/*
 * Declares read-only tournament settings: a reward list per finishing place and for consolation,
 * league bounds and rank counts, timing intervals and a kill switch.
 */
using System.Collections.Generic;

namespace Match.Tournament
{
	public interface IConfig
	{
		List<ChestBonusConfig> FirstPlaceReward { get; }
		List<ChestBonusConfig> SecondPlaceReward { get; }
		List<ChestBonusConfig> ThirdPlaceReward { get; }
		List<ChestBonusConfig> ConsolationReward { get; }

		string Name { get; }

		UnlockRange UnlockRange { get; }

		int MinLevelsCompleted { get; }

		/// <summary>
		/// IConfigPrivate declares this same property with a setter.
		/// </summary>
		int KillSwitch { get; }

		int ScoresRefreshMinInterval { get; }

		int ScoresRefreshBeforeShowLeaderboardMinInterval { get; }

		int LocalLeaderboardSize { get; }

		int StartingLeague { get; }

		int LeaguePromotionRankCount { get; }

		int LeagueDemotionRankCount { get; }

		int HighestLeague { get; }

		int LowestLeague { get; }

		int GracePeriodLength { get; }

		int ConsolationPrizeRankCount { get; }

		int HttpRequestTimeout { get; }

	}
}

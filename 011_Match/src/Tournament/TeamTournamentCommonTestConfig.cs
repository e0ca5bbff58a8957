/*
 * Supplies a fixed set of team tournament settings for testing, through one shared static
 * instance. The registration window is worked out once, when the instance is built, from the
 * server time. Reward tables and league thresholds are built afresh on each read, so callers get a
 * new object every time. Several league-progression members throw NotSupportedException, so any
 * code path that reads them fails with this config.
 */
using System;
using System.Collections.Generic;

namespace Match.Tournament
{
    using System;
    using System.Collections.Generic;

    public class TeamTournamentCommonTestConfig : CommonConfig, ITeamTournamentConfig
    {
        public static TeamTournamentCommonTestConfig Instance = new TeamTournamentCommonTestConfig();

        /// <summary>
        /// With server time T at construction, registration runs from T minus one day to T plus one
        /// day. The window does not move later, even if the instance lives longer than two days.
        /// </summary>
        private UnlockRange unlockRange = new UnlockRange { Begin = TimeServer.GetTime() - TimeSpan.FromDays(1), End = TimeServer.GetTime() + TimeSpan.FromDays(1) };

        public int KillSwitch { get; set; }
        public string Name => "TeamTournamentCommonTest";
        public UnlockRange UnlockRange => unlockRange;

        public int MinLevelsCompleted => 24;
        public int ScoresRefreshMinInterval => 900;
        public int GracePeriodLength => 300;
        /// <summary>
        /// 1 * 24 * 3600 = 86400 seconds, which is one day.
        /// </summary>
        public long Duration => 1 * 24 * 3600;

        public int TeamSize => 30;
        public int TeamCount => 20;
        public int MinLeaderboardSize => 10;
        public TournamentGoalType GoalType => TournamentGoalType.Level;
        /// <summary>
        /// With these values the leaderboard holds 30 * 20 = 600 entries.
        /// </summary>
        public int LocalLeaderboardSize => TeamSize * TeamCount;

        /// <summary>
        /// Only ranks 1 to 5 get a team reward here. ConsolationPrizeRankCount is 0 and the list is
        /// empty, so rank 6 and below get nothing.
        /// </summary>
        public TournamentRewardConfig DefaultTeamRewards => new TournamentRewardConfig
        {
            RewardByRank = new Dictionary<int, List<ChestBonusConfig>>(5)
            {
                {1, new List<ChestBonusConfig> {new ChestBonusConfig(ChestBonusType.Coins, 500, 500)}},
                {2, new List<ChestBonusConfig> {new ChestBonusConfig(ChestBonusType.Coins, 250, 250)}},
                {3, new List<ChestBonusConfig> {new ChestBonusConfig(ChestBonusType.Coins, 150, 150)}},
                {4, new List<ChestBonusConfig> {new ChestBonusConfig(ChestBonusType.Coins, 100, 100)}},
                {5, new List<ChestBonusConfig> {new ChestBonusConfig(ChestBonusType.Coins, 50, 50)}},
            },
            ConsolationPrizeRankCount = 0,
            ConsolationReward = new List<ChestBonusConfig>()
        };
        
        public TournamentRewardConfig DefaultRewards => new TournamentRewardConfig
        {
            RewardByRank = new Dictionary<int, List<ChestBonusConfig>>(3)
            {
                {1, new List<ChestBonusConfig> {new ChestBonusConfig(ChestBonusType.Lightning, 1, 1)}},
                {2, new List<ChestBonusConfig> {new ChestBonusConfig(ChestBonusType.Energy, 2, 2)}},
                {3, new List<ChestBonusConfig> {new ChestBonusConfig(ChestBonusType.Energy, 1, 1)}},
            },
            ConsolationPrizeRankCount = 0,
            ConsolationReward = new List<ChestBonusConfig>()
        };
        /// <summary>
        /// The keys are league numbers and the values are level thresholds: league 1 from 0, league
        /// 2 from 71, league 3 from 120.
        /// </summary>
        public Dictionary<int, int> LeagueLevelThresholds => new Dictionary<int, int>()
        {
            {1, 0 },
            {2, 71 },
            {3, 120 }
        };
        /// <summary>
        /// These are fixed numbers and are not worked out from the threshold keys.
        /// </summary>
        public int HighestLeague => 1;
        public int LowestLeague => 3;

        /// <summary>
        /// Both maps are empty, so a lookup by league finds no entry here.
        /// </summary>
        public Dictionary<int, TournamentRewardConfig> TeamRewardsPerLeague => new Dictionary<int, TournamentRewardConfig>();
        public Dictionary<int, TournamentRewardConfig> RewardsPerLeague => new Dictionary<int, TournamentRewardConfig>();

        /// <summary>
        /// Any caller that reads one of these members gets NotSupportedException.
        /// </summary>
        public int[] DifficultyCurve => throw new NotSupportedException();
        public int StartingLeague => throw new NotSupportedException();
        public int LeagueAndSubLeaguePromotionRankCount => throw new NotSupportedException();
        public int LeaguePromotionRankCount => throw new NotSupportedException();
        public int SubLeaguePromotionAndDemotionRankCount => throw new NotSupportedException();
        public int LeagueAndSubLeagueDemotionRankCount => throw new NotSupportedException();
        public bool AllowLeaderboardOverflow => true;
    }
}

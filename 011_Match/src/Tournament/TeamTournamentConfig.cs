/*
 * Gives the live team tournament settings. Each member reads The.Config when it is accessed, so a
 * config change applies at the next read and nothing is cached. A few values are worked out here
 * instead of read directly: leaderboard size, highest and lowest league, starting league and
 * consolation rank count. The promotion and demotion counts throw NotSupportedException.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match.Tournament
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TeamTournamentConfig : ITeamTournamentConfig
    {
        public static readonly TeamTournamentConfig Instance = new TeamTournamentConfig();

        /// <summary>
        /// The setter writes into The.Config, so it changes the kill switch for every reader of
        /// that shared config, not just for this object.
        /// </summary>
        public int KillSwitch { get => The.Config.TeamTournamentKillSwitch; set => The.Config.TeamTournamentKillSwitch = value; }
        public int TeamSize => The.Config.TeamTournamentTeamSize;
        public int TeamCount => The.Config.TeamTournamentTeamCount;
        public int MinLeaderboardSize => The.Config.TeamTournamentMinLeaderboardSize;

        /// <summary>
        /// This is recomputed on every read from the two current config values.
        /// </summary>
        public int LocalLeaderboardSize => TeamSize * TeamCount;
        public long Duration => The.Config.TeamTournamentDuration;

        public TournamentRewardConfig DefaultTeamRewards => The.Config.TeamTournamentDefaultTeamRewardConfig;
        public Dictionary<int, TournamentRewardConfig> TeamRewardsPerLeague => The.Config.TeamTournamentTeamRewardConfigsPerLeague;

        public TournamentRewardConfig DefaultRewards => The.Config.TeamTournamentDefaultPlayerRewardConfig;
        public Dictionary<int, TournamentRewardConfig> RewardsPerLeague => The.Config.TeamTournamentPlayerRewardConfigsPerLeague;

        public string Name => The.Config.TeamTournamentName;

        public UnlockRange UnlockRange => The.Config.TeamTournamentRegistrationRange;

        public int MinLevelsCompleted => The.Config.TeamTournamentMinLevelsCompleted;
        public int ScoresRefreshMinInterval => The.Config.TeamTournamentScoresRefreshMinInterval;
        public int ScoresRefreshBeforeShowLeaderboardMinInterval => The.Config.TeamTournamentScoresRefreshBeforeShowLeaderboardMinInterval;

        /// <summary>
        /// Players start in the league with the smallest threshold key.
        /// </summary>
        public int StartingLeague => LowestLeague;
        public int StartingSubLeague => 1;
        public int LeagueAndSubLeaguePromotionRankCount => throw new NotSupportedException();
        public int LeaguePromotionRankCount => throw new NotSupportedException();
        public int SubLeaguePromotionAndDemotionRankCount => throw new NotSupportedException();
        public int LeagueAndSubLeagueDemotionRankCount => throw new NotSupportedException();
        /// <summary>
        /// Keys {1, 2, 3} give HighestLeague 3 and LowestLeague 1, and so StartingLeague 1. An
        /// empty threshold map makes Max and Min throw InvalidOperationException.
        /// </summary>
        public int HighestLeague => The.Config.TeamTournamentLeagueLevelThresholds.Keys.Max();
        public int LowestLeague => The.Config.TeamTournamentLeagueLevelThresholds.Keys.Min();

        public int GracePeriodLength => The.Config.TeamTournamentGracePeriodLength;
        /// <summary>
        /// This reads DefaultRewards, and so The.Config, each time.
        /// </summary>
        public int ConsolationPrizeRankCount => DefaultRewards.ConsolationPrizeRankCount;
        public int HttpRequestTimeout => The.Config.TeamTournamentHttpRequestTimeout;

        public TournamentGoalType GoalType => The.Config.TeamTournamentGoalType;
        /// <summary>
        /// Returns null instead of throwing, unlike the unsupported members above.
        /// </summary>
        public int[] DifficultyCurve => null;
        public Dictionary<int, int> LeagueLevelThresholds => The.Config.TeamTournamentLeagueLevelThresholds;
        public bool AllowLeaderboardOverflow => true;
    }
}

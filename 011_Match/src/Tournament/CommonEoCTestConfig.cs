/*
 * Supplies fixed tournament settings for an EoC test: one league (starting, highest and lowest are
 * all 1), zero promotion and demotion counts, a line-bomb goal, and an unlock window that always
 * spans the current server time. Rewards are read from the shared game config rather than fixed
 * here. A second config takes its tournament name from a field a caller sets.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Match.Tournament
{
	public class CommonEoCTestConfig : IConfig, IConfigPrivate
	{
		public int ScoresRefreshMinInterval {
			get => 60;
		}

		public int KillSwitch { get; set; }

		public int MinLevelsCompleted => 0;
		public int LeagueAndSubLeaguePromotionRankCount => 0;
		public int LeaguePromotionRankCount => 0;
		public int SubLeaguePromotionAndDemotionRankCount => 0;
		public int LeagueAndSubLeagueDemotionRankCount => 0;
		public int StartingLeague => 1;
		public int HighestLeague => 1;
		public int LowestLeague => 1;
		public int GracePeriodLength => 180;

		public TournamentGoalType GoalType => TournamentGoalType.LineBomb;

		public string Name => "EoCTournamentTest";

		/// <summary>
		/// Built anew on each read, so the window moves with server time: it opens one day before
		/// the current time and closes one day after.
		/// </summary>
		public UnlockRange UnlockRange => new UnlockRange {
			Begin = TimeServer.GetTime() - TimeSpan.FromDays(1),
			End = TimeServer.GetTime() + TimeSpan.FromDays(1),
		};

		public int LocalLeaderboardSize => 15;

		public TournamentRewardConfig DefaultRewards => The.Config.TournamentDefaultRewardConfig;

		public Dictionary<int, TournamentRewardConfig> RewardsPerLeague => The.Config.TournamentRewardConfigsPerLeague;

		public int ScoresRefreshBeforeShowLeaderboardMinInterval => 5;

		public int ConsolationPrizeRankCount => 7;

		public int HttpRequestTimeout => 10;

		public int StartingSubLeague => 1;

		public int[] DifficultyCurve => new int[] { 3, 2, 4, 3, 3, 5 };

		public bool AllowLeaderboardOverflow => false;

		public static CommonEoCTestConfig Instance = new CommonEoCTestConfig();
	}

	public class EoCTournamentAutoTestConfig : EoCTournamentConfig
	{
		/// <summary>
		/// Returns whatever ForcedName holds, which is null until a caller assigns it.
		/// </summary>
		public override string Name => ForcedName;
		public string ForcedName;

		/// <summary>
		/// Hides the base class's static Instance with a separate shared object of this type.
		/// </summary>
		public static new EoCTournamentAutoTestConfig Instance = new EoCTournamentAutoTestConfig();
	}
}

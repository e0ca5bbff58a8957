/*
 * Stores tournament rewards per rank plus a consolation reward. The first, second and third place
 * properties are views over RewardByRank keys 1 to 3.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	public class TournamentRewardConfig
	{
		public List<ChestBonusConfig> ConsolationReward { get; set; }
		
		public List<ChestBonusConfig> FirstPlaceReward
		{
			// Reads return null when the rank has no entry, and writes add or replace the entry.
			get => RewardByRank.TryGetValue(1, out var reward) ? reward : null;
			set => RewardByRank[1] = value;
		}

		public List<ChestBonusConfig> SecondPlaceReward 
		{
			get => RewardByRank.TryGetValue(2, out var reward) ? reward : null;
			set => RewardByRank[2] = value;
		}

		public List<ChestBonusConfig> ThirdPlaceReward
		{
			get => RewardByRank.TryGetValue(3, out var reward) ? reward : null;
			set => RewardByRank[3] = value;
		}
		
		public int ConsolationPrizeRankCount;

		public Dictionary<int, List<ChestBonusConfig>> RewardByRank = new();
		
		public bool IsConsolationRewardAvailableForRank(int rank)
		{
			// A consolation reward needs a configured reward, a rank with no explicit reward, and
			// a rank no more than ConsolationPrizeRankCount past the highest rewarded rank. With
			// ranks 1 to 3 and a count of 5, ranks 4 through 8 qualify.
			return ConsolationReward != null && !RewardByRank.ContainsKey(rank) && rank - RewardByRank.Keys.Max() <= ConsolationPrizeRankCount;
		}
	}
}

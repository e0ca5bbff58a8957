/*
 * Holds the five VIP reward tier lists, Basic through Premium, each a list of ChestBonusConfig.
 */
using System.Collections.Generic;

namespace Match.Events.VIPAccount
{
	public interface IVIPAccountRewardContainer
	{
		List<ChestBonusConfig> BasicRewards { get; }

		List<ChestBonusConfig> MediumRewards { get; }

		List<ChestBonusConfig> AdvancedRewards { get; }

		List<ChestBonusConfig> HighRewards { get; }

		List<ChestBonusConfig> PremiumRewards { get; }
	}
}

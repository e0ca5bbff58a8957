/*
 * VIP account settings: feature switches, unlock range, five reward tiers from Basic to Premium
 * with a ChestBonusConfig list and a base chance each, and values for chance drop, lose count,
 * extra lives, repurchase timing and resource boost. All members are read-only.
 */
using Lime;
using System.Collections.Generic;
using Yuzu;

namespace Match.Events.VIPAccount
{
	public interface IConfig
	{
		bool IsEnabled { get; }
		bool IsShopSlotEnabled { get; }
		bool IsNeedLivesOfferEnabled { get; }
		bool IsIAPBadgeEnabled { get; }
		UnlockRange UnlockRange { get; }

		int MinLevelsCompleted { get; }

		/// <summary>
		/// These five lists match IVIPAccountRewardContainer member for member, though IConfig does
		/// not extend it. A class implementing both can satisfy both interfaces with the same
		/// properties.
		/// </summary>
		List<ChestBonusConfig> BasicRewards { get; }
		List<ChestBonusConfig> MediumRewards { get; }
		List<ChestBonusConfig> AdvancedRewards { get; }
		List<ChestBonusConfig> HighRewards { get; }
		List<ChestBonusConfig> PremiumRewards { get; }
		float ChanceDropValue { get; }
		int MaxLoseCount { get; }

		/// <summary>
		/// One base chance for each reward tier above, paired by tier name.
		/// </summary>
		float BaseBasicRewardChance { get; }
		float BaseMediumRewardChance { get; }
		float BaseAdvancedRewardChance { get; }
		float BaseHighRewardChance { get; }
		float BasePremiumRewardChance { get; }

		int ExtraLives { get; }
		/// <summary>
		/// The time-span values here are ints with no stated unit.
		/// </summary>
		int RepurchaseBeforeEventEndTimeSpan { get;}
		int FlashBadgeWhenTimeLeft { get; }

		int ResourceBoostPercent { get; }
		bool KillSwitchEnabled { get; }
		int RepurchaseAvailableTimeSpan { get;}
	}
}

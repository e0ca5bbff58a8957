/*
 * Exposes the VIP account settings straight from the game's config, through the same IConfig
 * interface as the cheat variant. Every property reads The.Config on each access, so nothing is
 * cached and a config change shows on the next read.
 */
using System.Collections.Generic;

namespace Match.Events.VIPAccount
{
    public class DefaultConfig : IConfig
    {
        /// <summary>
        /// IsEnabled and KillSwitchEnabled come from separate config fields and are read
        /// independently.
        /// </summary>
        public bool IsEnabled => The.Config.VIPAccountEnabled;
        public bool IsShopSlotEnabled => The.Config.VIPAccountShopSlotEnabled;
        public bool IsNeedLivesOfferEnabled => The.Config.VIPAccountNeedLivesOfferEnabled;
        public bool IsIAPBadgeEnabled => The.Config.VIPAccountIAPBadgeEnabled;
        public UnlockRange UnlockRange => The.Config.VIPAccountUnlockRange;
        public int MinLevelsCompleted => The.Config.VIPAccountMinLevelsCompleted;
        public List<ChestBonusConfig> BasicRewards => The.Config.VIPAccountBasicRewards;
        public List<ChestBonusConfig> MediumRewards => The.Config.VIPAccountMediumRewards;
        public List<ChestBonusConfig> AdvancedRewards => The.Config.VIPAccountAdvancedRewards;
        public List<ChestBonusConfig> HighRewards => The.Config.VIPAccountHighRewards;
        public List<ChestBonusConfig> PremiumRewards => The.Config.VIPAccountPremiumRewards;
        public float ChanceDropValue => The.Config.VIPAccountChanceDropValue;
        public int MaxLoseCount => The.Config.VIPAccountMaxLoseCount;
        public float BaseBasicRewardChance => The.Config.VIPAccountBaseBasicRewardChance;
        public float BaseMediumRewardChance => The.Config.VIPAccountBaseMediumRewardChance;
        public float BaseAdvancedRewardChance => The.Config.VIPAccountBaseAdvancedRewardChance;
        public float BaseHighRewardChance => The.Config.VIPAccountBaseHighRewardChance;
        public float BasePremiumRewardChance => The.Config.VIPAccountBasePremiumRewardChance;
        public int ExtraLives => The.Config.VIPAccountExtraLivesCount;
        /// <summary>
        /// These three time spans are plain int values from config; the cheat variant fills them
        /// with seconds.
        /// </summary>
        public int RepurchaseBeforeEventEndTimeSpan => The.Config.VIPAccountRepurchaseBeforeEventEndTimeSpan;
        public int FlashBadgeWhenTimeLeft => The.Config.VIPAccountFlashBadgeWhenTimeLeft;
        public int ResourceBoostPercent => The.Config.VIPAccountResourceBoostPercent;
        public bool KillSwitchEnabled => The.Config.VIPAccountKillSwitch;
        /// <summary>
        /// This config field uses the VIP prefix rather than the VIPAccount prefix of the others.
        /// </summary>
        public int RepurchaseAvailableTimeSpan => The.Config.VIPRepurchaseAvailableTimeSpan;
    }
}

/*
 * Supplies fixed VIP account settings in place of values read from the game's config. The feature
 * is on, the unlock window starts when the instance is created, and the reward pools, chances and
 * time spans are hard-coded. Each reward pool getter builds a new list on every read, so edits to
 * a returned list do not carry over.
 */
using System.Collections.Generic;
using Lime;
using RainbowDash;

namespace Match.Events.VIPAccount
{
    public class CheatConfig : IConfig
    {
        public bool IsEnabled => true;
        public bool IsShopSlotEnabled => true;
        public bool IsNeedLivesOfferEnabled => true;
        public bool IsIAPBadgeEnabled => false;
        public UnlockRange UnlockRange => unlockRange;
        public int MinLevelsCompleted => 80;
        /// <summary>
        /// Basic repeats each of its three types twice, once at 5000 and once at 10000.
        /// </summary>
        public List<ChestBonusConfig> BasicRewards => new List<ChestBonusConfig>()
        {
            new ChestBonusConfig(ChestBonusType.Tech, 5000),
            new ChestBonusConfig(ChestBonusType.Science, 5000),
            new ChestBonusConfig(ChestBonusType.Art, 5000),
            new ChestBonusConfig(ChestBonusType.Tech, 10000),
            new ChestBonusConfig(ChestBonusType.Science, 10000),
            new ChestBonusConfig(ChestBonusType.Art, 10000)
        };
        public List<ChestBonusConfig> MediumRewards => new List<ChestBonusConfig>()
        {
            new ChestBonusConfig(ChestBonusType.Stripes, 1),
            new ChestBonusConfig(ChestBonusType.Energy, 2),
            new ChestBonusConfig(ChestBonusType.ExtraMoves, 1),
            new ChestBonusConfig(ChestBonusType.Shovel, 1),
            new ChestBonusConfig(ChestBonusType.Coins, 50)
        };
        public List<ChestBonusConfig> AdvancedRewards => new List<ChestBonusConfig>()
        {
            new ChestBonusConfig(ChestBonusType.Lightning, 1),
            new ChestBonusConfig(ChestBonusType.Energy, 3),
            new ChestBonusConfig(ChestBonusType.Earthquake, 1),
            new ChestBonusConfig(ChestBonusType.ColorBomb, 1),
            new ChestBonusConfig(ChestBonusType.Coins, 100)
        };
        public List<ChestBonusConfig> HighRewards => new List<ChestBonusConfig>()
        {
            new ChestBonusConfig(ChestBonusType.Lightning, 2),
            new ChestBonusConfig(ChestBonusType.Earthquake, 2),
            new ChestBonusConfig(ChestBonusType.Shovel, 3),
            new ChestBonusConfig(ChestBonusType.ExtraMoves, 3),
            new ChestBonusConfig(ChestBonusType.InfiniteKites, 1800),
        };
        public List<ChestBonusConfig> PremiumRewards => new List<ChestBonusConfig>()
        {
            new ChestBonusConfig(ChestBonusType.InfiniteLives, 1800),
            new ChestBonusConfig(ChestBonusType.InfiniteEnergy, 1800),
            new ChestBonusConfig(ChestBonusType.InfiniteLives, 3600),
            new ChestBonusConfig(ChestBonusType.InfiniteLightning, 1800),
        };
        public float ChanceDropValue => 5;
        public int MaxLoseCount => 6;
        /// <summary>
        /// The five base chances add up to 100 (35 + 25 + 20 + 15 + 5).
        /// </summary>
        public float BaseBasicRewardChance => 35;
        public float BaseMediumRewardChance => 25;
        public float BaseAdvancedRewardChance => 20;
        public float BaseHighRewardChance => 15;
        public float BasePremiumRewardChance => 5;
        public int ExtraLives => 1;
        /// <summary>
        /// Three days in seconds: 3 × 86400 = 259200. FlashBadgeWhenTimeLeft and
        /// RepurchaseAvailableTimeSpan use the same value.
        /// </summary>
        public int RepurchaseBeforeEventEndTimeSpan => System.TimeSpan.FromDays(3).TotalSeconds.Round();
        public int FlashBadgeWhenTimeLeft => System.TimeSpan.FromDays(3).TotalSeconds.Round();
        public int ResourceBoostPercent => 20;
        /// <summary>
        /// The kill switch and the IAP badge are the only flags here that are off.
        /// </summary>
        public bool KillSwitchEnabled => false;
        public int RepurchaseAvailableTimeSpan => System.TimeSpan.FromDays(3).TotalSeconds.Round();

        /// <summary>
        /// Set once in the constructor, so each new instance gets its own window.
        /// </summary>
        private UnlockRange unlockRange;

        public CheatConfig()
        {
            // The window opens at the current server time and closes 20 days later, so creating a
            // new CheatConfig moves it forward.
            var startAt = TimeServer.GetTime();
            unlockRange = new UnlockRange()
            {
                Begin = startAt,
                End = startAt.AddDays(20)
            };
        }
    }
}

/*
 * Rewarded ad that doubles daily-reward chest bonuses. It can only pass once the daily-reward
 * screen has handed over its rewards through SetLastDailyReward. Its limits follow payer status.
 * It is restricted by the purchase estimate, then by whether any handed-over reward qualifies for
 * doubling. The same qualification rule selects and doubles rewards for the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Analytics.Models;

namespace Match.Advertisement
{
    class DailyRewardAdvertisement : Advertisement
    {
        public override AdvertisementLocation Location => AdvertisementLocation.DailyReward;
        /// <summary>
        /// Static and initially null, so the ad stays restricted until SetLastDailyReward is
        /// called. The reference is shared by all instances.
        /// </summary>
        private static List<ChestBonus> rewards;

        protected override AdvertisementConfig GetConfig()
        {
            var isPayer = The.Progress.IsPayer();
            var config = The.Config;

            return new AdvertisementConfig()
            {
                MinLevelPlayed = isPayer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
                Cooldown = isPayer ? config.PayersRewardedVideoMinTimeBetweenViews : config.NonPayersRewardedVideoMinTimeBetweenViews,
                ViewsPerDay = isPayer ? config.PayersRewardedVideoViewsPerDay : config.NonPayersRewardedVideoViewsPerDay,
                ShouldLimitNonPayers = config.RewardedVideoDailyRewardShouldLimitNonPayers,
            };
        }

        public override bool IsRestricted(out string restrictionReason)
        {
            if (base.IsRestricted(out restrictionReason))
            {
                return true;
            }

            var everythingStartedTime = DateTime.Now;
            var isPayer = The.Progress.IsPayer();
            var config = The.Config;

            var iapProbability = Analytics.Models.Utility.GetEstimationByPayerStatus(The.Progress, everythingStartedTime, isPayer);
            // Restricts only when the estimate is strictly above the threshold. The message shows
            // the estimate, not the threshold.
            if (iapProbability > config.RewardedVideoDailyRewardIapProbabilityRestriction)
            {
                restrictionReason = $"IAP probability is more than {iapProbability}";
                return true;
            }

            // Checked after the base and estimate checks, so those reasons take priority in the
            // message.
            if (rewards == null)
            {
                restrictionReason = "Ad ready. But it depends on rewards from DailyReward screen";
                return true;
            }

            if (!rewards.Any(ShouldRewardBeDoubled))
            {
                restrictionReason = "Reward doesn't contains required bonus type";
                return true;
            }

            return false;
        }

        public override bool IsEnabled()
        {
            return The.Config.RewardedVideoDailyRewardEnabled;
        }

        public static void SetLastDailyReward(List<ChestBonus> lastRewards)
        {
            rewards = lastRewards;
        }

        /// <summary>
        /// A reward qualifies if any configured entry has the same Type and a MaxAmount at least
        /// its Amount. For example, with MaxAmount 5, amounts 3 and 5 qualify and 7 does not. Test
        /// mode makes every reward qualify.
        /// </summary>
        static bool ShouldRewardBeDoubled(ChestBonus reward)
        {
            return The.Config.RewardedVideoDailyRewardDoubledRewards.Any(t =>
                t.Type == reward.Type && reward.Amount <= t.MaxAmount) ||
                The.AdvertisementManager.TestModeIgnoresConfigs;
        }

        public static List<ChestBonus> GetRewardsForDoubling(List<ChestBonus> rewards)
        {
            return rewards.Where(ShouldRewardBeDoubled).ToList();
        }

        /// <summary>
        /// Builds a new ChestBonus for each reward and doubles only the qualifying copies, so the
        /// passed-in rewards keep their Amount. For example, amounts 3 and 7 with MaxAmount 5
        /// become 6 and 7. Order is preserved.
        /// </summary>
        public static List<ChestBonus> GetRewardsWithDoubled(List<ChestBonus> rewards)
        {
            var result = new List<ChestBonus>();
            foreach (var reward in rewards)
            {
                var newReward = new ChestBonus(reward.Type, reward.Amount);
                if (ShouldRewardBeDoubled(newReward))
                {
                    newReward.Amount *= 2;
                }
                result.Add(newReward);
            }
            return result;
        }
    }
}

/*
 * Feeds the extra-time wheel-of-fortune reward from The.Config, with the eternal-freeze option
 * added as one more sector.
 */
using System.Linq;

namespace Match
{
    public class TimeWheelOfFortuneRewardConfig : IWheelOfFortuneRewardConfig
    {
        public static readonly IWheelOfFortuneRewardConfig Instance = new TimeWheelOfFortuneRewardConfig();

        public bool Enabled { get => The.Config.WheelOfFortuneTimeEnabled; set => The.Config.WheelOfFortuneTimeEnabled = value; }

        public WheelOfFortuneReward RewardType => WheelOfFortuneReward.ExtraTime;
        /// <summary>
        /// EternalFreezeExtraTime is appended last here, and its weight is appended last in
        /// Weights, so both arrays grow by one. With four configured rewards, each holds five, and
        /// index 4 pairs them.
        /// </summary>
        public int[] Rewards => The.Config.WheelOfFortuneTimeRewards.Append(The.Config.EternalFreezeExtraTime).ToArray();
        public float[] Weights => The.Config.WheelOfFortuneTimeWeights.Append(The.Config.WheelOfFortuneEternalFreezeWeight).ToArray();
        public int[] TierOnSector => The.Config.WheelOfFortuneTimeTierOnSector;
    }
}

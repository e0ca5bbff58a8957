/*
 * Feeds the ColdFusion wheel-of-fortune reward from the time-bomb settings in The.Config; each
 * getter reads the live config, and setting Enabled changes the config value itself.
 */
namespace Match
{
    public class TimeBombWheelOfFortuneRewardConfig : IWheelOfFortuneRewardConfig
    {
        public static readonly IWheelOfFortuneRewardConfig Instance = new TimeBombWheelOfFortuneRewardConfig();

        public bool Enabled { get => The.Config.WheelOfFortuneTimeBombEnabled; set => The.Config.WheelOfFortuneTimeBombEnabled = value; }

        public WheelOfFortuneReward RewardType => WheelOfFortuneReward.ColdFusion;
        public int[] Rewards => The.Config.WheelOfFortuneTimeBombRewards;
        public float[] Weights => The.Config.WheelOfFortuneTimeBombWeights;
        public int[] TierOnSector => The.Config.WheelOfFortuneTimeBombTierOnSector;
    }
}

/*
 * Feeds the extra-moves wheel-of-fortune reward from The.Config; every getter reads the live
 * config, and setting Enabled writes straight back into it.
 */
namespace Match
{
    public class MovesWheelOfFortuneRewardConfig : IWheelOfFortuneRewardConfig
    {
        public static readonly IWheelOfFortuneRewardConfig Instance = new MovesWheelOfFortuneRewardConfig();

        public bool Enabled { get => The.Config.WheelOfFortuneMovesEnabled; set => The.Config.WheelOfFortuneMovesEnabled = value; }

        public WheelOfFortuneReward RewardType => WheelOfFortuneReward.ExtraMoves;
        public int[] Rewards => The.Config.WheelOfFortuneMovesRewards;
        public float[] Weights => The.Config.WheelOfFortuneMovesWeights;
        public int[] TierOnSector => The.Config.WheelOfFortuneMovesTierOnSector;
    }
}

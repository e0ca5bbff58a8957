namespace Match
{
	/// <summary>
	/// One wheel of fortune reward type, with its amounts, weights and tier per sector.
	/// </summary>
	public interface IWheelOfFortuneRewardConfig
	{
		bool Enabled { get; set; }
		WheelOfFortuneReward RewardType { get; }
		/// <summary>
		/// Rewards, Weights and TierOnSector are separate arrays that are read as per-entry data.
		/// </summary>
		int[] Rewards { get; }
		float[] Weights { get; }
		/// <summary>
		/// determines the TierData being used, based on wheel sector index
		/// </summary>
		int[] TierOnSector { get; }
	}
}

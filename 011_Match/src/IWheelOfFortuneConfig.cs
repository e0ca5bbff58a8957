/*
 * Wheel of fortune settings: recharge time and skip costs, spin speed, the stop deceleration range
 * and the vouchers reward.
 */
namespace Match
{
	public interface IWheelOfFortuneConfig
	{
		int RechargeTime { get; }
		float Speed { get; }
		float StopDecelerationMin { get; }
		float StopDecelerationMax { get; }
		int RechargeSkipCostCoins { get; }
		int VouchersReward { get; }
		int RandomModeRechargeSkipCostCoins { get; }
	}
}

/*
 * Supplies the wheel's tuning values. The default config reads each value from The.Config on every
 * access, while the cheat config keeps its own settable values, starting from the defaults set
 * below.
 */
using System;
namespace Match
{
	public class DefaultWheelOfFortuneConfig : IWheelOfFortuneConfig
	{
		public int RechargeTime {
			get {
				return The.Config.WheelOfFortuneRechargeTime;
			}
		}

		public float Speed {
			get {
				return The.Config.WheelOfFortuneSpeed;				
			}
		}

		public float StopDecelerationMin {
			get {
				return The.Config.WheelOfFortuneStopDecelerationMin;
			}
		}

		public float StopDecelerationMax {
			get {
				return The.Config.WheelOfFortuneStopDecelerationMax;
			}
		}

		public int RechargeSkipCostCoins {
			get {
				return The.Config.WheelOfFortuneRechargeSkipCostCoins;
			}
		}

		public int VouchersReward {
			get {
				return The.Config.WheelOfFortuneVouchersReward;
			}
		}

		public int RandomModeRechargeSkipCostCoins {
			get {
				return The.Config.RandomWheelOfFortuneRechargeSkipCostCoins;
			}
		}
	}

	public class CheatWheelOfFortuneConfig : IWheelOfFortuneConfig
	{
		/// <summary>
		/// 30 minutes as whole seconds, which is 1800.
		/// </summary>
		public int RechargeTime { get; set; } = Lime.NumericExtensions.Round (TimeSpan.FromMinutes (30).TotalSeconds);
		public float Speed { get; set; } = 200f;
		public float StopDecelerationMin { get; set; } = 25f;
		public float StopDecelerationMax { get; set; } = 75f;
		public int RechargeSkipCostCoins { get; set; } = 100;
		public int VouchersReward { get; set; } = 5;
		public int RandomModeRechargeSkipCostCoins { get; set; } = 55;
	}
}

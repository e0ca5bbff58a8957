/*
 * Plain data pairing an Interval value with a coin reward amount.
 */
using Lime;

namespace Match
{
	public class LasVegasKeyBuildingDesc
	{
		public int Interval;
		public int RewardCoins;
	}
}

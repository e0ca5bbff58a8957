/*
 * Pairs one wheel sector's chest reward with a float weight.
 */
using Lime;

namespace Match
{
	public class WheelOfFurtuneSectorConfig
	{
		public ChestBonusConfig Reward { get; set; }
		public float Weight { get; set; }
	}
}

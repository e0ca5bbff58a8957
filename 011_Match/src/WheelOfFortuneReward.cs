/*
 * Wheel of fortune reward kinds with explicit values from Nothing = 0 to Art = 8.
 */
namespace Match
{
	public enum WheelOfFortuneReward
	{
		Nothing = 0,
		ExtraMoves = 1,
		ExtraTime = 2,
		ColdFusion = 3,
		Vouchers = 4,
		Life = 5,
		Tech = 6,
		Science = 7,
		Art = 8,
	}
}

/*
 * Holds a city reward with an unlock-all-KBs flag and a rating, all set once.
 */
namespace Match.BradeRen
{
	public class ProgressCityReward
	{
		public readonly City City;
		public readonly bool UnlockAllKBs;
		public readonly int Rating;

		public ProgressCityReward(City city, bool unlockAllKBs, int rating)
		{
			City = city;
			UnlockAllKBs = unlockAllKBs;
			Rating = rating;
		}
	}
}

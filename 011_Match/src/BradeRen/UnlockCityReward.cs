/*
 * Holds a city unlock reward, either unlimited or limited to a duration in hours.
 */
namespace Match.BradeRen
{
	public class UnlockCityReward
	{
		public readonly City City;

		public readonly bool Unlimited;

		public readonly int DurationInHours;

		public UnlockCityReward (City city, bool unlimited, int durationInHours)
		{
			City = city;
			Unlimited = unlimited;
			DurationInHours = durationInHours;
		}
	}
}

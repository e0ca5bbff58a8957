/*
 * Holds a city and level pair that is fixed at construction.
 */
namespace Match.BradeRen
{
	public class ProgressReward
	{
		public readonly City City;
		public readonly int Level;

		public ProgressReward (City city, int level)
		{
			City = city;
			Level = level;
		}
	}
}

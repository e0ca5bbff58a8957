/*
 * An actual city info that also carries its position number in the progression.
 */
namespace Match
{
	public class ProgressionCityInfo : ActualCityInfo, IProgressionCity
	{
		public int ProgressionNumber { get; }

		public ProgressionCityInfo(City city, int progressionNumber) : base(city)
		{
			ProgressionNumber = progressionNumber;
		}
	}
}

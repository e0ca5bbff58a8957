/*
 * A city info whose pin is never viewable and whose slot shows only when its resources are
 * available.
 */
namespace Match
{
	public class PuzzleCityInfo : ActualCityInfo
	{
		public PuzzleCityInfo(City city) : base(city) {}

		public override bool CanPinBeViewed()
		{
			return false;
		}

		public override bool IsCitySlotVisible()
		{
			return City.IsResourcesAvailable();
		}

		public override bool Equals(object obj)
		{
			return obj is PuzzleCityInfo otherCityInfo && City == otherCityInfo.City;
		}
	}
}

/*
 * Holds a single CityInfo reference, assigned by its constructor.
 */
using Lime;

namespace Match
{
	class CitySlotData
	{
		public CityInfo CityInfo;

		public CitySlotData(CityInfo cityInfo)
		{
			CityInfo = cityInfo;
		}
	}
}

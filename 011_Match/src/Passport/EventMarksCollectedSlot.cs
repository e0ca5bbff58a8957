/*
 * Counts claimed key-building stamps across available event cities and shows the total. The four
 * listed cities and time-gate cities are left out.
 */
using System.Linq;
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
        public class EventMarksCollectedSlot : SlotWithTip
        {
			public EventMarksCollectedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				int eventMarks = 0;
				var now = TimeServer.GetTime();

				foreach(var city in Toolbox.EnumerateAvailableCities())
				{
					var isHardCity = city == City.BigBarrierReef || city == City.Everest || city == City.HardEverest || city == City.Yucatan;

					if (city.IsEventCity() && !isHardCity && !city.IsTimeGateCity())
					{
						var data = The.Progress.GetCityData(city);
						// Only true entries count, so [true, false, true] adds 2.
						eventMarks += data.KeyBuildingStampsClaimed.Count(isStampClaimed => isStampClaimed);
					}
				}

				(Root["Value"] as IText).SetLocalizeArguments(eventMarks.Localize());
			}
        }
    }
}

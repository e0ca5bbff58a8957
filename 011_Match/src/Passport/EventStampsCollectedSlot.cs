/*
 * Counts completed event cities among those available, leaving out the four listed cities, and
 * shows the result.
 */
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class EventStampsCollectedSlot : SlotWithTip
		{
			public EventStampsCollectedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				int eventStamps = 0;
				var now = TimeServer.GetTime();

				foreach(var city in Toolbox.EnumerateAvailableCities())
				{
					var isHardCity = city == City.BigBarrierReef || city == City.Everest || city == City.HardEverest || city == City.Yucatan;

                    // Each qualifying completed city adds exactly one, and time-gate cities are
                    // not excluded here.
                    if (city.IsEventCity() && !isHardCity && CityTools.IsCompleted(city))
					{
						eventStamps ++;
					}
				}

				(Root["Value"] as IText).SetLocalizeArguments(eventStamps.Localize());
			}
		}
	}
}

/*
 * Sums completed main and secondary levels across available event cities and shows the total.
 */
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class EventLevelsCompletedSlot : SlotWithTip
		{
			public EventLevelsCompletedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				var eventLevels = 0;

				foreach(var city in Toolbox.EnumerateAvailableCities())
				{
					// Streak and puzzle cities are skipped even though they are event cities. Each
					// other event city adds both its level counts, for example 12 plus 3 adds 15.
					var isStreakCity = city.IsStreakEventCity() || city.IsPuzzleEventCity();

                    if (city.IsEventCity() && !isStreakCity)
					{
						var completionStatus = CityTools.GetCompletionStatus(city);
						eventLevels += completionStatus.CompleteAllLevels.Done;
						eventLevels += completionStatus.WonAllSecondaryLevels.Done;
					}
				}

				(Root["Value"] as IText).SetLocalizeArguments(eventLevels.Localize());
			}
		}
	}
}

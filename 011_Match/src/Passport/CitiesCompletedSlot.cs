/*
 * Counts unlocked cities in the flow whose key buildings are all built, and shows that count next
 * to the current city's name in both the slot and its tip.
 */
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class CitiesCompletedSlot : SlotWithTip
		{
			public CitiesCompletedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				var count = 0;
				var curCity = The.Progress.GetCurrentCity();

				foreach(var city in Toolbox.EnumerateAvailableCitiesInFlow())
				{
					if(city.IsUnlockedInProgress(The.Progress))
					{
						var levelCompletion = CityTools.GetCompletionStatus(city);
						// For example, four unlocked cities with two of them fully built show 2.
						// Locked cities never count.
						count += levelCompletion.BuildAllKeyBuildings.IsCompleted ? 1 : 0;
					}
				}

				(Root["Value"] as IText).SetLocalizeArguments(count.Localize());
				(Root["CurrentCity"] as IText).SetLocalizeArguments(curCity.GetLocalizationName());
				(Root["Tip/CurrentCity"] as IText).SetLocalizeArguments(curCity.GetLocalizationName());
            }
        }
    }
}

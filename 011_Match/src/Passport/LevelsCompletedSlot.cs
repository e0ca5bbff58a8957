/*
 * Sums completed main and secondary levels over every city in the flow and shows the total.
 */
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class LevelsCompletedSlot : SlotWithTip
		{
			public LevelsCompletedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				int levelsCompleted = 0;

				foreach(var city in Toolbox.EnumerateAvailableCitiesInFlow())
				{
					var levelCompletion = CityTools.GetCompletionStatus(city);
					// Unlike the cities slot, this loop has no unlock check, so every city in the
					// flow contributes its counts.
					levelsCompleted += levelCompletion.CompleteAllLevels.Done;
					levelsCompleted += levelCompletion.WonAllSecondaryLevels.Done;
				}

				(Root["Value"] as IText).SetLocalizeArguments(levelsCompleted.Localize());
			}
		}
	}
}

/*
 * Shows how many decorative events are completed, counted as entries in
 * CompletedDecorativeEventProgresses. The label is skipped when the data is null.
 */
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class DecorativeEventsCompletedSlot : SlotWithTip
		{
			public DecorativeEventsCompletedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				if (The.Progress.DecorativeEventData != null)
				{
					var value = The.Progress.DecorativeEventData.CompletedDecorativeEventProgresses.Count;
					(Root["Value"] as IText).SetLocalizeArguments(value.Localize());
				}
			}
		}
	}
}

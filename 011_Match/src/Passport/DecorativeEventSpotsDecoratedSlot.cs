/*
 * Shows the total decorated spots across decorative events. The label is untouched when no
 * decorative event data exists.
 */
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class DecorativeEventSpotsDecoratedSlot : SlotWithTip
		{
			public DecorativeEventSpotsDecoratedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				if (The.Progress.DecorativeEventData != null)
				{
					(Root["Value"] as IText).SetLocalizeArguments(The.Progress.DecorativeEventData.TotalDecoratedSpots.Localize());
				}
			}
		}
    }
}

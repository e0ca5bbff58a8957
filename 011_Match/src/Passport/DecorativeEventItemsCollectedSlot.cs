/*
 * Shows the total number of decorative event items collected. The label is left unset when no
 * decorative event data exists.
 */
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class DecorativeEventItemsCollectedSlot : SlotWithTip
		{
			public DecorativeEventItemsCollectedSlot(Widget root, PassportController passport) : base(root, passport)
			{
				if (The.Progress.DecorativeEventData != null)
				{
					(Root["Value"] as IText).SetLocalizeArguments(The.Progress.DecorativeEventData.TotalItemsCollected.Localize());
				}
			}
		}
    }
}

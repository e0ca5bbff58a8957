/*
 * Shows decorative-event statistics on the passport's left page: three slots, for spots decorated,
 * items collected and events completed, are bound to the Statistics/1 to Statistics/3 widgets and
 * disposed with the page.
 */
using System.Collections.Generic;
using Lime;
using Match.Passport.Slots;

namespace Match.Passport
{
	class DecorativeEventsLeftPage : Page
	{
		public List<PassportSlot> StatisticsSlots { get; } = new List<PassportSlot>();

		public DecorativeEventsLeftPage(PassportController passport) : base(passport, "DecorativeEventsLeftPage")
		{
			Root.RunAnimation(PredefinedAnimationNames.Shown);

			StatisticsSlots.Add(new DecorativeEventSpotsDecoratedSlot(Root["Statistics/1"], passport));
			StatisticsSlots.Add(new DecorativeEventItemsCollectedSlot(Root["Statistics/2"], passport));
			StatisticsSlots.Add(new DecorativeEventsCompletedSlot(Root["Statistics/3"], passport));
		}

		public override void Dispose()
		{
			foreach (var slot in StatisticsSlots) {
				slot.Dispose();
			}
			base.Dispose();
		}
	}
}

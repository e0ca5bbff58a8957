/*
 * Builds the left passport page for the lite decorative events. On construction it plays the
 * root's "Shown" animation and binds three statistics slots to the widgets "Statistics/1" to
 * "Statistics/3". Disposal releases each slot before the base page.
 */
using TravelMatch;

namespace Match.Passport;

using System.Collections.Generic;
using Match.Passport.Slots;

internal class DecorativeEventsLiteLeftPage : Page
{
    public List<PassportSlot> StatisticsSlots { get; } = new List<PassportSlot>();

    public DecorativeEventsLiteLeftPage(PassportController passport) : base(passport, "DecorativeEventsLiteLeftPage")
    {
        Root.RunAnimation("Shown");

        // The list order matches the numbered widget paths, from 1 to 3.
        StatisticsSlots.Add(new DecorativeEventLiteSpotsDecoratedSlot(Root["Statistics/1"], passport));
        StatisticsSlots.Add(new DecorativeEventLiteItemsCollectedSlot(Root["Statistics/2"], passport));
        StatisticsSlots.Add(new DecorativeEventsLiteCompletedSlot(Root["Statistics/3"], passport));
    }

    public override void Dispose()
    {
        foreach (var slot in StatisticsSlots)
        {
            slot.Dispose();
        }

        base.Dispose();
    }
}

/*
 * Shows how many lite decorative events are completed, using the size of their completed-progress
 * collection.
 */
using Lime;

namespace Match.Passport
{
    namespace Slots
    {
        public class DecorativeEventsLiteCompletedSlot : SlotWithTip
        {
            public DecorativeEventsLiteCompletedSlot(Widget root, PassportController passport) : base(root, passport)
            {
                // When lite data is null, the Value label is not localized at all.
                if (The.Progress.DecorativeEventLiteData != null)
                {
                    var value = The.Progress.DecorativeEventLiteData.CompletedDecorativeEventProgresses.Count;
                    (Root["Value"] as IText).SetLocalizeArguments(value.Localize());
                }
            }
        }
    }
}

/*
 * Shows how many spots have been decorated in the lite decorative event.
 */
using Lime;

namespace Match.Passport
{
    namespace Slots
    {
        public class DecorativeEventLiteSpotsDecoratedSlot : SlotWithTip
        {
            public DecorativeEventLiteSpotsDecoratedSlot(Widget root, PassportController passport) : base(root, passport)
            {
                // Without lite event data, the Value label keeps whatever text the scene already
                // holds.
                if (The.Progress.DecorativeEventLiteData != null)
                {
                    (Root["Value"] as IText).SetLocalizeArguments(The.Progress.DecorativeEventLiteData.TotalDecoratedSpots.Localize());
                }
            }
        }
    }
}

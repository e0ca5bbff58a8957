/*
 * Shows the total items collected in the lite decorative event.
 */
using Lime;

namespace Match.Passport
{
    namespace Slots
    {
        public class DecorativeEventLiteItemsCollectedSlot : SlotWithTip
        {
            public DecorativeEventLiteItemsCollectedSlot(Widget root, PassportController passport) : base(root, passport)
            {
                // Without lite event data, the Value label keeps whatever text the scene already
                // holds.
                if (The.Progress.DecorativeEventLiteData != null)
                {
                    (Root["Value"] as IText).SetLocalizeArguments(The.Progress.DecorativeEventLiteData.TotalItemsCollected.Localize());
                }
            }
        }
    }
}

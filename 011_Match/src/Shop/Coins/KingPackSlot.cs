/*
 * Coin pack slot drawn from the extra scene. It always requests attention and shows neither the
 * best-value nor the most-popular badge.
 */
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Coins
{
    public class KingPackSlot : CoinsPackSlot, IAttentionSlot
    {
        protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/SlotExtra";

        public bool RequiresAttention => true;

        public KingPackSlot(int packNumber, EventQueue eventQueue) : base(packNumber, eventQueue)
        {
        }

        protected override void UpdateAttractionBadges()
        {
            // no cheap badges
        }
    }
}

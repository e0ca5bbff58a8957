/*
 * Compact-shop controller for pearls. It offers the pack at minPack and the one after it, starts
 * the counter at the island economy's pearl total and rolls it to the new total after a purchase.
 */
using Lime;
using Match.BuildYourIsland;
using System.Collections.Generic;

namespace Match.Shop.Compact
{
    public class PearlsController : Controller
    {
        private int minPack;

        public PearlsController(City city, int minPack, string attemptedPurchaseItemId) : base(city, attemptedPurchaseItemId)
        {
            this.minPack = minPack;
        }

        protected override IEnumerable<BasicSlot> CreateSlots()
        {
            yield return new Pearls.CompactPearlsPackSlot(minPack, eventQueue);
            yield return new Pearls.CompactPearlsPackSlot(minPack + 1, eventQueue);
        }

        protected override IEnumerator<object> FlyResourcesAni(HardPurchaseSlot slot)
        {
            // Pearls are read again after the purchase, so the roll ends at the updated balance
            // and the loop waits for it to finish.
            dialog.ScoreUpdater.RollTo(The.EventManager.BuildYourIsland.EconomyManager.Pearls);
            yield return Task.WaitWhile(() => dialog.ScoreUpdater.Playing);
        }

        public override IEnumerator<object> InitializeTask()
        {
            // The counter is set before base.InitializeTask, so the colour it saves belongs to
            // this counter.
            dialog.ScoreUpdater.Set(The.EventManager.BuildYourIsland.EconomyManager.Pearls, true, -1);
            dialog.Root.RunAnimation("Pearls", "ResourceType");
            yield return base.InitializeTask();
        }
    }
}

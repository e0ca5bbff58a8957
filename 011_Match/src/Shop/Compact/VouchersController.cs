/*
 * Compact-shop controller for vouchers. It offers packs minPack and minPack + 1, passing 1 and 2
 * as each slot's third argument. The counter starts at the player's voucher count and rolls to the
 * new count after a purchase.
 */
using Lime;
using Match.BuildYourIsland;
using System.Collections.Generic;

namespace Match.Shop.Compact
{
    public class VouchersController : Controller
    {
        private int minPack;

        public VouchersController(City city, int minPack, string attemptedPurchaseItemId) : base(city, attemptedPurchaseItemId)
        {
            this.minPack = minPack;
        }

        protected override IEnumerable<BasicSlot> CreateSlots()
        {
            yield return new Vouchers.CompactVouchersSlot(minPack, eventQueue, 1);
            yield return new Vouchers.CompactVouchersSlot(minPack + 1, eventQueue, 2);
        }

        protected override IEnumerator<object> FlyResourcesAni(HardPurchaseSlot slot)
        {
            // The vouchers are read after the purchase, so the roll ends at the updated count.
            dialog.ScoreUpdater.RollTo(The.Progress.Vouchers);
            yield return Task.WaitWhile(() => dialog.ScoreUpdater.Playing);
        }

        public override IEnumerator<object> InitializeTask()
        {
            // The counter is set first, so the base colour save and red tint apply to it.
            dialog.ScoreUpdater.Set(The.Progress.Vouchers, true, -1);
            dialog.Root.RunAnimation("Vouchers", "ResourceType");
            yield return base.InitializeTask();
        }
    }
}

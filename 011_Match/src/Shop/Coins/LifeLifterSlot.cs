/*
 * Shop slot for the single life-lifter product. Its price, deal and discount come from a provider
 * built when the slot is created. The button enqueues a SlotClicked. When the connected-state
 * visuals update and the provider reports a discount, the price group switches to its discount
 * animation and shows the old price.
 */
using Lime;
using Match.BuildYourIsland;
using System.Collections.Generic;
using Match.LifeLifterDeal;

namespace Match.Shop.Coins
{
    public class LifeLifterSlot : HardPurchaseSlot, IShopDealSlot
    {
        public readonly int PackNumber;
        public readonly int RewardCount;
        private EventQueue eventQueue;

        private ILifeLifterDealDiscountProvider provider = ILifeLifterDealDiscountProvider.BuildProvider();

        protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/SlotLifeLifter";

        public override string ProductId => Purchases.AbilityLifeProductId;

        /// <summary>
        /// The price comes from the provider, so the shown price reflects any discount.
        /// </summary>
        public override string Price => provider.Price;

        public override OddsInfoDialog.ProductInfo ProductInfo => new OddsInfoDialog.ProductInfo(ProductId, "[14045]Life Lifter", "LifeLifter");

        public override int InfiniteLivesPromoDurationForPurchase => The.Config.InfiniteLivesDurationForLifeLifter;

        public ShopDeal Deal => provider.GetDeal();

        public LifeLifterSlot(EventQueue eventQueue)
        {
            this.eventQueue = eventQueue;
        }

        protected override IEnumerator<object> InitializeTask()
        {
            yield return base.InitializeTask();
            Root.Id = "SlotLifeLifter";
            Root["Btn"].Clicked += () =>
            {
                eventQueue.Enqueue(new SlotClicked<LifeLifterSlot> { Value = this });
            };
        }

        protected override void UpdateVisualsOnConnectedState()
        {
            base.UpdateVisualsOnConnectedState();
            // The discount look is applied only after the base connected-state update, and only
            // when a discount exists.
            if (provider.HasDiscount)
            {
                Root["PriceGroup"].SwitchAnimation("Discount", "Discount");
                // The old price is shown next to the discounted one inside the discount layout.
                Root["PriceGroup/OldPriceGroup/OldPrice"].Text = provider.OldPrice;
            }
        }
    }
}

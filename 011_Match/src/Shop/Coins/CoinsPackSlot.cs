/*
 * Shop slot for a regular coin pack. PackNumber selects the product id, name, description text,
 * infinite-lives duration and deal. InitializeTask sets the id and description, plays the pack art
 * and enqueues a SlotClicked on the button. UpdateVisuals shows the best-value or most-popular
 * badge only when the pack has no infinite-lives promo and no active deal.
 */
using Lime;
using Match.BuildYourIsland;
using System;
using System.Collections.Generic;

namespace Match.Shop.Coins
{
    public class CoinsPackSlot : HardPurchaseSlot, IShopDealSlot
    {
        public readonly int PackNumber;

        private EventQueue eventQueue;

        protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/SlotCoins";

        public override string ProductId => Purchases.CoinPacksProductIds[PackNumber];

        public override OddsInfoDialog.ProductInfo ProductInfo => new OddsInfoDialog.ProductInfo(ProductId, The.Config.CoinPacksNames[PackNumber], $"Coins{Math.Min(PackNumber + 1, 6)}");

        public override int InfiniteLivesPromoDurationForPurchase => The.Config.GetInfiniteLivesDurationForCoinPack(PackNumber);

        public ShopDeal Deal => The.Config.GetCoinPackDeal(PackNumber);

        public CoinsPackSlot(int packNumber, EventQueue eventQueue)
        {
            this.PackNumber = packNumber;
            this.eventQueue = eventQueue;
        }

        protected override IEnumerator<object> InitializeTask()
        {
            yield return base.InitializeTask();
            Root.Id = $"SlotCoins{PackNumber:00}";
            Root["DescriptionText"].Text = The.Config.GetCoinPackDescriptionText(PackNumber);
            // The art index is clamped at 6, so PackNumber 6 (pack 7) plays "6" like pack 6.
            Root.RunAnimation(Math.Min(PackNumber + 1, 6).ToString(), "PackNumber");
            Root["Btn"].Clicked += () =>
            {
                eventQueue.Enqueue(new SlotClicked<CoinsPackSlot> { Value = this });
            };
        }

        public override void UpdateVisuals()
        {
            base.UpdateVisuals();
            UpdateAttractionBadges();
        }

        protected virtual void UpdateAttractionBadges()
        {
            // The sixth pack (index 5) drops its best-value badge while the king pack is
            // available.
            var showKingPack = PackNumber == 5 && The.Config.KingPackAvailable();
            // The config badge pack numbers are 1-based, hence PackNumber + 1.
            Root["BestValueGroup"].Visible = InfiniteLivesPromoDurationForPurchase <= 0 && (PackNumber + 1 == The.Config.ShopBestValueCoinPack) && !showKingPack && !Deal.IsActive();
            Root["MostPopularGroup"].Visible = InfiniteLivesPromoDurationForPurchase <= 0 && (PackNumber + 1 == The.Config.ShopMostPopularCoinPack) && !Deal.IsActive();
        }
    }
}

/*
 * A shop slot that sells a conversion offer as a hard purchase. It gives the display and purchase
 * flow to a ConversionOfferSlotComponent built from the model. Initialization runs the base task,
 * then sets up the show/hide animation and the orientation mode, then attaches the component and
 * waits for the component's own initialization. A successful purchase is reported as a SlotClicked
 * event on the shared queue.
 */
using System.Collections.Generic;
using Match.BuildYourIsland;
using Animations = Match.BuildYourIsland.Animations;
using Match.Events;

namespace Match.Shop
{
    public class ConversionOfferShopSlot : HardPurchaseSlot, IShowHideSlot
    {
        private readonly ConversionOfferModel model;
        private readonly EventQueue eventQueue;

        public ConversionOfferSlotComponent ConversionOfferSlotComponent { get; private set; }
        protected override string ScenePath => "Shell/UiScenes/ConversionOffers/OfferSlot";

        public ConversionOfferShopSlot(ConversionOfferModel model, EventQueue eventQueue)
        {
            this.model = model;
            this.eventQueue = eventQueue;
        }

        public override string ProductId => model.Product;
        public override OddsInfoDialog.ProductInfo ProductInfo => ConversionOffersEvent.GetProductInfo(model.Product);
        /// <summary>
        /// Returns zero, so this slot never lights the bookmark's infinite-lives tag and never
        /// keeps the page's infinite-lives promo slot.
        /// </summary>
        public override int InfiniteLivesPromoDurationForPurchase => 0;

        protected override IEnumerator<object> InitializeTask()
        {
            // The base initialization is awaited first because the steps below use Root.
            yield return base.InitializeTask();
            Root.Id = "ConversionOfferSlot";

            // ShowHideAni stays null until this point. Page.InsertSlotTask uses a null-conditional
            // on it before the slot is inserted.
            ShowHideAni = new Animations.ShowHide(Root);
            Root.RunAnimation(The.Application.IsPortraitOrientation ? "ShopPortrait" : "ShopLandscape", "Mode");

            ConversionOfferSlotComponent = new ConversionOfferSlotComponent(model, OnSuccessPurchased, true);
            Root.Components.Add(ConversionOfferSlotComponent);

            yield return ConversionOfferSlotComponent.InitializeTask();
        }

        private void OnSuccessPurchased(ConversionOfferSlotComponent component)
        {
            // The component argument is ignored. The event carries this slot, not the component.
            eventQueue.Enqueue(new SlotClicked<ConversionOfferShopSlot> { Value = this });
        }

        /// <summary>
        /// Reapplies the same portrait or landscape Mode animation chosen during initialization.
        /// </summary>
        protected override void OrientationApplied()
        {
            Root.RunAnimation(The.Application.IsPortraitOrientation ? "ShopPortrait" : "ShopLandscape", "Mode");
        }

        public Animations.ShowHide ShowHideAni { get; private set; }
    }
}

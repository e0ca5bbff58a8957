/*
 * Ticket Mania golden offer slot bought as an in-app purchase; it shares its scene with the pearls
 * variant and picks the IAP look through the PurchaseType animation. InitializeTask runs the
 * HardPurchaseSlot setup, fills the duration into the description, shows the slot and makes its
 * button enqueue a SlotClicked event. The two Run methods return waits for the purchase animation
 * or the free tutorial animation.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Tutorial;

namespace Match.Shop.Tickets
{
	public class GoldenOfferIAPSlot : HardPurchaseSlot, IGoldenOfferSlot
	{
		protected override string ScenePath => "Shell/UiScenes/Shop/TicketsFrame/TicketManiaGoldenOffer";
		private EventQueue eventQueue;

		public ShowHide ShowHideAni { get; private set; }

		public override string ProductId => Purchases.TicketManiaGoldenOfferId;
		public override OddsInfoDialog.ProductInfo ProductInfo => new OddsInfoDialog.ProductInfo(ProductId, "[30320]Golden Offer", "GoldenOffer");
		public override int InfiniteLivesPromoDurationForPurchase => 0;

		public GoldenOfferIAPSlot(EventQueue eventQueue)
		{
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			
			Root.Id = "GoldenOfferIAPSlot";

			ShowHideAni = new ShowHide(Root);
			// The full golden offer duration applies once the free golden offer tutorial has been
			// shown, and the tutorial duration applies before that; hours are truncated, so 47.5
			// hours reads as 47.
			var duration = TutorialTypeExtensions.IsShown(TutorialType.TicketManiaGoldenOfferFree) ? The.EventManager.TicketMania.Config.GoldenOfferDuration : The.EventManager.TicketMania.Config.TutorialGoldenOfferDuration;
			(Root["Description"] as IText).SetLocalizeArguments($"{(int)duration.TotalHours}");
			Root.RunAnimation("IAP", "PurchaseType");
			ShowHideAni.Show(true);

			(Root["Btn"] as Widget).Clicked += () => eventQueue.Enqueue(new SlotClicked<GoldenOfferIAPSlot> { Value = this });	
		}

		public WaitPredicate RunPurchaseAnimation()
		{
			return Task.WaitForAnimation(Root.RunAnimation("Run", "PurchaseAni"));
		}

		public WaitPredicate RunTutorialFreeAnimation()
		{
			return Task.WaitForAnimation(Root.RunAnimation("Run", "TutorialFree"));
		}
	}
}

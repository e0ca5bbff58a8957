/*
 * Base shop slot for a resource offer. Initialization binds the "Btn" button, shows the offer's
 * ticket count instantly and plays the show animation. A click queues a SlotClicked event carrying
 * this slot for a controller to handle.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;

namespace Match.Shop.Tickets
{
	public abstract class BasicOfferSlot
		: BasicSlot
		, IShowHideSlot
		, IScrollViewSlot
	{
		private ScoreUpdater ticketCountUpdater;

		private EventQueue eventQueue;

		public readonly EconomyManager.IResourceOfferModel Offer;

		public Button BuyButton { get; private set; }

		public Widget ResourcesFlyStartWidget => Root["ResourceFlyStart"];

		public ShowHide ShowHideAni { get; private set; }


		public BasicOfferSlot(EconomyManager.IResourceOfferModel offer, EventQueue eventQueue)
		{
			Offer = offer;
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			BuyButton = Root["Btn"] as Button;
			ticketCountUpdater = new ScoreUpdater(Root["TicketCount"]);
			SetTicketCount(Offer.Tickets, 0f);

			// The event is typed as BasicOfferSlot for every subclass, so handlers must match
			// SlotClicked<BasicOfferSlot>.
			BuyButton.Clicked += () => eventQueue.Enqueue(new SlotClicked<BasicOfferSlot> { Value = this });
			ShowHideAni = new ShowHide(Root);
			ShowHideAni.Show(true);
			yield break;
		}

		public void RunPurchaseAnimation()
		{
			Root.RunAnimation("Run", "PurchaseAni");
			// The duration is non-zero, so the count is not set instantly.
			SetTicketCount(0, -1);
		}

		/// <summary>
		/// A zero duration sets the count instantly. The returned predicate lasts while the updater
		/// is still playing, so callers can yield on it.
		/// </summary>
		public WaitPredicate SetTicketCount(int count, float duration)
		{
			ticketCountUpdater.Set(count, duration == 0f, duration);
			return Task.WaitWhile(() => ticketCountUpdater.Playing);
		}

	}
}

/*
 * Ticket shop slot for an offer paid by watching an advertisement, tied to the
 * IslandDailyExchangeOffers ad location. It reuses the BasicOfferSlot setup and then names the
 * root by ticket count. WaitClickAni lets callers wait for the button's default animation to
 * finish.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.Advertisement;
using Match.BuildYourIsland;
using static Match.BuildYourIsland.EconomyManager;

namespace Match.Shop.Tickets
{
	public class AdMonOfferSlot : BasicOfferSlot, IAdvertisementSlot
	{
		protected override string ScenePath => "Shell/UiScenes/Shop/TicketsFrame/AdMonOffer";

		public new AdMonOfferModel Offer => (AdMonOfferModel)base.Offer;

		public AdvertisementLocation AdvertisementLocation => AdvertisementLocation.IslandDailyExchangeOffers;

		public AdMonOfferSlot(AdMonOfferModel offer, EventQueue eventQueue) : base(offer, eventQueue)
		{
		}

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			Root.Id = $"AdMonOfferSlot_{Offer.Tickets}";
		}

		public WaitPredicate WaitClickAni()
		{
			return Task.WaitForAnimation(Root["Btn"].DefaultAnimation);
		}
	}
}

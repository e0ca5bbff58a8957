/*
 * Daily gold offer slot built on the exchange offer slot, loaded from its own scene and reporting
 * coins as the only resource it can lack.
 */
using System.Collections.Generic;
using Match.BuildYourIsland;
using Match.Components;

namespace Match.Shop.Tickets
{
	public class DailyGoldOfferSlot : BasicExchangeOfferSlot
	{
		protected override string ScenePath => "Shell/UiScenes/Shop/TicketsFrame/DailyGoldOffer";

		public DailyGoldOfferSlot(EconomyManager.DailyOfferGoldModel offer, EventQueue eventQueue) : base(offer, eventQueue)
		{

		}

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			// The id is set after base initialization and includes the offer's resource, so each
			// resource's slot gets a distinct id.
			Root.Id = $"DailyGoldOfferSlot_{Offer.Resource}";
		}

		public override IEnumerable<ResourceType> GetLackResourceTypes()
		{
			return new ResourceType[] { ResourceType.Coins };
		}
	}
}

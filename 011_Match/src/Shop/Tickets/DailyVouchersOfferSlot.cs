/*
 * Daily offer slot priced in vouchers: after the base exchange setup it names its root by the
 * offer's resource, and it reports vouchers as its lacking resource.
 */
using System.Collections.Generic;
using Match.BuildYourIsland;
using static Match.BuildYourIsland.EconomyManager;
using Match.Components;

namespace Match.Shop.Tickets
{
	public class DailyVouchersOfferSlot : BasicExchangeOfferSlot
	{
		protected override string ScenePath => "Shell/UiScenes/Shop/TicketsFrame/DailyVouchersOffer";

		public DailyVouchersOfferSlot(DailyOfferVouchersModel offer, EventQueue eventQueue)
			: base(offer, eventQueue)
		{
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			Root.Id = $"DailyVouchersOffer_{Offer.Resource}";
		}

		public override IEnumerable<ResourceType> GetLackResourceTypes()
		{
			yield return ResourceType.Vouchers;
		}
	}
}

/*
 * Time-limited special offer slot priced in vouchers. After the base exchange setup it names its
 * root by resource, and UpdateVisuals refreshes the remaining-time label.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using static Match.BuildYourIsland.EconomyManager;
using Match.Components;

namespace Match.Shop.Tickets
{
	public class SpecialVouchersOfferSlot : BasicExchangeOfferSlot, IUpdatableSlot
	{
		protected override string ScenePath => "Shell/UiScenes/Shop/TicketsFrame/SpecialVouchersOffer";

		public new SpecialOfferModel Offer => (SpecialOfferModel)base.Offer;

		public SpecialVouchersOfferSlot(SpecialOfferModel offer, EventQueue eventQueue)
			: base(offer, eventQueue)
		{
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			Root.Id = $"SpecialVouchersOffer_{Offer.Resource}";
		}
		
		public void UpdateVisuals()
		{
			var now = TimeServer.GetTime();			
			
			// Outside the unlock range the label is left unchanged; inside it, the remaining time
			// is truncated to whole seconds before formatting.
			if (Offer.UnlockRange.IsEffective(now))
			{
				Root["TimeLeftToGet"].Text = "[26855]Time left: {0}".Localize(Toolbox.GetFormattedTime((long)Offer.UnlockRange.TimeRemaining(now).TotalSeconds).Localize());
			}
		}

		public override IEnumerable<ResourceType> GetLackResourceTypes()
		{
			yield return ResourceType.Vouchers;
		}
	}
}

/*
 * Popup that shows the golden offer promo dialog when the event asks for it, unless an ending
 * message is due, which wins. It has no popup progress and sets CheckOnce off.
 */
using System;
using System.Collections.Generic;
using static Match.Popup;

namespace Match.BuildYourIsland.TicketMania;

public class GoldenOfferPopup : EventPopup<Match.BuildYourIsland.TicketMania.TicketMania>
{
	public GoldenOfferPopup(Match.BuildYourIsland.TicketMania.TicketMania @event)
		: base(@event)
	{
		// With CheckOnce off, the popup can be checked again on later passes.
		CheckOnce = false;
	}

	public override PopupProgress GetPopupProgress()
	{
		return null;
	}

	public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
	{
		if (!@event.ShouldShowEndingMessage())
		{
			return @event.ShouldShowGoldenOfferPromo();
		}
		return false;
	}

	public override IEnumerator<object> ShowTask(GlobalMap globalMap)
	{
		GoldenOfferPromoDialog offerPromoDialog = new GoldenOfferPromoDialog(@event, null);
		yield return offerPromoDialog.WaitForDisappear();
	}
}

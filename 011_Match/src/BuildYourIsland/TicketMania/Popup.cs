/*
 * Map popup for the ticket event promo. The static SuppressedByCTA flag skips the next check or
 * show and is cleared as it is used. Otherwise the popup needs the guardian checks to pass, the
 * popup not to be omitted, and the event to be active. A call-to-action click marks the event to
 * fly to the current city.
 */
using System;
using System.Collections.Generic;
using static Match.Popup;

namespace Match.BuildYourIsland.TicketMania;

public class Popup : EventPopup<Match.BuildYourIsland.TicketMania.TicketMania>
{
	public static bool SuppressedByCTA;

	public Popup(Match.BuildYourIsland.TicketMania.TicketMania @event)
		: base(@event)
	{
	}

	public override PopupProgress GetPopupProgress()
	{
		return @event.Progress.PopupProgress;
	}

	public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
	{
		if (SuppressedByCTA)
		{
			SuppressedByCTA = false;
			return false;
		}
		if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
		{
			return false;
		}
		if (@event.IsPopupOmitted() || !@event.IsActive())
		{
			return false;
		}
		return true;
	}

	public override IEnumerator<object> ShowTask(GlobalMap globalMap)
	{
		if (SuppressedByCTA)
		{
			SuppressedByCTA = false;
			yield break;
		}
		TicketManiaPromoDialog promo = new TicketManiaPromoDialog(@event, TicketManiaPromoDialog.State.Promo, true, false);
		// Waiting for the close first sets the fly flag before the dialog finishes disappearing.
		yield return promo.WaitTillClosed();
		if (promo.IsCTAClicked)
		{
			@event.NeedFlyToCurrentCity = true;
		}
		yield return promo.WaitForDisappear();
	}
}

/*
 * Decides whether the Travel Pass promo popup appears, and plays it. ShouldShow requires an active
 * event and rejects the popup while the unlock range is effective at the popup's omission date;
 * otherwise it defers to the base guardian checks. ShowTask opens a PromoDialog and opens the
 * TravelPassDialog only if the promo is accepted.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match.Events.TravelPass;

public class EventPopup : Match.EventPopup<TravelPassEvent>
{
	public EventPopup(TravelPassEvent @event) : base(@event)
	{
	}

	public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
	{
		if (!@event.IsActive()) return false;
		if (@event.UnlockRange.IsEffective(@event.Progress.PopupProgress.OmissionDate)) return false;

		return CheckGuardians(promoConfigEnabled, now, ignoreGuardians);
	}

	public override PopupProgress GetPopupProgress()
	{
		return @event.Progress.PopupProgress;
	}

	public override IEnumerator<object> ShowTask()
	{
		var dialog = new PromoDialog(@event, true);
		yield return dialog.WaitTillClosed();

		if (dialog.IsAccepted)
		{
			yield return new TravelPassDialog(@event).WaitForDisappear();
		}
	}
}

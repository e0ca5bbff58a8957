/*
 * Decides whether the cascade event's promo popup is shown and shows it. The popup is offered only
 * while the event is enabled, active and not completed, the popup's OmissionDate is not effective
 * within the unlock range, and the guardian checks pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Match.Events
{
	public class CascadeEventPromoPopup : EventPopup<CascadeEvent>
	{
		public CascadeEventPromoPopup(CascadeEvent cascadeEvent)
			: base(cascadeEvent)
		{
		}

		public override PopupProgress GetPopupProgress() => @event.Progress?.PopupProgress;

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians) =>
			@event.IsEnabled()
			&& @event.Progress != null
			&& !@event.IsCompleted()
			&& @event.IsActive()
			&& !@event.UnlockRange.IsEffective(@event.Progress.PopupProgress.OmissionDate)
			&& CheckGuardians(promoConfigEnabled, now, ignoreGuardians);

		public override IEnumerator<object> ShowTask()
		{
			var promo = new CascadeEventPromoDialog(@event);
			// The popup task ends only once the promo dialog has disappeared.
			yield return promo.WaitForDisappear();
		}
	}
}

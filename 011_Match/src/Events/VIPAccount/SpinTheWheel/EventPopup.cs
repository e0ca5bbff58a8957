/*
 * Offers the VIP wheel popup, which opens EventDialog, only near the event's end when repurchase
 * is possible.
 */
using System;
using System.Collections.Generic;
using Match.ScreensAndDialogs.Map;

namespace Match.Events.VIPAccount.SpinTheWheel
{
	public class EventPopup : Match.EventPopup<Event>
	{
		private readonly IMapInternals map;
		public EventPopup(IMapInternals map, Event evt) : base(evt)
		{
			this.map = map;
		}

		public override PopupProgress GetPopupProgress()
		{
			return @event.Progress?.PopupProgress;
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			// The popup is rejected if the event is inactive, assets are missing, activation is
			// unhandled, the repurchase window is not positive, time left exceeds the window, or
			// UnlockRange applies to the omission date; guardians decide the rest.
			if (!@event.IsActive() || !@event.IsAssetsAvailable() || 
			    !@event.Progress.ActivationHandled || @event.Config.RepurchaseBeforeEventEndTimeSpan <= 0 ||
			    @event.Config.RepurchaseBeforeEventEndTimeSpan < @event.GetTimeLeft().TotalSeconds ||
			    @event.UnlockRange.IsEffective(@event.Progress.PopupProgress.OmissionDate))
			{
				return false;
			}
			return CheckGuardians(promoConfigEnabled, now, ignoreGuardians);
		}

		public override IEnumerator<object> ShowTask()
		{
			var dialog = new EventDialog(@event, map);
			yield return dialog.WaitForDisappear();
		}
	}
}

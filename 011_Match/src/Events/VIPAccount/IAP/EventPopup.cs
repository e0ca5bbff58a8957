/*
 * Decides whether the VIP offer popup may appear, and when it is shown, opens the offer dialog and
 * waits until it disappears. Showing it needs an active event with assets available and an
 * omission date outside the event's unlock range, and it must then pass the shared guardian
 * checks.
 */
using System.Collections.Generic;
using RainbowDash;

namespace Match.Events.VIPAccount.IAP
{
	public class EventPopup : EventPopup<Event>
	{
		private readonly IMapInternals map;
		public EventPopup(Event evt, IMapInternals map) : base(evt)
		{
			this.map = map;
		}

		public override PopupProgress GetPopupProgress()
		{
			return @event.Progress?.PopupProgress;
		}

		public override bool ShouldShow(bool promoConfigEnabled, System.DateTime now, bool ignoreGuardians)
		{
			// A popup progress whose omission date falls inside the current unlock range
			// suppresses the popup for that range.
			if (@event.IsActive() && @event.IsAssetsAvailable() && !@event.UnlockRange.IsEffective(@event.Progress.PopupProgress.OmissionDate))
				return CheckGuardians(promoConfigEnabled, now, ignoreGuardians);
			return false;
		}

		public override IEnumerator<object> ShowTask()
		{
			var dialog = new EventDialog(@event, map);
			yield return dialog.WaitForDisappear();
		}
	}
}

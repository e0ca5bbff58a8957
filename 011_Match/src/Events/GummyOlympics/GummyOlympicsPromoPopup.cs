using System;
using System.Collections.Generic;


namespace Match.Events.GummyOlympics
{
	/// <summary>
	/// Decides whether to show the Gummy Olympics promo and shows it as a dialog that stays open
	/// until it closes. The popup's progress record lives in the event's saved progress data.
	/// </summary>
	public class GummyOlympicsPromoPopup : EventPopup<GummyOlympicsEvent>
	{
		private readonly Action buttonOkClicked;
		private readonly IMapInternals map;
		
		public GummyOlympicsPromoPopup(GummyOlympicsEvent @event, Action buttonOkClicked, IMapInternals map) : base(@event)
		{
			this.buttonOkClicked = buttonOkClicked;
			this.map = map;
		}

		public override PopupProgress GetPopupProgress()
		{
			return @event.Progress?.Data?.PopupProgress;
		}

		/// <summary>
		/// The checks run in order. The event must be active and the map must have a Gummy Olympics
		/// badge. The last omission date must fall outside the unlock range while the current
		/// server time falls inside it, and the main reward must not have been received. Only then
		/// does the shared guardian check decide.
		/// </summary>
		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{

			if (@event.IsActive() && map.GetBadge<GummyOlympicsBadge>() != null &&
				!@event.UnlockRange.IsEffective(GetPopupProgress().OmissionDate) &&
				@event.UnlockRange.IsEffective(TimeServer.GetTime()) && !@event.Progress.Data.MainRewardReceived)
			{
				return CheckGuardians(promoConfigEnabled, now, ignoreGuardians);
			}
			return false;
		}

		public override IEnumerator<object> ShowTask()
		{
			var dialog = new GummyOlympicsPromoDialog(@event, buttonOkClicked);
			yield return dialog.WaitForDisappear();
		}
	}
}

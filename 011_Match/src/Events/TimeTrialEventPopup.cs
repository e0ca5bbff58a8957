/*
 * Decides whether to show the time trial promo on the global map and shows it. Accepting the promo
 * selects the city of the event's start level.
 */
using System;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;

namespace Match.Events
{
	public class TimeTrialEventPopup : EventPopup<TimeTrialEvent>
	{
		private readonly GlobalMap map;

		public TimeTrialEventPopup(GlobalMap map, TimeTrialEvent @event) : base(@event)
		{
			this.map = map;
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			// The promo is skipped while the stored omission date falls inside the event's unlock
			// range. A later run with a new range shows it again.
			return @event.IsEnabled()
			       && @event.Progress != null
			       && @event.IsActive()
			       && !@event.UnlockRange.IsEffective(@event.Progress.PopupProgress.OmissionDate)
			       && CheckGuardians(promoConfigEnabled, now, ignoreGuardians);
		}

		public override PopupProgress GetPopupProgress() => @event.Progress?.PopupProgress;

		public override System.Collections.Generic.IEnumerator<object> ShowTask()
		{
			var dialog = new TimeTrialPromoDialog(@event, () =>
			{
				var cityInfo = map.GetCityInfo(@event.Progress.StartLevel.City);
				map.SelectCity(cityInfo, false, false);
			});
			yield return dialog.WaitForDisappear();
		}
	}
}

/*
 * Shows the end-of-event message for a cascade event once its unlock range has ended or it has
 * been completed. ShouldShowInternal requires an enabled event with valid progress whose end
 * message is not yet shown. ShowTask marks the message as shown and saves, fires an "end"
 * analytics event labelled complete or fail, then shows a map helper message.
 */
using System;
using System.Collections.Generic;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.ScreensAndDialogs.Map;
using Match.SocialManager;
using Match.Tutorial;
using RainbowDash;

namespace Match.Events
{
	public class CascadeEventEndedPopup : EventEndedPopup<CascadeEvent>
	{
		public CascadeEventEndedPopup(CascadeEvent @event) : base(@event)
		{
			CheckOnce = false;
		}

		public override PopupProgress GetPopupProgress()
		{
			return null;
		}

		protected override bool ShouldShowInternal(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			return @event.IsEnabled()
				   && @event.Progress is {} progress && progress.IsValid()
				   && !@event.Progress.EndMessageShown 
				   && (@event.Progress.UnlockRange.End <= now || @event.IsCompleted())
			       && @event.IsAssetsAvailable();
		}
		public override IEnumerator<object> ShowTask()
		{
			// The flag is set and saved before anything else so the popup cannot repeat;
			// CascadeEvent.Init keeps expired progress until this flag is true and only then
			// clears it.
			@event.Progress.EndMessageShown = true;
			The.ApplicationData.Save();
			var city = The.Progress.GetCurrentCity();
			var label = @event.Progress.Completed ? "complete" : "fail";
			DataTracking.FireEvent(
				"meta",
				"cascade_event", 
				label, 
				"end",
				0,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(
					city), 
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(
					city),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats(@event));
			// The event ended before this session started, so it expired while the game was
			// closed: analytics still fire, but no message is shown.
			if (@event.Progress.UnlockRange.End <= TimeServer.GetSessionStartTime()) //disable msg on start
				yield break;
			var message = new MapHelperMessage(@event.Progress.Completed ? "[26071]Congratulation! You've finished the Sweet Challenge and got awesome rewards! See you next time!" : "[26072]Cascade event ended message placeholder!");
			yield return message.WaitForDisappear();
		}
	}
}

/*
 * Runs when the Gummy Olympics ends for the player, as a map flow event. ShouldShow is true while
 * the event is active and either the unlock range has ended or the main reward was received.
 * PlayEventTask claims pending rewards and marks the end message as shown in both the event data
 * and the city data. It then schedules a save, and on the global map it reloads and hides the city
 * slot. Finally it shows a helper message, and when played from the event dialog it moves back to
 * the global map.
 */
using System.Collections.Generic;
using Match.Events.GummyOlympics.Dialogs.EventDialog;
using TravelMatch.Types.Sam;

namespace Match.Events.GummyOlympics.IMapInternalsFlow
{
	public class GummyOlympicsEndedEvent<T> : MapFlowEvent<T> where T : IMapInternals
	{
		private readonly GummyOlympicsEvent @event;

		/// <summary>
		/// The flow itself does not limit this event to one showing; ShouldShow decides each time
		/// whether it plays.
		/// </summary>
		public override bool ShowOnce => false;
		
		/// <summary>
		/// The event instance is resolved once, when this object is constructed.
		/// </summary>
		public GummyOlympicsEndedEvent() => @event = The.EventManager.GummyOlympics;
		
		public override IEnumerator<object> PlayEventTask(T mapInternals)
		{
			@event.TryClaimPendingRewardsSilently();
			@event.Progress.Data.EndMessageShown = true;
			@event.Progress.Data.CityData.EndMessageShown = true;
			// The save is scheduled after both flags are set, so they are stored together.
			The.ApplicationData.SaveOnNextFrame();
			if (mapInternals is GlobalMap map)
			{
				map.ReloadCityState(City.GummyOlympics);
				map.HideCitySlot(City.GummyOlympics);
			}
			
			MapHelperMessage dialog = new MapHelperMessage(
					"[30927]Thank you for participating in the Gummy Olympics! We will be glad to see you again!",
					null,
					null,
					null,
					default,
					SamSkin.Default,
					SamAnimation.Normal);
			yield return dialog.WaitTillClosed();
			// The locking frame covers the time from closing the message to its disappearance, and
			// it is disposed once the message is gone.
			var frame = new LockingFrame(nameof(PlayEventTask), 34);
			yield return dialog.WaitForDisappear();
			frame.Dispose();
			if (mapInternals is Match.Events.GummyOlympics.Dialogs.EventDialog.GummyOlympicsDialog eventDialog)
			{
				// When the event was played inside the event dialog, the player is taken back to
				// the global map after the message.
				yield return GummyOlympicsDialog.TransitToGlobalMap(eventDialog);
			}
		}
		
		public override bool ShouldShow(T mapInternals) => @event.IsActive()
		                                                  && (@event.Progress.Data.UnlockRange.End < TimeServer.GetTime()
		                                                      || @event.Progress.Data.MainRewardReceived);
	}
}

/*
 * A map flow step that closes a time trial. It plays the end sequence once the event is out of its
 * unlock range or completed, provided the player has seen the event and no reward is waiting.
 */
using System.Collections.Generic;
using Match.ScreensAndDialogs;

namespace Match.Events
{
	public class TimeTrialEndedEvent<T> : MapFlowEvent<T>
		where T: IMapInternals
	{
		private readonly TimeTrialEvent @event;
		
		/// <summary>
		/// ShowOnce is off, so only IsEndMessageShown keeps the step from repeating.
		/// </summary>
		public override bool ShowOnce => false;

		public TimeTrialEndedEvent()
		{
			@event = The.EventManager.TimeTrialEvent;
		}

		public override IEnumerator<object> PlayEventTask(T mapInternal)
		{
			// The flag is set and saved before the end task is yielded, so ShouldShow returns
			// false afterwards even if the task does not finish.
			@event.Progress.IsEndMessageShown = true;
			@event.EndEvent();
			The.ApplicationData.Save();
			
			yield return @event.EndEventTask(mapInternal);
		}

		public override bool ShouldShow(T map)
		{
			// A pending reward blocks this step; TimeTrialClaimUnclaimedRewards shows that reward
			// once the event is inactive.
			return @event.IsAssetsAvailable()
				   && @event.IsPlayerHasSeenEvent()
				   && !@event.ShouldShowCompleteReward()
				   && (!@event.UnlockRange.IsEffective(TimeServer.GetTime()) || @event.IsCompleted())
				   && @event.Progress.IsEndMessageShown == false;
		}
	}
}

/*
 * A map flow step that shows the time trial reward dialog once the event is inactive, a reward is
 * waiting and the assets are present. The task finishes after the dialog has disappeared.
 */
using System.Collections.Generic;
using Match.ScreensAndDialogs;

namespace Match.Events
{
	public class TimeTrialClaimUnclaimedRewards<T> : MapFlowEvent<T>
		where T: IMapInternals
	{
		private readonly TimeTrialEvent @event;
		
		public TimeTrialClaimUnclaimedRewards()
		{
			@event = The.EventManager.TimeTrialEvent;
		}

		public override IEnumerator<object> PlayEventTask(T map)
		{
			var dialog = The.EventManager.TimeTrialEvent.CreateRewardDialog();
			yield return dialog.WaitForDisappear();
		}

		public override bool ShouldShow(T map)
		{
			return !@event.IsActive() && @event.ShouldShowCompleteReward() && @event.IsAssetsAvailable();
		}
	}
}

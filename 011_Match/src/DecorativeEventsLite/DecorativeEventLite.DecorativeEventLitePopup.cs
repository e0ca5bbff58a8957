/*
 * Shows the event's promo dialog when its assets are available and waits for it to disappear. If
 * the user accepted and the event is still active, it then opens the main event dialog and waits
 * for that as well. The promo's close callback sets the flags that the later check reads, so the
 * check runs only after the promo has fully gone.
 */
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs.New;
using Match.Tutorial;


namespace Match.DecorativeEventsLite
{
	public partial class DecorativeEventLite
	{
		public partial class DecorativeEventLitePopup : EventPopup<DecorativeEventLite>
		{
			public override IEnumerator<object> ShowTask()
			{
				var progress = The.Progress.DecorativeEventLiteData.CurrentProgress;

				var shouldOpenEventDialog = false;
				var isPromoAcceptedByUser = false;

				if (@event.IsAssetsAvailable(progress))
				{
					var promoDialog = new DecorativeEventPromoDialog(progress, (accepted, remainder) =>
					{
						// remainder carries the promo's hide-reminder checkbox state; when it is
						// set, the current server time is stored as the popup progress's
						// OmissionDate.
						if (remainder)
							GetPopupProgress().OmissionDate = TimeServer.GetTime();
						isPromoAcceptedByUser = accepted;

						if (accepted && map != null && map.CanShowDialogs)
						{
							shouldOpenEventDialog = true;
						}


					});
					yield return promoDialog.WaitForDisappear();
				}

				var isCompletedBySpotProgress = @event.IsCompletedBySpotProgress(progress) && !@event.IsCompleted();
				shouldOpenEventDialog = shouldOpenEventDialog || isCompletedBySpotProgress || !progress.EventDialogSeen || !progress.EventDialogSeen;

				// Assets and activity are checked again after the promo closes, right before the
				// event dialog is opened.
				if (isPromoAcceptedByUser
					&& shouldOpenEventDialog
					&& @event.IsAssetsAvailable(progress)
					&& @event.IsActive())
				{
					var dialogTaskResult = new TaskResult<DecorativeEventLiteDialog>();
					yield return DecorativeEventLiteDialog.Show(map, @event, dialogTaskResult);

					// The closed hook can only be attached once Show has produced the dialog
					// through dialogTaskResult.
					if (eventDialogClosed != null)
						dialogTaskResult.Value.Closed += _ => eventDialogClosed();

					yield return dialogTaskResult.Value.WaitForDisappear();
				}
			}
		}
	}
}

/*
 * Promo dialog for a time trial event, with a countdown that refreshes on every Root.Updating
 * tick. The dialog closes itself once the event is no longer active.
 */
using System;
using Lime;
using Match.ScreensAndDialogs;
using static Match.The;

namespace Match.Events
{
	public class TimeTrialPromoDialog : CommonPromoDialog
	{
		private readonly TimeTrialEvent @event;
		private readonly IText timerText;

		protected override PopupProgress PopupProgress => @event.Progress?.PopupProgress;

		public TimeTrialPromoDialog(TimeTrialEvent @event, Action onAccept, bool showReminder = true)
			: base($"{@event.GetFolderPath()}/PromoDialog")
		{
			this.@event = @event;

			((Widget)Root)["BtnClose"].Clicked += Close;
			((Widget)Root)["BtnOk"].Clicked += () =>
			{
				// The dialog closes before the accept callback runs, so the callback acts on the
				// map with the promo already dismissed.
				Close();
				onAccept?.Invoke();
			};
			((Widget)Root)["HideReminderCheckGroup"].Visible = showReminder;
			((Node)Root).Updating += Update;

			timerText = ((Widget)Root)["EventTimeLeftText"] as IText;
			// An initial refresh fills the timer before the first update tick.
			RefreshTimerText();
		}

		private void Update(float _)
		{
			// Unsubscribing before Close stops Update from running again on a closing dialog.
			if (!@event.IsActive())
			{
				((Node)Root).Updating -= Update;
				Close();
				return;
			}

			RefreshTimerText();
		}

		private void RefreshTimerText()
		{
			timerText.SetLocalizeArguments(Toolbox.GetFormattedTime(@event.GetTimeLeft(), true));
		}
	}
}

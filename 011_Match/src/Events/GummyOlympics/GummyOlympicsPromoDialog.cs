/*
 * Shows the event promo with a countdown, OK and close buttons, and a "hide reminder" checkbox.
 * Update runs every frame: it refreshes the timer text and closes the dialog once the event is no
 * longer active. Closing with the checkbox set stores the current server time as the popup's
 * OmissionDate. OK closes the dialog first and then calls the callback it was given.
 */
using Lime;
using System;

namespace Match.Events.GummyOlympics
{
	public class GummyOlympicsPromoDialog : Dialog
	{
		private readonly GummyOlympicsEvent @event;
		private readonly IText timerText;
		private readonly Action buttonOkClicked;
		private bool hideRemainder;
		
		private PopupProgress popupProgress => @event.Progress?.Data?.PopupProgress;

		public GummyOlympicsPromoDialog(GummyOlympicsEvent @event, Action buttonOkClicked) : base($"{@event.GetFolderPath()}/PromoDialog", "Show")
		{
			this.@event = @event;
			this.buttonOkClicked = buttonOkClicked;

			var hideRemainderCheckGroup = Root["HideReminderCheckGroup"];
			hideRemainderCheckGroup.Visible = true;
			var check = hideRemainderCheckGroup["Check"];
			hideRemainderCheckGroup["BtnCheck"].Clicked = () =>
			{
				// Clicks are ignored while the check animation is running, so the stored flag and
				// the visible checkmark stay in step.
				if (check.DefaultAnimation.IsRunning) {
					return;
				}

				hideRemainder = !hideRemainder;
				check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
			};
			timerText = Root["EventTimeLeftText"] as IText;
			Root["BtnClose"].Clicked += Close;
			Root["BtnOk"].Clicked += ButtonOkClicked;
			Root.Updating += Update;
		}

		private void ButtonOkClicked()
		{
			// Close runs before the callback, so the omission date is already stored when the
			// callback runs.
			Close();
			buttonOkClicked?.Invoke();
		}
		private void Update(float a)
		{
			timerText.SetLocalizeArguments(Toolbox.GetFormattedTime(@event.GetTimeLeft()));
			
			if (!@event.IsActive())
			{
				// Update is unsubscribed before closing, so it cannot call Close again on a later
				// frame.
				Root.Updating -= Update;
				Close();
			}
		}
		
		public override void Close()
		{
			if (hideRemainder)
			{
				// The timestamp comes from TimeServer, not the local clock.
				popupProgress.OmissionDate = TimeServer.GetTime();
			}
			
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}

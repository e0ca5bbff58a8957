/*
 * Info dialog for a boost that shows its lives amount and a countdown refreshed on each update.
 * The close, OK and back buttons all close it, and the character is shown only in landscape.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.ExtraLives
{
	public class PromoDialog : Dialog
	{
		private ExtraLives @event;
		private IText timer;

		public PromoDialog(ExtraLives @event) : base(@event.GetFolderPath() + "/PromoDialog")
		{
			this.@event = @event;

			Root["BtnClose"].Clicked = Close;
			Root["BtnOk"].Clicked = Close;

			timer = (IText)Root["TimerText"];
			Root.RunAnimation(@event.LivesAmount.ToString(), "LivesCount");
			Root.Tasks.Add(TimerUpdateTask);
			Root["Sam"].Visible = !IsPortrait;
		}

		private IEnumerator<object> TimerUpdateTask()
		{
			while (true)
			{
				TimeSpan timeLeft = @event.GetTimeLeft();
				// Once the remaining time goes negative, the task stops and the last shown value
				// stays on screen.
				if (timeLeft.TotalSeconds >= 0)
				{
					timer.SetLocalizeArguments(Toolbox.GetFormattedTime(timeLeft));
				}
				else
				{
					yield break;
				}
				yield return null;
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			Root["Sam"].Visible = !IsPortrait;
		}
	}
}

/*
 * Collects a days/hours/minutes/seconds offset from four text editors and reports it as a TimeSpan
 * through Closed. Each frame, Update shows the server time shifted by the current entry, next to a
 * second TimeServer reading. The OK button, also reached by the Android back button, validates the
 * editors, converts them, clears them, hides the dialog and raises Closed. GetAddedTime is the
 * single conversion both paths use, and invalid or out-of-range entries become TimeSpan.Zero.
 */
using System;
using System.Text.RegularExpressions;
using Lime;

namespace Match
{
	class DateInputDialog : Dialog
	{
		public event Action<TimeSpan> Closed;

		readonly RichText failText;
		readonly Editor daysEditor;
		readonly Editor hoursEditor;
		readonly Editor minutesEditor;
		readonly Editor secondsEditor;

		readonly Regex regex;
		readonly IText cheatAddedTime;
		readonly IText serverTime;

		/// <summary>
		/// Sign multiplier applied to every parsed field: -1 when returnNegativeValue is set, so
		/// entering 2 days yields minus two days.
		/// </summary>
		readonly int k;

		public DateInputDialog(string titleText, string mismatchMessage = "", bool returnNegativeValue = false) : base("Shell/DateInput", "Show", Layer.Alert)
		{
			Root.Find<RichText>("Title").Text = titleText;
			cheatAddedTime = Root["AddedTime"] as IText;
			serverTime = Root["TimeServer"] as IText;
			failText = Root.Find<RichText>("FailText");

			failText.Text = mismatchMessage;
			failText.Visible = false;

			Widget buttonOk = Root["BtnOk"];
			buttonOk.Clicked += ButtonOkClicked;

			daysEditor = EditorHelper.Create(Root["DaysGroup/Editor"] as SimpleText);
			hoursEditor = EditorHelper.Create(Root["HoursGroup/Editor"] as SimpleText);
			minutesEditor = EditorHelper.Create(Root["MinutesGroup/Editor"] as SimpleText);
			secondsEditor = EditorHelper.Create(Root["SecondsGroup/Editor"] as SimpleText);

			regex = new Regex("^[0-9]+$");

			k = returnNegativeValue ? -1 : 1;
			Root.Updating += Update;
		}

		private void Update(float delta)
		{
			TimeSpan addedTime = GetAddedTime();
			var now = TimeServer.GetTime();
			var timeError = false;

			// Estimates the shifted year as added years (TotalDays / 364) plus the current year,
			// and shows the shifted time only while that stays within 1..9999; e.g. 10000 days
			// adds about 27 years.
			if (addedTime != TimeSpan.Zero && ((addedTime.TotalDays / 364) + now.Year <= 9999) && ((addedTime.TotalDays / 364) + now.Year >= 1))
			{
				cheatAddedTime.Text = ("Added Time: " + (now + addedTime).ToString());
				timeError = true;
			}

			if (!timeError)
			{
				cheatAddedTime.Text = ("Added Time: " + now.ToString());
			}

			serverTime.Text = ("Time Server: " + TimeServer.GetTime(true).ToString());
		}

		private TimeSpan GetAddedTime()
		{
			if (EditorsHasValidValues())
			{
				// Blank fields fail TryParse and count as 0, and digit strings too long for a long
				// also fall back to 0.
				var days = (long.TryParse(daysEditor.Text.Text, out long d) ? d : 0) * k;
				var hours = (long.TryParse(hoursEditor.Text.Text, out long h) ? h : 0) * k;
				var minutes = (long.TryParse(minutesEditor.Text.Text, out long m) ? m : 0) * k;
				var seconds = (long.TryParse(secondsEditor.Text.Text, out long s) ? s : 0) * k;

				try
				{
					// Components may exceed their usual bounds, e.g. 90 minutes gives 1:30:00, but
					// if the total exceeds TimeSpan's range the constructor throws and the whole
					// entry counts as zero.
					return new TimeSpan((int)days, (int)hours, (int)minutes, (int)seconds);
				}
				catch (ArgumentOutOfRangeException)
				{
					return TimeSpan.Zero;
				}
			}
			else
			{
				return TimeSpan.Zero;
			}
		}

		private bool EditorsHasValidValues()
		{
			return ValidateEditor(daysEditor) && ValidateEditor(hoursEditor) && ValidateEditor(minutesEditor) && ValidateEditor(secondsEditor);
		}

		private bool ValidateEditor(Editor editor)
		{
			// An empty field is valid; otherwise only digits pass, so signs, spaces and decimal
			// points fail.
			return editor.Text.Text == string.Empty || regex.IsMatch(editor.Text.Text);
		}

		private void ButtonOkClicked()
		{
			// On invalid input the dialog stays open and shows the mismatch message.
			if(!EditorsHasValidValues())
			{
				failText.Visible = true;
				return;
			}

			// The value is read before the editors are cleared, because GetAddedTime parses their
			// text.
			var addedTime = GetAddedTime();

			daysEditor.Text.Text = string.Empty;
			hoursEditor.Text.Text = string.Empty;
			minutesEditor.Text.Text = string.Empty;
			secondsEditor.Text.Text = string.Empty;
			Hide();
			Closed?.Invoke(addedTime);
		}

		protected override bool HandleAndroidBackButton()
		{
			// Back behaves exactly like OK, so invalid input keeps the dialog open here too.
			ButtonOkClicked();
			return true;
		}
	}
}

/*
 * Shows a text prompt with an OK button. If an optional regex is set, its first match must cover
 * the whole input; otherwise the fail message appears. On success the dialog re-enables control
 * hotkeys, hides, and raises Closed with the text, and hotkeys stay disabled from construction
 * until then.
 */
using System;
using System.Text.RegularExpressions;
using Lime;

namespace Match
{
	public class TextInputDialog : Dialog
	{
		private readonly RichText title;
		private readonly RichText failText;
		private readonly Editor editor;
		private readonly Regex regex;
		public event Action<string> Closed;

		public TextInputDialog(string titleText, Regex regex = null, string mismatchMessage = "") :
			base("Shell/Input", "Show", Layer.Alert, false, DataTracking.PurchaseLocation.None)
		{
			this.regex = regex;
			title = Root.Find<RichText>("Title");
			title.Text = titleText;
			editor = EditorHelper.Create(Root["Editor"] as SimpleText, 100);
			failText = Root.Find<RichText>("FailText");
			failText.Text = mismatchMessage;
			failText.Visible = false;
			Root["BtnOk"].Clicked += ButtonOkClicked;
			The.Application.DisableControlHotkeys();
		}

		private void ButtonOkClicked()
		{
			if (regex != null) {
				// The first match must span the entire text: with pattern \d+, "12a" matches "12",
				// length 2 against 3, and is rejected.
				if (!regex.IsMatch(editor.Text.Text) || regex.Match(editor.Text.Text).Length != editor.Text.Text.Length) {
					failText.Visible = true;
					return;
				}
			}
			The.Application.EnableControlHotkeys();
			Hide();
			Closed?.Invoke(editor.Text.Text);
		}

		protected override bool HandleAndroidBackButton()
		{
			// The back button goes through the same validation, so invalid text keeps the dialog
			// open.
			ButtonOkClicked();
			return true;
		}
	}
}

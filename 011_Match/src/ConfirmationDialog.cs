/*
 * Shows a modal confirmation prompt on the alert layer, built from a scene whose OK and Cancel
 * buttons each close the dialog before running their callback. A subclass loads a different scene
 * and keeps OK disabled until a checkbox is ticked.
 */
using System;
using Lime;

namespace Match
{
	public class Confirmation : Dialog
	{
		private bool canCancel;
		private Action onCancel;

		public Confirmation(string text, Action onOk, bool cancelButtonVisible = true, Action onCancel = null, string customScenePath = null) : base(GetScenePath(customScenePath), "Show", Layer.Alert)
		{
			this.canCancel = cancelButtonVisible;
			this.onCancel = onCancel;
			Root["Title"].Text = text;
			Root["BtnOk"].Clicked = delegate
			{
				Close();
				onOk.SafeInvoke();
			};
			Root["BtnCancel"].Visible = cancelButtonVisible;
			Root["BtnCancel"].Clicked = delegate
			{
				Close();
				onCancel.SafeInvoke();
			};
		}

		protected override bool NeedToAdjustForNotch(bool portrait)
		{
			return false;
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			// The back button always closes the dialog, but it calls onCancel only when the Cancel
			// button was shown.
			if (canCancel)
				onCancel.SafeInvoke();
			return true;
		}

		private static string GetScenePath(string customScenePath)
		{
			// A null path falls back to the default scene.
			return customScenePath ?? "Shell/Confirmation";
		}
	}

	public class ConfirmationWithCheckbox : Confirmation
	{
		private bool checkEnabled = false;

		public ConfirmationWithCheckbox(string text, Action onOk) : base(text, onOk, true, null, "Shell/ConfirmationWithCheckbox")
		{
			Root["BtnOk"].Enabled = false;
			Root["BtnCheck"].Clicked = delegate {
				// The animation is picked from the state before the toggle, so an unchecked box
				// plays "Check".
				Root["Check"].RunAnimation(checkEnabled ? "Uncheck" : "Check");
				checkEnabled = !checkEnabled;
				Root["BtnOk"].Enabled = checkEnabled;
			};
		}
	}
}

/*
 * Shows a dialog with close and info buttons and a toggle, reporting the choice and toggle state
 * through onClose. It closes itself without calling onClose when social progress finishes loading.
 * Once a close has started, the closing flag makes further toggles, Close(bool) calls and progress
 * events do nothing.
 */
using Lime;

namespace Match
{
	public class GameroomDeprecationDialog : Dialog
	{
		public delegate void CloseHandler(bool accepted, bool hideRemainder);
		
		CloseHandler onClose;
		bool hideRemainder;

		bool closing;

		public GameroomDeprecationDialog(CloseHandler onClose) : base("Shell/GameroomAlert", "Show", Layer.Dialog)
		{
			this.onClose = onClose;
			Root["BtnClose"].Clicked = () => Close(accepted: false);
			Root["BtnInfo"].Clicked = () => Close(accepted: true);

			var checkGroup = Root["HideReminderCheckGroup"];
			checkGroup.Visible = true;
			var check = checkGroup["Check"];

			checkGroup["BtnCheck"].Clicked = () =>
			{
				// Clicks are ignored while the check animation runs, so each toggle's animation
				// finishes before the next flip.
				if (closing || check.DefaultAnimation.IsRunning) return;
				hideRemainder = !hideRemainder;
				check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
			};

			The.SocialManager.ProgressLoaded += ProgressLoaded;
		}

		private void ProgressLoaded(bool manual)
		{
			if (closing) return;
			Close();
		}

		/// <summary>
		/// Unsubscribing here means every close path, including outside callers, detaches from
		/// SocialManager.
		/// </summary>
		public override void Close()
		{
			closing = true;
			The.SocialManager.ProgressLoaded -= ProgressLoaded;			
			base.Close();		
		}

		public void Close(bool accepted)
		{
			if (closing) return;
			// The callback runs before the dialog starts closing.
			if (onClose != null)
				onClose(accepted, hideRemainder);
			closing = true;
			Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close(false);
			return true;
		}
	}
}

/*
 * Shows a localized network error alert with no close button. Once its show animation stops, a
 * mouse press closes it, and the hidden flag keeps Close from running twice.
 */
using Lime;
using Yuzu;

namespace Match
{
	public class NetworkErrorDialog : Dialog
	{
		public NetworkErrorDialog()
			: base("Shell/NetworkError", "Show", Layer.Alert, false)
		{
			var message = Root.Find<RichText>("Message");
			message.OverflowMode = TextOverflowMode.Minify;
			message.Text = message.Text.Localize();
			Root["CloseBtn"].Visible = false;
			// Set before Close so presses on later frames, before the dialog is gone, do not call
			// Close again.
			bool hidden = false;
			Root.Updating += delta => {
				if (!hidden)
				{
					if (Root.DefaultAnimation.IsRunning)
						return;
					if (Input.WasMousePressed())
					{
						hidden = true;
						Close();
					}
				}
			};
		}
	}
}

/*
 * Shows a sync error alert with the given reason. Close dismisses it, and retry asks the social
 * manager to sync again before closing.
 */
using Lime;
using Yuzu;

namespace Match
{
	public class SyncErrorDialog : Dialog
	{
		public SyncErrorDialog(string syncErrorMessage)
			: base("Shell/FBSyncError", "Show", Layer.Alert, false)
		{
			Root["Reason"].Text = syncErrorMessage;
			Root["CloseBtn"].Clicked = () => Close();
			Root["BtnRetry"].Clicked = () => {
				The.SocialManager.TrySync();
				Close();
			};
		}
	}
}

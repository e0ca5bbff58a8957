/*
 * Alert-layer dialog for one downloadable city bundle, found by id. A coroutine re-reads the
 * bundle state every frame while the dialog is open and rewrites the label and OK button. OK
 * starts play only when the bundle is installed, and retries the download after a failure.
 */
using Lime;

namespace Match
{
	public class MutableCityDialog : Dialog
	{
		private RichText label;
		private Button btnOk;
		private Button btnClose;
		private System.Action playCallback;
		private string id;

		public MutableCityDialog(string id, System.Action playCallback)
			: base("Shell/MutableCityDialog", "Show", Layer.Alert, true, City.MutableCity)
		{
			this.playCallback = playCallback;
			this.id = id;
			label = Root.Find<RichText>("Title"); 
			label.OverflowMode = TextOverflowMode.Ellipsis;
			btnOk = Root.Find<Button>("BtnOk");
			btnClose = Root.Find<Button>("BtnClose");
			btnClose.Clicked = () => {
				Close();
			};
			Root.Tasks.Add(RefreshLabelTask());
		}

		private System.Collections.Generic.IEnumerator<object> RefreshLabelTask()
		{
			// Yielding 0 resumes next frame; the loop ends once the dialog is closed.
			while (!IsClosed) {
				RefreshLabel();
				yield return 0;
			}
		}

		private void RefreshLabel()
		{
			var bundle = DLCBundles.GetMutableCityBundle(id);
			if (bundle.Installed) {
				label.Text = "Bundle installed, you can play!";
				btnOk.Enabled = true;
				btnOk.Clicked = () => {
					// Closes first, then runs playCallback.
					Close();
					playCallback.SafeInvoke();
				};
			} else if (bundle.Downloading) {
				label.Text = string.Format("Downloading... {0}%", bundle.Progress);
				btnOk.Enabled = false;
				// An empty handler replaces any earlier one, so an old click action cannot run.
				btnOk.Clicked = () => {
				};
			} else if (bundle.DownloadFail) {
				label.Text = "Downloading failed, press ok to retry";
				btnOk.Enabled = true;
				btnOk.Clicked = () => {
					bundle.StartDownload();
				};
			} else if (!bundle.KnownBundle) {
				label.Text = "I don't even know this bundle";
				btnOk.Enabled = false;
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}

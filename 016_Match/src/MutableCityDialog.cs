/*
 * Shows the download state of a city content bundle and lets the player start playing once it is
 * installed. The constructor finds the title and buttons, makes the close button close the dialog,
 * and starts a per-frame task. Until the dialog closes, that task reads the bundle again and
 * rewrites both the label text and what the OK button does.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class MutableCityDialog : Dialog
	{
		private RichText label;
		private Button btnOk;
		private Button btnClose;
		private Action playCallback;
		private string id;

		public MutableCityDialog(string id, Action playCallback)
			: base("Shell/MutableCityDialog", "Show", Layer.Alert, true, City.MutableCity)
		{
			this.playCallback = playCallback;
			this.id = id;

			label = Root.Find<RichText>("Title");
			label.OverflowMode = TextOverflowMode.Minify;

			btnOk = Root.Find<Button>("BtnOk");
			btnClose = Root.Find<Button>("BtnClose");
			btnClose.Clicked = () => Close();

			// The task yields once per frame, so the label and button keep up with download
			// progress without any event subscription.
			Root.Tasks.Add(RefreshLabelTask());
		}

		private IEnumerator<object> RefreshLabelTask()
		{
			while (!IsClosed)
			{
				RefreshLabel();
				yield return 0;
			}
		}

		private void RefreshLabel()
		{
			// The bundle is looked up again on each call, and the handlers below capture the
			// bundle from that frame.
			var bundle = DLCBundles.GetMutableCityBundle(id);
			if (bundle.Installed)
			{
				label.Text = "Bundle installed, you can play!";
				btnOk.Enabled = true;
				// Close is called before playCallback. The handler is reassigned every frame while
				// the bundle stays installed.
				btnOk.Clicked = () => { Close(); playCallback.SafeInvoke(); };
			}
			else if (bundle.Downloading)
			{
				label.Text = $"Downloading... {bundle.Progress}%";
				btnOk.Enabled = false;
				// An empty handler replaces any play or retry handler assigned in an earlier
				// frame.
				btnOk.Clicked = () => { };
			}
			else if (bundle.DownloadFail)
			{
				label.Text = "Downloading failed, press ok to retry";
				btnOk.Enabled = true;
				// After a retry, the next refresh sees Downloading and switches the label to
				// progress.
				btnOk.Clicked = () => { bundle.StartDownload(); };
			}
			else if (!bundle.KnownBundle)
			{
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

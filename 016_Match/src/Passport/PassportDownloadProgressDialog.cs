/*
 * Shows download progress for the passport bundle and lets the player pause, resume or close the
 * dialog. The constructor subscribes to the manager's status, progress and error events, then runs
 * the status and progress handlers once so the view matches the current state. Close removes those
 * subscriptions, so every exit path goes through it. When the status becomes Available, the dialog
 * closes itself and opens a PassportDialog with the same parameters.
 */
using System;
using Lime;

namespace Match.Passport
{
	public class PassportDownloadProgressDialog : Dialog
	{
		private PassportParams passportParams;
		/// <summary>
		/// The no-connection or download-error dialog last shown from here, if any; Close closes it
		/// along with this dialog.
		/// </summary>
		private Dialog alertDialog;

		public PassportDownloadProgressDialog(PassportParams passportParams)
			: base("Shell/DownloadProgress", "Show")
		{
			this.passportParams = passportParams;
			Root["BtnClose"].Clicked += () => {
				Close();
				if (passportParams.OnClose != null) {
					passportParams.OnClose();
				}
			};
			Root["BtnPause"].Clicked += PassportManager.Instance.StopDownload;
			Root["BtnResume"].Clicked += delegate {
				if (Toolbox.IsNetworkAvailable()) {
					PassportManager.Instance.StartDownload();
				} else {
					// Without network the download is not started; a no-connection dialog is shown
					// instead.
					alertDialog = new NoInternetConnectionDialog();
				}
			};
			PassportManager.Instance.StatusChanged += HandleStatus;
			PassportManager.Instance.ProgressChanged += HandleDownloadProgress;
			PassportManager.Instance.DownloadError += HandleDownloadError;
			HandleStatus();
			HandleDownloadProgress();
		}

		private void HandleStatus()
		{
			switch (PassportManager.Instance.Status) {
				case PassportStatus.Available:
					Close();
					new PassportDialog(passportParams, null).StartLoading();
					break;
				case PassportStatus.Downloading:
					Root["Btns"].RunAnimation("Stop");
					break;
				case PassportStatus.Unavailable:
				case PassportStatus.DownloadingPaused:
					Root["Btns"].RunAnimation("Resume");
					break;
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			if (passportParams.OnClose != null) {
				passportParams.OnClose();
			}
			return true;
		}

		void HandleDownloadProgress()
		{
			// Progress is an integer from 0 to 100, so it is scaled to a fraction: 45 becomes
			// 0.45.
			Toolbox.SetProgressBar(Root["ProgressBar"], "Start", "End", PassportManager.Instance.Progress / 100f);
		}

		void HandleDownloadError(Exception error)
		{
			// Only one error alert is open at a time; errors arriving while it is open are neither
			// logged nor shown.
			if (alertDialog == null || alertDialog.IsClosed) {
				Logger.Write("Error downloading passport bundle: " + error.Message);
				alertDialog = AlertDialog.ShowDownloadError(error);
			}
		}

		public override void Close()
		{
			// Repeated calls return early, so the alert and the event subscriptions are released
			// only once.
			if (IsClosed) {
				return;
			}
			if (alertDialog != null) {
				alertDialog.Close();
			}
			PassportManager.Instance.StatusChanged -= HandleStatus;
			PassportManager.Instance.ProgressChanged -= HandleDownloadProgress;
			PassportManager.Instance.DownloadError -= HandleDownloadError;
			base.Close();
		}
	}
}

/*
 * Tracks the passport bundle download and publishes its state through events. Status raises
 * StatusChanged only when the value actually changes. Flow is a coroutine: it ends once the bundle
 * is installed, idles while paused, marks Unavailable without network, and after a failure or lost
 * network waits, then restarts the download if it is not paused and the network is back. It also
 * mirrors the bundle's progress and raises ProgressChanged when that changes. DownloadCompleted
 * forwards errors only while downloading.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Passport
{
	public enum PassportStatus
	{
		Unavailable = 0,
		Downloading,
		DownloadingPaused,
		Available,
	}

	public class PassportManager
	{
		public static readonly PassportManager Instance = new PassportManager();

		/// <summary>
		/// Starts as Available until the download calls or Flow change it.
		/// </summary>
		private PassportStatus status = PassportStatus.Available;
		public event Action StatusChanged;
		public event Action ProgressChanged;
		public event Action<Exception> DownloadError;

		public PassportStatus Status
		{
			get { return status; }
			set {
				if (status != value) {
					status = value;
					if (StatusChanged != null) {
						StatusChanged();
					}
				}
			}
		}

		public int Progress { get; private set; }

		DLCBundle Bundle { get { return DLCBundles.Passport; } }

		public void StartDownload()
		{
			Status = PassportStatus.Downloading;
			Bundle.StartDownload();
		}

		public void StopDownload()
		{
			Status = PassportStatus.DownloadingPaused;
			Bundle.StopDownload();
		}

		public IEnumerator<object> Flow()
		{
			Bundle.DownloadCompletionCallback += DownloadCompleted;
			try {
				while (true) {
					yield return 0;
					if (Bundle.Installed) {
						Status = PassportStatus.Available;
						break;
					}
					if (Status == PassportStatus.DownloadingPaused) {
						continue;
					}
					bool networkUnavailable = !Toolbox.IsNetworkAvailable();
					if (networkUnavailable || Bundle.DownloadFail) {
						if (networkUnavailable) {
							Status = PassportStatus.Unavailable;
						}
						// The status is checked again after the wait because the player may have
						// paused in the meantime.
						yield return 5;
						if (Status != PassportStatus.DownloadingPaused && Toolbox.IsNetworkAvailable()) {
							StartDownload();
						}
					}
					if (Progress != Bundle.Progress) {
						Progress = Bundle.Progress;
						if (ProgressChanged != null) {
							ProgressChanged();
						}
					}
				}
			} finally {
				// Unsubscribes when the coroutine ends or is stopped, so no completion callback is
				// left behind.
				Bundle.DownloadCompletionCallback -= DownloadCompleted;
			}
		}

		private void DownloadCompleted(DownloadResult result)
		{
			if (status == PassportStatus.Downloading && result.Exception != null && DownloadError != null) {
				DownloadError(result.Exception);
			}
		}
	}
}

/*
 * Downloads a language bundle and updates its progress bar every frame. On success it attaches the
 * bundle, switches the language, closes and calls onFinished. Without network, or on a download
 * error, it shows an error animation and waits for OK before closing the same way.
 */
using System;
using System.Collections.Generic;
using Lime;
using static Match.DataTracking;
using Match.Source.Utility;

namespace Match {
	public class DownloadingLanguagePack : Dialog {
		private Action onFinished;
		private DLCBundle bundle;
		private string languageCode;

		public DownloadingLanguagePack(Action onFinished, string scenePath, DLCBundle bundle, string languageCode)
			: base(scenePath) {
			this.onFinished = onFinished;
			this.bundle = bundle;
			this.languageCode = languageCode;
			if (!Toolbox.IsNetworkAvailable()) {
				Root.Tasks.Add(ErrorMessageTask(null));
			}
			else {
				bundle.DownloadCompletionCallback += DownloadFinished;
				bundle.StartDownload(false, true);
			}
			Root.Updating += delta => {
				Toolbox.SetProgressBar(Root["DownloadBar"], "min", "max", bundle.Progress / 100f);
			};
		}

		private void DownloadFinished(DownloadResult result) {
			bundle.DownloadCompletionCallback -= DownloadFinished;
			Root.Tasks.Add(DownloadFinishedTask(result.Exception));
		}

		IEnumerator<object> DownloadFinishedTask(Exception error) {
			// Waits half a second before acting on the result. A bundle that fails to attach still
			// closes, but the language doesn't change.
			yield return 0.5f;
			if (error == null) {
				if (bundle.Attach()) {
					yield return The.Application.SetLanguageTask(languageCode);
				}

				CloseAndCallFinishCallback();
			}
			else {
				Root.Tasks.Add(ErrorMessageTask(error.Message));
			}
		}

		private void CloseAndCallFinishCallback() {
			Close();
			// If the close animation is still running, onFinished waits until it stops; otherwise
			// it runs at once.
			if (Root.Parent != null && Root.DefaultAnimation.IsRunning) {
				Root.AnimationStopped += onFinished;
			}
			else {
				onFinished();
			}
		}

		IEnumerator<object> ErrorMessageTask(string message)
		{
			yield return 1.5f;
			if (message != null) {
				Root["DownloadBarGroup"].RunAnimation("Error");

			} else {
				Root["DownloadBarGroup"].RunAnimation("ConnectionError");
			}
			var clicked = false;
			Root["BtnOk"].Clicked = () => clicked = true;
			yield return 1;
			// The dialog closes only once OK was clicked and this dialog is top by layer.
			while (!clicked || !IsTopDialog()) {
				yield return 0;
			}
			CloseAndCallFinishCallback();
		}
	}
}

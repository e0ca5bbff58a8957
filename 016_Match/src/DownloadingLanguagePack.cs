/*
 * Shows a dialog that downloads a language bundle and fills a progress bar. On success it attaches
 * the bundle and switches the application language. Without network, or on a download error, it
 * shows an error animation and waits for the OK button instead. Both outcomes end in
 * CloseAndCallFinishCallback. The three subclasses only fix the scene path, bundle and language
 * code.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Lime;

namespace Match
{
	public class DownloadingLanguagePack : Dialog
	{
		private Action onFinished;
		private string languageCode;
		private DLCBundle bundle;

		public DownloadingLanguagePack(Action onFinished, string scenePath, DLCBundle bundle, string languageCode)
		: base(scenePath, "Show", Layer.Dialog, true, City.Sydney, false)
		{
			this.onFinished = onFinished;
			this.bundle = bundle;
			this.languageCode = languageCode;
			if (!Toolbox.IsNetworkAvailable()) {
				tasks.Add(ErrorMessageTask());
			}
			else {
				bundle.DownloadCompletionCallback += DownloadFinished;
				bundle.StartDownload(false);
			}
			// Progress is read as a percentage, so 50 fills the bar halfway (0.5).
			Root.Updating += delta => {
				Toolbox.SetProgressBar(Root["DownloadBar"], "min", "max", bundle.Progress / 100.0f);
			};
		}

		private void DownloadFinished(bool canceled, Exception error, HttpStatusCode status)
		{
			// Unsubscribes first so a repeated completion cannot queue a second finish task.
			bundle.DownloadCompletionCallback -= DownloadFinished;
			tasks.Add(DownloadFinishedTask(error));
		}

		IEnumerator<object> DownloadFinishedTask(Exception error)
		{
			yield return 0.5f;
			if (error == null) {
				// The language switches only if attaching succeeds; the dialog closes either way.
				if (bundle.Attach()) {
					The.Application.SetLanguage(languageCode);
				}
				CloseAndCallFinishCallback();
			}
			else {
				tasks.Add(ErrorMessageTask(error.Message));
			}
		}

		void CloseAndCallFinishCallback()
		{
			Close();
			// If the root is still parented and animating after Close, onFinished waits for that
			// animation to stop.
			if (Root.Parent != null && !Root.IsStopped) {
				Root.AnimationStopped += onFinished;
			} else {
				onFinished();
			}
		}

		IEnumerator<object> ErrorMessageTask(string message = null)
		{
			yield return 1.5f;
			// A null message comes from the no-network path in the constructor.
			if (message != null) {
				Root["DownloadBarGroup"].RunAnimation("Error");
			} else {
				Root["DownloadBarGroup"].RunAnimation("ConnectionError");
			}
			var clicked = false;
			Root["BtnOk"].Clicked = () => {
				clicked = true;
			};
			yield return 1.0f;
			// Closes only after OK was pressed and this dialog is on top.
			while (!clicked || !IsTopDialog()) {
				yield return 0;
			}
			CloseAndCallFinishCallback();
		}
	}

	public class DownloadingJapanese : DownloadingLanguagePack
	{
		public DownloadingJapanese(Action onFinished)
		: base(
			onFinished,
			"Shell/DownloadingJapanese",
			DLCBundles.Japanese,
			"JP")
		{
		}
	}

	public class DownloadingKorean : DownloadingLanguagePack
	{
		public DownloadingKorean(Action onFinished)
		: base(
			onFinished,
			"Shell/DownloadingKorean",
			DLCBundles.Korean,
			"KR")
		{
		}
	}

	public class DownloadingChinese : DownloadingLanguagePack
	{
		public DownloadingChinese(Action onFinished)
		: base(
			onFinished,
			"Shell/DownloadingChinese",
			DLCBundles.Chinese,
			"CN")
		{
		}
	}
}

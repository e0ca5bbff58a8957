/*
 * Downloads the given URLs one at a time, showing "i of n" progress, and collects each stream in
 * Results. After the first failure, or after all downloads succeed, it closes and raises Finished
 * with the exception or null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Lime;

namespace Match
{

	internal class DownloadingDialog : Match.Dialog
	{
		string[] urls;

		public List<MemoryStream> Results = new List<MemoryStream>();
		public event Action<Exception> Finished;

		public DownloadingDialog(string[] urls) : base("Shell/Downloading")
		{
			this.urls = urls;
			Root.Tasks.Add(DownloadFilesTask);
		}

		IEnumerator<object> DownloadFilesTask()
		{
			for (int i = 0; i < urls.Length; ++i) {
				Root["Text"].Text = string.Format("Downloading {0} of {1}...", i + 1, urls.Length);
				var task = GameHttpClient.Instance.GetStreamCopyAsync(urls[i]);
				yield return task.YieldUntilIsCompleted();
				var result = task.Result;
				// A failure stops the loop, so Results holds only the streams fetched before it.
				if (result.Exception != null) {
					Close();
					Finished.SafeInvoke(result.Exception);
					yield break;
				}
				Results.Add(result.Value);
			}
			Close();
			Finished.SafeInvoke((Exception)null);
		}
	}
}

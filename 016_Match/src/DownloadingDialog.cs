/*
 * Downloads each URL in turn in a background operation while showing progress text, and stores the
 * streams in Results in URL order. It then closes the dialog and raises Finished with null, or
 * with the first error.
 */
using Lime;
using System;
using System.IO;
using System.Collections.Generic;
using Task = System.Collections.Generic.IEnumerator<object>;

namespace Match
{
	internal class DownloadingDialog : Dialog
	{
		string[] urls;
		public event Action<Exception> Finished;

		public List<MemoryStream> Results = new List<MemoryStream>();

		public DownloadingDialog(string[] urls)
			: base("Shell/Downloading")
		{
			this.urls = urls;
			tasks.Add(DownloadFilesTask());
		}

		Task DownloadFilesTask()
		{
			for (int i = 0; i < urls.Length; i++)
			{
				Root["Text"].Text = string.Format("Downloading {0} of {1}...", i + 1, urls.Length);
				var result = new BackgroundOperation.Result<MemoryStream>();
				// The iterator stays suspended on this yield until the download ends, so the
				// lambda still reads the current i.
				yield return BackgroundOperation.Run(() =>
				{
					Exception error;
					var bytes = Toolbox.DownloadFile(urls[i], out error);
					if (bytes == null && error != null)
					{
						throw error;
					}
					return bytes;
				}, result);
				// On failure, the streams downloaded before it stay in Results.
				if (result.Error != null)
				{
					Close();
					Finished.SafeInvoke(result.Error);
					yield break;
				}
				Results.Add(result.Value);
			}
			Close();
			Finished.SafeInvoke(null);
		}
	}
}

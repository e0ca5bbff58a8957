/*
 * Downloads a URL to a local file on a BackgroundWorker that starts from the constructor, with
 * optional resume of an existing file. DownloadFile requests the range starting at the existing
 * file length and streams the body to disk, reporting whole-percent progress. ProgressChanged
 * moves Status from Preparing to Downloading. DownloadComplete sets the final Status and passes
 * the cancel flag, error and HTTP status to the callback.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Lime;

namespace Match
{
	public class FileDownloader
	{
		public delegate void DownloadCallback(bool canceled, System.Exception error, HttpStatusCode status);

		public enum DownloadStatus
		{
			Preparing,
			Downloading,
			Finished,
			Cancelled,
			Failed
		}

		private BackgroundWorker bw;

		private string url;

		private string path;

		private bool resumeIfExists;

		private DownloadCallback finishCallback;

		private HttpStatusCode statusCode;

		/// <summary>
		/// Shared across all instances; raised in the constructor and lowered once each download
		/// completes.
		/// </summary>
		private static int numDownloads;

		public DownloadStatus Status { get; internal set; }

		public bool Cancelling
		{
			get
			{
				if (bw != null)
				{
					return bw.CancellationPending;
				}
				return false;
			}
		}

		/// <summary>
		/// True both before the first progress report and while data is arriving.
		/// </summary>
		public bool Downloading
		{
			get
			{
				if (Status != DownloadStatus.Preparing)
				{
					return Status == DownloadStatus.Downloading;
				}
				return true;
			}
		}

		public int Progress { get; internal set; }

		/// <summary>
		/// Both stay at -1 unless the corresponding step is reached, and DownloadComplete compares
		/// them to detect a short download.
		/// </summary>
		private long remoteFileSize = -1L;
		private long localFileSize = -1L;

		/// <param name="url">URL of file to download</param>
		/// <param name="path">Path to local file, where downloaded file is saved</param>
		/// <param name="resumeIfExists">Resume download if local file already exists?</param>
		public FileDownloader(string url, string path, bool resumeIfExists, DownloadCallback finishCallback = null)
		{
			this.url = url;
			this.path = path;
			this.resumeIfExists = resumeIfExists;
			this.finishCallback = finishCallback;
			Status = DownloadStatus.Preparing;
			numDownloads++;
			UpdateApplicationIdleStatus();
			bw = new BackgroundWorker();
			bw.DoWork += DownloadFile;
			bw.ProgressChanged += ProgressChanged;
			bw.RunWorkerCompleted += DownloadComplete;
			bw.WorkerSupportsCancellation = true;
			bw.WorkerReportsProgress = true;
			bw.RunWorkerAsync();
		}

		public void Cancel()
		{
			bw.CancelAsync();
		}

		private void DownloadFile(object sender, DoWorkEventArgs e)
		{
			long existingLength = 0L;
			if (resumeIfExists && File.Exists(path))
			{
				FileInfo fileInfo = new FileInfo(path);
				existingLength = fileInfo.Length;
			}
			BackgroundWorker backgroundWorker = sender as BackgroundWorker;
			Logger.Write("[HttpClient]: FileDownloader.DownloadFile");
			HttpResponseMessage httpResponseMessage = null;

			using (var httpClient = new HttpClient(new Xamarin.Android.Net.AndroidClientHandler()))
			{
				// A range starting at 0 requests the whole file. A nonzero start asks the server
				// for only the missing tail.
				httpClient.DefaultRequestHeaders.Range = new RangeHeaderValue(existingLength, null);
				httpClient.Timeout = TimeSpan.FromSeconds(10);
				var response = httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
				response.Wait();
				httpResponseMessage = response.Result;
				try
				{
					httpResponseMessage.EnsureSuccessStatusCode();
				}
				catch (System.Exception ex)
				{
					// Wrapping the failure keeps the HTTP status code, so DownloadComplete can
					// report it to the callback.
					throw new HttpRequestExceptionEx(httpResponseMessage.StatusCode, ex);
				}
			e.Result = httpResponseMessage.StatusCode;
			if (backgroundWorker.CancellationPending)
			{
				e.Cancel = true;
				return;
			}
			if (httpResponseMessage.StatusCode == HttpStatusCode.OK || httpResponseMessage.StatusCode == HttpStatusCode.PartialContent)
			{
				bool isPartial = httpResponseMessage.StatusCode == HttpStatusCode.PartialContent;
				// For a 206 reply the content length covers only the remaining bytes. For example,
				// 4000 bytes on disk plus 6000 remaining gives 10000 in total, and progress starts
				// at 40 percent.
				remoteFileSize = httpResponseMessage.Content.Headers.ContentLength.Value;
				if (isPartial)
				{
					remoteFileSize += existingLength;
				}
				Debug.Write("FileDownloader: Downloading file. Size = " + remoteFileSize.ToString());
				long downloadedBytes = (isPartial ? existingLength : 0);
				var t = httpResponseMessage.Content.ReadAsStreamAsync();
				t.Wait();
				var stream = t.Result;
				if (backgroundWorker.CancellationPending)
				{
					e.Cancel = true;
					return;
				}
				int lastPercent = (int)(downloadedBytes * 100 / remoteFileSize);
				backgroundWorker.ReportProgress(lastPercent);
				byte[] buffer = new byte[16384];
				// Append only for 206 after existing bytes; otherwise the file is recreated so old
				// bytes are not duplicated.
				using (FileStream destination = new FileStream(path, (isPartial && existingLength > 0) ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read))
				{
					while (true)
					{
						int bytesRead = 0;
						try
						{
							bytesRead = stream.Read(buffer, 0, buffer.Length);
						}
						catch (IOException)
						{
							// A read failure mid-stream is reported as a localized
							// connection-closed WebException.
							throw new WebException("[1281]Connection closed".Localize(), WebExceptionStatus.ConnectionClosed);
						}
						if (bytesRead == 0)
						{
							break;
						}
						destination.Write(buffer, 0, bytesRead);
						downloadedBytes += bytesRead;
						int percent = (int)(downloadedBytes * 100 / remoteFileSize);
						// Progress is reported only when the integer percentage changes, so there
						// are at most about a hundred reports per download.
						if (percent != lastPercent)
						{
							lastPercent = percent;
							backgroundWorker.ReportProgress(percent);
						}
						if (backgroundWorker.CancellationPending)
						{
							e.Cancel = true;
							return;
						}
					}
					localFileSize = destination.Length;
				}
			}
			else
			{
				throw new Lime.Exception("Unsupported server response: " + httpResponseMessage.StatusCode);
			}
			}
		}

		private void ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (Status == DownloadStatus.Preparing)
			{
				Status = DownloadStatus.Downloading;
			}
			Progress = e.ProgressPercentage;
		}

		private void DownloadComplete(object sender, RunWorkerCompletedEventArgs e)
		{
			System.Exception ex = e.Error;
			// A completed run whose file length differs from the expected size is still reported
			// to the callback as a connection-closed error.
			if (remoteFileSize != localFileSize && ex == null)
			{
				ex = new WebException("[1281]Connection closed".Localize(), WebExceptionStatus.ConnectionClosed);
			}
			// Cancelled runs and errors without a status code get the default code. Success uses
			// the code stored in e.Result. Status below depends only on e.Error, not on the
			// size-mismatch error above.
			HttpStatusCode status = (e.Cancelled ? default(HttpStatusCode) : ((e.Error == null) ? ((HttpStatusCode)e.Result) : ((e.Error is HttpRequestExceptionEx) ? ((HttpRequestExceptionEx)e.Error).StatusCode : default(HttpStatusCode))));
			if (e.Cancelled)
			{
				Status = DownloadStatus.Cancelled;
			}
			else
			{
				if (e.Error != null)
				{
					Status = DownloadStatus.Failed;
				}
				else
				{
					Status = DownloadStatus.Finished;
				}
			}
			if (finishCallback != null)
			{
				finishCallback(e.Cancelled, ex, status);
			}
			numDownloads--;
			UpdateApplicationIdleStatus();
		}

		private static void UpdateApplicationIdleStatus()
		{

		}
	}
}

/*
 * Downloads one URL to a file on a worker task as soon as it is constructed, optionally resuming
 * from the existing file's length through an HTTP Range header. Progress and Status change during
 * the copy. When the task ends, DownloadComplete stores the final status and invokes the callback.
 * A static count of active downloads keeps the device idle timer disabled while any download runs.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;
using UIKit;

namespace Match
{
	public class FileDownloader
	{
		public delegate void DownloadCallback(DownloadResult result);

		public enum DownloadStatus
		{
			Preparing,
			Downloading,
			Finished,
			Cancelled,
			Failed
		}

		private string url;
		private string path;
		private bool resumeIfExists;
		private DownloadCallback finishCallback;

		private CancellationTokenSource cancellationTokenSource;

		/// <summary>
		/// Both stay -1 until a response and a finished copy set them, so a mismatch after an
		/// attempt marks a short transfer.
		/// </summary>
		private long remoteFileSize = -1;
		private long localFileSize = -1;

		public DownloadStatus Status { get; internal set; }

		public bool Cancelling
		{
			get { return cancellationTokenSource?.IsCancellationRequested ?? false; }
		}

		public bool Downloading
		{
			get { return Status == DownloadStatus.Preparing || Status == DownloadStatus.Downloading; }
		}

		public int Progress { get; internal set; }

		public FileDownloader(string url, string path, bool resumeIfExists, DownloadCallback finishCallback = null)
		{
			this.url = url;
			this.path = path;
			this.resumeIfExists = resumeIfExists;
			this.finishCallback = finishCallback;

			Status = DownloadStatus.Preparing;

			// Counted before the task starts, so the idle timer is off before work begins;
			// DownloadComplete decrements it.
			numDownloads++;
			UpdateApplicationIdleStatus();

			RunTaskAsync();
		}

		private async Task RunTaskAsync()
		{
			cancellationTokenSource = new CancellationTokenSource();
			// The cancellation source exists from here until DownloadComplete disposes it, so
			// Cancel has an effect only in that window.
			DownloadComplete(await Task.Run(DownloadAsync));
			return;
		}

		private async Task<DownloadResult> DownloadAsync()
		{
			long startFrom;
			DownloadStatus status = DownloadStatus.Finished;
			Exception error = null;
			HttpStatusCode statusCode = HttpStatusCode.BadRequest;
			// The offline returns happen before any size is set; both sizes stay -1, so
			// DownloadComplete adds no connection-closed error.
			if (NetworkMonitor.OfflineMode) {
				return new DownloadResult {
					DownloadStatus = DownloadStatus.Failed,
					Exception = new OperationCanceledException("Emulate no network is active"),
					HttpStatusCode = HttpStatusCode.RequestTimeout,
					Canceled = false,
					NoInternetConnection = true
				};
			}
			if (!NetworkMonitor.Instance.IsAvailable) {
				return new DownloadResult {
					DownloadStatus = DownloadStatus.Failed,
					Exception = new OperationCanceledException("No internet connection"),
					HttpStatusCode = HttpStatusCode.RequestTimeout,
					Canceled = false,
					NoInternetConnection = true
				};
			}
			try {
				var cancellationToken = cancellationTokenSource.Token;

				startFrom = 0;

				if (resumeIfExists && File.Exists(path)) {
					var fileInfo = new FileInfo(path);
					startFrom = fileInfo.Length;
				}

				using (var request = new HttpRequestMessage(HttpMethod.Get, url)) {
					// The range is open-ended from startFrom; a fresh download sends it with 0.
					request.Headers.Range = new RangeHeaderValue(startFrom, null);
					Logger.Write("File Downloader: " + url);
					using (var response = await GameHttpClient.Instance.Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken)) {
						statusCode = response.StatusCode;

						response.EnsureSuccessStatusCode();

						if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.PartialContent) {
							// If the file on the server changes - we have to receive the entire file, not part of it.
							if (response.StatusCode != HttpStatusCode.PartialContent) {
								// A 200 reply carries the whole file, so the write restarts in
								// Create mode instead of appending.
								startFrom = 0;
							}

							// Example: resuming at 400 bytes with a Content-Length of 600 gives a
							// total of 1000, and 300 copied bytes then report 70 percent.
							remoteFileSize = response.Content.Headers.ContentLength.Value + startFrom;

							var fileMode = startFrom > 0 ? FileMode.Append : FileMode.Create;
							var progress = new Progress<long>(copiedBytes => {
								Progress = (int) ((copiedBytes + startFrom) * 100f / remoteFileSize);
							});

							Logger.Write("File Downloader. Download file size: " + remoteFileSize);
							Status = DownloadStatus.Downloading;
							Progress = (int) (startFrom * 100f / remoteFileSize);

							using (var fileStream = new FileStream(path, fileMode, FileAccess.Write, FileShare.None)) {
								using (var remoteStream = await response.Content.ReadAsStreamAsync()) {
									await remoteStream.CopyToAsync(fileStream, 81920, progress, cancellationToken);
								}

								localFileSize = fileStream.Length;
							}

							Progress = 100;
						} else {
							throw new Exception("Unsupported server response: " + response.StatusCode);
						}
					}
				}
			} catch (Exception e) {
				// An exception after Cancel counts as cancellation and its error is dropped. Any
				// other exception, including a non-success status from EnsureSuccessStatusCode, is
				// a failure.
				if (cancellationTokenSource.IsCancellationRequested) {
					status = DownloadStatus.Cancelled;
				} else {
					status = DownloadStatus.Failed;
					error = e;
				}
			}

			// NoInternetConnection marks failures that happened after the copy began and before
			// the expected size was written.
			return new DownloadResult {
				DownloadStatus = status,
				Exception = error,
				HttpStatusCode = statusCode,
				Canceled = status == DownloadStatus.Cancelled,
				NoInternetConnection = status == DownloadStatus.Failed && Status == DownloadStatus.Downloading && remoteFileSize != localFileSize
			};
		}

		public void Cancel()
		{
			cancellationTokenSource?.Cancel();
		}

		private void DownloadComplete(DownloadResult result)
		{
			// A size mismatch with no error and no cancellation becomes a connection-closed
			// exception, while the status from DownloadAsync is kept.
			if (remoteFileSize != localFileSize && result.Exception == null && !cancellationTokenSource.IsCancellationRequested) {
				result.Exception = new WebException("[1281]Connection closed".Localize(), WebExceptionStatus.ConnectionClosed);
			}

			cancellationTokenSource.Dispose();
			cancellationTokenSource = null;

			Status = result.DownloadStatus;
			finishCallback?.Invoke(result);

			numDownloads--;
			UpdateApplicationIdleStatus();
		}

		private static int numDownloads = 0;

		private static void UpdateApplicationIdleStatus()
		{
			UIApplication.SharedApplication.IdleTimerDisabled = (numDownloads > 0);
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Lime;
using Newtonsoft.Json;

namespace Match.Testing
{
	/// <summary>
	/// Implements a file storage API to interact with remote files via HTTP requests.
	/// </summary>
	public class RemoteFileStorage : IFileStorage
	{
		private readonly Uri filesStorageUrl;
		private readonly string filesStorageListUrl;
		private readonly Uri filesStorageDownloadUrl;
		private readonly Uri filesStorageUploadUrl;

		/// <summary>
		/// Initializes a new instance of the RemoteFileStorage class with the given URL endpoints.
		/// </summary>
		/// <param name="serverUrl">The base URL of the remote server (required).</param>
		/// <param name="listUrl">The relative URL to retrieve file listings (required).</param>
		/// <param name="downloadUrl">The relative URL to download files (required).</param>
		/// <param name="uploadUrl">The relative URL to upload files (required).</param>
		public RemoteFileStorage(string serverUrl, string listUrl, string downloadUrl, string uploadUrl)
		{
			if (!serverUrl.EndsWith('/')) {
				serverUrl += "/";
			}

			filesStorageUrl = new Uri(serverUrl);
			filesStorageListUrl = new Uri(filesStorageUrl, listUrl).ToString();

			// The same trailing-slash rule applies because file names are later resolved against
			// this URL; without it the last segment would be replaced by the file name.
			if (!downloadUrl.EndsWith('/')) {
				downloadUrl += "/";
			}

			filesStorageDownloadUrl = new Uri(filesStorageUrl, downloadUrl);

			if (!uploadUrl.EndsWith('/')) {
				uploadUrl += "/";
			}

			filesStorageUploadUrl = new Uri(filesStorageUrl, uploadUrl);
		}

		/// <summary>
		/// Retrieves a list of available files from the remote server.
		/// </summary>
		public IEnumerator<object> GetListOfFilesTask(
			TaskResult<IEnumerable<string>> taskResult,
			TaskResult<FileLoaderContext> loaderContext)
		{
			var loadListTaskResult = new TaskResult<MemoryStream>();
			// Errors are reported through loaderContext rather than thrown, so the caller must
			// check HasError after each step.
			yield return DownloadFileTask(filesStorageListUrl, loadListTaskResult, loaderContext);

			if (loaderContext.Value.HasError) {
				yield break;
			}

			using (var sr = new StreamReader(loadListTaskResult.Value)) {
				var readToEndTask = sr.ReadToEndAsync();
				yield return readToEndTask.YieldUntilIsCompleted();
				// The downloaded stream is owned here and disposed once read, whatever the read
				// outcome.
				loadListTaskResult.Value.Dispose();

				if (readToEndTask.Exception != null) {
					loaderContext.Value.SetError("Failed to read string from stream: " + readToEndTask.Exception.Message);
				} else {
					try {
						taskResult.Value = ParseListOfFiles(readToEndTask.Result);
					} catch (Exception e) {
						loaderContext.Value.SetError("Failed to parse list of files: " + e.Message);
					}
				}
			}
		}

		/// <summary>
		/// Retrieves a given file from the remote server.
		/// </summary>
		public IEnumerator<object> ReadFileTask(
			string fileName, TaskResult<MemoryStream> taskResult, TaskResult<FileLoaderContext> loaderContext)
		{
			// A fileName starting with "/" or holding a scheme would resolve outside the download
			// directory.
			var url = new Uri(filesStorageDownloadUrl, fileName).ToString();
			yield return DownloadFileTask(url, taskResult, loaderContext);
		}

		/// <summary>
		/// Uploads a file to the remote storage. Not implemented.
		/// </summary>
		public IEnumerator<object> WriteFileTask(
			string fileName, Stream data, TaskResult<FileLoaderContext> loaderContext)
		{
			yield break;
		}

		/// <summary>
		/// Downloads a file and writes it, under the same name, to the other storage.
		/// </summary>
		public IEnumerator<object> CopyFileToTask(IFileStorage target, string fileName, TaskResult<FileLoaderContext> loaderContext)
		{
			var read = new TaskResult<MemoryStream>();
			yield return ReadFileTask(fileName, read, loaderContext);
			if (loaderContext.Value.HasError) {
				yield break;
			}
			using (read.Value) {
				yield return target.WriteFileTask(fileName, read.Value, loaderContext);
			}
		}

		/// <summary>
		/// Downloads a file, handling HTTP requests and progress updates.
		/// </summary>
		private static IEnumerator<object> DownloadFileTask(
			string url, TaskResult<MemoryStream> taskResult, TaskResult<FileLoaderContext> loaderContext)
		{
			// Any stream left from an earlier call is released first, so on failure
			// taskResult.Value stays null.
			taskResult.Value?.Dispose();
			taskResult.Value = null;

			using var cancellationTokenSource = new System.Threading.CancellationTokenSource();
			try {
				// ResponseHeadersRead returns as soon as headers arrive, so the body is copied
				// below while progress is reported.
				var task = GameHttpClient.Instance.Client
					.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token)
					.ContinueWith(t => t.Result.EnsureSuccessStatusCode());
				yield return task.YieldUntilIsCompleted();

				if (task.Exception != null) {
					loaderContext.Value.SetError("Failed to download file (" + url + "): " + task.Exception.Message);
					yield break;
				}

				using var response = task.Result;

				long? contentLength = response.Content.Headers.ContentLength;
				int progress = 0;
				var stream = new MemoryStream();
				var downloadTask = response.Content.CopyToAsync(stream, cancellationTokenSource.Token);
				// Position is zero for a fresh stream; progress counts bytes from this starting
				// point.
				long streamLength = stream.Position;

				while (!downloadTask.IsCompleted) {
					if (contentLength.HasValue) {
						// For example, 512 of 2048 bytes gives 25. Without a Content-Length
						// header, progress stays at 0 until completion.
						progress = (int)((stream.Position - streamLength) * 100f / contentLength);
					}
					loaderContext.Value.UpdateProgress(progress);
					// Yielding one frame per check keeps the coroutine from blocking while the
					// copy runs.
					yield return null;
				}

				if (downloadTask.Exception != null) {
					loaderContext.Value.SetError("Failed to download file (" + url + "): " + downloadTask.Exception.Message);
				} else {
					// Rewinding lets the caller read from the start.
					stream.Position = 0;
					taskResult.Value = stream;
				}
			} finally {
				// Cancelling on every exit, including when the coroutine is abandoned
				// mid-download, stops the pending HTTP work.
				cancellationTokenSource.Cancel();
			}
		}

		/// <summary>
		/// Parses the text content to produce a collection of file names.
		/// </summary>
		private static IEnumerable<string> ParseListOfFiles(string text)
		{
			try {
				// Expects a JSON array of strings; the literal "null" gives a null list rather
				// than an error.
				var list = JsonConvert.DeserializeObject<List<string>>(text);
				return list;
			} catch (Exception e) {
				throw new InvalidDataException("Failed to parse list of files from server: " + e.Message);
			}
		}
	}
}

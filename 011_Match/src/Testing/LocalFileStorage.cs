/*
 * Keeps test files as plain files in one device folder. Each task does its work at once and ends
 * without yielding. Read and write errors are reported through the loader context's SetError
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;

namespace Match.Testing
{
	/// <summary>Test files in a folder of the device; the folder is made on first write.</summary>
	public class LocalFileStorage : IFileStorage
	{
		private readonly string directory;

		public LocalFileStorage(string directory)
		{
			this.directory = directory;
		}

		public IEnumerator<object> GetListOfFilesTask(TaskResult<IEnumerable<string>> taskResult, TaskResult<FileLoaderContext> loaderContext)
		{
			// A missing folder yields an empty list rather than an error. Entries are bare file
			// names, so they can be passed straight back to ReadFileTask.
			taskResult.Value = Directory.Exists(directory) ? Directory.GetFiles(directory).Select(Path.GetFileName).ToList() : new List<string>();
			yield break;
		}

		public IEnumerator<object> ReadFileTask(string fileName, TaskResult<MemoryStream> taskResult, TaskResult<FileLoaderContext> loaderContext)
		{
			try {
				taskResult.Value = new MemoryStream(File.ReadAllBytes(Path.Combine(directory, fileName)));
			} catch (Exception e) {
				// On failure taskResult.Value stays unset. loaderContext.Value must already hold a
				// context.
				loaderContext.Value.SetError("Failed to read file " + fileName + ": " + e.Message);
			}
			yield break;
		}

		public IEnumerator<object> WriteFileTask(string fileName, Stream data, TaskResult<FileLoaderContext> loaderContext)
		{
			try {
				// CreateDirectory does nothing when the folder already exists, so calling it on
				// every write is harmless.
				Directory.CreateDirectory(directory);
				// File.Create truncates any existing file of the same name. The data is copied
				// from the stream's current position.
				using var file = File.Create(Path.Combine(directory, fileName));
				data.CopyTo(file);
			} catch (Exception e) {
				loaderContext.Value.SetError("Failed to write file " + fileName + ": " + e.Message);
			}
			yield break;
		}
	}
}

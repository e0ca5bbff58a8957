using System;

namespace Match.Testing
{
	/// <summary>
	/// Provides context for file loader operations, including progress reporting and error handling.
	/// </summary>
	public class FileLoaderContext
	{
		/// <summary>
		/// May be null, in which case progress updates are ignored.
		/// </summary>
		private readonly Action<int> processUpdater;
		public string ErrorMessage { get; private set; }
		/// <summary>
		/// A non-null message marks failure; an empty string still counts as an error.
		/// </summary>
		public bool HasError => ErrorMessage != null;

		/// <summary>
		/// Initializes a new instance of the FileLoaderContext class.
		/// </summary>
		/// <param name="processPercentUpdater">An optional action to update progress percentage.</param>
		public FileLoaderContext(Action<int> processPercentUpdater = null)
		{
			processUpdater = processPercentUpdater;
		}

		/// <summary>
		/// Sets an error message indicating that an error occurred during file loading.
		/// </summary>
		/// <param name="message">Error message.</param>
		public void SetError(string message)
		{
			// A later call overwrites any earlier message, so only the last error is kept.
			ErrorMessage = message;
		}

		/// <summary>
		/// Updates the progress of the file loading operation.
		/// </summary>
		/// <param name="percent">Progress percentage (0-100).</param>
		public void UpdateProgress(int percent)
		{
			processUpdater?.Invoke(percent);
		}
	}
}

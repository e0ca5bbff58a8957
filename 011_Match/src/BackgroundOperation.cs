using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Match
{
	public static class BackgroundOperation
	{
		public class Result<T>
		{
			public T Value;
			public Exception Error;
		}

		public static IEnumerator<object> Run(Action func)
		{
			BackgroundWorker bw = new BackgroundWorker();
			// Runs on a worker thread, so func must not touch UI state.
			bw.DoWork += (s, e) => func();
			bw.RunWorkerCompleted += (s, e) =>
			{
				if (e.Error != null)
				{
					Lime.Logger.Write("BackgroundOperation failed: {0}", e.Error);
					// This throws inside the completion handler, not in the coroutine, so the
					// caller never receives the error.
					throw e.Error;
				}
			};
			bw.RunWorkerAsync();
			while (bw.IsBusy)
				yield return 0;
		}

		/// <summary>
		/// Errors are stored in result.Error instead of thrown; callers must check it after the
		/// coroutine ends.
		/// </summary>
		public static IEnumerator<object> Run<T>(Func<T> func, Result<T> result)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += (s, e) => result.Value = func();
			bw.RunWorkerCompleted += (s, e) => result.Error = e.Error;
			bw.RunWorkerAsync();
			while (bw.IsBusy)
				yield return 0;
		}
	}
}

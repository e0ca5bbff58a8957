using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace Match
{
	public static class BackgroundOperation
	{
		/// <summary>
		/// Yields once per frame until the worker finishes. An exception from func is logged and
		/// rethrown from the completion handler, not from this iterator.
		/// </summary>
		public static IEnumerator<object> Run(Action func)
		{
			var bw = new BackgroundWorker();
			bw.DoWork += (s, e) => func ();
			bw.RunWorkerCompleted += (s, e) => {
				if (e.Error != null) {
					Lime.Logger.Write ("BackgroundOperation failed: {0}", e.Error);
					throw e.Error;
				}
			};
			bw.RunWorkerAsync();
			while (bw.IsBusy) {
				yield return 0;
			}
		}

		public static IEnumerator<object> Run<T>(Func<T> func, Result<T> result)
		{
			// A result holder is required because errors are reported through it rather than
			// thrown.
			if (result == null) {
				throw new ArgumentNullException ("result");
			}
			var bw = new BackgroundWorker();
			bw.DoWork += (s, e) => result.Value = func();
			bw.RunWorkerCompleted += (s, e) => {
				// Error is null on success. Value is only meaningful when Error is null.
				result.Error = e.Error;
			};
			bw.RunWorkerAsync();
			while (bw.IsBusy) {
				yield return 0;
			}
		}

		public class Result<T>
		{
			public T Value;
			public Exception Error;
		}
	}
}

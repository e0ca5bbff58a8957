/*
 * Runs a delegate on a BackgroundWorker thread and exposes it as an iterator that keeps yielding 0
 * until the worker's completion handler sets a done flag through Volatile. The generic overload
 * does not throw; it stores the return value and any error in a Result that the caller supplies.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Threading;

namespace Match
{
	public static class BackgroundOperation
	{
		/// <summary>
		/// Yields once per frame until the worker finishes. An exception from func is logged and
		/// rethrown from this iterator.
		/// </summary>
		public static IEnumerator<object> Run(Action func)
		{
			var bw = new BackgroundWorker();
			Exception error = null;
			bool done = false;
			bw.DoWork += (s, e) => func ();
			bw.RunWorkerCompleted += (s, e) => {
				if (e.Error != null) {
					Lime.Logger.Write ("BackgroundOperation failed: {0}", e.Error);
					error = e.Error;
				}
				Volatile.Write (ref done, true);
			};
			bw.RunWorkerAsync();
			while (!Volatile.Read (ref done)) {
				yield return 0;
			}
			if (error != null) {
				throw error;
			}
		}

		public static IEnumerator<object> Run<T>(Func<T> func, Result<T> result)
		{
			if (result == null) {
				throw new ArgumentNullException ("result");
			}
			var bw = new BackgroundWorker();
			bool done = false;
			bw.DoWork += (s, e) => result.Value = func();
			bw.RunWorkerCompleted += (s, e) => {
				// The error is only recorded, never thrown, so callers must check Error once the
				// iterator ends; Value keeps its default when func throws.
				result.Error = e.Error;
				Volatile.Write (ref done, true);
			};
			bw.RunWorkerAsync();
			while (!Volatile.Read (ref done)) {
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

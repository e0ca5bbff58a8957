/*
 * Runs a delegate on a BackgroundWorker and exposes it as a coroutine enumerator that yields 0
 * each step until the worker's completion handler sets a flag. The Action overload logs a failure
 * and rethrows it from the coroutine. The Func overload stores the return value and any exception
 * in a Result object supplied by the caller, and does not throw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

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
			Exception error = null;
			bool done = false;
			bw.DoWork += (s, e) => func();
			bw.RunWorkerCompleted += (s, e) =>
			{
				if (e.Error != null)
				{
					Lime.Logger.Write("BackgroundOperation failed: {0}", e.Error);
					// The error is stored here and rethrown by the coroutine, so the
					// caller receives it.
					error = e.Error;
				}
				// The completion handler may run on a different thread from the coroutine, so the
				// flag is written and read through Volatile.
				Volatile.Write(ref done, true);
			};
			bw.RunWorkerAsync();
			while (!Volatile.Read(ref done))
				yield return 0;
			if (error != null)
				throw error;
		}

		public static IEnumerator<object> Run<T>(Func<T> func, Result<T> result)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += (s, e) => result.Value = func();
			bool done = false;
			bw.RunWorkerCompleted += (s, e) =>
			{
				// When func throws, Value keeps its default, so callers check Error after the
				// coroutine ends.
				result.Error = e.Error;
				Volatile.Write(ref done, true);
			};
			bw.RunWorkerAsync();
			while (!Volatile.Read(ref done))
				yield return 0;
		}
	}
}

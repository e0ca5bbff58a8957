/*
 * Wraps a wait predicate so that an exception given to SetException is rethrown, with its original
 * stack trace, each time the predicate is evaluated. An exception that is never evaluated goes to
 * UnobservedException from the holder's finalizer, which by default rethrows it.
 */
using System;
using System.Runtime.ExceptionServices;
using Lime;

namespace Match
{
	public class ExceptionForwardFastWaitPredicate : TaskExtensions.FastWaitPredicate
	{
		private class ExceptionThrower
		{
			public Exception Exception;

			~ExceptionThrower()
			{
				UnobservedException?.Invoke(Exception);
			}
		}

		private ExceptionThrower thrower;

		public ExceptionForwardFastWaitPredicate()
		{
		}

		public void SetPredicate(Func<bool> predicate)
		{
			this.predicate = () =>
			{
				TryThrow();
				return predicate();
			};
		}

		private void TryThrow()
		{
			if (thrower != null) {
				// Stops the finalizer from also reporting an exception that is being observed
				// here.
				GC.SuppressFinalize(thrower);
				ExceptionDispatchInfo.Throw(thrower.Exception);
			}
		}

		private class ThrowerAlreadySetException : Exception { }
		public void SetException(Exception exception)
		{
			if (thrower != null) {
				throw new ThrowerAlreadySetException();
			}
			thrower = new ExceptionThrower { Exception = exception };
		}

		private static void Rethrow(Exception exception) => ExceptionDispatchInfo.Throw(exception);
		public static Action<Exception> UnobservedException = Rethrow;
	}
}

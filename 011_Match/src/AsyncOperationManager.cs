/*
 * Defines two exceptions: one reports a stack trace string passed in at construction instead of
 * the runtime trace, and one always carries a fixed message about saving data before progress
 * migration.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Lime;
using Yuzu;

namespace Match
{
	public class NotMainThreadException : Exception
	{
		private readonly string stackTrace;

		public NotMainThreadException(string message = null, string stackTrace = null, Exception innerException = null)
			: base(message, innerException)
		{
			this.stackTrace = stackTrace;
		}

		/// <summary>
		/// Returns only the stored string, so it is null when none was passed.
		/// </summary>
		public override string StackTrace
		{
			get { return stackTrace; }
		}
	}

	public class MigrationSkipException : Exception
	{
		public MigrationSkipException() : base("Trying to save AppData before progress migration")
		{
		}
	}
}

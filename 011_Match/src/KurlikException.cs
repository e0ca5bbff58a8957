/*
 * Defines an exception type that only passes a message and optional inner exception to Exception.
 */
using System;

namespace Match
{
	public class KurlikException : Exception
	{
		public KurlikException(string message = null) : base(message)
		{
		}

		public KurlikException(string message = null, Exception innerException = null) : base(message, innerException)
		{
		}
	}
}

/*
 * Result of parsing one value; success is judged by a non-null Value, so a parser cannot report
 * null as a successful value.
 */
using System;

namespace Match.ConfigParser
{
	public struct ValueParseResult
	{
		public object Value;
		public string Error;

		public bool Success => Value != null;

		public static ValueParseResult SuccessResult(object value)
		{
			return new ValueParseResult() { Value = value };
		}

		public static ValueParseResult FailedResult(string message = "Value parse failed")
		{
			return new ValueParseResult() { Error = message };
		}
	}
}

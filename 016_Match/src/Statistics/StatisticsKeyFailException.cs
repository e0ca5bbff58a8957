/*
 * Exception with a fixed statistics-key-mismatch message.
 */
namespace Match.Statistics
{
	using System;

	public class StatisticsKeyFailException : Exception
	{
		public StatisticsKeyFailException()
			: base("Statistics key mismatch")
		{
		}
	}
}

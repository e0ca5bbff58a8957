/*
 * Returns the midnight that starts the day after the given time.
 */
using System;

namespace Match
{
	internal static class DateTimeExtensions
	{
		public static DateTime GetNextMidnightTime(this DateTime time)
		{
			return time.AddDays(1).Date;
		}
	}
}

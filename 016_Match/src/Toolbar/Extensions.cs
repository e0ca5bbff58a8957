/*
 * Adds a ForEach extension that runs an action on every item of any sequence.
 */
using System;
using System.Collections.Generic;

namespace Match.Toolbar
{
	static class Extensions
	{
		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items) {
				action(item);
			}
		}
	}
}

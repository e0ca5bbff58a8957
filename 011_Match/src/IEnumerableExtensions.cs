using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public static class IEnumerableExtensions
	{
		public static DisposableArray<T> AsDisposable<T>(this T[] items) => new DisposableArray<T>(items);

		public static string JoinToString<T>(this IEnumerable<T> items, string separator) => string.Join(separator, items);

		/// <summary>
		/// Prefers the element's DeepEquals and otherwise falls back to default equality.
		/// </summary>
		private static bool MutableEquals<T>(T lhs, T rhs)
		{
			return lhs is IDeepEquals<T> customEquatable ? customEquatable.DeepEquals(rhs) : EqualityComparer<T>.Default.Equals(lhs, rhs);
		}
		
		public static bool SequenceEqualWithNullCheck<T>(this IEnumerable<T> lhs, IEnumerable<T> rhs)
		{
			// Both null is equal; only one null is not. Sequences of different length are unequal.
			if (lhs != null && rhs != null) {
				using (var leftEnumerator = lhs.GetEnumerator())
				using (var rightEnumerator = rhs.GetEnumerator()) {
					while (leftEnumerator.MoveNext()) {
						if (!rightEnumerator.MoveNext() || !MutableEquals(leftEnumerator.Current, rightEnumerator.Current)) {
							return false;
						}
					}
					if (rightEnumerator.MoveNext()) {
						return false;
					}
				}
				return true;
			}
			return lhs == null && rhs == null;
		}
		
		/// <summary>
		/// Blocks all events in enumerable with specified source.
		/// </summary>
		/// <param name="events">Events to block.</param>
		/// <param name="blockSource">Block source.</param>
		public static void BlockEvents(this IEnumerable<Event> events, object blockSource)
		{
			foreach (var e in events) {
				e.Block(blockSource);
			}
		}
		/// <summary>
		/// Unblocks all events in enumerable with specified source.
		/// </summary>
		/// <param name="events">Events to unblock.</param>
		/// <param name="blockSource">Block source.</param>
		public static void UnblockEvents(this IEnumerable<Event> events, object blockSource)
		{
			foreach (var e in events) {
				e.Unblock(blockSource);
			}
		}

		/// <summary> Up to count items picked at random, in their original order. </summary>
		public static IEnumerable<T> GetRandomSubsequence<T>(this IEnumerable<T> items, int count)
		{
			var list = items.ToList();
			return Enumerable.Range(0, list.Count).OrderBy(_ => Mathf.RandomGenerator.Next()).Take(count).OrderBy(i => i).Select(i => list[i]);
		}

		public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> items, Random random = null)
		{
			random ??= Mathf.RandomGenerator;
			return items.OrderBy(_ => random.Next()).ToList();
		}
	}
}

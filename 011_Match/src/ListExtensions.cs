/*
 * Small in-place List helpers, plus a helper that splits any sequence into lists of a fixed size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	public static class ListExtensions
	{
		public static void AddOnce<T>(this List<T> list, T item)
		{
			if (!list.Contains(item)) {
				list.Add(item);
			}
		}

		public static void Replace<T>(this List<T> list, T item1, T item2)
		{
			// Replaces only the first match, unlike ReplaceAll; a missing item leaves the list
			// unchanged.
			var i = list.IndexOf(item1);
			if (i >= 0) {
				list[i] = item2;
			}
		}

		public static void ReplaceAll<T>(this List<T> list, T original, T replacement)
		{
			for (int i = 0; i < list.Count; i++) {
				if (list[i].Equals(original)) {
					list[i] = replacement;
				}
			}
		}

		public static void Swap<T>(this List<T> list, int firstIndex, int secondIndex)
		{
			var temp = list[firstIndex];
			list[firstIndex] = list[secondIndex];
			list[secondIndex] = temp;
		}

		public static void ReplaceItemKinds(this List<ItemKind> list, char item1, char item2)
		{
			// Both chars are mapped through LevelInfo.CharToItem, and then only the first match is
			// replaced.
			var kind1 = LevelInfo.CharToItem(item1);
			var kind2 = LevelInfo.CharToItem(item2);
			list.Replace(kind1, kind2);
		}

		public static void ReplaceItemKinds(this List<ItemKind> list, ItemKind kind1, ItemKind kind2)
		{
			list.Replace(kind1, kind2);
		}

		public static List<List<T>> Chunk<T>(this IEnumerable<T> source, int chunkSize, bool fromEnd = false)
		{
			var l = source.Select( x => x );
			if (fromEnd) {
				l = l.Reverse ();
			}
			// Groups elements by index divided by chunkSize, so 1..5 with size 2 gives
			// [1,2],[3,4],[5]. With fromEnd the sequence is reversed first, giving
			// [5,4],[3,2],[1].
			return l.Select((x, i) => new { Index = i, Value = x })
				.GroupBy(x => x.Index / chunkSize)
				.Select(x => x.Select(v => v.Value).ToList())
				.ToList();
		}
	}
}

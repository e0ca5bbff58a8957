/*
 * Keeps items in insertion order in a list, while a dictionary maps each item's Id to its list
 * position. This gives lookup by id, lookup by index and membership tests without scanning the
 * list. The two structures must stay in step: Add appends an item and records its index, and
 * Remove shifts the later items down and rewrites their indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match.BuildYourIsland;

namespace Match
{
	public class IdHashSet<T> : IIdEnumerable<T> where T : IEquitableById
	{
		public int Count => storage.Count;
		List<T> storage = new List<T>();
		Dictionary<string, int> hashToIndex = new Dictionary<string, int>();

		public IdHashSet() { }
		public IdHashSet(IEnumerable<T> values)
		{
			var i = 0;
			foreach (var v in values)
			{
				storage.Add(v);
				hashToIndex.Add(v.Id, i);
				i++;
			}
		}

		/// <summary>
		/// An unknown id throws KeyNotFoundException; TryGetValue and IndexOf avoid that.
		/// </summary>
		public T this[string id] => storage[hashToIndex[id]];

		public T this[int index] => storage[index];

		public bool Contains(T value) => Contains(value.Id);

		public bool Contains(string id) => hashToIndex.ContainsKey(id);

		public int IndexOf(T value) => IndexOf(value.Id);

		public int IndexOf(string id) => hashToIndex.TryGetValue(id, out var index) ? index : -1;

		public bool TryGetValue(string id, out T value)
		{
			if (hashToIndex.TryGetValue(id, out var index))
			{
				value = storage[index];
				return true;
			}
			value = default;
			return false;
		}

		public T Add(T value)
		{
			// Dictionary.Add throws on a duplicate Id before the list is touched, so a failed Add
			// leaves the set unchanged.
			hashToIndex.Add(value.Id, storage.Count);
			storage.Add(value);
			return value;
		}

		public bool Remove(T value)
		{
			if (hashToIndex.TryGetValue(value.Id, out var index))
			{
				hashToIndex.Remove(value.Id);
				storage.RemoveAt(index);
				// Each later item moves down one slot, so its index is rewritten. For example,
				// removing b from [a,b,c] leaves c mapped to 1.
				for (var i = index; i < storage.Count; i++)
					hashToIndex[storage[i].Id] = i;
				return true;
			}
			return false;
		}

		public IEnumerator<T> GetEnumerator() => storage.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => storage.GetEnumerator();
	}
}

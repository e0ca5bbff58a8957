/*
 * Dictionary that also keeps values in a list by insertion position. The indexes map stores each
 * key's position in data, so lookups by key and by int position both work. Removal shifts every
 * later position down by one. Values and the int indexer follow list order, while key-value
 * enumeration follows the inner dictionary's enumeration of indexes.
 */
using System.Collections;
using System.Collections.Generic;

namespace TravelMatch.Types;

public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary
{
	public int Count => data.Count;
	public bool IsSynchronized => false;
	ICollection IDictionary.Values => (ICollection)Values;

	ICollection IDictionary.Keys => (ICollection)Keys;
	public ICollection<TKey> Keys => indexes.Keys;

	public ICollection<TValue> Values => data;

	public bool IsReadOnly => false;

	public bool IsFixedSize => false;

	/// <summary>
	/// Each value in indexes is a valid, unique position in data; every mutating method updates
	/// both collections together.
	/// </summary>
	private readonly Dictionary<TKey, int> indexes;
	private readonly List<TValue> data;

	public TValue this[TKey key] {
		get => data[indexes[key]];
		// A new key is appended at the end; an existing key is overwritten in place and keeps its
		// position.
		set {
			if (!indexes.ContainsKey(key)) {
				indexes[key] = data.Count;
				data.Add(value);
				return;
			}
			var index = indexes[key];
			data[index] = value;
		}
	}

	/// <summary>
	/// Positional access in list order; removals close gaps, so positions can shift.
	/// </summary>
	public TValue this[int index] => data[index];

	public object SyncRoot { get; } = new object();

	public OrderedDictionary(int capacity)
	{
		indexes = new Dictionary<TKey, int>(capacity);
		data = new List<TValue>(capacity);
	}

	public OrderedDictionary() : this(0) { }

	public bool TryGetValue(TKey key, out TValue value)
	{
		if (indexes.ContainsKey(key)) {
			value = this[key];
			return true;
		}
		value = default;
		return false;
	}

	public bool ContainsKey(TKey key) => indexes.ContainsKey(key);

	public void Add(TKey key, TValue value)
	{
		// indexes.Add throws on a duplicate key before data changes, so the two collections stay
		// in step.
		indexes.Add(key, data.Count);
		data.Add(value);
	}

	/// <summary>
	/// Linear in Count, because later positions are renumbered: with a, b, c at 0, 1, 2, removing a
	/// leaves b at 0 and c at 1.
	/// </summary>
	public bool Remove(TKey key)
	{
		if (!indexes.ContainsKey(key)) {
			return false;
		}
		var index = indexes[key];
		foreach (var item in indexes)
		{
			if (item.Value > index) {
				indexes[item.Key]--;
			}
		}
		indexes.Remove(key);
		data.RemoveAt(index);
		return true;
	}
	/// <summary>
	/// Pairs follow the enumeration order of indexes, not necessarily the order of data.
	/// </summary>
	IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
	{
		foreach (var key in indexes) {
			yield return new KeyValuePair<TKey, TValue>(key.Key, data[key.Value]);
		}
	}

	public void Remove(object key)
	{
		Remove((TKey)key);
	}

	public object this[object key]
	{
		get => this[(TKey)key];
		set => this[(TKey)key] = (TValue)value;
	}

	/// <summary>
	/// The public enumerator yields values only, in list order.
	/// </summary>
	public IEnumerator<TValue> GetEnumerator() => data.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

	public bool Contains(object key) => ContainsKey((TKey)key);

	public void Add(object key, object value) => Add((TKey)key, (TValue)value);

	public void Clear()
	{
		indexes.Clear();
		data.Clear();
	}

	IDictionaryEnumerator IDictionary.GetEnumerator()
	{
		// Builds a separate copy with the same key comparer, so the returned enumerator walks the
		// copy rather than live data.
		var snapshot = new Dictionary<TKey, TValue>(indexes.Count, indexes.Comparer);
		foreach (var item in indexes) {
			snapshot.Add(item.Key, data[item.Value]);
		}
		return ((IDictionary)snapshot).GetEnumerator();
	}

	/// <summary>
	/// Matches on key only; the pair's value is ignored, as it is in Remove(KeyValuePair).
	/// </summary>
	public bool Contains(KeyValuePair<TKey, TValue> item) => ContainsKey(item.Key);

	public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
	{
		// Requires room for all entries from arrayIndex: a length-5 array holding 3 entries
		// accepts arrayIndex 0 to 2.
		if (arrayIndex < 0 || arrayIndex > array.Length - data.Count) {
			throw new System.ArgumentOutOfRangeException();
		}
		var c = arrayIndex;
		foreach (var item in indexes) {
			// Every entry is copied, written starting at array slot arrayIndex.
			array[c] = new KeyValuePair<TKey, TValue>(item.Key, data[item.Value]);
			c++;
		}
	}

	public void CopyTo(System.Array array, int index) => CopyTo((KeyValuePair<TKey, TValue>[]) array, index);

	public bool Remove(KeyValuePair<TKey, TValue> item) => Remove(item.Key);
}

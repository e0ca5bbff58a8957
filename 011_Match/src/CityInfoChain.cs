/*
 * Holds city infos in display order, with a parallel map from City to info for the kinds whose
 * City property returns a real value. Lookups by City or int go through the map, while ordering,
 * neighbours and Find by Id scan the list; Add and Remove keep the two in step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	public class CityInfoChain : IEnumerable<CityInfo>
	{
		private readonly List<CityInfo> items = new List<CityInfo>();
		private readonly Dictionary<City, CityInfo> itemMap = new Dictionary<City, CityInfo>();

		public int Count => items.Count;

		public CityInfo this[int city] => this[(City)city];

		public CityInfo this[City city] => itemMap[city];

		public CityInfo Find(string id)
		{
			return items.Where(i => i.Id == id).FirstOrDefault();
		}

		public void Clear()
		{
			items.Clear();
			itemMap.Clear();
		}

		/// <summary>
		/// DummyCityInfo stays in the list only, because its City throws; the map's Add throws if
		/// the same City is added twice.
		/// </summary>
		public void Add(CityInfo item)
		{
			if (item is ActualCityInfo || item is BuildYourIslandCityInfo) {
				itemMap.Add(item.City, item);
			}
			items.Add(item);
		}

		/// <summary>
		/// IndexOf uses the overridden Equals, so an equal instance finds the slot; the first item
		/// or an unknown one yields null.
		/// </summary>
		public CityInfo Prev(CityInfo item)
		{
			int index = items.IndexOf(item);
			return index > 0 && index < Count ? items[index - 1] : null;
		}

		public CityInfo Next(CityInfo item)
		{
			int index = items.IndexOf(item);
			return index >= 0 && index < Count - 1 ? items[index + 1] : null;
		}

		public void Remove(CityInfo item)
		{
			if (item is ActualCityInfo || item is BuildYourIslandCityInfo) {
				itemMap.Remove(item.City);
			}
			items.Remove(item);
		}

		public bool Contains(City city)
		{
			return itemMap.ContainsKey(city);
		}

		public int GetIndex(CityInfo item)
		{
			return items.IndexOf(item);
		}

		public List<CityInfo>.Enumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public bool TryGetValue(City city, out CityInfo cityInfo)
		{
			return itemMap.TryGetValue(city, out cityInfo);
		}

		IEnumerator<CityInfo> IEnumerable<CityInfo>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

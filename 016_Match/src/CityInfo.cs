/*
 * Wraps cities behind one abstract CityInfo so callers can treat a real City value and an extra
 * chain entry alike. ActualCityInfo forwards each query to the City value's own methods, while
 * DummyCityInfo answers from its id, its name key and the City before it. CityInfoChain keeps
 * entries in insertion order in a list and indexes only the ActualCityInfo entries by City in a
 * dictionary, so Add and Remove must be used to keep both in step. Equality is by City for real
 * entries and by Id for dummy ones, which Prev, Next and the == operator rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	/// <summary>
	/// Represents a city (both usual city and city from an additional city chain).
	/// </summary>
	public abstract class CityInfo
	{
		/// <summary>
		/// All mutable cities share the constant id "MutableCity" here, so code keyed on SafeId
		/// treats them as one; other cities return Id.
		/// </summary>
		public string SafeId
		{
			get
			{
				if (IsMutable())
				{
					return "MutableCity";
				}
				return Id;
			}
		}
		public string Id { get; private set; }
		/// <summary>
		/// Equals Id in the base class; ActualCityInfo overrides it to return the city's own Id()
		/// even where Id was remapped.
		/// </summary>
		public virtual string OriginalId
		{
			get
			{
				return Id;
			}
		}

		public abstract City City { get; }

		protected CityInfo(string id)
		{
			Id = id;
		}

		public abstract string GetLocalizedName(bool expandBrackets = false);

		public abstract bool IsUnlocked();

		public abstract bool IsAvailable();

		public abstract bool IsCompleted();

		public abstract DLCBundle GetBundle();

		/// <summary>
		/// A null bundle counts as installed, so DummyCityInfo, whose GetBundle returns null,
		/// always passes.
		/// </summary>
		public bool IsBundleInstalled()
		{
			var bundle = GetBundle();
			return bundle == null || bundle.Installed;
		}

		public abstract bool IsEventCity();

		public abstract bool IsMutable();

		/// <summary>
		/// object.Equals gives true for two nulls and false for one null, and otherwise calls the
		/// left operand's Equals override, so comparison is by City or by Id rather than by
		/// reference.
		/// </summary>
		public static bool operator ==(CityInfo lhs, CityInfo rhs)
		{
			return object.Equals(lhs, rhs);
		}

		public static bool operator !=(CityInfo lhs, CityInfo rhs)
		{
			return !object.Equals(lhs, rhs);
		}
	}

	/// <summary>
	/// Represents a usual city.
	/// </summary>
	class ActualCityInfo : CityInfo
	{
		private City city;

		public override City City
		{
			get { return city; }
		}
		public override string OriginalId {
			get {
				return city.Id();
			}
		}

		public ActualCityInfo(City city) : base(GetId(city))
		{
			this.city = city;
		}

		public override string GetLocalizedName(bool expandBrackets = false)
		{
			return city.GetLocalizationName(expandBrackets);
		}

		public override bool IsUnlocked()
		{
			return city.IsUnlocked();
		}

		public override bool IsAvailable()
		{
			return city.IsAvailable();
		}

		public override bool IsCompleted()
		{
			return city.IsCompleted();
		}

		public override DLCBundle GetBundle()
		{
			return city.GetBundle();
		}

		public override bool IsEventCity()
		{
			return city.IsEventCity();
		}

		public override bool IsMutable()
		{
			return city.IsMutableCity();
		}

		public override bool Equals(object obj)
		{
			// Only another ActualCityInfo with the same City value is equal; a DummyCityInfo never
			// is.
			return (obj is ActualCityInfo) && City == (obj as ActualCityInfo).City;
		}

		/// <summary>
		/// Four cities get a fixed Id that is not their own; for example HardEverest gets Id
		/// "Everest" while its OriginalId still comes from city.Id(). All other cities use
		/// city.Id() for both.
		/// </summary>
		private static string GetId(City city)
		{
			switch (city) {
				case Match.City.Sydney: return "Sydney";
				case Match.City.HardEverest: return "Everest";
				case Match.City.BigBarrierReef2: return "BigBarrierReef";
				case Match.City.Tokyo: return "Tokyo";
				default: return city.Id();
			}
		}
	}

	/// <summary>
	/// Represents a city from an additional chain.
	/// </summary>
	class DummyCityInfo : CityInfo
	{
		private string localizedName;
		private City previousCity;

		public override City City
		{
			// A dummy entry has no City value, so code that reads City must check for
			// ActualCityInfo first, as CityInfoChain does.
			get { throw new InvalidOperationException(); }
		}

		public DummyCityInfo(string id, string localizedName, City previousCity) : base(id)
		{
			this.localizedName = localizedName;
			this.previousCity = previousCity;
		}

		public override string GetLocalizedName(bool expandBrackets = false)
		{
			if (!expandBrackets)
			{
				return Toolbox.LocalizeAndStripBracketsWithText(localizedName);
			}
			return Toolbox.LocalizeAndApplyBracketsWithText(localizedName);
		}

		public override bool IsUnlocked()
		{
			// A dummy city unlocks once the city before it is completed; it is itself never
			// completed or available.
			return previousCity.IsCompleted();
		}

		public override bool IsCompleted()
		{
			return false;
		}

		public override bool IsAvailable()
		{
			return false;
		}

		public override DLCBundle GetBundle()
		{
			return null;
		}

		public override bool IsEventCity()
		{
			return false;
		}

		public override bool IsMutable()
		{
			return false;
		}

		public override bool Equals(object obj)
		{
			return (obj is DummyCityInfo) && Id == (obj as DummyCityInfo).Id;
		}
	}

	/// <summary>
	/// Represents a chain of city elements.
	/// </summary>
	class CityInfoChain : IEnumerable<CityInfo>
	{
		/// <summary>
		/// items holds the order; itemMap indexes only ActualCityInfo entries, so both indexers and
		/// Contains ignore dummy cities.
		/// </summary>
		private List<CityInfo> items = new List<CityInfo>();
		private Dictionary<City, CityInfo> itemMap = new Dictionary<City, CityInfo>();

		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		public CityInfo this[int city]
		{
			get
			{
				// Casts the int to City and uses the City indexer, which throws
				// KeyNotFoundException for a value not in itemMap.
				return this[(City)city];
			}
		}

		public CityInfo this[City city]
		{
			get
			{
				return itemMap[city];
			}
		}

		public CityInfo Find(string id)
		{
			// Linear scan by Id; returns the first match or null.
			return items.Where(i => i.Id == id).FirstOrDefault();
		}

		/// <summary>
		/// Adds the <paramref name="item"/> to the chain.
		/// </summary>
		public void Add(CityInfo item)
		{
			if (item is ActualCityInfo) {
				// Dictionary.Add throws ArgumentException if the same City is added twice, before
				// items is changed.
				itemMap.Add(item.City, item);
			}
			items.Add(item);
		}

		/// <summary>
		/// Returns the element right before <paramref name="item"/> (or <value>null</value> if <paramref name="item"/> is the first element or is not in the chain).
		/// </summary>
		public CityInfo Prev(CityInfo item)
		{
			// IndexOf uses the Equals overrides, so an equal but different instance is found too;
			// -1 for a missing item and 0 for the first both give null.
			var index = items.IndexOf(item);
			if (index > 0 && index < this.Count)
			{
				return items[index - 1];
			}
			return null;
		}

		/// <summary>
		/// Returns the element right after <paramref name="item"/> (or <value>null</value> if <paramref name="item"/> is the last element or is not in the chain).
		/// </summary>
		public CityInfo Next(CityInfo item)
		{
			var index = items.IndexOf(item);
			if (index >= 0 && index < this.Count - 1)
			{
				return items[index + 1];
			}
			return null;
		}

		public void Remove(CityInfo item)
		{
			if (item is ActualCityInfo) {
				itemMap.Remove(item.City);
			}
			items.Remove(item);
		}

		public bool Contains(City city)
		{
			return itemMap.ContainsKey(city);
		}

		#region IEnumerable implementation

		/// <summary>
		/// Returning the List struct enumerator lets foreach over the chain avoid boxing; the
		/// interface versions below box it.
		/// </summary>
		public List<CityInfo>.Enumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		System.Collections.Generic.IEnumerator<CityInfo> System.Collections.Generic.IEnumerable<CityInfo>.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}
}

/*
 * Protobuf-serialized per-city tables of levels, branches and extras, each keyed by the city's int
 * value. The accessors index the dictionaries directly, so a city with no entry throws
 * KeyNotFoundException. InitCities creates empty lists for every available city and replaces any
 * lists already present, so calling it after loading drops the loaded data.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace Match
{
	[ProtoContract]
	public class ProtoLevelsFeatures
	{
		public void InitCities()
		{
			foreach (City city in Toolbox.EnumerateAvailableCities())
			{
				levels[(int)city] = new List<ProtoListWrapper<int>>();
				branches[(int)city] = new List<ProtoListWrapper<ProtoListWrapper<int>>>();
				extras[(int)city] = new List<int>();
			}
		}

		public List<ProtoListWrapper<int>> Levels(City city)
		{
			return levels[(int)city];
		}

		public List<ProtoListWrapper<ProtoListWrapper<int>>> Branches(City city)
		{
			return branches[(int)city];
		}

		public List<int> Extras(City city)
		{
			return extras[(int)city];
		}

		[ProtoMember(1)]
		public Dictionary<int, List<int>> extras = new Dictionary<int, List<int>>();

		[ProtoMember(2)]
		public Dictionary<int, List<ProtoListWrapper<int>>> levels = new Dictionary<int, List<ProtoListWrapper<int>>>();

		[ProtoMember(3)]
		public Dictionary<int, List<ProtoListWrapper<ProtoListWrapper<int>>>> branches = new Dictionary<int, List<ProtoListWrapper<ProtoListWrapper<int>>>>();

		/// <summary>
		/// Wraps a list in its own contract so lists of lists can be written by protobuf, which
		/// does not serialize directly nested lists.
		/// </summary>
		[ProtoContract]
		public class ProtoListWrapper<T>
		{
			public ProtoListWrapper()
			{
				list = new List<T>();
			}

			/// <summary>
			/// Passes straight through to the list, so an out-of-range key throws as List&lt;T&gt;
			/// does.
			/// </summary>
			public T this[int key]
			{
				get
				{
					return list[key];
				}
				set
				{
					list[key] = value;
				}
			}

			public void Add(T value)
			{
				list.Add(value);
			}

			[ProtoMember(1)]
			public List<T> list;
		}
	}
}

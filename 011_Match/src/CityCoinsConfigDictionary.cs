/*
 * Stores coin lists per city and falls back to one default list for event cities and another for
 * all other cities.
 */
using System.Collections.Generic;

namespace Match
{
	public class CityCoinsConfigDictionary
	{
		public Dictionary<City, List<int>> cityCoinsConfigDictionary = new Dictionary<City, List<int>>();

		public List<int> defaultCoinsConfig = new List<int>{10, 30, 60};
		public List<int> defaultEventCityCoinsConfig = new List<int>{10, 20, 30};

		public void SetDefaultCoinsConfig(List<int> coins)
		{
			defaultCoinsConfig = coins;
		}
		
		public void SetDefaultEventCoinsConfig(List<int> coins)
		{
			defaultEventCityCoinsConfig = coins;
		}
		
		public void Add(City city, List<int> coins)
		{
			cityCoinsConfigDictionary[city] = coins;
		}

		public static bool TryParse(string value, out List<int> coins)
		{
			coins = new List<int>();

			foreach (var str in value.Split(new [] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				// Entries that are not numbers are skipped without error.
				if (int.TryParse(str.Trim(), out int number))
				{
					coins.Add(number);
				}
			}

			// Parsing succeeds only when exactly three numbers remain, so "5, x, 10, 20" gives [5,
			// 10, 20] and returns true.
			return coins.Count == 3;
		}

		public List<int> GetCoinsConfig(City city)
		{
			// Which default applies depends on IsEventCity and is decided before the lookup.
			var defaultConfig = city.IsEventCity() ? defaultEventCityCoinsConfig : defaultCoinsConfig;
			if (!cityCoinsConfigDictionary.TryGetValue(city, out List<int> value)) {
				return defaultConfig;
			}
			return value;
		}

		public void ClearAll()
		{
			// Only the per-city entries are removed. Both default lists keep their current values.
			cityCoinsConfigDictionary.Clear();
		}
	}
}

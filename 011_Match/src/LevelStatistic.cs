/*
 * Loads per-city level rewards from the semicolon-separated Testing/Resources.csv asset and serves
 * lookups by level, sub-level and tier. The first lookup for a city parses the file, keeps only
 * that city's rows and caches the table for the rest of the run. Parsing turns the file's
 * one-based numbers into zero-based keys and keeps one row per key. Rows are chosen by config
 * version and, outside City.Main, also by the Tech column. Rows that fail to parse are logged and
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Logger = Lime.Logger;

namespace Match
{
	public static class LevelStatistic
	{
		private class LevelData
		{
			public int ConfigVersion;
			public Resources Resources;
		}

		/// <summary>
		/// Zero-based key; BranchIndex is -1 when the row names no sub-level.
		/// </summary>
		private readonly struct LevelIdentity : IEquatable<LevelIdentity>
		{
			public readonly int Index;
			public readonly int BranchIndex;
			public readonly int TierIndex;

			public LevelIdentity(int index, int branchIndex, int tierIndex)
			{
				Index = index;
				BranchIndex = branchIndex;
				TierIndex = tierIndex;
			}

			public override int GetHashCode()
			{
				return HashCode.Combine(Index, BranchIndex, TierIndex);
			}

			public override bool Equals(object obj)
			{
				return obj is LevelIdentity other && Equals(other);
			}

			public bool Equals(LevelIdentity other)
			{
				return Index.Equals(other.Index) && BranchIndex.Equals(other.BranchIndex) &&
					TierIndex.Equals(other.TierIndex);
			}

			/// <summary>
			/// One-based text for logs: Index 2 with BranchIndex 1 gives "3-2", while BranchIndex
			/// -1 with TierIndex 0 gives "3.1", so the tier shows only when there is no sub-level.
			/// </summary>
			public override string ToString()
			{
				return $"{Index + 1}" +
					$"{(BranchIndex > -1 ? $"-{BranchIndex + 1}" : $".{TierIndex + 1}")}";
			}
		}
		
		private static readonly Dictionary<City, Dictionary<LevelIdentity, LevelData>> cities = new();

		/// <summary>
		/// Takes zero-based indexes; on a miss, resources is a new Resources and the result is
		/// false.
		/// </summary>
		public static bool TryGetResources(
			City city,
			int level,
			int subLevel,
			int tier,
			out Resources resources)
		{
			resources = new Resources();
			var resourcesTable = LoadCity(city);
			var levelId = new LevelIdentity(level, subLevel, tier);
			if (resourcesTable.TryGetValue(levelId, out var levelData))
			{
				resources = levelData.Resources;
				return true;
			}

			return false;
		}

		private static Dictionary<LevelIdentity, LevelData> LoadCity(City city)
		{
			if (!cities.TryGetValue(city, out var dictionary))
			{
				dictionary = LoadCity("Testing/Resources.csv", city);
				cities.Add(city, dictionary);
			}

			return dictionary;
		}

		private static Dictionary<LevelIdentity, LevelData> LoadCity(string path, City city)
		{
			var lines = Regex.Split(Lime.AssetBundle.Current.ReadAllText(path), "\n").Skip(1)
				.Where(s => !string.IsNullOrEmpty(s));

			var resourceTable = new Dictionary<LevelIdentity, LevelData>();
			var foundIndexes = new HashSet<LevelIdentity>();

			string cityStr = CityExtensions.DataTrackingName(city);
			foreach (var line in lines)
			{
				var index = line.IndexOf(';');
				// Column 0 must equal the city's tracking name once spaces are trimmed.
				if (index < 0 || line.Substring(0, index).Trim(' ') != cityStr)
				{
					continue;
				}

				var splittedLine = Regex.Split(line, ";", RegexOptions.CultureInvariant);

				for (var i = 0; i < splittedLine.Length; i++)
				{
					splittedLine[i] = splittedLine[i].Trim(' ');
				}

				var levelData = new LevelData();
				// Column 1 holds "level" or "level.sublevel": "3.2" gives level 2 and sub-level 1,
				// while "3" or "3.0" gives sub-level -1.
				var levelIndexes = splittedLine[1].Split('.');

				var parsed = int.TryParse(levelIndexes[0], out var level);
				if (!parsed)
				{
					Logger.Warn("[ResourceStatistic] Can't parse level index line-" + splittedLine[1]);
					continue;
				}

				level -= 1;

				var subLevel = -1;
				if (levelIndexes.Length == 2 && levelIndexes[1] != "0")
				{
					parsed = int.TryParse(levelIndexes[1], out subLevel);
					if (!parsed)
					{
						Logger.Warn("[ResourceStatistic] Can't parse sub level index line-" + splittedLine[1]);
						continue;
					}

					subLevel -= 1;
					// Sub-levels above 4 in the file are dropped without a warning.
					if (subLevel >= 4)
					{
						continue;
					}
				}

				parsed = int.TryParse(splittedLine[2], out var tier);
				if (!parsed)
				{
					Logger.Warn("[ResourceStatistic] Can't parse tier line-" + splittedLine[2]);
					continue;
				}

				tier -= 1;

				// Column 6 is read as a double and truncated, so "2.7" counts as version 2.
				parsed = double.TryParse(splittedLine[6], out var v);
				if (!parsed)
				{
					Logger.Warn("[ResourceStatistic] Can't parse config version line-" + splittedLine[6]);
					continue;
				}

				levelData.ConfigVersion = (int)v;
				
				var id = new LevelIdentity(level, subLevel, tier);
				// The key is recorded before the remaining columns are parsed, so the final pass
				// can warn about keys whose every row failed.
				foundIndexes.Add(id);
				// A row with a lower version than the stored row is ignored; an equal or higher
				// version goes on to replace it.
				if (resourceTable.TryGetValue(id, out var sameData) && levelData.ConfigVersion < sameData.ConfigVersion)
				{
					continue;
				}

				parsed = double.TryParse(splittedLine[3], out var tech);
				if (!parsed)
				{
					Logger.Warn("[ResourceStatistic] Can't parse tech line-" + splittedLine[3]);
					continue;
				}

				levelData.Resources.Tech = (int)tech;
				// Outside City.Main, once a row with nonzero Tech is stored, later rows for that
				// key are ignored; a stored row with Tech 0 is replaced only by one with nonzero
				// Tech.
				if (city != City.Main && sameData != null &&
					(sameData.Resources.Tech > 0 || levelData.Resources.Tech == 0))
				{
					continue;
				}

				parsed = double.TryParse(splittedLine[4], out var science);
				if (!parsed)
				{
					Logger.Warn("[ResourceStatistic] Can't parse science line-" + splittedLine[4]);
					continue;
				}

				levelData.Resources.Science = (int)science;

				parsed = double.TryParse(splittedLine[5], out var art);
				if (!parsed)
				{
					Logger.Warn("[ResourceStatistic] Can't parse art line-" + splittedLine[5]);
					continue;
				}

				levelData.Resources.Art = (int)art;
				resourceTable[id] = levelData;
			}

			// Keys with no stored row are only logged; outside City.Main, a stored row still at
			// Tech 0 is logged and removed.
			foreach (var index in foundIndexes)
			{
				if (!resourceTable.TryGetValue(index, out var levelData))
				{
					Logger.Warn($"[ResourceStatistic] None of the Level-{index} versions can be parsed");
					continue;
				}

				if (city != City.Main && levelData.Resources.Tech == 0)
				{
					Logger.Warn($"[ResourceStatistic] Level-{index} hasn't bricks in all config versions");
					resourceTable.Remove(index);
				}
			}

			return resourceTable;
		}
	}
}

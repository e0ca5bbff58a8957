/*
 * Looks up per-level Tech, Science and Art amounts from a packed binary asset, one table per city.
 * Get loads a city's table on first request and caches it, including a null for a city the file
 * lacks, so missing cities are not reread. Any unmatched level gets a default Resources. ExportAll
 * writes each city's table for one tier to a CSV file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Match
{
	public static class ResourceStatistics
	{
		private struct LevelResources
		{
			public int Level;
			public int SubLevel;
			public int Tier;
			public Resources Resources;
		}

		static Dictionary <City, LevelResources[]> stats = new Dictionary<City, LevelResources[]> ();

		public static Resources Get (City city, int level, int subLevel, int tier)
		{
			LevelResources[] levels;
			if (!stats.TryGetValue (city, out levels))
			{
				levels = LoadCity (city);
				stats.Add (city, levels);
			}
			if (levels != null)
			{
				foreach (var l in levels) {
					if (l.Level == level && l.SubLevel == subLevel && l.Tier == tier)
						return l.Resources;
				}
			}
			return new Resources ();
		}

		private static LevelResources[] LoadCity (City city)
		{
			using (var ms = new MemoryStream ())
			{
				using (var stream = Lime.AssetBundle.Current.OpenFile ("Levels/LevelsResStats.raw")) {
					stream.CopyTo (ms);
				}
				ms.Seek (0, SeekOrigin.Begin);
				using (BinaryReader br = new BinaryReader (ms))
				{
					uint[] pointers = new uint[br.ReadInt32()];
					for (int n = 0; n < pointers.Length; n ++)
						pointers [n] = br.ReadUInt32 ();
					int i = (int)city;
					// The file begins with a count and then one offset per City value, indexed by
					// the enum's number; an offset of 0 means the city has no data.
					if (i >= pointers.Length || pointers[i] == 0)
					{
						Logger.Write (LogLevel.Warning, "No resource statistics for " + city.ToString ());
						return null;
					}
					ms.Seek (pointers [i], SeekOrigin.Begin);
					LevelResources[] res = new LevelResources[br.ReadInt32 ()];
					for (int j = 0; j < res.Length; j++) {
						// Loading level
						uint bits = (uint)br.ReadInt32();
						// Each record packs level+1 in the low 16 bits, sublevel+1 in the next 8,
						// and flags in the top byte. Flag bits 0 to 2 say whether Tech, Science
						// and Art follow, in that order, and bits 3 and 4 hold the tier. Example:
						// 0x18020005 gives level 4, sublevel 1, tier 3 and no amounts. A stored
						// sublevel of 0 becomes -1, meaning none.
						res [j].Level = (int)((uint)bits & 0xFFFF) - 1;
						res [j].SubLevel = (int)((bits >> 16) & 0xFF) -1;
						uint flags = ((bits >> 24) & 0xFF);
						res [j].Tier = (int)((uint)flags >> 3) & 3;
						// Loading flags
						if ((flags & 1) != 0)
							res [j].Resources.Tech = br.ReadInt32 ();
						if ((flags & 2) != 0)
							res [j].Resources.Science = br.ReadInt32 ();
						if ((flags & 4) != 0)
							res [j].Resources.Art = br.ReadInt32 ();
					}
					return res;
				}
			}
		}

		public static void ExportAll (int tier)
		{
			foreach (City city in Toolbox.GetEnumValues<City>())
			{
				var stats = LoadCity (city);
				if (stats == null)
					continue;
				Export (stats, city.ToString () + "_Resources.csv", tier);
			}
		}

		private static void Export (LevelResources[] levels, string path, int tier)
		{
			using (var fs = new FileStream (path, FileMode.Create, FileAccess.Write))
			{
				using (var writer = new StreamWriter (fs)) {
					// Only levels 0 to 999 and sublevels -1 to 19 are written, in that order, and
					// only the first matching record for each pair. Lines read
					// "5-2,tech,science,art", or "5,tech,science,art" when there is no sublevel.
					var numLevels = 1000;
					var numSubLevels = 20;
					for (int level = 0; level < numLevels; level++) {
						for (int subLevel = -1; subLevel < numSubLevels; subLevel++) {
							foreach (var l in levels) {
								if (l.Level == level && l.SubLevel == subLevel && l.Tier == tier) {
									if (l.SubLevel >= 0) {
										writer.WriteLine (string.Format ("{3}-{4},{0},{1},{2}", 
											l.Resources.Tech, l.Resources.Science, l.Resources.Art, l.Level + 1, l.SubLevel + 1));
									}
									else {
										writer.WriteLine (string.Format ("{3},{0},{1},{2}", 
											l.Resources.Tech, l.Resources.Science, l.Resources.Art, l.Level + 1));
									}
									break;
								}
							}
						}
					}
				}
			}
		}
	}
}

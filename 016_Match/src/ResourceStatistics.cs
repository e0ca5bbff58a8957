/*
 * Reads per-level resource statistics from a packed binary asset and writes them as CSV files, one
 * per city, for a chosen tier. LoadCity finds one city's records through the file's offset table
 * and decodes them. ExportAll passes each city that has data to Export.
 */
using System.Collections.Generic;
using System.IO;
using Lime;

namespace Match
{
	public static class ResourceStatistics
	{
		/// <summary>
		/// One decoded record. Level and SubLevel are zero based, and SubLevel -1 means the level
		/// itself.
		/// </summary>
		private struct LevelResources
		{
			public int Level;
			public int SubLevel;
			public int Tier;
			public Resources Resources;
		}
		
		private static Dictionary<City, LevelResources[]> stats = new Dictionary<City, LevelResources[]>();

		public static Resources Get(City city, int level, int subLevel, int tier)
		{
			var resources = new Resources();
			return resources;
		}

		// City -> Level -> SubLevel -> Tier
		private static LevelResources[] LoadCity(City city)
		{
			// The whole asset is copied into memory so the reader can seek to the city's absolute
			// offset.
			using (var memstream = new MemoryStream())
			{
				using (var str = AssetsBundle.Instance.OpenFile("Levels/LevelsResStats.raw"))
				{
					str.CopyTo(memstream);
				}
				memstream.Seek(0, SeekOrigin.Begin);

				using (var reader = new BinaryReader(memstream))
				{
					// The header is an int32 count followed by one uint32 offset per city code; an
					// offset of zero marks a city without data.
					var offsets = new uint[reader.ReadInt32()];
					for (int i = 0; i < offsets.Length; i++)
					{
						offsets[i] = reader.ReadUInt32();
					}

					var cityCode = (int)city;

					if (cityCode >= offsets.Length || offsets[cityCode] == 0)
					{
						Logger.Write(LogLevel.Error, "No resource statistics for " + city.ToString());
						return null; 
					}
						
					memstream.Seek(offsets[cityCode], SeekOrigin.Begin);

					// Each record is a packed uint32 followed by up to three int32 values, each
					// present only when its flag bit is set.
					var levels = new LevelResources[reader.ReadInt32()];

					for (int i = 0; i < levels.Length; i++)
					{
						uint lvlsub = reader.ReadUInt32();
						// Example: 0x1A020005 gives level 4 and sublevel 1, plus tier value 26,
						// whose bits 3-4 give tier 3 and whose flag bits select only Science.
						// Stored values are one based, so zero decodes to -1.
						levels[i].Level = (int)((lvlsub & 65535)  - 1);
						levels[i].SubLevel = (int)(((lvlsub >> 16) & 255) - 1);
						uint tiervalue = (lvlsub >> 24) & 255;
						levels[i].Tier = (int)((tiervalue >> 3) & 3);
						if ((tiervalue & 1) != 0)
						{
							levels[i].Resources.Tech = reader.ReadInt32();
						}
						if ((tiervalue & 2) != 0)
						{
							levels[i].Resources.Science = reader.ReadInt32();
						}
						if ((tiervalue & 4) != 0)
						{
							levels[i].Resources.Art = reader.ReadInt32();
						}
					}
					return levels;
				}
			}
		}
		
		public static void ExportAll(int tier)
		{
			foreach (var city in Toolbox.GetEnumValues<City>())
			{
				var stats = LoadCity(city);
				if (stats == null)
				{
					continue;
				}
				Export(stats, city.ToString() + "_Resources.csv", tier);
			}
		}

		private static void Export(LevelResources[] levels, string path, int tier)
		{
			// subLevel + 1 because current bfgbin format has bottom border as -1 but first sub level as 0
			using (var fstream = new FileStream(path, FileMode.Create, FileAccess.Write))
			{
				using (var writer = new StreamWriter(fstream))
				{
					// Scanning levels 0-999 and sublevels -1 to 19 orders the output. For each
					// slot only the first matching record is written, and records outside these
					// ranges are dropped.
					for (int lvl = 0 ; lvl < 1000; lvl++)
					{
						for (int subLevel = -1; subLevel < 20; subLevel++)
						{
							foreach (var l in levels)
							{
								if (l.Level == lvl && l.SubLevel == subLevel && l.Tier == tier)
								{
									if (l.SubLevel >= 0)
									{
										writer.WriteLine($"{l.Level + 1}-{l.SubLevel + 1},{l.Resources.Tech},{l.Resources.Science},{l.Resources.Art}");
									}
									else
									{
										writer.WriteLine($"{l.Level + 1},{l.Resources.Tech},{l.Resources.Science},{l.Resources.Art}");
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

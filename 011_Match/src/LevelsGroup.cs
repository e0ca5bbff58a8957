/*
 * Loads a city's level definitions from config files into per-tier lists and keeps one loaded
 * group per city in a shared cache. A constructor fixes the tier layout from city flags or the
 * base-name prefix. Load then picks a file name per tier, reads the levels, converts resources to
 * marbles where required, and marks extra and optional levels. The cache path also scales score
 * goals and expands branches. Load must run before Count, the key-tier queries or ExpandBranches,
 * because they index into lists that Load fills.
 */
using Lime;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TravelMatch;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;
namespace Match
{
	public class LevelsGroup
	{
		/// <summary>
		/// Suffix per tier index for base names starting with "City"; index 3 is the extra tier.
		/// </summary>
		private static readonly string[] LevelTierSuffix = new string[]{
			".txt",
			"b.txt",
			"c.txt",
			"extra.txt"
		};

		/// <summary>
		/// Tier part of file names for other base names and for reskinnable level files.
		/// </summary>
		private static readonly string[] LevelTierSuffix_NewFormat = new string[]{
			"1",
			"2",
			"3",
			"Extra"
		};

		private readonly bool reskinnable;

		private readonly bool singleTier;

		/// <summary>
		/// When true, non-editor tiered loads convert each level's resources to marbles.
		/// </summary>
		private readonly bool replaceResMarbles;

		private readonly City city;

		private bool everest;

		private bool hardEverest;

		private bool reef;

		/// <summary>
		/// Set only when the base name is exactly "BigBarrierReef" or "Yucatan"; used to look up
		/// the active level pack.
		/// </summary>
		private City reefCity;

		/// <summary>
		/// Makes Load a no-op once it has run.
		/// </summary>
		private bool loaded;

		/// <summary>
		/// Keeps ExpandBranches from expanding the same lists twice.
		/// </summary>
		private bool expanded;

		private string baseName;

		/// <summary>
		/// Keyed by city; ConcurrentDictionary.GetOrAdd may run CacheItemInit more than once under
		/// contention but stores only one result.
		/// </summary>
		private static ConcurrentDictionary<City, LevelsGroup> levelsGroupCache = new ConcurrentDictionary<City, LevelsGroup>();

		/// <summary>
		/// Indexes 0 to 2 are regular tiers and 3 is the extra tier; reef groups have two lists,
		/// Everest and single-tier groups one.
		/// </summary>
		public List<LevelInfo>[] tier;

		public int CommonTierCount;

		public static void InvalidateCache(City? exceptCity = null)
		{
			if (exceptCity.HasValue)
			{
				// The kept group is read before Clear so it can be put back afterwards.
				LevelsGroup value;
				levelsGroupCache.TryGetValue(exceptCity.Value, out value);
				levelsGroupCache.Clear();
				if (value != null)
				{
					levelsGroupCache.TryAdd(exceptCity.Value, value);
				}
			}
			else
			{
				levelsGroupCache.Clear();
			}
		}

		/// <summary>
		/// Runs on a cache miss, so scaling happens once per cached group. Tier 1 goals double and
		/// tier 2 goals triple: a goal of 1000 becomes 2000 and 3000.
		/// </summary>
		private static LevelsGroup CacheItemInit(City city)
		{
			LevelsGroup levelsGroup = new LevelsGroup(city);
			levelsGroup.Load();
			Dictionary<int, int> branches = city.GetBranches();
			if (!city.IsStreakEventCity() && !city.IsSingleTierCity())
			{
				foreach (LevelInfo level in levelsGroup.tier[1])
				{
					level.scoreGoal *= 2;
					level.scoreMultiplier = 2;
				}
				foreach (LevelInfo level in levelsGroup.tier[2])
				{
					level.scoreGoal *= 3;
					level.scoreMultiplier = 3;
				}
			}
			// Branch expansion runs after scaling, so it works on the scaled goals.
			if (branches != null && branches.Any())
			{
				levelsGroup.ExpandBranches(branches);
			}
			return levelsGroup;
		}

		/// <summary>Logs every level that more than one tier marks as its key tier.</summary>
		public static void CheckForDuplicateKeyTiers()
		{
			foreach (var city in Toolbox.EnumerateAvailableCities()) {
				// Loading each available city also fills the cache.
				var group = GetOrAddFromCache(city);
				if (group?.tier == null)
					continue;
				for (int level = 0; level < group.tier[0].Count; level++)
					if (group.tier.Count(t => t != null && level < t.Count && t[level].isKeyTier) > 1)
						Logger.Write(LogLevel.Warning, "Duplicate key tiers: {0} level {1}", city, level + 1);
			}
		}

		public static LevelsGroup GetOrAddFromCache(City city)
		{
			return levelsGroupCache.GetOrAdd(city, CacheItemInit);
		}

		/// <summary>
		/// Takes a complete file name; the overload below builds one with GetLevelsFile.
		/// </summary>
		public static string GetPriorityLevelsFile(string fileName)
		{
			return CfgManager.GetConfigWithVersionPriority(fileName, false);
		}

		public static string GetPriorityLevelsFile(string baseName, int tier, int pack = 0, bool onlyLocal = false)
		{
			return CfgManager.GetConfigWithVersionPriority(GetLevelsFile(baseName, tier, pack), onlyLocal);
		}

		/// <summary>
		/// Uses the version-priority file when it exists, unless onlyBundleLevels is set. Otherwise
		/// it builds a path in the reskinnable config's levels directory: tier 2 with pack 3 gives
		/// "33.levels".
		/// </summary>
		public static string GetReskinnableLevelsFile(City city, string baseName, int tier, int pack = 0, bool onlyBundleLevels = false, bool onlyLocal = false)
		{
			string priorityLevelsFile = GetPriorityLevelsFile(baseName, tier, pack, onlyLocal);
			if (!onlyBundleLevels && CfgManager.FileExists(priorityLevelsFile, onlyLocal))
			{
				return priorityLevelsFile;
			}
			ReskinnableCityConfig config = ReskinnableCityConfig.GetConfig(city);
			string fileName = LevelTierSuffix_NewFormat[tier];
			if (pack > 0)
			{
				fileName += pack;
			}
			fileName += ".levels";
			return $"{ReskinnableCityConfig.GetLevelsDirectoryPath(config.Id)}/{fileName}";
		}

		/// <summary>
		/// Tier 0 gives "Levels/1.levels".
		/// </summary>
		public static string GetCityConfigLevelsFile(int tier)
		{
			return $"Levels/{LevelTierSuffix_NewFormat[tier] + ".levels"}";
		}

		/// <summary>
		/// "City" base names use the old suffixes and ignore pack: "City5" tier 1 gives
		/// "City5b.txt". Other names add the new tier part and the pack: "Foo" tier 1 pack 2 gives
		/// "Foo22.txt". Tier -1 leaves out the tier part, as reef files do: "Foo2.txt".
		/// </summary>
		public static string GetLevelsFile(string baseName, int tier, int pack = 0)
		{
			if (!baseName.StartsWith("City"))
			{
				string fileName = baseName;
				if (tier != -1)
				{
					fileName += LevelTierSuffix_NewFormat[tier];
				}
				if (pack > 0)
				{
					fileName += pack;
				}
				return fileName + ".txt";
			}
			return baseName + LevelTierSuffix[tier];
		}

		/// <summary>
		/// Reskinnable cities check their config copy of tier 0. Other cities try GetConfigBase()
		/// first, then GetConfigBase(true).
		/// </summary>
		public static bool AreEditableLevelsAvailable(City city, int pack = 0)
		{
			string configBase = city.GetConfigBase();
			if (city.IsReskinnableCity())
			{
				return CfgManager.IsEditableCityConfigAvailable(city, GetCityConfigLevelsFile(0));
			}
			bool result = AreEditableLevelsAvailable(configBase);
			if (!result)
			{
				configBase = city.GetConfigBase(true);
				result = AreEditableLevelsAvailable(configBase);
			}
			return result;
		}

		public static bool AreEditableLevelsAvailable(string baseName, int pack = 0)
		{
			return CfgManager.IsEditableConfigAvailable(GetLevelsFile(baseName, 0, pack));
		}

		public LevelsGroup(City city, bool loadImmediately = false)
		{
			this.city = city;
			reskinnable = city.IsReskinnableCity();
			singleTier = city.IsSingleTierCity();
			replaceResMarbles = !city.AllowResourceMarbles();
			Init(city.GetConfigBase(), loadImmediately);
		}

		/// <summary>
		/// No city is set here, so reskinnable and replaceResMarbles stay false.
		/// </summary>
		public LevelsGroup(string baseName, bool loadImmediately = false, bool singleTier = false)
		{
			this.singleTier = singleTier;
			Init(baseName, loadImmediately);
		}

		public LevelsGroup(City city, string reskinnableCityId, bool loadImmediately = false)
		{
			ReskinnableCityConfig config = ReskinnableCityConfig.GetConfig(reskinnableCityId, city);
			this.city = city;
			reskinnable = true;
			singleTier = config.SingleTier;
			replaceResMarbles = !config.AllowResourceMarbles;
			Init(reskinnableCityId, loadImmediately);
		}

		/// <summary>
		/// Reads one asset-bundle file into tier 0 and marks the group loaded, skipping Init, so
		/// Load returns at once.
		/// </summary>
		public LevelsGroup(string path)
		{
			singleTier = true;
			tier = new List<LevelInfo>[1];
			using (Stream stream = AssetBundle.Current.OpenFile(path, FileMode.Open))
			{
				tier[0] = LevelInfo.LoadLevels(stream).ToList();
			}
			loaded = true;
		}

		private void Init(string baseName, bool loadImmediately)
		{
			this.baseName = baseName;
			// "HardEverest" does not start with "Everest", so these two flags never both hold.
			everest = baseName.StartsWith("Everest");
			hardEverest = baseName.StartsWith("HardEverest");
			reef = (baseName.StartsWith("BigBarrierReef") || baseName.StartsWith("Yucatan"));
			if (reef)
			{
				switch(baseName)
				{
				 	case "BigBarrierReef" :
						reefCity = City.BigBarrierReef;
						break;

				 	case "Yucatan" :
						reefCity = City.Yucatan;
						break;
				}

			}
			// Reef groups get two regular tiers, Everest and single-tier groups one, and all
			// others three regular tiers plus an extra list.
			if (reef)
			{
				tier = new List<LevelInfo>[2];
				CommonTierCount = 2;
			}
			else if (everest || hardEverest || singleTier)
			{
				tier = new List<LevelInfo>[1];
				CommonTierCount = 1;
			}
			else if (singleTier)
			{
				tier = new List<LevelInfo>[1];
				CommonTierCount = 1;
			}
			else
			{
				tier = new List<LevelInfo>[4];
				CommonTierCount = 3;
			}
			if (loadImmediately)
			{
				Load(true);
			}
		}

		/// <summary>
		/// Every array entry must be filled, since each list is iterated.
		/// </summary>
		public static void ConvertGroupResourcesToMarbles(List<LevelInfo>[] levelInfoArray)
		{
			for (int i = 0; i < levelInfoArray.Length; i++)
			{
				foreach (LevelInfo item in levelInfoArray[i])
				{
					item.ConvertResourcesToMarbles();
				}
			}
		}

		public void Load(bool onlyLocal = false, bool editor = false, string forcedCfgDir = null, bool loadExtra = true)
		{
			if (loaded)
			{
				return;
			}
			// Everest groups read one file for the active pack, such as "Everest4.txt". The editor
			// opens that name directly instead of its version-priority variant.
			if (everest || hardEverest)
			{
				int activeEverestLevelPack = Toolbox.GetActiveEverestLevelPack(hardEverest ? City.HardEverest : City.Everest);
				string fileName = baseName + activeEverestLevelPack + ".txt";
				using (Stream stream = CfgManager.OpenConfigFile(editor ? fileName : GetPriorityLevelsFile(fileName), onlyLocal, forcedCfgDir))
				{
					tier[0] = LevelInfo.LoadLevels(stream).ToList();
					if (!editor)
					{
						// Everest and reef groups convert whenever not in the editor, whatever
						// replaceResMarbles says.
						ConvertGroupResourcesToMarbles(tier);
					}
				}
				return;
			}
			// A reef group reads one file: the first 4 levels form tier 0 and the next 6 form tier
			// 1. Levels past the tenth are dropped.
			if (reef)
			{
				int activeLevelPack = Toolbox.GetActiveLevelPack(reefCity);
				string reefFileName = (!editor) ? GetPriorityLevelsFile(baseName, -1, activeLevelPack, onlyLocal) : GetLevelsFile(baseName, -1, activeLevelPack);
				using (Stream reefStream = CfgManager.OpenConfigFile(reefFileName, onlyLocal, forcedCfgDir))
				{
					List<LevelInfo> list = LevelInfo.LoadLevels(reefStream).ToList();
					tier[0] = list.Take(4).ToList();
					tier[1] = list.Skip(4).Take(6).ToList();
					if (!editor)
					{
						ConvertGroupResourcesToMarbles(tier);
					}
				}
				return;
			}
			// Single-tier groups read one file; others read all four tiers, or three when
			// loadExtra is false.
			int tierCount = singleTier ? 1 : (reef ? ReefCityMap.GetBranchesCount(reefCity) : (loadExtra ? tier.Length : (tier.Length - 1)));
			for (int i = 0; i < tierCount; i++)
			{
				int pack = reskinnable ? Toolbox.GetActiveLevelPack(city) : 0;
				string tierFileName = reskinnable ? GetReskinnableLevelsFile(city, baseName, i, pack, false, onlyLocal) : GetPriorityLevelsFile(baseName, i, 0, onlyLocal);
				if (editor)
				{
					// The editor reads the unversioned file under the editable config base,
					// falling back to GetConfigBase(true).
					tierFileName = GetLevelsFile(AreEditableLevelsAvailable(baseName) ? city.GetConfigBase() : city.GetConfigBase(true), i);
				}
				using (Stream tierStream = CfgManager.OpenConfigFile(tierFileName, onlyLocal, forcedCfgDir))
				{
					tier[i] = LevelInfo.LoadLevels(tierStream).ToList();
				}
				if (!editor && replaceResMarbles)
				{
					foreach (LevelInfo item in tier[i])
					{
						item.ConvertResourcesToMarbles();
					}
				}
			}
			// Within each level, tiers after the first key tier become optional. If tier 1 is the
			// key tier, tiers 0 and 1 stay required and tier 2 is optional. This indexes every
			// tier at j, so it needs equal counts; those are only checked by Verify afterwards.
			if (!everest && !hardEverest && !reef && !singleTier && loadExtra)
			{
				foreach (LevelInfo item in tier[3])
				{
					item.isSecondary = true;
				}
				for (int j = 0; j < Count; j++)
				{
					bool pastKeyTier = false;
					for (int k = 0; k < tier.Length - 1; k++)
					{
						tier[k][j].isOptional = pastKeyTier;
						if (tier[k][j].isKeyTier)
						{
							pastKeyTier = true;
						}
					}
				}
			}
			loaded = true;
			Verify();
		}

		/// <summary>
		/// Any exception from Load is swallowed and reported as false.
		/// </summary>
		public bool TryLoad(bool onlyLocal = false, bool editor = false, string forcedCfgDir = null, bool loadExtra = true)
		{
			try
			{
				Load(onlyLocal, editor, forcedCfgDir, loadExtra);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Needs at least one level in tier 0. Four-tier groups also need tiers 1 and 2 to match
		/// tier 0's count; the extra tier is not checked.
		/// </summary>
		private void Verify()
		{
			if (Count == 0)
			{
				throw new Exception("No levels loaded");
			}
			if (!everest && !hardEverest && !reef && !singleTier)
			{
				for (int i = 1; i < 3; i++)
				{
					if (tier[i].Count != tier[0].Count)
					{
						throw new Exception($"Levels count in all tiers must be equal ({baseName}, {tier[0].Count} - {tier[1].Count} - {tier[2].Count})");
					}
				}
			}
		}

		/// <summary>
		/// Applies only to four-tier groups and only once. It covers tiers 0 to 2, passing true for
		/// tiers 1 and 2, and leaves the extra tier alone.
		/// </summary>
		public void ExpandBranches(Dictionary<int, int> branches)
		{
			if (!everest && !hardEverest && !reef && !singleTier && !expanded)
			{
				for (int i = 0; i < 3; i++)
				{
					tier[i] = LevelInfo.ExpandBranches(tier[i], branches, i > 0);
				}
				expanded = true;
			}
		}

		public int Count => tier[0].Count;

		/// <summary>
		/// Zero for Everest and single-tier groups.
		/// </summary>
		public int ExtraCount => everest || hardEverest || singleTier ? 0 : tier[3].Count;

		public int GetLevelsCount(int tier)
		{
			return this.tier[tier].Count;
		}

		/// <summary>
		/// Returns the first flagged tier among 0 to 2, or 2 when none is flagged. Groups without
		/// three regular tiers always return 0.
		/// </summary>
		public int GetKeyTier(int level)
		{
			if (!everest && !hardEverest && !reef && !singleTier)
			{
				for (int i = 0; i < 3; i++)
				{
					if (tier[i][level].isKeyTier)
					{
						return i;
					}
				}
				return 2;
			}
			return 0;
		}

		/// <summary>
		/// True for any group without three regular tiers.
		/// </summary>
		public bool AnyTierIsKeyTier(int level)
		{
			if (!everest && !hardEverest && !reef && !singleTier)
			{
				for (int i = 0; i < 3; i++)
				{
					if (tier[i][level].isKeyTier)
					{
						return true;
					}
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clears the flag on the other tiers, so at most one tier is flagged; a value outside 0 to
		/// 2 clears all three.
		/// </summary>
		public void SetKeyTier(int level, int value)
		{
			if (!everest && !hardEverest && !reef && !singleTier)
			{
				for (int i = 0; i < 3; i++)
				{
					tier[i][level].isKeyTier = (i == value);
				}
			}
		}
	}
}

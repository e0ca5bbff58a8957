/*
 * Holds the plain description records for city content (extra levels, key buildings, resource
 * buildings, collectibles) and a static cache of full city configs. CityConfigs.Get builds a
 * CityConfig once per city and keeps it in a concurrent dictionary, because GetAsync may call Get
 * from thread-pool threads. The Las Vegas config is loaded lazily on first use. Invalidate drops
 * both caches, so the next call reads the configs again.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Match
{
	public class ExtraLevelDesc
	{
		public int Level;
		public int NeedScience;
		public int NeedTech;
		public int NeedArt;
		public int NeedGems;
		public int NeedGold;
		public int GivesScience;
		public int GivesTech;
		public int GivesArt;
		public int GivesGems;
		public int GivesGold;

		public ExtraLevelDesc(int level)
		{
			Level = level;
		}

		/// <summary>
		/// Builds pairs from science, tech, art and gems only. The gold reward is left out of this
		/// list, unlike GivesResources.
		/// </summary>
		public System.Collections.Generic.List<(string resource, int amount)> GetRewardResources() => Toolbox.MakeResourcePairs(GivesScience, GivesTech, GivesArt, GivesGems);

		public Resources GivesResources {
			get {
				return new Resources(GivesGems, GivesTech, GivesScience, GivesArt, GivesGold);
			}
		}

		public Resources NeedResources {
			get {
				return new Resources {
					GreenGem = NeedGems,
					Tech = NeedTech,
					Science = NeedScience,
					Art = NeedArt,
					Gold = NeedGold
				};
			}
		}
	}

	public class KeyBuildingDesc
	{
		/// <summary>
		/// Static, so while it is set every key building reports UnlockedAfter as 0. The stored
		/// value is kept and comes back once the flag is cleared.
		/// </summary>
		public static bool CheatNoUnlockTimer;

		public int unlockedAfter;

		public int UnlockedAfter
		{
			get => CheatNoUnlockTimer ? 0 : unlockedAfter;
			set => unlockedAfter = value;
		}

		public int CostScience;
		public int CostTech;
		public int CostArt;
		public int CostGems;

		public System.Collections.Generic.List<ChestBonusConfig> Reward;

		public Resources Cost {
			get {
				return new Resources {
					GreenGem = CostGems,
					Tech = CostTech,
					Science = CostScience,
					Art = CostArt,
				};
			}
		}
	}

	public class ResourceBuildingDesc
	{
		public int FillTime;
		/// <summary>
		/// Capacity holds ResourceFarmMaxLevel + 1 slots and UpgradeCost one fewer.
		/// </summary>
		public int[] Capacity = new int[Misc.ResourceFarmMaxLevel + 1];
		public int[] UpgradeCost = new int[Misc.ResourceFarmMaxLevel];
		public int TechBuildingPrice;
		public int SciBuildingPrice;
		public int ArtBuildingPrice;
		public ResourceBuildingType SpecificType;
		public int Levels;
		public int RoadLevel;
	}

	public class CollectibleDesc
	{
		public int Level;
		public Resources Reward;
	}

	public static class CityConfigs
	{
		static ConcurrentDictionary<City, CityConfig> configs = new ConcurrentDictionary<City, CityConfig>();
		
		public static CityConfig Get(City city)
		{
			CityConfig cityConfig;
			
			// Reskinnable cities all share CityConfig.Dummy and are never added to the cache.
			if (city.IsReskinnableCity())
			{
				cityConfig = CityConfig.Dummy;
			}
			else if (!configs.TryGetValue(city, out cityConfig))
			{
				cityConfig = new CityConfig(city);
				// If two threads miss at the same time, each builds its own config and the indexer
				// keeps whichever is written last.
				configs[city] = cityConfig;
			}
			else
			{
				Toolbox.DebugLog($"[{nameof(CityConfigs)}]: {{0}} loaded from cache", city);
			}
			
			return cityConfig;
		}

		public static Task<CityConfig> GetAsync(City city)
		{
			return Task.Run(() => Get(city));
		}

		static LasVegasConfig lvConfig;

		/// <summary>
		/// Loaded once from the config file and kept until Invalidate clears it. This static field
		/// has no locking, unlike the per-city cache.
		/// </summary>
		public static LasVegasConfig GetLVConfig()
		{
			if (lvConfig == null)
				using (var stream = CfgManager.OpenConfigFile("LasVegasKB/Config.txt"))
					lvConfig = Match.ConfigParser.GenericConfigLoader<LasVegasConfig>.LoadFromStream(stream, "LasVegasKB/Config.txt");
			return lvConfig;
		}

		public static void Invalidate()
		{
			Toolbox.DebugLog($"[{nameof(CityConfigs)}]: Invalidated");
			lvConfig = null;
			// Clearing the dictionary makes the next Get rebuild each city's config from scratch.
			configs.Clear();
		}

		public static CityConfigLight GetConfigLight(City city)
		{
			return CityConfigsLight.Get(city);
		}
	}

	/// <summary>
	/// These counts feed the totals in CityCompletionStatus: key buildings, extra levels, and
	/// resource buildings, which there have the unique buildings subtracted.
	/// </summary>
	public class CityConfigLight
	{
		public int ExtraLevelsCount;
		public int KeyBuildingsCount;
		public int ResourceBuildingsCount;
		public int CollectiblesCount;
		public int SpotsCount;
		public int LevelsCountBeforeCity;
		public int LevelsCount;

		public CityConfigLight(int extraLevels, int keyBuildings, int resourceBuildings, int collectibles, int spots, int levelsCountBeforeCity, int levels)
		{
			ExtraLevelsCount = extraLevels;
			KeyBuildingsCount = keyBuildings;
			ResourceBuildingsCount = resourceBuildings;
			CollectiblesCount = collectibles;
			SpotsCount = spots;
			LevelsCountBeforeCity = levelsCountBeforeCity;
			LevelsCount = levels;
		}
	}
}

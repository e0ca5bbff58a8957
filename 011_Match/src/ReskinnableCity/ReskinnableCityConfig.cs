/*
 * Holds the settings of one reskinnable event city, read from
 * Game/Levels/{id}/Config/Reskinnable.config and kept in a static concurrent cache keyed by city
 * id. InitializePuzzleConfigCache preloads every puzzle city's config on the asset thread pool,
 * and GetConfig then answers from that cache or loads a single file on demand. When nothing can be
 * found it falls back to one shared unknown-city instance. Static helpers map a City to its config
 * id and unlock range, build asset paths, and let a cheat open a city for 24 hours. IsCompleted
 * checks these settings against the player's progress.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.ConfigParser;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Configs;
using TravelMatch.Types.Sam;

namespace Match.ReskinnableCity
{
	public class ReskinnableCityConfig
	{
		public bool IsUnknown;
		public string Id;
		public string DisplayName;
		public string KontagentName;
		public SamSkin? CustomSkin;
		public string ArrivalTutorialMessage;
		public string RewardMessage;
		public bool AllowTravelJar;
		public Camera.ScrollMode ScrollMode;
		public bool AllowResourceMarbles;
		public bool ChallengeCity;
		public bool SingleTier;
		public bool CustomTile;

		public float? MaxScrollOffset;
		public float? MaxScale;
		public float? MinScale;

		public float? ScrollAreaLeftOffset;
		public float? ScrollAreaRightOffset;
		public float? ScrollAreaTopOffset;
		public float? ScrollAreaBottomOffset;

		public bool MasksEnabled;
		public List<string> Masks;

		public string BuildingInfoTitle;

		public string CityObjective;

		public string UnlockExpireMessage;
		public string MapScreenUnlockExpireMessage;

		public string FacebookBeatByScoreMessage;

		public FacebookConfig FacebookShare;

		public bool AllowReplayLevels;

		public string CompletedMessage = "Reskinnable city completed message placeholder";

		public bool EnableLevelCompletionRewards = true;

		/// <summary>
		/// -1 means no completion threshold; IsCompleted then always returns false.
		/// </summary>
		public int CompletionLevelsCount = -1;

		public List<string> MapMusic;

		public bool AutoMaxZoom;

		public Dictionary<int, int> Branches = new Dictionary<int, int>();

		public string StartLevelAnimation;

		public float? ArrivalCameraScale;

		public Vector2 ArrivalStartingSplinePointPosistion;

		public List<SoConfig> SecondaryObjectives = new List<SoConfig>();

        public bool UseAnimationForCompletedCollectibles;

		public List<CollectibleConfig> Collectibles = new();

		public List<ScreensAndDialogs.Map.KeyBuildingConfig> KeyBuildings = new();

		public bool DrawTiles = true;

		public int ArrivalCameraFlySpeed = 30;

		[Obsolete("Use city.IsWeekendGetawayCity() instead", true)]
		public bool IsWeekendGetaway;

		/// <summary>
		/// Defaults to the enum name of MutableCity, for example "MutableCity".
		/// </summary>
		public string PinName = City.MutableCity.ToString();

		/// <summary>
		/// TryAdd keeps the first config stored for an id, so a later or concurrent load of the
		/// same id never replaces it.
		/// </summary>
		private static ConcurrentDictionary<string, ReskinnableCityConfig> configCache = new();
		/// <summary>
		/// A single shared instance; its city field is never set, and IsCompleted returns early for
		/// it because IsUnknown is true.
		/// </summary>
		private static ReskinnableCityConfig unknownCityConfig = new ReskinnableCityConfig
		{
			DisplayName = "Unknown City",
			KontagentName = "unknown_city",
			Id = "UnknownCity",
			IsUnknown = true
		};

		/// <summary>
		/// Set by the loaders right after parsing, because it is not part of the config file;
		/// IsCompleted reads it.
		/// </summary>
		private City city;

		/// <summary>
		/// Runs as a coroutine in two steps: it lists the matching files on the thread pool, then
		/// loads all of them in parallel.
		/// </summary>
		public static IEnumerator<object> InitializePuzzleConfigCache()
		{
			var configPaths = new List<string>();
			// Waiting here ensures configPaths is fully filled before the parallel loads below
			// read it.
			yield return AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(() =>
			{
				foreach (var filePath in AssetBundle.Current.EnumerateFiles("Game/Levels/", ".config"))
				{
					// Only files whose path contains "Puzzle" and that sit directly in a Config
					// folder are preloaded.
					if (filePath.EndsWith("/Config/Reskinnable.config") &&
						filePath.Contains("Puzzle"))
					{
						configPaths.Add(filePath);
					}
				}
			});
			yield return configPaths.Select(path => AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(() =>
			{
				using var stream = AssetBundle.Current.OpenFile(path, FileMode.Open);
				// Strips the suffix and keeps the last folder name:
				// "Game/Levels/PuzzleX/Config/Reskinnable.config" gives "Game/Levels/PuzzleX",
				// then "PuzzleX". Enum.Parse throws if that name is not a City member.
				var cityId = Path.GetFileName(path.Substring(0, path.Length - "/Config/Reskinnable.config".Length));
				var config = GenericConfigLoader<ReskinnableCityConfig>.LoadFromStream(stream, path);
				config.city = (City) Enum.Parse(typeof(City), cityId);
				configCache.TryAdd(cityId, config);
				Logger.Debug($"Config for reskinnable city {config.DisplayName} is loaded and cached");
			})).RunParallel();
		}

		/// <summary>
		/// Resolves in this order: empty id, then cache, then file on disk, then the unknown-city
		/// fallback.
		/// </summary>
		public static ReskinnableCityConfig GetConfig(string id, City city)
		{
			// GetReskinnableCityId returns null in unit tests and for cities without a reskinnable
			// id, so those cases end here.
			if (id.IsNullOrWhiteSpace())
			{
				return unknownCityConfig;
			}

			// On a cache hit the city argument is ignored, and the cached config keeps the city it
			// was first loaded with.
			if (configCache.TryGetValue(id, out var config))
			{
				return config;
			}
			
			var configPath = GetMainConfigPath(id);
			if (AssetBundle.Current.FileExists(configPath))
			{
				using (var stream = AssetBundle.Current.OpenFile(configPath, FileMode.Open))
				{
					config = GenericConfigLoader<ReskinnableCityConfig>.LoadFromStream(stream, configPath);
					config.city = city;
					
					// If another thread cached this id first, this call still returns its own
					// freshly loaded instance.
					configCache.TryAdd(id, config);
					Logger.Debug($"Config for reskinnable city {config.DisplayName} is loaded and cached");
					
					return config;
				}
			}

			return unknownCityConfig;
		}

		public static ReskinnableCityConfig GetConfig(City city) => GetConfig(GetReskinnableCityId(city), city);

		public static string GetReskinnableCityId(City city)
		{
			if (Application.IsUnitTest)
			{
				return null;
			}

			// Puzzle event cities use their enum name as the id; the other two kinds read the id
			// from the live game config.
			if (city.IsPuzzleEventCity())
			{
				return city.ToString();
			}
			
			switch (city)
			{
				case City.MutableCity:
					return The.Config.MutableEventCityId;

				case City.WeekendGetawayCity:
					return The.Config.WeekendGetawayCityId;

				default:
					return null;
			}
		}

		public static CityUnlockRange GetReskinnableCityUnlockRange(City city)
		{
			if (city.IsPuzzleEventCity())
			{
				return city.PromoUnlock();
			}
		
			switch (city)
			{
				case City.MutableCity:
					return The.Config.MutableEventCityUnlockRange;

				case City.WeekendGetawayCity:
					return The.Config.WeekendGetawayCityUnlockRange;

				default:
					// Cities with no reskinnable range get a default-constructed range.
					return new CityUnlockRange();
			}
		}

		public static string GetMainConfigPath(string id) => $"{GetConfigDirectory(id)}/Reskinnable.config";
		
		public static string GetConfigDirectory(string id) => $"Game/Levels/{id}/Config";
		
		public static string GetScenesDirectory(string id) => $"Game/Levels/{id}/";

		public static string GetLevelsDirectoryPath(string id)
		{
			if (id.IsNullOrWhiteSpace())
			{
				throw new Exception("Reskinnable city id is null or empty");
			}

			return $"{GetConfigDirectory(id)}/Levels";
		}

		public static void ActivateReskinnableCityCheat(City city, string id)
		{
			// Opens a window of exactly 24 hours starting at the current server time.
			var unlockRange = new CityUnlockRange
            {
                Begin = TimeServer.GetTime(),
                End = TimeServer.GetTime() + new TimeSpan(24, 0, 0)
            };

			if (city.IsPuzzleEventCity())
			{
				var config = The.Config.GetPuzzleEventConfig(city);
				// A range that is already in effect is kept; only an inactive one is replaced.
				if (!config.UnlockRange.IsEffective(TimeServer.GetTime(), The.Progress))
				{
					config.UnlockRange = unlockRange;
				}
				// Placeholder shovel rewards are added only when none are configured, so existing
				// rewards stay.
				if (config.LevelCompletionRewards.IsNullOrEmpty())
				{
					config.LevelCompletionRewards = new()
					{
						new List<ChestBonusConfig>()
						{
							new ChestBonusConfig(ChestBonusType.Shovel, 1, 1)
						},
						new()
						{
							new ChestBonusConfig(ChestBonusType.Shovel, 2, 2)
						}
					};
				}
				
				if (config.CompletionRewards.IsNullOrEmpty())
				{
					config.CompletionRewards = new List<ChestBonusConfig>()
					{
						new ChestBonusConfig(ChestBonusType.Shovel, 3, 3)
					};
				}

            	config.Enable = true;

                // Returning here keeps puzzle cities out of the switch, which would throw for
                // them.
                return;
            }
            
			switch (city)
			{
				case City.MutableCity:
					The.Config.MutableEventCityId = id;
					The.Config.MutableEventCityUnlockRange = unlockRange;
					The.Config.MutableEventLevelPack = 0;
					break;

				case City.WeekendGetawayCity:
					The.Config.WeekendGetawayCityId = id;
					The.Config.WeekendGetawayLevelPack = 1;
					The.Config.WeekendGetawayCityUnlockRange = unlockRange;
					break;

				default:
					throw new NotImplementedForCityException(city);
			}
		}

		public bool IsCompleted()
		{
			if (IsUnknown)
			{
				return false;
			}

			if (CompletionLevelsCount == -1)
			{
				return false;
			}

			var cityData = The.Progress.GetCityData(city);
			// Weekend getaway cities count as rewarded only when all three tier rewards are
			// claimed; other cities use the single ClaimedReward flag.
			var claimedReward = city.IsWeekendGetawayCity() ? 
				cityData.ClaimedTier1Reward && cityData.ClaimedTier2Reward && cityData.ClaimedTier3Reward : 
				cityData.ClaimedReward;
			var isChallengeCityUnfinished = city.IsChallengeCity() && !CityTools.IsChallengeFinished(city);

			// Example: with CompletionLevelsCount 20, 20 levels in progress and the reward
			// claimed, a challenge city still returns false until its challenge is finished.
			return cityData.Levels.Count >= CompletionLevelsCount && claimedReward && !isChallengeCityUnfinished;
		}

		public class FacebookConfig
		{
			public string Message;
			public string IcoName;
			public string Text;
			public string Title;
		}
	}
}

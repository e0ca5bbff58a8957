/*
 * Keeps one lazily created manager that owns one Advertisement per location and routes each to the
 * rewarded or interstitial part of the active ad system. The active system is the native one, or a
 * test one when the debug test-mode flag is on. After application initialization it starts two
 * endless loops: one clears daily view counts at midnight, and one asks the provider to load ads
 * that pass every check except provider readiness. Callers ask IsAdvertisementReady first, then
 * run ShowAdvertisementTask, which shows the ad, waits for its end, resumes audio and records the
 * view through the Advertisement.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Advertisement.Systems;
using Match.Testing;

namespace Match.Advertisement
{
	public class AdvertisementManager
	{
		static AdvertisementManager instance;

		/// <summary>
		/// Created on first access; the private constructor means this is the only way to get a
		/// manager.
		/// </summary>
		public static AdvertisementManager Instance => instance ?? (instance = new AdvertisementManager());
		
		/// <summary>
		/// One shared instance per location, so instance fields such as a per-attempt view counter
		/// last as long as the manager. Lookups by location index this map, so a location missing
		/// here throws KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<AdvertisementLocation, Advertisement> advertisements = new Dictionary<AdvertisementLocation, Advertisement>
		{
			{ AdvertisementLocation.DefaultRewardedVideo, new DummyAdvertisement(AdvertisementLocation.DefaultRewardedVideo) },
			{ AdvertisementLocation.RefillLives, new RefillLivesAdvertisement() },
			{ AdvertisementLocation.NeedLives, new NeedLivesAdvertisement() },
			{ AdvertisementLocation.StartOfLevel, new StartOfLevelMultiplierAdvertisement() },
			{ AdvertisementLocation.WheelOfFortune, new WheelOfFortuneAdvertisement() },
			{ AdvertisementLocation.QuestWheel, new QuestWheelAdvertisement() },
			{ AdvertisementLocation.ShopAdCoinPayout, new ShopAdCoinPayoutAdvertisement() },
			{ AdvertisementLocation.RewardScreenResources, new RewardScreenResourcesAdvertisement() },
			{ AdvertisementLocation.StartLevelBooster, new StartLevelBoosterAdvertisement() },
			{ AdvertisementLocation.StartLevelExtraMoves, new StartLevelExtraMovesAdvertisement() },
			{ AdvertisementLocation.DailyReward, new DailyRewardAdvertisement() },
			{ AdvertisementLocation.Bingo, new BingoAdvertisement() },
			{ AdvertisementLocation.ResourceShipping, new ResourceShippingAdvertisement() },
			{ AdvertisementLocation.IslandDailyExchangeOffers, new IslandDailyExchangeOffersAdvertisement() },
            { AdvertisementLocation.IslandMonumentStatue, new DummyAdvertisement(AdvertisementLocation.IslandMonumentStatue) },
			{ AdvertisementLocation.InLevelPowerUp, new InLevelPowerUpAdvertisement() }
		};

		/// <summary>
		/// Yields the mapped placements, then three new instances on every call. Those three cannot
		/// be looked up by location, and the daily reset loop does not reach them because it walks
		/// only the map.
		/// </summary>
		public IEnumerable<Advertisement> GetAdvertisements()
		{
			foreach (var advertisement in advertisements.Values)
				yield return advertisement;
			yield return new LoseLevelAdvertisement();
			yield return new WinLevelAdvertisement();
			yield return new ExitConfirmationAdvertisement();
		}

		string noVideoAvailableMessage => "[6486]No video available at the time.".Localize();
		
		/// <summary>
		/// False whenever no DebugData instance exists.
		/// </summary>
		public bool TestMode
		{
			get
			{
				return DebugData.TryGetInstance(out var debugData) && debugData.AdvertisementTestModeEnabled;
			}
		}

		public static bool UseGummyDropTestAppkey
		{
			get
			{
				return DebugData.TryGetInstance(out var debugData) && debugData.UseIronSourceGummyDropDevAppkey;
			}
		}

		int AdvertisementCappedCacheExpirationSeconds => The.Config.AdvertisementCappedCacheExpirationSeconds;
		
		/// <summary>
		/// A new item's ExpirationTime is DateTime.MinValue, so its first check always queries the
		/// provider.
		/// </summary>
		class AdvertisementCappedCacheItem
		{
			public DateTime ExpirationTime;
			public bool Value;
		}
		readonly Dictionary<string, AdvertisementCappedCacheItem> advertisementCappedCache = new Dictionary<string, AdvertisementCappedCacheItem>();
		
		/// <summary>
		/// Evaluated on every access, so toggling test mode switches systems at once without
		/// recreating the native one.
		/// </summary>
		private IAdvertisementSystem system => TestMode ? TestModeAdvertisementSystem.Instance : nativeSystem;

		/// <summary>
		/// Debug settings. TestModeIgnoresConfigs matters only in test mode; the delay applies only
		/// in the QA environment, and the error simulation only when cheats are enabled.
		/// </summary>
		public bool TestModeIgnoresConfigs;
		public int SimulatedDelay = 5;
		public bool ShouldSimulateDelay;
		public bool ShouldSimulateError;

		private readonly IAdvertisementSystem nativeSystem;
		
		/// <summary>
		/// The native system is built once here. The two loops are queued only after application
		/// initialization completes, and each of them also waits for progress to exist.
		/// </summary>
		AdvertisementManager()
		{
			nativeSystem = CreateSystem();

			Application.InvokeOnInitializationComplete(() => {
				The.World.Tasks.Add(ScheduleResetAdvertisementRestrictions());
				The.World.Tasks.Add(LoadAdvertisements());
			});
		}

		public void ValidateIntegration() => system.ValidateIntegration();
		
		private static IAdvertisementSystem CreateSystem()
		{
			return new IosAdvertisementSystem();
		}
		
		public void Init() => system.Init();

		public void Dispose() => system.Dispose();

		/// <summary>
		/// Flips and persists the debug flag; does nothing when DebugData is unavailable.
		/// </summary>
		public void ToggleTestMode()
		{
			if (DebugData.TryGetInstance(out var debugData))
			{
				debugData.AdvertisementTestModeEnabled = !debugData.AdvertisementTestModeEnabled;
				debugData.Save();
			}
		}
		
		public void ToggleUseDevAppkey()
		{
			if (DebugData.TryGetInstance(out var debugData))
			{
				debugData.UseIronSourceGummyDropDevAppkey = !debugData.UseIronSourceGummyDropDevAppkey;
				debugData.Save();
			}
		}
		
		/// <summary>
		/// Null or empty ids are ignored, so the provider keeps its previous user id.
		/// </summary>
		public void SetUserID(string id)
		{
			if (!string.IsNullOrEmpty(id))
				system.SetUserId(id);
		}

		public void LaunchTestSuite() => system.DoLaunchTestSuite();

		public Advertisement GetAdvertisement(AdvertisementLocation location) => advertisements[location];
	
		/// <summary>
		/// Any mode other than rewarded video or interstitial throws NotImplementedException.
		/// </summary>
		IAdvertisementSubSystem GetSubSystem(Advertisement ad)
		{
			return ad.Mode switch
			{
				AdvertisementMode.RewardedVideo => system.RewardedVideoSubSystem,
				AdvertisementMode.Interstitial => system.InterstitialSubSystem,
				_ => throw new NotImplementedException(),
			};
		}
		
		public IEnumerator<object> ShowAdvertisementTask(TaskResult<AdvertisementPendingResult> result, AdvertisementLocation location, bool ignoreConfigs = false, DataTracking.LocationStats locationStats = null)
		{
			var ad = advertisements[location];
			return ShowAdvertisementTask(result, ad, ignoreConfigs, locationStats);
		}

		/// <summary>
		/// result.Value is always set before the first yield, so the caller can read a status even
		/// when the task ends early with a dialog.
		/// </summary>
		public IEnumerator<object> ShowAdvertisementTask(TaskResult<AdvertisementPendingResult> result, Advertisement advertisement, bool ignoreConfigs = false, DataTracking.LocationStats locationStats = null)
		{
			// The network check is skipped in test mode.
			if (!TestMode && !Toolbox.IsNetworkAvailable())
			{
				result.Value = new AdvertisementPendingResult(AdvertisementStatus.NotAvailable, false);
				yield return new NoInternetConnectionDialog(Layer.Alert).WaitForDisappear();
				yield break;
			}
			if (!IsAdvertisementReady(advertisement, out var r, ignoreConfigs))
			{
				result.Value = new AdvertisementPendingResult(AdvertisementStatus.NotAvailable, false);
				yield return new AlertDialog(noVideoAvailableMessage, Layer.Alert).WaitForDisappear();
				yield break;
			}

			// Audio stays paused until the ad has ended and the window is active again.
			AudioSystem.PauseAll();

			// Rewarded ads count as viewed only when the provider reports a reward; interstitials
			// count whenever they finish.
			bool waitForRewardedStatus = advertisement.Mode == AdvertisementMode.RewardedVideo;
			result.Value = new AdvertisementPendingResult(AdvertisementStatus.NotStarted, waitForRewardedStatus);
			var subsystem = GetSubSystem(advertisement);
			// In the delayed path the show call runs later from a separate task, while this
			// coroutine goes straight on to wait on the same pending result object.
			if (Toolbox.QAEnvironment() && ShouldSimulateDelay)
			{
				The.World.Tasks.Add(Task.Delay(SimulatedDelay, () =>
				{
					FireAdStartWatchEvent(advertisement, locationStats);
					subsystem.ShowAdvertisement(advertisement.Id, result.Value);
				}));
			}
			else
			{
				FireAdStartWatchEvent(advertisement, locationStats);
				subsystem.ShowAdvertisement(advertisement.Id, result.Value);
			}
			
			yield return result.Value.WaitTillEnd();
			// Clearing Rewarded here also keeps a rewarded ad from being recorded as viewed below.
			if(Globals.CheatsEnabled && ShouldSimulateError)
			{
				Logger.Write("[AdvertisementManager]: Error simulated, reset rewarded and set error status");
				result.Value.SetStatus(AdvertisementStatus.Error);
				result.Value.Rewarded = false;
			}

			yield return Task.WaitWhile(() => !The.Window.Active);
			
			AudioSystem.ResumeAll();
			// Drops the cached capped flag so the next readiness check queries the provider again.
			advertisementCappedCache.Remove(advertisement.Id);

			// Example: a rewarded ad with Rewarded false is not recorded, while an interstitial is
			// recorded regardless.
			if(waitForRewardedStatus && result.Value.Rewarded || !waitForRewardedStatus)
				advertisement.OnAdvertisementViewed();
		}

		public bool IsAdvertisementReady(AdvertisementLocation location, bool ignoreConfigs = false, bool skipInternalChecks = false) => IsAdvertisementReady(location, out _, ignoreConfigs, skipInternalChecks);

		public bool IsAdvertisementReady(AdvertisementLocation location, out string result, bool ignoreConfigs = false, bool skipInternalChecks = false)
		{
			var ad = advertisements[location];
			return IsAdvertisementReady(ad, out result, ignoreConfigs, skipInternalChecks);
		}

		public bool IsAdvertisementReady(Advertisement advertisement, bool ignoreConfigs = false, bool skipInternalChecks = false) => IsAdvertisementReady(advertisement, out _, ignoreConfigs, skipInternalChecks);
		
		/// <summary>
		/// Checks run in order and the first failure sets result: device, initialization, test-mode
		/// shortcut, enabled (unless ignoreConfigs), provider cap, placement restrictions (unless
		/// skipInternalChecks), loading, provider readiness.
		/// </summary>
		public bool IsAdvertisementReady(Advertisement advertisement, out string result, bool ignoreConfigs = false, bool skipInternalChecks = false)
		{
			result = "Ready";
			if (!system.CheckDeviceCompatibility())
			{
				result = "Incompatible device";
				return false;
			}

			if (!system.IsInitialized)
			{
				result = "Ad system is not initialized";
				return false;
			}

			var subSystem = GetSubSystem(advertisement);
			// With TestModeIgnoresConfigs, only provider readiness is checked and every placement
			// rule is bypassed.
			if (TestMode && TestModeIgnoresConfigs)
			{
				if (!subSystem.ReadyToShow)
				{
					result = "Not prepared by provider";
					return false;
				}
				return true;
			}

			if (!ignoreConfigs && !advertisement.IsEnabled())
			{
				result = "Disabled in config";
				return false;
			}

			if (GetIsAdvertisementCapped(advertisement.Id, subSystem))
			{
				result = "Capped by provider";
				return false;
			}

			if (!skipInternalChecks && advertisement.IsRestricted(out var reason))
			{
				result = reason;
				return false;
			}
			
			if (subSystem.IsLoading)
			{
				result = "Loading ad";
				return false;
			}

			if (!subSystem.ReadyToShow)
			{
				result = "Not prepared by provider";
				return false;
			}

			return true;
		}

		public int GetAdvertisementCooldown(AdvertisementLocation location)
		{
			return advertisements[location].GetCooldown();
		}
		
		/// <summary>
		/// Queries the provider at most once per expiration window for each id and returns the
		/// cached flag in between.
		/// </summary>
		bool GetIsAdvertisementCapped(string advertisementId, IAdvertisementSubSystem subSystem)
		{
			if (!advertisementCappedCache.TryGetValue(advertisementId, out var advertisementCappedCacheItem))
				advertisementCappedCache[advertisementId] = advertisementCappedCacheItem = new AdvertisementCappedCacheItem();
			
			if (TimeServer.GetTime() > advertisementCappedCacheItem.ExpirationTime)
			{
				advertisementCappedCacheItem.Value = subSystem.IsAdvertisementCapped(advertisementId);
				advertisementCappedCacheItem.ExpirationTime = TimeServer.GetTime().AddSeconds(AdvertisementCappedCacheExpirationSeconds);
			}
			return advertisementCappedCacheItem.Value;
		}

		/// <summary>
		/// Every pass compares server time with the stored reset time. Once it is past, the loop
		/// clears daily counts of the mapped placements, moves the reset time to the next midnight
		/// and saves, so the reset happens once per day even across restarts.
		/// </summary>
		IEnumerator<object> ScheduleResetAdvertisementRestrictions()
		{
			yield return Task.WaitWhile(() => ApplicationData.Instance?.Progress == null);
			while (true)
			{
				if (TimeServer.GetTime() > The.Progress.RewardedVideoResetDateTime)
				{
					foreach (var ad in advertisements.Values)
						ad.ResetRestrictions();
					The.Progress.RewardedVideoResetDateTime = TimeServer.GetTime().GetNextMidnightTime();
					The.ApplicationData.Save();
				}
				yield return 1f;
			}
		}
		
		/// <summary>
		/// Requests a load only when readiness fails with exactly "Not prepared by provider",
		/// meaning every earlier check passed. Changing that message in IsAdvertisementReady stops
		/// loading here.
		/// </summary>
		IEnumerator<object> LoadAdvertisements()
		{
			yield return Task.WaitWhile(() => ApplicationData.Instance?.Progress == null);
			while (true)
			{
				if (system.CheckDeviceCompatibility())
				{
					foreach (var ad in GetAdvertisements())
					{
						if (ad.IsEnabled())
						{
							var subSystem = GetSubSystem(ad);
							if (!subSystem.ReadyToShow && !IsAdvertisementReady(ad, out var r) && r == "Not prepared by provider")
							{
								subSystem.LoadAdvertisement();
							}
						}
					}
				}
				yield return 1f;
			}
		}
		
		/// <summary>
		/// A null locationStats is replaced with an empty one because BalanceStats reads its
		/// LocationCity.
		/// </summary>
		void FireAdStartWatchEvent(Advertisement advertisement, DataTracking.LocationStats locationStats)
		{
			if (locationStats == null)
				locationStats = new DataTracking.LocationStats();
			DataTracking.FireEvent("app", "ads", advertisement.StatisticsName, "start_watch", 0, new DataTracking.StatGroup[]
			{
				new DataTracking.StandardStats(),
				locationStats,
				new DataTracking.EventStats(),
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.BalanceStats(locationStats.LocationCity),
				new DataTracking.FlagStats(),
			});
		}

		/// <summary>
		/// Does nothing unless enabled in config. Null levelTitle becomes an empty string and a
		/// null tierIndex becomes 0.
		/// </summary>
		public void FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation advertisementLocation, string eventName = null, City? city = null, string levelTitle = null, int? tierIndex = null) 
		{
			if (!The.Config.AdvertismentProposedDataTrackingEnabled)
				return;
			
			if (eventName == null)
				eventName = GetAdvertisementProposedEventNameByLocationParameter(advertisementLocation);

			DataTracking.FireEvent("app", "ads", eventName, "show_placement", 0, new DataTracking.StatGroup[]
			{
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city, levelTitle ?? string.Empty, tierIndex ?? 0),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats()
			});
		}

		/// <summary>
		/// DefaultRewardedVideo, RefillLives and any unlisted location map to an empty event name.
		/// </summary>
		static string GetAdvertisementProposedEventNameByLocationParameter(AdvertisementLocation advertisementLocation) {
			return advertisementLocation switch {
				AdvertisementLocation.DefaultRewardedVideo => string.Empty,
				AdvertisementLocation.RefillLives => string.Empty,
				AdvertisementLocation.NeedLives => "rewarded_video_needlives", 
				AdvertisementLocation.StartOfLevel => "rewarded_video_startoflevel",
				AdvertisementLocation.WheelOfFortune => "rewarded_video_lose_level_wheel",
				AdvertisementLocation.QuestWheel => "rewarded_video_questwheel",
				AdvertisementLocation.ShopAdCoinPayout => "rewarded_video_shop",
				AdvertisementLocation.RewardScreenResources => "rewarded_video_rewardscreenresources",
				AdvertisementLocation.StartLevelBooster => "rewarded_video_startoflevel_booster",
				AdvertisementLocation.StartLevelExtraMoves => "rewarded_video_startoflevel_extramoves",
				AdvertisementLocation.DailyReward => "daily_reward_ads",
				AdvertisementLocation.Bingo => "rewarded_video_bingo",
				AdvertisementLocation.ResourceShipping => "rewarded_video_resource_shipping",
				AdvertisementLocation.IslandDailyExchangeOffers => "rewarded_video_island_exchange_offer",
				AdvertisementLocation.IslandMonumentStatue => "rewarded_video_ads_monument",
				AdvertisementLocation.InLevelPowerUp => "rewarded_video_in_level_powerup ",
				_ => string.Empty
			};
		}
	}
}

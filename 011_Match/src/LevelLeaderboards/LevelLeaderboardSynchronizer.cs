/*
 * Uploads the local player's unsynchronized level scores to the remote leaderboard service in
 * batches from a single background task. A per-progress cache, built once by scanning every city's
 * levels and branch levels, holds entries keyed by leaderboard id, and AddToCache marks new
 * results as unsynchronized and queues them. Each pass waits for social sync, posts a batch and
 * drops the entries the server confirms. It repeats after a delay until nothing remains, a post
 * fails, or the social connection drops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Lime;
using Match.LevelLeaderboards.Sources;


namespace Match.LevelLeaderboards
{
	public class LevelLeaderboardSynchronizer
	{
		public static readonly LevelLeaderboardSynchronizer Instance = new LevelLeaderboardSynchronizer();

		private long lastCacheInitializationTime = 0;
		private readonly object taskTag = new object();

		/// <summary>
		/// Keeps a separate cache for each GameProgress instance; the weak table does not keep the
		/// progress alive.
		/// </summary>
		private ConditionalWeakTable<GameProgress, LevelLeaderboardSynchronizationCache> caches =
			new ConditionalWeakTable<GameProgress, LevelLeaderboardSynchronizationCache>();

		private string synchronizationStatus = "not started";

		private class LevelLeaderboardSynchronizationCache
		{
			public bool Initialized = false;
			public Dictionary<string, LevelStats> LevelsToSynchronize = new Dictionary<string, LevelStats>();
		}

		private LevelLeaderboardSynchronizer()
		{
		}


		/// <summary>
		/// The tag prevents a second synchronization loop from starting while one is already
		/// running.
		/// </summary>
		public void Start()
		{
			if (!The.World.Tasks.AnyTagged(taskTag))
			{
				The.World.Tasks.Add(SynchronizationTask(), taskTag);
			}
		}


		/// <summary>
		/// Writing by leaderboard id replaces any queued entry for the same level, so only the
		/// latest stats are posted.
		/// </summary>
		public void AddToCache(GameProgress progress, City city, int levelIndex, int subLevelIndex, LevelStats stats)
		{
			stats.Synchronized = false;
			GetCache(progress).LevelsToSynchronize[GetLeaderboardId(city, levelIndex, subLevelIndex)] = stats;
		}

		private LevelLeaderboardSynchronizationCache GetCache(GameProgress progress)
		{
			return caches.GetOrCreateValue(progress);
		}

		private IEnumerator<object> SynchronizationTask()
		{
			synchronizationStatus = "not started";
			var success = true;
			while (success && The.SocialManager.IsConnected)
			{
				synchronizationStatus = "waiting social manager synchronization";
				yield return Task.WaitWhile(() => The.SocialManager.IsSyncing);

				synchronizationStatus = "in progress";
				var inProgress = true;

				var raveId = Toolbox.GetRaveID();
				GameProgress progress = The.Progress;
				LevelLeaderboardSynchronizationCache cache = GetCache(progress);
				InitializeCache(progress, cache);

				Dictionary<string, LevelStats> levelsForSynchronization = cache.LevelsToSynchronize;
				// An empty queue ends the task, so Start must be called again to resume after
				// later AddToCache calls.
				if (levelsForSynchronization.Count == 0)
				{
					Logger.Info("[LevelLeaderboardSynchronizer] All scores synchronized");
					synchronizationStatus = "no updates";
					yield break;
				}

				// Only the first batch-size entries are posted; the rest wait for later passes.
				var scores = levelsForSynchronization
					.Take(The.Config.LevelLeaderboardsSynchronizationBatchSize)
					.ToDictionary(kv => kv.Key, kv => kv.Value.topScore);

				The.BrainCloud.LevelLeaderboardsApi.PostLevelLeaderboardScores(
					raveId,
					scores,
					result =>
					{
						// On failure success becomes false, which ends the loop after the wait.
						success = result.Item1.IsSuccess;
						if (!success)
						{
							inProgress = false;
							synchronizationStatus = "error";
							return;
						}

						// The cache is changed on the main thread rather than inside the callback
						// itself.
						Application.InvokeOnMainThread(() =>
						{
							foreach (var kv in result.Item2)
							{
								if (levelsForSynchronization.TryGetValue(kv.Key, out var stat))
								{
									// An entry is dropped only when the server's score is at least
									// the local one; otherwise it stays queued for another post.
									if (stat.topScore <= kv.Value)
									{
										stat.Synchronized = true;
										levelsForSynchronization.Remove(kv.Key);
									}
								}
							}

							inProgress = false;
							synchronizationStatus = "completed";
						});
					}
				);

				// Waits until the callback clears inProgress, so batches never overlap.
				yield return Task.WaitWhile(() => inProgress);

				yield return The.Config.LevelLeaderboardsSynchronizationDelay;
			}
		}

		/// <summary>
		/// Runs once per cache: queues every level and branch level whose stats are unsynchronized,
		/// using subLevel -1 for main levels, and records the scan time for the debug overlay.
		/// </summary>
		private void InitializeCache(GameProgress progress, LevelLeaderboardSynchronizationCache cache)
		{
			if (cache.Initialized)
			{
				return;
			}
			
			var stopwatch = Stopwatch.StartNew();
				
			foreach (City city in Toolbox.GetEnumValues<City>())
			{
				CityData cityDataRaw = progress.GetCityDataRaw(city);
				if (cityDataRaw == null)
				{
					continue;
				}

				for (var levelIndex = 0; levelIndex < cityDataRaw.Levels.Count; levelIndex++)
				{
					var stats = cityDataRaw.Levels[levelIndex];
					if (!stats.Synchronized)
					{
						cache.LevelsToSynchronize[GetLeaderboardId(city, levelIndex, -1)] = stats;
					}

					if (stats.BranchLevels == null)
					{
						continue;
					}

					for (var subLevelIndex = 0; subLevelIndex < stats.BranchLevels.Count; subLevelIndex++)
					{
						LevelStats branchStats = stats.BranchLevels[subLevelIndex];
						if (!branchStats.Synchronized)
						{
							cache.LevelsToSynchronize[GetLeaderboardId(city, levelIndex, subLevelIndex)] = branchStats;
						}
					}
				}
			}

			cache.Initialized = true;
			
			stopwatch.Stop();
			lastCacheInitializationTime = stopwatch.ElapsedMilliseconds;
				
			Logger.Write($"[LevelSynchronization][CacheInitialization]: {stopwatch.ElapsedMilliseconds}ms");
		}

		private static string GetLeaderboardId(City city, int levelIndex, int subLevelIndex)
		{
			return WELRARIOBrainCloudWrapper.BrainCloudLevelLeaderboardsApi.GetLeaderboardId(city, levelIndex, subLevelIndex);
		}

		public void WriteDebugOverlay(Action<string> write)
		{
			LevelLeaderboardSynchronizationCache cache = GetCache(The.Progress);
			var cacheStatus = cache.Initialized ? "initialized" : "not initialized";
			
			write($"Synchronization status: {this.synchronizationStatus}");
			write($"Cache: {cacheStatus}");
			write($"LevelsToSynchronize: {cache.LevelsToSynchronize.Count}");
			write($"LastCacheInitializationTime: {lastCacheInitializationTime}ms");
		}
	}
}

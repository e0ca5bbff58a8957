/*
 * Caches loaded scene trees and animation data by resolved path, so later loads get a clone of the
 * scene or the stored animation object without reading the bundle again. The loading handlers are
 * subscribed per thread through InitializeSceneCacheForCurrentThread. Each entry records the city
 * parsed from its path and its last use; eviction by age or by city reads these two values.
 * mainAssets groups can be preloaded on a background thread while isCachingMainAssets lets other
 * code wait.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Lime;

namespace Match
{
	public static class SceneCache
	{
		static readonly ConcurrentDictionary<string, CachedScene> cachedScenes = new ConcurrentDictionary<string, CachedScene>();
		static readonly ConcurrentDictionary<string, CachedAnimationData> cachedAnimations = new ConcurrentDictionary<string, CachedAnimationData>();
		/// <summary>
		/// Paths being cached on this thread; a nested load of the same path during that work is
		/// left to the normal loader.
		/// </summary>
		static readonly ThreadLocal<HashSet<string>> scenesBeingCached = new ThreadLocal<HashSet<string>>(() => new HashSet<string>());
		static readonly List<IEnumerable<(string, Node)>> mainAssets = new List<IEnumerable<(string, Node)>>();
		static readonly ThreadLocal<bool> initialized = new ThreadLocal<bool>(() => false);
		static volatile bool isCachingMainAssets;

		public static void InitializeSceneCacheForCurrentThread()
		{
			if (!initialized.Value) {
				Node.SceneLoading.Value += OnSceneLoading;
				Node.SceneLoaded.Value += OnSceneLoaded;
				Animation.AnimationData.Loading.Value += OnAnimationDataLoading;
				Animation.AnimationData.Loaded.Value += OnAnimationDataLoaded;
				initialized.Value = true;
			}
		}

		/// <summary>
		/// Returning true means instance came from the cache; false lets the normal loader run. On
		/// a miss the scene is loaded once and stored, and a clone is handed back, so callers never
		/// get the stored tree.
		/// </summary>
		public static bool OnSceneLoading(string path, ref Node instance, bool external, bool ignoreExternals = false)
		{
			var scenePath = Node.ResolveScenePath(path);
			if (scenePath == null) {
				return false;
			}
			CachedScene cachedScene;
			if (cachedScenes.TryGetValue(scenePath, out cachedScene)) {
				instance = cachedScene.GetClone(ignoreExternals);
				return true;
			}
			if (scenesBeingCached.Value.Contains(scenePath)) {
				// Prevent hang up while nested scenes caching
				return false;
			}
			scenesBeingCached.Value.Add(scenePath);
			var scene = Node.CreateFromAssetBundle(path, instance, null, true);
			// The default ignoreExternals of true means scenes referenced from this one are not
			// cached in advance.
			CacheScene(path, () => scene);
			instance = cachedScenes[scenePath].GetClone(ignoreExternals);
			return true;
		}

		public static void OnSceneLoaded(string path, Node instance, bool external)
		{
		}

		/// <summary>
		/// Hands out the stored Data object itself, not a clone, and refreshes its access time. On
		/// a miss the data loads normally, and OnAnimationDataLoaded then caches it.
		/// </summary>
		public static bool OnAnimationDataLoading(string fullPath, ref Animation.AnimationData instance)
		{
			CachedAnimationData cachedData;
			if (!cachedAnimations.TryGetValue(fullPath, out cachedData)) {
				return false;
			}
			instance = cachedData.Data;
			cachedData.Accessed();
			return true;
		}

		public static void OnAnimationDataLoaded(string fullPath, Animation.AnimationData instance)
		{
			CacheAnimation(fullPath, () => instance);
		}

		/// <summary>
		/// The flag is cleared in finally, so waiters stop waiting even if caching throws.
		/// </summary>
		public static async System.Threading.Tasks.Task CacheMainAssetsAsync()
		{
			if (isCachingMainAssets) {
				return;
			}
			isCachingMainAssets = true;
			await System.Threading.Tasks.Task.Run(() => {
				InitializeSceneCacheForCurrentThread();
				try {
					CacheMainAssets(Application.GetAssetBundle());
				} finally {
					isCachingMainAssets = false;
				}
			});
		}

		/// <summary>
		/// Blocks the calling thread and polls every 10 ms; WaitForMainAssetsCachingTask is the
		/// form for Lime tasks.
		/// </summary>
		public static void WaitForMainAssetsCaching()
		{
			while (isCachingMainAssets) {
				Thread.Sleep(10);
			}
		}

		public static IEnumerator<object> WaitForMainAssetsCachingTask()
		{
			yield return Lime.Task.WaitWhile(() => isCachingMainAssets);
		}

		/// <summary>
		/// The given bundle is current only while this runs; afterwards the previous bundle is
		/// restored, if one was initialized. Main assets are cached with their externals.
		/// </summary>
		public static void CacheMainAssets(AssetBundle customAssetBundle = null)
		{
			AssetBundle oldBundle = null;
			try {
				if (customAssetBundle != null) {
					oldBundle = AssetBundle.Initialized ? AssetBundle.Current : null;
					AssetBundle.SetCurrent(customAssetBundle, false);
				}
				foreach (var assetsGroup in mainAssets) {
					foreach (var asset in assetsGroup) {
						CacheScene(asset.Item1, () => Node.CreateFromAssetBundle(asset.Item1, asset.Item2, null, true), false);
					}
				}
			} finally {
				if (oldBundle != null) {
					AssetBundle.SetCurrent(oldBundle, false);
				}
			}
		}

		/// <summary>
		/// GetOrAdd may run the factory more than once under contention but keeps a single entry.
		/// When the first lookup misses, the .ant data of every animation in the tree that has a
		/// ContentsPath is cached from the current bundle. A hit only refreshes the access time.
		/// </summary>
		private static void CacheScene(string path, Func<Node> getCachedRoot, bool ignoreExternals = true)
		{
			string fullPath = Node.ResolveScenePath(path);
			if (!cachedScenes.TryGetValue(fullPath, out var cachedScene)) {
				cachedScene = cachedScenes.GetOrAdd(fullPath, key => new CachedScene(fullPath, getCachedRoot()));
				foreach (Node n in cachedScene.Root.SameAndDescendants()) {
					foreach (Animation anim in n.Animations) {
						if (string.IsNullOrEmpty(anim.ContentsPath)) {
							continue;
						}
						string fullAnimationPath = $"{Animation.FixAntPath(anim.ContentsPath)}.ant";
						CacheAnimation(fullAnimationPath, () => LegacySerialization.ReadObject<Animation.AnimationData>(fullAnimationPath, AssetBundle.Current.OpenFile(fullAnimationPath)));
					}
				}
				if (!ignoreExternals) {
					CacheExternalScenes(cachedScene.Root);
				}
			} else {
				cachedScene.Accessed();
			}

			// Descends only until it finds a node with a ContentsPath. That scene is cached as its
			// own entry, and that call searches it for deeper externals.
			void CacheExternalScenes(Node node)
			{
				if (string.IsNullOrEmpty(node.ContentsPath)) {
					foreach (Node child in node.Nodes) {
						CacheExternalScenes(child);
					}
				} else {
					var scenePath = Node.ResolveScenePath(node.ContentsPath);
					if (!string.IsNullOrEmpty(scenePath)) {
						CacheScene(node.ContentsPath, () => Node.CreateFromAssetBundle(node.ContentsPath, null, null, true), false);
					}
				}
			}
		}

		static void CacheAnimation(string fullPath, Func<Animation.AnimationData> getCachedRoot)
		{
			if (!cachedAnimations.TryGetValue(fullPath, out var data)) {
				cachedAnimations.GetOrAdd(fullPath, key => new CachedAnimationData(fullPath, getCachedRoot()));
			} else {
				data.Accessed();
			}
		}

		/// <summary>
		/// Removes entries unused for more than StalingTime. Example: an entry last read 16 minutes
		/// ago is removed, while one read 14 minutes ago stays. Keys are gathered first and removed
		/// afterwards.
		/// </summary>
		public static void RemoveStaleAssets()
		{
			var now = DateTime.UtcNow;

			var scenesToRemove = new List<string>();
			foreach (var kvp in cachedScenes) {
				CachedScene cachedScene = kvp.Value;
				if (now - cachedScene.LastAccess > CachedData.StalingTime) {
					scenesToRemove.Add(kvp.Key);
				}
			}
			RemoveScenes(scenesToRemove);

			var animationsToRemove = new List<string>();
			foreach (var kvp in cachedAnimations) {
				CachedAnimationData cachedAnimationData = kvp.Value;
				if (now - cachedAnimationData.LastAccess > CachedData.StalingTime) {
					animationsToRemove.Add(kvp.Key);
				}
			}
			RemoveAnimationData(animationsToRemove);
		}

		/// <summary>
		/// Keeps entries whose path yields no city, meaning paths outside Game/Levels/, as well as
		/// the entries of exceptCity.
		/// </summary>
		public static void RemoveCityAssets(City exceptCity)
		{
			var scenesToRemove = new List<string>();
			foreach (KeyValuePair<string, CachedScene> kvp in cachedScenes) {
				if (kvp.Value.City.HasValue && kvp.Value.City != exceptCity) {
					scenesToRemove.Add(kvp.Key);
				}
			}
			RemoveScenes(scenesToRemove);

			var animationsToRemove = new List<string>();
			foreach (KeyValuePair<string, CachedAnimationData> kvp in cachedAnimations) {
				if (kvp.Value.City.HasValue && kvp.Value.City != exceptCity) {
					animationsToRemove.Add(kvp.Key);
				}
			}
			RemoveAnimationData(animationsToRemove);
		}

		public static void RemoveScenes(IEnumerable<string> scenes)
		{
			var scenesToDispose = new List<CachedScene>();
			foreach (string path in scenes) {
				if (cachedScenes.TryRemove(path, out var scene)) {
					scenesToDispose.Add(scene);
				}
			}
			// Dispose of scenes outside the cachedScenes.Enumerator enumeration as it leads to internal BuildModificationHashCode accesses.
			foreach (CachedScene s in scenesToDispose) {
				s.Dispose();
			}
		}

		public static void RemoveAnimationData(IEnumerable<string> animations)
		{
			foreach (string fullPath in animations) {
				cachedAnimations.TryRemove(fullPath, out _);
			}
		}

		/// <summary>
		/// Resets the font on every descendant of each cached root, so clones made later carry the
		/// new font.
		/// </summary>
		public static void RefreshFonts()
		{
			Application.OverrideLithosProNormalFont();

			foreach (CachedScene scene in cachedScenes.Values) {
				foreach (Node node in scene.Root.Descendants) {
					node.ResetFont();
				}
			}
		}

		abstract class CachedData
		{
			public City? City { get; }

			public DateTime LastAccess { get; private set; } = DateTime.UtcNow;

			protected CachedData(string path)
			{
				City = GetCityFromPath(path);
			}

			public void Accessed()
			{
				LastAccess = DateTime.UtcNow;
			}

			/// <summary>
			/// Reads the first folder after Game/Levels/. SydneyNew and TokyoNew map to Sydney and
			/// Tokyo, a name that parses as a City maps to that city, any other folder gives
			/// MutableCity, and a path outside Game/Levels/ gives null.
			/// </summary>
			private static City? GetCityFromPath(string path)
			{
				var match = cityMatcher.Match(path);
				if (match.Success) {
					if (match.Groups[1].Value == "SydneyNew") {
						return Match.City.Sydney;
					}
					if (match.Groups[1].Value == "TokyoNew") {
						return Match.City.Tokyo;
					}
					if (Enum.TryParse<City>(match.Groups[1].Value, out City city)) {
						return city;
					}
					return Match.City.MutableCity;
				}
				return null;
			}

			static readonly Regex cityMatcher = new Regex("^Game/Levels/(.*?)/", RegexOptions.Compiled);

			public static readonly TimeSpan StalingTime = TimeSpan.FromMinutes(15);
		}

		class CachedScene : CachedData
		{
			public Node Root { get; }

			public CachedScene(string path, Node root) : base(path)
			{
				Root = root;
			}

			/// <summary>
			/// Each call makes a new clone, so changes to a clone leave the cached tree untouched.
			/// Externals are loaded into the clone unless ignored, and the access time is
			/// refreshed.
			/// </summary>
			public Node GetClone(bool ignoreExternals)
			{
				Node clone = Root.Clone();
				if (!ignoreExternals) {
					clone.LoadExternalScenes();
				}
				Accessed();
				return clone;
			}

			public void Dispose()
			{
				Root.UnlinkAndDispose();
			}
		}

		class CachedAnimationData : CachedData
		{
			public Animation.AnimationData Data { get; }

			public CachedAnimationData(string path, Animation.AnimationData data) : base(path)
			{
				Data = data;
			}
		}

	}
}

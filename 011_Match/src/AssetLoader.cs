/*
 * Loads a typed asset from a path, either on the calling thread or on the shared worker pool. Its
 * state is kept in two volatile flags that the main thread polls through wait predicates. The
 * static LoadAsync checks every path, marks the valid loaders as loading, and hands one work item
 * to the pool that runs each loader's LoadSyncInternal in turn. The generic subclass reads the
 * asset, stores it in an AssetResult and sets isLoaded. A failure is recorded on the loader and
 * also sets isLoaded, so waiters end and the Asset getter then throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Yuzu;
using Lime;

namespace Match
{
	public abstract class AssetLoader
	{
		/// <summary>
		/// Seconds each pooled batch sleeps before loading; zero or less means no delay.
		/// </summary>
		public static int CheatLoadingDelay = 0;
		
		/// <summary>
		/// Both flags are written on pool threads and read by polling predicates on other threads,
		/// hence volatile; isLoaded also turns true on failure.
		/// </summary>
		protected volatile bool isLoaded;
		protected volatile bool isLoading;
		
		public static readonly AssetLoaderThreadPool ThreadPool = new AssetLoaderThreadPool("AssetLoaderPool");
		/// <summary>
		/// One serializer per thread, built on first use, so concurrent loads on pool workers share
		/// no Persistence instance.
		/// </summary>
		protected static readonly ThreadLocal<Persistence> persistence = new ThreadLocal<Persistence>(() => {
			var opt = new CommonOptions {
				TagMode = TagMode.Aliases,
				AllowEmptyTypes = true,
				CheckForEmptyCollections = true,
				AllowUnknownFields = true,
			};
			var jsonOpts = new Yuzu.Json.JsonSerializeOptions {
				ArrayLengthPrefix = false,
				Indent = "\t",
				FieldSeparator = "\n",
				SaveClass = Yuzu.Json.JsonSaveClass.None,
				Unordered = true,
				MaxOnelineFields = 8,
				BOM = true,
				EnumAsString = true,
			};
			return new Persistence(opt, jsonOpts);
		});

		/// <summary>
		/// Numbers each batch so its start and finish log lines can be matched; it is incremented
		/// atomically because callers may be on several threads.
		/// </summary>
		private static int loadAsyncCallsCounter = 0;

		public AssetLoader(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public bool IsLoaded => isLoaded;

		public bool IsLoading => isLoading;

		public Exception Exception { get; protected set; }

		/// <summary>
		/// When true, FailLoadAsset rethrows the failure after recording it; the pool batch catches
		/// such non-fatal exceptions so the remaining loaders still run.
		/// </summary>
		public bool ThrowOnFailure = true;


		/// <summary>
		/// Loads asset asynchronously if it's not loaded. Doesn't create another request, if it's already in the progress.
		/// </summary>
		public WaitPredicate LoadAsync()
		{
			// A load already running is not started again; the predicate only waits for its flag.
			if (IsLoading) {
				return Task.WaitWhile(() => !IsLoaded);
			}
			if (!IsLoaded) {
				return LoadAsync(this);
			}
			return TaskExtensions.CompletedPredicate;
		}

		public static WaitPredicate LoadAsync(params AssetLoader[] assets)
		{
			var assetsToLoadCount = assets.Length;
			for (int i = 0; i < assets.Length; ++i) {
				var asset = assets[i];
				// An invalid path fails that loader at once, and its slot in the passed array is
				// set to null so the later loops and the wait skip it. With ThrowOnFailure set,
				// the exception leaves this method from here.
				if (!asset.CheckPathValid()) {
					AssetLoaderException exception = new AssetLoaderException($"Asset '{asset.Path}' is not found");
					asset.FailLoadAsset(exception);
					assets[i] = null;
					assetsToLoadCount--;
					continue;
				}
			}
			// Flags are set before the work is queued, so an instance LoadAsync call made
			// meanwhile sees IsLoading and does not queue the loader again.
			for (int i = 0; i < assets.Length; ++i) {
				if (assets[i] != null) {
					assets[i].isLoading = true;
					assets[i].isLoaded = false;
				}
			}
			if (assetsToLoadCount == 0) {
				return TaskExtensions.CompletedPredicate;
			}
			var localCallCounter = Interlocked.Increment(ref loadAsyncCallsCounter);
			Logger.Info($"AssetLoader async call to LoadAsync start: {localCallCounter}\n" +
				$"{string.Join('\n', assets.Where(a => a != null).Select(a => a.Path))}");
			// All loaders of one call load one after another inside a single work item, under the
			// asset bundle current at the time of this call.
			ThreadPool.EnqueueAssetsSafeWork(() => {
				if (CheatLoadingDelay > 0) {
					Thread.Sleep(CheatLoadingDelay * 1000);
				}
				for (int i = 0; i < assets.Length; ++i) {
					try {
						assets[i]?.LoadSyncInternal();
					} catch (Exception e) {
						// The failure is already recorded on the asset; keep loading the rest.
						Toolbox.RethrowIfFatalException(e);
					}
				}
				Logger.Info($"AssetLoader async call to LoadAsync finish: {localCallCounter}\n" +
					$"{string.Join('\n', assets.Where(a => a != null).Select(a => a.Path))}");
			});
			// Ends when every remaining loader is loaded or failed; with three assets where one
			// path was invalid, only the other two are polled.
			return Task.WaitWhile(() => !assets.All(a => a == null || a.IsLoaded));
		}

		/// <summary>
		/// Waits for asset to be loaded. If asset is not loaded and async loading isn't in progress - it will wait forever.
		/// </summary>
		public WaitPredicate WaitLoaded()
		{
			return Task.WaitWhile(() => !IsLoaded);
		}

		public IEnumerator<object> WaitLoadedTask()
		{
			while (!IsLoaded) {
				yield return null;
			}
		}

		/// <summary>
		/// Fatal exceptions are rethrown before any state changes; otherwise the loader counts as
		/// loaded with Exception set, which Asset reports on access.
		/// </summary>
		protected void FailLoadAsset(Exception e)
		{
			Logger.Error($"[{GetType()}] Failed to load asset at path {Path}");
			Toolbox.RethrowIfFatalException(e);
			Exception = e;
			isLoaded = true;
			isLoading = false;
			if (ThrowOnFailure) {
				ExceptionDispatchInfo.Throw(Exception);
			}
		}

		protected abstract void LoadSyncInternal();

		public abstract bool CheckPathValid();
	}

	public class AssetLoader<T> : AssetLoader
	{
		/// <summary>
		/// Holds the loaded value and refuses to hand it out while the loader is unloaded or
		/// failed; callers can receive it through the out-parameter constructors before loading
		/// starts.
		/// </summary>
		public class AssetResult
		{
			AssetLoader<T> loader;
			T asset;

			public T Asset
			{
				get {
					if (!loader.IsLoaded) {
						throw new AssetLoaderException("Attempt to get asset from loader that is not yet loaded");
					}
					if (loader.Exception != null) {
						throw new AssetLoaderException("Attempt to get asset from loader that failed with exception", loader.Exception);
					}
					return asset;
				}
			}

			public AssetResult(AssetLoader<T> loader)
			{
				this.loader = loader;
			}

			public void OnLoaded(T asset)
			{
				this.asset = asset;
			}
		}

		protected AssetResult assetResult;
		protected readonly object disposeLock = new object();

		public AssetLoader(string path) : base(path)
		{
			assetResult = new AssetResult(this);
		}

		public AssetLoader(string path, out AssetResult result) : this(path)
		{
			result = assetResult;
		}

		public T Asset => assetResult.Asset;

		/// <summary>
		/// Loads asset synchronously if it's not loaded. Asynchronous loading task holder should check loading state before using `Asset`.
		/// </summary>
		public T LoadSync()
		{
			if (!IsLoaded) {
				LoadSyncInternal();
			}
			// Throws AssetLoaderException if the load failed, whether the failure came from this
			// call or an earlier one.
			return assetResult.Asset;
		}

		public WaitPredicate LoadAsync(out AssetResult result)
		{
			result = assetResult;
			return LoadAsync();
		}

		/// <summary>
		/// Loads asset asynchronously. If the waiting task is interrupted, the asset is passed to the callback once loaded.
		/// </summary>
		public IEnumerator<object> LoadAsyncTask(Action<T> onFailure)
		{
			if (IsLoaded) {
				yield break;
			}
			// If this coroutine is dropped before LoadAsync's wait finishes, the finally block
			// starts a world task that waits for the load and then passes the asset to onFailure,
			// so a loaded asset still reaches the callback; Advance(0f) gives that task its first
			// step at once.
			bool completed = false;
			try {
				yield return LoadAsync();
				completed = true;
			} finally {
				if (!completed) {
					The.World.Tasks.Add(WaitLoadedAndRelease, null).Advance(0f);
				}
			}
			IEnumerator<object> WaitLoadedAndRelease()
			{
				yield return Task.WaitWhile(() => !IsLoaded);
				onFailure(Asset);
			}
		}

		
		protected virtual void BeginLoadAsset()
		{
			// Reads from the current asset bundle with this thread's Persistence; overrides load
			// differently but end with EndLoadAsset.
			T asset = persistence.Value.ReadFromCurrentBundle<T>(Path);
			EndLoadAsset(ref asset);
		}
		
		protected void EndLoadAsset(ref T asset)
		{
			// Holding disposeLock makes the result hand-off and the flag changes one step with
			// respect to other holders of the same lock.
			lock (disposeLock) {
				// A loader disposed while loading (no result left) lets go of what arrives.
				if (assetResult == null) {
					DisposeAfterLoad(ref asset);
				} else {
					assetResult.OnLoaded(asset);
				}
				// Flags change last, so a poller that sees isLoaded finds the result already
				// stored.
				isLoaded = true;
				isLoading = false;
			}
		}

		/// <summary>
		/// Default release for an asset with no result to go to: dispose it if it is IDisposable,
		/// otherwise drop it.
		/// </summary>
		protected virtual void DisposeAfterLoad(ref T asset) => (asset as IDisposable)?.Dispose();

		protected sealed override void LoadSyncInternal()
		{
			// Sets isLoading here as well because LoadSync calls this directly, without the static
			// LoadAsync.
			isLoading = true;
			try {
				BeginLoadAsset();
			} catch (Exception e) {
				FailLoadAsset(e);
			}
		}

		public override bool CheckPathValid()
		{
			// Checked against whichever bundle is current on the calling thread.
			return AssetBundle.Current.FileExists(Path);
		}
	}

	public class AssetLoaderException : Exception
	{
		public AssetLoaderException(string message, Exception inner = null) : base(message, inner)
		{
		}
	}
}

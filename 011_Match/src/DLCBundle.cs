/*
 * Manages one downloadable content bundle from lookup to use. It finds the bundle shipped with the
 * app or already stored, and downloads it into a temporary folder, first trying a patch against
 * the newest stored version and then the whole file. It validates the result, moves it into
 * permanent storage, and opens and attaches it to Application.Bundle. Downloader callbacks clear
 * fd, then hand patching or moving to Task.Run workers that share the installed, installing and
 * partiallyDownloaded flags. Init must run before anything else, and the constructor calls it;
 * bundleLock serialises open, attach and detach.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;
using Match.Testing;
using AssetBundle = Lime.AssetBundle;

namespace Match
{
	[DebuggerDisplay("{Name}_v{Version}")]
	public class DLCBundle
	{
		/// <summary>
		/// Read by GetNetStoragePath only when both UseCustomLocalServer and UseLocalServer are
		/// true.
		/// </summary>
		public static string CustomBundleFolder;
		public static bool UseCustomLocalServer;
		public static bool UseLocalServer;
		/// <summary>
		/// Invoked through Application.InvokeOnMainThread when a download is cancelled or fails,
		/// and after a patch or move step finishes.
		/// </summary>
		public FileDownloader.DownloadCallback DownloadCompletionCallback;
		/// <summary>
		/// -1 means progress is unknown; Progress clamps it to 0 and ProgressKnown reports it as
		/// unknown.
		/// </summary>
		private int progress = -1;
		/// <summary>
		/// Holds the bare name for a built-in bundle and MakeId(name, version) otherwise, so file
		/// names differ between the two cases.
		/// </summary>
		private string id;
		private readonly object bundleLock = new object();
		private bool builtIn;
		private bool installed;
		private bool installing;
		private bool partiallyDownloaded;
		/// <summary>
		/// Non-null while a patch or full download is in flight; completion handlers null it first
		/// so StartDownload can start a follow-up download.
		/// </summary>
		private FileDownloader fd;
		private AssetBundle bundle;
		private bool backgroundDownload;
		private Func<bool> isAllowedToDeleteAsObsolete;

		public static event BundleAttachedDelegate BundleAttached;

		/// <summary>
		/// Recomputes where the bundle lives and resets progress and the cached bundle; fd,
		/// installing and the download result flags are left untouched.
		/// </summary>
		public void Init(string name, int version, int size = 0, bool knownBundle = true)
		{
			Name = name;
			Size = size;
			Version = version;
			id = name;
			KnownBundle = knownBundle;

			var dlcAssemblyName = GetPlatformResourcesAssembly();

			// GetPlatformResourcesAssembly returns null, so this takes the file check with the
			// bare name, e.g. "city" gives "city.iOS".
			if (string.IsNullOrEmpty(dlcAssemblyName)) {
				var builtInPath = GetFileName();
				builtIn = File.Exists(builtInPath);
			} else {
				builtIn = CheckAssemblyResource(dlcAssemblyName + "." + GetFileName(), dlcAssemblyName);
			}

			if (builtIn) {
				installed = true;
				return;
			}

			// Not built in, so the id gains the version, e.g. "city" v3 becomes "city_v3" and the
			// stored file "city_v3.iOS".
			id = MakeId(name, version);
			var path = GetLocalStoragePath() + GetFileName();
			installed = File.Exists(path);
			// An already stored bundle gets the skip-backup attribute if it lacks it.
			if (installed && !Toolbox.GetSkipBackupAttribute(path)) {
				Toolbox.SetSkipBackupAttribute(path, true);
			}

			// A leftover file in the temporary folder only marks the bundle as partial; progress
			// stays unknown.
			partiallyDownloaded = File.Exists($"{GetTemporaryLocalStoragePath()}{GetFileName()}");

			progress = -1;

			bundle = null;
		}

		public void StartDownload(bool backgroundDownload = false, bool tryPatch = true)
		{
			// Returns true once a patch downloader exists, before the patch is known to exist;
			// DownloadPatchFinished decides what follows.
			bool TryPatch(string tempDir)
			{
				// Cannot patch without config, it defines if patches are supported
				if (The.Config == null) {
					Logger.Info("[Patches] Config not loaded, skip patching");
					Crashlytics.RecordException(
						new ConfigNotLoadedWhenTryingToDownloadAPatchException(Name)
					);
					return false;
				}

				// Support disabling patches in config without deploying new app version
				if (!The.Config.PatchesEnabled) {
					Logger.Info("[Patches] Patches disabled in config, skip patching");
					return false;
				}

				// Patches apply to specific bundle version. We can patch only if we have previous version of the bundle already downloaded
				if (!DLCBundles.GetBundleInDirectory(GetLocalStoragePath()).TryGetValue(Name, out var bundleFiles)) {
					Logger.Info($"No previous versions found for bundle '{Name}', skip patching");
					return false;
				}

				// We have previous versions of the same bundle downloaded, choose the latest
				var latestBundle = bundleFiles.OrderBy(e => e.Version).Last();

				var patchFileName = $"{Name}_v{latestBundle.Version}_to_v{Version}.{GetPlatformSuffix()}";
				Logger.Info($"Detected previous bundle '{Name} with version {latestBundle.Version}', trying to get patch '{patchFileName}'");
				fd = new FileDownloader(
					GetNetStoragePath() + patchFileName,
					tempDir + patchFileName,
					true,
					result => DownloadPatchFinished(latestBundle.File, patchFileName, result)
				);

				return true;
			}

			if (Application.ShowBundleAttachmentAlerts) {
				Logger.Debug("Starting to downloading bundle ({0}) from {1}", GetFileName(), GetNetStoragePath() + GetFileName());
			}

			// Calls made while installed, installing or already downloading are ignored, so one
			// bundle never runs two downloads.
			if (!installed && !installing && (fd == null)) {
				this.backgroundDownload = backgroundDownload;
				// Clears the outcome of any earlier attempt before starting a new one.
				DownloadFail = DownloadCancelling = DownloadCancelled = false;

				var tempDir = GetTemporaryLocalStoragePath();
				Directory.CreateDirectory(tempDir);

				if (tryPatch && TryPatch(tempDir)) return;

				fd = new FileDownloader(
					GetNetStoragePath() + GetFileName(),
					tempDir + GetFileName(),
					true,
					DownloadFinished
				);
			}
		}

		/// <summary>
		/// Only requests cancellation; the completion handler turns DownloadCancelling into
		/// DownloadCancelled, and repeated calls do not cancel twice.
		/// </summary>
		public void StopDownload()
		{
			Logger.Debug("Stopped downloading bundle ({0})", GetFileName());

			if ((fd != null) && !DownloadCancelling) {
				DownloadCancelling = true;
				fd.Cancel();
			}
		}

		/// <summary>
		/// Creates a new PackedAssetBundle on each call; returns null when not installed or when
		/// the stored file proved corrupt.
		/// </summary>
		public AssetBundle Open()
		{
			if (installed) {
				if (builtIn) {
					string assemblyName = GetPlatformResourcesAssembly();
					if (string.IsNullOrEmpty(assemblyName)) {
						return new PackedAssetBundle(GetFileName());
					} else {
						return new PackedAssetBundle(assemblyName + "." + GetFileName(), assemblyName);
					}
				} else {
					string filePath = GetLocalStoragePath() + GetFileName();
					try {
						return new PackedAssetBundle(filePath);
					} catch (Exception e) {
						Logger.Error($"Bundle '{filePath}' open failed, checking for corruption");
						Toolbox.RethrowIfFatalException(e);

						// Corruption is checked only after a failed open, so healthy bundles avoid
						// the slow validation.
						if (!PackedAssetBundle.IsBundleCorrupt(filePath)) {
							// Exception NOT caused by bundle corruption, reproduce as is
							throw;
						}

						// Cleanup corrupted bundle to attempt to download it again
						Crashlytics.RecordException(new BundleCorruptedException(Id, e));
						// Deleting clears installed and sets DownloadFail, so the caller gets null
						// and a later StartDownload fetches the bundle again.
						DeleteDownloadedContent();
						DownloadFail = true;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Coroutine form of Attach; result starts false so every early exit reports failure.
		/// </summary>
		public IEnumerator<object> AttachTask(TaskResult<bool> result, bool waitAttachLock = false)
		{
			result.Value = false;

			if (!installed) {
				yield break;
			}

			if (DebugData.TryGetInstance(out var data) && data.DisabledBundles.Contains(Id)) {
				Logger.Info("Bundle attach blocked, " + Name + " was marked as disabled");
				yield break;
			}

			// Unlocked fast path; the check is repeated after the lock is taken because another
			// attach may finish meanwhile.
			if (Attached) {
				result.Value = true;
				yield break;
			}

			// Polls the lock once per step instead of blocking the thread running the coroutine.
			while (!Monitor.TryEnter(bundleLock)) {
				yield return null;
			}

			try {
				if (Attached) {
					result.Value = true;
					yield break;
				}

				if (bundle == null) {
					// Opening reads the file, so it runs on the asset loader pool while the
					// coroutine waits.
					yield return AssetLoader.ThreadPool.EnqueueWorkAndWait(() => bundle = Open());

					if (bundle == null) {
						yield break;
					}
				}

				// The lock-waiting path reports success unconditionally once its task completes.
				if (waitAttachLock) {
					yield return Application.Bundle.WaitAttachLockAndAttachTask(bundle);
					result.Value = true;
				} else {
					result.Value = Application.Bundle.Attach(bundle);
				}

				// BundleAttached fires only for the call that actually attached the bundle.
				if (result.Value) {
					BundleAttached?.Invoke(this);
				}
			} finally {
				Monitor.Exit(bundleLock);
			}
		}

		[Obsolete("Use only if you 100% need to block current thread while bundle is attaching, prefer using AttachTask")]
		public bool Attach()
		{
			if (!installed) {
				return false;
			}

			if (DebugData.TryGetInstance(out var data) && data.DisabledBundles.Contains(Id)) {
				Logger.Info("Bundle attach blocked, " + Name + " was marked as disabled");
				return false;
			}

			if (IsAttached()) {
				// Avoid locking in most cases, but still have some lock checks in rare cases
				// when a lot of bundles are attaching in parallel for some reason
				return true;
			}

			lock (bundleLock) {
				if (IsAttached()) {
					return true;
				}

				if (bundle == null) {
					bundle = Open();
					if (bundle == null) {
						return false;
					}
				}

				var attached = Application.Bundle.Attach(bundle);
				
				if (attached) {
					BundleAttached?.Invoke(this);
				}

				return attached;
			}
		}

		public bool IsAttached()
		{
			// Only the object cached in bundle counts; another PackedAssetBundle on the same file
			// does not.
			return (bundle != null) && Application.Bundle.Contains(bundle);
		}

		/// <summary>
		/// Disposes and forgets the cached bundle, so the next attach reopens the file through
		/// Open.
		/// </summary>
		public void Detach()
		{
			if (bundle == null) {
				return;
			}

			lock (bundleLock) {
				if (bundle == null) {
					return;
				}

				Application.Bundle.Detach(bundle);
				bundle.Dispose();
				bundle = null;
			}
		}

		public void DeletePreviousVersions()
		{
			// Version 3 deletes ids v0, v1 and v2; Version 0 deletes nothing.
			for (var i = 0; i < Version; i++) {
				DeleteUnusedContent(MakeId(Name, i));
			}
		}

		/// <summary>
		/// Removes a given id from both permanent and temporary storage; missing files are skipped.
		/// </summary>
		public static void DeleteUnusedContent(string id)
		{
			var path = GetLocalStoragePath() + id + "." + GetPlatformSuffix();
			if (File.Exists(path)) {
				File.Delete(path);
			}

			path = GetTemporaryLocalStoragePath() + id + "." + GetPlatformSuffix();
			if (File.Exists(path)) {
				File.Delete(path);
			}
		}

		/// <summary>
		/// Does nothing unless installed; a built-in bundle switches to its versioned id and stops
		/// counting as built in, so a later download stores it under that id.
		/// </summary>
		public void Delete()
		{
			if (Installed) {
				DeleteDownloadedContent();
				if (builtIn) {
					id = MakeId(Name, Version);
					builtIn = false;
				}
			}
		}

		public string GetFileName()
		{
			return id + "." + GetPlatformSuffix();
		}
		
		public string GetFilePath()
		{
			return GetLocalStoragePath() + id + "." + GetPlatformSuffix();
		}

		/// <summary>
		/// Runs when a full download ends; the bundle is installed only after MoveDownloadedBundle
		/// succeeds.
		/// </summary>
		private void DownloadFinished(DownloadResult result)
		{
			var canceled = result.Canceled;
			var e = result.Exception;
			var httpStatus = result.HttpStatusCode;
			
			Logger.Debug("Finished downloading bundle ({0}) with status: {1}",
			             GetFileName(), httpStatus);

			fd = null;
			// A cancel requested by StopDownload wins over any error, and a cancelled download
			// never counts as failed.
			DownloadCancelled = canceled || DownloadCancelling;
			DownloadFail = !DownloadCancelled && e != null;
			DownloadCancelling = false;

			if (DownloadFail) {
				// NotFoundOnServer changes only on failure, so an earlier 404 stays set after a
				// cancel.
				NotFoundOnServer = httpStatus == HttpStatusCode.NotFound;
				progress = -1;
			}

			if (DownloadCancelled || e != null) {
				Application.InvokeOnMainThread(() => DownloadCompletionCallback?.Invoke(result));
			} else {
				// On success the move runs on a worker task; the completion callback is raised
				// only after the move.
				Application.InvokeOnMainThread(() => {
					DLCDataHelper.RefreshLastAttachmentDate(Name);
					Task.Run(() => MoveDownloadedBundle(result));
				});
			}
		}

		/// <summary>
		/// Outcomes in order: no connection fails, a cancel stops, a finished patch is applied, and
		/// anything else falls back to a full download.
		/// </summary>
		private void DownloadPatchFinished(string latestBundleFile, string patchFileName, DownloadResult result)
		{
			var canceled = result.Canceled;
			var e = result.Exception;
			var httpStatus = result.HttpStatusCode;
			Logger.Info($"Finished downloading bundle patch {patchFileName} with status: {httpStatus}");

			fd = null;

			// Download error handling, prevent endless patch downloads by checking connection
			if (result.NoInternetConnection && !NetworkMonitor.Instance.IsAvailable) {
				// Self fix lying handle redirections, if no connecton we totally failed
				DownloadCancelled = false;
				DownloadFail = true;
				DownloadCancelling = false;
				NotFoundOnServer = false;
				Application.InvokeOnMainThread(() => DownloadCompletionCallback?.Invoke(result));
				return;
			}

			if (canceled || DownloadCancelling) {
				DownloadCancelled = true;
				DownloadFail = false;
				DownloadCancelling = false;
				NotFoundOnServer = false;
				Application.InvokeOnMainThread(() => DownloadCompletionCallback?.Invoke(result));
				return;
			}

			// Start patching asynchronously
			if (result.DownloadStatus == FileDownloader.DownloadStatus.Finished) {
				Task.Run(() => PatchBundle(latestBundleFile, patchFileName, result));
				return;
			}

			// Failed to download a patch, fallback to downloading the whole bundle
			if (httpStatus != HttpStatusCode.NotFound) {
				Crashlytics.RecordException(
					new PatchDownloadFailedException($"Failed to download patch '{patchFileName}' for '{id}'. Retrying download entire bundle", e)
				);
			}

			// tryPatch false keeps the fallback from requesting the patch again; fd is already
			// null, so StartDownload's guard passes.
			StartDownload(backgroundDownload, tryPatch: false);
		}

		/// <summary>
		/// installing stays true while patching, so Downloading is true and Progress shows 100
		/// during the work.
		/// </summary>
		private void PatchBundle(string latestBundleFile, string patchFileName, DownloadResult result)
		{
			installing = true;

			var bundleFileName = GetFileName();
			var patchPath = GetTemporaryLocalStoragePath() + patchFileName;
			var dstPath = GetLocalStoragePath() + bundleFileName;

			installed = TryPatchBundle();

			installing = false;
			partiallyDownloaded = false;

			if (installed) {
				Application.InvokeOnMainThread(() => DownloadCompletionCallback?.Invoke(result));
			} else {
				// Unlike a failed full download, a failed patch retries with the whole bundle
				// instead of reporting failure.
				Logger.Info("Patching failed, retrying download actual bundle for " + id);
				StartDownload(backgroundDownload, tryPatch: false);
			}

			// Validates base and patch, patches a copy in the patching folder, validates the
			// result, then moves it into permanent storage.
			bool TryPatchBundle()
			{
				// Ensure original bundle is not corrupted before attempting to patch
				if (PackedAssetBundle.IsBundleCorrupt(latestBundleFile)) {
					// Deleting the corrupt base means the full-download fallback will not try to
					// patch from it again.
					File.Delete(latestBundleFile);
					File.Delete(patchPath);
					Crashlytics.RecordException(
						new FailedToPatchBundleException($"Checksum validation failed for latest bundle {Path.GetFileName(latestBundleFile)}")
					);
					return false;
				}

				// Ensure patch is not corrupted as well
				if (PackedAssetBundle.IsBundleCorrupt(patchPath)) {
					File.Delete(patchPath);
					Crashlytics.RecordException(
						new FailedToPatchBundleException($"Checksum validation failed for bundle patch {patchFileName}")
					);
					return false;
				}

				// The copy keeps the old version's file name until it is moved to the new name at
				// dstPath.
				var tempPatchedBundlePath = Path.Combine(GetPatchingStoragePath(), Path.GetFileName(latestBundleFile));
				try {
					// Clone original bundle, we want to preserve it, because patch applies to original bundle
					Directory.CreateDirectory(GetPatchingStoragePath());
					File.Copy(latestBundleFile, tempPatchedBundlePath, overwrite: true);

					using (var clonedOriginalBundle = new PackedAssetBundle(tempPatchedBundlePath, AssetBundleFlags.Writable))
					using (var bundlePatch = new PackedAssetBundle(patchPath))
						clonedOriginalBundle.ApplyPatch(bundlePatch);

					// Validate bundle before applying to ensure we didn't corrupt it with patch. Slow but safest way of testing.
					if (PackedAssetBundle.IsBundleCorrupt(tempPatchedBundlePath)) {
						Crashlytics.RecordException(
							new FailedToPatchBundleException($"Checksum validation after applying a patch {patchFileName} failed")
						);
						File.Delete(tempPatchedBundlePath);
						File.Delete(patchPath);
						return false;
					}

					// Everything is valid, move patched temp bundle path to the actual path
					File.Move(tempPatchedBundlePath, dstPath);
					Toolbox.SetSkipBackupAttribute(dstPath, true);
					Logger.Info("Successfully installed bundle " + id + " using path " + patchFileName);
					return true;
				} catch (Exception e) {
					Crashlytics.RecordException(
						new FailedToPatchBundleException($"Error while patching bundle {patchFileName}", e)
					);
					File.Delete(tempPatchedBundlePath);
					File.Delete(patchPath);
					return false;
				}
			}
		}

		// We cannot rely on MD5 checksum validation because we cannot
		// download the whole bundle at once. Partially downloaded bundles
		// expect to be resumed at next app start, but MD5 validation
		// would raise errors as soon next parts of the bundle are downloaded.
		private void MoveDownloadedBundle(DownloadResult result)
		{
			installing = true;
			var bundleFileName = GetFileName();
			var srcPath = GetTemporaryLocalStoragePath() + bundleFileName;
			var dstPath = GetLocalStoragePath() + bundleFileName;
			Exception exception = null;
			try {
				// Corrupt files are deleted and turned into an exception so the single catch
				// handles every failure.
				if (PackedAssetBundle.IsBundleCorrupt(srcPath)) {
					File.Delete(srcPath);
					partiallyDownloaded = false;
					DownloadFail = true;
					throw new Exception("Checksum validation failed for bundle " + bundleFileName);
				}

				Directory.CreateDirectory(GetLocalStoragePath());
				File.Move(srcPath, dstPath);
				Toolbox.SetSkipBackupAttribute(dstPath, true);
			} catch (Exception e) {
				Logger.Error("Failed to move downloaded bundle '" + bundleFileName + "', " + e.Message);
				Toolbox.RethrowIfFatalException(e);
				exception = e;
			}

			// After a failed move partiallyDownloaded follows whether the temporary file survived;
			// after a corrupt file it is false.
			installing = false;
			if (exception == null) {
				installed = true;
				partiallyDownloaded = false;
			} else {
				partiallyDownloaded = File.Exists(srcPath);
			}

			Application.InvokeOnMainThread(() => DownloadCompletionCallback?.Invoke(result));
		}

		/// <summary>
		/// Detaches first so the cached bundle is disposed before its file is deleted; the
		/// temporary file is left in place.
		/// </summary>
		private void DeleteDownloadedContent()
		{
			Detach();

			var paths = new List<string> { GetLocalStoragePath() + id + "." + GetPlatformSuffix() };

			foreach (var path in paths) {
				if (File.Exists(path)) {
					File.Delete(path);
				}
			}

			installed = false;
			installing = false;
			partiallyDownloaded = false;
			Application.InvokeOnMainThread(() => DLCDataHelper.RemoveLastAttachmentDate(Name));
		}

		/// <summary>
		/// ("city", 3) gives "city_v3"; DeletePreviousVersions and Init depend on this format.
		/// </summary>
		public static string MakeId(string name, int version)
		{
			return name + "_v" + version;
		}

		/// <summary>
		/// UseCustomLocalServer alone has no effect; the custom folder applies only when
		/// UseLocalServer is also set.
		/// </summary>
		public static string GetNetStoragePath()
		{
			if (UseCustomLocalServer) {
				if (UseLocalServer) {
					return "https://dlc-qa.example:4848/dlc/travelmatch/" + CustomBundleFolder + "/";
				}
			}
			if (UseLocalServer) {
				return "https://dlc-qa.example:4848/dlc/travelmatch/";
			}
			return RemoteStorage.AssetServerUrl + "/DLC4/";
		}

		public static string GetLocalStoragePath()
		{
			// The trailing slash lets callers append file names by concatenation, as GetFileName
			// users do.
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "downloaded_content/");
		}

		public static string GetTemporaryLocalStoragePath()
		{
			// Incomplete downloads and patch files go to the cache directory, separate from
			// installed bundles.
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Cache), "unfinished_downloads/");
		}

		public static string GetPatchingStoragePath()
		{
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Cache), "patching/");
		}

		/// <summary>
		/// One fixed suffix is used for bundle files, patch names and ids on disk.
		/// </summary>
		public static string GetPlatformSuffix()
		{
			return "iOS";
		}

		/// <summary>
		/// Returning null sends Init and Open down their file-system paths.
		/// </summary>
		private static string GetPlatformResourcesAssembly()
		{
			return null;
		}

		private static bool CheckAssemblyResource(string resourceId, string assemblyName)
		{
			// SingleOrDefault throws if two loaded assemblies share the name.
			var assembly = AppDomain.CurrentDomain.GetAssemblies()
				.SingleOrDefault(a => a.GetName().Name == assemblyName);

			if (assembly == null) {
				return false;
			}

			var resourceNames = assembly.GetManifestResourceNames();
			return resourceNames.Contains(resourceId);
		}

		/// <summary>
		/// Throws only if the setter stored null; the constructor replaces null with a delegate
		/// returning false.
		/// </summary>
		public bool IsAllowedToDeleteAsObsolete()
		{
			if (isAllowedToDeleteAsObsolete == null) {
				throw new Exception("IsAllowedToDeleteAsObsolete not set for bundle: " + Id);
			}
			return isAllowedToDeleteAsObsolete();
		}
			
		public void SetIsAllowedToDeleteAsObsolete(Func<bool> isAllowedToDeleteAsObsolete)
		{
			this.isAllowedToDeleteAsObsolete = isAllowedToDeleteAsObsolete;
		}
	
		/// <summary>
		/// True during the network transfer and during the install step that follows it.
		/// </summary>
		public bool Downloading => fd != null || installing;
		public bool VersionForcedByCheat { get; private set; }

		/// <summary>
		/// Reports 100 during install; otherwise it only rises while a download runs, e.g. -1 then
		/// fd at 40 gives 40, and after a failure reset to -1 it reads 0.
		/// </summary>
		public int Progress {
			get {
				if (installed || installing) {
					return 100;
				}

				if (fd != null && progress < fd.Progress) {
					progress = fd.Progress;
				}

				return Math.Max(progress, 0);
			}
		}

		/// <summary>
		/// Known while installing, installed or downloading, or once any progress was recorded.
		/// </summary>
		public bool ProgressKnown {
			get {
				if (installed || installing) {
					return true;
				}

				if (fd != null) {
					return true;
				}

				return progress >= 0;
			}
		}

		public bool NotFoundOnServer { get; set; }
		public bool Opened { get; private set; }
		public bool Installed => installed;
		public bool Attached => IsAttached();
		public bool PartiallyDownloaded => partiallyDownloaded;
		public bool DownloadCancelled { get; private set; }
		public bool DownloadCancelling { get; private set; }
		public bool DownloadFail { get; private set; }
		public bool BackgroundDownload {
			get => backgroundDownload;
		}
		public bool IsBuiltIn => builtIn;
		public string Id => id;
		public string Name { get; private set; }
		public int Version { get; private set; }
		public int Size { get; private set; }
		public bool KnownBundle { get; private set; }

		/// <summary>
		/// A null delegate becomes one returning false, so IsAllowedToDeleteAsObsolete never throws
		/// for bundles built here.
		/// </summary>
		public DLCBundle(string name, int version, Func<bool> isAllowedToDeleteAsObsolete, int size = 0, bool knownBundle = true)
		{
			this.isAllowedToDeleteAsObsolete = isAllowedToDeleteAsObsolete ?? (() => false);
			Init(name, version, size, knownBundle);
		}

		/// <summary>
		/// Marks the version as forced and reruns Init, which recomputes id, installed and
		/// partiallyDownloaded for the new version.
		/// </summary>
		public void ForceVersion(int version)
		{
			VersionForcedByCheat = true;
			Init(Name, version, Size, KnownBundle);
		}

		/// <summary>
		/// Recorded when TryPatch runs before the config has loaded, since the config decides
		/// whether patches are allowed.
		/// </summary>
		public class ConfigNotLoadedWhenTryingToDownloadAPatchException : Exception
		{
			public ConfigNotLoadedWhenTryingToDownloadAPatchException(string bundle) : base($"Config not loaded when trying to patch bundle: {bundle}")
			{
			}
		}
		
		/// <summary>
		/// Recorded by Open before a corrupt stored bundle is deleted for re-download.
		/// </summary>
		public class BundleCorruptedException : Exception
		{
			public BundleCorruptedException(string bundleId, Exception inner) : base($"Bundle {bundleId} has been corrupted and will be removed to try to download it again", inner)
			{
				
			}
		}
		
		/// <summary>
		/// Recorded for patch download failures other than 404 before the full-download fallback.
		/// </summary>
		public class PatchDownloadFailedException : Exception
		{
			public PatchDownloadFailedException(string message) : base(message)
			{
			}

			public PatchDownloadFailedException(string message, Exception e) : base(message, e)
			{
			}
		}
		
		/// <summary>
		/// Recorded when validation or application of a patch fails inside TryPatchBundle.
		/// </summary>
		public class FailedToPatchBundleException : Exception
		{
			public FailedToPatchBundleException(string message) : base(message)
			{
			}

			public FailedToPatchBundleException(string message, Exception innerException) : base(message, innerException)
			{
			}
		}

		/// <summary>
		/// Signature of BundleAttached, raised with the bundle that was just attached.
		/// </summary>
		public delegate void BundleAttachedDelegate(DLCBundle bundle);
	}
}

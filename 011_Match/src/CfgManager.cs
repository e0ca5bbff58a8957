/*
 * Manages the game's configuration files and the Config object built from them. Config loads are
 * queued as PendingConfigInfo entries by LoadConfigAsync or ResetConfig.
 * SetPendingConfigAsCurrent, run each frame through OnUpdateFrame, picks one entry to become
 * The.Config and completes the wait of every queued entry. Update checks compare the server's
 * Version.txt with the local one; when the server's is newer, Levels.zip is unpacked into a temp
 * directory, each file is written with an HMAC-MD5 and CRLF header, and the temp directory then
 * replaces the downloaded directory. Reads check that header, and file lookups try downloaded
 * files first, then editable files on disk, then the asset bundle. lockObject serializes access to
 * the config directories and the local file cache, and pendingConfigLock guards the pending queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;
using Match.Testing;
using RainbowDash;
using File = System.IO.File;

namespace Match
{
    public static class CfgManager
    {
        /// <summary>
        /// One queued config load. It stays in pendingConfigs until SetPendingConfigAsCurrent
        /// applies it or drops it, and the timestamps record when loading started and ended and
        /// when the config was applied.
        /// </summary>
        public class PendingConfigInfo
        {
            /// <summary>
            /// Taken from the pre-incremented pendingConfigInfoId, so a later load gets a larger
            /// Id; selection prefers the largest matching Id.
            /// </summary>
            public long Id;
            public GameProgress Progress;
            public string RaveId;
            public Config Config;
            /// <summary>
            /// Completed with true when the entry leaves the queue, whether it was applied or
            /// dropped, which is what lets LoadConfigAsync return.
            /// </summary>
            public TaskCompletionSource<bool> ConfigSetEvent;
            public DateTime LoadingStartedAt;
            public DateTime LoadingEndedAt;
            public DateTime AppliedAt;
            /// <summary>
            /// A flagged entry is eligible whatever its rave ID, progress object or Id; ResetConfig
            /// always sets it.
            /// </summary>
            public bool ForceCheat;
        }
        
        /// <summary>
        /// One candidate file for GetConfigWithVersionPriority: its name, the version parsed from
        /// the name, and the lower-cased cohort tag that follows '#'.
        /// </summary>
        private class ConfigFileInfo
        {
            public readonly string Filename;
            /// <summary>
            /// Null when the name carries no parseable version, for example "Config.txt"; such
            /// files are grouped under Toolbox.VersionComparer.NullVersion.
            /// </summary>
            public readonly int[] Version;
            public readonly string Cohorts;

            public ConfigFileInfo(string filename, int[] version, string cohorts)
            {
                Filename = filename;
                Version = version;
                Cohorts = cohorts;
            }
        }

        /// <summary>
        /// Lets version arrays serve as dictionary keys by their contents rather than by reference,
        /// matching Toolbox.CompareVersions.
        /// </summary>
        private class VersionEqualityComparer : IEqualityComparer<int[]>
        {
            public bool Equals(int[] x, int[] y)
            {
                // Two null arrays are equal through ReferenceEquals; one null and one non-null
                // array are not equal.
                return ReferenceEquals(x, y) || (x != null && y != null && Toolbox.CompareVersions(x, y) == 0);
            }

            public int GetHashCode(int[] obj)
            {
                // Trailing zeros are left out, as CompareVersions treats 1.2 and 1.2.0 alike.
                var length = obj.Length;
                while (length > 0 && obj[length - 1] == 0)
                    length--;
                // For example, [1,2] and [1,2,0] both hash to ((17*31)+1)*31+2 = 16370, so the
                // equal versions land in the same bucket.
                var hash = 17;
                for (var i = 0; i < length; i++)
                    hash = unchecked(hash * 31 + obj[i]);
                return hash;
            }
        }

        /// <summary>
        /// Returned by GetServerUrl only when cheats are enabled and the UseLocalCfgServer
        /// command-line flag was set.
        /// </summary>
        public const string LocalConfigServerUrl = "https://config-qa.example:4848/cfg/game";
        /// <summary>
        /// When set, CheckUpdatesAsync reports UpToDate without contacting the server, so no reload
        /// follows.
        /// </summary>
        public static bool SkipConfigUpdates = false;
        /// <summary>
        /// OR-ed into every onlyLocal parameter, so downloaded files are ignored by GetConfigs,
        /// GetConfigFileNames, FileExists and OpenConfigFile.
        /// </summary>
        public static bool UseLocalConfigsOnly = false;

        /// <summary>
        /// Raised inside pendingConfigLock right after The.Config is replaced, so handlers run
        /// while the queue is locked.
        /// </summary>
        public static event Action OnConfigReload;
        
        /// <summary>
        /// Held around every read or change of the config directories and of localConfigFilesCache;
        /// Monitor locks are re-entrant, so FileExists and OpenConfigFile can call helpers that
        /// take it again.
        /// </summary>
        private static object lockObject = new object();
        
        /// <summary>
        /// Start time of the last update check; CheckUpdatesAndReload uses it to allow at most one
        /// check per five minutes, and the MinValue start lets the first call through.
        /// </summary>
        private static DateTime checkStartedAt = DateTime.MinValue;

        /// <summary>
        /// Names under the bundle's "Levels/" folder with that prefix removed; stays null until the
        /// asset bundle is initialized, and while null no local files are enumerated.
        /// </summary>
        private static HashSet<string> localConfigFilesCache = null;

        /// <summary>
        /// While false, queued configs stay pending and their callers keep waiting.
        /// </summary>
        public static bool ReloadingConfigAllowed;

        /// <summary>
        /// Invalidates the progress's cached city, loads the config, queues it, then waits until
        /// SetPendingConfigAsCurrent has processed the queue. The returned config may have been
        /// dropped rather than applied.
        /// </summary>
        public static async Task<Config> LoadConfigAsync(string raveId, GameProgress progress, bool onlyLocal = false, bool forceCheat = false)
        {
            progress.InvalidateCachedCurrentCity();
            var pendingConfig = new PendingConfigInfo
            {
                Id = ++pendingConfigInfoId,
                Progress = progress,
                RaveId = raveId,
                ConfigSetEvent = new TaskCompletionSource<bool>(),
                LoadingStartedAt = TimeServer.GetTime(),
                ForceCheat = forceCheat
            };
            // ConfigureAwait(false) lets the rest of the method run off the main thread, which is
            // why the queue is only touched under pendingConfigLock.
            var config = await Config.LoadConfigAsync(raveId, progress, onlyLocal).ConfigureAwait(false);
            pendingConfig.Config = config;
            pendingConfig.LoadingEndedAt = TimeServer.GetTime();
            lock(pendingConfigLock) {
                pendingConfigs.Add(pendingConfig);
            }
            // Completes only on a later frame with ReloadingConfigAllowed true, or during a
            // ResetConfig call.
            await pendingConfig.ConfigSetEvent.Task;
            return config;
        }

        /// <summary>
        /// Queues an empty config flagged ForceCheat and tries to apply it at once. If
        /// ReloadingConfigAllowed is false it stays queued until a later frame, yet the config is
        /// still returned.
        /// </summary>
        public static Config ResetConfig(string raveId, GameProgress progress)
        {
            Logger.Write($"[CfgManager.cs: 1 ResetConfigAsync] Is main thread {Lime.Application.IsMain(Thread.CurrentThread)}");
            progress.InvalidateCachedCurrentCity();
            var pendingConfig = new PendingConfigInfo
            {
                Id = ++pendingConfigInfoId,
                Progress = progress,
                RaveId = raveId,
                ConfigSetEvent = new TaskCompletionSource<bool>(),
                LoadingStartedAt = TimeServer.GetTime(),
                ForceCheat = true
            };
            var config = Config.LoadEmptyConfig();
            pendingConfig.Config = config;
            pendingConfig.LoadingEndedAt = TimeServer.GetTime();
            lock(pendingConfigLock) {
                pendingConfigs.Add(pendingConfig);
            }
            Logger.Write($"[CfgManager.cs: 2 ResetConfigAsync] Is main thread {Lime.Application.IsMain(Thread.CurrentThread)}");
            SetPendingConfigAsCurrent();
            return config;
        }

        /// <summary>
        /// Per-frame hook; each call empties the queue if reloading is allowed.
        /// </summary>
        public static void OnUpdateFrame(float delta)
        {
            SetPendingConfigAsCurrent();
        }

        /// <summary>
        /// Among queued entries, picks the one with the largest Id whose rave ID is blank or
        /// matches the current one and whose Progress is the same object as The.Progress, or any
        /// ForceCheat entry. It then installs the picked config and releases every waiter.
        /// </summary>
        private static void SetPendingConfigAsCurrent()
        {
            // The count is read outside the lock only as a quick check; the queue itself is walked
            // under pendingConfigLock.
            if (pendingConfigs.Count > 0 && ReloadingConfigAllowed)
            {
                PendingConfigInfo selectedConfig = null;
                // Starting from the applied config's Id means only newer loads can win. Before any
                // load it is long.MinValue, which every Id exceeds because Ids start at
                // long.MinValue + 1.
                var selectedId = loadedConfigInfo == null ? long.MinValue : loadedConfigInfo.Id;
                var currentRaveId = Toolbox.GetRaveID();
                var currentProgress = The.Progress;
                lock (pendingConfigLock)
                {
                    foreach (var pending in pendingConfigs)
                    {
                        // && binds tighter than ||, so a ForceCheat entry is taken whatever its
                        // rave ID, progress or Id. For example, with matching Ids 5 and 7 and a
                        // non-matching 6, entry 7 is applied and 5 and 6 are logged as dropped.
                        if ((string.IsNullOrWhiteSpace(pending.RaveId) || pending.RaveId == currentRaveId)
                            && pending.Progress == currentProgress && pending.Id > selectedId
                            || pending.ForceCheat)
                        {
                            selectedConfig = pending;
                            selectedId = selectedConfig.Id;
                        }
                    }
                    if (selectedConfig != null)
                    {
                        selectedConfig.AppliedAt = TimeServer.GetTime();
                        loadedConfigInfo = selectedConfig;
                        The.Config = selectedConfig.Config;
                        LevelsGroup.InvalidateCache();
                        OnConfigReload?.Invoke();
                        Logger.Write($"[Config]: {selectedConfig.Id} {selectedConfig.RaveId} v{The.Config.Version} - loaded");
                    }
                    // Every waiter is released, including dropped ones, so no LoadConfigAsync call
                    // waits for a config that will never be applied.
                    foreach (var pending in pendingConfigs)
                    {
                        pending.ConfigSetEvent.SetResult(true);
                        if (pending != selectedConfig)
                            Logger.Write($"[Config]: {pending.Id} {pending.RaveId} - dropped");
                    }
                    // Clearing inside the lock ensures no entry has its SetResult called twice,
                    // which TaskCompletionSource would reject.
                    pendingConfigs.Clear();
                }
            }
        }

        private static object pendingConfigLock = new object();
        /// <summary>
        /// Pre-incremented on use, so the first Id is long.MinValue + 1.
        /// </summary>
        private static long pendingConfigInfoId = long.MinValue;

        /// <summary>
        /// Used only by WriteDebugOverlay.
        /// </summary>
        private static int pendingConfigsCount
        {
            get
            {
                lock (pendingConfigLock)
                {
                    return pendingConfigs.Count;
                }
            }
        }

        private static UpdateStatus lastUpdateStatus;

        private static List<PendingConfigInfo> pendingConfigs = new List<PendingConfigInfo>();

        private static PendingConfigInfo loadedConfigInfo;
        /// <summary>
        /// Remaining milliseconds of the delay started by CheckForUpdatesAfterCheat, shown in the
        /// overlay; zero means none is running.
        /// </summary>
        private static long configsWillBeCheckedByCheatAfterSeconds;

        private const string VersionFile = "Version.txt";
        private const string ArchiveFile = "Levels.zip";
        private static bool serverUrlInitializedForQA = false;
        public static bool UseLocalConfigServer = false;

        /// <summary>
        /// Runs once before first use. It prepares the on-disk config state, removing downloaded
        /// files that are older than the bundled ones or unused on this device, and subscribes
        /// config reloads to progress loads and rave ID changes.
        /// </summary>
        static CfgManager()
        {
            DLCBundle.BundleAttached += _ => RebuildLocalFilesListCache();

            DeleteOverriddenConfigs();

            // Check downloaded configs version
            int downloadedVersion;
            // False when the file is missing or fails its hash check. A header that passes but
            // holds no number gives -1, which is older than any valid bundled version, so the
            // files are deleted.
            if (GetDownloadedVersion(out downloadedVersion))
            {
                using (var stream = AssetBundle.Current.OpenFile(GetInternalConfigDir() + VersionFile, FileMode.Open))
                {
                    var localVersion = ReadInteger(stream);
                    // For example, downloaded version 40 with bundled version 42 means the app
                    // update shipped newer configs, so the downloaded directory is removed.
                    if (downloadedVersion < localVersion)
                    {
                        Directory.Delete(GetDownloadedConfigDir(), recursive: true);
                        Logger.Info("Deleted downloaded config files (ver {0}) because bundle has newer ones (ver {1})", downloadedVersion, localVersion);
                    }
                    else if (!Toolbox.IsDeviceSupported())
                    {
                        Directory.Delete(GetDownloadedConfigDir(), recursive: true);
                        Logger.Info("Deleted downloaded config files (ver {0}) because current iOS version is not supported anymore", downloadedVersion);
                    }
                }
            }

            // A loaded progress or an invalidated rave ID both trigger a full reload, because the
            // choice of config depends on both.
            The.SocialManager.ProgressLoaded += SocialManager_ProgressLoaded;
            Match.SocialManager.RaveIdCache.OnInvalidate += StartReloadingConfigs;
        }

        static void SocialManager_ProgressLoaded(bool manual)
        {
            StartReloadingConfigs();
        }

        /// <summary>
        /// Posts the reload to the main thread and does not wait for it; the returned task is
        /// discarded.
        /// </summary>
        public static void StartReloadingConfigs()
        {
            Lime.Application.InvokeOnMainThread(() =>
            {
                ReloadAllConfigsAsync(Toolbox.GetRaveID(), The.Progress);
            });
        }

        public static bool IsLorvozaConfigServerDisabled()
        {
            return The.Application.CommandLineFlags[CommandLineFlag.DisableBfgConfigServer];
        }

        /// <summary>
        /// Replaces the override directory with the contents of the given zip, then reloads.
        /// Nothing happens if the zip file or the override directory is unavailable.
        /// </summary>
        public static void OverrideConfigsCheat(string cfgZipPath)
        {
            var overriddenDir = GetOverriddenConfigDir();
            if (overriddenDir == null || !File.Exists(cfgZipPath))
                return;
            if (Directory.Exists(overriddenDir))
                Directory.Delete(overriddenDir, recursive: true);
            Directory.CreateDirectory(overriddenDir);
            using (var stream = File.OpenRead(cfgZipPath))
            {
                Exception exception;
                ExtractConfigsZip(stream, overriddenDir, out exception);
            }
            // Blocks the caller until the reload finishes, which includes waiting for a frame to
            // apply the queued config.
            ReloadAllConfigsAsync(Toolbox.GetRaveID(), The.Progress).Wait();
        }

        public static void DeleteOverriddenConfigs()
        {
            var overriddenDir = GetOverriddenConfigDir();
            if (overriddenDir != null && Directory.Exists(overriddenDir))
                Directory.Delete(overriddenDir, recursive: true);
        }

        /// <summary>
        /// Reads the version from the downloaded directory only, through the HMAC check, and leaves
        /// 0 when no valid file is found.
        /// </summary>
        private static bool GetDownloadedVersion(out int downloadedVersion)
        {
            using (var stream = OpenDownloadedConfigStream(VersionFile))
            {
                if (stream != null)
                {
                    downloadedVersion = ReadInteger(stream);
                    return true;
                }
            }
            downloadedVersion = 0;
            return false;
        }

        /// <summary>
        /// Reads the command-line flag once; later calls keep the first result unless
        /// UseLocalConfigServer is set directly.
        /// </summary>
        private static void InitServerUrlQA()
        {
            if (!serverUrlInitializedForQA)
            {
                serverUrlInitializedForQA = true;
                UseLocalConfigServer = The.Application.CommandLineFlags[CommandLineFlag.UseLocalCfgServer];
                Logger.Write("[CfgManager]: used server at startup: {0}", UseLocalConfigServer ? "Local(192.168.0.199)" : "Default");
            }
        }

        /// <summary>
        /// The local server is only considered when cheats are enabled; otherwise the remote asset
        /// server is always used.
        /// </summary>
        private static string GetServerUrl()
        {
            if (Toolbox.CheatsEnabled())
            {
                InitServerUrlQA();
                if (UseLocalConfigServer)
                    return LocalConfigServerUrl;
            }
            return RemoteStorage.AssetServerUrl;
        }

        private static string GetServerConfigDir()
        {
            return GetServerUrl() + "/Levels/";
        }

        /// <summary>
        /// In the Library data directory; these files outlive cache clearing and are the target of
        /// update downloads.
        /// </summary>
        public static string GetDownloadedConfigDir()
        {
            return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "Levels/");
        }

        /// <summary>
        /// Staging directory in the cache area; an update is unpacked here and moved into the
        /// downloaded directory only when it succeeds.
        /// </summary>
        public static string GetTempConfigDir()
        {
            return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Cache), "Levels_tmp/");
        }

        /// <summary>
        /// Relative to the working directory, so it resolves only where the source data folder sits
        /// three levels up.
        /// </summary>
        private static string GetEditableConfigDir()
        {
            return "../../../Data/Levels/";
        }

        /// <summary>
        /// Prefix of config files inside the asset bundle, not a path on disk.
        /// </summary>
        private static string GetInternalConfigDir()
        {
            return "Levels/";
        }

        private static string GetEditableCityConfigDir(City city)
        {
            return $"../../../Data/Game/Levels/{city.Id()}/Config/";
        }

        private static string GetOverriddenConfigDir()
        {
            return null;
        }

        /// <summary>
        /// An existing override directory takes precedence over the downloaded directory.
        /// </summary>
        private static string GetDownloadedOrOverriddenConfigDir()
        {
            var overriddenDir = GetOverriddenConfigDir();
            if (overriddenDir != null && Directory.Exists(overriddenDir))
                return overriddenDir;
            return GetDownloadedConfigDir();
        }

        /// <summary>
        /// Clears every cache built from config files and reloads dependent settings, then queues a
        /// fresh config load and waits until it has been applied or dropped.
        /// </summary>
        public static async Task ReloadAllConfigsAsync(string raveId, GameProgress progress, bool forceCheat = false)
        {
            RebuildLocalFilesListCache();
            CityConfigs.Invalidate();
            ExchangeDialog.InvalidateResourceUnlockCache();
            LevelsGroup.InvalidateCache();
            SocialManager.FacebookImagesConfig.Reload();
            BundleSettings.Instance.Reload();
            await LoadConfigAsync(raveId, progress, forceCheat);
        }

        /// <summary>
        /// Rebuilt when a DLC bundle is attached and on each full reload, so newly attached files
        /// become visible to GetConfigs.
        /// </summary>
        private static void RebuildLocalFilesListCache()
        {
            lock (lockObject)
            {
                if (AssetBundle.Initialized)
                {
                    localConfigFilesCache = new HashSet<string>();

                    var configDir = GetInternalConfigDir();
                    foreach (var file in AssetBundle.Current.EnumerateFiles())
                        if (file.StartsWith(configDir))
                            localConfigFilesCache.Add(file.Substring(configDir.Length));
                }
            }
        }

        public static bool IsEditableCityConfigAvailable(City city, string fileName)
        {
            return File.Exists(GetEditableCityConfigDir(city) + fileName);
        }

        public static bool IsEditableConfigAvailable(string fileName)
        {
            return File.Exists(GetEditableConfigDir() + fileName);
        }

        /// <summary>
        /// As an iterator it holds lockObject from the first MoveNext until the loop ends or the
        /// enumerator is disposed, so consumers should finish or dispose it.
        /// </summary>
        private static IEnumerable<string> EnumerateLocalFiles()
        {
            lock (lockObject)
            {
                if (localConfigFilesCache != null)
                    foreach (var fileName in localConfigFilesCache)
                        yield return fileName;
            }
        }

        /// <summary>
        /// Lists only top-level "*.txt" names. A failure listing the directory is recorded to
        /// Crashlytics and yields no files; the lock is held across the yields, as in
        /// EnumerateLocalFiles.
        /// </summary>
        private static IEnumerable<string> EnumerateDownloadedFiles()
        {
            lock (lockObject)
            {
                var dir = GetDownloadedOrOverriddenConfigDir();
                if (!Directory.Exists(dir))
                {
                    yield break;
                }

                string[] files = null;
                try
                {
                    files = Directory.EnumerateFiles (dir, "*.txt").ToArray();
                }
                catch (Exception e)
                {
                    Crashlytics.RecordException(e);
                    yield break;
                }

                foreach (var file in files)
                {
                    string fileName = null;
                    try
                    {
                        fileName = Path.GetFileName(file);
                    }
                    catch (Exception exc)
                    {
                        throw new Exception(string.Format("failed to get file name from {0}", file), exc);
                    }
                    yield return fileName;
                }
            }
        }

        /// <summary>
        /// Bundled names come first, then downloaded ones; a name present in both is yielded twice
        /// and deduplicated by GetConfigs' set.
        /// </summary>
        private static IEnumerable<string> EnumerateFiles()
        {
            foreach (var file in EnumerateLocalFiles())
                yield return file;
            foreach (var file in EnumerateDownloadedFiles())
                yield return file;
        }

        /// <summary>
        /// Collects every known file name that starts with baseName, for example "Config",
        /// "Config.1.4.txt" and "Config#b.txt" for baseName "Config".
        /// </summary>
        public static HashSet<string> GetConfigs(string baseName, bool onlyLocal = false)
        {
            var result = new HashSet<string>();
            onlyLocal |= UseLocalConfigsOnly;
            IEnumerable<string> files;
            if (onlyLocal)
                files = EnumerateLocalFiles();
            else
                files = EnumerateFiles();
            foreach (var file in files)
                if (file.StartsWith(baseName))
                    result.Add(file);
            return result;
        }

        /// <summary>
        /// The version is the text between the first and the last dot. "Config.1.2.txt" gives
        /// "1.2", while "Config.txt" (one dot), a name with no dot, or "Config.x.txt" (no digit
        /// after the first dot) gives null.
        /// </summary>
        public static int[] TryParseConfigFileVersion(string name)
        {
            var indexOfFirstDot = name.IndexOf('.');
            var indexOfLastDot = name.LastIndexOf('.');
            if (indexOfFirstDot == indexOfLastDot || !Char.IsDigit(name[indexOfFirstDot + 1])) return null;
            var version = name.Substring(indexOfFirstDot + 1, indexOfLastDot - indexOfFirstDot - 1);
            return Toolbox.TryParseVersion(version);
        }

        /// <summary>
        /// Returns the lower-cased text between '#' and the next dot, for example
        /// "Config#AB.1.2.txt" gives "ab"; null when there is no '#' or no later dot.
        /// </summary>
        private static string ParseCohortsFromFileName(string configFileName)
        {
            var sharpIndex = configFileName.IndexOf('#');
            if (sharpIndex == -1)
                return null;

            var dotIndex = configFileName.IndexOf('.', sharpIndex + 1);
            if (dotIndex == -1)
                return null;

            return configFileName.Substring(sharpIndex + 1, dotIndex - sharpIndex - 1).ToLowerInvariant();
        }

        /// <summary>
        /// Cuts out the '#' tag up to the next dot, or up to the end when no dot follows.
        /// "Config#ab" becomes "Config" and "Config#ab.txt" becomes "Config.txt".
        /// </summary>
        private static string RemoveCohortsFromFileName(string configFileName)
        {
            var sharpIndex = configFileName.IndexOf('#');
            if (sharpIndex == -1)
                return configFileName;

            var dotIndex = configFileName.IndexOf('.', sharpIndex + 1);
            if (dotIndex == -1)
                return configFileName.Substring(0, sharpIndex);

            return configFileName.Remove(sharpIndex, dotIndex - sharpIndex);
        }

        /// <summary>
        /// Picks the file variant for fileName. Candidates must share the base name and have no
        /// version or one not above the app version. They are grouped by version and walked from
        /// highest to lowest, and the first group with a suitable file decides.
        /// </summary>
        public static string GetConfigWithVersionPriority(string fileName, bool onlyLocal = false)
        {
            var fileNameWithoutExt = Path.GetFileNameWithoutExtension(fileName);
            // The extension is stripped twice, so the prefix search uses the name before a second
            // extension.
            var files = GetConfigs(Path.GetFileNameWithoutExtension (fileNameWithoutExt), onlyLocal);
            var versionWithoutRevision = The.Application.GetVersionWithoutRevision();
            var version = Toolbox.TryParseVersion(versionWithoutRevision);
            
            // With no candidate the requested name is returned unchanged, and the normal lookup
            // chain opens it.
            if (files.Count == 0)
                return fileName;
            
            // A single candidate is returned without any version or cohort check.
            if (files.Count == 1)
            {
                using (var enumerator = files.GetEnumerator())
                {
                    enumerator.MoveNext();
                    return enumerator.Current;
                }
            }
            
            var comparer = new Toolbox.VersionComparer();
            
            // The base name is cut at the first dot and stripped of its cohort tag. With app
            // version 1.5, "Config.1.4.txt" and "Config#b.1.4.txt" pass and "Config.1.6.txt" is
            // dropped.
            var file = files
                .Select(s => new ConfigFileInfo(s, TryParseConfigFileVersion(s), ParseCohortsFromFileName(s)))
                .Where(t => RemoveCohortsFromFileName(t.Filename.Substring(0, t.Filename.IndexOf('.'))) == fileNameWithoutExt
                            && (t.Version == null || Toolbox.CompareVersions(version, t.Version) != -1))
                .ToList();
                
            // Keyed by version contents, so equal versions from different names share a group;
            // groups are then walked newest first.
            var groupedFileNames = new Dictionary<int[], List<ConfigFileInfo>>(new VersionEqualityComparer());
            
            foreach (var fl in file)
            {
                List<ConfigFileInfo> groupedFileList;
                // Unversioned files share the NullVersion key, because the comparer cannot hash a
                // null key.
                if (!groupedFileNames.TryGetValue(fl.Version ?? Toolbox.VersionComparer.NullVersion, out groupedFileList))
                {
                    groupedFileList = new List<ConfigFileInfo>();
                    groupedFileNames.Add(fl.Version ?? Toolbox.VersionComparer.NullVersion, groupedFileList);
                }
                groupedFileList.Add(fl);
            }
            
            
            var cohort = Toolbox.GetCohort(Toolbox.GetRaveID());

            // VersionComparer orders the groups from newest to oldest, so a newer allowed version
            // wins over an older one whatever its cohorts.
            foreach (var fileVersionGroup in groupedFileNames.Keys.OrderByDescending(k => k, comparer))
            {
                var groupedFiles = groupedFileNames[fileVersionGroup];
                // A file fits when neither it nor the player has a cohort, or when its tag
                // contains the player's cohort.
                var cohortedFiles = groupedFiles
                    .Where(f => (f.Cohorts == null && cohort == null) || (f.Cohorts != null && cohort != null && f.Cohorts.Contains(cohort.Value))).ToList();

                if (cohortedFiles.Count > 1)
                {
                    Logger.Warn($"[CfgManager]: SAY SOMEONE ABOUT IT TO FIX THAT!!! Expected to get one file for current cohort ({cohort}) but got {cohortedFiles.Count}: {string.Join(",", cohortedFiles.Select(s => s.Filename))}; First file will be selected");
                    if (Toolbox.QAEnvironment())
                    {
                        Lime.Application.InvokeOnMainThread(() =>
                        {
                            new AlertDialog($"Your config files are wrong!!! Expected to get one file for current cohort ({cohort}) but got {cohortedFiles.Count}: {cohortedFiles.First()} will be used!",
                                Layer.Alert);
                        });
                    }
                }
                // Cohort variants are used only for progress created after the city config A/B
                // test date; older progress keeps the untagged default.
                var playerProgressIsNew = The.Progress.InitializedTimeStamp != null && The.Config.CityConfigABTestDate < The.Progress.InitializedTimeStamp;
                if (playerProgressIsNew && cohortedFiles.Any())
                {
                    return cohortedFiles.First().Filename;
                }

                // For example, with cohort b and "Config.1.4.txt" plus "Config#b.1.4.txt" in the
                // 1.4 group, new progress gets the tagged file and older progress gets
                // "Config.1.4.txt".
                var defaultFile = groupedFiles.FirstOrDefault(f => f.Cohorts == null);
                if (defaultFile != null)
                {
                    return defaultFile.Filename;
                }
            }
            
            // Reached when no group has a suitable file; the first filtered candidate, in set
            // order, is used and a warning is logged.
            var anyFile = file.First();
            Logger.Warn($"[CfgManager]: SAY SOMEONE ABOUT IT!!! THERE IS NO DEFAULT CONFIG FOR: {fileName}; {anyFile.Filename} will be used!");
            if (Toolbox.QAEnvironment())
            {
                Lime.Application.InvokeOnMainThread(() =>
                {
                    new AlertDialog($"Your config files are wrong!!! THERE IS NO DEFAULT CONFIG FOR: {fileName}; {anyFile.Filename} will be used!",
                        Layer.Alert);
                });
            }
            return anyFile.Filename;
        }

        /// <summary>
        /// Lists the name variants of baseFileName that apply to this app version: downloaded
        /// "&lt;base&gt;.&lt;version&gt;&lt;ext&gt;" files, plus the base name itself when it
        /// exists in any source.
        /// </summary>
        public static List<string> GetConfigFileNames(string baseFileName, bool onlyLocal = false)
        {
            var list = new List<string>();
            onlyLocal |= UseLocalConfigsOnly;
            if (!onlyLocal)
            {
                // Scan downloaded configs
                var downloadedDir = GetDownloadedOrOverriddenConfigDir();
                var fileName = Path.GetFileNameWithoutExtension(baseFileName);
                var baseExtension = Path.GetExtension(baseFileName);
                int[] currentVersion = Toolbox.TryParseVersion(The.Application.GetVersionWithoutRevision());
                if (currentVersion != null && Directory.Exists(downloadedDir))
                {
                    string[] array;
                    lock (lockObject)
                    {
                        // Existence is checked again under the lock, because the directory can be
                        // swapped by an update between the first check and the listing.
                        if (Directory.Exists(downloadedDir))
                        {
                            array = Directory.GetFiles(downloadedDir);
                        }
                        else
                        {
                            array = new string[0];
                        }
                    }
                    foreach (var otherFile in array)
                    {
                        var otherName = Path.GetFileName(otherFile);
                        if (!otherName.StartsWith(fileName) || Path.GetExtension(otherName) != baseExtension)
                            continue;
                        // For "Config.txt" and app 1.5: "Config.1.4.txt" gives version text "1.4"
                        // (start 7, length 14 - 4 - 7 = 3) and is kept, "Config.1.6.txt" is
                        // skipped, and "Configs.txt" fails the dot check.
                        if (otherName.Length <= fileName.Length || otherName[fileName.Length] != '.')
                            continue;
                        int indexOfVersion = fileName.Length + 1; // Skip the dot
                        int lengthOfVersion = otherName.Length - baseExtension.Length - indexOfVersion;
                        if (lengthOfVersion <= 0)
                            continue;
                        var version = Toolbox.TryParseVersion(otherName.Substring(indexOfVersion, lengthOfVersion));
                        if (version == null || Toolbox.IsSecondVersionGreaterThanFirst(currentVersion, version))
                            continue;
                        list.Add(otherName);
                    }
                }
            }
            // Now add the locally available config (which has the lowest priority)
            if (FileExists(baseFileName, onlyLocal))
                list.Add(baseFileName);
            // Sorted by name without extension using string comparison, so the base name, a prefix
            // of every variant, comes first.
            list.Sort((staleName, currentName) =>
            {
                var staleVersion = Path.GetFileNameWithoutExtension(staleName);
                var currentVersion = Path.GetFileNameWithoutExtension(currentName);
                return staleVersion.CompareTo(currentVersion);
            });
            return list;
        }

        /// <summary>
        /// Checks in the same order as OpenConfigFile. With forcedCfgDir set, only that directory
        /// is checked. The downloaded check tests existence only, without the hash check.
        /// </summary>
        public static bool FileExists(string fileName, bool onlyLocal = false, string forcedCfgDir = null)
        {
            lock (lockObject)
            {
                onlyLocal |= UseLocalConfigsOnly;
                if (!onlyLocal && forcedCfgDir == null)
                {
                    // Check downloaded config firstly
                    if (DownloadedOrOverriddenConfigFileExists(fileName))
                        return true;
                }
                // Then check locally available configs
                if (File.Exists((forcedCfgDir ?? GetEditableConfigDir()) + fileName))
                    return true;
                if (forcedCfgDir != null)
                    return false;
                return AssetBundle.Current.FileExists(GetInternalConfigDir() + fileName);
            }
        }

        /// <summary>
        /// Caller owns the returned stream. A downloaded file is returned positioned after its hash
        /// header, and a missing file in forcedCfgDir throws.
        /// </summary>
        public static Stream OpenConfigFile(string fileName, bool onlyLocal = false, string forcedCfgDir = null)
        {
            lock (lockObject)
            {
                onlyLocal |= UseLocalConfigsOnly;
                onlyLocal |= !Toolbox.IsDeviceSupported(); // Avoid loading potentially incorrect remote configs
                // Names under "Game/Levels" are always read from the bundle, unless a directory is
                // forced.
                if (fileName.StartsWith("Game/Levels") && forcedCfgDir == null)
                    return Application.Bundle.OpenFile(fileName, FileMode.Open);
                if (!onlyLocal && forcedCfgDir == null)
                {
                    // Load downloaded config firstly
                    var downloadedStream = OpenDownloadedOrOverriddenConfigStream(fileName);
                    if (downloadedStream != null)
                        return downloadedStream;
                }
                // Then load local one
                var path = (forcedCfgDir ?? GetEditableConfigDir()) + fileName;
                if (File.Exists(path))
                    return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                if (forcedCfgDir != null)
                    throw new Exception("Config file " + Path.GetFullPath(path) + " not found");
                return Application.Bundle.OpenFile(GetInternalConfigDir() + fileName, FileMode.Open);
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file; the city's Config directory must already
        /// exist.
        /// </summary>
        public static Stream OpenEditableCityConfigForWriting(City city, string fileName)
        {
            var path = GetEditableCityConfigDir(city) + fileName;
            Logger.Debug("Opening editable city config {0}", path);
            return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
        }

        /// <summary>
        /// Like OpenEditableCityConfigForWriting, overwrites the file in the shared editable
        /// directory.
        /// </summary>
        public static Stream OpenEditableConfigForWriting(string fileName)
        {
            var path = GetEditableConfigPath(fileName);
            Logger.Debug("Opening editable config {0}", path);
            return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
        }

        public static string GetEditableConfigPath(string fileName)
        {
            return GetEditableConfigDir() + fileName;
        }

        /// <summary>
        /// Result of the last update check; only Updated leads to a reload, and DownloadFail is
        /// retried by TryCheckUpdates.
        /// </summary>
        private enum UpdateStatus
        {
            None,
            DownloadFail,
            InvalidServerVersion,
            UpToDate,
            Updated,
        }

        /// <summary>
        /// Starts a check only when none is running and at least five minutes have passed since the
        /// last one started. A check started three minutes ago makes the call return at once.
        /// </summary>
        public static void CheckUpdatesAndReload()
        {
            if (currentUpdateTask == null)
            {
                if (TimeServer.GetTime() - checkStartedAt < TimeSpan.FromMinutes(5))
                    return;
                checkStartedAt = TimeServer.GetTime();
                currentUpdateTask = CheckUpdatesAndReloadAsync(Toolbox.GetRaveID(), The.Progress);
            }
        }

        /// <summary>
        /// Unsupported devices skip checking. Clearing currentUpdateTask in finally lets a later
        /// call start a new check even when this one throws.
        /// </summary>
        private static async Task CheckUpdatesAndReloadAsync(string raveId, GameProgress progress)
        {
            if (Toolbox.IsDeviceSupported())
            {
                try
                {
                    await TryCheckUpdates();
                    if (lastUpdateStatus == UpdateStatus.Updated)
                    {
                        await ReloadAllConfigsAsync(raveId, progress);
                    }
                }
                finally
                {
                    currentUpdateTask = null;
                }
            }
        }

        static Task currentUpdateTask = null;

        /// <summary>
        /// The first attempt always runs; download failures are retried up to ten attempts in all,
        /// with a two-second pause after each failure.
        /// </summary>
        public static async Task TryCheckUpdates()
        {
            int attempts = 0;
            while (attempts == 0 || (lastUpdateStatus == UpdateStatus.DownloadFail && attempts < 10))
            {
                lastUpdateStatus = await CheckUpdatesAsync();
                if (lastUpdateStatus == UpdateStatus.DownloadFail)
                {
                    await Task.Delay(2000);
                }
                attempts++;
            }
        }

        /// <summary>
        /// Compares the server's Version.txt with the current local version. When the server's is
        /// newer it downloads and unpacks Levels.zip into the temp directory, then swaps that
        /// directory in.
        /// </summary>
        private static async Task<UpdateStatus> CheckUpdatesAsync()
        {
            if (IsLorvozaConfigServerDisabled())
            {
                Logger.Info("Config update disabled by --DisableLorvozaConfigServer");
                return UpdateStatus.UpToDate;
            }
            if (SkipConfigUpdates)
            {
                Logger.Info("Skipped config update");
                return UpdateStatus.UpToDate;
            }
            Logger.Info("Checking for config files updates");

            GameHttpClient.TaskResult<MemoryStream> latestVersionFile = await GameHttpClient.Instance.GetStreamCopyAsync(GetServerConfigDir() + VersionFile);
            if (latestVersionFile.Status != GameHttpClient.StatusCode.Ok)
            {
                return UpdateStatus.DownloadFail;
            }

            int latestVersion = ReadInteger(latestVersionFile.Value);
            if (latestVersion <= 0)
            {
                Logger.Info("Invalid server config version");
                return UpdateStatus.InvalidServerVersion;
            }
            // Comes from the downloaded file when it passes the hash check, otherwise from the
            // editable or bundled file; an unreadable version gives -1, so any positive server
            // version counts as newer.
            int localVersion = GetCurrentVersion();
            if (localVersion < 0)
            {
                Logger.Info("Invalid local config version");
            }
            if (latestVersion <= localVersion)
            {
                if (latestVersion == localVersion)
                    Logger.Info("Config files are up to date (ver {0})", localVersion);
                else
                    Logger.Info("Local config files (ver {0}) are newer than server's ones (ver {1})", localVersion, latestVersion);
                return UpdateStatus.UpToDate;
            }
            // Clears leftovers of an earlier attempt, pausing between deletes until the directory
            // is gone.
            while (Directory.Exists(GetTempConfigDir()))
            {
                Directory.Delete(GetTempConfigDir(), recursive: true);
                await Task.Delay(2);
            }
            Directory.CreateDirectory(GetTempConfigDir());
            var success = await DownloadZippedConfigsToTempDir();
            if (success)
            {
                // Version.txt is written only after the archive was extracted, with the same
                // header. SaveConfig rewinds and MemoryStream.WriteTo writes the whole buffer, so
                // the position left by ReadInteger does not matter.
                SaveDownloadedConfigToTempDir(latestVersionFile.Value, VersionFile);
                lock (lockObject)
                {
                    if (Directory.Exists(GetDownloadedConfigDir()))
                        Directory.Delete(GetDownloadedConfigDir(), recursive: true);
                    // The old directory is removed and the staged one moved in under lockObject,
                    // so readers holding the lock never see a half-replaced set.
                    Directory.Move(GetTempConfigDir(), GetDownloadedConfigDir());
                    Toolbox.SetSkipBackupAttribute(GetDownloadedConfigDir(), true);
                    Logger.Info("Config files updated to version {0}", latestVersion);
                    latestVersionFile.Value.Dispose();
                    return UpdateStatus.Updated;
                }
            }
            Logger.Info("Failed to update config files");

            Directory.Delete(GetTempConfigDir(), recursive: true);
            latestVersionFile.Value.Dispose();
            return UpdateStatus.DownloadFail;
        }

        private static Task<bool> DownloadZippedConfigsToTempDir()
        {
            return DownloadZippedConfigsToTempDir(GetServerConfigDir());
        }

        /// <summary>
        /// Downloads "Levels.zip" from the given base URL and unpacks it into the temp directory on
        /// a pool thread. A failed download or extraction returns false.
        /// </summary>
        public static async Task<bool> DownloadZippedConfigsToTempDir(string url)
        {
            Logger.Info("Downloading config archive: {0}", ArchiveFile);
            GameHttpClient.TaskResult<MemoryStream> downloadResult = await GameHttpClient.Instance.GetStreamCopyAsync(url + ArchiveFile);
            if (downloadResult.Status != GameHttpClient.StatusCode.Ok)
            {
                return false;
            }
            try
            {
                return await Task.Run(() =>
                {
                    Exception exception;
                    return ExtractConfigsZip(downloadResult.Value, GetTempConfigDir(), out exception);
                });
            }
            catch (Exception e)
            {
                if (downloadResult.Value != null)
                    downloadResult.Value.Dispose();
                Logger.Info("Error extracting downloaded zip file: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Starts from a fixed ASCII key and overwrites its leading bytes with the file name's
        /// bytes. For example, "ab.txt" replaces the first six bytes, and names longer than the key
        /// are cut to its length, so each file name gives its own key.
        /// </summary>
        private static byte[] GetFileHMACKey(string fileName)
        {
            var key = Encoding.ASCII.GetBytes("CONFIG_HMAC_KEY_PLACEHOLDER");
            var fileNameBytes = Encoding.ASCII.GetBytes(fileName);
            for (var i = 0; i < fileNameBytes.Length && i < key.Length; i++)
                key[i] = fileNameBytes[i];
            return key;
        }

        /// <summary>
        /// Writes each archive entry into outputDir through SaveConfig, so every file gets its hash
        /// header. An exception is returned in the out parameter and turned into false; it is
        /// logged only in QA builds.
        /// </summary>
        public static bool ExtractConfigsZip(Stream zipContent, string outputDir, out Exception exception)
        {
            exception = null;
            try
            {
                using (var zipStorer = ZipStorer.Open(zipContent, FileAccess.Read))
                {
                    var dir = zipStorer.ReadCentralDir();
                    foreach (var entry in dir)
                    {
                        // One entry that resolves outside outputDir stops the whole extraction
                        // with false; entries already written stay on disk.
                        if (!IsPathInsideDirectory(outputDir, entry.FilenameInZip))
                        {
                            Logger.Info("Config archive entry {0} points outside of the output directory", entry.FilenameInZip);
                            return false;
                        }
                        // Each entry is unpacked fully into memory, then rewound so the hash and
                        // copy start at its first byte.
                        var memoryStream = new MemoryStream();
                        if (!zipStorer.ExtractFile(entry, memoryStream))
                        {
                            return false;
                        }
                        memoryStream.Seek(0, SeekOrigin.Begin);
                        SaveConfig(memoryStream, outputDir, entry.FilenameInZip);
                    }
                    Logger.Info("Extracted {0} files from config archive", dir.Count);
                    return true;
                }
            }
            catch (Exception e)
            {
                exception = e;

                if (Toolbox.QAEnvironment())
                {
                    Logger.Error(e.ToString());
                }

                return false;
            }
        }

        /// <summary>
        /// Resolves dir + fileName and requires it to lie strictly below dir. For a directory
        /// "/data/Levels_tmp/", "a.txt" passes, while "../a.txt" and an empty name fail, as does a
        /// name that resolves to the directory itself. dir must end with a separator, as all config
        /// directories here do.
        /// </summary>
        private static bool IsPathInsideDirectory(string dir, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(dir + fileName);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal) && fullPath.Length > basePath.Length;
        }

        private static void SaveDownloadedConfigToTempDir(MemoryStream contents, string fileName)
        {
            SaveConfig(contents, GetTempConfigDir(), fileName);
        }

        /// <summary>
        /// File layout: the 16-byte HMAC-MD5 of the contents under the file's own key, then "\r\n",
        /// then the contents. dir must end with a separator.
        /// </summary>
        private static void SaveConfig(MemoryStream contents, string dir, string fileName)
        {
            // Append HMAC
            using(var hmac = new HMACMD5(GetFileHMACKey(fileName)))
            {
                contents.Seek(0, SeekOrigin.Begin);
                var hash = hmac.ComputeHash(contents);
                using (var destinationStream = new FileStream(dir + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    destinationStream.Write(hash, 0, hash.Length);
                    // Add some non-random text so we can tell whether the bad hash was stored because of a bug
                    destinationStream.WriteByte((byte) '\r');
                    destinationStream.WriteByte((byte) '\n');
                    contents.WriteTo(destinationStream);
                }
            }
        }

        /// <summary>
        /// Returns the file positioned after its header when the stored hash matches, or when
        /// nothing follows the header. A missing file returns null. Any other mismatch returns null
        /// and schedules deletion of the whole downloaded directory.
        /// </summary>
        public static Stream OpenExternalConfigStream(string dir, string fileName)
        {
            var fullpath = dir + fileName;
            lock (lockObject)
            {
                if (File.Exists(fullpath))
                {
                    // Check hash
                    using (var hmac = new HMACMD5(GetFileHMACKey(fileName)))
                    {
                        var file = new FileStream (fullpath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        try
                        {
                            // Reads the 16-byte hash plus the two line-break bytes; a shorter file
                            // fails the check.
                            var storedHash = new byte[hmac.HashSize / 8 + 2];
                            if (file.Read(storedHash, 0, storedHash.Length) == storedHash.Length)
                            {
                                var newLineFound = storedHash[storedHash.Length - 2] == '\r' && storedHash[storedHash.Length - 1] == '\n';
                                if (newLineFound)
                                {
                                    Array.Resize(ref storedHash, storedHash.Length - 2);

                                    var streamStart = file.Position;
                                    var hash = hmac.ComputeHash(file);
                                    file.Seek(streamStart, SeekOrigin.Begin);
                                    newLineFound = Toolbox.AreByteArraysEqual(storedHash, hash);
                                    // The variable now holds the hash comparison result. An empty
                                    // body is accepted, and the stream is already rewound to the
                                    // start of the contents.
                                    if (newLineFound || streamStart == file.Length)
                                        return file;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // The stream is disposed before rethrowing, because ownership would
                            // only have passed to the caller on success.
                            file.Dispose();
                            throw;

                        }
                        file.Dispose();
                    }
                    // Reached for a short file, a missing "\r\n", or a wrong hash; the deletion
                    // runs later on the main thread, after this method has returned null.
                    Logger.Info("Config file {0} has failed hash check", fileName);
                    // Corrupted file; remove it
                    Lime.Application.InvokeOnMainThread(() =>
                    {
                        DeleteDownloadedConfigs();
                    });
                }
            }
            return null;
        }

        private static bool DownloadedOrOverriddenConfigFileExists(string fileName)
        {
            return File.Exists(GetDownloadedOrOverriddenConfigDir() + fileName);
        }

        private static Stream OpenDownloadedOrOverriddenConfigStream(string fileName)
        {
            return OpenExternalConfigStream(GetDownloadedOrOverriddenConfigDir(), fileName);
        }

        private static Stream OpenDownloadedConfigStream(string fileName)
        {
            return OpenExternalConfigStream(GetDownloadedConfigDir(), fileName);
        }

        /// <summary>
        /// Reads the first line of Version.txt through the full lookup chain; -1 when it cannot be
        /// parsed.
        /// </summary>
        public static int GetCurrentVersion()
        {
            using (var stream = OpenConfigFile(VersionFile))
            {
                return ReadInteger(stream);
            }
        }

        /// <summary>
        /// The StreamReader is not disposed, so the underlying stream stays open for the caller to
        /// dispose. An empty or non-numeric first line gives -1.
        /// </summary>
        private static int ReadInteger(Stream stream)
        {
            try
            {
                return int.Parse(new StreamReader(stream).ReadLine());
            }
            catch (Exception e)
            {
                Logger.Info("Error parsing config version: {0}", e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Returns whether a directory was removed; the override directory is not touched.
        /// </summary>
        public static bool DeleteDownloadedConfigs()
        {
            lock (lockObject)
            {
                if (Directory.Exists(GetDownloadedConfigDir()))
                {
                    Directory.Delete(GetDownloadedConfigDir(), recursive: true);

                    Logger.Write ("[Trace]: Delete downloaded configs");

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Lets other code run a delegate under lockObject, serialized with config directory
        /// access. A null delegate returns null.
        /// </summary>
        public static object ExecuteLocked(Func<object> method)
        {
            lock(lockObject)
            {
                return method?.Invoke();
            }
        }

        private static bool FullConfigDump = false;

        /// <summary>
        /// Resets the throttle so the next check runs at once, unless one is already running.
        /// </summary>
        public static void TryForceCheckUpdatesCheat()
        {
            checkStartedAt = DateTime.MinValue;
            CheckUpdatesAndReload();
        }

        /// <summary>
        /// Starts the countdown without awaiting it, so the menu callback returns immediately.
        /// </summary>
        private static void CheckForUpdatesAfterCheat(long ms)
        {
            hio(ms);
        }

        /// <summary>
        /// Builds the QA menu for loading configs from each source, opening the loader dialog,
        /// dumping the config, delayed or forced update checks, and deleting downloaded configs.
        /// Load failures are logged and shown as alerts on the main thread.
        /// </summary>
        public static Section AddCheatSection(Menu menu)
        {
            var section = menu.Section("Config");
            section.Item("Load local Config.txt", async () => 
            {
                try {
                    await CfgManager.LoadConfigAsync(Toolbox.GetRaveID(), The.Progress, onlyLocal: true);
                }
                catch (Exception e)
                {
                    Logger.Write("[QA]: Failed to load local Config.txt: " + e);
                    Lime.Application.InvokeOnMainThread(() => {
                        new AlertDialog("QAMESSAGE: Failed to load local Config.txt, see logs for more info", Layer.Alert);    
                    });
                }
            });
            section.Item("Load downloaded Config.txt", async () =>
            {
                try {
                    await CfgManager.LoadConfigAsync(Toolbox.GetRaveID(), The.Progress, onlyLocal: false);
                }
                catch (Exception e)
                {
                    Logger.Write("[QA]: Failed to load downloaded Config.txt: " + e);
                    Lime.Application.InvokeOnMainThread(() => {
                        new AlertDialog("QAMESSAGE: Failed to load downloaded config, see logs for more info", Layer.Alert);    
                    });
                }
            });
            section.Item("Load downloaded Levels.zip", async () =>
            {
                try
                {
                    await CfgManager.ReloadAllConfigsAsync(Toolbox.GetRaveID(), The.Progress);
                }
                catch (Exception e)
                {
                    Logger.Write("[QA]: Failed to reload downloaded Levels.zip: " + e);
                    Lime.Application.InvokeOnMainThread(() => {
                        new AlertDialog("QAMESSAGE: Failed to reload downloaded Levels.zip", Layer.Alert);    
                    });
                }
            });
            section.Item("Open config loader", () =>
            {
                new ConfigLoaderDialog();
            });
            section.Item("Dump config to log", () => { The.Config.Dump(FullConfigDump); });
            section.CheckBox("Full config dump",
                () => FullConfigDump, 
                () => { FullConfigDump = !FullConfigDump; });
            var checkAfterSection = section.SubSection("check for udpates after");
            foreach (var seconds in new [] {2, 5, 10, 15, 20, 25, 30, 60})
            {
                // Each delay item captures its own copy of the seconds value.
                var secs = seconds;
                checkAfterSection.Item($"{seconds}s", () => CheckForUpdatesAfterCheat(secs * 1000));
            }
            section.Item("Try force check updates", () => TryForceCheckUpdatesCheat());
            section.Item("Delete downloaded configs", () => DeleteDownloadedConfigs());
            return section;
        }

        /// <summary>
        /// Writes the current config state for the debug overlay. Calling GetCurrentVersion opens
        /// and reads Version.txt on each call.
        /// </summary>
        public static void WriteDebugOverlay(Action<string> writeLine)
        {
            writeLine("current rave:" + Toolbox.GetRaveID());
            writeLine("server: " + GetServerUrl());
            writeLine("config version: " + GetCurrentVersion());
            writeLine("LastUpdate status " + lastUpdateStatus);
            writeLine("Last check started at: " + checkStartedAt);
            writeLine("Pending configs: " + pendingConfigsCount);
            if (loadedConfigInfo == null)
            {
                writeLine("Config not loaded!");
            }
            else
            {
                writeLine("LastLoadedConfig: " + loadedConfigInfo.Id);
                writeLine("For raveId: " + loadedConfigInfo.RaveId);
                writeLine("LoadingStartedAt: " + loadedConfigInfo.LoadingStartedAt);
                writeLine("LoadingEndedAt: " + loadedConfigInfo.LoadingEndedAt);
                writeLine("AppliedAt: " + loadedConfigInfo.AppliedAt);
            }
            if (configsWillBeCheckedByCheatAfterSeconds > 0)
            {
                writeLine($"checking updates after {configsWillBeCheckedByCheatAfterSeconds}ms");
            }
            if (currentUpdateTask != null)
            {
                writeLine("checking updates!");
            }
            writeLine($"Max client available cities: {Globals.MaxClientAvailableCities}");
            writeLine($"Max server available cities: {The.Config.MaxServerAvailableCities}");
        }

        /// <summary>
        /// Waits mst milliseconds by polling about every millisecond, publishing the remaining time
        /// for the overlay. It then clears that value and forces an update check.
        /// </summary>
        internal static async Task hio(long mst)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < mst)
            {
                configsWillBeCheckedByCheatAfterSeconds = mst - sw.ElapsedMilliseconds;
                await Task.Delay(1);
            }

            configsWillBeCheckedByCheatAfterSeconds = 0;
            sw.Stop();
            TryForceCheckUpdatesCheat();
        }
    }
}

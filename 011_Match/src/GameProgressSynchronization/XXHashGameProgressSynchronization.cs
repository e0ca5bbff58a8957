/*
 * Synchronizes the player's saved game progress with the copy stored through BrainCloud, and adds
 * a debug menu for the same flow. SyncGameProgress is a coroutine. It downloads the server copy,
 * decodes it and loads the matching local profile. It then keeps local, takes server, or asks the
 * player, and writes the outcome into the caller's TaskResult, where the first status written
 * wins. Change detection compares freshly computed checksums with the ones stored in
 * GameProgressExtraData after the previous sync, and ProgressChangedDetector picks which of three
 * checksum kinds to compare. UploadGameProgressAsync and the server-adoption path refresh those
 * stored checksums and the static LastTimeProgressUploaded, which later syncs read to decide
 * whether to skip the server check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;

namespace Match.GameProgressSynchronization
{
    public class XXHashGameProgressSynchronization : IGameProgressSynchronization
    {
        /// <summary>
        /// Builds the debug menu section. Each checkbox reads and flips a flag on the shared
        /// GameProgressSynchronizationConfig, so a change applies to the next sync or upload that
        /// reads the flag.
        /// </summary>
        public static RainbowDash.Section AddCheatSection(RainbowDash.Menu menu)
        {
            var section = menu.Section("GameProgress synchronization");
            section.CheckBox("UseNewXXHashFlow",
                () => The.Config.GameProgressSynchronizationConfig.UseNewXXHashFlow,
                () => The.Config.GameProgressSynchronizationConfig.UseNewXXHashFlow =
                    !The.Config.GameProgressSynchronizationConfig.UseNewXXHashFlow);
            section.CheckBox("CalculateLegacyChecksum",
                () => The.Config.GameProgressSynchronizationConfig.CalculateLegacyChecksum,
                () => The.Config.GameProgressSynchronizationConfig.CalculateLegacyChecksum =
                    !The.Config.GameProgressSynchronizationConfig.CalculateLegacyChecksum);
            section.CheckBox("CalculateBrainCloudChecksum",
                () => The.Config.GameProgressSynchronizationConfig.CalculateBrainCloudChecksum,
                () => The.Config.GameProgressSynchronizationConfig.CalculateBrainCloudChecksum =
                    !The.Config.GameProgressSynchronizationConfig.CalculateBrainCloudChecksum);
            section.CheckBox("CheckTimestamp",
                () => The.Config.GameProgressSynchronizationConfig.CheckTimestamp,
                () => The.Config.GameProgressSynchronizationConfig.CheckTimestamp =
                    !The.Config.GameProgressSynchronizationConfig.CheckTimestamp);
            // The entered text is parsed as whole seconds. SyncGameProgress compares this interval
            // with the time since LastTimeProgressUploaded to decide whether to upload local
            // progress without downloading the server copy first.
            section.Item("Set interval for uploading local progress without checking the server",
                () =>
                {
                    var textInputDialog = new TextInputDialog("Enter interval in seconds",
                        new Regex(@"\d+"), "");
                    textInputDialog.Closed += s => The.Config.GameProgressSynchronizationConfig
                        .UploadLocalProgressWithoutServerCheckInterval = TimeSpan.FromSeconds(int.Parse(s));
                });
            // A zero interval turns that shortcut off for any non-negative elapsed time, because
            // delta < TimeSpan.Zero cannot hold then.
            section.Item("Remove interval for uploading local progress without checking the server",
                () => The.Config.GameProgressSynchronizationConfig
                    .UploadLocalProgressWithoutServerCheckInterval = TimeSpan.Zero);
            // Stops any running sync before starting a new one, so the new sync starts from a
            // stopped state rather than alongside an earlier run.
            section.Item("Force sync",
                () =>
                {
                    The.SocialManager.TryStopSync();
                    The.SocialManager.TrySync();
                });
            // Both debug coroutines run as world tasks and yield until their background hashing or
            // download tasks complete.
            section.Item("Find local changes since last sync", () => The.World.Tasks.Add(DebugFindLocalProgressChanges()));
            section.Item("Find server changes since last sync", () => The.World.Tasks.Add(DebugFindServerProgressChanges()));

            return section;
        }

        /// <summary>
        /// Compares the live progress with the profile saved at the last upload and reports the
        /// first differing hash entry through an alert. The live progress is deep-cloned first, so
        /// PrintChanges hashes a snapshot on a worker thread instead of the object the game keeps
        /// using.
        /// </summary>
        private static IEnumerator<object> DebugFindLocalProgressChanges()
        {
            GameProgress lastSyncProfile;
            var p = The.ApplicationData.Progress.DeepClone();
            The.ApplicationData.TryLoadLastSyncedProfile(The.ApplicationData.ProgressOwner, out lastSyncProfile);
            yield return PrintChanges(p, lastSyncProfile);

            var dumpTask = Task.Run(() => (p1: p.CalcCheckSumXXHash64Debug(), p2: lastSyncProfile.CalcCheckSumXXHash64Debug()));
            yield return Toolbox.YieldUntilIsCompleted(dumpTask);
        }

        /// <summary>
        /// Downloads and decodes the server copy the same way SyncGameProgress does, then diffs it
        /// against the last synced profile. A failed download or an undecodable payload shows an
        /// alert and ends the coroutine.
        /// </summary>
        private static IEnumerator<object> DebugFindServerProgressChanges()
        {
            GameProgress lastSyncProfile;
            The.ApplicationData.TryLoadLastSyncedProfile(The.ApplicationData.ProgressOwner, out lastSyncProfile);
            var task = DownloadGameProgressAsync();
            yield return Toolbox.YieldUntilIsCompleted(task);
            var downloadResult = task.Result;
            if (downloadResult.Status != RemoteStorage.GameProgressDownloadResult.StatusCode.Ok)
            {
                new AlertDialog("Failed to load progress from the server", Layer.Alert);
                yield break;
            }
            var serverProgressTask = GetParsedProgressAsync(downloadResult);
            yield return Toolbox.YieldUntilIsCompleted(serverProgressTask);
            var serverProgress = serverProgressTask.Result;
            if (serverProgress == null)
            {
                new AlertDialog("Failed to parse server progress", Layer.Alert);
                yield break;
            }
            yield return PrintChanges(serverProgress, lastSyncProfile);
        }

        /// <summary>
        /// Shared by all instances because it is static. It is set after a successful upload or
        /// after adopting server progress, and cleared when the progress owner changes. Each sync
        /// reads it at the start to decide whether the server check can be skipped.
        /// </summary>
        public static DateTime? LastTimeProgressUploaded
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Copied from the sync's TaskResult in SyncGameProgress's finally block, so it holds the
        /// status of the most recent sync that finished or was aborted.
        /// </summary>
        public static GameProgressSynchronizationStatus LastSyncStatus
        {
            get;
            private set;
        }

        /// <summary>
        /// Selects which of the three stored checksum kinds ProgressChangedDetector compares
        /// against. GetComparisonMode chooses it from which stored pairs are present in the extra
        /// data.
        /// </summary>
        private enum ComparisonMode
        {
            Legacy,
            BrainCloud,
            XXHash64
        }

        /// <summary>
        /// One set of checksums for a single progress. A field left at 0 means that kind was not
        /// calculated, which is also how GetComparisonMode reads a stored value of 0.
        /// </summary>
        private class Checksums
        {
            public int Legacy;
            public int BrainCloud;
            public ulong XXHash64;

            public override string ToString()
            {
                return $"{Legacy} {BrainCloud} {XXHash64}";
            }
        }
        
        /// <summary>
        /// Runs a whole sync as a coroutine. Every wait on a Task goes through
        /// Toolbox.YieldUntilIsCompleted, and nested coroutines are yielded directly. The outcome
        /// reaches the caller only through syncStatus and the progress switched into
        /// ApplicationData.
        /// </summary>
        public IEnumerator<object> SyncGameProgress(
            string userId,
            List<string> previousIds,
            RemoteStorage.UserInfo info,
            TaskResult<GameProgressSynchronizationStatus> syncStatus)
        {
            try
            {
                // Only the first status set during a run sticks. For example, after a corrupted
                // payload sets CorruptedProfile, the NetworkError set by LoadProgressOrLogout is
                // ignored and the caller sees CorruptedProfile. No status is recorded unless
                // syncStatus starts at None.
                void SetSyncStatus(GameProgressSynchronizationStatus status)
                {
                    if (syncStatus.Value != GameProgressSynchronizationStatus.None)
                    {
                        return;
                    }
                    syncStatus.Value = status;
                }

                // Fallback for every failure to use the server copy. It switches to a local
                // profile for this user or one of previousIds if one exists; otherwise it records
                // a crash report and logs the user out.
                IEnumerator<object> LoadProgressOrLogout()
                {
                    SetSyncStatus(GameProgressSynchronizationStatus.NetworkError);
                    GameProgress localReplacementIfExists;
                    if (ProfilesLocalDB.TryGetProfile(userId, previousIds, out localReplacementIfExists))
                    {
                        Logger.Write("[Sync]: error : switch to local progress");
                        The.ApplicationData.SwitchProgressTo(userId, localReplacementIfExists);
                        yield break;
                    }
                    Logger.Write("[Sync]: error : logout");
                    Crashlytics.RecordException(new FailedToLoadRemoteProfileWithoutLocalProfileException());
                    The.SocialManager.LogOut();
                }

                // A user change that previousIds does not cover clears the upload time. This keeps
                // the throttled upload below from pushing the old owner's progress for the new
                // user.
                if (userId != The.ApplicationData.ProgressOwner 
                    && (previousIds == null || !previousIds.Contains(The.ApplicationData.ProgressOwner)))
                {
                    Logger.Write("[Sync] : progress owner changed");
                    LastTimeProgressUploaded = null;
                }

                // Throttle shortcut. Example: with an interval of 300 s and a last upload 120 s
                // ago, delta is 120 s < 300 s. Local progress is uploaded with freshly computed
                // checksums and the server copy is never downloaded. At 400 s, the normal download
                // path runs.
                if (LastTimeProgressUploaded != null)
                {
                    var currentTime = DateTime.Now;
                    var delta = currentTime - LastTimeProgressUploaded;
                    var intervalBetweenChecks = The.Config.GameProgressSynchronizationConfig
                        .UploadLocalProgressWithoutServerCheckInterval;
                    if (delta < intervalBetweenChecks)
                    {
                        Logger.Write("[Sync] : too little time has passed since previous upload");
                        SetSyncStatus(GameProgressSynchronizationStatus.Local);
                        yield return Toolbox.YieldUntilIsCompleted(UploadGameProgressAsync(info));
                        yield break;
                    }
                }

                var downloadTask = DownloadGameProgressAsync();
                yield return Toolbox.YieldUntilIsCompleted(downloadTask);
                var downloadResult = downloadTask.Result;
                // Only Ok continues to decoding. NetworkError falls back to a local profile or
                // logout. Any other status ends the sync without setting a status, so syncStatus
                // keeps whatever it held.
                switch (downloadResult.Status)
                {
                    case RemoteStorage.GameProgressDownloadResult.StatusCode.Ok:
                        break;
                    // With nothing on the server, the profile to upload is chosen in this order:
                    // this user's or a previous id's local profile, then a stored guest profile
                    // (removed from KnownProfiles once taken), then a freshly initialised
                    // GameProgress.
                    case RemoteStorage.GameProgressDownloadResult.StatusCode.NotExists:
                        SetSyncStatus(GameProgressSynchronizationStatus.NotExists);
                        if (!ProfilesLocalDB.TryGetProfile(userId, previousIds, out var profile))
                        {
                            if (ProfilesLocalDB.TryGetProfile("[guest]", null, out profile))
                            {
                                Logger.Write("[Sync] : no server profile : use guest profile");
                                The.ApplicationData.KnownProfiles.Remove("[guest]");
                            }
                            else
                            {
                                Logger.Write("[Sync] : no server profile : use new profile");
                                profile = new GameProgress();
                                profile.Init();
                            }
                        }
                        The.ApplicationData.SwitchProgressTo(userId, profile);
                        // Uploading right after the switch makes the chosen profile the server
                        // copy and stores its checksums as the baseline for the next sync.
                        yield return Toolbox.YieldUntilIsCompleted(UploadGameProgressAsync(info));
                        yield break;
                    case RemoteStorage.GameProgressDownloadResult.StatusCode.NetworkError:
                        yield return LoadProgressOrLogout();
                        yield break;
                    default:
                        yield break;
                }

                // GetParsedProgressAsync returns null both when no payload was present and when
                // decompression failed. Both cases are treated as a corrupted profile.
                var serverProgressTask = GetParsedProgressAsync(downloadResult);
                yield return Toolbox.YieldUntilIsCompleted(serverProgressTask);
                var serverProgress = serverProgressTask.Result;

                if (serverProgress == null)
                {
                    Logger.Write("[Sync] : corrupted profile");
                    SetSyncStatus(GameProgressSynchronizationStatus.CorruptedProfile);
                    Crashlytics.RecordException(new FailedToValidateRemoteProfile());
                    yield return LoadProgressOrLogout();
                    yield break;
                }

                // A server copy that fails VerifyDownloadedProgressVersion gets the same fallback
                // as a network error, with UnsupportedVersion recorded first.
                if (!VerifyDownloadedProgressVersion(serverProgress))
                {
                    Logger.Write("[Sync] : unsupported version");
                    SetSyncStatus(GameProgressSynchronizationStatus.UnsupportedVersion);
                    yield return LoadProgressOrLogout();
                    yield break;
                }

                // With no local profile to compare against, the server copy is adopted outright.
                // Its checksums are computed in the mode implied by this user's stored extra data
                // and written as both the local and the server values, so the next sync sees
                // neither side as changed until one of them moves.
                if (!ProfilesLocalDB.TryGetProfile(userId, previousIds, out GameProgress localProgress))
                {
                    Logger.Write("[Sync] : no local profile");
                    var extraData = The.ApplicationData.GetProgressExtraData(userId);
                    var comparisonMode = ProgressChangedDetector.GetComparisonMode(extraData);
                    var calculateServerChecksumsTask = Task.Run(() => CalculateChecksums(serverProgress, comparisonMode));
                    yield return Toolbox.YieldUntilIsCompleted(calculateServerChecksumsTask);
                    SetSyncStatus(GameProgressSynchronizationStatus.Server);
                    The.ApplicationData.SwitchProgressTo(userId, serverProgress);

                    UpdateLocalChecksums(extraData, calculateServerChecksumsTask.Result);
                    UpdateServerChecksums(extraData, calculateServerChecksumsTask.Result);
                    LastTimeProgressUploaded = DateTime.Now;
                    yield break;
                }

                // When timestamp checking is on and both copies carry the same upload timestamp,
                // local progress is kept and re-uploaded without any hashing.
                if (The.Config.GameProgressSynchronizationConfig.CheckTimestamp
                    && localProgress.ServerSynchronizationInfo != null
                    && serverProgress.ServerSynchronizationInfo != null
                    && localProgress.ServerSynchronizationInfo.Timestamp ==
                    serverProgress.ServerSynchronizationInfo.Timestamp)
                {
                    Logger.Write("[Sync] : same timestamp");
                    SetSyncStatus(GameProgressSynchronizationStatus.Local);
                    The.ApplicationData.SwitchProgressTo(userId, localProgress);
                    yield return Toolbox.YieldUntilIsCompleted(UploadGameProgressAsync(info));
                    yield break;
                }

                // If the local profile is the live Progress, it is deep-cloned so the background
                // hashing reads a snapshot. A profile loaded from storage is not the live object
                // and is used as is.
                var p1 = The.ApplicationData.Progress == localProgress ? localProgress.DeepClone() : localProgress;
                The.ApplicationData.TryLoadLastSyncedProfile(userId, out var lastSyncProfile);
                var progressChangedDetector = new ProgressChangedDetector(The.ApplicationData.GetProgressExtraData(userId), p1, serverProgress, lastSyncProfile);

                // Keeps local progress: makes it current and uploads it with the checksums already
                // computed from the snapshot, so the upload does not hash again.
                IEnumerator<object> UploadLocalProgressAsync()
                {
                    SetSyncStatus(GameProgressSynchronizationStatus.Local);
                    The.ApplicationData.SwitchProgressTo(userId, localProgress);
                    yield return Toolbox.YieldUntilIsCompleted(UploadGameProgressAsync(info, progressChangedDetector.LocalChecksums));
                }

                // Takes the server copy: makes it current and records its checksums as both the
                // local and the server values. It then sets LastTimeProgressUploaded as an upload
                // would, which enables the throttle shortcut for the next sync.
                IEnumerator<object> UseServerProgressAsync()
                {
                    SetSyncStatus(GameProgressSynchronizationStatus.Server);
                    The.ApplicationData.SwitchProgressTo(userId, serverProgress);
                    
                    var progressExtraData = The.ApplicationData.GetProgressExtraData(userId);
                    UpdateLocalChecksums(progressExtraData, progressChangedDetector.ServerChecksums);
                    UpdateServerChecksums(progressExtraData, progressChangedDetector.ServerChecksums);
                    LastTimeProgressUploaded = DateTime.Now;
                    yield return null;
                }

                // Must complete before IsServerProgressChanged and IsLocalProgressChanged are
                // called, because they read the checksum fields this fills.
                yield return Toolbox.YieldUntilIsCompleted(progressChangedDetector.CalculateChecksums());

                // The order of these checks matters. A side that has not changed always gives way
                // to the side that has, and when neither changed, local wins here. The emptiness,
                // version and conflict rules apply only when both sides changed.
                if (progressChangedDetector.IsServerProgressChanged() == false)
                {
                    Logger.Write("[Sync] : same server progress : use local");
                    yield return UploadLocalProgressAsync();
                }
                else if (!progressChangedDetector.IsLocalProgressChanged())
                {
                    Logger.Write("[Sync] : same local progress : use server");
                    yield return UseServerProgressAsync();
                }
                else if (!localProgress.IsEmpty() && serverProgress.IsEmpty())
                {
                    Logger.Write("[Sync] : empty server progress : use local");
                    yield return UploadLocalProgressAsync();
                }
                else if (localProgress.IsEmpty() && !serverProgress.IsEmpty())
                {
                    Logger.Write("[Sync] : empty local progress : use server");
                    yield return UseServerProgressAsync();
                }
                else if (Toolbox.TryParseVersion(localProgress.Version) is var localVersion &&
                         Toolbox.TryParseVersion(serverProgress.Version) is var serverVersion &&
                         localVersion != null &&
                         ((serverVersion == null ||
                           Toolbox.IsSecondVersionGreaterThanFirst(serverVersion, localVersion))) &&
                         localProgress.TotalLevelsCompleted >= serverProgress.TotalLevelsCompleted)
                {
                    Logger.Write("[Sync] : client update : use local");
                    yield return UploadLocalProgressAsync();
                }
                else
                {
                    if (Toolbox.QAEnvironment())
                    {
                        WELRARIOBrainCloudWrapper.DumpProgresses(false, localProgress, serverProgress);
                    }

                    // A debug setting can suppress the conflict dialog, in which case local
                    // progress wins.
                    if (Testing.DebugData.TryGetInstance(out var debugData) && debugData.DisableSaveConflictDialog)
                    {
                        Logger.Write("[Sync] : cheat avoid conflict : use local");
                        yield return UploadLocalProgressAsync();
                    }
                    else
                    {
                        Logger.Write("[Sync] : show conflict");
                        Logger.Write($"[Sync] : ComparisonMode: {progressChangedDetector.ComparisonMode}");
                        Logger.Write($"[Sync] : Local :    {progressChangedDetector.LocalChecksums}");
                        Logger.Write($"[Sync] : Server :   {progressChangedDetector.ServerChecksums}");
                        Logger.Write($"[Sync] : LastSync : {progressChangedDetector.LastSyncChecksums}");
                        Logger.Write($"[Sync] : ExtraData : {progressChangedDetector.GetExtraDataDump()}");
                        var choice = new SaveConflictDialog(localProgress, serverProgress);
                        yield return choice.Run();
                        // The preferred side is the one with more completed levels, and a tie goes
                        // to server. Example: local 41 vs server 40 prefers Local, and 40 vs 40
                        // prefers Server. The tracking event reports 1 when the player picked the
                        // side that was not preferred.
                        var preferredChoice = localProgress.TotalLevelsCompleted <= serverProgress.TotalLevelsCompleted ?
                            SaveConflictDialog.PlayerChoice.Server :
                            SaveConflictDialog.PlayerChoice.Local;
                        var city = (choice.Choice == SaveConflictDialog.PlayerChoice.Local
                                ? localProgress
                                : serverProgress).GetCurrentCity();
                        DataTracking.FireEvent("app", "profile_version_conflict", choice.Choice == SaveConflictDialog.PlayerChoice.Local ? "device" : "server", "select", choice.Choice != preferredChoice ? 1 : 0,
                            new DataTracking.StandardStats(),
                            new DataTracking.LocationStats(city),
                            new DataTracking.ABTestStats(),
                            new DataTracking.FlagStats(),
                            new DataTracking.UserStats());
                        // The merge runs on both progresses before either is applied, whichever
                        // side the player chose.
                        RemoteStorage.TryMergeVipAccountProgress(localProgress, serverProgress);
                        // This exception is only recorded as a report carrying the choice, the
                        // preferred choice and the comparison mode; it is never thrown.
                        var error = new ConflictDuringProgressSyncException();
                        Toolbox.AddCustomData(error, "Choise", choice.Choice.ToString());
                        Toolbox.AddCustomData(error, "PreferredChoise", preferredChoice.ToString());
                        Toolbox.AddCustomData(error, "UsedPreferredChoise", (choice.Choice == preferredChoice).ToString());
                        Toolbox.AddCustomData(error, "ComparisonMode", progressChangedDetector.ComparisonMode.ToString());
                        Crashlytics.RecordException(error);
                        if (choice.Choice == SaveConflictDialog.PlayerChoice.Local)
                        {
                            Logger.Write("[Sync] : conflict : local");
                            yield return UploadLocalProgressAsync();
                        }
                        else
                        {
                            Logger.Write("[Sync] : conflict : server");
                            yield return UseServerProgressAsync();
                        }
                    }
                }
            }
            finally
            {
                // Runs on normal completion, on every yield break, on an exception and when the
                // enumerator is disposed early, so the static status and the sync date are
                // refreshed in every case.
                LastSyncStatus = syncStatus.Value;
                RemoteStorage.LastTimeProgressSyncedDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Legacy and BrainCloud values are stored only while their config flags are on, so with a
        /// flag off the old stored value stays. The XXHash64 value is always overwritten.
        /// </summary>
        private void UpdateLocalChecksums(
            GameProgressExtraData extraData, Checksums checksums)
        {
            if (The.Config.GameProgressSynchronizationConfig.CalculateLegacyChecksum)
            {
                extraData.LocalProgressCheckSum = checksums.Legacy;
            }

            if (The.Config.GameProgressSynchronizationConfig.CalculateBrainCloudChecksum)
            {
                extraData.LocalProgressBrainCloudCheckSum = 
                    checksums.BrainCloud;
            }

            extraData.LocalProgressCheckSumXXHash64 = checksums.XXHash64;
        }

        /// <summary>
        /// Follows the same rule as UpdateLocalChecksums, for the server-side fields.
        /// </summary>
        private void UpdateServerChecksums(
            GameProgressExtraData extraData, Checksums checksums)
        {
            if (The.Config.GameProgressSynchronizationConfig.CalculateLegacyChecksum)
            {
                extraData.ServerProgressCheckSum = checksums.Legacy;
            }

            if (The.Config.GameProgressSynchronizationConfig.CalculateBrainCloudChecksum)
            {
                extraData.ServerProgressBrainCloudCheckSum =
                    checksums.BrainCloud;
            }

            extraData.ServerProgressCheckSumXXHash64 = checksums.XXHash64;
        }

        /// <summary>
        /// A null progress, such as a missing last synced profile, yields all zeros. Each optional
        /// kind is computed when its flag is on or when it is the mode being compared, and
        /// otherwise stays 0. Example: with both flags off and mode BrainCloud, Legacy is 0 and
        /// BrainCloud gets a real value. XXHash64 is always computed.
        /// </summary>
        private static Checksums CalculateChecksums(
            GameProgress progress, ComparisonMode? mode = null)
        {
            if (progress == null)
            {
                return new Checksums();
            }
            return new Checksums
            {
                Legacy = The.Config.GameProgressSynchronizationConfig.CalculateLegacyChecksum
                         || mode == ComparisonMode.Legacy
                    ? progress.CalcCheckSum()
                    : 0,
                BrainCloud = The.Config.GameProgressSynchronizationConfig.CalculateBrainCloudChecksum
                             || mode == ComparisonMode.BrainCloud
                    ? progress.CalcCheckSumBrainCloud()
                    : 0,
                XXHash64 = progress.CalcCheckSumXXHash64()
            };
        }

        /// <summary>
        /// Before Version 2.0.1, there were no versions for change stages and opening cities
        /// </summary>
        private bool VerifyDownloadedProgressVersion(GameProgress downloadedProgress)
        {
            // Returns true whenever either version fails to parse, so an unparseable version never
            // blocks a sync. Otherwise it returns false exactly when
            // IsSecondVersionGreaterThanFirst(threshold, downloaded) holds.
            var versionThatDoNotSupportDownloadedVersion = Toolbox.TryParseVersion("201");
            var parsedDownloadedVersion = Toolbox.TryParseVersion(downloadedProgress.Version);
            if (versionThatDoNotSupportDownloadedVersion == null || parsedDownloadedVersion == null)
            {
                return true;
            }

            if (Toolbox.IsSecondVersionGreaterThanFirst(versionThatDoNotSupportDownloadedVersion, parsedDownloadedVersion))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prefers the already parsed BrainCloud object; otherwise decompresses the compressed
        /// payload on a worker thread. A null result means neither was present or decompression
        /// failed.
        /// </summary>
        private static async Task<GameProgress> GetParsedProgressAsync(RemoteStorage.GameProgressDownloadResult downloadResult)
        {
            if (downloadResult.BrainCloudData != null)
            {
                return downloadResult.BrainCloudData;
            }
            if (downloadResult.CompressedData != null)
            {
                return await Task.Run(() => RemoteStorage
                        .TryDecompressGameProgress(downloadResult.CompressedData, out var progress)
                    ? progress
                    : null);
            }
            return null;
        }

        /// <summary>
        /// Waits for BrainCloud initialization, then wraps the callback-based download in a Task.
        /// The TaskCompletionSource's SetResult is passed as the callback, so the awaited task
        /// completes with whatever result the callback delivers.
        /// </summary>
        private static async Task<RemoteStorage.GameProgressDownloadResult> DownloadGameProgressAsync()
        {
            await The.BrainCloud.WaitTillInitializedAsync().ConfigureAwait(false);
            var completionSource = new TaskCompletionSource<RemoteStorage.GameProgressDownloadResult>();
            The.BrainCloud.DownloadProgress(completionSource.SetResult, true);
            return await completionSource.Task.ConfigureAwait(false);
        }

        /// <summary>
        /// Uploads the current progress and, on success, records its checksums as both the local
        /// and the server values. The live progress gets a fresh UpdatedTimeStamp before cloning so
        /// the uploaded copy carries it. Passing checksums skips hashing.
        /// </summary>
        private async Task UploadGameProgressAsync(
            RemoteStorage.UserInfo info,
            Checksums checksums = null)
        {
            var completionSource = new TaskCompletionSource();

            The.Progress.UpdatedTimeStamp = TimeServer.GetTime();
            DataTracking.FireEvent("app", "profile_upload", "", "start", 1, new DataTracking.StandardStats());
            var progress = The.Progress.DeepClone();

            await The.BrainCloud.WaitTillInitializedAsync().ConfigureAwait(false);
            // When no checksums were supplied, they are computed from the clone on a worker thread
            // with no comparison mode, so only the config flags decide the optional kinds.
            if (checksums == null)
            {
                await Task.Run(() =>
                {
                    checksums = CalculateChecksums(progress);
                });
            }
            // The XXHash64 checksum and the millisecond timestamp stored here are what a later
            // sync's timestamp check compares between the local and server copies.
            var serverSynchronizationInfo = new ServerSynchronizationInfo
            {
                Checksum = checksums.XXHash64,
                Timestamp = Toolbox.DateTimeToUnixTimeMilliseconds(TimeServer.GetTime()),
                ClientVersion = Toolbox.GetAppVersion(),
                Platform = Toolbox.GetCurrentPlatform().ToString().ToLowerInvariant()
            };
            progress.ServerSynchronizationInfo = serverSynchronizationInfo;
            // The clone is saved as the last synced profile before the upload result is known, so
            // the debug diff and the detector's last-sync checksums see it even if the upload
            // fails.
            The.ApplicationData.SaveLastSyncedProfile(The.ApplicationData.ProgressOwner, progress);
            The.BrainCloud.SaveProgress(info, progress, success =>
            {
                // After the ConfigureAwait(false) awaits, execution may have left the main thread,
                // so result handling is marshalled back before it touches application data.
                Application.InvokeOnMainThread(() =>
                {
                    if (success)
                    {
                        var extraData = The.ApplicationData.GetProgressExtraData();
                        UpdateLocalChecksums(extraData, checksums);
                        UpdateServerChecksums(extraData, checksums);
                        // The live progress gets the same sync info as the uploaded copy, so the
                        // next sync's timestamp comparison can match them.
                        The.Progress.ServerSynchronizationInfo = serverSynchronizationInfo;
                        The.ApplicationData.Save();
                        LastTimeProgressUploaded = DateTime.Now;
                        DataTracking.FireEvent("app", "profile_upload", "success", "end", 1, new DataTracking.StandardStats());
                    }
                    else
                    {
                        DataTracking.FireEvent("app", "profile_upload", "fail", "end", 1, new DataTracking.StandardStats());
                    }

                    // Completes the task in both branches, so the awaiting caller resumes whether
                    // the upload succeeded or failed.
                    completionSource.SetResult();
                });
            }, false, qaOnly: true);
            await completionSource.Task.ConfigureAwait(false);
        }

        /// <summary>
        /// Finds a stored profile for an id without contacting the server. HasProfile only checks
        /// whether a profile for that id is loaded or known.
        /// </summary>
        private static class ProfilesLocalDB
        {
            public static bool HasProfile(string raveId)
            {
                return The.ApplicationData.ProgressOwner == raveId ||
                       The.ApplicationData.KnownProfiles.ContainsKey(raveId);
            }

            /// <summary>
            /// Lookup order: the currently loaded profile, then a known profile under this id, then
            /// the most recently updated known profile among previousIds. A null or empty
            /// previousIds skips the last step.
            /// </summary>
            public static bool TryGetProfile(string raveId, List<string> previousIds, out GameProgress profile)
            {
                var applicationData = The.ApplicationData;
                // if local profile already loaded
                if (applicationData.ProgressOwner == raveId)
                {
                    profile = applicationData.Progress;
                    return true;
                }
                // if local profile known check load it
                if (applicationData.KnownProfiles.ContainsKey(raveId) &&
                    applicationData.TryLoadProfile(raveId, out profile))
                {
                    return true;
                }
                // if local profile known only under other ids select latest one and load it
                if (previousIds != null && previousIds.Count > 0)
                {
                    var list = applicationData.KnownProfiles.Where(p => previousIds.Contains(p.Key)).ToList();
                    if (list.Count > 0)
                    {
                        // Picks the entry with the largest UpdatedTimeStamp; because the
                        // comparison is a strict <, a tie keeps the earlier entry. If that entry
                        // fails to load, no other previous id is tried and the method returns
                        // false.
                        var latest = list.FirstOrDefault();
                        foreach (var pair in list)
                        {
                            if (latest.Value.UpdatedTimeStamp < pair.Value.UpdatedTimeStamp)
                            {
                                latest = pair;
                            }
                        }

                        if (applicationData.TryLoadProfile(latest.Key, out profile))
                        {
                            return true;
                        }
                    }
                }
                profile = null;
                return false;
            }
        }

        /// <summary>
        /// Decides whether local and server progress changed since the last sync by comparing
        /// freshly computed checksums with those stored in GameProgressExtraData. The checksum
        /// fields stay null until CalculateChecksums has completed.
        /// </summary>
        private class ProgressChangedDetector
        {
            private readonly GameProgress local;
            private readonly GameProgress server;
            private readonly GameProgress lastSyncProfile;

            private readonly GameProgressExtraData extraData;

            public Checksums LocalChecksums;
            public Checksums ServerChecksums;
            public Checksums LastSyncChecksums;

            public ComparisonMode ComparisonMode;

            public ProgressChangedDetector(
                GameProgressExtraData extraData,
                GameProgress local,
                GameProgress server,
                GameProgress lastSyncProfile)
            {
                this.local = local;
                this.server = server;
                this.lastSyncProfile = lastSyncProfile;
            
                this.extraData = extraData;
                ComparisonMode = GetComparisonMode(extraData);
            }

            /// <summary>
            /// Picks the first kind whose stored local and server values are both non-zero,
            /// checking XXHash64, then BrainCloud, then Legacy. Example: XXHash64 local 0 with
            /// server set, and BrainCloud set on both sides, gives BrainCloud. With nothing stored,
            /// it falls back to XXHash64.
            /// </summary>
            public static ComparisonMode GetComparisonMode(GameProgressExtraData extraData)
            {
                if (extraData.LocalProgressCheckSumXXHash64 != 0 && extraData.ServerProgressCheckSumXXHash64 != 0)
                {
                    return ComparisonMode.XXHash64;
                }

                if (extraData.LocalProgressBrainCloudCheckSum != 0 && extraData.ServerProgressBrainCloudCheckSum != 0)
                {
                    return ComparisonMode.BrainCloud;
                }

                if (extraData.LocalProgressCheckSum != 0 && extraData.ServerProgressCheckSum != 0)
                {
                    return ComparisonMode.Legacy;
                }

                return ComparisonMode.XXHash64;
            }

            /// <summary>
            /// Local progress counts as changed when its current checksum of the chosen kind
            /// differs from the stored local value. IsServerProgressChanged applies the same test
            /// to the server values.
            /// </summary>
            public bool IsLocalProgressChanged() =>
                ComparisonMode switch
                {
                    ComparisonMode.Legacy => LocalChecksums.Legacy != extraData.LocalProgressCheckSum,
                    ComparisonMode.BrainCloud => LocalChecksums.BrainCloud !=
                                                 extraData.LocalProgressBrainCloudCheckSum,
                    ComparisonMode.XXHash64 => LocalChecksums.XXHash64 !=
                                               extraData.LocalProgressCheckSumXXHash64,
                    _ => throw new NotImplementedException(),
                };

            public bool IsServerProgressChanged() =>
                ComparisonMode switch
                {
                    ComparisonMode.Legacy => ServerChecksums.Legacy != extraData.ServerProgressCheckSum,
                    ComparisonMode.BrainCloud => ServerChecksums.BrainCloud !=
                                                 extraData.ServerProgressBrainCloudCheckSum,
                    ComparisonMode.XXHash64 => ServerChecksums.XXHash64 !=
                                               extraData.ServerProgressCheckSumXXHash64,
                    _ => throw new NotImplementedException(),
                };

            /// <summary>
            /// The three hashes run in parallel on worker threads, each writing its own field. A
            /// null last synced profile yields zeros. LastSyncChecksums is used only in the
            /// conflict log.
            /// </summary>
            public Task CalculateChecksums()
            {
                var calculateLocalChecksumsTask =
                    Task.Run(() => LocalChecksums = XXHashGameProgressSynchronization.CalculateChecksums(local, ComparisonMode));
                var calculateServerChecksumsTask =
                    Task.Run(() => ServerChecksums = XXHashGameProgressSynchronization.CalculateChecksums(server, ComparisonMode));
                var calculateLastSyncChecksumsTask =
                    Task.Run(() => LastSyncChecksums = XXHashGameProgressSynchronization.CalculateChecksums(lastSyncProfile, ComparisonMode));
                return Task.WhenAll(calculateLocalChecksumsTask, calculateServerChecksumsTask,
                    calculateLastSyncChecksumsTask);
            }

            /// <summary>
            /// Lists the stored values as local/server pairs for Legacy, BrainCloud and XXHash64,
            /// with the pairs separated by bars.
            /// </summary>
            public string GetExtraDataDump()
            {
                return $@"{extraData.LocalProgressCheckSum} {extraData.ServerProgressCheckSum} |" +
                       $@" {extraData.LocalProgressBrainCloudCheckSum} {extraData.ServerProgressBrainCloudCheckSum} |" +
                       $@" {extraData.LocalProgressCheckSumXXHash64} {extraData.ServerProgressCheckSumXXHash64}";
            }
        }
        
        /// <summary>
        /// These exception types are only passed to Crashlytics.RecordException in this class and
        /// are never thrown.
        /// </summary>
        private class FailedToValidateRemoteProfile : Exception
        {
            public FailedToValidateRemoteProfile() : base("Failed to validate remote profile")
            {
            }
        }

        private class FailedToLoadRemoteProfileWithoutLocalProfileException : Exception
        {
            public FailedToLoadRemoteProfileWithoutLocalProfileException() : base(
                "Failed to load remote profile without local profile")
            {
            }
        }

        private class ConflictDuringProgressSyncException : Exception
        {
            public ConflictDuringProgressSyncException() : base("Conflict during progress sync")
            {
            }
        }

        /// <summary>
        /// Hashes both progresses in debug form on a worker thread; each gives a list of entries
        /// whose Item1 and Item2 are compared, and the first tuple element comes from p1. It walks
        /// to the longer list's length, using default entries past the end of the shorter one. It
        /// stops at the first difference with an alert and shows "No changes" otherwise.
        /// </summary>
        private static IEnumerator<object> PrintChanges(GameProgress p1, GameProgress p2)
        {
            var dumpTask =
                Task.Run(() => (p1: p1.CalcCheckSumXXHash64Debug(), p2: p2.CalcCheckSumXXHash64Debug()));
            yield return Toolbox.YieldUntilIsCompleted(dumpTask);
            var (serverData, localData) = dumpTask.Result;
            for (int i = 0, max = Math.Max(serverData.Count, localData.Count); i < max; i++)
            {
                // Example: with lists of 3 and 2 entries, index 2 compares p1's third entry with a
                // default entry, which reports different items unless that entry is itself
                // default.
                var a = i >= serverData.Count ? default : serverData[i];
                var b = i >= localData.Count ? default : localData[i];
                if (a.Item1 == b.Item1 && a.Item2 == b.Item2)
                {
                    Logger.Write($"{a.Item1} - Same");
                    continue;
                }

                if (a.Item1 != b.Item1)
                {
                    Logger.Write($"{a.Item1} - {b.Item1} - different items");
                    new AlertDialog($"{a.Item1} - {b.Item1} - different items", Layer.Alert);
                    yield break;
                }

                if (a.Item2 != b.Item2)
                {
                    Logger.Write($"{a.Item1} - {a.Item2} - {b.Item2} - different values");
                    new AlertDialog($"{a.Item1} - {a.Item2} - {b.Item2} - different values", Layer.Alert);
                    yield break;
                }
            }
            new AlertDialog("No changes", Layer.Alert);
        }
    }
}

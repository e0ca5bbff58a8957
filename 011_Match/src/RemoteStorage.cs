/*
 * Keeps the player's saved game progress in step between the device and a remote store, which is
 * either HTTP endpoints under the bundle's server URL or The.BrainCloud when its flags are set.
 * Each sync first downloads into a shared GameProgressDownloadResult, looking up the current user
 * id and then, on the HTTP path, previous ids. It then branches on the result's Status to adopt,
 * replace, resolve a conflict or upload. Checksums stored in the progress extra data record the
 * local and server state at the last sync, and comparing them with fresh checksums shows which
 * side changed. Progress travels as serialized GameProgress, Deflate-compressed and
 * base64-encoded.
 */
using Foundation;
using Match.Testing;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Match
{
    public static class RemoteStorage
    {
        /// <summary>
        /// Carries the account fields sent with an upload: the HTTP path posts them as the fb_id,
        /// username and email form fields, and the other path passes the whole object to
        /// The.BrainCloud.SaveProgress.
        /// </summary>
        public class UserInfo
        {
            public string facebookId;
            public string userName;
            public string email;
        }

        /// <summary>
        /// Download coroutines fill in a caller-supplied instance, and the caller reads it only
        /// after the coroutine finishes. A fresh instance reports Ok because Ok is the enum's zero
        /// value.
        /// </summary>
        public class GameProgressDownloadResult
        {
            public enum StatusCode
            {
                Ok = 0,
                NotExists = 1,
                NetworkError = 2,
            }

            /// <summary>
            /// Base64 text of Deflate-compressed serialized progress, in the form
            /// CompressGameProgress produces and TryDecompressGameProgress reads; null when the
            /// server reported no profile.
            /// </summary>
            public string CompressedData;
            /// <summary>
            /// Progress that is already deserialized, set only by the The.BrainCloud download path;
            /// sync code treats a non-null value as meaning the BrainCloud checksums apply.
            /// </summary>
            public GameProgress BrainCloudData;
            public GameProgress LocallyCachedData;
            public StatusCode Status;
            public string NetworkErrorMessage;
        }

        /// <summary>
        /// Sentinel written into SyncError when the downloaded progress comes from a newer client
        /// version, so readers can tell it apart from a network error message.
        /// </summary>
        public const string UnsupportedServerProgressVersion = "<UnsupportedServerProgressVersion>";

        public static string ServerUrl { get { return GetServerUrl(); } }

        public static string AssetServerUrl { get { return GetAssetServerUrl(); } }

        public static string GetServerUrl()
        {
            return GetServerUrl(Toolbox.GetExecutionEnvironment());
        }

        public static string GetServerUrl(ExecutionEnvironment environment)
        {
            // When Toolbox.ForceStageEnvironment is set, a fixed stage URL is returned instead of
            // the value from the bundle.
            if (Toolbox.ForceStageEnvironment)
            {
                return "http://f2p-st.worldsaga.example/WorldSaga";
            }

            // Otherwise the URL is the ServerURL entry of the main bundle's Info dictionary.
            return NSBundle.MainBundle.ObjectForInfoDictionary("ServerURL").ToString();
        }

        public static string GetAssetServerUrl()
        {
            return GetAssetServerUrl(Toolbox.GetExecutionEnvironment());
        }

        public static string GetAssetServerUrl(ExecutionEnvironment environment)
        {
            // Uses the same stage override and fixed URL as GetServerUrl.
            if (Toolbox.ForceStageEnvironment)
            {
                return "http://f2p-st.worldsaga.example/WorldSaga";
            }

            return NSBundle.MainBundle.ObjectForInfoDictionary("AssetServerURL").ToString();
        }

        // Will limit the overal uploads for 1 user to 1 in 3 min
        private static DateTime? LastTimeProgressUploaded = null;

        /// <summary>
        /// Returns true only when more than three minutes have passed since the last successful
        /// upload. The first call sets the timestamp to DateTime.MinValue, so it passes. Because
        /// the test is strictly greater, an upload 3.0 minutes ago gives false and one 3.5 minutes
        /// ago gives true.
        /// </summary>
        private static bool CanDownloadProgress()
        {
            if(!LastTimeProgressUploaded.HasValue)
            {
                LastTimeProgressUploaded = DateTime.MinValue;
            }
            return (DateTime.Now - LastTimeProgressUploaded.Value).TotalMinutes > 3;
        }

        /// <summary>
        /// Resets the throttle so the next CanDownloadProgress check passes, and deletes the
        /// UploadProgressTimeStamp file in the cache directory if one exists.
        /// </summary>
        private static void ClearDownloadProgressTimer()
        {
            LastTimeProgressUploaded = DateTime.MinValue;
            var path = Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Cache), @"UploadProgressTimeStamp");
            if(File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Called only from the success branches of an upload, so the three-minute window always
        /// counts from the last upload that succeeded.
        /// </summary>
        private static void SetDownloadProgressTimer()
        {
            LastTimeProgressUploaded = DateTime.Now;
        }

        /// <summary>
        /// The sync helper spins a frame at a time while this is false before it shows the conflict
        /// dialog or reacts to an unsupported version, so something else must set it to true or
        /// those paths never continue.
        /// </summary>
        public static bool CanShowPopups = false;
        /// <summary>
        /// Holds the last network error message or the UnsupportedServerProgressVersion sentinel;
        /// nothing in this class sets it back to null.
        /// </summary>
        public static string SyncError = null;
        /// <summary>
        /// True only while CompressGameProgress is serializing inside the city-data lock.
        /// </summary>
        public static bool CompressingSaveFile = false;

        /// <summary>
        /// Set when a sync path finishes. Early exits such as the unsupported-version break and the
        /// network-error branch of SyncGameProgress leave it unchanged.
        /// </summary>
        public static DateTime? LastTimeProgressSyncedDate = null;
        public static string LastTimeProgressSyncedMessage = string.Empty;

        private static void NotifyAboutProgressLoaded(bool manual)
        {
            The.SocialManager.NotifyAboutProgressLoaded(manual);
        }

        /// <summary>
        /// First sync after a user change. It clears the throttle so a download always happens, and
        /// a valid server copy replaces local progress outright, with no conflict dialog.
        /// fromPrevious records that the previous-id lookup was tried. When that lookup is what
        /// produced the Ok result, the adopted progress is uploaded again under the current user
        /// id.
        /// </summary>
        public static IEnumerator<object> SyncGameProgressForNewUser(string userId, List<string> previousIds, UserInfo info)
        {
            ClearDownloadProgressTimer();

            bool fromPrevious = false;

            GameProgressDownloadResult result = new GameProgressDownloadResult();

            // The nested coroutine fills result; its fields are read only after this yield
            // returns.
            yield return DownloadGameProgressByUserId(userId, result);

            // The previous-id lookup is an HTTP-only fallback, skipped when profiles load from
            // The.BrainCloud; if it fails, the original NotExists or other result is kept.
            if (!The.BrainCloud.LoadProfileFromBrainCloud && result.Status == GameProgressDownloadResult.StatusCode.NotExists)
            {
                fromPrevious = true;

                GameProgressDownloadResult resultForPrevIds = new GameProgressDownloadResult();

                yield return DownloadGameProgressByPreviousIds(previousIds, resultForPrevIds);

                if (resultForPrevIds.Status == GameProgressDownloadResult.StatusCode.Ok)
                {
                    result = resultForPrevIds;
                }
            }

            // Starts a fresh message that the branches below extend by concatenation.
            LastTimeProgressSyncedMessage = "New user. ";

            switch (result.Status)
            {
                case GameProgressDownloadResult.StatusCode.NetworkError:
                    // Without server data the user still gets progress switched with MakeFresh,
                    // and the error is kept in SyncError; nothing is uploaded, so the server copy
                    // is left untouched.
                    yield return The.ApplicationData.SwitchProgressSafe(userId, NewProgressAction.MakeFresh, previousIds);
                    SyncError = result.NetworkErrorMessage;
                    LastTimeProgressSyncedMessage += "Network Error. " + SyncError;
                    NotifyAboutProgressLoaded(true);
                    break;
                case GameProgressDownloadResult.StatusCode.NotExists:
                    // No server copy exists, so the local state is switched with AdoptGuest and
                    // uploaded as the first server copy.
                    yield return The.ApplicationData.SwitchProgressSafe(userId, NewProgressAction.AdoptGuest, previousIds);
                    NotifyAboutProgressLoaded(true);
                    yield return UploadAndUpdateServerProgress(userId, info);
                    LastTimeProgressSyncedMessage += "Server progress doesn't exist. Create and upload new one";
                    break;
                case GameProgressDownloadResult.StatusCode.Ok:
                    GameProgress downloadedProgress = result.BrainCloudData; // If saving over BrainCloud is enabled
                    bool isBrainCloud = result.BrainCloudData != null; // If saving over BrainCloud is disabled
                    // When compressed text is present, decompressing it replaces
                    // downloadedProgress. If that fails, fresh progress is made and uploaded, so
                    // the server copy is overwritten with a fresh one.
                    if (result.CompressedData != null && !TryDecompressGameProgress(result.CompressedData, out downloadedProgress))
                    {
                        // Although registered user. Download would fail if progress is corrupted
                        yield return The.ApplicationData.SwitchProgressSafe(userId, NewProgressAction.MakeFresh, previousIds);
                        NotifyAboutProgressLoaded(true);
                        yield return UploadAndUpdateServerProgress(userId, info);
                        LastTimeProgressSyncedMessage += "Received corrupted profile";
                    }
                    else
                    {
                        // A newer-version copy is not applied. yield break skips the timestamp at
                        // the end, so LastTimeProgressSyncedDate keeps its old value.
                        if (VerifyDownloadedProgressVersion(downloadedProgress) == false)
                        {
                            yield return The.ApplicationData.SwitchProgressSafe(userId, NewProgressAction.MakeFresh, previousIds);
                            SyncError = RemoteStorage.UnsupportedServerProgressVersion;
                            NotifyAboutProgressLoaded(true);
                            LastTimeProgressSyncedMessage += "Unknown server progress version";
                            yield break;
                        }

                        // The whole swap runs inside Toolbox.ExecuteLocked on ApplicationData. The
                        // server checksum is taken from the downloaded data before Upgrade and
                        // Unstuck run, and the local checksum after them. If those steps change
                        // anything, the two differ, and the next SyncGameProgress sees local
                        // differing from server and uploads.
                        yield return Toolbox.ExecuteLocked(The.ApplicationData, () =>
                        {
                            // We should do both, run here also for identification purposes
                            The.ApplicationData.SwitchProgress(userId, NewProgressAction.MakeFresh, previousIds);

                            // We should update checksums. It's weird to set checksum from client A,
                            // then upload progress from client B
                            The.ApplicationData.GetProgressExtraData().ServerProgressCheckSum = downloadedProgress.CalcCheckSum();
                            if(isBrainCloud)
                            {
                                The.ApplicationData.GetProgressExtraData().ServerProgressBrainCloudCheckSum = downloadedProgress.CalcCheckSumBrainCloud();
                            }

                            The.ApplicationData.Progress = downloadedProgress;
                            // Uses the newly assigned progress, so the days count and the
                            // welcome-back check below reflect the server copy's LastTimeSeen.
                            The.Application.DaysSinceLastPlayed = The.ApplicationData.CaluclateDaysSinceLastPlayed();
                            MarbleEvent.SavedLastTimeSeen = The.Progress.LastTimeSeen;

                            // The welcome-back flag is set when the gap reaches the configured
                            // start day; for example, with a threshold of 7, a gap of exactly 7
                            // days sets it.
                            if (The.Application.DaysSinceLastPlayed >= The.Config.WelcomeBackGiftRewards1LapsedStartDay)
                            {
                                The.Progress.ShouldShowWelcomeBack = true;
                            }

                            The.ApplicationData.Progress.Upgrade(The.ApplicationData.ProgressOwner);

                            // Stuck progress is cleared when SelectFriends.IsStuck reports false
                            // at the current server time.
                            if (!SelectFriends.IsStuck(TimeServer.GetTime(), The.ApplicationData.Progress))
                            {
                                The.ApplicationData.Progress.StuckProgress.Unstuck();
                            }

                            The.ApplicationData.GetProgressExtraData().LocalProgressCheckSum = The.ApplicationData.Progress.CalcCheckSum();
                            if(isBrainCloud)
                            {
                                The.ApplicationData.GetProgressExtraData().LocalProgressBrainCloudCheckSum = The.ApplicationData.Progress.CalcCheckSumBrainCloud();
                            }
                        });

                        Logger.Write("Loaded progress from server for user {0}", userId);
                        // Persisted before listeners are notified, so they see the saved state.
                        The.ApplicationData.Save();
                        NotifyAboutProgressLoaded(true);

                        // Progress found through previous ids is uploaded again so the server also
                        // holds it under the current user id.
                        if (fromPrevious)
                        {
                            yield return UploadAndUpdateServerProgress(userId, info);
                        }

                        LastTimeProgressSyncedMessage += "Progress downloaded, updated and uploaded";
                    }
                    break;
            }

            LastTimeProgressSyncedDate = DateTime.Now;
        }

        /// <summary>
        /// Routine sync. Within three minutes of the last successful upload it skips the download
        /// and uploads only when local progress changed since the stored local checksum. That
        /// checksum is the BrainCloud one when CloudSaveProfileEnabled is set, else the plain one.
        /// Otherwise it downloads as the new-user sync does and hands an Ok result to
        /// SyncGameProgressHelper.
        /// </summary>
        public static IEnumerator<object> SyncGameProgress(string userId, List<string> previousIds, UserInfo info)
        {
            if (!CanDownloadProgress())
            {
                // Sync anyway
                var shouldUpload =
                    The.BrainCloud.CloudSaveProfileEnabled == true ?
                        The.ApplicationData.GetProgressExtraData().LocalProgressBrainCloudCheckSum != The.Progress.CalcCheckSumBrainCloud() :
                        The.ApplicationData.GetProgressExtraData().LocalProgressCheckSum != The.Progress.CalcCheckSum();

                if (shouldUpload)
                {
                    yield return UploadAndUpdateServerProgress(userId, info);
                }

                // The throttled path records a sync time and message even when no upload was
                // needed.
                LastTimeProgressSyncedDate = DateTime.Now;
                LastTimeProgressSyncedMessage = "Progress uploaded";

                yield break;
            }

            bool fromPrevious = false;

            GameProgressDownloadResult result = new GameProgressDownloadResult();

            yield return DownloadGameProgressByUserId(userId, result);

            // The same previous-id fallback as the new-user sync; fromPrevious makes the helper
            // upload under the current id afterwards.
            if (!The.BrainCloud.LoadProfileFromBrainCloud && result.Status == GameProgressDownloadResult.StatusCode.NotExists)
            {
                fromPrevious = true;

                GameProgressDownloadResult resultForPrevIds = new GameProgressDownloadResult();

                yield return DownloadGameProgressByPreviousIds(previousIds, resultForPrevIds);

                if (resultForPrevIds.Status == GameProgressDownloadResult.StatusCode.Ok)
                {
                    result = resultForPrevIds;
                }
            }

            switch (result.Status)
            {
                case GameProgressDownloadResult.StatusCode.NetworkError:
                    // On a network error only SyncError is set; local progress and the stored
                    // checksums stay as they are.
                    SyncError = result.NetworkErrorMessage;
                    break;
                case GameProgressDownloadResult.StatusCode.NotExists:
                    // The server has no copy yet, so local progress becomes the first one.
                    yield return UploadAndUpdateServerProgress(userId, info);
                    break;
                case GameProgressDownloadResult.StatusCode.Ok:
                    yield return SyncGameProgressHelper(userId, info, result.CompressedData, result.BrainCloudData, fromPrevious);
                    break;
            }
        }

        /// <summary>
        /// Compares three checksum values: the stored local checksum (local at the last sync), the
        /// current local checksum, and the server's checksum. If local is unchanged since the last
        /// sync, the server copy is taken when it differs. If only local changed, local is
        /// uploaded. If both changed, the conflict is settled automatically or through
        /// SaveConflictDialog. Data that can't be decoded is overwritten by an upload of local
        /// progress.
        /// </summary>
        public static IEnumerator<object> SyncGameProgressHelper(string userId, UserInfo info, string compressedData, GameProgress brainCloudData, bool fromPrevious)
        {
            GameProgress downloadedProgress = brainCloudData;
            // If saving over BrainCloud is enabled
            bool isBrainCloud = brainCloudData != null;
            // If saving over BrainCloud is disabled
            if (downloadedProgress != null || TryDecompressGameProgress(compressedData, out downloadedProgress))
            {
                // A copy from a newer client is not applied; the routine waits until popups are
                // allowed, creates an UnsupportedServerProgressVersion instance and stops without
                // touching progress or the sync timestamp.
                if (VerifyDownloadedProgressVersion(downloadedProgress) == false)
                {
                    while (!CanShowPopups)
                    {
                        yield return 0;
                    }
                    new UnsupportedServerProgressVersion();
                    yield break;
                }
                else
                {
                    // Both checksums use the BrainCloud variant when the download came from
                    // The.BrainCloud and the plain variant otherwise, so they are always compared
                    // like for like.
                    var localProgressCheckSum = isBrainCloud ? The.Progress.CalcCheckSumBrainCloud() : The.Progress.CalcCheckSum();
                    var serverProgressChecksum = isBrainCloud ? downloadedProgress.CalcCheckSumBrainCloud() : downloadedProgress.CalcCheckSum();
                    // True when local progress has not changed since the checksum stored at the
                    // last sync.
                    if (isBrainCloud ?
                        The.ApplicationData.GetProgressExtraData().LocalProgressBrainCloudCheckSum == localProgressCheckSum :
                        The.ApplicationData.GetProgressExtraData().LocalProgressCheckSum == localProgressCheckSum)
                    {
                        // Upgrade runs on the downloaded copy even when its checksum matches
                        // local, but that copy is applied only when the checksums differ.
                        downloadedProgress.Upgrade(userId);

                        if (localProgressCheckSum != serverProgressChecksum)
                        {
                            yield return The.ApplicationData.SetProgressSafe(downloadedProgress);

                            // In BrainCloud mode the stored BrainCloud server checksum comes from
                            // the download, and the plain one is recomputed from the progress just
                            // set, so both pairs stay comparable.
                            if (isBrainCloud)
                            {
                                The.ApplicationData.GetProgressExtraData().ServerProgressBrainCloudCheckSum = serverProgressChecksum;
                                The.ApplicationData.GetProgressExtraData().ServerProgressCheckSum = The.Progress.CalcCheckSum();
                            }
                            else
                            {
                                The.ApplicationData.GetProgressExtraData().ServerProgressCheckSum = serverProgressChecksum;
                            }

                            // Recomputes and saves the local checksums from the progress now in
                            // use, so they match the server values just stored, as long as
                            // SetProgressSafe left the data unchanged.
                            UpdateLocalProgressCheckSum(isBrainCloud);

                            NotifyAboutProgressLoaded(false);
                        }

                        // Uploads when the result came through previous ids, or when the stored
                        // local and server checksums still differ after the steps above.
                        if (isBrainCloud ?
                            fromPrevious || The.ApplicationData.GetProgressExtraData().LocalProgressBrainCloudCheckSum != The.ApplicationData.GetProgressExtraData().ServerProgressBrainCloudCheckSum :
                            fromPrevious || The.ApplicationData.GetProgressExtraData().LocalProgressCheckSum != The.ApplicationData.GetProgressExtraData().ServerProgressCheckSum)
                        {
                            yield return UploadAndUpdateServerProgress(userId, info);
                        }

                        LastTimeProgressSyncedMessage = "Progress downloaded and applied";
                    }
                    else
                    {
                        // Local has changed; this tests whether the server copy also changed since
                        // the last sync.
                        var serverProgressChanged = isBrainCloud ?
                            The.ApplicationData.GetProgressExtraData().ServerProgressBrainCloudCheckSum != serverProgressChecksum :
                            The.ApplicationData.GetProgressExtraData().ServerProgressCheckSum != serverProgressChecksum;
                        // Only local changed, so local overwrites the server copy and no dialog is
                        // needed.
                        if (!serverProgressChanged)
                        {
                            yield return UploadAndUpdateServerProgress(userId, info);
                            LastTimeProgressSyncedMessage = "Progress uploaded";
                        }
                        else
                        {
                            SaveConflictDialog.PlayerChoice choice;

                            // If a rule settles the conflict no dialog is shown; the chosen side
                            // is applied below all the same.
                            var autoResolved = TryChooseProfileAutomatically(out choice, The.Progress, downloadedProgress);

                            if (!autoResolved)
                            {
                                while (!CanShowPopups)
                                {
                                    yield return 0;
                                }

                                // The default is the side with more completed levels, and a tie
                                // picks Remote; for example, 40 levels against 40 gives Remote. It
                                // feeds only the tracking value below and does not affect which
                                // progress is applied.
                                var defaultChoice = The.Progress.TotalLevelsCompleted > downloadedProgress.TotalLevelsCompleted ?
                                    SaveConflictDialog.PlayerChoice.Local :
                                    SaveConflictDialog.PlayerChoice.Remote;

                                // In the QA environment both progresses are dumped for inspection
                                // before the dialog.
                                if (Toolbox.QAEnvironment())
                                {
                                    Logger.Write("[RemoteStorage] showing conflict dialog!");

                                    WELRARIOBrainCloudWrapper.DumpProgresses(currentProgress: The.Progress, remoteProgress: downloadedProgress);
                                }

                                DebugData debugData;
                                // When debug data exists and DisableSaveConflictDialog is set,
                                // Local is chosen without asking.
                                if (DebugData.TryGetInstance(out debugData))
                                {
                                    if (debugData.DisableSaveConflictDialog)
                                    {
                                        choice = SaveConflictDialog.PlayerChoice.Local;
                                    }
                                    else
                                    {
                                        var saveChooser = new SaveConflictDialog(The.Progress, downloadedProgress);
                                        yield return saveChooser.Run();
                                        choice = saveChooser.Choice;
                                    }
                                }
                                else
                                {
                                    var saveChooser = new SaveConflictDialog(The.Progress, downloadedProgress);
                                    yield return saveChooser.Run();
                                    choice = saveChooser.Choice;
                                }

                                // The tracking value is 1 when the player picked the side opposite
                                // the default; for example, default Remote and choice Local gives
                                // 1.
                                var oppositeChoice = defaultChoice == SaveConflictDialog.PlayerChoice.Local ?
                                    SaveConflictDialog.PlayerChoice.Remote :
                                    SaveConflictDialog.PlayerChoice.Local;

                                // The city reported in the tracking event comes from the progress
                                // the player chose.
                                var currentCity = (choice == SaveConflictDialog.PlayerChoice.Local ? The.Progress : downloadedProgress).GetCurrentCity();

                                DataTracking.FireEvent(state: "app",
                                    region: "profile_version_conflict",
                                    subject: choice == SaveConflictDialog.PlayerChoice.Local ? "device" : "server",
                                    action: "select",
                                    value: choice == oppositeChoice ? 1 : 0,
                                    statGroups: new DataTracking.StatGroup[] {
                                        new DataTracking.StandardStats(),
                                        new DataTracking.LocationStats(currentCity, "", 0, 0, "", "", 0, false, false, 0, 0),
                                        new DataTracking.ABTestStats(),
                                        new DataTracking.FlagStats(),
                                        new DataTracking.UserStats()
                                    });
                            }

                            // Runs before either side is applied, so VIP spin-the-wheel unlock
                            // state carries over whichever copy wins.
                            TryMergeVipAccountProgress(The.Progress, downloadedProgress);

                            // Local wins, so it is uploaded over the server copy; the upload
                            // updates the stored checksums.
                            if (choice == SaveConflictDialog.PlayerChoice.Local)
                            {
                                yield return UploadAndUpdateServerProgress(userId, info);
                                LastTimeProgressSyncedMessage = "Choose local";
                            }
                            else
                            {
                                // Remote wins: the same apply-and-record steps as the
                                // unchanged-local path, then an upload only if the data came
                                // through previous ids.
                                yield return The.ApplicationData.SetProgressSafe(downloadedProgress);

                                if(isBrainCloud)
                                {
                                    The.ApplicationData.GetProgressExtraData().ServerProgressBrainCloudCheckSum = serverProgressChecksum;
                                    The.ApplicationData.GetProgressExtraData().ServerProgressCheckSum = The.Progress.CalcCheckSum();
                                }
                                else
                                {
                                    The.ApplicationData.GetProgressExtraData().ServerProgressCheckSum = serverProgressChecksum;
                                }

                                UpdateLocalProgressCheckSum(isBrainCloud);

                                NotifyAboutProgressLoaded(false);

                                if (fromPrevious)
                                {
                                    yield return UploadAndUpdateServerProgress(userId, info);
                                }

                                LastTimeProgressSyncedMessage = "Choose remote";
                            }
                        }
                    }
                }
            }
            else
            {
                // Server data that can't be decoded is replaced by an upload of local progress
                // before the exception is recorded.
                Logger.Write(LogLevel.Error, "Received corrupted profile");
                LastTimeProgressSyncedMessage = "Received corrupted profile";
                yield return UploadAndUpdateServerProgress(userId, info);
                Crashlytics.RecordException(new ReceivedCorruptedProfileException());
            }

            LastTimeProgressSyncedDate = DateTime.Now;
        }

        private class ReceivedCorruptedProfileException : Exception
        {
            public ReceivedCorruptedProfileException() :
                base("Received corrupted profile")
            { }
        }

        /// <summary>
        /// Gives the VIP account progress to the side that lacks it. When exactly one side's
        /// spin-the-wheel unlock range includes the current server time, that side's
        /// VIPAccountProgress is passed through The.Persistence.Clone and assigned to the other
        /// side. When both or neither are unlocked, neither progress is touched.
        /// </summary>
        internal static void TryMergeVipAccountProgress(GameProgress localProgress, GameProgress downloadedProgress)
        {
            var now = TimeServer.GetTime();
            var isLocalUnlocked = localProgress.VIPAccountProgress.SpinTheWheelProgress.UnlockRange.IsEffectiveInclusive(now);
            var isDownloadedUnlocked = downloadedProgress.VIPAccountProgress.SpinTheWheelProgress.UnlockRange.IsEffectiveInclusive(now);

            GameProgress receiver = null;
            GameProgress reference = null;

            if (isLocalUnlocked && !isDownloadedUnlocked)
            {
                reference = localProgress;
                receiver = downloadedProgress;
            }
            else if (!isLocalUnlocked && isDownloadedUnlocked)
            {
                reference = downloadedProgress;
                receiver = localProgress;
            }

            if (receiver != null)
            {
                receiver.VIPAccountProgress = The.Persistence.Clone(reference.VIPAccountProgress);
            }
        }

        /// <summary>
        /// Settles a conflict without asking. An empty side loses to a non-empty one. When both are
        /// empty or both are filled, Local is picked only if local's version parses, the remote
        /// version is unparseable or passes the IsSecondVersionGreaterThanFirst(remote, local)
        /// test, and local has at least as many completed levels. Otherwise it returns false;
        /// choice is then Local, but the caller overwrites it.
        /// </summary>
        private static bool TryChooseProfileAutomatically(out SaveConflictDialog.PlayerChoice choice, GameProgress local, GameProgress remote)
        {
            choice = SaveConflictDialog.PlayerChoice.Local;

            if (local.IsEmpty() && remote.IsEmpty() == false)
            {
                choice = SaveConflictDialog.PlayerChoice.Remote;
                Logger.Write("Automatically resolving profile conflict by choosing remote progress (local is empty)");
                return true;
            }

            if (local.IsEmpty() == false && remote.IsEmpty())
            {
                choice = SaveConflictDialog.PlayerChoice.Local;
                Logger.Write("Automatically resolving profile conflict by choosing local progress (remote is empty)");
                return true;
            }

            var localVersion = Toolbox.TryParseVersion(local.Version);
            var remoteVersion = Toolbox.TryParseVersion(remote.Version);

            if (localVersion != null)
            {
                if (remoteVersion == null || Toolbox.IsSecondVersionGreaterThanFirst(remoteVersion, localVersion))
                {
                    if (local.TotalLevelsCompleted >= remote.TotalLevelsCompleted)
                    {
                        choice = SaveConflictDialog.PlayerChoice.Local; // resolve the conflict by selecting the device progress
                        Logger.Write("Automatically resolving profile conflict by choosing local progress (checksum issue workaround)");
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Accepts the downloaded progress unless
        /// Toolbox.IsSecondVersionGreaterThanFirst(clientVersion, progressVersion) holds. The
        /// client version comes from the same "195" literal that UploadGameProgress sends as
        /// profile_version, and either version failing to parse counts as acceptable.
        /// </summary>
        private static bool VerifyDownloadedProgressVersion(GameProgress downloadedProgress) 
        {
            int[] clientVersion = Toolbox.TryParseVersion("195"); 
            int[] progressVersion = Toolbox.TryParseVersion(downloadedProgress.Version);

            if (clientVersion == null || progressVersion == null) 
            {
                return true; 
            }

            if (Toolbox.IsSecondVersionGreaterThanFirst(clientVersion, progressVersion)) 
            {
                Logger.Write("Sync failed: server progress was uploaded by a newer version of the game."); 
                return false; 
            }

            return true; 
        }
        /// <summary>
        /// Stores checksums of the current progress as the new local baseline and saves. The
        /// BrainCloud checksum is refreshed only when asked, and the plain one every time.
        /// </summary>
        private static void UpdateLocalProgressCheckSum(bool updateBrainCloud)
        {
            The.ApplicationData.GetProgressExtraData().LocalProgressCheckSum = The.Progress.CalcCheckSum();
            if(updateBrainCloud)
            {
                The.ApplicationData.GetProgressExtraData().LocalProgressBrainCloudCheckSum = The.Progress.CalcCheckSumBrainCloud();
            }
            The.ApplicationData.Save();
        }

        /// <summary>
        /// Stamps UpdatedTimeStamp and then computes the checksums before the upload starts, so
        /// they describe exactly what is sent. On success they become both the local and the server
        /// baseline, and an edit made during the upload shows as a local change at the next sync.
        /// On failure nothing is stored and the timer stays unchanged, so the next sync tries
        /// again.
        /// </summary>
        private static IEnumerator<object> UploadAndUpdateServerProgress(string userId, UserInfo info)
        {
            The.Progress.UpdatedTimeStamp = TimeServer.GetTime();

            int checksum = The.Progress.CalcCheckSum();
            DataTracking.FireEvent(state: "app",
                region: "profile_upload",
                subject: "",
                action: "start",
                value: 1,
                statGroups: new DataTracking.StatGroup[] { new DataTracking.StandardStats() });

            // This path waits for The.BrainCloud to initialize, starts the save, and then polls
            // each frame until the callback clears saveInProgress.
            if(The.BrainCloud.CloudSaveProfileEnabled)
            {
                yield return The.BrainCloud.WaitTillInitialized();

                int checksumBrainCloud = The.Progress.CalcCheckSumBrainCloud();

                var saveInProgress = true;
                // On success all four checksums are set from the values computed before the save,
                // the data is persisted, and the throttle timer starts.
                The.BrainCloud.SaveProgress(info, The.Progress, (success) =>
                {
                    if (success)
                    {
                        The.ApplicationData.GetProgressExtraData().ServerProgressCheckSum = checksum;
                        The.ApplicationData.GetProgressExtraData().LocalProgressCheckSum = checksum;
                        The.ApplicationData.GetProgressExtraData().ServerProgressBrainCloudCheckSum = checksumBrainCloud;
                        The.ApplicationData.GetProgressExtraData().LocalProgressBrainCloudCheckSum = checksumBrainCloud;
                        The.ApplicationData.Save();
                        SetDownloadProgressTimer();

                        DataTracking.FireEvent(state: "app",
                            region: "profile_upload",
                            subject: "success",
                            action: "end",
                            value: 1,
                            statGroups: new DataTracking.StatGroup[] { new DataTracking.StandardStats() });
                    }
                    else
                    {
                        DataTracking.FireEvent(state: "app",
                            region: "profile_upload",
                            subject: "fail",
                            action: "end",
                            value: 1,
                            statGroups: new DataTracking.StatGroup[] { new DataTracking.StandardStats() });
                    }
                    saveInProgress = false;
                });

                while (saveInProgress)
                {
                    yield return 0;
                }
            }
            else
            {
                // The HTTP path records only the plain checksum pair, since no BrainCloud checksum
                // applies there.
                yield return UploadGameProgress(userId, info, The.Progress, result =>
                {
                    if(result)
                    {
                        The.ApplicationData.GetProgressExtraData().ServerProgressCheckSum = checksum;
                        The.ApplicationData.GetProgressExtraData().LocalProgressCheckSum = checksum;
                        The.ApplicationData.Save();
                        SetDownloadProgressTimer();

                        DataTracking.FireEvent(state: "app",
                            region: "profile_upload",
                            subject: "success",
                            action: "end",
                            value: 1,
                            statGroups: new DataTracking.StatGroup[] { new DataTracking.StandardStats() });
                    }
                    else
                    {
                        DataTracking.FireEvent(state: "app",
                            region: "profile_upload",
                            subject: "fail",
                            action: "end",
                            value: 1,
                            statGroups: new DataTracking.StatGroup[] { new DataTracking.StandardStats() });
                    }
                });
            }
        }

        private class ProfileUploadTimeoutException : Exception
        {
            /// <summary>
            /// isRequest is true when the HTTP request itself timed out and false when the task was
            /// canceled.
            /// </summary>
            public ProfileUploadTimeoutException(bool isRequest) :
                base((isRequest ? "Request" : "Task") + " failed to upload progress due to timeout")
            { }
        }

        private class ProfileUploadFailedException : Exception
        {
            public ProfileUploadFailedException(bool isRequest, Exception e) :
                base((isRequest ? "Request" : "Task") + " failed to upload progress due to exception", e)
            { }
        }

        private class ProfileUploadUnexpectedResponseException : Exception
        {
            public ProfileUploadUnexpectedResponseException(string response)
            { }
        }

        /// <summary>
        /// Compresses the progress, posts it as form fields and calls onFinish exactly once. A
        /// canceled task, a faulted task, a Timeout or Error status, or a non-blank response body
        /// reports false and records an exception; only an empty or whitespace body reports true.
        /// </summary>
        public static IEnumerator<object> UploadGameProgress(string userId, UserInfo info, GameProgress progress, Action<bool> onFinish, bool throwExceptions = false)
        {
            var progressString = CompressGameProgress(progress);

            Logger.Write("[UploadProgress]: Uploading progress...");

            var task = GameHttpClient.Instance.PostPlayerProfile(
                userId,
                new Dictionary<string, string>()
                {
                    { "profile_version", "195" },
                    { "profile", progressString },
                    { "fb_id", info.facebookId },
                    { "username", info.userName },
                    { "email", info.email }
                });

            yield return Toolbox.YieldUntilIsCompleted(task);

            if(task.IsCanceled)
            {
                Logger.Write("[UploadProgress]: Task timeout while uploading game progress");
                Crashlytics.RecordException(new ProfileUploadTimeoutException(false));
                onFinish.SafeInvoke(false);
            }
            else if(task.IsFaulted)
            {
                Logger.Write($"[UploadProgress]: Task failed to upload game progress: {task.Exception}");
                Crashlytics.RecordException(new ProfileUploadFailedException(false, task.Exception));
                onFinish.SafeInvoke(false);
            }
            else
            {
                var result = task.Result;
                if (result.Status == GameHttpClient.StatusCode.Timeout)
                {
                    Logger.Write("[UploadProgress]: Request timeout while uploading game progress");
                    Crashlytics.RecordException(new ProfileUploadTimeoutException(true));
                    onFinish.SafeInvoke(false);
                }
                else if (result.Status == GameHttpClient.StatusCode.Error)
                {
                    Logger.Write($"[UploadProgress]: Request failed to upload game progress: {result.Exception}");
                    Crashlytics.RecordException(new ProfileUploadFailedException(true, result.Exception));
                    onFinish.SafeInvoke(false);
                }
                else if (!result.Value.IsNullOrWhiteSpace())
                {
                    Logger.Write("[UploadProgress]: Request failed due to unexpected response: " + result.Value);
                    Crashlytics.RecordException(new ProfileUploadUnexpectedResponseException(result.Value));
                    onFinish.SafeInvoke(false);
                }
                else
                {
                    Logger.Write("[UploadProgress]: Game progress uploaded");
                    onFinish.SafeInvoke(true);
                }
            }
        }

        public static IEnumerator<object> DownloadGameProgressByUserId(string server, string userId, GameProgressDownloadResult result, bool throwExceptions = false)
        {
            // The query is the server URL plus /get_profile.php with the user id inserted as
            // given.
            var uri = string.Format(server + "/get_profile.php?user_id={0}", userId);
            yield return DownloadGameProgress(uri, result, throwExceptions);
        }

        /// <summary>
        /// On the The.BrainCloud path the callback copies every field into the caller's result,
        /// since the caller holds that object, and the loop polls each frame until the callback has
        /// run. Otherwise it uses the HTTP endpoint under ServerUrl.
        /// </summary>
        public static IEnumerator<object> DownloadGameProgressByUserId(string userId, GameProgressDownloadResult result, bool throwExceptions = false)
        {
            if (The.BrainCloud.LoadProfileFromBrainCloud)
            {
                var requestInProgress = true;
                yield return The.BrainCloud.WaitTillInitialized();
                The.BrainCloud.DownloadProgress((r) =>
                {
                    result.BrainCloudData = r.BrainCloudData;
                    result.CompressedData = r.CompressedData;
                    result.NetworkErrorMessage = r.NetworkErrorMessage;
                    result.Status = r.Status;
                    requestInProgress = false;
                });

                while(requestInProgress)
                {
                    yield return null;
                }
            }
            else
            {
                yield return DownloadGameProgressByUserId(ServerUrl, userId, result, throwExceptions);
            }
        }

        public static IEnumerator<object> DownloadGameProgressByPreviousIds(List<string> previousIds, GameProgressDownloadResult result, bool throwExceptions = false)
        {
            // Each id becomes a repeated prev_ids[] parameter; for example, ids a and b give
            // get_profile_by_prev_ids.php?prev_ids[]=a&prev_ids[]=b.
            if (previousIds != null && previousIds.Count > 0)
            {
                var uri = string.Format(ServerUrl + "/get_profile_by_prev_ids.php?{0}", string.Join("&", previousIds.Select(p => string.Format("prev_ids[]={0}", p)).ToArray()));
                yield return DownloadGameProgress(uri, result, throwExceptions);
            }
            else
            {
                // A null or empty list reports NotExists without sending a request.
                result.Status = GameProgressDownloadResult.StatusCode.NotExists;
            }
        }

        public static IEnumerator<object> DownloadGameProgressByFacebookId(string fbId, GameProgressDownloadResult result, bool throwExceptions = false)
        {
            var uri = string.Format(ServerUrl + "/get_profile.php?fb_id={0}", fbId);
            yield return DownloadGameProgress(uri, result, throwExceptions);
        }

        /// <summary>
        /// A non-Ok HTTP status becomes NetworkError, with the exception message copied to both the
        /// result and SyncError. A body containing NO_PROFILE anywhere means NotExists. Any other
        /// body is kept as compressed data for later decoding. With throwExceptions set, the error
        /// is thrown before the result is filled in.
        /// </summary>
        private static IEnumerator<object> DownloadGameProgress(string url, GameProgressDownloadResult result, bool throwExceptions = false)
        {
            var task = GameHttpClient.Instance.GetStringAsync(url, CancellationToken.None);

            yield return Toolbox.YieldUntilIsCompleted(task);

            if (task.Result.Status != GameHttpClient.StatusCode.Ok)
            {
                ThrowOrLogException(throwExceptions, task.Result.Exception.Message);
                result.NetworkErrorMessage = task.Result.Exception.Message;
                SyncError = result.NetworkErrorMessage;
                result.Status = GameProgressDownloadResult.StatusCode.NetworkError;
                yield break;
            }

            if (task.Result.Value.Contains("NO_PROFILE"))
            {
                result.CompressedData = null;
                result.Status = GameProgressDownloadResult.StatusCode.NotExists;
                yield break;
            }

            result.CompressedData = task.Result.Value;
            result.Status = GameProgressDownloadResult.StatusCode.Ok;
        }

        public static string GetResponseString(WebResponse response)
        {
            using (var memory = new MemoryStream())
            {
                var stream = response.GetResponseStream();
                if (stream != null)
                {
                    stream.CopyTo(memory);
                }
                // GetBuffer returns the whole internal array, which can be longer than the data
                // written, so the unused zero bytes at the end are trimmed.
                return Encoding.Default.GetString(memory.GetBuffer()).TrimEnd('\0');
            }
        }

        /// <summary>
        /// The Deflate stream leaves the memory stream open, and its disposal at the end of the
        /// inner using writes the final compressed block. That is why the bytes are read only after
        /// it. Serialization holds the progress city-data lock so city data isn't changed
        /// mid-write.
        /// </summary>
        public static string CompressGameProgress(GameProgress progress)
        {
            using (var memory = new MemoryStream())
            {
                using (var gzip = new DeflateStream(memory, CompressionMode.Compress, true))
                {
                    lock (progress.CityDataLockObject)
                    {
                        CompressingSaveFile = true;
                        Lime.LegacySerialization.WriteObject(stream: gzip, v: progress);
                        CompressingSaveFile = false;
                    }
                }
                memory.Flush();
                // Copies just Length bytes, because GetBuffer can return a larger array with
                // unused space at its end.
                var buffer = new byte[memory.Length];
                Array.Copy(memory.GetBuffer(), buffer, buffer.Length);
                return Convert.ToBase64String(buffer);
            }
        }

        /// <summary>
        /// Returns false for null data, invalid base64 (the exception is caught), an empty buffer,
        /// a failed deserialization or a null result. With throwExceptions set, the Exception
        /// thrown by the first helper is caught by the catch below and thrown again there, and the
        /// log message includes the full input text.
        /// </summary>
        public static bool TryDecompressGameProgress(string data, out GameProgress progress, bool throwExceptions = false)
        {
            progress = null;
            try
            {
                if (data == null)
                {
                    ThrowOrLogException(throwExceptions, "Progress data can't be null");
                    return false;
                }

                var buffer = Convert.FromBase64String(data);
                if (buffer == null || buffer.Length == 0)
                {
                    ThrowOrLogException(throwExceptions, "Progress data can't be empty");
                    return false;
                }

                using (var stream = new MemoryStream(buffer))
                {
                    using (var gzip = new DeflateStream(stream, CompressionMode.Decompress, true))
                    {
                        progress = Lime.LegacySerialization.ReadObject<GameProgress>(stream: gzip);
                        return progress != null;
                    }
                }
            }
            catch (Exception e)
            {
                ThrowOrLogException(throwExceptions, string.Format("Error decompressing game progress (\"{0}\")", data), e);
                return false;
            }
        }

        /// <summary>
        /// Either throws a plain Exception with the message or only logs it; callers continue after
        /// it returns only when throwExceptions is false.
        /// </summary>
        public static void ThrowOrLogException(bool throwExceptions, string error)
        {
            if (throwExceptions)
            {
                throw new Exception(error);
            }

            Logger.Write(error);
        }

        /// <summary>
        /// In logging mode the message is the prefix followed by the exception's message.
        /// </summary>
        public static void ThrowOrLogException(bool throwExceptions, string logPrefix, Exception e)
        {
            if (throwExceptions)
            {
                throw e;
            }
            Logger.Write(logPrefix + ": " + e.Message);
        }

        /// <summary>
        /// Lets outside code restart the upload throttle, so the next SyncGameProgress downloads
        /// instead of taking the throttled upload-only path.
        /// </summary>
        public static void ResetLastTimeProgressUploaded()
        {
            LastTimeProgressUploaded = DateTime.MinValue;
        }
    }
}

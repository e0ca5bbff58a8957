/*
 * Debug overlay that prints game-progress sync settings, sync timings and checksums for four
 * progress snapshots: the live progress, the server copy, the last synced profile and the last
 * local save. OnActivate starts a background loop that refreshes the last three snapshots every
 * five seconds. Update runs each frame and only reads those fields, showing whatever the loop last
 * stored. OnDeactivate cancels the loop through the shared token source and stops the stopwatch.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Match.Overlay.Modes;
using Match.GameProgressSynchronization;

namespace Match.Overlay.Modes
{
    public class GameProgressSynchronizationOverlay : OverlayMode
    {
        private GameProgress lastSyncedProfile;
        private GameProgress serverProfile;
        private GameProgress lastLocalSave;
        /// <summary>
        /// Restarted at the top of each refresh cycle, before the five-second wait, so its elapsed
        /// time counts from when the current cycle began.
        /// </summary>
        private Stopwatch timerSinceDebugDataUpdate;
        private CancellationTokenSource cancellationTokenSource;

        public GameProgressSynchronizationOverlay() : base("GameProgressSynchronizationOverlay")
        {
        }

        public override void Update(float delta)
        {
            AddInfoString($"UseNewXXHashFlow: {The.Config.GameProgressSynchronizationConfig.UseNewXXHashFlow}");
            AddInfoString($"CalculateLegacyChecksum: {The.Config.GameProgressSynchronizationConfig.CalculateLegacyChecksum}");
            AddInfoString($"CalculateBrainCloudChecksum: {The.Config.GameProgressSynchronizationConfig.CalculateBrainCloudChecksum}");
            AddInfoString($"CheckTimestamp: {The.Config.GameProgressSynchronizationConfig.CheckTimestamp}");
            AddInfoString($"UploadLocalProgressWithoutServerCheckInterval: {(int)The.Config.GameProgressSynchronizationConfig.UploadLocalProgressWithoutServerCheckInterval.TotalSeconds}s");
            AddInfoString("TimeSinceLastProgressUploaded: " + FormatTimePassedSince(XXHashGameProgressSynchronization.LastTimeProgressUploaded));
            AddInfoString($"IsSyncing: {The.SocialManager.IsSyncing}");
            AddInfoString($"LastSyncStatus: {XXHashGameProgressSynchronization.LastSyncStatus}");
            AddInfoString("LastSyncTime: " + FormatTimePassedSince(RemoteStorage.LastTimeProgressSyncedDate));
            AddInfoString($"TimeSinceLastDebugViewUpdate: {timerSinceDebugDataUpdate.Elapsed.TotalSeconds:N2}s");

            var extraData = The.ApplicationData.GetProgressExtraData(The.ApplicationData.ProgressOwner);

            AddInfoString($"ExtraData: {extraData.LocalProgressCheckSumXXHash64} : {extraData.ServerProgressCheckSumXXHash64}");


            PrintProfileInfo("Current", The.Progress);
            // Keeps the last successfully downloaded copy: a failed download leaves the previous
            // value in place, so this line can be older than the others.
            PrintProfileInfo("BrainCloud", serverProfile);
            PrintProfileInfo("LastSync", lastSyncedProfile);
            PrintProfileInfo("LastLocalSave", lastLocalSave);
        }

        private static string FormatTimePassedSince(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                return "None";
            }

            return FormatTime(DateTime.Now - dateTime.Value);
        }

        /// <summary>
        /// Hours appear only when the span is over one hour, and parts are not zero-padded. For
        /// example, 2h 5m 9s gives "2:5:9" and 65 seconds gives "1:5".
        /// </summary>
        private static string FormatTime(TimeSpan time)
        {
            StringBuilder timeBuilder = new StringBuilder();
            if (time.TotalHours > 1f)
            {
                timeBuilder.Append((int)time.TotalHours);
                timeBuilder.Append(':');
            }

            timeBuilder.Append(time.Minutes);
            timeBuilder.Append(':');
            timeBuilder.Append(time.Seconds);

            return timeBuilder.ToString();
        }

        public override void OnActivate()
        {
            cancellationTokenSource = new CancellationTokenSource();
            var token = cancellationTokenSource.Token;
            timerSinceDebugDataUpdate = new Stopwatch();

            // Each cycle waits five seconds, loads the last synced profile, reloads application
            // data from storage and downloads the server copy. It waits for the download callback
            // before looping, so at most one download is in flight. Cancelling the token makes
            // Task.Delay throw, which ends the loop.
            Task.Run(async () =>
            {
                while (true)
                {
                    timerSinceDebugDataUpdate.Restart();
                    await Task.Delay(5000, token);

                    The.ApplicationData.TryLoadLastSyncedProfile(The.ApplicationData.ProgressOwner, out lastSyncedProfile);

                    var loadRequest = ApplicationData.LoadApplicationData(false, true);
                    lastLocalSave = loadRequest.Progress;

                    // Turns the callback-based download into something awaitable. SetResult runs
                    // for every status, so a failed download still lets the loop continue.
                    var downloadCompletionSource = new TaskCompletionSource();
                    The.BrainCloud.DownloadProgress(result =>
                    {
                        if (result.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.Ok)
                        {
                            serverProfile = result.BrainCloudData;
                        }

                        downloadCompletionSource.SetResult();
                    }, true);

                    await downloadCompletionSource.Task;

                    // A second cancellation check, because cancelling during the download does not
                    // interrupt the awaited callback.
                    token.ThrowIfCancellationRequested();
                }
            });
        }

        public override void OnDeactivate()
        {
            // Cancellation takes effect at the next delay or check, so one refresh already in
            // progress may still write the fields. Stopping the stopwatch freezes the time shown
            // in TimeSinceLastDebugViewUpdate.
            cancellationTokenSource.Cancel();
            timerSinceDebugDataUpdate.Stop();
        }

        /// <summary>
        /// A null snapshot prints one "no info" line instead of three. If a snapshot has no
        /// ServerSynchronizationInfo, the timestamp and sync checksum print empty, while the
        /// current checksum is recomputed on every call.
        /// </summary>
        private void PrintProfileInfo(string profileName, GameProgress progress)
        {
            if (progress == null)
            {
                AddInfoString($"{profileName}: no info");
                return;
            }

            AddInfoString($"{profileName} - LastSyncTime: {progress.ServerSynchronizationInfo?.Timestamp}");
            AddInfoString($"{profileName} - CurrentChecksum: {progress.CalcCheckSumXXHash64()}");
            AddInfoString($"{profileName} - LastSyncChecksum: {progress.ServerSynchronizationInfo?.Checksum}");
        }
    }
}

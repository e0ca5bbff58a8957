/*
 * Writes debug snapshots of game progress to the profile dumps directory. It dumps the in-memory,
 * locally stored and remote progress, each before and after GameProgressResetValues runs on it. It
 * also writes a JSON file comparing their BrainCloud checksums with the last-sync checksums.
 * Remote progress comes from the remoteProgress field, or else is downloaded: through the wrapper
 * once startup init has run, otherwise by Rave id and then decompressed. Callers set the fields
 * and run DumpProgresses as a coroutine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Newtonsoft.Json.Linq;

namespace Match
{
    public partial class WELRARIOBrainCloudWrapper
    {
        private sealed class ProgressDumper
        {
            public GameProgress currentProgress;
            public GameProgress remoteProgress;
            public bool showAlert;

            // ReSharper disable once CognitiveComplexity
            internal IEnumerator<object> DumpProgresses()
            {
                var dir = GetProfileDumpsDirectory();
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // The reset step changes the objects it is given, so current progress is cloned,
                // falling back to The.Progress.
                var currentClone = The.Persistence.Clone(currentProgress ?? The.Progress);
                // Local progress is freshly loaded from storage, so it is reset directly without
                // cloning.
                var local = ApplicationData.LoadApplicationData(false, true).Progress;

                GameProgress remoteClone = null;
                // If no progress is provided, download it from the server
                if (remoteProgress == null)
                {
                    if (The.BrainCloud.startUpInitializeCalled)
                    {
                        RemoteStorage.GameProgressDownloadResult results = null;
                        The.BrainCloud.DownloadProgress(r => results = r);
                        // Waits until the download callback assigns a result.
                        yield return Task.WaitWhile(() => results == null);
                        remoteClone = results.BrainCloudData;
                    }
                    else
                    {
                        var remoteResult = new RemoteStorage.GameProgressDownloadResult();
                        yield return RemoteStorage.DownloadGameProgressByUserId(Toolbox.GetRaveID(), remoteResult, false);

                        // On any other status remoteClone stays null and becomes an empty progress
                        // below.
                        if (remoteResult.Status == RemoteStorage.GameProgressDownloadResult.StatusCode.Ok)
                        {
                            RemoteStorage.TryDecompressGameProgress(remoteResult.CompressedData, out remoteClone, false);
                        }
                    }
                }
                else
                {
                    remoteClone = The.Persistence.Clone(remoteProgress);
                }

                // An empty progress lets the dumps and checksums still run when no remote data was
                // obtained.
                remoteClone ??= new GameProgress();

                The.Persistence.WriteToFile(Path.Combine(dir, "CurrentProgress.json"), currentClone);
                The.Persistence.WriteToFile(Path.Combine(dir, "LocalProgress.json"), local);
                The.Persistence.WriteToFile(Path.Combine(dir, "RemoteProgress.json"), remoteClone);

                // Checksums are taken before the reset and again after it, so both states can be
                // compared.
                var checkSumCurrent = currentClone.CalcCheckSumBrainCloud();
                var checkSumLocal = local.CalcCheckSumBrainCloud();
                var checkSumRemote = remoteClone.CalcCheckSumBrainCloud();

                new GameProgressResetValues(currentClone);
                new GameProgressResetValues(local);
                new GameProgressResetValues(remoteClone);

                The.Persistence.WriteToFile(Path.Combine(dir, "CurrentProgressReset.json"), currentClone);
                The.Persistence.WriteToFile(Path.Combine(dir, "LocalProgressReset.json"), local);
                The.Persistence.WriteToFile(Path.Combine(dir, "RemoteProgressReset.json"), remoteClone);

                var checkSumCurrentReset = currentClone.CalcCheckSumBrainCloud();
                var checkSumLocalReset = local.CalcCheckSumBrainCloud();
                var checkSumRemoteReset = remoteClone.CalcCheckSumBrainCloud();

                var extraData = The.ApplicationData.GetProgressExtraData();
                // The CheckSum and CheckSumReset values are JSON objects built by hand and stored
                // as strings.
                var checksumsBrainCloud = new Dictionary<string, string>
                {
                    { "LastSyncLocal", extraData.LocalProgressBrainCloudCheckSum.ToString() },
                    { "LastSyncRemote", extraData.ServerProgressBrainCloudCheckSum.ToString() },
                    { "CheckSum",  $"{{ \"Current\": {checkSumCurrent}, \"Local\": {checkSumLocal}, \"Remote\": {checkSumRemote} }}" },
                    { "CheckSumReset", $"{{ \"Current\": {checkSumCurrentReset}, \"Local\": {checkSumLocalReset}, \"Remote\": {checkSumRemoteReset} }}"}
                };
                Logger.Write($"LastSyncLocal: {extraData.LocalProgressBrainCloudCheckSum}");
                Logger.Write($"LastSyncRemote: {extraData.ServerProgressBrainCloudCheckSum}");
                Logger.Write($"CheckSum: {checkSumCurrent} {checkSumLocal} {checkSumRemote}");
                Logger.Write($"CheckSumReset: {checkSumCurrentReset} {checkSumLocalReset} {checkSumRemoteReset}");

                The.Persistence.WriteToFile(Path.Combine(dir, "ChecksumsBrainCloud.json"), checksumsBrainCloud);
                Logger.Write("[BrainCloud] Progresses are dumped to " + dir);
                if (showAlert)
                {
                    // The alert is raised via InvokeOnMainThread.
                    Application.InvokeOnMainThread(() => new AlertDialog("Dumps are ready!", Layer.Alert));
                } // 'if (showAlert)' end
            } // 'DumpProgresses()'

        } // 'class ProgressDumper'

        /// <summary>
        /// A single static Action slot, shared by every instance of the wrapper.
        /// </summary>
        private static class CachedCallbacks
        {
            public static Action Callback;
        } // 'class CachedCallbacks'

    } // 'class WELRARIOBrainCloudWrapper'

} // 'namespace Match'

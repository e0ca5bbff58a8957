/*
 * Forces the player onto a newer game version. Check reads a cached lock file at once, then queues
 * a coroutine on a shared workflow that downloads version.txt and message.txt from the asset
 * server. When the server version is greater than the local one, the message and URL go into
 * static fields and are written to the lock file, so the lock survives a restart without network.
 * IsGameLocked reports whether a message is set, and the dialog opens the stored URL.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RainbowDash;

using Lime;
using Yuzu;

namespace Match
{
    public class UpdateForcerFailedException : Exception
    {
        public UpdateForcerFailedException(string msg) : base(msg) {}
    }

    public class UpdateForcer : Dialog
	{
		private const string fallbackLink = "https://www.publisher.example/download/";
        /// <summary>
        /// Shared by all instances; the static constructor hooks its Update to The.World.Updated,
        /// so queued tasks only advance while the world updates.
        /// </summary>
        private static CoolWorkflow flow = new CoolWorkflow();
        /// <summary>
        /// A non-null value means the game is locked; it is always set or cleared together with
        /// updateGameURL.
        /// </summary>
        private static string gameLockMessage = null;
        private static string updateGameURL = null;

        /// <summary>
        /// inBootstrap picks which alert layout is loaded; the dialog is shown before its title and
        /// button are filled in.
        /// </summary>
        public UpdateForcer(bool inBootstrap = false)
        {
            LoadFromFile(inBootstrap ? "BootstrapShell/Alert" : "Shell/Alert", Layer.Alert, zip: true);
            Show();

            Root["Title"].Text = "[9768]Please download the latest version of the game";
            Root["BtnOk"].Clicked = () => 
            {
                try
                {
                    Lime.Environment.OpenBrowser(updateGameURL);
                }
                catch (Exception ex)
                {
                    // Any exception from opening the stored URL is recorded with that URL, then
                    // the fixed fallback link is opened instead.
                    Crashlytics.RecordException(new UpdateForcerFailedException(string.Format("Failed to open market link {0}: {1}", 
                        updateGameURL, ex.Message)));
                    Lime.Environment.OpenBrowser(fallbackLink);
                }                
            };
            // Set to false whenever this dialog is built; this class never sets it back.
            RemoteStorage.CanShowPopups = false;

            // hack to track cheats when UpdateForcer is active
            if (Toolbox.CheatsEnabled())
                Root.Updated += Updated;
        }

        /// <summary>
        /// Only attached when cheats are enabled; a hotspot click opens a debug menu whose Close
        /// item dismisses the dialog.
        /// </summary>
        private void Updated(float delta)
        {
            if (WasCheatsHotSpotClicked())
            {
                RainbowDash.Menu menu = new RainbowDash.Menu(The.World, 31);
                menu
                    .Section("Updater")
                    .Item("Close", () => { Close(); });
            }
        }

        private static string GetServerFolder()
        {
            return RemoteStorage.AssetServerUrl + "/force_updating/Android";
        }

        static UpdateForcer()
        {
            The.World.Updated += flow.Update;
        }

        /// <summary>
        /// The guard keeps a second server task from being queued while one is pending. The local
        /// check runs synchronously first, so IsGameLocked can already be true before the network
        /// answers.
        /// </summary>
        public static void Check()
        {
            if (!IsCheckInProgress())
            {
                CheckLocalLock();
                flow.Add(CheckServerVersionTask());
            }
        }

        public static bool IsCheckInProgress()
        {
            return flow.TaskCount > 0;
        }

        public static bool IsGameLocked()
        {
            return gameLockMessage != null;
        }

        private static string GetLockFilePath()
        {
            return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Cache), "force_update.txt");
        }

        /// <summary>
        /// The lock file holds three lines: required version, message, URL. For example, local
        /// 1.2.0 with locked 1.3.0 stays locked, while local 1.3.0 is not older, so the file is
        /// deleted.
        /// </summary>
        private static void CheckLocalLock()
        {
            if (!File.Exists(GetLockFilePath()))
                return;

            string localGameVersion = The.Application.GetVersion();
            int[] localVersionComponents = Toolbox.TryParseVersion(localGameVersion);
            if (localVersionComponents == null)
            {
                Logger.Info("Can't parse local game version ({0})", localGameVersion);
                return;
            }

            List<string> lockFile;
            using (FileStream lockFileStream = new FileStream(GetLockFilePath(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                lockFile = Toolbox.ReadStrings(lockFileStream);
            }
            // Fewer than three lines makes the list indexing throw; that lands in the catch, which
            // clears both fields and deletes the file.
            try
            {
                string lockedGameVersion = lockFile[0];
                int[] lockedVersionComponents = Toolbox.TryParseVersion(lockedGameVersion);
                if (!Toolbox.IsSecondVersionGreaterThanFirst(localVersionComponents, lockedVersionComponents))
                {
                    Logger.Info("Game is updated, removing local lock");
                    File.Delete(GetLockFilePath());
                    return;
                }

                gameLockMessage = lockFile[1];
                updateGameURL = lockFile[2];

                Logger.Info("Game is locked. Update to version {0} is required (current version is {1}).", lockedGameVersion, localGameVersion);
            }
            catch (Exception)
            {
                gameLockMessage = null;
                updateGameURL = null;
                Logger.Info("Invalid local lock file format, deleting");
                File.Delete(GetLockFilePath());
            }
        }

        /// <summary>
        /// Each failure path ends the task with only a log line, leaving whatever state
        /// CheckLocalLock set.
        /// </summary>
        private static IEnumerator<object> CheckServerVersionTask()
        {
            Logger.Info("Checking latest game version");

            if (!Toolbox.IsNetworkAvailable())
            {
                Logger.Info("Can't download game version file (network connection is not available).");
                yield break;
            }

            var versionFile = new TaskResult<MemoryStream>();
            // The coroutine resumes after the download; a null Value marks a failed download.
            yield return Toolbox.DownloadFile(GetServerFolder() + "/version.txt", versionFile);

            if (versionFile.Value == null)
            {
                Logger.Info("Can't download game version file.");
                yield break;
            }

            List<string> versionStrings = Toolbox.ReadStrings(versionFile.Value);
            if (versionStrings.Count == 0)
            {
                Logger.Info("Game version file is empty.");
                yield break;
            }

            string latestVersion = versionStrings[0];
            int[] latestVersionComponents = Toolbox.TryParseVersion(latestVersion);
            if (latestVersionComponents == null)
            {
                Logger.Info("Can't parse latest game version ({0})", latestVersion);
                yield break;
            }

            string localGameVersion = The.Application.GetVersion();
            int[] localVersionComponents = Toolbox.TryParseVersion(localGameVersion);
            if (localVersionComponents == null)
            {
                Logger.Info("Can't parse local game version ({0})", localGameVersion);
                yield break;
            }

            // Only a strictly greater server version locks the game. An equal or older one clears
            // both fields and deletes any lock file.
            if (!Toolbox.IsSecondVersionGreaterThanFirst(localVersionComponents, latestVersionComponents))
            {
                gameLockMessage = null;
                updateGameURL = null;
                Logger.Info("Game is up to date.");
                File.Delete(GetLockFilePath());
                yield break;
            }

            Logger.Info("Game must be updated to {0} (current version is {1})", latestVersion, localGameVersion);

            var messageFile = new TaskResult<MemoryStream>();
            yield return Toolbox.DownloadFile(GetServerFolder() + "/message.txt", messageFile);

            if (messageFile.Value == null)
            {
                Logger.Info("Can't download update message file.");
                yield break;
            }

            var messageStrings = Toolbox.ReadStrings(messageFile.Value);
            // Both lines are needed before any state changes. With one line, the previous lock
            // state and the file stay as they were.
            if (messageStrings.Count < 2)
            {
                Logger.Warn("Update message file has invalid format. First line must contain a message, second line must contain an URL");
                yield break;
            }

            gameLockMessage = messageStrings[0];
            updateGameURL = messageStrings[1];

            // FileMode.Create overwrites any earlier lock. The lines are written in the same order
            // CheckLocalLock reads them: version, message, URL.
            using (FileStream lockFile = new FileStream(GetLockFilePath(), FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (StreamWriter writer = new StreamWriter(lockFile))
                {
                    writer.WriteLine(latestVersion);
                    writer.WriteLine(gameLockMessage);
                    writer.WriteLine(updateGameURL);
                }
            }
        }
    }
}

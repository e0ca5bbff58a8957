/*
 * Forces players onto a newer build by comparing a remote version file with the running version.
 * When the remote version is newer, a message and store URL are fetched and kept both in static
 * fields and in a three-line lock file in the cache directory. Check first replays that lock file
 * synchronously, then queues the server check as a tagged World task so that only one runs at a
 * time. IsGameLocked reports whether a lock message is held, and the UpdateForcer dialog opens the
 * stored URL. Debug data or the cheat menu can suppress the lock or fake a huge server version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lime;
using Match.Testing;
using RainbowDash;
using DataDirectoryType = Match.Toolbox.DataDirectoryType;

namespace Match
{
/// <summary>
/// Recorded to Crashlytics when the update link cannot be opened.
/// </summary>
public class UpdateForcerFailedException : Exception
{
	public UpdateForcerFailedException (string msg) : base (msg)
	{

	}
}

public class UpdateForcer : Dialog
{
	private const string fallbackLink = "https://store.example/update/";

	/// <summary>
	/// Set only after version.txt downloads; starting at MinValue makes the first RunPeriodicCheck
	/// call run a check.
	/// </summary>
	public static DateTime LastUpdateTime = DateTime.MinValue;
	/// <summary>
	/// Tags the queued server check so IsCheckInProgress can find it.
	/// </summary>
	private static readonly object checkServerVersionTaskTag = new object ();
	/// <summary>
	/// Honoured only in a QA environment, where it makes the server version read as 999.999.999.
	/// </summary>
	public static bool ServerVersionOverriden = false;
	/// <summary>
	/// Non-null means the game is locked; it is set from the lock file or from message.txt.
	/// </summary>
	private static string gameLockMessage;
	private static string updateGameURL;

	/// <summary>
	/// updateGameURL is read on click, not when the dialog is built. If opening it throws, the
	/// exception is recorded and the fixed fallback address opens instead. Remote popups are
	/// disabled once this dialog is created.
	/// </summary>
	public UpdateForcer(bool inBootstrap = false) : base (DataTracking.PurchaseLocation.None)
	{
		LoadFromFile (inBootstrap ? "BootstrapShell/Alert" : "Shell/Alert", Layer.Alert);
		Show ("Show");

		Root ["Title"].Text = "[9768]Please download the latest version of the game";
		Root ["BtnOk"].Clicked = () => {
			try {
				Toolbox.OpenBrowser (updateGameURL);
				} catch (Exception e) {
				Crashlytics.RecordException (new UpdateForcerFailedException ("Failed to open market link " + updateGameURL + ": " + e.Message));
				Toolbox.OpenBrowser (fallbackLink);
				}
		};
		RemoteStorage.CanShowPopups = false;
	}

	public override void FillDebugMenuItems (Menu menu)
	{
		menu.Section ("Updater")
				.Item ("Close", Close);
		base.FillDebugMenuItems (menu);
	}

	static string GetServerFolder ()
	{
		// The path is fixed to the iOS subfolder on the asset server.
		return RemoteStorage.AssetServerUrl + "/force_updating/iOS";
	}

	/// <summary>
	/// Returns early on unsupported devices, while a check is already queued, or when debug data
	/// prevents forced updates.
	/// </summary>
	public static void Check ()
	{
		if (!Toolbox.IsDeviceSupported() || IsCheckInProgress) {
			return;
		}

		if (DebugData.TryGetInstance(out var debugData) && debugData.PreventForceUpdate) {
			return;
		}

		CheckLocalLock ();
		The.World.Tasks.Add (CheckServerVersionTask, checkServerVersionTaskTag);
	}

	public static bool RunPeriodicCheck()
	{
		// More than one hour since the last successful download triggers Check. A failed download
		// leaves LastUpdateTime unchanged, so the next call tries again.
		if (TimeServer.GetTime(false) - LastUpdateTime > TimeSpan.FromHours(1)) {
			Check();
			return true;
		}
		return false;
	}

	public static bool IsCheckInProgress {
		get {
			return The.World.Tasks.AnyTagged (checkServerVersionTaskTag);
		}
	}

	public static bool IsGameLocked {
		get {
			return gameLockMessage != null;
		}
	}

	static string GetLockFilePath ()
	{
		return Path.Combine (Toolbox.GetDataDirectory (DataDirectoryType.Cache), "force_update.txt");
	}

	/// <summary>
	/// Restores the lock from an earlier session. The file holds the required version, the message
	/// and the URL, one per line. If the running version is not older than the required one, the
	/// file is deleted. A file too short to index, or any other exception, clears both fields and
	/// deletes the file.
	/// </summary>
	static void CheckLocalLock ()
	{
		if (!File.Exists (GetLockFilePath ()))
			return;

		// The next line is to check that the game is updated indeed.
		// It's to avoid the case when the update is failed but the MarkLastLaunchAsFailed fails
		// (because of no internet, for example)
		string gameVersionStr = The.Application.GetVersion ();
		var gameVersion = Toolbox.TryParseVersion (gameVersionStr);
		// Without a parsable local version, the file is kept and no lock is set.
		if (gameVersion == null) {
			Logger.Info ("Can't parse local game version ({0})", gameVersionStr);
			return;
		}

		string[] lockedGameInfo;
		// Opened read-only with shared access, so the check task can rewrite the file.
		using (var f = new FileStream (GetLockFilePath (), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
			lockedGameInfo = Toolbox.ReadStrings (f);
		}
		try {
			string lockedGameVersionStr = lockedGameInfo [0];
			var lockedGameVersion = Toolbox.TryParseVersion (lockedGameVersionStr);
			if (!Toolbox.IsSecondVersionGreaterThanFirst (gameVersion, lockedGameVersion)) {
				Logger.Info ("Game is updated, removing local lock");
				File.Delete (GetLockFilePath ());
				return;
			}
			gameLockMessage = lockedGameInfo [1];
			updateGameURL = lockedGameInfo [2];
			Logger.Info ("Game is locked. Update to version {0} is required (current version is {1}).",
				lockedGameVersionStr, gameVersionStr);
		} catch (Exception) {
			gameLockMessage = null;
			updateGameURL = null;
			Logger.Info ("Invalid local lock file format, deleting");
			File.Delete (GetLockFilePath ());
		}
	}

	/// <summary>
	/// Each failed step logs and ends the task, leaving the current lock as it was; only an
	/// up-to-date result clears the lock and deletes the file.
	/// </summary>
	static IEnumerator<object> CheckServerVersionTask ()
	{
		Logger.Info ("Checking latest game version");

		if (!Toolbox.IsNetworkAvailable ()) {
			Logger.Info ("Can't download game version file (network connection is not available).");
			yield break;
		}

		TaskResult<MemoryStream> versionFile = new TaskResult<MemoryStream> ();
		yield return Toolbox.DownloadFile (GetServerFolder ()  + "/version.txt", versionFile);
		if (versionFile.Value == null) {
			Logger.Info ("Can't download game version file.");
			yield break;
		}
		LastUpdateTime = TimeServer.GetTime (false);
		var versionFileLines = Toolbox.ReadStrings (versionFile.Value);
		if (versionFileLines.Length == 0) {
			Logger.Info ("Game version file is empty.");
			yield break;
		}
		string latestVersion = versionFileLines [0];
		int[] latestVersionParsed;
		if (Toolbox.QAEnvironment() && ServerVersionOverriden)
		{
			latestVersionParsed = new[] {999, 999, 999};
		}
		else
		{
			latestVersionParsed = Toolbox.TryParseVersion(latestVersion);
		}
		if (latestVersionParsed == null) {
			Logger.Info ("Can't parse latest game version ({0})", latestVersion);
			yield break;
		}
		string gameVersion = The.Application.GetVersion ();
		var gameVersionParsed = Toolbox.TryParseVersion (gameVersion);
		if (gameVersionParsed == null) {
			Logger.Info ("Can't parse local game version ({0})", gameVersion);
			yield break;
		}
		// Equal versions count as up to date; only a strictly greater server version locks the
		// game.
		if (!Toolbox.IsSecondVersionGreaterThanFirst (gameVersionParsed, latestVersionParsed)) {
			gameLockMessage = null;
			updateGameURL = null;
			Logger.Info ("Game is up to date.");
			File.Delete (GetLockFilePath ());
			yield break;
		}
		Logger.Info ("Game must be updated to {0} (current version is {1})", latestVersion, gameVersion);

		TaskResult<MemoryStream> messageFile = new TaskResult<MemoryStream> ();
		yield return Toolbox.DownloadFile (GetServerFolder () + "/message.txt", messageFile);
		if (messageFile.Value == null) {
			Logger.Info ("Can't download update message file.");
			yield break;
		}
		var messageFileLines = Toolbox.ReadStrings (messageFile.Value);
		// message.txt needs the message on its first line and the URL on its second.
		if (messageFileLines.Length < 2) {
			Logger.Warn ("Update message file has invalid format. First line must contain a message, second line must contain an URL");
			yield break;
		}
		gameLockMessage = messageFileLines [0];
		updateGameURL = messageFileLines [1];
		// FileMode.Create truncates any older lock, and the lines are written in the order
		// CheckLocalLock reads them.
		using (var f = new FileStream(GetLockFilePath(), FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
		using (var sw = new StreamWriter(f)) {
			sw.WriteLine (latestVersion);
			sw.WriteLine (gameLockMessage);
			sw.WriteLine (updateGameURL);
		}
	}

	/// <summary>
	/// The toggle label shows the current setting. Turning prevention on clears the lock message at
	/// once, and the setting is saved to debug data.
	/// </summary>
	public static void AddCheatSection(Menu menu)
	{
		var section = menu.Section ("Force update");
		if (DebugData.TryGetInstance (out var debugData)) {

			section.Item ((debugData.PreventForceUpdate ? "Enable" : "Disable") + " force update",
				() => {
					debugData.PreventForceUpdate = !debugData.PreventForceUpdate;
					if (debugData.PreventForceUpdate) {
						gameLockMessage = null;
					}
					debugData.Save ();
				});
		}

		section.Item ("Pretend server version is huge",
			() => {
				ServerVersionOverriden = true;
			});
	}
}
}

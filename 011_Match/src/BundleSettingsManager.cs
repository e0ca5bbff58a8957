/*
 * Keeps the game's bundle settings text current: it downloads a per-platform archive from the
 * asset server and always serves the newest readable copy. CheckUpdatesAndReload queues a
 * throttled task on a workflow that runs on the world's Updated event, which Initialize hooks up.
 * The task compares the app version with the server's target app version, then the server settings
 * version with the stored one. It then unpacks the zip into a cache temp directory and moves that
 * over the library directory. Every stored file starts with an HMAC-MD5 of its contents, keyed by
 * its file name, and OpenExternalStream checks it before handing out a stream.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;

using Lime;

namespace Match
{
		public static class BundleSettingsManager
		{
				/// <summary>
				/// Outcome of one CheckUpdatesTask run; only DownloadFail triggers retries, and
				/// only Updated triggers a second reload.
				/// </summary>
				enum UpdateStatus
				{
						None,
						DownloadFail,
						InvalidServerVersion,
						UpToDate,
						Updated
				};
				/// <summary>
				/// When true, GetServerUrl builds the local server address instead of using
				/// RemoteStorage.AssetServerUrl.
				/// </summary>
				public static bool UseLocalServer = false;

				/// <summary>
				/// Time the last check was queued; it starts at DateTime's default, so the first
				/// call always passes the five-minute throttle.
				/// </summary>
				private static DateTime checkStartedAt;
				/// <summary>
				/// Runs the check coroutines; it only advances once Initialize has subscribed its
				/// Update to the world's Updated event.
				/// </summary>
				private static CoolWorkflow flow = new CoolWorkflow();

				const string TargetAppVersionFile = "TargetAppVersion.txt";
				const string VersionFile = "Version.txt";

				static string GetBundleSettingsFile()
				{
						return "BundleSettings_" + GetPlatformSuffix() + ".txt";
				}

				static string GetBundleSettingsArchiveFile()
				{
						return "BundleSettings_" + GetPlatformSuffix() + ".zip";
				}

				static string GetServerDir()
				{
						return GetServerUrl() + "/BuildSettings/" + GetPlatformServerDirectory() + "/";
				}

				/// <summary>
				/// The returned path ends with a slash because callers append file names by plain
				/// concatenation.
				/// </summary>
				static string GetDownloadedDir()
				{
						return Path.Combine(
							Toolbox.GetDataDirectory(DataDirectoryType.Library),
							"BundleSettings_" + GetPlatformSuffix() + "/");
				}

				/// <summary>
				/// Staging directory for a download; Directory.Move turns it into the downloaded
				/// directory once a download completes.
				/// </summary>
				static string GetTempDir()
				{
						return Path.Combine(
							Toolbox.GetDataDirectory(DataDirectoryType.Cache),
							"BundleSettings_" + GetPlatformSuffix() + "_tmp/");
				}

				/// <summary>
				/// Relative to the working directory; this is the second place
				/// OpenBundleSettingsFile looks.
				/// </summary>
				static string GetEditableDir()
				{
						return "../../../Data/";
				}

				static string GetInternalDir()
				{
						return "";
				}

				static string GetPlatformServerDirectory()
				{
						return GetPlatformSuffix();
				}

				static string GetPlatformSuffix()
				{
						return "Android";
				}

				/// <summary>
				/// BundleSettings re-reads first, so the DLC update request sees the settings just
				/// loaded.
				/// </summary>
				static void Reload()
				{
						BundleSettings.Instance.Reload();
						DLCBundlesUpdater.RequestForUpdate();
				}

				public static Stream OpenInternalBundleSettingsFile()
				{
						return AssetBundle.Current.OpenFile(GetInternalDir() + GetBundleSettingsFile());
				}

				/// <summary>
				/// Looks first for the hash-checked downloaded copy, then the editable file on
				/// disk, then the internal asset bundle copy; onlyLocal skips the first.
				/// </summary>
				public static Stream OpenBundleSettingsFile(bool onlyLocal = false)
				{
						if (!onlyLocal) {
								Stream stream = OpenDownloadedStream(GetBundleSettingsFile());
								if (stream != null)
										return stream;
						}
						string path = GetEditableDir() + GetBundleSettingsFile();
						if (File.Exists(path))
								return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
						return OpenInternalBundleSettingsFile();
				}

				public static void Initialize()
				{
						The.World.Updated += flow.Update;
				}

				/// <summary>
				/// Returns null when there is no downloaded copy or it fails the hash check.
				/// </summary>
				static int[] GetDownloadedTargetAppVersion()
				{
						using (Stream stream = OpenDownloadedStream(TargetAppVersionFile)) {
								if (stream != null) {
										return ReadTargetAppVersion(stream);
								}
						}
						return null;
				}

				static int[] ReadTargetAppVersion(Stream stream)
				{
						string s = new StreamReader(stream).ReadToEnd();
						return Toolbox.TryParseVersion(s);
				}

				static int[] GetAppVersion()
				{
						return Toolbox.TryParseVersion(The.Application.GetVersionWithoutRevision());
				}

				/// <summary>
				/// Returns 0 when nothing is downloaded or the file won't parse, so any positive
				/// server version counts as newer.
				/// </summary>
				public static int GetCurrentVersion()
				{
						using (Stream stream = OpenDownloadedStream(VersionFile)) {
								if (stream != null) {
										return ReadBundleSettingsVersion(stream);
								}
						}
						return 0;
				}

				static string GetServerUrl()
				{
						if (UseLocalServer)
								return "http://" + Foundation.NSBundle.MainBundle.ObjectForInfoDictionary("LocalServerAddress") + "/WorldSaga/DLC";
						return RemoteStorage.AssetServerUrl;
				}

				public static void CheckUpdatesAndReload()
				{
						// Only one check runs at a time: a call while a task is pending is
						// ignored, and a new task also needs five minutes since the last start.
						if (flow.TaskCount == 0) {
								if ((TimeServer.GetTime() - checkStartedAt) < new TimeSpan(0, 5, 0))
										return;
								checkStartedAt = TimeServer.GetTime();
								flow.Add(CheckUpdatesAndReloadTask());
						}
				}

				static IEnumerator<object> CheckUpdatesAndReloadTask()
				{
						TaskResult<UpdateStatus> result = new TaskResult<UpdateStatus>();
						yield return CheckUpdatesTask(result);
						// Reload runs after the first check whatever its outcome, so files deleted
						// during the check also take effect.
						yield return Toolbox.ExecuteLocked(typeof(BundleSettingsManager), new Action(Reload));
						if (result.Value == UpdateStatus.DownloadFail) {
								int attempts = 0;
								// Up to 10 more attempts, each preceded by yielding 60 to the
								// workflow; the loop stops at the first result other than
								// DownloadFail.
								while (result.Value == UpdateStatus.DownloadFail && attempts < 10) {
										yield return 60;
										yield return CheckUpdatesTask(result);
										attempts++;
								}
								if (result.Value == UpdateStatus.Updated) {
										yield return Toolbox.ExecuteLocked(typeof(BundleSettingsManager), new Action(Reload));
								}
						}
				}

				/// <summary>
				/// The finally block writes status into result on every exit, including yield break
				/// and exceptions, so a run that throws early reports None.
				/// </summary>
				static IEnumerator<object> CheckUpdatesTask(TaskResult<UpdateStatus> result)
				{
						UpdateStatus status = UpdateStatus.None;
						try {
								int[] appVersion = GetAppVersion();
								int[] downloadedVersion = GetDownloadedTargetAppVersion();
								// Downloaded files fetched for a different app version are
								// discarded before anything else.
								if (downloadedVersion != null && Toolbox.CompareVersions(appVersion, downloadedVersion) != 0) {
										yield return DeleteDirectorySafe(GetDownloadedDir());
										Logger.Info("Downloaded bundle settings files was deleted");
								}
								Logger.Info("Checking for bundle settings files updates");
								TaskResult<MemoryStream> latestTargetAppVersionFile = new TaskResult<MemoryStream>();
								yield return Toolbox.DownloadFile(GetServerDir() + TargetAppVersionFile, latestTargetAppVersionFile);
								if (latestTargetAppVersionFile.Value == null) {
										status = UpdateStatus.DownloadFail;
										yield break;
								}
								int[] latestTargetAppVersion = ReadTargetAppVersion(latestTargetAppVersionFile.Value);
								if (latestTargetAppVersion == null) {
										Logger.Info("Invalid server target app version");
										status = UpdateStatus.InvalidServerVersion;
										yield break;
								}
								// Server files aimed at another app version are ignored and
								// reported as UpToDate, not as a failure.
								if (Toolbox.CompareVersions(appVersion, latestTargetAppVersion) != 0) {
										Logger.Info("Bundle settings files are up to date");
										status = UpdateStatus.UpToDate;
										yield break;
								}
								TaskResult<MemoryStream> latestVersionFile = new TaskResult<MemoryStream>();
								yield return Toolbox.DownloadFile(GetServerDir() + VersionFile, latestVersionFile);
								if (latestVersionFile.Value == null) {
										status = UpdateStatus.DownloadFail;
										yield break;
								}
								int latestBSVersion = ReadBundleSettingsVersion(latestVersionFile.Value);
								if (latestBSVersion <= 0) {
										Logger.Info("Invalid server bundle settings version");
										status = UpdateStatus.InvalidServerVersion;
										yield break;
								}
								int currentBSVersion = GetCurrentVersion();
								// Equal versions count as current: server 12 against stored 12
								// stops here, while server 13 against 12 goes on to download.
								if (latestBSVersion <= currentBSVersion) {
										Logger.Info("Bundle settings files are up to date (2)");
										status = UpdateStatus.UpToDate;
										yield break;
								}
								// Clearing and recreating the temp directory keeps leftovers from
								// an interrupted run out of the new set.
								yield return DeleteDirectorySafe(GetTempDir());
								Directory.CreateDirectory(GetTempDir());
								TaskResult<bool> r = new TaskResult<bool>();
								yield return DownloadZippedBundleSettingsToTempDir(r);
								if (r.Value) {
										// Version.txt is written only after the archive extracted
										// fully, so a directory holding it has a complete set.
										SaveDownloadedBundleSettingsToTempDir(latestVersionFile.Value, VersionFile);
										// The old directory goes first because Directory.Move
										// fails when the destination exists.
										yield return DeleteDirectorySafe(GetDownloadedDir());
										Directory.Move(GetTempDir(), GetDownloadedDir());
										Toolbox.SetSkipBackupAttribute(GetDownloadedDir(), true);
										Logger.Info("Bundle settings files were updated to version " + latestBSVersion);
										status = UpdateStatus.Updated;
								} else {
										Logger.Info("Failed to update bundle settings files");
										yield return DeleteDirectorySafe(GetTempDir());
										status = UpdateStatus.DownloadFail;
								}
						} finally {
								if (result != null) {
										result.Value = status;
								}
						}
				}

				/// <summary>
				/// Deletes recursively, then yields 2f and keeps yielding 0 until the directory is
				/// gone, so a caller yielding on this resumes only after removal; an absent path
				/// does nothing.
				/// </summary>
				static IEnumerator<object> DeleteDirectorySafe(string path)
				{
						if (Directory.Exists(path)) {
								Directory.Delete(path, true);
								yield return 2f;
								while (Directory.Exists(path)) {
										yield return 0;
								}
						}
				}

				/// <summary>
				/// result.Value stays false on a failed download; extraction runs through
				/// BackgroundOperation.Run, and an error from it also gives false.
				/// </summary>
				static IEnumerator<object> DownloadZippedBundleSettingsToTempDir(TaskResult<bool> result)
				{
						result.Value = false;
						Logger.Write("Downloading bundle settings archive: " + GetBundleSettingsArchiveFile());
						var downloadResult = new TaskResult<MemoryStream>();
						yield return Toolbox.DownloadFile(GetServerDir() + GetBundleSettingsArchiveFile(), downloadResult);
						if (downloadResult.Value == null)
								yield break;
						BackgroundOperation.Result<bool> r = new BackgroundOperation.Result<bool>();
						yield return BackgroundOperation.Run<bool>(() => {
								return ExtractBundleSettingsZip(downloadResult.Value, GetTempDir());
						}, r);
						if (r.Error != null) {
								Logger.Write("Error extracting downloaded zip file: " + r.Error.Message);
								result.Value = false;
						} else {
								result.Value = r.Value;
						}
				}

				/// <summary>
				/// The key is 64 bytes: the file name's ASCII bytes followed by zeros, with names
				/// longer than 64 bytes cut off. For example, "Version.txt" fills bytes 0–10.
				/// Writer and reader must pass the same name or the check fails.
				/// </summary>
				static byte[] GetFileHMACKey(string fileName)
				{
						byte[] key = new byte[64];
						byte[] name = Encoding.ASCII.GetBytes(fileName);
						for (int i = 0; i < name.Length && i < key.Length; i++) {
								key[i] = name[i];
						}
						return key;
				}

				/// <summary>
				/// Every entry is checked before it is extracted. The first entry that resolves
				/// outside outputDir or fails to extract makes the call return false, and files
				/// already written stay in place. Any exception also returns false.
				/// </summary>
				static bool ExtractBundleSettingsZip(Stream zipContent, string outputDir)
				{
						try {
								using (ZipStorer zip = ZipStorer.Open(zipContent, FileAccess.Read)) {
										List<ZipStorer.ZipFileEntry> entries = zip.ReadCentralDir();
										foreach (var entry in entries) {
												if (!IsPathInsideDirectory(outputDir, entry.FilenameInZip))
														return false;
												MemoryStream ms = new MemoryStream();
												if (!zip.ExtractFile(entry, ms))
														return false;
												ms.Seek(0, SeekOrigin.Begin);
												SaveBundleSettings(ms, outputDir, entry.FilenameInZip);
										}
										Logger.Write("Extracted {0} files from bundle settings archive", entries.Count);
										return true;
								}
						} catch {
								return false;
						}
				}

				/// <summary>
				/// Both paths go through Path.GetFullPath and are compared ordinally, with a
				/// trailing separator on the base. For example, "…_tmp/" with "../x.txt" resolves
				/// outside the base and returns false. The separator also stops "…_tmpX/" from
				/// matching "…_tmp".
				/// </summary>
				private static bool IsPathInsideDirectory(string dir, string fileName)
				{
						string basePath = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
						if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
								basePath += Path.DirectorySeparatorChar;
						string fullPath = Path.GetFullPath(dir + fileName);
						return fullPath.StartsWith(basePath, StringComparison.Ordinal);
				}

				static void SaveDownloadedBundleSettingsToTempDir(MemoryStream contents, string fileName)
				{
						SaveBundleSettings(contents, GetTempDir(), fileName);
				}

				/// <summary>
				/// Writes the 16-byte HMAC-MD5, then '\r' and '\n', then the contents unchanged.
				/// The stream is rewound before hashing, and WriteTo writes the whole buffer
				/// whatever its position.
				/// </summary>
				static void SaveBundleSettings(MemoryStream contents, string dir, string fileName)
				{
						using (var md5 = new HMACMD5(GetFileHMACKey(fileName))) {
								contents.Seek(0, SeekOrigin.Begin);
								var hash = md5.ComputeHash(contents);
								using (var output = new FileStream(dir + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)) {
										output.Write(hash, 0, hash.Length);
										output.WriteByte((byte)'\r');
										output.WriteByte((byte)'\n');
										contents.WriteTo(output);
								}
						}
				}

				static Stream OpenExternalStream(string dir, string fileName)
				{
						string filePath = dir + fileName;
						if (File.Exists(filePath)) {
								using (var md5 = new HMACMD5(GetFileHMACKey(fileName))) {
										var input = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
										try {
												// HashSize is 128 bits, so the header is 16 hash
												// bytes plus CR and LF, 18 in all.
												var header = new byte[md5.HashSize/8 + 2];
												if (input.Read(header, 0, header.Length) == header.Length && header[header.Length - 2] == (byte)'\r'
														&& header[header.Length - 1] == (byte)'\n') {
														Array.Resize(ref header, header.Length - 2);
														// The hash covers only the bytes after the header;
														// the position is restored so the caller reads
														// content from its start.
														long pos = input.Position;
														var hash = md5.ComputeHash(input);
														input.Seek(pos, SeekOrigin.Begin);
														if (Toolbox.AreByteArraysEqual(header, hash)) {
																// The stream goes to the caller open, and the caller
																// must dispose it.
																return input;
														}
												}
										} catch (Exception) {
												input.Dispose();
												throw;
										}
										input.Dispose();
								}
								// A short file, missing CRLF or hash mismatch deletes the whole
								// downloaded directory and returns null, so readers fall back to
								// the local copies.
								Logger.Write("Bundle settings file {0} has failed hash check", fileName);
								Directory.Delete(GetDownloadedDir(), true);
						}
						return null;
				}

				static Stream OpenDownloadedStream(string fileName)
				{
						return OpenExternalStream(GetDownloadedDir(), fileName);
				}

				/// <summary>
				/// Reads the first line only; a parse failure returns 0, which CheckUpdatesTask
				/// treats as an invalid server version.
				/// </summary>
				static int ReadBundleSettingsVersion(Stream stream)
				{
						try {
								return int.Parse(new StreamReader(stream).ReadLine());
						} catch (Exception e) {
								Logger.Write("Error parsing bundle settings version: {0}", e.Message);
								return 0;
						}
				}
		}
}

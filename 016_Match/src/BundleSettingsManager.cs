/*
 * Keeps the bundle settings text file current by downloading newer copies from an asset server,
 * storing each one with a keyed checksum, and serving readers the newest copy that passes that
 * check. Readers go through OpenBundleSettingsFile, which falls back from the downloaded copy to
 * the editable data directory and then to the copy built into the assets. Updates run as
 * coroutines on a shared workflow that the world's update event advances. Each check compares the
 * app version and the version numbers on the server, extracts the archive into a temp directory,
 * then moves that directory into place and reloads the settings.
 */
using System.IO.Compression;
using System.IO;
using System.Text;
using Lime;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

namespace Match
{
	public static class BundleSettingsManager
	{
		public static bool UseLocalServer = false;

		private enum UpdateStatus
		{
			None,
			DownloadFail,
			InvalidServerVersion,
			UpToDate,
			Updated
		}

		private static DateTime checkStartedAt;

		private const string TargetAppVersionFile = "TargetAppVersion.txt";
		private const string VersionFile = "Version.txt";

		private static string GetBundleSettingsFile()
		{
			return "BundleSettings_" + GetPlatformSuffix() + ".txt";
		}

		private static string GetBundleSettingsArchiveFile()
		{
			return "BundleSettings_" + GetPlatformSuffix() + ".zip";
		}

		private static string GetServerDir()
		{
			return GetServerUrl() + "/BuildSettings/" + GetPlatformServerDirectory() + "/";
		}

		private static string GetDownloadedDir()
		{
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "BundleSettings_" + GetPlatformSuffix() + "/");
		}

		private static string GetTempDir()
		{
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Cache), "BundleSettings_" + GetPlatformSuffix() + "_tmp/");
		}

		private static string GetEditableDir()
		{
			return "../../../Data/";
		}

		private static string GetInternalDir()
		{
			return "";
		}

		private static string GetPlatformServerDirectory()
		{
			return GetPlatformSuffix();
		}

		private static string GetPlatformSuffix()
		{
			return "Android";
		}

		public static Stream OpenInternalBundleSettingsFile()
		{
			return AssetsBundle.Instance.OpenFile(GetInternalDir() + GetBundleSettingsFile());
		}

		/// <summary>
		/// Sources are tried in a fixed order: the verified download, then the editable file, then
		/// the embedded asset. Passing onlyLocal skips the download. The editable file is opened
		/// with FileShare.ReadWrite so it can still be read while another process has it open for
		/// writing.
		/// </summary>
		public static Stream OpenBundleSettingsFile(bool onlyLocal = false)
		{
			if (!onlyLocal)
			{
				// Try update
				var stream = OpenDownloadedStream(GetBundleSettingsFile());
				if (stream != null) return stream;
			}

  			// Try editable data dir
			var path = GetEditableDir() + GetBundleSettingsFile();
			if (File.Exists(path))
			{
				return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}

			// Use embedded
			return OpenInternalBundleSettingsFile();
		}

		/// <summary>
		/// Must be called once before CheckUpdatesAndReload has any effect. Tasks added to flow
		/// only advance when the world's Updated event ticks it.
		/// </summary>
		public static void Initialize()
		{
			The.World.Updated += flow.Update;
		}

		/// <summary>
		/// Returns null when there is no downloaded file, or when its checksum fails. A failed
		/// checksum also deletes the whole downloaded directory.
		/// </summary>
		private static int[] GetDownloadedTargetAppVersion()
		{
			using (Stream stream = OpenDownloadedStream(TargetAppVersionFile))
			{
				if (stream != null)
				{
					return ReadTargetAppVersion(stream);
				}
			}
			return null;
		}

		static int[] ReadTargetAppVersion(Stream stream)
		{
			return Toolbox.TryParseVersion((new StreamReader(stream)).ReadToEnd());
		}

		static int[] GetAppVersion()
		{
			return Toolbox.TryParseVersion(The.Application.GetVersionWithoutRevision());
		}

		/// <summary>
		/// Returns 0 when nothing has been downloaded or the file can't be parsed. Any positive
		/// server version therefore counts as newer.
		/// </summary>
		public static int GetCurrentVersion()
		{
			using (Stream stream = OpenDownloadedStream(VersionFile))
			{
				if (stream != null)
				{
					return ReadBundleSettingsVersion(stream);
				}
			}
			return 0;
		}

		static string GetServerUrl()
		{
			if (UseLocalServer)
			{
				return "http://192.168.0.64/WorldSaga/DLC";
			}
			return RemoteStorage.AssetServerUrl;
		}

		/// <summary>
		/// A new check starts only when no task is queued, so two checks never overlap.
		/// checkStartedAt starts at DateTime.MinValue, so the first call always passes the
		/// five-minute gate.
		/// </summary>
		public static void CheckUpdatesAndReload()
		{
			if (flow.TaskCount == 0)
			{
				if (TimeServer.GetTime(false) - checkStartedAt < new TimeSpan(0, 5, 0)) return; // real check each 5 minutes
				checkStartedAt = TimeServer.GetTime(false);
				flow.Add(CheckUpdatesAndReloadTask());
			}
		}

		static CoolWorkflow flow = new CoolWorkflow();

		static IEnumerator<object> CheckUpdatesAndReloadTask()
		{
			var result = new TaskResult<UpdateStatus>();
			yield return CheckUpdatesTask(result);
			// Reload runs after the first check whatever its status, so a failed download still
			// reloads from the local fallbacks.
			yield return Toolbox.ExecuteLocked(typeof(BundleSettingsManager), Reload);
			if (result.Value == UpdateStatus.DownloadFail)
			{
				// retry in 60 seconds, but not more than 10 minutes
				var attempts = 0;
				do
				{
					yield return 60;
					yield return CheckUpdatesTask(result);
				}
				while (result.Value == UpdateStatus.DownloadFail && ++attempts < 10);
				if (result.Value == UpdateStatus.Updated)
				{
					yield return Toolbox.ExecuteLocked(typeof(BundleSettingsManager), Reload);
				}
			}
		}

		private static void Reload()
		{
			BundleSettings.Instance.Reload();
			DLCBundlesUpdater.RequestForUpdate();
		}

		/// <summary>
		/// The finally block publishes the status on every exit, including each yield break. If an
		/// exception is thrown, the status still set at that point is written, for example None.
		/// </summary>
		private static IEnumerator<object> CheckUpdatesTask(TaskResult<UpdateStatus> result)
		{
			UpdateStatus status = UpdateStatus.None;
			try
			{
				var appVersion = GetAppVersion();
				var downloadedTargetAppVersion = GetDownloadedTargetAppVersion();
				if (downloadedTargetAppVersion != null)
				{
					// compare with application version
					if (Toolbox.CompareVersions(appVersion, downloadedTargetAppVersion) != 0)
					{
						// if doesn't match, delete any updates
						yield return DeleteDirectorySafe(GetDownloadedDir());
						Logger.Info("Downloaded bundle settings files was deleted");
					}
				}
				Logger.Info("Checking for bundle settings files updates");
				TaskResult<MemoryStream> latestTargetAppVersionFile = new TaskResult<MemoryStream>();
				yield return Toolbox.DownloadFile(GetServerDir() + TargetAppVersionFile, latestTargetAppVersionFile);
				if (latestTargetAppVersionFile.Value == null)
				{
					status = UpdateStatus.DownloadFail;
					yield break;
				}
				var latestTargetAppVersion = ReadTargetAppVersion(latestTargetAppVersionFile.Value);
				if (latestTargetAppVersion == null)
				{
					Logger.Info("Invalid server target app version");
					status = UpdateStatus.InvalidServerVersion;
					yield break;
				}
				// When the server targets a different app version than this one, nothing is
				// downloaded and the status is reported as up to date.
				if (Toolbox.CompareVersions(appVersion, latestTargetAppVersion) != 0)
				{
					Logger.Info("Bundle settings files are up to date");
					status = UpdateStatus.UpToDate;
					yield break;
				}
				TaskResult<MemoryStream> latestVersionFile = new TaskResult<MemoryStream>();
				yield return Toolbox.DownloadFile(GetServerDir() + VersionFile, latestVersionFile);
				if (latestVersionFile.Value == null)
				{
					status = UpdateStatus.DownloadFail;
					yield break;
				}
				var latestBSVersion = ReadBundleSettingsVersion(latestVersionFile.Value);
				if (latestBSVersion <= 0)
				{
					Logger.Info("Invalid server bundle settings version");
					status = UpdateStatus.InvalidServerVersion;
					yield break;
				}
				var downloadedBSVersion = GetCurrentVersion();
				if (latestBSVersion <= downloadedBSVersion)
				{
					Logger.Info("Bundle settings files are up to date (2)");
					status = UpdateStatus.UpToDate;
					yield break;
				}

				// Stale leftovers in the temp directory are cleared first, so the archive is
				// extracted into an empty directory.
				yield return DeleteDirectorySafe(GetTempDir());
				Directory.CreateDirectory(GetTempDir());
				TaskResult<bool> r = new TaskResult<bool>();
				yield return DownloadZippedBundleSettingsToTempDir(r);
				if (r.Value)
				{
					// Version.txt is written only after the archive has extracted, so
					// GetCurrentVersion can never report a version whose files are incomplete.
					SaveDownloadedBundleSettingsToTempDir(latestVersionFile.Value, VersionFile);
					yield return DeleteDirectorySafe(GetDownloadedDir());
					// The live directory is replaced in one move of the fully prepared temp
					// directory, so readers see either the old set or the new set.
					Directory.Move(GetTempDir(), GetDownloadedDir());
					Toolbox.SetSkipBackupAttribute(GetDownloadedDir(), true);
					Logger.Info("Bundle settings files were updated to version " + latestBSVersion);
					status = UpdateStatus.Updated;
				}
				else
				{
					Logger.Info("Failed to update bundle settings files");
					// clear files
					yield return DeleteDirectorySafe(GetTempDir());
					status = UpdateStatus.DownloadFail;
					yield break;
				}
			}
			finally
			{
				if (result != null)
				{
					result.Value = status;
				}
			}
		}

		/// <summary>
		/// Waits after deleting and then polls once per step until the directory is really gone.
		/// Without this, a CreateDirectory or Move that follows could act on a directory that is
		/// still being removed.
		/// </summary>
		private static IEnumerator<object> DeleteDirectorySafe(string path)
		{
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
				// we have to wait since the Directory.Exist can return true, but the directory still exist for current thread
				yield return 2f;
				while (Directory.Exists(path))
				{
					yield return 0;
				}
			}
		}

		static IEnumerator<object> DownloadZippedBundleSettingsToTempDir(TaskResult<bool> result)
		{
			result.Value = false;
			Logger.Write("Downloading bundle settings archive: " + GetBundleSettingsArchiveFile());
			var downloadResult = new TaskResult<MemoryStream>();
			yield return Toolbox.DownloadFile(GetServerDir() + GetBundleSettingsArchiveFile(), downloadResult);

			if (downloadResult.Value == null)
			{
				yield break;
			}

			var r = new BackgroundOperation.Result<bool>();
			// Extraction runs on a background operation, which keeps the workflow free. An
			// exception on that thread comes back in r.Error instead of ending this coroutine.
			yield return BackgroundOperation.Run(() => ExtractBundleSettingsZip(downloadResult.Value, GetTempDir()), r);
			if (r.Error != null)
			{
				Logger.Write("Error extracting downloaded zip file: " + r.Error.Message);
				result.Value = false;
				yield break;
			}

			result.Value = r.Value;
		}

		/// <summary>
		/// The key is the file name's ASCII bytes written into the start of a 64-byte buffer; names
		/// longer than 64 bytes are cut off. Because the key depends on the name, a file's checksum
		/// only matches under the name it was saved with.
		/// </summary>
		private static byte[] GetFileHMACKey(string fileName)
		{
			byte[] common_key = new byte[64]; // HMAC key placeholder
			var bytes = Encoding.ASCII.GetBytes(fileName);
			for (int index = 0; index < bytes.Length && index < common_key.Length; index++)
			{
				common_key[index] = bytes[index];
			}
			return common_key;
		}

		private static bool ExtractBundleSettingsZip(Stream zipContent, string outputDir)
		{
			try
			{
				using (var zip = ZipStorer.Open(zipContent, FileAccess.Read))
				{
					var centralDir = zip.ReadCentralDir();
					foreach (var entry in centralDir)
					{
						// One entry that would land outside outputDir rejects the whole archive,
						// and the caller then deletes the temp directory.
						if (!IsInsideDirectory(outputDir, entry.FilenameInZip)) return false;
						var content = new MemoryStream();
						if (!zip.ExtractFile(entry, content)) return false;
						content.Seek(0, SeekOrigin.Begin);
						SaveBundleSettings(content, outputDir, entry.FilenameInZip);
					}
					Logger.Write("Extracted {0} files from bundle settings archive", centralDir.Count);
					return true;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Both paths are made absolute, and the base always ends with a separator. For example,
		/// the entry "../x" under ".../tmp/" resolves outside the base and returns false. A sibling
		/// such as ".../tmp_other/" also fails, because the trailing separator blocks a prefix-only
		/// match.
		/// </summary>
		private static bool IsInsideDirectory(string dir, string fileName)
		{
			var baseDir = Path.GetFullPath(dir);
			if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				baseDir += Path.DirectorySeparatorChar;
			}
			var fullPath = Path.GetFullPath(dir + fileName);
			return fullPath.StartsWith(baseDir, StringComparison.Ordinal);
		}

		private static void SaveDownloadedBundleSettingsToTempDir(MemoryStream contents, string fileName)
		{
			SaveBundleSettings(contents, GetTempDir(), fileName);
		}

		/// <summary>
		/// The file layout is the 16-byte HMACMD5 of the content, then CR LF, then the raw content.
		/// OpenExternalStream expects exactly this layout.
		/// </summary>
		private static void SaveBundleSettings(MemoryStream contents, string dir, string fileName)
		{
			using (var checksumAlgorithm = new HMACMD5(GetFileHMACKey(fileName)))
			{
				contents.Seek(0, SeekOrigin.Begin);
				var checksum = checksumAlgorithm.ComputeHash(contents);
				using (var file = new FileStream(dir + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
				{
					file.Write(checksum, 0, checksum.Length);
					// hashcode and content must be delimited by \r\n
					file.WriteByte(13);
					file.WriteByte(10);
					contents.WriteTo(file);
				}
			}
		}

		/// <summary>
		/// For HMACMD5, HashSize is 128 bits, so the first 18 bytes are read: 16 for the checksum
		/// and 2 for CR LF. On a match the stream is returned positioned just after that header, so
		/// callers read only the content. On a mismatch the whole downloaded directory is deleted,
		/// so later reads fall back to the local copies.
		/// </summary>
		private static Stream OpenExternalStream(string dir, string fileName)
		{
			var path = dir + fileName;

			if (File.Exists(path))
			{
				using (var checksumAlgorithm = new HMACMD5(GetFileHMACKey(fileName)))
				{
					var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					try
					{
						var checksum = new byte[checksumAlgorithm.HashSize / 8 + 2];
						// 2 bytes == "\r\n" separator
						if (stream.Read(checksum, 0, checksum.Length) == checksum.Length
							&& checksum[checksum.Length - 2] == '\r' && checksum[checksum.Length - 1] == '\n')
						{
							Array.Resize(ref checksum, checksum.Length - 2); // ignore two last symbols: "\r\n"
							var position = stream.Position;
							var calculatedChecksum = checksumAlgorithm.ComputeHash(stream);
							// ComputeHash reads to the end of the stream, so the position is put
							// back to the start of the content before the stream is returned.
							stream.Seek(position, SeekOrigin.Begin);
							if (Toolbox.AreByteArraysEqual(checksum, calculatedChecksum))
							{
								return stream;
							}
						}
					}
					catch (System.Exception)
					{
						stream.Dispose();
						throw;
					}
					stream.Dispose();
				}
				Logger.Write("Bundle settings file {0} has failed hash check", fileName);
				Directory.Delete(GetDownloadedDir(), true);
			}
			return null;
		}

		private static Stream OpenDownloadedStream(string fileName)
		{
			return OpenExternalStream(GetDownloadedDir(), fileName);
		}

		/// <summary>
		/// Only the first line is parsed. Any parse error, or a missing line, yields 0, which
		/// callers treat as an invalid version.
		/// </summary>
		static int ReadBundleSettingsVersion(Stream stream)
		{
			try
			{
				return Int32.Parse((new StreamReader(stream)).ReadLine());
			}
			catch (System.Exception e)
			{
				Logger.Write("Error parsing bundle settings version: {0}", e.Message);
				return 0;
			}
		}
	}
}

/*
 * Keeps the localization dictionary in step with an asset server: dictionaries are downloaded as a
 * zip, unpacked into a temporary cache folder, checked, and then moved into a persistent
 * downloaded folder. Each saved file starts with an HMAC-MD5 header, and every later read checks
 * that header again. Reads prefer the downloaded copy, but only when its target app version
 * matches the running app; otherwise they fall back to an editable file on disk and then to the
 * asset bundle. Update checks run as coroutines on a shared workflow that Initialize attaches to
 * the world's update event. The update steps record their outcome in TaskResult objects, which the
 * caller reads after yielding to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Lime;

namespace Match
{
	public static class DictionaryManager
	{
		public static bool UseBakedDictionaries = false;

		/// <summary>
		/// Starts at DateTime's default value, so the first CheckUpdatesAndReload call always
		/// passes the five-minute throttle.
		/// </summary>
		private static DateTime checkStartedAt;
		/// <summary>
		/// Single workflow shared by all update checks; its TaskCount tells CheckUpdatesAndReload
		/// whether a check is already running.
		/// </summary>
		private static CoolWorkflow flow = new CoolWorkflow();

		private const string TargetAppVersionFile = "TargetAppVersion.txt";
		private const string VersionFile = "Version.txt";
		private const string ArchiveFile = "Dictionaries.zip";

		/// <summary>
		/// Holds one location set per dictionary mode. Getters return prefixes that callers join to
		/// file names with plain concatenation, so each stored directory ends with a slash.
		/// </summary>
		private class DictionaryDirs
		{
			private readonly string serverDictionaryDir;
			private readonly string downloadedDictionaryDir;
			private readonly string tempDictionaryDir;
			private readonly string editableDictionaryDir;
			private readonly string internalDictionaryDir;

			public DictionaryDirs(
				string serverDictionaryDir,
				string downloadedDictionaryDir,
				string tempDictionaryDir,
				string editableDictionaryDir,
				string internalDictionaryDir)
			{
				this.serverDictionaryDir = serverDictionaryDir;
				this.downloadedDictionaryDir = downloadedDictionaryDir;
				this.tempDictionaryDir = tempDictionaryDir;
				this.editableDictionaryDir = editableDictionaryDir;
				this.internalDictionaryDir = internalDictionaryDir;
			}

			public string GetServerDictionaryDir()
			{
				// Server path is appended to the asset server URL, e.g. URL + "/Dictionaries/" +
				// "Version.txt".
				return GetServerUrl() + this.serverDictionaryDir;
			}

			public string GetDownloadedDictionaryDir()
			{
				// Downloaded dictionaries live under the Library data directory, so they survive
				// between runs until they are replaced or deleted.
				return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), this.downloadedDictionaryDir);
			}

			public string GetTempDictionaryDir()
			{
				// Temporary extraction folder lives under the Cache data directory and is deleted
				// before each download.
				return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Cache), this.tempDictionaryDir);
			}

			public string GetEditableDictionaryDir()
			{
				return this.editableDictionaryDir;
			}

			public string GetInternalDictionaryDir()
			{
				return this.internalDictionaryDir;
			}
		}

		private static DictionaryManager.DictionaryDirs DefaultDirs = new DictionaryManager.DictionaryDirs(
			serverDictionaryDir: "/Dictionaries/",
			downloadedDictionaryDir: "Dictionaries/",
			tempDictionaryDir: "Dictionaries_tmp/",
			editableDictionaryDir: "../../../Data/",
			internalDictionaryDir: ""
		);

		private static DictionaryManager.DictionaryDirs PCDirs = new DictionaryManager.DictionaryDirs(
			serverDictionaryDir: "/Dictionaries_PC/",
			downloadedDictionaryDir: "Dictionaries_PC/",
			tempDictionaryDir: "Dictionaries_PC_tmp/",
			editableDictionaryDir: "../../../Data/Dictionary.PC/",
			internalDictionaryDir: "Dictionary.PC/"
		);

		/// <summary>
		/// Any mode other than Default or PC yields null, and callers dereference the result
		/// without checking it.
		/// </summary>
		private static DictionaryDirs GetDictionaryDirs(DictionaryMode mode)
		{
			switch (mode)
			{
				case DictionaryMode.Default:
					return DefaultDirs;

				case DictionaryMode.PC:
					return PCDirs;
			}
			return null;
		}

		private static void ReloadDictionaries()
		{
			The.Application.ReloadLocalizationDictionary("Dictionary");
		}

		static bool IsEditableDictionaryAvailable(string fileName, DictionaryDirs dirs)
		{
			return File.Exists(dirs.GetEditableDictionaryDir() + fileName);
		}

		static bool IsEditableDictionaryAvailable(string fileName, DictionaryMode mode = DictionaryMode.Default)
		{
			return IsEditableDictionaryAvailable(fileName, GetDictionaryDirs(mode));
		}

		/// <summary>
		/// Uses the same source order as OpenDictionaryFile, but skips the app version and hash
		/// checks on downloaded files.
		/// </summary>
		static bool FileExists(string fileName, DictionaryDirs dirs, bool onlyLocal = false)
		{
			if (!onlyLocal && File.Exists(dirs.GetDownloadedDictionaryDir() + fileName))
			{
				return true;
			}
			if (File.Exists(dirs.GetEditableDictionaryDir() + fileName))
			{
				return true;
			}
			if (AssetBundle.Current.FileExists(dirs.GetInternalDictionaryDir() + fileName))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the first usable source, or whatever the asset bundle returns when neither
		/// external file is usable. A downloaded file that fails its hash check makes
		/// OpenDownloadedDictionaryStream delete the whole downloaded folder, and then the editable
		/// or bundled copy is used.
		/// </summary>
		public static Stream OpenDictionaryFile(string fileName, bool onlyLocal = false, DictionaryMode mode = DictionaryMode.Default)
		{
			var dirs = GetDictionaryDirs(mode);

			// Read downloaded dictionary (but only if application version matches)
			if (!onlyLocal)
			{
				var appVersion = GetAppVersion();
				var cachedVersion = GetDownloadedTargetAppVersion(dirs);
				if (cachedVersion != null && Toolbox.CompareVersions(appVersion, cachedVersion) == 0)
				{
					var cachedStream = OpenDownloadedDictionaryStream(fileName, dirs);
					if (cachedStream != null)
					{
						return cachedStream;
					}
				}
			}

			var localFileName = dirs.GetEditableDictionaryDir() + fileName;
			if (File.Exists(localFileName))
			{
				// ReadWrite sharing lets the editable file stay open while it is edited on disk.
				return new FileStream(localFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			}

			return AssetBundle.Current.OpenFile(dirs.GetInternalDictionaryDir() + fileName);
		}

		/// <summary>
		/// Must run before CheckUpdatesAndReload can make progress, because queued tasks only
		/// advance on world updates.
		/// </summary>
		public static void Initialize()
		{
			((Node)The.World).Updated += flow.Update;
		}

		/// <summary>
		/// Joins the parsed version parts, e.g. [1, 4, 0] becomes "1.4.0", and returns " -- " when
		/// no valid downloaded TargetAppVersion.txt exists.
		/// </summary>
		public static string GetTargetAppVersion()
		{
			var downloaded = GetDownloadedTargetAppVersion(GetDictionaryDirs(DictionaryMode.Default));
			GetDownloadedTargetAppVersion(GetDictionaryDirs(DictionaryMode.PC));

			if (downloaded != null)
				return String.Join(".", downloaded);
			else
				return " -- ";
		}

		public static string GetVersion()
		{
			var downloaded = GetCurrentDictionaryVersion(GetDictionaryDirs(DictionaryMode.Default));
			GetCurrentDictionaryVersion(GetDictionaryDirs(DictionaryMode.PC));
			// Yields "0" when nothing is downloaded or the file fails its hash or parse.
			return downloaded.ToString();
		}

		/// <summary>
		/// Returns null when the file is missing, fails its hash check, or cannot be parsed.
		/// </summary>
		private static int[] GetDownloadedTargetAppVersion(DictionaryDirs dirs)
		{
			using (var stream = OpenDownloadedDictionaryStream(TargetAppVersionFile, dirs))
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
			return TryParseVersion((new StreamReader(stream)).ReadToEnd());
		}

		static int[] GetAppVersion()
		{
			return TryParseVersion(The.Application.GetVersionWithoutRevision());
		}

		/// <summary>
		/// Zeroes every part from index 2 on, so "1.4.7" becomes [1, 4, 0] and only the first two
		/// parts matter in comparisons.
		/// </summary>
		private static int[] TryParseVersion(string s)
		{
			var version = Toolbox.TryParseVersion(s);
			if (version != null)
			{
				// Clear revision
				for (var idx = 2; idx < version.Length; ++idx)
					version[idx] = 0;
			}
			return version;
		}

		/// <summary>
		/// A result of 0 means there is no valid local version, so any positive server version
		/// counts as newer.
		/// </summary>
		static int GetCurrentDictionaryVersion(DictionaryDirs dirs)
		{
			using (var stream = OpenDownloadedDictionaryStream(VersionFile, dirs))
			{
				if (stream != null)
				{
					return ReadDictionaryVersion(stream);
				}
			}
			return 0;
		}

		static string GetServerUrl()
		{
			return RemoteStorage.AssetServerUrl;
		}

		/// <summary>
		/// Starts a check only when none is running and at least five minutes have passed since the
		/// last start.
		/// </summary>
		public static void CheckUpdatesAndReload()
		{
			if (flow.TaskCount == 0)
			{
				if (TimeServer.GetTime(false) - checkStartedAt < new TimeSpan(0, 5, 0))
				{
					return; // Too early
				}
				checkStartedAt = TimeServer.GetTime(false);
				flow.Add(CheckUpdatesAndReloadTask(DefaultDirs));
			}
		}

		static IEnumerator<object> CheckUpdatesAndReloadTask(DictionaryDirs dirs)
		{
			var result = new TaskResult<UpdateStatus>();
			yield return CheckUpdatesTask(result, dirs);
			// Reloads once after the first check whatever its status, so downloaded files take
			// effect even when they were already current.
			yield return Toolbox.ExecuteLocked(typeof(DictionaryManager), ReloadDictionaries);

			if (result.Value == UpdateStatus.DownloadFail)
			{
				// Retry update check in case of DownloadFail
				int attempts = 0;
				// Retries only after DownloadFail. Each attempt yields 60 to the workflow first,
				// and the loop stops after ten retries or at the first other status.
				do
				{
					yield return 60;
					yield return CheckUpdatesTask(result, dirs);
				} while (result.Value == UpdateStatus.DownloadFail && ++attempts < 10.0f);

				// A second reload is needed only when a retry actually installed new files.
				if (result.Value == UpdateStatus.Updated)
				{
					yield return Toolbox.ExecuteLocked(typeof(DictionaryManager), ReloadDictionaries);
				}
			}
		}

		enum UpdateStatus
		{
			None,
			DownloadFail,
			InvalidServerVersion,
			UpToDate,
			Updated,
		}

		/// <summary>
		/// Checks run in a fixed order: drop a stale download, compare the server target app
		/// version, compare dictionary versions, then download, validate and swap. Each failure
		/// ends the iterator early, and the finally block copies the last status into result.
		/// </summary>
		static IEnumerator<object> CheckUpdatesTask(TaskResult<UpdateStatus> result, DictionaryDirs dirs)
		{
			UpdateStatus status = UpdateStatus.None;
			try
			{
				var appVersion = GetAppVersion();
				var cachedVersion = GetDownloadedTargetAppVersion(dirs);
				// A downloaded set built for a different app version is useless to
				// OpenDictionaryFile, so it is removed before the check.
				if (cachedVersion != null && Toolbox.CompareVersions(appVersion, cachedVersion) != 0)
				{
					yield return DeleteDirectorySafe(dirs.GetDownloadedDictionaryDir());
					Logger.Info("Deleted downloaded dictionary files");
				}

				Logger.Info("Checking for dictionary files updates");

				// Download version
				var latestTargetAppVersionFile = new TaskResult<MemoryStream>();
				yield return Toolbox.DownloadFile(dirs.GetServerDictionaryDir() + TargetAppVersionFile, latestTargetAppVersionFile);
				if (latestTargetAppVersionFile.Value == null)
				{
					status = UpdateStatus.DownloadFail;
					yield break;
				}

				// Check update target
				var latestTargetAppVersion = ReadTargetAppVersion(latestTargetAppVersionFile.Value);
				if (latestTargetAppVersion == null)
				{
					Logger.Info("Invalid server target app version");
					status = UpdateStatus.InvalidServerVersion;
					yield break;
				}
				// When the server's dictionaries target a different app version, nothing on the
				// server applies to this build, so the status is reported as UpToDate.
				if (Toolbox.CompareVersions(appVersion, latestTargetAppVersion) != 0)
				{
					Logger.Info("Dictionary files are up to date");
					status = UpdateStatus.UpToDate;
					yield break;
				}

				// Download version
				var latestVersionFile = new TaskResult<MemoryStream>();
				yield return Toolbox.DownloadFile(dirs.GetServerDictionaryDir() + VersionFile, latestVersionFile);
				if (latestVersionFile.Value == null)
				{
					status = UpdateStatus.DownloadFail;
					yield break;
				}

				// Check update
				var latestVersion = ReadDictionaryVersion(latestVersionFile.Value);
				if (latestVersion <= 0)
				{
					Logger.Info("Invalid server dictionary version");
					status = UpdateStatus.InvalidServerVersion;
					yield break;
				}
				var currentVersion = GetCurrentDictionaryVersion(dirs);
				// Downloads only when the server version is strictly greater, e.g. server 5
				// against local 5 stops here.
				if (latestVersion <= currentVersion)
				{
					Logger.Info("Dictionary files are up to date");
					status = UpdateStatus.UpToDate;
					yield break;
				}

				// Download zip file to tmp
				yield return DeleteDirectorySafe(dirs.GetTempDictionaryDir());
				Directory.CreateDirectory(dirs.GetTempDictionaryDir());

				var r = new TaskResult<bool>();
				yield return DownloadZippedDictionariesToTempDir(r, dirs);

				// The downloaded folder is replaced only after extraction succeeds and the three
				// required files are present, so a failed update leaves the previous set
				// untouched.
				if (r.Value && ValidateDictionariesDir(dirs.GetTempDictionaryDir()))
				{
					// Remove downloaded
					yield return DeleteDirectorySafe(dirs.GetDownloadedDictionaryDir());

					// Move tmp to downloaded
					Directory.Move(dirs.GetTempDictionaryDir(), dirs.GetDownloadedDictionaryDir());

					// Marks the downloaded folder to be skipped by backups.
					Toolbox.SetSkipBackupAttribute(dirs.GetDownloadedDictionaryDir(), true);
					Logger.Info("Dictionary files updated to version");
					status = UpdateStatus.Updated;
				}
				else
				{
					Logger.Info("Failed to update dictionary files");
					// Remove download tmp if something is missed
					yield return DeleteDirectorySafe(dirs.GetTempDictionaryDir());
					status = UpdateStatus.DownloadFail;
				}
			}
			finally
			{
				// The finally block runs on every exit path, including early breaks and disposal,
				// so the caller always sees the last status set.
				if (result != null)
				{
					result.Value = status;
				}
			}
		}

		static bool CheckFileExistance(string dir, string file)
		{
			bool exists = File.Exists(Path.Combine(dir, file));
			if (!exists)
			{
				Logger.Warn("File {0} is missed in {1}", file, ArchiveFile);
			}
			return exists;
		}

		static bool ValidateDictionariesDir(string dir)
		{
			bool valid = true;
			// Uses &= rather than && so every missing file gets its own warning.
			valid &= CheckFileExistance(dir, VersionFile);
			valid &= CheckFileExistance(dir, TargetAppVersionFile);
			valid &= CheckFileExistance(dir, "Dictionary.txt");
			return valid;
		}

		/// <summary>
		/// After deleting, yields 2.0f and then keeps yielding until the directory is really gone,
		/// so a Move or Create that follows does not collide with it.
		/// </summary>
		static IEnumerator<object> DeleteDirectorySafe(string path)
		{
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
				yield return 2.0f;
				while (Directory.Exists(path))
				{
					yield return 0;
				}
			}
		}

		static IEnumerator<object> DownloadZippedDictionariesToTempDir(TaskResult<bool> result, DictionaryDirs dirs)
		{
			// Set first so that the early exit after a failed download reports false.
			result.Value = false;

			Logger.Info("Downloading dictionary archive: {0}", ArchiveFile);
			var downloadResult = new TaskResult<MemoryStream>();
			yield return Toolbox.DownloadFile(dirs.GetServerDictionaryDir() + ArchiveFile, downloadResult);
			if (downloadResult.Value == null)
				yield break;

			var r = new BackgroundOperation.Result<bool>();
			// Extraction runs as a background operation, and any exception it throws arrives in
			// r.Error instead of propagating.
			yield return BackgroundOperation.Run(() => ExtractDictionariesZip(downloadResult.Value, dirs.GetTempDictionaryDir()), r);

			if (r.Error != null)
			{
				Logger.Info("Error extracting downloaded zip file: {0}", r.Error.Message);
				result.Value = false;
			}
			else
			{
				result.Value = r.Value;
			}
		}

		/// <summary>
		/// Copies the ASCII bytes of the file name into a 64-byte array and truncates names longer
		/// than 64 bytes. The same name must be used when saving and reading, or the hash check
		/// fails.
		/// </summary>
		static byte[] GetFileHMACKey(string fileName)
		{
			// The file name overwrites the beginning of the 64-byte key.
			byte[] key = new byte[64]; // HMAC key placeholder

			var fileNameArray = Encoding.ASCII.GetBytes(fileName);

			for (int i = 0; i < fileNameArray.Length && i < key.Length; i++)
			{
				key[i] = fileNameArray[i];
			}

			return key;
		}

		/// <summary>
		/// Any exception returns false. Files already written stay in outputDir, and
		/// CheckUpdatesTask removes them with the temp folder.
		/// </summary>
		static bool ExtractDictionariesZip(Stream zipContent, string outputDir)
		{
			try
			{
				using (var archive = ZipStorer.Open(zipContent, FileAccess.Read))
				{
					var centralDirectory = archive.ReadCentralDir();
					foreach (var file in centralDirectory)
					{
						var fileContents = new MemoryStream();
						if (!archive.ExtractFile(file, fileContents))
							return false;

						fileContents.Seek(0, SeekOrigin.Begin);

						// Each entry name is checked before it is written, so a name such as
						// "../x" stops extraction before anything is written outside outputDir.
						if (!IsPathInsideDirectory(outputDir, file.FilenameInZip))
						{
							Logger.Warn("File {0} in {1} points outside of the output directory", file.FilenameInZip, ArchiveFile);
							return false;
						}

						SaveDictionary(fileContents, outputDir, file.FilenameInZip);
					}
					Logger.Write("Extracted {0} files from dictionary archive", centralDirectory.Count);
					return true;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Both paths are fully resolved and the separator is added to the base, so "dir/abc"
		/// cannot match base "dir/ab". The length test rejects a name that resolves to the
		/// directory itself, such as an empty name.
		/// </summary>
		private static bool IsPathInsideDirectory(string dir, string fileName)
		{
			var basePath = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				basePath += Path.DirectorySeparatorChar;
			}
			var fullPath = Path.GetFullPath(dir + fileName);
			return fullPath.StartsWith(basePath, StringComparison.Ordinal) && fullPath.Length > basePath.Length;
		}

		static void SaveDownloadedDictionariesToTempDir(MemoryStream contents, string fileName, DictionaryDirs dirs)
		{
			SaveDictionary(contents, dirs.GetTempDictionaryDir(), fileName);
		}

		/// <summary>
		/// File layout: the HMAC-MD5 of the contents (16 bytes), then CR LF, then the raw contents.
		/// The hash covers the stream from its start.
		/// </summary>
		static void SaveDictionary(MemoryStream contents, string dir, string fileName)
		{
			using (var hashAlgo = new HMACMD5(GetFileHMACKey(fileName)))
			{
				contents.Seek(0, SeekOrigin.Begin);

				byte[] hashValue = hashAlgo.ComputeHash(contents);

				using (var fileStream = new FileStream(dir + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
				{
					fileStream.Write(hashValue, 0, hashValue.Length);
					fileStream.WriteByte(13);
					fileStream.WriteByte(10);
					contents.WriteTo(fileStream);
				}
			}
		}

		/// <summary>
		/// Reads HashSize/8 + 2 = 18 header bytes, requires CR LF at the end, and hashes everything
		/// after the header. On a match it returns the stream positioned at the start of the
		/// contents.
		/// </summary>
		static Stream OpenExternalDictionaryStream(string dir, string fileName, DictionaryDirs dirs)
		{
			string filePath = dir + fileName;
			if (File.Exists(filePath))
			{
				using (var hashAlgo = new HMACMD5(GetFileHMACKey(fileName)))
				{
					var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

					try
					{
						byte[] headerHashValue = new byte[hashAlgo.HashSize / 8 + 2];
						if (fileStream.Read(headerHashValue, 0, headerHashValue.Length) == headerHashValue.Length &&
							headerHashValue[headerHashValue.Length - 2] == 13 &&
							headerHashValue[headerHashValue.Length - 1] == 10)
						{
							Array.Resize(ref headerHashValue, headerHashValue.Length - 2);

							long backup = fileStream.Position;
							// ComputeHash reads to the end, so the position is restored so the
							// caller can read the contents.
							byte[] targetHashValue = hashAlgo.ComputeHash(fileStream);
							fileStream.Seek(backup, SeekOrigin.Begin);

							if (Toolbox.AreByteArraysEqual(headerHashValue, targetHashValue))
							{
								return fileStream;
							}
						}
					}
					catch (Exception)
					{
						fileStream.Dispose();
						throw;
					}
					fileStream.Dispose();
				}
				Logger.Info("Dictionary file {0} has failed hash check", fileName);
				// Any present file that fails the check makes the whole downloaded folder for
				// these dirs be deleted, which forces a fresh download on the next update.
				Directory.Delete(dirs.GetDownloadedDictionaryDir(), true);
			}
			return null;
		}

		static Stream OpenDownloadedDictionaryStream(string fileName, DictionaryDirs dirs)
		{
			return OpenExternalDictionaryStream(dirs.GetDownloadedDictionaryDir(), fileName, dirs);
		}

		/// <summary>
		/// Parses only the first line as an integer and returns 0 on any error.
		/// </summary>
		static int ReadDictionaryVersion(Stream stream)
		{
			try
			{
				return int.Parse(new StreamReader(stream).ReadLine());
			}
			catch (Exception e)
			{
				Logger.Info("Error parsing dictionary version: {0}", e.Message);
				return 0;
			}
		}

		/// <summary>
		/// Affects only the Default mode folder and reports whether anything was deleted.
		/// </summary>
		public static bool DeleteDownloadedDictionaries()
		{
			bool result = false;
			if (Directory.Exists(DefaultDirs.GetDownloadedDictionaryDir()))
			{
				Directory.Delete(DefaultDirs.GetDownloadedDictionaryDir(), true);
				result = true;
			}
			return result;
		}
	}
}

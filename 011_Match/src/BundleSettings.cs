/*
 * Keeps a version, size and CRC for each named bundle, read from text settings files whose lines
 * look like "nameVersion: value". There are two sets of tables. The static internal set is
 * packaged in the current asset bundle, is shared by every instance and loads once. The
 * per-instance external set comes from a downloaded file. Reload fills both sets and then asks the
 * DLC updater for an update. Each lookup checks the external table first, then the internal one,
 * and returns 0 if neither has the name. All reads and writes go through one static lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Yuzu.Json;
using Lime;
namespace Match
{
	public class BundleSettings
	{
		// Name -> version
		private Dictionary<string, int> bundleVersions = new Dictionary<string, int>();
		private Dictionary<string, int> bundleSizes = new Dictionary<string, int>();
		private Dictionary<string, uint> bundleCRC = new Dictionary<string, uint>();
		public static BundleSettings Instance;
		static bool internalBundleSettingsLoaded;
		// Name -> version
		static Dictionary<string, int> internalBundleVersions = new Dictionary<string, int>();
		static Dictionary<string, int> internalBundleSizes = new Dictionary<string, int>();
		static Dictionary<string, uint> internalBundleCRC = new Dictionary<string, uint>();
		static string BundleSettingsFilePath => "BundleSettings_" + GetPlatformSuffix() + ".txt";
		static string VersionedBundleSettingsFilePath => $"BundleSettings_{GetPlatformSuffix()}.{The.Application.GetVersion()}.txt";
		const string internalDir = "";
		static object lockObject = new object();
		static string GetPlatformSuffix() => "iOS";
		static void ReloadInternalBundleSettings()
		{
			lock (lockObject) {
				// Loading waits until AssetBundle is initialized. The loaded flag is set only
				// after a successful read, so a later Reload tries again.
				if (internalBundleSettingsLoaded || !AssetBundle.Initialized) {
					return;
				}
				using (var stream = AssetBundle.Current.OpenFile(Path.Combine(internalDir, BundleSettingsFilePath), FileMode.Open))
				using (var reader = new StreamReader(stream)) {
					Load(reader, ref internalBundleVersions, ref internalBundleSizes, ref internalBundleCRC);
				}
				internalBundleSettingsLoaded = true;
				Logger.Write("[BundleSettings]: Internal - loaded");
			}
		}
		public int GetBundleVersion(string name) => GetBundleVersion(name, out var _);
		/// <summary>
		/// A result of 0 with knownBundle false means neither table has the name. A bundle listed
		/// with version 0 still reports knownBundle true.
		/// </summary>
		public int GetBundleVersion(string name, out bool knownBundle)
		{
			lock (lockObject) {
				if (bundleVersions.TryGetValue(name, out var version)) {
					knownBundle = true;
					return version;
				}
				if (internalBundleVersions.TryGetValue(name, out version)) {
					knownBundle = true;
					return version;
				}
				knownBundle = false;			
				return 0;
			}
		}
		public int GetBundleSize(string name)
		{
			lock (lockObject) {
				if (bundleSizes.TryGetValue(name, out var size)) {
					return size;
				}
				if (internalBundleSizes.TryGetValue(name, out size)) {
					return size;
				}
				return 0;
			}
		}
		public uint GetBundleCRC(string name)
		{
			lock (lockObject) {
				if (bundleCRC.TryGetValue(name, out var crc)) {
					return crc;
				}
				if (internalBundleCRC.TryGetValue(name, out crc)) {
					return crc;
				}
				return 0;
			}
		}
		/// <summary>
		/// Names come only from the version tables, so a bundle that has only Size or CRC lines is
		/// not listed.
		/// </summary>
		public IEnumerable<string> GetBundles()
		{
			lock (lockObject) {
				var result = new HashSet<string>();
				foreach (var bundleKey in bundleVersions.Keys) {
					result.Add(bundleKey);
				}
				foreach (var bundleKey in internalBundleVersions.Keys) {
					result.Add(bundleKey);
				}
				return result;
			}
		}
		public void Reload()
		{
			lock (lockObject) {
				// The lock is re-entrant, so this nested lock of the same object does not block.
				ReloadInternalBundleSettings();
				// The file name includes the application version, so a file downloaded for another
				// version is ignored.
				var path = Path.Combine(CfgManager.GetDownloadedConfigDir(), VersionedBundleSettingsFilePath);
				if (!File.Exists(path)) {
					DLCBundlesUpdater.RequestForUpdate();
					return;
				}
				using (var stream = CfgManager.OpenExternalConfigStream(CfgManager.GetDownloadedConfigDir(), VersionedBundleSettingsFilePath))
				using (var reader = new StreamReader(stream)) {
					// Load writes into the existing dictionaries without clearing them, so entries
					// missing from a newer file keep their old values.
					Load(reader, ref bundleVersions, ref bundleSizes, ref bundleCRC);
				}
				Logger.Write("[BundleSettings]: External - loaded");
				DLCBundlesUpdater.RequestForUpdate();
			}
		}
		/// <summary>
		/// Example: "  ArtVersion: 3 // note" is trimmed, loses its comment, and splits into
		/// "ArtVersion" and "3", which sets bundleVersions["Art"] = 3. A name ending in any other
		/// suffix is ignored. A wrong number of colons throws ArgumentException, and a value that
		/// is not a number makes Parse throw.
		/// </summary>
		static void Load(TextReader reader, ref Dictionary<string, int> bundleVersions, ref Dictionary<string, int> bundleSizes, ref Dictionary<string, uint> bundleCRC)
		{
			while (true) {
				var line = reader.ReadLine();
				if (line == null) {
					break;
				}
				line = line.Trim();
				line = RemoveComment(line);
				if (line == "") {
					continue;
				}
				var bundleParam = line.Split(':');
				if (bundleParam.Length != 2) {
					throw new ArgumentException($"Line '{line}' should have two parameters separated by ':' bot got {bundleParam.Length}.");
				}
				var paramName = bundleParam[0].Trim();
				var valueStr = bundleParam[1].Trim();
				if (paramName.EndsWith("Version")) {
					var name = paramName.Remove(paramName.Length - "Version".Length);
					bundleVersions[name] = int.Parse(valueStr);
				} else if (paramName.EndsWith("Size")) {
					var name = paramName.Remove(paramName.Length - "Size".Length);
					bundleSizes[name] = int.Parse(valueStr);
				} else if (paramName.EndsWith("CRC")) {
					var name = paramName.Remove(paramName.Length - "CRC".Length);
					bundleCRC[name] = uint.Parse(valueStr);
				}
			}
		}
		static string RemoveComment(string s)
		{
			// Everything from the first "//" onward is dropped, even when it sits inside a value.
			var commentIndex = s.IndexOf("//");
			if (commentIndex >= 0) {
				s = s.Remove(commentIndex);
			}
			return s;
		}
	}
}

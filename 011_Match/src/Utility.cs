/*
 * Groups unrelated static helpers. The disk-filler methods write zero-filled files into a
 * disk_filler folder under the Library data directory, report how many bytes those files hold, and
 * delete the folder. A dictionary TryAdd adds only keys that are missing.
 * CheckTiersUpwardDisplacement compares each level's key tier in an alternate config folder with
 * the current tier and writes a report. DetectPlayerFeatures ORs together per-level feature bits
 * from a config file according to saved progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Match
{
	public static class Utility
	{
		static string GetDiskFillerFolderPath()
		{
			// The trailing slash is needed because TryCreateTempFile appends the file name by
			// plain string concatenation.
			return Path.Combine (Toolbox.GetDataDirectory (DataDirectoryType.Library), "disk_filler/");
		}

		static bool TryCreateTempFile(long size)
		{
			var fileName = Path.GetRandomFileName ();
			var filePath = GetDiskFillerFolderPath () + fileName;
			try {
				using (var fs = new FileStream (filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)) {
					// Writes size bytes of zeros in 1024-byte chunks, with the last chunk
					// shortened by Math.Min, so 2500 bytes go out as 1024, 1024 and 452. A file
					// that fails partway stays in the folder holding whatever was written.
					var arr = new byte[1024];
					var len = size;
					fs.Seek (0, SeekOrigin.Begin);
					while (len > 0) {
						var toWrite = (int)Math.Min (len, arr.Length);
						fs.Write (arr, 0, toWrite);
						len -= toWrite;
					}
					fs.Flush ();
				}
				Logger.Write (LogLevel.Warning, "Created file {0}, {1}", fileName, size.FormatBytes ());
				return true;
			} catch (Exception ex) {
				Logger.Write (LogLevel.Warning, "Failed to create file {0}, {1}: {2}", fileName, size.FormatBytes (), ex.Message);
				return false;
			}
		}

		public static void FillDiskSpace()
		{
			Logger.Write ("Filling disk space");
			Directory.CreateDirectory (GetDiskFillerFolderPath ());
			// Sizes here are in KB. A size is repeated until creating a file of that size fails,
			// and only a failure halves it, so writing continues until the halving takes 4 KB down
			// to 2 KB and ends the loop.
			var size = 512L * 1024L; // 512 MB
			while (size >= 4) { // 4KB (blob size)
				if (!TryCreateTempFile (size * 1024L)) { // from KB to bytes
					size /= 2;
				}
			}
			Logger.Write ("Done filling disk space");
		}

		public static void FreeDiskSpace()
		{
			if (Directory.Exists (GetDiskFillerFolderPath ())) {
				Directory.Delete (GetDiskFillerFolderPath (), true);
			}
		}

		public static long GetFilledDiskSpace()
		{
			if (!Directory.Exists (GetDiskFillerFolderPath ())) {
				return 0;
			}

			long filledBytes = 0;
			// Sums only the top-level files, including any partly written ones.
			foreach (string filePath in Directory.EnumerateFiles (GetDiskFillerFolderPath ())) {
				var fileInfo = new FileInfo (filePath);
				filledBytes += fileInfo.Length;
			}
			return filledBytes;
		}

		public static bool TryAdd<TKey, TValue> (this IDictionary<TKey, TValue> dict, TKey key, TValue value)
		{
			// An existing key makes this return false and keeps its old value.
			if (dict.ContainsKey(key)) {
				return false;
			}
			dict.Add(key, value);
			return true;
		}

		/// <summary>
		/// Casts the untyped dictionary to an NSObject-keyed dictionary and forwards to the generic
		/// TryAdd.
		/// </summary>
		public static bool TryAdd (object dict, Foundation.NSObject key, Foundation.NSObject value) => TryAdd ((IDictionary<Foundation.NSObject, Foundation.NSObject>)dict, key, value);

		public static void CheckTiersUpwardDisplacement ()
		{
			// The path is relative to the working directory; when the folder is absent, the check
			// does nothing.
			var oldTiersPath = "../../../Data/Levels/TierCheck/";
			if (!Directory.Exists (oldTiersPath)) {
				return;
			}
			var outputPath = Path.Combine (oldTiersPath, "output.txt");
			using (StreamWriter outputFile = new StreamWriter (outputPath, false)) {
				foreach (var city in Toolbox.GetEnumValues<City>()) {
					if (city == City.PowerUps || city.IsEverest()) {
						continue;
					}
					var oldLevels = new LevelsGroup (city);
					// A city is skipped without its header when either level set fails to load.
					if (!oldLevels.TryLoad (forcedCfgDir: oldTiersPath)) {
						continue;
					}
					var currentLevels = new LevelsGroup (city);
					if (!currentLevels.TryLoad ()) {
						continue;
					}
					outputFile.WriteLine ("Checking {0}", city.Id());
					try {
						if (oldLevels.Count != currentLevels.Count) {
							outputFile.WriteLine ("Error: Different number of levels");
							continue;
						}
						var branches = city.GetBranches();
						// Walks the flat level list as main levels, each followed by the number of
						// branch levels given in branches. With branches {0: 2}, indices 0 to 3
						// print as Level 1, Level 1-1, Level 1-2, Level 2.
						int mainBranch = 0;
						int minorBranch = -1;
						for (int i = 0; i < currentLevels.Count; i++) {
							int branchLength;
							if (!branches.TryGetValue(mainBranch, out branchLength)) {
								branchLength = 0;
							}
							int curMapTier = currentLevels.GetKeyTier (i);
							// Reported only when the tier dropped, meaning the old tier is greater
							// than the current one.
							if (oldLevels.GetKeyTier (i) > curMapTier) {
								if (minorBranch >= 0) {
									outputFile.WriteLine ("Level {0}-{1}", mainBranch + 1, minorBranch + 1);
								} else {
									outputFile.WriteLine ("Level {0}", mainBranch + 1);
								}
							}
							if (minorBranch < branchLength - 1) {
								minorBranch++;
							} else {
								mainBranch++;
								minorBranch = -1;
							}
						}
					} finally {
						// Also runs on the level-count mismatch continue, so every checked city
						// ends with a divider line.
						outputFile.WriteLine ("---------------------------");
					}
				}
			}
		}

		/// <summary>
		/// Bitmask of the level features (LevelsFeatures.raw) the player has met: each played level by its rating, its
		/// played branches and the activated secondary levels. Stops once all eight bits are set.
		/// </summary>
		public static int DetectPlayerFeatures()
		{
			ProtoLevelsFeatures featuresList;
			using (var stream = CfgManager.OpenConfigFile("LevelsFeatures.raw"))
				featuresList = Lime.LegacySerialization.ReadObject<ProtoLevelsFeatures>("levels-features", stream);
			int feature = 0;
			// Starts at Sydney so the warning names a city even if enumeration fails before the
			// first city is reached.
			var processingCity = City.Sydney;
			try {
				foreach (var city in Toolbox.EnumerateAvailableCities()) {
					processingCity = city;
					var cityData = city.Data(The.Progress);
					for (int i = 0; i < cityData.Levels.Count; i++) {
						var levelStats = cityData.Levels[i];
						// Rating minus one, clamped to 0..2, picks one of three feature values:
						// rating 0 or 1 picks index 0, 2 picks index 1, and 3 or more picks index
						// 2.
						feature |= featuresList.Levels(city)[i][Lime.Mathf.Clamp(levelStats.rating - 1, 0, 2)];
						// When BranchLevels is null, the comparison with a null count is false, so
						// the loop is skipped.
						for (int j = 0; j < levelStats.BranchLevels?.Count; j++) {
							var brFeatures = featuresList.Branches(city)[i];
							if (brFeatures != null)
								feature |= brFeatures[j][Lime.Mathf.Clamp(levelStats.BranchLevels[j].rating - 1, 0, 2)];
						}
					}
					// A secondary level counts once its status differs from the default value of
					// SecondaryLevelStatus.
					for (int i = 0; i < cityData.SecondaryLevels.Count; i++)
						if (cityData.SecondaryLevels[i].Status != default(SecondaryLevelStatus))
							feature |= featuresList.Extras(city)[i];
					if ((feature & 255) == 255)
						break;
				}
			} catch {
				// The features gathered before the failure are still returned.
				Logger.Write(LogLevel.Warning, "Exception while trying to detect player features; last processed city: " + processingCity);
			}
			return feature;
		}
	}
}

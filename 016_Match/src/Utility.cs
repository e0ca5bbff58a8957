/*
 * Holds debug and tooling helpers: filling and freeing disk space with zeroed files in a library
 * subfolder, measuring that space, folding level ratings into a feature bitmask, a dictionary add
 * that refuses duplicates, and a report of levels whose key tier is lower than in a reference
 * copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Faker.Match;

namespace Match
{
	public static class Utility
	{
		static string GetDiskFillerFolderPath()
		{
			return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "disk_filler/");
		}

		static bool TryCreateTempFile(long size)
		{
			var tempName = Path.GetRandomFileName();
			var filePath = GetDiskFillerFolderPath() + tempName;
			try {
				using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite)) {
					// Writes size bytes in zeroed chunks of at most 1 KB; any exception is logged
					// and reported as false.
					var buf = new byte[1024];
					var s = size;
					fileStream.Seek(0, SeekOrigin.Begin);
					while (s > 0) {
						var count = (int)Math.Min(s, buf.Length);
						fileStream.Write(buf, 0, count);
						s -= count;
					}
					fileStream.Flush();
				}
				Logger.Write($"Created file {tempName}, {Toolbox.FormatBytes(size)}");
				return true;
			} catch (Exception e) {
				Logger.Write($"Failed to create file {tempName}, {Toolbox.FormatBytes(size)}: {e.Message}");
				return false;
			}
		}

		public static void FillDiskSpace()
		{
			Logger.Write("Filling disk space");
			Directory.CreateDirectory(GetDiskFillerFolderPath());
			// Size is in kilobytes, so 0x80000 KB is 512 MiB per file. Files of one size keep
			// being created until one fails, then the size halves, so the last attempt is 4 KB and
			// the loop ends at 2.
			long size = 0x80000;
			while (size >= 4) {
				if (!TryCreateTempFile(size * 1024)) {
					size = size / 2;
				}
			}
			Logger.Write("Done filling disk space");
		}

		public static void FreeDiskSpace()
		{
			if (Directory.Exists(GetDiskFillerFolderPath())) {
				Directory.Delete(GetDiskFillerFolderPath(), true);
			}
		}

		public static long GetFilledDiskSpace()
		{
			if (!Directory.Exists(GetDiskFillerFolderPath())) {
				return 0;
			}
			long size = 0;
			foreach (var tempFile in Directory.EnumerateFiles(GetDiskFillerFolderPath())) {
				size += new FileInfo(tempFile).Length;
			}
			return size;
		}

		public static int DetectPlayerFeatures()
		{
			var stream = CfgManager.OpenConfigFile("LevelsFeatures.raw");
			var featuresList = Serialization.ReadObject<ProtoLevelsFeatures>("levels-features", stream);

			int fullFeature = 255;

			int feature = 0;
			var processingCity = City.Sydney;
			try {
				foreach (var city in Toolbox.EnumerateAvailableCities()) {
					processingCity = city;
					var cityData = CityExtensions.Data(city, The.Progress);
					for (int i = 0; i < cityData.Levels.Count; i++) {
						var levelStats = cityData.Levels[i];
						// Ratings below 1 map to index 0 and ratings above 3 to index 2, so each
						// level contributes the bit mask for one of three rating slots.
						var ratingIdx = Mathf.Clamp(levelStats.rating - 1, 0, 2);
						feature |= featuresList.Levels(city)[i][ratingIdx];
						// When BranchLevels is null the lifted comparison is false and the branch
						// loop is skipped.
						for (int j = 0; j < levelStats.BranchLevels?.Count; j++) {
							var br = Mathf.Clamp(levelStats.BranchLevels[j].rating - 1, 0, 2);
							var brFeatures = featuresList.Branches(city)[i];
							if (brFeatures != null) {
								feature |= brFeatures[j][br];
							}
						}
					}
					for (int i = 0; i < cityData.SecondaryLevels.Count; i++) {
						// Only secondary levels whose status differs from the enum default add
						// their extra bits.
						if (cityData.SecondaryLevels[i].Status != default(Faker.Match.SecondaryLevelStatus)) {
							feature |= featuresList.Extras(city)[i];
						}
					}
					// If you have all features, then you is smart enough to stop cheking other cities
					if ((feature & fullFeature) == fullFeature) {
						break;
					}
				}
			} catch {
				// On any failure the bits gathered so far are still returned.
				Logger.Write(LogLevel.Warning, "Exception while trying to detect player features; try regenerating levels " +
					$"features with Utility.FillProtoLevelsFeatures(); Last processed city: {processingCity}");
			}
			return feature;
		}

		public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
		{
			// Leaves an existing value untouched and returns false instead of throwing on a
			// duplicate key.
			if (dict.ContainsKey(key)) {
				return false;
			}
			dict.Add(key, value);
			return true;
		}

		public static void CheckTiersUpwardDisplacement()
		{
			string refPath = "../../../Data/Levels/TierCheck/";
			if (!Directory.Exists(refPath)) {
				return;
			}
			using (var outputFile = new StreamWriter(Path.Combine(refPath, "output.txt"), false)) {
				// Only check cities without difficulties
				foreach (var city in Toolbox.GetEnumValues<City>()) {
					if (city == City.PowerUps || city == City.LasVegas || city.IsEverest() || city == City.OutbackChallenge) {
						continue;
					}
					var refGroup = new LevelsGroup(city, false);
					if (!refGroup.TryLoad(false, false, refPath)) {
						continue;
					}
					var currentGroup = new LevelsGroup(city, false);
					if (!currentGroup.TryLoad(true)) {
						continue;
					}
					outputFile.WriteLine("Checking {0}", city.Id());
					try {
						if (refGroup.Count != currentGroup.Count) {
							outputFile.WriteLine("Error: Different number of levels");
							// continue still runs the finally block, so every checked city ends
							// with a separator line.
							continue;
						}
						var branches = city.GetBranches();
						var lvlIdx = 0;
						var branchIdx = -1;
						var maxBranchIdx = 0;
						// Levels are stored flat: each main level is followed by the branch count
						// GetBranches gives for it, and branchIdx -1 marks the main level. With
						// branches[0] = 2, entries 0 to 3 print as Level 1, Level 1-1, Level 1-2,
						// Level 2.
						for (int i = 0; i < currentGroup.Count; i++) {
							if (!branches.TryGetValue(lvlIdx, out maxBranchIdx)) {
								maxBranchIdx = 0;
							}
							var tier = currentGroup.GetKeyTier(i);
							// Only a reference tier higher than the current one is reported.
							if (refGroup.GetKeyTier(i) > tier) {
								if (branchIdx >= 0) {
									outputFile.WriteLine($"Level {lvlIdx + 1}-{branchIdx + 1}");
								} else {
									outputFile.WriteLine($"Level {lvlIdx + 1}");
								}
							}
							if (branchIdx < (maxBranchIdx - 1)) {
								++branchIdx;
							} else {
								lvlIdx++;
								branchIdx = -1;
							}
						}
					} finally {
						outputFile.WriteLine("---------------------------");
					}
				}
			}
		}
	}
}

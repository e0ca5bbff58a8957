/*
 * Chooses which localization dictionary to load for a given version key.
 */
using System.Collections.Generic;
using Yuzu;

namespace Match
{
	public class LocalizationConfig
	{
		[YuzuOptional] public string DefaultLocalization { get; set; } = "Dictionary.zip";
		[YuzuOptional] public Dictionary<string, string> LocalizationMap { get; set; } = new Dictionary<string, string>();

		public string GetDictionaryTarget(string version)
		{
			string target;
			// Versions missing from LocalizationMap fall back to DefaultLocalization.
			if (!LocalizationMap.TryGetValue(version, out target)) {
				target = DefaultLocalization;
			}
			return target;
		}
	}
}

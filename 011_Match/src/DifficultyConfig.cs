/*
 * Reads an Mson object with optional keys tier1, tier2 and tier3. Each key holds a list of
 * "main/other" strings, which becomes two parallel weight arrays for that tier. A tier that is
 * absent leaves its arrays null. A malformed entry in any present tier makes the whole parse
 * return false. Parse throws with the input text in the message.
 */
using System;
using System.Collections.Generic;
using static Match.MsonParser;

namespace Match
{
	public class DifficultyConfig
	{
		public int[] Tier1MainWeights, Tier2MainWeights, Tier3MainWeights;
		public int[] Tier1OtherWeights, Tier2OtherWeights, Tier3OtherWeights;

		public static DifficultyConfig Parse(string config)
		{
			DifficultyConfig result;
			if (TryParse(config, out result))
				return result;
			throw new Exception(string.Format("Failed to parse DifficultyConfig from {0}", config));
		}

		public static bool TryParse(string config, out DifficultyConfig result)
		{
			MsonObject obj;
			if (MsonParser.TryParse(config, out obj)) {
				var dict = obj.AsDictionary;
				result = new DifficultyConfig();

				MsonObject tier1, tier2, tier3;
				if (dict.TryGetValue("tier1", out tier1)) {
					var weights = ParseWeightsList(tier1.Value as List<object>);
					// Here result is already a new, partly filled config, so on a false return it
					// is not null.
					if (weights == null) return false;
					result.Tier1MainWeights = weights.Item1;
					result.Tier1OtherWeights = weights.Item2;
				}
				if (dict.TryGetValue("tier2", out tier2)) {
					var weights = ParseWeightsList(tier2.Value as List<object>);
					if (weights == null) return false;
					result.Tier2MainWeights = weights.Item1;
					result.Tier2OtherWeights = weights.Item2;
				}
				if (dict.TryGetValue("tier3", out tier3)) {
					var weights = ParseWeightsList(tier3.Value as List<object>);
					if (weights == null) return false;
					result.Tier3MainWeights = weights.Item1;
					result.Tier3OtherWeights = weights.Item2;
				}
				return true;
			}
			result = null;
			return false;
		}

		private static Tuple<int[], int[]> ParseWeightsList(List<object> list)
		{
			var mainWeights = new int[list.Count];
			var otherWeights = new int[list.Count];
			for (var i = 0; i < list.Count; i++) {
				// Entries are cast to string, so every list item must be a string.
				var mainOther = ((string)list[i]).Split('/');
				if (mainOther.Length != 1 && mainOther.Length != 2) return null;
				if (!int.TryParse(mainOther[0].Trim(), out mainWeights[i])) return null;
				// A missing other weight defaults to 1, so ["4", "2/3"] gives main [4, 2] and
				// other [1, 3].
				otherWeights[i] = 1;
				if (mainOther.Length == 2 && !int.TryParse(mainOther[1].Trim(), out otherWeights[i])) return null;
			}
			// A null return from this method is the only failure signal its callers check.
			return new Tuple<int[], int[]>(mainWeights, otherWeights);
		}
	}
}

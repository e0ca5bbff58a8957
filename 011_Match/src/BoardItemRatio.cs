/*
 * Parses a board config value that takes one of two forms: a signed integer offset such as "+2",
 * or a comma-separated list of "main/other" weight pairs. ToString prints the pair list back.
 * Parse wraps TryParse and throws FormatException on failure.
 */
using System;

namespace Match
{
	public class BoardItemRatio
	{
		public int Offset;
		public int[] MainItemWeights;
		public int[] OtherItemWeights;

		public static BoardItemRatio Parse(string s)
		{
			BoardItemRatio result;
			if (!TryParse(s, out result)) {
				throw new FormatException("Unable to parse BoardItemRatio value");
			}
			return result;
		}

		public static bool TryParse(string s, out BoardItemRatio result)
		{
			result = new BoardItemRatio();
			s = s.Trim();
			if (s.StartsWith('+') || s.StartsWith('-')) {
				// The value shall be an offset.
				return int.TryParse(s, out result.Offset);
			}
			// The value shall be a weight ratio.
			var rawWeights = s.Split(',');
			// For the weight-list form, Offset is set to -1. In the offset form the two weight
			// arrays stay null.
			result.Offset = -1;
			result.MainItemWeights = new int[rawWeights.Length];
			result.OtherItemWeights = new int[rawWeights.Length];
			for (var i = 0; i < rawWeights.Length; i++) {
				var mainOther = rawWeights[i].Split('/');
				// An entry such as "1/2/3" is rejected. After a false return, result is left
				// partly filled.
				if (mainOther.Length != 1 && mainOther.Length != 2) return false;
				if (!int.TryParse(mainOther[0].Trim(), out result.MainItemWeights[i])) return false;
				// When the other weight is omitted it defaults to 1, so "3, 2/5" gives main [3, 2]
				// and other [1, 5].
				result.OtherItemWeights[i] = 1;
				if (mainOther.Length == 2 && !int.TryParse(mainOther[1].Trim(), out result.OtherItemWeights[i])) return false;
			}
			return true;
		}

		public override string ToString()
		{
			// A value parsed as an offset has null arrays and prints as an empty string.
			if (MainItemWeights == null || OtherItemWeights == null)
				return "";
			string str = "";
			for (var i = 0; i < MainItemWeights.Length; i++) {
				str += MainItemWeights[i] + "/" + OtherItemWeights[i];
				str += i < MainItemWeights.Length - 1 ? ", " : "";
			}
			return str;
		}
	}
}

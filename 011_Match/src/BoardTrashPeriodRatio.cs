/*
 * Parses a trash-period value either as a signed integer offset or, with Offset set to -1, as a
 * float list read by Toolbox.TryParseFloatArray. ToString joins the factors with ", ".
 */
using System;

namespace Match
{
	public class BoardTrashPeriodRatio
	{
		public int Offset;
		public float[] Factors;

		public static BoardTrashPeriodRatio Parse(string s)
		{
			BoardTrashPeriodRatio result;
			if (!TryParse(s, out result)) {
				throw new FormatException("Unable to parse BoardTrashPeriodRatio value");
			}
			return result;
		}

		public static bool TryParse(string s, out BoardTrashPeriodRatio result)
		{
			result = new BoardTrashPeriodRatio();
			s = s.Trim();
			if (s.StartsWith('+') || s.StartsWith('-')) {
				// The value shall be an offset.
				return int.TryParse(s, out result.Offset);
			}
			result.Offset = -1;
			return Toolbox.TryParseFloatArray(s, out result.Factors);
		}

		public override string ToString()
		{
			// The offset form leaves Factors null and prints as an empty string.
			if (Factors == null)
				return "";
			string str = "";
			for (var i = 0; i < Factors.Length; i++) {
				str += Factors[i];
				str += i < Factors.Length - 1 ? ", " : "";
			}
			return str;
		}
	}
}

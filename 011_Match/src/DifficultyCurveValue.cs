/*
 * A difficulty number with a hard flag, written and parsed as text where a '*' marks hard. It
 * converts to and from int, and the int conversion keeps only the number.
 */
namespace Match
{
	public struct DifficultyCurveValue
	{
		public int Difficulty;
		public bool IsHard;
		/// <summary>
		/// Named steps over the difficulty packages 2 to 5, the range the EoC tournament curve uses.
		/// </summary>
		public static readonly DifficultyCurveValue Easy = 2, Medium = 3, Hard = 4, VeryHard = 5;

		public static bool TryParse(string valueString, out DifficultyCurveValue result)
		{
			result = default(DifficultyCurveValue);
			// Everything from the first '*' is cut off, so "5*" and "5*x" both give Difficulty 5
			// with IsHard true; on a failed parse IsHard may already be set.
			var pos = valueString.IndexOf('*');
			if (pos >= 0) {
				valueString = valueString.Remove(pos).Trim();
				result.IsHard = true;
			}
			if (!int.TryParse(valueString, out result.Difficulty))
				return false;
			return true;
		}

		public override string ToString()
		{
			var hard = IsHard ? "*" : string.Empty;
			return $"{Difficulty}{hard}";
		}

		public static implicit operator int(DifficultyCurveValue value)
		{
			return value.Difficulty;
		}

		/// <summary>
		/// Values built from an int always have IsHard false.
		/// </summary>
		public static implicit operator DifficultyCurveValue(int value)
		{
			return new DifficultyCurveValue { Difficulty = value };
		}
	}
}

/*
 * Parses bonus specifications made of a bonus type name with an optional amount range, and turns a
 * parsed config into a concrete bonus. TryParse fills Type, MinAmount and MaxAmount.
 * TryGenerateBonus later reads them, limits lives to the player's remaining room and draws a value
 * between the bounds.
 */
namespace Match
{
	using System;
	using System.Linq;
	using Lime;

	public class ChestBonusConfig
	{
		public static bool TryParse(string s, out ChestBonusConfig result)
		{
			result = null;
			s = s.Trim();
			int minAmount = 1;
			int maxAmount = 1;
			var enumStr = s;
			// A '(' that is absent or at index 0 means there is no amount part. For example,
			// "Lives(2..5)" gives enumStr "Lives" and the parts "2" and "5". "Lives(..3)" drops
			// the empty piece and gives 3 for both bounds. "Lives()" fails because k equals j + 1.
			int j = s.LastIndexOf('(');
			if (j > 0) {
				int k = s.LastIndexOf(')');
				if (k <= j + 1)
					return false;
				enumStr = s.Substring(0, j);
				var amountStr = s.Substring(j + 1, k - j - 1).Split(new string[] { ".." }, StringSplitOptions.None).Where(val => val != "").ToList();
				if (amountStr.Count == 0 || amountStr.Count > 2)
					return false;
				// Each bound may be a plain integer or a time string accepted by
				// Toolbox.TryParseTime.
				if (!int.TryParse(amountStr[0], out minAmount) && !Toolbox.TryParseTime(amountStr[0], out minAmount))
					return false;
				maxAmount = minAmount;
				if (amountStr.Count == 2 && !int.TryParse(amountStr[1], out maxAmount) && !Toolbox.TryParseTime(amountStr[1], out maxAmount))
					return false;
			}
			ChestBonusType bonusType;
			if (!Toolbox.TryParseEnum<ChestBonusType>(enumStr, out bonusType))
				return false;
			result = new ChestBonusConfig {
				MinAmount = minAmount, MaxAmount = maxAmount, Type = bonusType
			};
			return true;
		}

		public ChestBonusType Type;
		public int MinAmount;
		public int MaxAmount;

		/// <summary>
		/// Generate amount of chest bonus.
		/// </summary>
		/// <param name="checkAvailable">If true, check chest bonus for availability.</param>
		public ChestBonus TryGenerateBonus(bool checkAvailable = true)
		{
			if (checkAvailable && !ChestBonus.IsAvailable(Type))
				return null;
			int a = MinAmount;
			int b = MaxAmount;
			// Reversed bounds are accepted and swapped.
			if (b < a)
				Lime.Toolbox.Swap(ref a, ref b);
			if (Type == ChestBonusType.Lives) {
				// do not exceed max allowed
				int limit = The.Progress.GetMaxLives() - The.Progress.Lives;
				// Example: with 5 max lives and 3 owned, limit is 2, so a 1..4 config becomes
				// 1..2.
				if (a > limit)
					a = limit;
				if (b > limit)
					b = limit;
			}
			int val = a;
			// Equal bounds skip the random draw.
			if (a != b)
				val = Mathf.RandomInt(a, b);
			return new ChestBonus { Amount = val, Type = Type };
		}

		public ChestBonusConfig Clone()
		{
			return new ChestBonusConfig {
				MaxAmount = MaxAmount,
				MinAmount = MinAmount,
				Type = Type
			};
		}
	}
}

/*
 * Parses one reward line, "Chest N, Weight W, rewards" or "Chest A-B, Weight W, rewards", into a
 * chest range, a weight and a chest bonus list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Yuzu;

namespace Match
{
		public class OutbackChallengeReward
		{
				public string StrValue;
				
				public List<ChestBonusConfig> Rewards;
				public float Weight;
				public int MinChest;
				public int MaxChest;
				
				/// <summary>
				/// result is always created, and StrValue keeps the trimmed input even when false
				/// is returned. For example, "Chest 2-4, Weight 1.5, …" gives MinChest 1, MaxChest
				/// 3 and Weight 1.5.
				/// </summary>
				public static bool TryParse(string s, out OutbackChallengeReward result)
				{
						result = new OutbackChallengeReward();
						s = s.Trim();
						result.StrValue = s;
						if (!s.StartsWith("Chest "))
								return false;
						int end = s.IndexOf(',');
						if (end < 0)
								return false;
						// 6 is the length of "Chest ".
						string chestNumberStr = s.Substring(6, end - 6);
						if (chestNumberStr.Contains('-')) {
								string[] numbers = chestNumberStr.Split('-');
								if (numbers.Length != 2)
										return false;
								if (!int.TryParse(numbers[0], out result.MinChest) ||
									!int.TryParse(numbers[1], out result.MaxChest))
										return false;
						} else {
								if (!int.TryParse(chestNumberStr, out result.MinChest))
										return false;
								result.MaxChest = result.MinChest;
						}
						// Chest numbers are written as 1 to 9 and stored zero-based, as 0 to 8.
						if (result.MinChest <= 0 ||
								result.MinChest > 9 ||
								result.MaxChest <= 0 ||
								result.MaxChest > 9)
								return false;
						result.MinChest--;
						result.MaxChest--;
						s = s.Substring(end + 1);
						s = s.TrimStart();
						if (!s.StartsWith("Weight "))
								return false;
						end = s.IndexOf(',');
						if (end < 0)
								return false;
						// 7 skips "Weight "; the number is parsed with invariant culture.
						if (!float.TryParse(s.Substring(7, end - 7), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out result.Weight))
								return false;
						s = s.Substring(end + 1);
						s = s.TrimStart();
						// The rest of the line must parse as a chest bonus list, or the whole line
						// fails.
						result.Rewards = CityConfig.TryParseChestBonusList(s);
						if (result.Rewards == null)
								return false;
						return true;
				}
		}
}

/*
 * A shop discount made of a percentage and an optional unlock range, read from text of the form
 * "N% off" followed by an optional range.
 */
using Lime;
using System;

namespace Match
{
	public struct ShopDeal
	{
		public int PercentOff;
		public UnlockRange? UnlockRange;

		public bool IsEffective(DateTime time)
		{
			// A deal with zero percent is never effective. A deal without a range is effective at
			// any time.
			return PercentOff > 0 && (!UnlockRange.HasValue || UnlockRange.Value.IsEffective(time));
		}

		public bool IsActive()
		{
			return IsEffective(TimeServer.GetTime(false));
		}

		public static bool TryParse(string s, out ShopDeal result)
		{
			result = new ShopDeal();
			// The match ignores case, and the text before it must be an integer. "20% off" gives
			// PercentOff 20 and no range.
			var p = s.IndexOf("% off", StringComparison.OrdinalIgnoreCase);
			if (p < 0) {
				return false;
			}
			if (!int.TryParse(s.Remove(p).Trim(), out result.PercentOff)) {
				return false;
			}
			// p + 5 skips the five characters of "% off". Anything left over must parse as an
			// UnlockRange, or the whole parse fails.
			var afterPercent = s.Substring(p + 5).Trim();
			if (afterPercent.Length > 0) {
				UnlockRange range;
				if (!Match.UnlockRange.TryParse(afterPercent, out range)) {
					return false;
				}
				result.UnlockRange = range;
			}
			return true;
		}

		public string GetLocalizedString()
		{
			return "[44]{0} % Off!".Localize(this.PercentOff);
		}

		public override string ToString()
		{
			return UnlockRange.HasValue ?
				$"{PercentOff}% off {UnlockRange}" :
				$"{PercentOff}% off";
		}
	}
}

/*
 * Parses a comma-separated promo description made of tokens: "tier N", "city X", "starts DATE",
 * "ends DATE", and "N hours", "N days" or "N vouchers". Each token sets one field. A bad city
 * aborts the parse. Other bad or unknown tokens are only logged, and the field keeps its default.
 * A final check then decides validity. IsEffective tests the time window and can be overridden by
 * passport suppression.
 */
using System;
using System.Globalization;

namespace Match
{
	public class TravelPromoObj
	{
		public int Tier;
		public City? City;
		public DateTime Begin;
		public DateTime End;
		public int Vouchers;
		public int DurationInHours;
		public int DurationInDays;

		public bool IsEffective(DateTime now, GameProgress progress)
		{
			// Both bounds are exclusive. A null progress skips the suppression check.
			return !(progress != null && progress.ShouldSuppressPassports())
				&& now > this.Begin && now < this.End;
		}

		public TimeSpan TimeRemaining(DateTime now)
		{
			// The result is negative once now is past End.
			return this.End - now;
		}

		public static bool TryParse(string s, out TravelPromoObj result)
		{
			result = new TravelPromoObj();
			foreach (var token in s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// Tokens are lowercased, so keywords and city names match regardless of case.
				var value = token.Trim().ToLowerInvariant();
				if (value.StartsWith("tier ")) {
					if (!int.TryParse(value.AsSpan(5), out result.Tier)) {
						Logger.Write(LogLevel.Error, "Can't parse Tier value in \"{0}\" when parsing TravelPromo", value);
					}
				} else if (value.StartsWith("city ")) {
					if (int.TryParse(value.AsSpan(5), out var intCity)) {
						// Numeric city ids are one-based. 0 clears the city, and "city 3" maps to
						// (City)2.
						if (intCity == 0) {
							result.City = null;
						} else if (CityTools.IsDefined(intCity - 1)) {
							result.City = (City)(intCity - 1);
						} else {
							Logger.Write(LogLevel.Error, "Unrecognized numeric City Id {0} when parsing TravelPromo", intCity);
							return false;
						}
					} else if (Toolbox.TryParseEnum<City>(value.Substring(5), true, out City city)) {
						result.City = city;
					} else {
						Logger.Write(LogLevel.Error, "Unrecognized City value in \"{0}\" when parsing TravelPromo", value);
						return false;
					}
				} else if (value.StartsWith("starts ")) {
					// A failed date leaves Begin at MinValue, and the final check then rejects the
					// promo.
					if (!TryParseDateTime(value.Substring(7), out result.Begin)) {
						Logger.Write(LogLevel.Error, "Can't parse start date in \"{0}\" when parsing TravelPromo", value);
					}
				} else if (value.StartsWith("ends ")) {
					if (!TryParseDateTime(value.Substring(5), out result.End)) {
						Logger.Write(LogLevel.Error, "Can't parse end date in \"{0}\" when parsing TravelPromo", value);
					}
				} else if (value.EndsWith(" hours")) {
					if (!int.TryParse(value.AsSpan(0, value.Length - 6), out result.DurationInHours)) {
						Logger.Write(LogLevel.Error, "Can't parse hours value in \"{0}\" when parsing TravelPromo", value);
					}
				} else if (value.EndsWith(" days")) {
					if (!int.TryParse(value.AsSpan(0, value.Length - 5), out result.DurationInDays)) {
						Logger.Write(LogLevel.Error, "Can't parse days value in \"{0}\" when parsing TravelPromo", value);
					}
				} else if (value.EndsWith(" vouchers")) {
					if (!int.TryParse(value.AsSpan(0, value.Length - 9), out result.Vouchers)) {
						Logger.Write(LogLevel.Error, "Can't parse vouchers value in \"{0}\" when parsing TravelPromo", value);
					}
				} else {
					Logger.Write(LogLevel.Error, "Unrecognized parameter \"{0}\" when parsing TravelPromo", value);
				}
			}
			// Validity requires a positive tier, both dates set, and at least one positive count
			// among vouchers, hours and days. A tier 2 token, both date tokens and "3 days" pass
			// this check.
			return result.Tier > 0 && result.Begin != DateTime.MinValue && result.End != DateTime.MinValue
				&& (result.Vouchers > 0 || result.DurationInHours > 0 || result.DurationInDays > 0);
		}

		private static bool TryParseDateTime(string s, out DateTime result)
		{
			const DateTimeStyles st = 
				DateTimeStyles.AllowLeadingWhite | 
				DateTimeStyles.AllowTrailingWhite |
				DateTimeStyles.AdjustToUniversal |
				DateTimeStyles.AssumeUniversal;
			// The format is month/day/four-digit year followed by a 24-hour hour and two-digit
			// minutes. The value is taken as UTC and kept in UTC.
			return DateTime.TryParseExact(s, "MM'/'dd'/'yyyy H':'mm", CultureInfo.InvariantCulture, st, out result);
		}
	}
}

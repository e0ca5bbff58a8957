/*
 * Defines the default text parsers and dumpers for the value types config fields use, keyed by
 * type in Parsers, which GenericConfigLoader passes to CommonValueParser. Each parse returns a
 * ValueParseResult instead of throwing. Numbers use the invariant culture, and ints also accept a
 * days/hours/minutes/seconds form. TimeSpan reuses the int parser and treats the result as
 * seconds. The dump methods turn values back into text, mostly via ToString, using formats chosen
 * to match the parsers where one is given.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

using Lime;

namespace Match.ConfigParser
{
	public static class SharedValueParsers
	{
		static ValueParseResult ParseChar(string valueString)
		{
			if (char.TryParse(valueString, out var charValue)) {
				return ValueParseResult.SuccessResult(charValue);
			} else {
				return ValueParseResult.FailedResult("Value parse failed");
			}
		}

		static ValueParseResult ParseBool(string valueString)
		{
			// Integers are tried first, so "2" gives true and "0" gives false. Otherwise
			// bool.TryParse accepts "true" or "false" in any case.
			if (int.TryParse(valueString, out int intResult)) {
				return ValueParseResult.SuccessResult(intResult != 0);
			} else {
				if (bool.TryParse(valueString, out var result)) {
					return ValueParseResult.SuccessResult(result);
				} else {
					return ValueParseResult.FailedResult("Value parse failed");
				}
			}
		}

		private static ValueParseResult ParseIntOrTime(string valueString)
		{
			// "90" parses directly; "1m 30s" fails int parsing and gives 90 through TryParseTime.
			if (!(int.TryParse(valueString, out var resultValue) || TryParseTime(valueString, out resultValue))) {
				return ValueParseResult.FailedResult("Expected int number or time based format 0d 0h 0m 0s");
			} else {
				return ValueParseResult.SuccessResult(resultValue);
			}
		}

		static ValueParseResult ParseFloat(string valueString)
		{
			// No thousands separators or exponent are allowed, so "1.5" parses while "1,5" and
			// "1e3" fail.
			if (!float.TryParse(valueString, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var floatResult)) {
				return ValueParseResult.FailedResult("Value parse failed");
			}
			return ValueParseResult.SuccessResult(floatResult);
		}

		static ValueParseResult ParseDouble(string valueString)
		{
			if (!double.TryParse(valueString, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var result)) {
				return ValueParseResult.FailedResult("Value parse failed");
			}
			return ValueParseResult.SuccessResult(result);
		}

		static ValueParseResult ParseString(string valueString)
		{
			// Quotes are stripped only when both ends have one, so "\"ab\"" becomes ab and a lone
			// quote character is kept as it is.
			if (valueString.Length > 1 && valueString[0] == '\"' && valueString[valueString.Length - 1] == '\"') {
				// return without quote marks
				return ValueParseResult.SuccessResult(valueString.Substring(1, valueString.Length - 2));
			}
			return ValueParseResult.SuccessResult(valueString);
		}

		static ValueParseResult ParseEnum(string valueString, Type valueType)
		{
			// Enum.TryParse with a runtime type is case-sensitive and also accepts numeric
			// strings.
			if (!Enum.TryParse(valueType, valueString, out var result)) {
				return ValueParseResult.FailedResult("Value parse failed");
			}
			return ValueParseResult.SuccessResult(result);
		}

		private static ValueParseResult ParseDateTime(string valueString)
		{
			// Only the exact month/day/year hour:minute pattern of TryParseDateTime is accepted.
			if (!TryParseDateTime(valueString, out var result)) {
				return ValueParseResult.FailedResult("Value parse failed");
			}
			return ValueParseResult.SuccessResult(result);
		}

		static ValueParseResult ParseTimeSpan(string valueString)
		{
			var timeResult = ParseIntOrTime(valueString);
			if (!timeResult.Success) {
				return timeResult;
			}
			// Only the plain int path can give a negative number, because TryParseTime rejects
			// negative parts; "2h" gives 7200 seconds, or two hours.
			if (timeResult.Success && (int)timeResult.Value < 0) {
				return ValueParseResult.FailedResult($"Negative time is not allowed '{timeResult.Value}'");
			}
			return ValueParseResult.SuccessResult(TimeSpan.FromSeconds((int)timeResult.Value));
		}

		static ValueParseResult ParseVector2(string valueString)
		{
			// Splits on commas, which is why Vector2 is flagged as using commas in Parsers. "1.5,
			// -2" gives (1.5, -2), since each part may have surrounding whitespace.
			var vectorComponents = valueString.Split(',');
			if (vectorComponents.Length != 2) {
				return ValueParseResult.FailedResult($"Vector2 can't contain '{vectorComponents.Length}' components");
			}
			if (!float.TryParse(vectorComponents[0], NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var x)) {
				return ValueParseResult.FailedResult("Failed to parse first component of Vector2");
			}
			if (!float.TryParse(vectorComponents[1], NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var y)) {
				return ValueParseResult.FailedResult("Failed to parse second component of Vector2");
			}
			return ValueParseResult.SuccessResult(new Vector2(x, y));
		}

		static string DumpCommonObject(object @object)
		{
			return @object.ToString();
		}

		static string DumpEnum(object @object, Type valueType)
		{
			// The "G" format gives the name, comma-separated flag names, or the number when no
			// name matches.
			return Enum.Format(valueType, @object, "G");
		}

		static string DumpFloat(object @object)
		{
			// Invariant culture matches the culture ParseFloat uses.
			return ((float)@object).ToString("G", CultureInfo.InvariantCulture);
		}

		static string DumpDouble(object @object)
		{
			return ((double)@object).ToString("G", CultureInfo.InvariantCulture);
		}

		static string DumpString(object @object)
		{
			string value = (string)@object;
			// Adds one quote layer only when the value already starts and ends with a quote, so
			// parsing strips it back off; for example, "\"a\"" dumps as "\"\"a\"\"".
			if (value.Length > 1 && value[0] == '\"' && value[value.Length - 1] == '\"') {
				// return string with quote marks
				return $"\"{@object}\"";
			} else {
				// return string without quote marks as the parser always requires them
				return value;
			}
		}

		static string DumpDateTime(object @object)
		{
			// Same pattern as TryParseDateTime.
			return ((DateTime)@object).ToString("MM'/'dd'/'yyyy H':'mm");
		}

		public static bool TryParseDateTime(string valueToParse, out DateTime returnValue)
		{
			// The text is taken as UTC, and the result keeps DateTimeKind.Utc.
			var dateTimeStyles = DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite
				| DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;
			return DateTime.TryParseExact(valueToParse, "MM'/'dd'/'yyyy H':'mm", CultureInfo.InvariantCulture, dateTimeStyles, out returnValue);
		}

		/// <summary>
		/// Adds space-separated parts, each ending in d, h, m or s, into seconds: "1d 2h" gives
		/// 86400 + 7200 = 93600. Repeated units add up, so "1m 1m" gives 120. Parts shorter than
		/// two characters, such as a lone "5", are skipped. Any other suffix, or a number that is
		/// non-numeric or negative, fails the whole parse. The result is false when no part
		/// counted.
		/// </summary>
		public static bool TryParseTime(string s, out int result)
		{
			//d h m s
			var foundValues = false;
			result = 0;
			var values = s.SplitTrim(' ', true);
			foreach (var part in values) {
				var span = part.AsSpan().Trim();
				if (span.Length < 2) {
					continue;
				}

				// The last character picks the unit, and the rest must be a non-negative integer.
				var skidder = span[span.Length - 1];
				if (skidder == 'd') {
					if (!(int.TryParse(span.Slice(0, span.Length - 1), out var dResult) && dResult >= 0)) {
						return false;
					}
					result += dResult * 24 * 60 * 60;
					foundValues = true;
				} else if (skidder == 'h') {
					if (!(int.TryParse(span.Slice(0, span.Length - 1), out var hResult) && hResult >= 0)) {
						return false;
					}
					result += hResult * 60 * 60;
					foundValues = true;
				} else if (skidder == 'm') {
					if (!(int.TryParse(span.Slice(0, span.Length - 1), out var mResult) && mResult >= 0)) {
						return false;
					}
					result += mResult * 60;
					foundValues = true;
				} else if (skidder == 's') {
					if (!(int.TryParse(span.Slice(0, span.Length - 1), out var SResult) && SResult >= 0)) {
						return false;
					}
					result += SResult;
					foundValues = true;
				} else {
					return false;
				}
			}
			return foundValues;
		}

		/// <summary>
		/// The boolean argument sets IsUtilizingComma; it is true only for string and Vector2 here.
		/// </summary>
		public static readonly ValueParsersCollection Parsers = new ValueParsersCollection(new Dictionary<Type, IValueParser>() {
			{ typeof(char), new StaticValueParser(false, ParseChar, DumpCommonObject) },
			{ typeof(bool), new StaticValueParser(false, ParseBool, DumpCommonObject) },
			{ typeof(int), new StaticValueParser(false, ParseIntOrTime, DumpCommonObject) },
			{ typeof(float), new StaticValueParser(false, ParseFloat, DumpFloat) },
			{ typeof(double), new StaticValueParser(false, ParseDouble, DumpDouble) },
			{ typeof(string), new StaticValueParser(true, ParseString, DumpString) },
			{ typeof(Enum), new EnumValueParser(ParseEnum, DumpEnum) },
			{ typeof(DateTime), new StaticValueParser(false, ParseDateTime, DumpDateTime) },
			{ typeof(TimeSpan), new StaticValueParser(false, ParseTimeSpan, DumpCommonObject) },
			{ typeof(Vector2), new StaticValueParser(true, ParseVector2, DumpCommonObject) },
		});
	}
}

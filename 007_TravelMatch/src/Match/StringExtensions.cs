/*
 * String helpers: a whitespace test that treats null as blank, a string.Format shortcut,
 * snake_case conversion, and splitting that trims each part and can drop empty ones.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Match
{
	public static class StringExtensions
	{
		/// <summary>
		/// Returns true for null, empty, or all-whitespace input.
		/// </summary>
		public static bool IsNullOrWhiteSpace(this string value)
		{
			if (value != null) {
				for (int i = 0; i < value.Length; i++) {
					if (!char.IsWhiteSpace(value[i])) {
						return false;
					}
				}
			}
			return true;
		}

		public static string Format(this string format, params object[] args) => string.Format(format, args);

		/// <summary>
		/// Lowercases letters and inserts '_' before an uppercase letter that follows a lowercase
		/// letter or a dropped separator, or that ends an acronym before a lowercase letter. For
		/// example, "HTTPServer" becomes "http_server" and "userId2" becomes "user_id2". Characters
		/// that are not letters, digits or '_' are dropped and act as separators. An existing '_'
		/// is kept and resets state, so "My_Name" becomes "my_name", not "my__name".
		/// </summary>
		public static string ToSnakeCase(this string name)
		{
			if (string.IsNullOrEmpty(name))
				return name;
			const UnicodeCategory Space = UnicodeCategory.SpaceSeparator;
			const UnicodeCategory UpperCase = UnicodeCategory.UppercaseLetter;
			const UnicodeCategory LowerCase = UnicodeCategory.LowercaseLetter;
			const UnicodeCategory Number = UnicodeCategory.DecimalDigitNumber;
			var builder = new StringBuilder(name.Length + Math.Min(2, name.Length / 5));
			UnicodeCategory? lastCategory = null;
			for (var i = 0; i < name.Length; ++i) {
				var character = name[i];
				if (character == '_') {
					builder.Append('_');
					lastCategory = null;
					continue;
				}
				var currentCategory = char.GetUnicodeCategory(character);
				switch (currentCategory) {
					case UpperCase:
					case UnicodeCategory.TitlecaseLetter:
						// The acronym rule does not apply after a digit, so "Item2Name" becomes
						// "item2name".
						if (lastCategory == Space || lastCategory == LowerCase || (lastCategory != Number && lastCategory != null && i > 0 && i + 1 < name.Length && char.IsLower(name[i + 1])))
							builder.Append('_');
						character = char.ToLower(character);
						break;
					case LowerCase:
					case Number:
						if (lastCategory == Space)
							builder.Append('_');
						break;
					default:
						// Leading separators leave lastCategory null, so "-Foo" becomes "foo" with
						// no leading '_'.
						if (lastCategory != null)
							lastCategory = Space;
						continue;
				}
				builder.Append(character);
				lastCategory = currentCategory;
			}
			return builder.ToString();
		}

		/// <summary>
		/// Splits a string into substrings that are based on the characters in an array. And trims returned parts
		/// </summary>
		public static string[] SplitTrim(this string value, char separator, bool removeEmptyEntries = false)
		{
			var opts = removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None;
			return TrimEntries(value.Split(separator, opts), removeEmptyEntries);
		}

		/// <summary>
		/// Splits a string into substrings that are based on the characters in an array. And trims returned parts
		/// </summary>
		public static string[] SplitTrim(this string value, string separator, bool removeEmptyEntries = false)
		{
			var opts = removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None;
			return TrimEntries(value.Split(separator, opts), removeEmptyEntries);
		}

		/// <summary>
		/// Splits a string into substrings that are based on the characters in an array. And trims returned parts
		/// </summary>
		public static string[] SplitTrim(this string value, string[] separator, bool removeEmptyEntries)
		{
			var opts = removeEmptyEntries ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None;
			return TrimEntries(value.Split(separator, opts), removeEmptyEntries);
		}

		/// <summary>
		/// Trims in place on the array Split returned. Entries are removed only when
		/// removeEmptyEntries is set and trimming emptied one, so "a,  ,b" split on ',' gives
		/// ["a","b"].
		/// </summary>
		private static string[] TrimEntries(string[] strings, bool removeEmptyEntries)
		{
			bool needRemoving = false;
			for (int i = 0; i < strings.Length; i++) {
				var span = strings[i].AsSpan();
				var trimmed = span.Trim();
				if (span.Length != trimmed.Length) {
					var newValue = trimmed.ToString();
					strings[i] = newValue;
					if (removeEmptyEntries) {
						needRemoving |= newValue.Length == 0;
					}
				}
			}
			if (needRemoving) {
				return strings.Where(s => s.Length != 0).ToArray();
			}
			return strings;
		}
	}
}

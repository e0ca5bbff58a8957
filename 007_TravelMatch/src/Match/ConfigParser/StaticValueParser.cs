/*
 * Adapts parse and dump delegates that ignore the target type to IValueParser, and reports the
 * constructor's flag for whether values use commas.
 */
using System;

using static System.FormattableString;

namespace Match.ConfigParser
{
	public class StaticValueParser : IValueParser
	{
		Func<string, ValueParseResult> parseFunc;
		Func<object, string> dumpFunc;

		public bool IsUtilizingComma { get; private set; }

		public StaticValueParser(bool usesComma, Func<string, ValueParseResult> parseFunc, Func<object, string> dumpFunc)
		{
			this.IsUtilizingComma = usesComma;
			this.parseFunc = parseFunc;
			this.dumpFunc = dumpFunc;
		}

		/// <summary>
		/// valueType is ignored, so an instance serves exactly one type.
		/// </summary>
		public ValueParseResult Parse(string value, Type valueType) => parseFunc(value);

		public string Dump(object value, Type valueType) => dumpFunc(value);
	}
}

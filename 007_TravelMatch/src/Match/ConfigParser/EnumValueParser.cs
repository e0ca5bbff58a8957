/*
 * Adapts parse and dump delegates that take the target type to IValueParser, so one instance can
 * serve every enum type; it always reports that its values use no commas.
 */
using System;

namespace Match.ConfigParser
{
	public class EnumValueParser : IValueParser
	{
		Func<string, Type, ValueParseResult> parseFunc;
		Func<object, Type, string> dumpFunc;

		public bool IsUtilizingComma => false;

		public EnumValueParser(Func<string, Type, ValueParseResult> parseFunc, Func<object, Type, string> dumpFunc)
		{
			this.parseFunc = parseFunc;
			this.dumpFunc = dumpFunc;
		}

		public ValueParseResult Parse(string value, Type valueType) => parseFunc(value, valueType);

		public string Dump(object value, Type valueType) => dumpFunc(value, valueType);
	}
}

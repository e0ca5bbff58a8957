/*
 * Contract for turning config strings into typed values and back.
 */
using System;

namespace Match.ConfigParser
{
	public interface IValueParser
	{
		bool IsUtilizingComma { get; }
		ValueParseResult Parse (string value, Type valueType);
		string Dump(object value, Type valueType);
	}
}

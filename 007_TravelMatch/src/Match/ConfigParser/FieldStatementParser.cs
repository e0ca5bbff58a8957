/*
 * Matches a field key and turns the parser's current line into a statement.
 */
using System;

namespace Match.ConfigParser
{
	public abstract class FieldStatementParser
	{
		public abstract bool Match(ReadOnlySpan<char> key);
		public abstract Statement Parse(ParserContext context);
	}
}

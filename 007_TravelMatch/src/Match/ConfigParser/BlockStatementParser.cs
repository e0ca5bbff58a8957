/*
 * Recognizes a block's opening and closing keys and builds the block statement from the parser's
 * current line.
 */
using System;

namespace Match.ConfigParser
{
	public abstract class BlockStatementParser
	{
		public abstract bool MatchStart(ReadOnlySpan<char> key);
		public abstract bool MatchEnd(ReadOnlySpan<char> key);
		public abstract BlockStatement Parse(ParserContext context);
	}
}

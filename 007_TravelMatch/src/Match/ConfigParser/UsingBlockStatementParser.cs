/*
 * Recognizes 'Using' and 'UsingEnd' keys and turns a Using header's value into an index path. The
 * path starts from the enclosing Using block's captured state when there is one. Any failure,
 * including an unknown-member warning, becomes an ignored block.
 */
using System;

namespace Match.ConfigParser
{
	public sealed class UsingBlockStatementParser : BlockStatementParser
	{
		IndexParser indexParser;

		const string StartToken = "Using";
		const string EndToken = "UsingEnd";

		public UsingBlockStatementParser(Type baseType)
		{
			this.indexParser = new IndexParser(baseType);
		}

		/// <summary>
		/// SequenceEqual compares ordinally, so 'using' does not match.
		/// </summary>
		public override bool MatchStart(ReadOnlySpan<char> key) => key.SequenceEqual(StartToken);
		public override bool MatchEnd(ReadOnlySpan<char> key) => key.SequenceEqual(EndToken);

		public override BlockStatement Parse(ParserContext context)
		{
			var indexParse = indexParser.Parse(context.Value, context.CommonValueParser, context.CurrentUsingStatement?.CapturedState);
			if (indexParse.Failure.HasValue)
				return indexParse.ToFaultedBlockStatement(this, context);

			return new UsingBlockStatement(indexParse.Result, context);
		}
	}
}

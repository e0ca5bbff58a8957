/*
 * Shared parser for filter blocks: it recognizes a begin key, optionally prefixed by 'Not ', and
 * an exact end key, then lets subclasses parse the value and negates the result when the prefix
 * was present.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	public abstract class SegmentFilterBlockStatementParser : BlockStatementParser
	{
		private const string NegativePrefix = "Not ";

		public readonly string BeginStatement;
		public readonly string EndStatement;

		public SegmentFilterBlockStatementParser(string beginStatement, string endStatement)
		{
			BeginStatement = beginStatement;
			EndStatement = endStatement;
		}

		public override bool MatchStart(ReadOnlySpan<char> key)
		{
			// With the prefix, extra spaces after 'Not ' are trimmed, so 'Not  IsPayerFilter'
			// still matches; comparisons are ordinal and exact.
			if (key.StartsWith(NegativePrefix) && key[NegativePrefix.Length..].TrimStart().Equals(BeginStatement, StringComparison.Ordinal))
			{
				return true;
			}

			return key.Equals(BeginStatement, StringComparison.Ordinal);
		}

		public override bool MatchEnd(ReadOnlySpan<char> key) => key.Equals(EndStatement, StringComparison.Ordinal);

		protected abstract BlockStatement ParseInternal(ParserContext context);

		public sealed override BlockStatement Parse(ParserContext context)
		{
			var negative = context.Key.StartsWith(NegativePrefix);

			var statement = ParseInternal(context);

			// Only SegmentFilterBlockStatement results are negated; any other statement returned
			// by ParseInternal passes through unchanged.
			if (negative && statement is SegmentFilterBlockStatement filterStatement)
			{
				filterStatement.Negate();
			}

			return statement;
		}
	}
}

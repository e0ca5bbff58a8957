/*
 * Reads an ActivePayerCohortStart value, closed by FilterEnd, that must be a whole number of days.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class ActivePayerBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public ActivePayerBlockStatementParser() : base("ActivePayerCohortStart", "FilterEnd")
		{
		}

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			if (!int.TryParse(context.Value, out var days))
			{
				return IgnoredBlockStatement.Error(this, "Failed to parse days", context);
			}
			// Zero is accepted; only negative day counts are rejected as errors.
			if (days < 0)
			{
				return IgnoredBlockStatement.Error(this, "Days can't be negative", context);
			}
			return new ActivePayerBlockStatement(days, context);
		}
	}
}

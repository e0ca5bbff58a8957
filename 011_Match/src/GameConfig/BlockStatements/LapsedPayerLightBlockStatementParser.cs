/*
 * Parses the value of a LapsedPayerLightCohort header, closed by FilterEnd, as an integer day
 * count.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class LapsedPayerLightBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public LapsedPayerLightBlockStatementParser() : base("LapsedPayerLightCohort", "FilterEnd")
		{
		}

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			if (!int.TryParse(context.Value, out var days))
			{
				return IgnoredBlockStatement.Error(this, "Failed to parse days", context);
			}

			// Zero passes; negative counts and non-integers become error statements.
			if (days < 0)
			{
				return IgnoredBlockStatement.Error(this, "Days can't be negative", context);
			}

			return new LapsedPayerLightBlockStatement(days, context);
		}
	}
}

/*
 * Reads a NonPayerCohortStart value, closed by FilterEnd, that holds a day count and a level count
 * separated by a space.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class NonPayerBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public NonPayerBlockStatementParser() : base("NonPayerCohortStart", "FilterEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			var tokens = context.Value.SplitTrim(' ');
			// Any other token count fails; with '3 10', days is 3 and level is 10.
			if (tokens.Length != 2)
			{
				return IgnoredBlockStatement.Error(this, "Expected two tokens separated by ' '", context);
			}

			if (!int.TryParse(tokens[0], out var days))
			{
				return IgnoredBlockStatement.Error(this, "Failed to parse days int", context);
			}

			if (days < 0)
			{
				return IgnoredBlockStatement.Error(this, "Days can't be negative", context);
			}

			if (!int.TryParse(tokens[1], out var level))
			{
				return IgnoredBlockStatement.Error(this, "Failed to parse level int", context);
			}

			// Both checks allow zero and reject negatives before NonPayerBlockStatement is built.
			if (level < 0)
			{
				return IgnoredBlockStatement.Error(this, "Level can't be negative", context);
			}

			return new NonPayerBlockStatement(days, level, context);
		}
	}
}

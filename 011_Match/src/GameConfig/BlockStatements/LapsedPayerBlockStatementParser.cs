/*
 * Handles LapsedPayerCohortStart through LapsedPayerCohortEnd and builds a
 * LapsedPayerBlockStatement from the context alone, ignoring the value.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class LapsedPayerBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public LapsedPayerBlockStatementParser() : base("LapsedPayerCohortStart", "LapsedPayerCohortEnd")
		{
		}

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			return new LapsedPayerBlockStatement(context);
		}
	}
}

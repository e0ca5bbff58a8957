/*
 * Matches the IsInfiniteLivesActiveFilter header, closed by FilterEnd, and creates the filter
 * without reading the header's value.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class IsInfiniteLivesActiveBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public IsInfiniteLivesActiveBlockStatementParser() : base("IsInfiniteLivesActiveFilter", "FilterEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			return new IsInfiniteLivesActiveBlockStatement(context);
		}
	}
}

/*
 * Handles StartedPlayingOnUWPStart through StartedPlayingOnUWPEnd and creates the filter without
 * reading the header value.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class StartedPlayingOnUWPBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public StartedPlayingOnUWPBlockStatementParser() : base("StartedPlayingOnUWPStart", "StartedPlayingOnUWPEnd")
		{
		}

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			return new StartedPlayingOnUWPBlockStatement(context);
		}
	}
}

/*
 * Handles the IsPayerFilter header, closed by FilterEnd; the value is not read.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class IsPayerBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public IsPayerBlockStatementParser() : base("IsPayerFilter", "FilterEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			return new IsPayerBlockStatement(context);
		}
	}
}

/*
 * Recognizes the IsEocPlayerFilter header, ended by FilterEnd, and ignores its value since the
 * filter takes no arguments.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class IsEocPlayerBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public IsEocPlayerBlockStatementParser() : base("IsEocPlayerFilter", "FilterEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			return new IsEocPlayerBlockStatement(context);
		}
	}
}

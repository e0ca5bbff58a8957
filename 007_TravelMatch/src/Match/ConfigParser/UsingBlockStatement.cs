/*
 * Block carrying the index-path state parsed from its header, which later Using headers can
 * continue from.
 */
namespace Match.ConfigParser
{
	public class UsingBlockStatement : BlockStatement
	{
		public readonly IndexParser.ParseState CapturedState;

		public UsingBlockStatement(IndexParser.ParseState capturedState, ParserContext context) : base(context)
		{
			CapturedState = capturedState;
		}
	}
}

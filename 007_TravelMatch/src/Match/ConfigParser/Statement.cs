/*
 * Base statement that copies the context's current line text and number at construction.
 */
namespace Match.ConfigParser
{
	public abstract class Statement
	{
		public readonly string Line;
		public readonly int LineNum;

		protected Statement(ParserContext context)
		{
			this.Line = context.Line;
			LineNum = context.LineNum;
		}
	}
}

/*
 * Placeholder for a block whose header failed to parse. Creating one through the factories reports
 * the reason to the context, as a value-parse error or as a warning, and the private constructor
 * leaves the factories as the only way in. The overloads that take a parser prefix the parser's
 * type name in brackets.
 */
namespace Match.ConfigParser
{
	public class IgnoredBlockStatement : BlockStatement
	{
		public readonly string Reason;

		private IgnoredBlockStatement(string reason, ParserContext context) : base(context)
		{
			Reason = reason;
		}

		public static IgnoredBlockStatement Error(string reason, ParserContext context)
		{
			context.ValueParseError(reason);

			return new IgnoredBlockStatement(reason, context);
		}

		public static IgnoredBlockStatement Warning(string reason, ParserContext context)
		{
			context.Warning(reason);
			return new IgnoredBlockStatement(reason, context);
		}

		public static IgnoredBlockStatement Error(BlockStatementParser parser, string reason, ParserContext context)
		{
			return Error($"[{parser.GetType().Name}] {reason}", context);
		}

		public static IgnoredBlockStatement Warning(BlockStatementParser parser, string reason, ParserContext context)
		{
			return Warning($"[{parser.GetType().Name}] {reason}", context);
		}
	}
}

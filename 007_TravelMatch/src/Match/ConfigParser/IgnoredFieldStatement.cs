/*
 * Placeholder for a field line that could not be used. It derives from Statement rather than
 * FieldStatement, so it has no Apply. The factories report the reason to the context as a
 * value-parse error or as a warning, and the overloads that take a parser prefix '[ParserTypeName]
 * '.
 */
namespace Match.ConfigParser
{
	public class IgnoredFieldStatement : Statement
	{
		public readonly string Reason;

		private IgnoredFieldStatement(string reason, ParserContext context) : base(context)
		{
			this.Reason = reason;
		}

		public static IgnoredFieldStatement Error(string reason, ParserContext context)
		{
			context.ValueParseError(reason);

			return new IgnoredFieldStatement(reason, context);
		}

		public static IgnoredFieldStatement Warning(string reason, ParserContext context)
		{
			context.Warning(reason);
			return new IgnoredFieldStatement(reason, context);
		}

		public static IgnoredFieldStatement Error(FieldStatementParser parser, string reason, ParserContext context)
		{
			return Error($"[{parser.GetType().Name}] {reason}", context);
		}

		public static IgnoredFieldStatement Warning(FieldStatementParser parser, string reason, ParserContext context)
		{
			return Warning($"[{parser.GetType().Name}] {reason}", context);
		}
	}
}

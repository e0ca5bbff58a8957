/*
 * Exposes the owning parser's per-line state (line, number, key, value, error marker, innermost
 * using block) to statement parsers. It also routes errors, warnings and value parse errors to
 * subclass handlers. The overloads that take a parser prefix the message with that parser's type
 * name.
 */
namespace Match.ConfigParser
{
	public abstract class ParserContext
	{
		/// <summary>
		/// NOTE: THIS IS INTERNAL FIELD
		/// </summary>
		internal Parser parser;

		/// <summary>
		/// These read the parser live, so they are meaningful only while that parser is handling a
		/// line.
		/// </summary>
		public int LineNum => parser.lineNum;
		public string Line => parser.line;

		public string Key => parser.currentKey;
		public string Value => parser.currentValue;

		/// <summary>
		/// Is errors should be ignored for following statement
		/// </summary>
		public bool IgnoreErrors => parser.ignoreErrors;

		public CommonValueParser CommonValueParser => parser.valueParser;

		public UsingBlockStatement CurrentUsingStatement => parser.CurrentUsingStatement;

		public ParserContext(Parser parser)
		{
			this.parser = parser;
		}

		public abstract void Error(string message);
		public abstract void Warning(string message);
		public abstract void ValueParseError(string message);

		/// <summary>
		/// For example, Error(p, "bad") becomes "[ReflectionFieldStatementParser] bad" when p is
		/// that type.
		/// </summary>
		public void Error(BlockStatementParser parser, string message) => Error($"[{parser.GetType().Name}] {message}");
		public void ValueParseError(BlockStatementParser parser, string message) => ValueParseError($"[{parser.GetType().Name}] {message}");
		public void Warning(BlockStatementParser parser, string message) => Warning($"[{parser.GetType().Name}] {message}");

		public void Error(FieldStatementParser parser, string message) => Error($"[{parser.GetType().Name}] {message}");
		public void ValueParseError(FieldStatementParser parser, string message) => ValueParseError($"[{parser.GetType().Name}] {message}");
		public void Warning(FieldStatementParser parser, string message) => Warning($"[{parser.GetType().Name}] {message}");
	}
}

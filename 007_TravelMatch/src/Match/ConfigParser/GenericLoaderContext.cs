/*
 * Formats parser messages with the source name, the current line number and, on a following line,
 * the text of that line. Error stops parsing by throwing ConfigParseException. Value parse errors
 * and warnings are only logged, and the call returns normally.
 */
namespace Match.ConfigParser
{
	public class GenericLoaderContext : ParserContext
	{
		public readonly string SourceName;

		public GenericLoaderContext(string sourceName, Parser parser) : base(parser)
		{
			SourceName = sourceName;
		}

		public override void Error(string message)
		{
			throw new ConfigParseException(FormatMessage(message));
		}

		public override void ValueParseError(string message)
		{
			Logger.Error(FormatMessage(message));
		}

		public override void Warning(string message)
		{
			Logger.Warn(FormatMessage(message));
		}

		protected string FormatMessage(string message)
		{
			return $"({SourceName}) {LineNum}: {message}\n{Line}";
		}
	}

	public class ConfigParseException : System.Exception
	{
		public ConfigParseException(string message) : base(message) { }
	}
}

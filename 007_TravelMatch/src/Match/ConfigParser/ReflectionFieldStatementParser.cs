/*
 * Handles a field line by resolving its key with an IndexParser built for the config type, using
 * the innermost using block's captured state when there is one. It then parses the value as the
 * type that index resolves to and builds a ReflectionFieldStatement.
 */
namespace Match.ConfigParser
{
	public sealed class ReflectionFieldStatementParser : FieldStatementParser
	{
		IndexParser indexParser;

		public ReflectionFieldStatementParser(System.Type baseType)
		{
			indexParser = new IndexParser(baseType);
		}

		/// <summary>
		/// Matches every key, so any field parser placed after this one in a parser's list never
		/// runs.
		/// </summary>
		public override bool Match(System.ReadOnlySpan<char> key) => true;

		public override Statement Parse(ParserContext context)
		{
			var parseIndexResult = indexParser.Parse(context.Key, context.CommonValueParser, context.CurrentUsingStatement?.CapturedState);

			// A key that does not resolve becomes a faulted statement, and the value is never
			// parsed.
			if (parseIndexResult.Failure != null) {
				return parseIndexResult.ToFaultedStatement(this, context);
			}

			var indexResult = parseIndexResult.Result;

			// The resolved type and collection size limit decide how the raw value text is parsed.
			var result = context.CommonValueParser.ParseValue(context.Value, indexResult.CurrentType, indexResult.CurrentCollectionSizeLimit);

			if (result.Failure.HasValue) {
				return result.ToFaultedStatement(this, context);
			}

			return new ReflectionFieldStatement(indexResult.CurrentType, indexResult.Indices, result.Result, context);
		}
	}
}

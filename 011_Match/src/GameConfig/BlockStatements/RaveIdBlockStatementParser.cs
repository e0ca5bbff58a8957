/*
 * Handles the generic CohortStart header, matched exactly so keys like CityCohortStart don't
 * trigger it, and parses its value into characters.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System.Linq;

	public class RaveIdBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public RaveIdBlockStatementParser() : base("CohortStart", "CohortEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			var parseRes = context.CommonValueParser.ParseValue<char[]>(context.Value);
			if (parseRes.Failure != null)
			{
				return parseRes.ToFaultedBlockStatement(this, context);
			}

			// Letters are lowercased so later checks are case-insensitive.
			return new RaveIdBlockStatement(parseRes.Result.Select(c => char.ToLower(c)).ToArray(), context);
		}
	}
}

/*
 * Parses the entire GameFirstLaunchCohortStart value as a DateTime through the common value parser
 * and wraps it in a GameFirstLaunchBlockStatement.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	public class GameFirstLaunchBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public GameFirstLaunchBlockStatementParser() : base("GameFirstLaunchCohortStart", "GameFirstLaunchCohortEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			// "Jan 1 2020 00:00:00"
			var dateTimeRes = context.CommonValueParser.ParseValue<DateTime>(context.Value);
			// A parse failure is returned as a faulted statement instead of a filter.
			if (dateTimeRes.Failure != null)
			{
				return dateTimeRes.ToFaultedBlockStatement(this, context);
			}

			return new GameFirstLaunchBlockStatement(dateTimeRes.Result, context);
		}
	}
}

/*
 * Parses the PlayerSegmentatorCohortStart value, for example 'A', as a
 * PlayerSegmentator.PlayerType and wraps it in a PlayerSegmentatorBlockStatement.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	public class PlayerSegmentatorBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public PlayerSegmentatorBlockStatementParser() : base("PlayerSegmentatorCohortStart", "CohortEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			// "A"
			if (!Enum.TryParse(context.Value, out PlayerSegmentator.PlayerType playerType))
			{
				return IgnoredBlockStatement.Error(this, $"Failed to parse PlayerSegmentator.PlayerType", context);
			}

			return new PlayerSegmentatorBlockStatement(playerType, context);
		}
	}
}

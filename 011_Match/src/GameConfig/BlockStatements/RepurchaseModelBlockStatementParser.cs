/*
 * Turns a RepurchaseModelCohortStart value like '75%' into a RepurchaseModelBlockStatement with
 * threshold 0.75.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	public class RepurchaseModelBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public RepurchaseModelBlockStatementParser() : base("RepurchaseModelCohortStart", "CohortEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			// "int%"
			if (!context.Value.EndsWith('%'))
			{
				return IgnoredBlockStatement.Error(this, "Expected '%' at the end of the threshold", context);
			}

			if (!int.TryParse(context.Value.AsSpan(0, context.Value.Length - 1), out var intThreshold))
			{
				return IgnoredBlockStatement.Error(this, "Failed to parse threshold", context);
			}

			if (intThreshold < 0 || intThreshold > 100)
			{
				return IgnoredBlockStatement.Error(this, $"Threshold mush satisfy 0 <= {intThreshold} <= 100", context);
			}

			// Only 0..100 is accepted, divided by 100.0 so the stored threshold stays within
			// 0.0..1.0.
			return new RepurchaseModelBlockStatement(intThreshold / 100.0, context);
		}
	}
}

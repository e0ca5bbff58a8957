/*
 * Turns a ConversionModelCohortStart value like '42%' into a ConversionModelBlockStatement with
 * threshold 0.42.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	public class ConversionModelBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public ConversionModelBlockStatementParser() : base("ConversionModelCohortStart", "CohortEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			// "int%"
			if (!context.Value.EndsWith('%'))
			{
				return IgnoredBlockStatement.Error(this, "Expected '%' at the end of the threshold", context);
			}

			// Only the characters before the trailing '%' are parsed as the integer.
			if (!int.TryParse(context.Value.AsSpan(0, context.Value.Length - 1), out var intThreshold))
			{
				return IgnoredBlockStatement.Error(this, "Failed to parse threshold", context);
			}

			if (intThreshold < 0 || intThreshold > 100)
			{
				return IgnoredBlockStatement.Error(this, $"Threshold mush satisfy 0 <= {intThreshold} <= 100", context);
			}

			// Valid values 0..100 map to 0.0..1.0; the statement matches estimations at or above
			// it, so '0%' accepts any non-negative estimate.
			return new ConversionModelBlockStatement(intThreshold / 100.0, context);
		}
	}
}

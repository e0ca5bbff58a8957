/*
 * Reads a CityCohortStart value, closed by CityCohortEnd, that must name a City as a whole.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	public class CityBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public CityBlockStatementParser() : base("CityCohortStart", "CityCohortEnd")
		{
		}

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			// Enum.TryParse is case-sensitive here and also accepts numeric strings.
			if (!Enum.TryParse<City>(context.Value, out var city))
			{
				return IgnoredBlockStatement.Error(this, $"Failed to parse City", context);
			}

			return new CityBlockStatement(city, context);
		}
	}
}

/*
 * Parses a value made of a City name, a space, then a timestamp into a
 * CityArrivalShownBlockStatement.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	public class CityArrivalShownBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public CityArrivalShownBlockStatementParser() : base("CityArrivalShownCohortStart", "CityArrivalShownCohortEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			// "City_TristanDaCunha Jan 1 2020 00:00:00"
			var idx = context.Value.IndexOf(' ');
			// The slice runs through the first space, so it includes that space; everything after
			// it is treated as the timestamp.
			if (!Enum.TryParse<City>(context.Value[0..(idx + 1)], out var city))
			{
				return IgnoredBlockStatement.Error(this, $"Failed to parse City", context);
			}

			var timeStampStr = context.Value[(idx + 1)..];
			var dateTimeRes = context.CommonValueParser.ParseValue<DateTime>(timeStampStr);
			// A timestamp the common value parser rejects becomes a faulted statement built from
			// its failure.
			if (dateTimeRes.Failure != null)
			{
				return dateTimeRes.ToFaultedBlockStatement(this, context);
			}

			return new CityArrivalShownBlockStatement(city, dateTimeRes.Result, context);
		}
	}
}

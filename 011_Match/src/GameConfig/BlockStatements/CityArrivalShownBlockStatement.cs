/*
 * Filter on when the arrival for a given city was shown, compared against a configured date and
 * time.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;
	using System.Globalization;

	public class CityArrivalShownBlockStatement : SegmentFilterBlockStatement
	{
		public readonly City City;
		public readonly DateTime ArrivalDateTime;

		public CityArrivalShownBlockStatement(City city, DateTime arrivalDate, ParserContext context) : base(context)
		{
			City = city;
			ArrivalDateTime = arrivalDate;
		}

		/// <summary>
		/// Comparisons are strict, so a shown time equal to ArrivalDateTime does not match; a city
		/// whose arrival was never shown matches only once Now is past ArrivalDateTime.
		/// </summary>
		protected override bool CheckInternal(PlayerParameters parameters)
		{
			var arrivalShownTime = parameters.Progress.GetCityData(City).ArrivalShownTime;
			// Arrival hasn't been shown in the city yet, after required from-date it should be shown
			// and can be tested
			if (arrivalShownTime == null && ArrivalDateTime < parameters.Now)
			{
				return true;
			}
			else if (arrivalShownTime != null)
			{
				return ArrivalDateTime < arrivalShownTime;
			}
			return false;
		}

		/// <summary>
		/// Debug text shows 'none' when the global progress has no arrival time for the city.
		/// </summary>
		public override string ToDebugString() => GetDebugStringPrefix() + $"CityArrivalShown({City}, {ArrivalDateTime.ToString("g", DateTimeFormatInfo.InvariantInfo)}) - " +
			$"{The.Progress.GetCityData(City).ArrivalShownTime?.ToString("g", DateTimeFormatInfo.InvariantInfo) ?? "none"}";
	}
}

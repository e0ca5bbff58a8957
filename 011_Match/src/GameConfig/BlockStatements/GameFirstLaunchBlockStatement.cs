/*
 * Filter comparing the time the game was first initialized against a configured Date.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;
	using System.Globalization;

	public class GameFirstLaunchBlockStatement : SegmentFilterBlockStatement
	{
		public readonly DateTime Date;

		public GameFirstLaunchBlockStatement(DateTime date, ParserContext context) : base(context)
		{
			Date = date;
		}

		/// <summary>
		/// Matches if first launch is strictly later than Date; a player with no initialization
		/// time matches only once Now is past Date.
		/// </summary>
		protected override bool CheckInternal(PlayerParameters parameters)
		{
			var firstLaunchTime = parameters.Progress.InitializedTimeStamp;
			// game was never launched, after required date it should be launched
			if (firstLaunchTime == null && Date < parameters.Now)
			{
				return true;
			}
			else if (firstLaunchTime != null)
			{
				return Date < firstLaunchTime;
			}
			return false;
		}

		/// <summary>
		/// Debug text shows 'none' when the global progress has no InitializedTimeStamp.
		/// </summary>
		public override string ToDebugString() => GetDebugStringPrefix() + $"GameFirstLaunch(" +
			$"{Date.ToString("g", DateTimeFormatInfo.InvariantInfo)}) - " +
			$"{The.Progress.InitializedTimeStamp?.ToString("g", DateTimeFormatInfo.InvariantInfo) ?? "none"}";
	}
}

/*
 * Filter that matches when the player's current city in PlayerParameters equals the configured
 * City.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class CityBlockStatement : SegmentFilterBlockStatement
	{
		public readonly City City;

		public CityBlockStatement(City city, ParserContext context) : base(context)
		{
			City = city;
		}

		protected override bool CheckInternal(PlayerParameters parameters) => parameters.CurrentCity == City;

		/// <summary>
		/// The debug text reads the current city from the global progress instead.
		/// </summary>
		public override string ToDebugString() => GetDebugStringPrefix() + $"CityCohort({City}) - {The.Progress.GetCurrentCity()}";
	}
}

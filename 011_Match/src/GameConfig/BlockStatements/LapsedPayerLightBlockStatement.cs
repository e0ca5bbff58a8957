/*
 * Filter delegating to the progress lapsed-payer-light check with a configured day count and
 * PlayerParameters.Now.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class LapsedPayerLightBlockStatement : SegmentFilterBlockStatement
	{
		public readonly int DaysUntilBeingLapsedPayer;

		public LapsedPayerLightBlockStatement(int days, ParserContext context) : base(context)
		{
			DaysUntilBeingLapsedPayer = days;
		}

		protected override bool CheckInternal(PlayerParameters parameters) => parameters.Progress.IsLapsedPayerLight(DaysUntilBeingLapsedPayer, parameters.Now);

		/// <summary>
		/// Debug output evaluates the same check on the global The.Progress, without the Now from
		/// parameters.
		/// </summary>
		public override string ToDebugString() => GetDebugStringPrefix() + $"LapsedPayerLight({DaysUntilBeingLapsedPayer} days) - " +
			$"{The.Progress.IsLapsedPayerLight(DaysUntilBeingLapsedPayer)}";
	}
}

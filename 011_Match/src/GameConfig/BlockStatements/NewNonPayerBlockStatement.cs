/*
 * Filter for new non-payers, forwarding a day count and a completed-level count with
 * PlayerParameters.Now to the progress check.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class NewNonPayerBlockStatement : SegmentFilterBlockStatement
	{
		public readonly int DaysUntilBeingLapsedPayer;
		public readonly int LevelsCompletedToBeOldPlayer;

		public NewNonPayerBlockStatement(int days, int level, ParserContext context) : base(context)
		{
			DaysUntilBeingLapsedPayer = days;
			LevelsCompletedToBeOldPlayer = level;
		}

		protected override bool CheckInternal(PlayerParameters parameters) =>
			parameters.Progress.IsNewNonPayer(DaysUntilBeingLapsedPayer, LevelsCompletedToBeOldPlayer, parameters.Now);

		/// <summary>
		/// Debug text prints both settings, e.g. 'NewNonPayer(7d, 20level)', followed by the result
		/// from the global progress.
		/// </summary>
		public override string ToDebugString() => GetDebugStringPrefix() + $"NewNonPayer({DaysUntilBeingLapsedPayer}d, {LevelsCompletedToBeOldPlayer}level) - " +
			$"{The.Progress.IsNewNonPayer(DaysUntilBeingLapsedPayer, LevelsCompletedToBeOldPlayer)}";
	}
}

namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	/// <summary>
	/// <see cref="BlockStatement"/> that matches non payer whose <see cref="IProgress.InitializedTimeStamp"/> has passed enough <see cref="DaysPassedUntilBeingOldPlayer"/> days
	/// before <see cref="SegmentFilterBlockStatement.CheckInternal(PlayerParameters)"/> get called and has finished at least <see cref="LevelsCompletedToBeOldPlayer"/> levels.
	/// </summary>
	public class NonPayerBlockStatement : SegmentFilterBlockStatement
	{
		public readonly int DaysPassedUntilBeingOldPlayer;
		public readonly int LevelsCompletedToBeOldPlayer;

		public NonPayerBlockStatement(int days, int level, ParserContext context) : base(context)
		{
			DaysPassedUntilBeingOldPlayer = days;
			LevelsCompletedToBeOldPlayer = level;
		}

		/// <summary>
		/// Evaluated against parameters.Now, so the days threshold is measured from the time passed
		/// in.
		/// </summary>
		protected override bool CheckInternal(PlayerParameters parameters) => parameters.Progress.IsNonPayer(DaysPassedUntilBeingOldPlayer, LevelsCompletedToBeOldPlayer, parameters.Now);

		/// <summary>
		/// The debug text queries the global The.Progress without Now, so the shown result may
		/// differ from Check.
		/// </summary>
		public override string ToDebugString() => GetDebugStringPrefix() + $"NonPayer({DaysPassedUntilBeingOldPlayer}d, {LevelsCompletedToBeOldPlayer}level) - " +
			$"{The.Progress.IsNonPayer(DaysPassedUntilBeingOldPlayer, LevelsCompletedToBeOldPlayer)}";
	}
}

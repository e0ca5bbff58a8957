namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	/// <summary>
	/// <see cref="BlockStatement"/> that matches player whose <see cref="IProgress"/> has specific booster activated.
	/// </summary>
	public class IsInfiniteBoosterActiveBlockStatement : SegmentFilterBlockStatement
	{
		public readonly BoosterType Booster;

		public IsInfiniteBoosterActiveBlockStatement(BoosterType booster, ParserContext context) : base(context)
		{
			Booster = booster;
		}

		/// <summary>
		/// Delegates entirely to Boosters.IsTimedBooster with the player's timed boosters and the
		/// evaluation time, so the result depends on the passed Now rather than the clock.
		/// </summary>
		protected override bool CheckInternal(PlayerParameters parameters) => Boosters.IsTimedBooster(Booster, parameters.TimedBoosters, parameters.Now);

		public override string ToDebugString() => GetDebugStringPrefix() + $"IsInfiniteBooster({Booster})";
	}
}

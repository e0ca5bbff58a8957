namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using Match.Analytics.Models;
	using System;

	/// <summary>
	/// <see cref="BlockStatement"/> that matches player with <see cref="RepurchaseModel"/> estimation for player parameters above <see cref="Threshold"/>.
	/// </summary>
	public class RepurchaseModelBlockStatement : SegmentFilterBlockStatement
	{
		public readonly double Threshold;

		public RepurchaseModelBlockStatement(double threshold, ParserContext context) : base(context)
		{
			Threshold = threshold;
		}

		/// <summary>
		/// Inclusive comparison: an estimation exactly equal to Threshold matches, so 0.3 passes a
		/// "30%" filter.
		/// </summary>
		protected override bool CheckInternal(PlayerParameters parameters) => RepurchaseModel.GetEstimation(parameters.Progress, parameters.Now) >= Threshold;

		/// <summary>
		/// Converts back to a whole percent for display, so 0.3 prints as 30; the cast truncates
		/// rather than rounds.
		/// </summary>
		public override string ToDebugString() => GetDebugStringPrefix() + $"RepurchaseModel({(int)(Threshold * 100)}%)";
	}
}

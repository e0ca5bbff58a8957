namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using Match.Analytics.Models;
	using System;

	/// <summary>
	/// <see cref="BlockStatement"/> that matches player with <see cref="ConversionModel"/> estimation for player parameters above <see cref="Threshold"/>.
	/// </summary>
	public class ConversionModelBlockStatement : SegmentFilterBlockStatement
	{
		public readonly double Threshold;

		public ConversionModelBlockStatement(double threshold, ParserContext context) : base(context)
		{
			Threshold = threshold;
		}

		/// <summary>
		/// Inclusive comparison: an estimation exactly equal to Threshold matches.
		/// </summary>
		protected override bool CheckInternal(PlayerParameters parameters) => ConversionModel.GetEstimation(parameters.Progress, parameters.Now) >= Threshold;

		/// <summary>
		/// Converts the fraction back to a whole percent by truncation, so 0.45 prints as 45.
		/// </summary>
		public override string ToDebugString() => GetDebugStringPrefix() + $"ConversionModel({(int)(Threshold * 100)}%)";
	}
}

using System;
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements
{
	/// <summary>
	/// Allows to disable condition blocks for non-lapsed payers via statement "LapsedPayer", similarly to how "TimeRange" works. 
	/// </summary>
	public class LapsedPayerBlockStatement : SegmentFilterBlockStatement
	{
		public LapsedPayerBlockStatement(ParserContext context)
			: base(context)
		{
		}

		protected override bool CheckInternal(PlayerParameters parameters)
		{
			// Only lapsed payers pass; for everyone else the block is filtered out.
			return parameters.IsLapsedPayer;
		}

		public override string ToDebugString()
		{
			// The debug text reads the live game progress and config, not the PlayerParameters
			// that CheckInternal was given, so the two can disagree.
			return GetDebugStringPrefix() + $"LapsedPayer - {The.Progress.IsLapsedPayer(The.Config)}";
		}
	}
}

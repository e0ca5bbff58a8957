/*
 * Filter that matches when the player's progress reports infinite lives at the evaluation time
 * carried in PlayerParameters.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	public class IsInfiniteLivesActiveBlockStatement : SegmentFilterBlockStatement
	{
		public IsInfiniteLivesActiveBlockStatement(ParserContext context) : base(context) { }

		protected override bool CheckInternal(PlayerParameters parameters)
		{
			return parameters.Progress.InfiniteLives(parameters.Now);
		}

		public override string ToDebugString() => GetDebugStringPrefix() + "IsInfiniteLivesActive";
	}
}

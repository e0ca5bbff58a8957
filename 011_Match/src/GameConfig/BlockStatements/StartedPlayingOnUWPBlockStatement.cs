/*
 * Filter that matches players whose progress flags them as having started playing on UWP.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class StartedPlayingOnUWPBlockStatement : SegmentFilterBlockStatement
	{
		public StartedPlayingOnUWPBlockStatement(ParserContext context) : base(context) { }

		protected override bool CheckInternal(PlayerParameters parameters)
		{
			return parameters.Progress.IsPlayerStartedPlayingOnUWP;
		}

		/// <summary>
		/// Debug text shows the flag from the global progress.
		/// </summary>
		public override string ToDebugString() => GetDebugStringPrefix() + $"Started playing on uwp: {The.Progress.IsPlayerStartedPlayingOnUWP}";
	}
}

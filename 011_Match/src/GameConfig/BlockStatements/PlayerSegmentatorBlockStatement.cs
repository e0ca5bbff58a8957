namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;

	/// <summary>
	/// <see cref="BlockStatement"/> that matches player whose <see cref="PlayerSegmentator.GetPlayerType(IProgress, DateTime?)"/> for player parameters equals <see cref="PlayerType"/>.
	/// </summary>
	public class PlayerSegmentatorBlockStatement : SegmentFilterBlockStatement
	{
		public readonly PlayerSegmentator.PlayerType PlayerType;

		public PlayerSegmentatorBlockStatement(PlayerSegmentator.PlayerType playerType, ParserContext context) : base(context)
		{
			PlayerType = playerType;
		}

		/// <summary>
		/// The player type is computed at each check from progress and Now, so it can change
		/// between checks.
		/// </summary>
		protected override bool CheckInternal(PlayerParameters parameters) => PlayerType == PlayerSegmentator.GetPlayerType(parameters.Progress, parameters.Now);

		public override string ToDebugString() => GetDebugStringPrefix() + $"PlayerSegmentator({PlayerType})";
	}
}

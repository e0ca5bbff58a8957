/*
 * Filter that matches players whose progress reports them as payers.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class IsPayerBlockStatement : SegmentFilterBlockStatement
	{
		public IsPayerBlockStatement(ParserContext context) : base(context) { }

		protected override bool CheckInternal(PlayerParameters parameters)
		{
			return parameters.Progress.IsPayer();
		}

		public override string ToDebugString()
		{
			// Negation is shown directly in the text, not through GetDebugStringPrefix.
			return IsNegative ? "Is not Payer" : "Is Payer";
		}
	}
}

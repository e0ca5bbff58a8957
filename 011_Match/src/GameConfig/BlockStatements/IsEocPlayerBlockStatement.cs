/*
 * Filter that matches when PlayerParameters reports IsEoc.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public class IsEocPlayerBlockStatement : SegmentFilterBlockStatement
	{
		public IsEocPlayerBlockStatement(ParserContext context) : base(context) { }

		protected override bool CheckInternal(PlayerParameters parameters)
		{
			return parameters.IsEoc;
		}

		public override string ToDebugString()
		{
			// Builds its own negated text rather than using GetDebugStringPrefix.
			return IsNegative ? "Is not Eoc" : "Is Eoc";
		}
	}
}

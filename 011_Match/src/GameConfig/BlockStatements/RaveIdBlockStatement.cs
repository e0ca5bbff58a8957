/*
 * Filter matching a player by the last character of their RaveId against a set of lowercase
 * Letters.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System.Linq;

	public class RaveIdBlockStatement : SegmentFilterBlockStatement
	{
		public readonly char[] Letters;

		public RaveIdBlockStatement(char[] letters, ParserContext context) : base(context)
		{
			Letters = letters;
		}

		protected override bool CheckInternal(PlayerParameters parameters)
		{
			var raveId = parameters.RaveId;
			if (!raveId.IsNullOrWhiteSpace())
			{
				// The last character is lowercased to line up with the parser, which lowercases
				// Letters; a blank id never matches.
				var lastChar = char.ToLower(raveId[^1]);
				return Letters.Contains(lastChar);
			}

			return false;
		}

		public override string ToDebugString()
		{
			return GetDebugStringPrefix() + $"RaveId({string.Join(",", Letters)}) - " +
				$"{Toolbox.GetRaveID()}";
		}
	}
}

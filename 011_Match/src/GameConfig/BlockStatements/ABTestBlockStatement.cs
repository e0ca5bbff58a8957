/*
 * Holds one parsed A/B test group filter and matches a player when a fixed slice of their RaveId
 * equals one of the configured target strings.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class ABTestBlockStatement : SegmentFilterBlockStatement
	{
		public readonly string TestName;
		public readonly string GroupName;
		public readonly int From;
		public readonly int To;
		public readonly HashSet<string> Targeting;

		public ABTestBlockStatement(string testName, string groupName, int from, int to, HashSet<string> targeting, ParserContext context) : base(context)
		{
			TestName = testName;
			GroupName = groupName;
			From = from;
			To = to;
			Targeting = targeting;
		}

		protected override bool CheckInternal(PlayerParameters parameters)
		{
			// A null or too-short id fails; with From 30, To 31 and a 32-character id,
			// Substring(30, 2) is checked case-sensitively against Targeting.
			var raveId = parameters.RaveId;
			return raveId != null && From <= raveId.Length && To < raveId.Length &&
				Targeting.Contains(raveId.Substring(From, To - From + 1));
		}

		public override string ToDebugString() => GetDebugStringPrefix() + $"ABTest({TestName} {GroupName} {From}-{To} {string.Join(",", Targeting)})";
	}
}

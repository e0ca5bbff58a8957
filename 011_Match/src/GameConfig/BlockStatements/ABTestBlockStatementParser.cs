/*
 * Parses an ABTestStart value such as 'name group g digits 30 to 31 targeting a3,ff' into an
 * ABTestBlockStatement, checking the digit range and dropping malformed targets with warnings. Any
 * hard failure returns an IgnoredBlockStatement error instead.
 */
namespace Match.GameConfig.BlockStatements
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;
	using ConfigParser;

	public class ABTestBlockStatementParser : SegmentFilterBlockStatementParser
	{
		/// <summary>
		/// Only lowercase hex digits are allowed, so a target containing 'A' or 'g' is skipped.
		/// </summary>
		private static readonly char[] ValidTargets = { 'a', 'b', 'c', 'd', 'e', 'f', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

		public ABTestBlockStatementParser() : base("ABTestStart", "ABTestEnd") { }

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			// The five capture groups, read in order below, are test name, group name, start
			// index, end index and the target list.
			var match = Regex.Match(context.Value, @"(.+)\s+group\s+(.+)\s+digits\s+(\d+)\s+to\s+(\d+)\s+targeting\s+(.+)");
			if (!match.Success)
			{
				return IgnoredBlockStatement.Error(this, $"Pattern doesn't match '{match}'", context);
			}

			var groupsIdx = 1;

			var testName = match.Groups[groupsIdx++].Value.Trim();

			var groupName = match.Groups[groupsIdx++].Value.Trim();

			var fromStr = match.Groups[groupsIdx++].Value;
			if (!int.TryParse(fromStr, out var from))
			{
				return IgnoredBlockStatement.Error(this, $"Failed to parse start index: {fromStr}", context);
			}

			if (from < 0 || from > 31)
			{
				return IgnoredBlockStatement.Error(this, $"Start index {fromStr} is out of bounds [0,31]", context);
			}

			var toStr = match.Groups[groupsIdx++].Value;
			if (!int.TryParse(toStr, out var to))
			{
				return IgnoredBlockStatement.Error(this, $"Failed to parse end index", context);
			}

			// Both indices lie in 0..31 and from must not exceed to, so a range always covers at
			// least one character.
			if (to < 0 || to > 31 || from > to)
			{
				return IgnoredBlockStatement.Error(this, $"End index {toStr} is out of bounds [{from}, 31]", context);
			}

			// List of targets joined by ','
			var targets = match.Groups[groupsIdx++].Value;

			// Each target must be exactly as long as the inclusive range: digits 30 to 31 give
			// length 2, so 'a' or 'abc' are warned about and skipped, and duplicates collapse in
			// the set.
			var length = to - from + 1;
			var validatedTargets = new HashSet<string>();
			foreach (var target in targets.SplitTrim(',', true))
			{
				if (target.Length != length)
				{
					context.Warning(this, $"Target '{target}' doesn't match expected size of {length}, ignore");
					continue;
				}

				if (target.Any(c => !ValidTargets.Contains(c)))
				{
					context.Warning(this, $"Target '{target}' contains invalid symbols, ignore");
					continue;
				}

				validatedTargets.Add(target);
			}

			if (!validatedTargets.Any())
			{
				return IgnoredBlockStatement.Error(this, "No valid targets detected", context);
			}

			return new ABTestBlockStatement(testName, groupName, from, to, validatedTargets, context);
		}
	}
}

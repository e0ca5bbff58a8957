/*
 * Parses a TimeRange config statement into an unlock range. The resulting statement passes only
 * when the player's current time lies inside that range. A parse failure yields a faulted
 * statement rather than an exception.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements
{
	/// <summary>
	/// Allows to disable condition blocks by "by date" via statement "TimeRange" (TimeRangeEnd)
	/// </summary>
	public class TimeRangeBlockStatementParser : SegmentFilterBlockStatementParser
	{
		public TimeRangeBlockStatementParser()
			: base("TimeRange", "TimeRangeEnd")
		{
		}

		protected override BlockStatement ParseInternal(ParserContext context)
		{
			var result = context.CommonValueParser.ParseValue<UnlockRange>(context.Value);
			if (result.Failure != null)
			{
				return result.ToFaultedBlockStatement(this, context);
			}

			return new TimeRangeBlockStatement(result.Result, context);
		}
	}

	public class TimeRangeBlockStatement : SegmentFilterBlockStatement
	{
		public readonly UnlockRange UnlockRange;

		public TimeRangeBlockStatement(UnlockRange unlockRange, ParserContext context) : base(context)
		{
			UnlockRange = unlockRange;
		}

		protected override bool CheckInternal(PlayerParameters parameters)
		{
			// Both ends are inclusive, so a block is still on at exactly its End time.
			return parameters.Now >= UnlockRange.Begin && parameters.Now <= UnlockRange.End;
		}

		public override string ToDebugString()
		{
			return GetDebugStringPrefix() + $"TimeRange({UnlockRange})";
		}
	}
}

/*
 * Parses an IsInfiniteBoostActiveFilter block whose value must name a BoosterType member.
 * Enum.TryParse here is case-sensitive and also accepts numeric values. Any other value gives an
 * ignored error statement.
 */
using System;
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class IsInfiniteBoosterActiveBlockStatementParser : SegmentFilterBlockStatementParser {
        public IsInfiniteBoosterActiveBlockStatementParser() : base("IsInfiniteBoostActiveFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!Enum.TryParse(context.Value, out BoosterType booster)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse BoosterType", context);
            }

            return new IsInfiniteBoosterActiveBlockStatement(booster, context);
        }
    }
}

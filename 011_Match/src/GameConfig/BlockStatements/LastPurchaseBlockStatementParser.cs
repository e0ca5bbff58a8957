/*
 * Parses a LastPurchaseFilter block, closed by FilterEnd, into an IntRange of days whose right
 * bound may be omitted. An unparsable value yields an ignored error statement.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class LastPurchaseBlockStatementParser : SegmentFilterBlockStatementParser {
        public LastPurchaseBlockStatementParser() : base("LastPurchaseFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var days)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }

            return new LastPurchaseBlockStatement(days, context);
        }
    }
}

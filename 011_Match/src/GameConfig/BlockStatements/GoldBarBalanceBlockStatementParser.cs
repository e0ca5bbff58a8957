/*
 * Parses a GoldBarBalanceFilter block, closed by FilterEnd, into an IntRange whose right bound may
 * be omitted. An unparsable value yields an ignored error statement.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class GoldBarBalanceBlockStatementParser : SegmentFilterBlockStatementParser {
        public GoldBarBalanceBlockStatementParser() : base("GoldBarBalanceFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var goldBars)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }

            return new GoldBarBalanceBlockStatement(goldBars, context);
        }
    }
}

/*
 * Parses a CoinBalanceFilter block, closed by FilterEnd, into an IntRange whose right bound may be
 * omitted. An unparsable value yields an ignored error statement.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class CoinBalanceBlockStatementParser : SegmentFilterBlockStatementParser {
        public CoinBalanceBlockStatementParser() : base("CoinBalanceFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var coins)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }

            return new CoinBalanceBlockStatement(coins, context);
        }
    }
}

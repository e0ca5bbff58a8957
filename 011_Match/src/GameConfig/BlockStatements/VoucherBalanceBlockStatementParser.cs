/*
 * Parses a VoucherBalanceFilter block, closed by FilterEnd, into an IntRange whose right bound may
 * be omitted. An unparsable value yields an ignored error statement.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class VoucherBalanceBlockStatementParser : SegmentFilterBlockStatementParser {
        public VoucherBalanceBlockStatementParser() : base("VoucherBalanceFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var vouchers)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }

            return new VoucherBalanceBlockStatement(vouchers, context);
        }
    }
}

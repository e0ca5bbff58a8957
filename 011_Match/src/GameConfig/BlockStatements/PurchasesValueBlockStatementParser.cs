/*
 * Parses a PurchasesValueFilter block, closed by FilterEnd, into an IntRange whose right bound may
 * be omitted. An unparsable value yields an ignored error statement instead of a filter.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class PurchasesValueBlockStatementParser : SegmentFilterBlockStatementParser {
        public PurchasesValueBlockStatementParser() : base("PurchasesValueFilter", "FilterEnd") { }
        
        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var purchasesValue)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }
            
            return new PurchasesValueBlockStatement(purchasesValue, context);
        }
    }
}

/*
 * Parses an AOVFilter block, closed by FilterEnd, into an IntRange whose right bound may be
 * omitted. An unparsable value becomes an ignored statement carrying an error, not a filter.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class AOVBlockStatementParser : SegmentFilterBlockStatementParser {
        public AOVBlockStatementParser() : base("AOVFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var aovValue)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }

            return new AOVBlockStatement(aovValue, context);
        }
    }
}

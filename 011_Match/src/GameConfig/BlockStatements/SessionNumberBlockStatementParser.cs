/*
 * Parses a SessionNumberFilter block, closed by FilterEnd, into an IntRange whose right bound may
 * be omitted. An unparsable value yields an ignored error statement.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class SessionNumberBlockStatementParser : SegmentFilterBlockStatementParser {
        public SessionNumberBlockStatementParser() : base("SessionNumberFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var sessionNumber)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }

            return new SessionNumberBlockStatement(sessionNumber, context);
        }
    }
}

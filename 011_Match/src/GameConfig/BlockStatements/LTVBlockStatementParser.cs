using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    /// <summary>
    /// Parses an LTVFilter block, closed by FilterEnd, into an IntRange whose right bound may be
    /// omitted. An unparsable value yields an ignored error statement.
    /// </summary>
    public class LTVBlockStatementParser : SegmentFilterBlockStatementParser {
        public LTVBlockStatementParser() : base("LTVFilter", "FilterEnd") { }
        
        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var ltvValue)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }
            
            return new LTVBlockStatement(ltvValue, context);
        }
    }
}

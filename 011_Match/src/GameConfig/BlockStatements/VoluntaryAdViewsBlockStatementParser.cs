/*
 * Parses a "views, days" pair for a VoluntaryAdViewsFilter block, which closes with
 * VoluntaryAdViewsEnd rather than FilterEnd. Both tokens must parse as integers, or an ignored
 * error statement is returned. The range of views is not checked.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class VoluntaryAdViewsBlockStatementParser : SegmentFilterBlockStatementParser {
        public VoluntaryAdViewsBlockStatementParser() : base("VoluntaryAdViewsFilter", "VoluntaryAdViewsEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            // SplitTrim is called with true here, unlike the city filter, but exactly two tokens
            // must still result.
            var tokens = context.Value.SplitTrim(',', true);

            if (tokens.Length != 2) {
                return IgnoredBlockStatement.Error(this, $"Expected 2 tokens instead of {tokens.Length}", context);
            }

            if (!int.TryParse(tokens[0], out var views)) {
                return IgnoredBlockStatement.Error(this, $"Failed to parse int views from '{tokens[0]}'", context);
            }

            if (!int.TryParse(tokens[1], out var days)) {
                return IgnoredBlockStatement.Error(this, $"Failed to parse int days from '{tokens[1]}'", context);
            }

            if (days > 28) {
                context.Warning(this, $"Days should be more than 28 days but {days} given: 28 will be used instead");
            }

            return new VoluntaryAdViewsBlockStatement(views, days, context);
        }
    }
}

/*
 * Parses a FirstPurchaseFilter block into an IntRange of days and builds a filter on how long ago
 * the player's first purchase happened. A parse failure becomes an ignored error statement.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class FirstPurchaseBlockStatementParser : SegmentFilterBlockStatementParser {
        public FirstPurchaseBlockStatementParser() : base("FirstPurchaseFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            if (!IntRange.TryParseWithOptionalRightBound(context.Value, out var days)) {
                return IgnoredBlockStatement.Error(this, "Failed to parse IntRange", context);
            }

            return new FirstPurchaseBlockStatement(days, context);
        }
    }
    
    public class FirstPurchaseBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange Days;

        public FirstPurchaseBlockStatement(IntRange days, ParserContext context) : base(context) {
            Days = days;
        }

        protected override bool CheckInternal(PlayerParameters parameters) {
            // Non-payers never match. For payers, the elapsed time is fractional TotalDays from
            // FirstPurchaseTime to parameters.Now; 60 hours gives 2.5, and that value goes to
            // InRange.
            return parameters.Progress.IsPayer() && Days.InRange((parameters.Now - parameters.Progress.FirstPurchaseTime).TotalDays);
        }

        public override string ToDebugString() {
            var debugString = $"{GetDebugStringPrefix()}FirstPurchaseFilter: {Days} | ";

            // The debug text uses the global The.Progress and the TimeServer clock, not the
            // parameters that CheckInternal receives.
            if (The.Progress.IsPayer()) {
                debugString += $"({(TimeServer.GetTime(false) - The.Progress.FirstPurchaseTime).TotalDays}, {The.Progress.FirstPurchaseTime})";
            } else {
                debugString += $"(NON PAYER)";
            }

            return debugString;
        }
    }
}

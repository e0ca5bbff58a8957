/*
 * Filter on the days since the player's most recent purchase; players who have never paid never
 * match. The debug text reports the elapsed days from the TimeServer clock, or NON PAYER.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class LastPurchaseBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange Days;

        public LastPurchaseBlockStatement(IntRange days, ParserContext context) : base(context) {
            Days = days;
        }

        protected override bool CheckInternal(PlayerParameters parameters) {
            // TotalDays is fractional; 36 hours since the last purchase gives 1.5, which is then
            // tested against the range.
            return parameters.Progress.IsPayer() && Days.InRange((parameters.Now - parameters.Progress.LastPurchaseTime).TotalDays);
        }

        public override string ToDebugString() {
            var debugString = $"{GetDebugStringPrefix()}LastPurchaseFilter: {Days} | ";

            if (The.Progress.IsPayer()) {
                debugString += $"({(TimeServer.GetTime(false) - The.Progress.LastPurchaseTime).TotalDays}, {The.Progress.LastPurchaseTime})";
            } else {
                debugString += $"(NON PAYER)";
            }

            return debugString;
        }
    }
}

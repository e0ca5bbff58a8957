/*
 * Segment filter that passes when Tickets in BuildYourIslandProgress.EconomyProgress lies within
 * the configured GoldBars range.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class GoldBarBalanceBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange GoldBars;

        public GoldBarBalanceBlockStatement(IntRange goldBars, ParserContext context) : base(context) {
            GoldBars = goldBars;
        }

        protected override bool CheckInternal(PlayerParameters parameters) {
            return GoldBars.InRange(parameters.Progress.BuildYourIslandProgress.EconomyProgress.Tickets);
        }
    }
}

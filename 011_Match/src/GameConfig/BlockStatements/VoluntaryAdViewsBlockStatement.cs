/*
 * Filter that passes when VoluntaryAdViewsTracker.CountFor(days) is at least views; with views 3,
 * a count of 3 or more passes.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class VoluntaryAdViewsBlockStatement : SegmentFilterBlockStatement {
        private readonly int views;
        private readonly int days;

        public VoluntaryAdViewsBlockStatement(int views, int days, ParserContext context) : base(context) {
            this.views = views;
            this.days = days;
        }

        protected override bool CheckInternal(PlayerParameters parameters) {
            return parameters.VoluntaryAdViewsTracker.CountFor(days) >= views;
        }
    }
}

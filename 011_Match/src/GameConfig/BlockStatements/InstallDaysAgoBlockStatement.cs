/*
 * Segment filter that passes when Progress.DaysSinceInstall, evaluated at parameters.Now, falls
 * inside the configured Days range.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class InstallDaysAgoBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange Days;

        public InstallDaysAgoBlockStatement(IntRange days, ParserContext context) : base(context) {
            Days = days;
        }

        protected override bool CheckInternal(PlayerParameters parameters) {
            return Days.InRange(parameters.Progress.DaysSinceInstall(parameters.Now));
        }
    }
}

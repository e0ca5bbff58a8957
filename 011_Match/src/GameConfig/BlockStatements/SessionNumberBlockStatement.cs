/*
 * Segment filter that passes when the session number in Progress.SessionProgress lies within the
 * configured SessionNumber range.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class SessionNumberBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange SessionNumber;
        
        public SessionNumberBlockStatement(IntRange sessionNumber, ParserContext context) : base(context) {
            SessionNumber = sessionNumber;
        }

        protected override bool CheckInternal(PlayerParameters parameters) {
            return SessionNumber.InRange(parameters.Progress.SessionProgress.SessionNumber);
        }
    }
}

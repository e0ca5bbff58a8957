/*
 * Segment filter that passes when the player's lives count in Progress lies within the configured
 * Lives range.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class LivesBalanceBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange Lives;

        public LivesBalanceBlockStatement(IntRange lives, ParserContext context) : base(context) {
            Lives = lives;
        }

        protected override bool CheckInternal(PlayerParameters parameters) {
            return Lives.InRange(parameters.Progress.Lives);
        }
    }
}

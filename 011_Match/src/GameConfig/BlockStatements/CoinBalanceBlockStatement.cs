/*
 * Segment filter that passes when the player's gold balance in Progress lies within the configured
 * Coins range.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class CoinBalanceBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange Coins;

        public CoinBalanceBlockStatement(IntRange coins, ParserContext context) : base(context) {
            Coins = coins;
        }

        protected override bool CheckInternal(PlayerParameters parameters) {
            return Coins.InRange(parameters.Progress.Gold);
        }
    }
}

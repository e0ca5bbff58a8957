/*
 * Segment filter that passes when the player's average purchase value from PurchasesProgress lies
 * inside the configured integer range.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class AOVBlockStatement : SegmentFilterBlockStatement {
        public AOVBlockStatement(IntRange aovValue, ParserContext context) : base(context) {
            AovValue = aovValue;
        }

        public readonly IntRange AovValue;
        protected override bool CheckInternal(PlayerParameters parameters) {
            return AovValue.InRange(parameters.Progress.PurchasesProgress.PurchasesValueAverage);
        }   
    }
}

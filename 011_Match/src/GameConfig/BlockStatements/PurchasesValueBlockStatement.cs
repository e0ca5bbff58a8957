/*
 * Segment filter that passes when PurchasesValueForLastMonth, taken from the player parameters,
 * lies within the configured PurchasesValue range.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class PurchasesValueBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange PurchasesValue;

        public PurchasesValueBlockStatement(IntRange purchasesValue, ParserContext context) : base(context) {
            PurchasesValue = purchasesValue;
        }
        
        protected override bool CheckInternal(PlayerParameters parameters) {
            return PurchasesValue.InRange(parameters.PurchasesValueForLastMonth);
        }   
    }
}

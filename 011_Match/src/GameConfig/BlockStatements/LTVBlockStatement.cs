using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    /// <summary>
    /// Segment filter that passes when the player's total purchase value in PurchasesProgress lies
    /// within the configured LtvValue range.
    /// </summary>
    public class LTVBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange LtvValue;

        public LTVBlockStatement(IntRange ltvValue, ParserContext context) : base(context) {
            LtvValue = ltvValue;
        }
        
        protected override bool CheckInternal(PlayerParameters parameters) {
            return LtvValue.InRange(parameters.Progress.PurchasesProgress.PurchasesValueTotal);
        }   
    }
}

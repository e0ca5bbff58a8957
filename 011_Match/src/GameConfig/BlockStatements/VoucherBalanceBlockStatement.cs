/*
 * Segment filter that passes when the player's voucher count in Progress lies within the
 * configured Vouchers range.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements {
    public class VoucherBalanceBlockStatement : SegmentFilterBlockStatement {
        public readonly IntRange Vouchers;

        public VoucherBalanceBlockStatement(IntRange vouchers, ParserContext context) : base(context) {
            Vouchers = vouchers;
        }

        protected override bool CheckInternal(PlayerParameters parameters) {
            return Vouchers.InRange(parameters.Progress.Vouchers);
        }
    }
}

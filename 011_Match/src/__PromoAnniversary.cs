/*
 * Shows an anniversary gift dialog for the given gift type. It sets the title and body text, and
 * picks the claim text, box size and reward icon by type. It wires a two-step flow: the claim
 * button plays the "Claim" animation, and a separate OK button then closes with claimed set to
 * true. The back button closes with false, and the handler runs at most once.
 */
using Lime;

namespace Match
{
    public class __PromoAnniversary : Dialog
    {
        public delegate void CloseHandler(bool claimed);
        private CloseHandler onClose;
        private bool closing;

        public __PromoAnniversary(__AnniversaryGiftType type, CloseHandler onClose)
            : base("Shell/EventGift", "Show", Layer.Dialog, true, City.Sydney, false, DataTracking.PurchaseLocation.None)
        {
            this.onClose = onClose;

            new Sam(Root["Sam"]).Apply(Sam.Skin.Auto);

            var title = (IText)Root["CityName"];
            title.OverflowMode = TextOverflowMode.Minify;
            title.Text = "[11919]3rd Birthday Celebration!";

            var text = (IText)Root["Text"];
            text.OverflowMode = TextOverflowMode.Minify;
            text.Text = "[11920]Please accept this gift on behalf of the Gummy Drop team!";

            var claimText = (IText)Root["ClaimedText"];
            claimText.OverflowMode = TextOverflowMode.Minify;
            // Each known type gets its own claim text. PassportBadge4Years varies by whether the
            // anniversary passport badge is already held, and any other value shows a fallback
            // text.
            switch (type)
            {
	            case __AnniversaryGiftType.Vouchers:
		            claimText.Text = "[11921]Use these travel vouchers to PERMANENTLY unlock any Gummy city in the world!";
		            break;
	            case __AnniversaryGiftType.PassportBadge:
		            claimText.Text = "[11922]You’re a World Leader!" + 
		                             "You’ve unlocked a permanent VIP badge for your passport for you and all your friends to see!";
		            break;
	            case __AnniversaryGiftType.PassportBadge4Years:
		            var has3YearBadge = The.Progress.AnniversaryPassportBadge;
		            claimText.Text = has3YearBadge
			            ? "Promo anniversary 4 year passport badge claim text (user has 3yr badge)"
			            : "Promo anniversary 4 year passport badge claim text (user has no badge)";
		            break;
	            default:
		            claimText.Text = "Undefined Gift Type";
		            break;
            }
            
            
            var passportBadge = __AnniversaryGiftType.PassportBadge4Years == type ||
                                       __AnniversaryGiftType.PassportBadge == type;

            // Box size: Vouchers is "Medium", either passport badge is "Super", and anything else
            // is "Small".
            Root["BoxGroup"].RunAnimation(__AnniversaryGiftType.Vouchers == type ? "Medium" :
                passportBadge ? "Super" : "Small");
            var reward = Root["Reward01/RewardTemplate"];

            if (passportBadge)
            {
                reward.RunAnimation("Passport");
            }
            else if (type == __AnniversaryGiftType.Vouchers)
            {
                reward.RunAnimation("TravelVouchers");
                // The voucher amount shown comes from config.
                reward["Value"].Text = The.Config.AnniversaryVouchersGiftValue.Localize("N0");
            }
            else
            {
                // Other types hide the reward icon.
                reward.Visible = false;
            }
            ((IText)reward["Value"]).OverflowMode = TextOverflowMode.Minify;
            
            ((IText)Root["CaptionGroup/Text"]).OverflowMode = TextOverflowMode.Minify;

            Root["BtnClaimGroup/BtnOk"].Clicked = () =>
            {
                // Hit testing is turned off so the claim button cannot restart the claim
                // animation.
                Root["BtnClaimGroup/BtnOk"].HitTestMethod = HitTestMethod.Skip;
                Root["Dialog"].RunAnimation("Claim");
            };

            Root["BtnOkGroup/BtnOk"].Clicked = () =>
            {
                Close(true);
            };
        }

        public void Close(bool claimed)
        {
            // The closing guard keeps repeated clicks or a late back press from invoking onClose
            // again.
            if (closing) return;

            onClose?.Invoke(claimed);

            closing = true;
            Close();
        }

        protected override bool HandleAndroidBackButton()
        {
            Close(false);

            return true;
        }
    }
}

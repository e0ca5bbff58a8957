/*
 * Shows an anniversary gift dialog whose texts, box size and reward graphic depend on the gift
 * type. The claim button plays the claim animation, the OK button closes with claimed true, and
 * the Android back button closes with claimed false. The closing flag keeps the close callback
 * from running twice through Close(bool).
 */
using Lime;
using System;

namespace Match
{
	public enum __AnniversaryGiftType
	{
		PassportBadge,
		Vouchers,
		PassportBadge4Years
	}

	public class __PromoAnniversary : Dialog
	{
		public delegate void CloseHandler(bool claimed);

		private CloseHandler onClose;
		private bool closing;


		public __PromoAnniversary(__AnniversaryGiftType type, CloseHandler onClose) : base("Shell/EventGift", "Show", Layer.Dialog, true, City.Sydney)
		{
			this.onClose = onClose;

			new Sam(Root["Sam"]).Apply(Sam.Skin.Auto);

			var title = Root["CityName"];
			title.AsText.OverflowMode = TextOverflowMode.Ellipsis;
			title.AsText.Text = "[11919]3rd Birthday Celebration!";
			var description = Root["Text"];
			description.AsText.OverflowMode = TextOverflowMode.Ellipsis;
			description.AsText.Text = "[11920]Please accept this gift on behalf of the Gummy Drop team!";
			var claimedText = Root["ClaimedText"];
			claimedText.AsText.OverflowMode = TextOverflowMode.Ellipsis;
		
			switch (type) {
				case __AnniversaryGiftType.Vouchers:
					claimedText.AsText.Text = "[11921]Use these travel vouchers to PERMANENTLY unlock any Gummy city in the world!";
					break;
				case __AnniversaryGiftType.PassportBadge:
					claimedText.AsText.Text = "[11922]You’re a World Leader!" +
						"You’ve unlocked a permanent VIP badge for your passport for you and all your friends to see!";
					break;
				case __AnniversaryGiftType.PassportBadge4Years:
					// The four-year text changes depending on whether progress already records the
					// earlier anniversary badge.
					var has3YrBadge = The.Progress.AnniversaryPassportBadge;
					claimedText.AsText.Text = has3YrBadge ? 
						"Promo anniversary 4 year passport badge claim text (user has 3yr badge)"
						: "Promo anniversary 4 year passport badge claim text (user has no badge)";
					break;
				default:
					// Reached only by enum values outside the three declared members.
					claimedText.AsText.Text = "Undefined Gift Type";
					break;
			}

			bool isPassportBadge = type == __AnniversaryGiftType.PassportBadge4Years || type == __AnniversaryGiftType.PassportBadge;

			// Vouchers use the Medium box, either passport badge the Super box, and anything else
			// the Small box.
			Root["BoxGroup"].AsWidget.RunAnimation(type == __AnniversaryGiftType.Vouchers ? "Medium" : isPassportBadge ? "Super" : "Small");
			var rewardWidget = Root["Reward01/RewardTemplate"].AsWidget;
			if (isPassportBadge) {
				rewardWidget.AsWidget.RunAnimation("Passport");
			} else if (type == __AnniversaryGiftType.Vouchers) {
				rewardWidget.AsWidget.RunAnimation("TravelVouchers");
				rewardWidget["Value"].AsText.Text = The.Config.AnniversaryVouchersGiftValue.Localize();
			} else {
				// Types with no reward graphic hide the reward template.
				rewardWidget.Visible = false;
			}

			rewardWidget["Value"].AsText.OverflowMode = TextOverflowMode.Ellipsis;
			Root["CaptionGroup/Text"].AsText.OverflowMode = TextOverflowMode.Ellipsis;

			Root["BtnClaimGroup/BtnOk"].Clicked = () => {
				// Disabling hit testing stops repeated clicks from replaying the claim animation.
				Root["BtnClaimGroup/BtnOk"].HitTestMethod = HitTestMethod.Skip;
				Root["Dialog"].AsWidget.RunAnimation("Claim");
			};

			Root["BtnOkGroup/BtnOk"].Clicked = () => {
				Close(true);
			};
		}

		public void Close(bool claimed)
		{
			// Repeated calls, such as a back press after OK, return here without calling onClose
			// again.
			if (closing) {
				return;
			}
			if (onClose != null) {
				onClose(claimed);
			}
			closing = true;
			Close();
		}
		
		protected override bool HandleAndroidBackButton()
		{
			Close(false);
			// Returning true marks the back press as handled.
			return true;
		}
	}
}

/*
 * Shows an anniversary gift dialog whose texts, box animation and reward icon are chosen by the
 * gift type, and reports to a callback passed in by the caller whether the gift was claimed. The
 * first button only plays the dialog's Claim animation. The second button closes the dialog with
 * claimed set to true, and the Android back button closes it with false. A closing flag makes
 * later Close calls return early.
 */
using System;
using Lime;
using Orange;

namespace Match
{
	public class PromoAnniversary : Dialog
	{
		public delegate void CloseHandler(bool claimed);

		CloseHandler onClose;
		bool closing;

		public PromoAnniversary(AnniversaryGiftType type, CloseHandler onClose) :
			base("Shell/EventGift", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			this.onClose = onClose;

			new Sam(Root["Sam"], false).Apply(Sam.Skin.Auto);

			{
				var t = (IText)Root["CityName"];
				t.OverflowMode = TextOverflowMode.Ellipsis;
				t.Text = "[11919]3rd Birthday Celebration!";
			}

			{
				var t = ((IText)Root["Text"]);
				t.OverflowMode = TextOverflowMode.Ellipsis;
				t.Text = "[11920]Please accept this gift on behalf of the Gummy Drop team!";
			}

			{
				var t = ((IText)Root["ClaimedText"]);
				t.OverflowMode = TextOverflowMode.Ellipsis;

				switch (type)
				{
				case AnniversaryGiftType.Vouchers:
					t.Text = "[11921]Use these travel vouchers to PERMANENTLY unlock any Gummy city in the world!";
					break;
				case AnniversaryGiftType.PassportBadge:
					t.Text = "[11922]You’re a World Leader!You’ve unlocked a permanent VIP badge for your passport for you and all your friends to see!";
					break;
				default:
					t.Text = "Undefined Gift Type";
					break;
				}
			}

			// Vouchers picks Medium, PassportBadge picks Super, and any other type, including
			// Undefined, falls through to Small.
			Root["BoxGroup"].RunAnimation(type == AnniversaryGiftType.PassportBadge ? "Super" :
													  type == AnniversaryGiftType.Vouchers ? "Medium" :
													  "Small");

			var item = Root["Reward01/RewardTemplate"];

			if (type == AnniversaryGiftType.PassportBadge)
			{
				item.RunAnimation("Passport");
			}
			else if (type == AnniversaryGiftType.Vouchers)
			{
				item.RunAnimation("TravelVouchers");
				item["Value"].Text = The.Config.AnniversaryVouchersGiftValue.Localize();
			}
			else
			{
				// An Undefined gift hides the reward item, though its Value text still gets
				// ellipsis mode below.
				item.Visible = false;
			}

			((IText)item["Value"]).OverflowMode = TextOverflowMode.Ellipsis;

			((IText)Root["CaptionGroup/Text"]).OverflowMode = TextOverflowMode.Ellipsis;

			Root["BtnClaimGroup/BtnOk"].Clicked = () =>
			{
				// Transparent hit testing keeps the button from taking repeat clicks while the
				// Claim animation plays.
				Root["BtnClaimGroup/BtnOk"].HitTestMethod = HitTestMethod.Transparent;

				Root["Dialog"].RunAnimation("Claim");
			};

			Root["BtnOkGroup/BtnOk"].Clicked = () => Close(true);
		}

		public void Close(bool claimed)
		{
			if (closing)
			{
				return;
			}

			if (onClose != null)
			{
				onClose(claimed);
			}

			// A later call, such as the back button after OK, now stops at the check above.
			closing = true;

			Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			// Pressing back counts as not claiming, and returning true marks the press as handled.
			Close(false);

			return true;
		}
	}

	public enum AnniversaryGiftType
	{
		Undefined = 0,
		Vouchers = 1,
		PassportBadge = 2
	}
}

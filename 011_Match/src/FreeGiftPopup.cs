/*
 * Dialog that either shows a free gift reward or just an invite-friends prompt. OK starts the
 * social invite request; only that request's callback sets FriendsInvited and closes the popup, so
 * callers read FriendsInvited after the popup disappears.
 */
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class FreeGiftPopup : Dialog
	{
		private bool locked;
		public bool FriendsInvited { get; private set; }

		public FreeGiftPopup(ChestBonus reward) :
			base("Shell/FreeGiftPopup", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			((IText)Root["Title"]).OverflowMode = TextOverflowMode.Minify;
			((IText)Root["BtnOk/ButtonCaption"]).OverflowMode = TextOverflowMode.Minify;
			// A null reward selects the plain invite variant and leaves the reward template unset.
			if (reward != null)
			{
				SetupRewardTemplate(Root["RewardTemplate"], reward.Type, reward.Amount);
				Root["Dialog"].RunAnimation("FreeGift", null);
			}
			else
			{
				Root["Dialog"].RunAnimation("InviteFriends", null);
			}

			Root["BtnCancel"].Clicked = () =>
			{
				if (!locked)
				{
					Close();
				}
			};
			Root["BtnOk"].Clicked = () =>
			{
				if (!locked)
				{
					Root.Tasks.Add(InviteFriendsTask());
				}
			};
		}

		IEnumerator<object> InviteFriendsTask()
		{
			new TaskResult<bool>();
			yield return The.SocialManager.InviteFriendsViaRequest(() =>
			{
				FriendsInvited = true;
				Close();
			});
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		/// <summary>
		/// Currency-like types play an animation named after the enum and write to "Value".
		/// Vouchers use "TravelVouchers". Lives and all remaining types (treated as boosters)
		/// choose a single or plural animation by amount and write to "Counter"; boosters also pick
		/// their icon by type name.
		/// </summary>
		static void SetupRewardTemplate(Widget widget, ChestBonusType type, int amount)
		{
			switch (type) {
			case ChestBonusType.Coins:
			case ChestBonusType.GreenGems:
			case ChestBonusType.Tech:
			case ChestBonusType.Science:
			case ChestBonusType.Art:
				widget.RunAnimation((type.ToString()));
				widget["Value"].Text = amount.Localize();
				break;
			case ChestBonusType.Vouchers:
				widget.RunAnimation(("TravelVouchers"));
				widget["Value"].Text = amount.Localize();
				break;
			case ChestBonusType.Lives:
				if(amount == 1)
				{
					widget.RunAnimation(("SingleLife"));
				}
				else
				{
					widget.RunAnimation(("Lives"));
				}
				widget["Counter"].Text = amount.Localize();
				break;
			default:
				if(amount == 1)
				{
					widget.RunAnimation(("SingleBooster"));
				}
				else
				{
					widget.RunAnimation(("Booster"));
				}
				widget["BoosterType"].RunAnimation(type.ToString());
				widget["Counter"].Text = amount.Localize();
				break;
			}
		}
	}
}

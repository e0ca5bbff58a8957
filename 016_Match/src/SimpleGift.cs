/*
 * A gift dialog that shows a title, body text and one chest reward, and lets the player claim the
 * reward and then dismiss the dialog. Setting Reward fills the reward template, and setting
 * BoxType plays the box animation named after the enum value. The Claim and OK handlers each set a
 * flag that is never reset, so repeated taps fire OnClaim and OnClosed at most once.
 */
using System;
using Lime;
using Match.RewardDialogs;

namespace Match {
	public class SimpleGift: Dialog
	{
		IText cityName;
		IText claimedText;
		IText text;
		Widget rewardWidget;
		Button btnOk;
		Button btnClaim;

		ChestBonus reward;
		bool closing;
		bool claimed;
		RewardDialog.BoxType boxType;
		public string Title {
			get { return cityName.Text; }
			set { cityName.Text = value; }
		}

		public string Text {
			get { return text.Text; }
			set { text.Text = value; }
		}

		public string TextAfterClaim {
			get { return claimedText.Text; }
			set { claimedText.Text = value; }
		}

		public ChestBonus Reward {
			get { return reward; }
			set {
				reward = value;
				RewardDialog.SetupRewardTemplate (rewardWidget, value);
			}
		}

		public RewardDialog.BoxType BoxType {
			get { return boxType; }
			set {
				boxType = value;
				Root["BoxGroup"].RunAnimation (value.ToString());
			}
		}

		public Action OnClaim { get; set; }
		public Action OnClosed { get; set; }

		public SimpleGift () : base ("Shell/EventGift", "Show", Layer.Alert)
		{
			InitWidgets ();
			// The field is stored directly, so no box animation plays here; only the BoxType
			// setter runs it.
			boxType = RewardDialog.BoxType.Small;
			btnClaim.Clicked = () => {
				if (!claimed) {
					claimed = true;
					Root ["Dialog"].RunAnimation ("Claim");
					OnClaim.SafeInvoke ();
				}
			};
			btnOk.Clicked = () => {
				if (!closing) {
					closing = true;
					Close ();
					OnClosed.SafeInvoke ();
				}
			};
			Sam.Clip (Root);
			Sam.ApplySkin (Root, Sam.Skin.Auto, Sam.Animation.Static);
		}

		/// <summary>
		/// The Ellipsis setup below dereferences every text lookup, so each path must name a text
		/// widget that exists in the scene.
		/// </summary>
		void InitWidgets ()
		{
			cityName = Root ["CityName"] as IText;
			claimedText = Root ["ClaimedText"] as IText;
			text = Root ["Text"] as IText;
			rewardWidget = Root ["Reward01/RewardTemplate"];
			btnOk = Root ["BtnOkGroup/BtnOk"] as Button;
			btnClaim = Root ["BtnClaimGroup/BtnOk"] as Button;
			cityName.OverflowMode = TextOverflowMode.Ellipsis;
			claimedText.OverflowMode = TextOverflowMode.Ellipsis;
			text.OverflowMode = TextOverflowMode.Ellipsis;
			((IText)(object)rewardWidget ["Value"]).OverflowMode = TextOverflowMode.Ellipsis;
		}
	}

}

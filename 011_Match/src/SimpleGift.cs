/*
 * Gift dialog with a title, body text, after-claim text, a reward template and two buttons. The
 * claim button plays the claim animation and runs OnClaim once. The OK button closes the dialog
 * and then runs OnClosed once.
 */
using System;
using RainbowDash;
using Lime;
using BoxType = Match.RewardDialogs.RewardDialog.BoxType;

namespace Match
{
	public class SimpleGift : Dialog
	{
		private Lime.IText cityName;
		private Lime.IText claimedText;
		private Lime.IText text;
		private Lime.Widget rewardWidget;
		private Lime.Button btnOk;
		private Lime.Button btnClaim;

		private ChestBonus reward;
		private bool closing;
		private bool claimed;

		private RewardDialogs.RewardDialog.BoxType boxType;

		/// <summary>
		/// These properties read and write the widgets directly, so they rely on InitWidgets having
		/// run, which the constructor does first.
		/// </summary>
		public string Title { get { return cityName.Text; } set { cityName.Text = value; } }
		public string Text { get { return text.Text; } set { text.Text = value; } }
		public string TextAfterClaim { get { return claimedText.Text; } set { claimedText.Text = value; } }
		public ChestBonus Reward { get { return reward; } set { reward = value; RewardDialogs.RewardDialog.SetupRewardTemplate(rewardWidget, value); } }
		/// <summary>
		/// Setting BoxType plays the box animation named after the value; the constructor assigns
		/// the field directly, so the default Small starts no animation.
		/// </summary>
		public RewardDialogs.RewardDialog.BoxType BoxType { get { return boxType; } set { boxType = value; Root["BoxGroup"].RunAnimation(value.ToString()); } }

		public Action OnClaim { get; set; }
		public Action OnClosed { get; set; }

		public SimpleGift() : base("Shell/EventGift", "Show", Layer.Alert)
		{
			InitWidgets();
			boxType = RewardDialogs.RewardDialog.BoxType.Small;
			btnClaim.Clicked = () =>
			{
				if (!claimed)
				{
					// The claimed flag makes further presses do nothing, so OnClaim runs at most
					// once.
					claimed = true;
					Root["Dialog"].RunAnimation("Claim");
					OnClaim.SafeInvoke();
				}
			};
			btnOk.Clicked = () =>
			{
				if (!closing)
				{
					closing = true;
					Close();
					OnClosed.SafeInvoke();
				}
			};
		}

		private void InitWidgets()
		{
			cityName = Root["CityName"] as Lime.IText;
			claimedText = Root["ClaimedText"] as Lime.IText;
			text = Root["Text"] as Lime.IText;
			rewardWidget = Root["Reward01/RewardTemplate"];
			btnOk = Root["BtnOkGroup/BtnOk"] as Lime.Button;
			btnClaim = Root["BtnClaimGroup/BtnOk"] as Lime.Button;

			cityName.OverflowMode = TextOverflowMode.Ellipsis;
			claimedText.OverflowMode = TextOverflowMode.Ellipsis;
			text.OverflowMode = TextOverflowMode.Ellipsis;
			rewardWidget["Value"].As<IText>().OverflowMode = TextOverflowMode.Ellipsis;
		}
	}
}

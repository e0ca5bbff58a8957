/*
 * Decides whether the gift promo popup may appear and, when shown, grants the first configured
 * promo prize through a SimpleGift dialog. ShouldShow checks guardians, the configured time range,
 * the last claim date and whether the prize can be generated; ShowTask records the claim and
 * applies the reward.
 */
using System;
using System.Collections.Generic;
using RainbowDash;
using Lime;
using Yuzu;

namespace Match
{
	public class GiftPromoPopup : Popup
	{
		Action onClaim;

		public GiftPromoPopup(Action onClaim)
		{
			this.onClaim = onClaim;
		}

		public override PopupProgress GetPopupProgress()
		{
			return The.Progress.CommonPopupsProgress.GiftPopupProgress;
		}

		public override bool ShouldShow(bool promoConfigEnabled, DateTime now, bool ignoreGuardians)
		{
			if (!CheckGuardians(promoConfigEnabled, now, ignoreGuardians))
				return false;
			if (The.Progress.ShouldSuppressPassports() || !The.Config.GiftPromoTimeRange.IsEffective(now))
				return false;
			// A claim dated inside the current effective range means the gift was already given in
			// this window, so the popup appears at most once per window.
			if (The.Config.GiftPromoTimeRange.IsEffective(The.Progress.GiftClaimLastDate))
				return false;

			var prizes = The.Config.GiftPromoPrizes ?? new List<ChestBonusConfig>();
			if (prizes.Count == 0)
			{
				Logger.Debug("Gift promo is set without reward!");
				return false;
			}
			// ShowTask generates this same first prize again, so a prize that cannot be generated
			// here blocks the popup.
			if (prizes[0].TryGenerateBonus(true) == null)
			{
				Logger.Debug($"Gift promo is set but trying to give reward that is not available ({prizes[0].Type})");
				return false;
			}
			return true;
		}

		public override IEnumerator<object> ShowTask()
		{
			var reward = (The.Config.GiftPromoPrizes ?? new List<ChestBonusConfig>())[0].TryGenerateBonus(true);
			var i = new SimpleGift
			{
				BoxType = RewardDialogs.RewardDialog.BoxType.Prize,
				Title = "[12971]Gift Promo Title",
				Text = "[12972]Gift Promo Text",
				TextAfterClaim = "[12973]Gift Promo Text After Claim",
				Reward = reward,
				OnClaim = onClaim
			};
			// The date and reward are stored before waiting on the dialog, so the prize counts as
			// given even if the claim button is never pressed; onClaim runs only from that button.
			The.Progress.GiftClaimLastDate = TimeServer.GetTime();
			reward.Apply(The.Progress);
			yield return i.WaitForDisappear();
		}
	}
}

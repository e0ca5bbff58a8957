/*
 * Promo dialog that builds its reward list from the configured promo bundle at each entry's
 * minimum amount. It fills as many "Reward0N" slots as the scene has. OK applies the rewards,
 * marks the promo claimed, adds a universal ticket and saves; the red X closes without applying
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match.RewardDialogs
{
	class VacationTicketReward : RewardDialog
    {
		public bool IsAccepted;
		public static bool IsShownInThisSession;
		/// <summary>
		/// Static and overwritten by each new instance; BtnOk_Clicked applies whatever list was
		/// built last.
		/// </summary>
		static List<ChestBonus> rewards;

		public static bool CanBeShown {
			get {
				// Always false, whatever the progress or config.
				return false;
            }
		}

        public VacationTicketReward()
            : base(@"Shell/VacationTicketReward.Sam", city: City.Sydney) {
		Sam.Clip(Root);
		Sam.ApplySkin(Root);

			Root["Dialog/Dialog"].RunAnimation("Start");

			IsShownInThisSession = true;
			rewards = The.Config.ChooseYourCityPromoBundle
				.Select(config => new ChestBonus {
					Amount = config.MinAmount,
					Type = config.Type
				})
				.ToList();
			for (int i = 0; i < rewards.Count; i++) {
				var bonus = rewards [i];
				// Stops at the first missing slot. For example, with 4 rewards and only Reward01
				// to Reward03 in the scene, the fourth is not shown, yet OK still applies it.
				var rewardTemplate = Root.TryFindNode("Reward0" + (i + 1))?.AsWidget;
				if (rewardTemplate == null)
					break;
				SetupRewardTemplate(rewardTemplate["RewardTemplate"], bonus);
			}

			Root["BtnOk"].Clicked = BtnOk_Clicked;
			Root["BtnXRed"].Clicked = Close;
		}

		void BtnOk_Clicked() {
			foreach (var reward in rewards)
				reward.Apply(The.Progress);
			The.Progress.IsSevenDayPromoClaimed = true;
			The.Progress.UniversalTicketCount++;
			The.Progress.UniversalTicketKept = false;
			// Saved once, after all progress changes are made.
			The.ApplicationData.Save();
			IsAccepted = true;

			Close();
		}

	}
}

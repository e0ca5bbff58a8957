/*
 * Offers the choose-your-city promo bundle, built from config at minimum amounts and shown in
 * slots Reward01 onward. Accepting applies every bonus, marks the promo claimed, adds a universal
 * ticket and saves. The red X closes without granting anything and leaves IsAccepted false.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Orange;
using RainbowDash;
using TravelMatch.Modals;
using Match.ScreensAndDialogs.World;

namespace Match.RewardDialogs
{
	class VacationTicketReward : RewardDialog
	{
		public static bool IsShownInThisSession;

		public bool IsAccepted;
		public static bool CanBeShown => false;

		/// <summary>
		/// Because this field is static, building a new dialog replaces the list that an earlier
		/// instance's OK button applies.
		/// </summary>
		static List<ChestBonus> rewards;

		public VacationTicketReward() : base("Shell/VacationTicketReward.Sam.scene", "Show", true, City.Sydney)
		{
			Sam.Clip(Root);
			Sam.ApplySkin(Root, Sam.Skin.Auto, Sam.Animation.Static);
			Root["Dialog/Dialog"].RunAnimation("Start");

			IsShownInThisSession = true;

			rewards = The.Config.ChooseYourCityPromoBundle.Select(config => new ChestBonus
			{
				Amount = config.MinAmount,
				Type = config.Type
			}).ToList();

			for (int i = 0; i < rewards.Count; i++)
			{
				var bonus = rewards[i];
				var node = Root.TryFindNode($"Reward0{i + 1}")?.AsWidget;
				if (node == null)
					break;

				// Unlike SetupRewards, this uses the template already inside each slot and
				// configures it in place.
				SetupRewardTemplate(node["RewardTemplate"], bonus.Type, bonus.Amount);
			}

			Root["BtnOk"].Clicked = BtnOk_Clicked;
			Root["BtnXRed"].Clicked = Close;
		}

		void BtnOk_Clicked()
		{			
			foreach (var bonus in rewards)
			{
				bonus.Apply(The.Progress);
			}

			The.Progress.IsSevenDayPromoClaimed = true;
			The.Progress.UniversalTicketCount++;
			The.Progress.UniversalTicketKept = false;
			// Saving after all the progress changes persists them together.
			The.ApplicationData.Save();

			IsAccepted = true;
			Close();			
		}
	}
}

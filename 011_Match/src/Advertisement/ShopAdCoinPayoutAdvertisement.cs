/*
 * Shop coin-payout placement with per-payer limits and an extra level gate on top of the base
 * restrictions. That gate counts levels in the current flow and is waived once more than one city
 * is unlocked.
 */
using System.Linq;

namespace Match.Advertisement
{
	public class ShopAdCoinPayoutAdvertisement : Advertisement
	{
		public override AdvertisementLocation Location => AdvertisementLocation.ShopAdCoinPayout;

		protected override AdvertisementConfig GetConfig()
		{
			var isPayer = The.Progress.IsPayer();
			var config = The.Config;
			var viewsPerDay = isPayer ? config.PayersRewardedVideoShopAdCoinViewsPerDay : config.NonPayersRewardedVideoShopAdCoinViewsPerDay;
			var cooldown = isPayer ? config.PayersRewardedVideoShopAdCoinCooldown : config.NonPayersRewardedVideoShopAdCoinCooldown;
			return new AdvertisementConfig
			{
				MinLevelPlayed = isPayer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
				ViewsPerDay = viewsPerDay,
				Cooldown = cooldown,
				ShouldLimitNonPayers = config.ShopAdCoinPayoutShouldLimitNonPayers
			};
		}
		
		/// <summary>
		/// Base restrictions are checked first and their reason is kept. Example: flow levels below
		/// ShopAdCoinPayoutMinLevels with only one unlocked city is restricted; the same level
		/// count with two unlocked cities is allowed.
		/// </summary>
		public override bool IsRestricted(out string restrictionReason)
		{
			if (base.IsRestricted(out restrictionReason))
				return true;
			if (The.Progress.TotalLevelsCompletedInFlow < The.Config.ShopAdCoinPayoutMinLevels)
			{
				if (Toolbox.EnumerateAvailableCitiesInFlow().Count(c => c.IsUnlocked()) <= 1)
				{
					restrictionReason = "Not enough levels completed";
					return true;
				}
			}

			restrictionReason = "No restriction";
			return false;
		}

		public override bool IsEnabled()
		{
			return The.Progress.IsPayer() ? The.Config.ShopAdCoinPayoutEnabledForPayers : The.Config.ShopAdCoinPayoutEnabledForNonPayers;
		}
	}
}

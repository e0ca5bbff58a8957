/*
 * Resource video on the reward screen, with daily cap, cooldown and enablement picked by payer
 * status.
 */
namespace Match.Advertisement
{
	public class RewardScreenResourcesAdvertisement : Advertisement
	{
		public override AdvertisementLocation Location => AdvertisementLocation.RewardScreenResources;
		
		/// <summary>
		/// The level gate is one ResourceVideoMinLevels value for all players, unlike the payer
		/// split in the base config.
		/// </summary>
		protected override AdvertisementConfig GetConfig()
		{
			var payer = The.Progress.IsPayer();
			var config = The.Config;
			var viewsPerDay = payer ? config.PayersResourceVideoViewsPerDay : config.NonPayersResourceVideoViewsPerDay;
			var cooldown = payer ? config.PayersResourceVideoCooldown : config.NonPayersResourceVideoCooldown;

			return new AdvertisementConfig
			{
				MinLevelPlayed = config.ResourceVideoMinLevels,
				ViewsPerDay = viewsPerDay,
				Cooldown = cooldown,
				ShouldLimitNonPayers = config.ResourceVideoShouldLimitNonPayers
			};
		}

		public override bool IsEnabled()
		{
			return The.Progress.IsPayer() ? The.Config.ResourceVideoEnabledForPayers : The.Config.ResourceVideoEnabledForNonPayers;
		}
	}
}

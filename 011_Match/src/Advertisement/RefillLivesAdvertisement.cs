namespace Match.Advertisement
{
	public class RefillLivesAdvertisement : Advertisement
	{
		public override AdvertisementLocation Location => AdvertisementLocation.RefillLives;

		/// <summary>
		/// Picks the level gate, cooldown and daily cap by payer status; only the non-payer limiting
		/// flag is specific to this placement.
		/// </summary>
		protected override AdvertisementConfig GetConfig()
		{
			var isPayer = The.Progress.IsPayer();
			var config = The.Config;
			
			return new AdvertisementConfig
			{
				MinLevelPlayed = isPayer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
				Cooldown = isPayer ? config.PayersRewardedVideoMinTimeBetweenViews : config.NonPayersRewardedVideoMinTimeBetweenViews,
				ViewsPerDay = isPayer ? config.PayersRewardedVideoViewsPerDay : config.NonPayersRewardedVideoViewsPerDay,
				ShouldLimitNonPayers = config.RewardedVideoRefillLivesShouldLimitNonPayers
			};
		}
		
		/// <summary>
		/// Enabled only when the config value equals 1.
		/// </summary>
		public override bool IsEnabled() => The.Config.LivesRefillEnabled == 1;
	}
}

/*
 * Lives-request placement that takes its cooldown and daily cap from the need-lives settings
 * chosen by payer status. A config flag decides whether non-payers face those limits.
 */
namespace Match.Advertisement
{
	public class NeedLivesAdvertisement : Advertisement
	{
		public override AdvertisementLocation Location => AdvertisementLocation.NeedLives;
    	
		protected override AdvertisementConfig GetConfig()
		{
			var isPayer = The.Progress.IsPayer();
			var config = The.Config;
			var viewsPerDay = isPayer ? config.PayersRewardedVideoNeedLivesViewsPerDay : config.NonPayersRewardedVideoNeedLivesViewsPerDay;
			var cooldown = isPayer ? config.PayersRewardedVideoNeedLivesCooldown : config.NonPayersRewardedVideoNeedLivesCooldown;
			
			return new AdvertisementConfig
			{
				MinLevelPlayed = isPayer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
				Cooldown = cooldown,
				ViewsPerDay = viewsPerDay,
				ShouldLimitNonPayers = config.RewardedVideoNeedLivesShouldLimitNonPayers
			};
		}

		/// <summary>
		/// The active setting must equal 1. When a cohort list is set, the user's id must also be
		/// in it; a null list leaves the active setting alone to decide.
		/// </summary>
		public override bool IsEnabled()
		{
			var payer = The.Progress.IsPayer();
			var activeConfig = payer ? The.Config.PayersRewardedVideoNeedLivesActive : The.Config.NonPayersRewardedVideoNeedLivesActive;
			var cohorts = payer ? The.Config.PayersRewardedVideoNeedLivesCohorts : The.Config.NonPayersRewardedVideoNeedLivesCohorts;
 
			var enabledByConfig = activeConfig == 1;
			return cohorts != null ? (enabledByConfig && Toolbox.IsInCohort(Toolbox.GetRaveID(), cohorts)) : enabledByConfig;
		}
	}
}

/*
 * Wheel-of-fortune placement that adds a per-level-attempt view limit to the base daily cap and
 * cooldown. The attempt counter lives only in this instance and is not saved with progress. It is
 * raised on each recorded view and cleared by ResetLevelAttempt.
 */
namespace Match.Advertisement
{
	public class WheelOfFortuneAdvertisement : Advertisement
	{
		public override AdvertisementLocation Location => AdvertisementLocation.WheelOfFortune;

		/// <summary>
		/// Not touched by the daily reset, so it only goes back to 0 through ResetLevelAttempt.
		/// </summary>
		int viewsOnCurrentLevelAttempt;

		protected override AdvertisementConfig GetConfig()
		{
			var isPayer = The.Progress.IsPayer();
			var config = The.Config;
			var viewsPerDay = isPayer ? config.PayersRewardedVideoWOFViewsPerDay : config.NonPayersRewardedVideoWOFViewsPerDay;
			var cooldown = isPayer ? config.PayersRewardedVideoWOFCooldown : config.NonPayersRewardedVideoWOFCooldown;
			 
			return new AdvertisementConfig
			{
				MinLevelPlayed = isPayer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
				ViewsPerDay = viewsPerDay,
				Cooldown = cooldown,
				ShouldLimitNonPayers = config.RewardedVideoWOFShouldLimitNonPayers
			};
		}

		public override bool IsEnabled()
		{
			var payer = The.Progress.IsPayer();
			var activeConfig = payer ? The.Config.PayersRewardedVideoWOFActive : The.Config.NonPayersRewardedVideoWOFActive;
			var cohorts = payer ? The.Config.PayersRewardedVideoWOFCohorts : The.Config.NonPayersRewardedVideoWOFCohorts;
 
			var enabledByConfig = activeConfig == 1;
			return cohorts != null ? (enabledByConfig && Toolbox.IsInCohort(Toolbox.GetRaveID(), cohorts)) : enabledByConfig;
		}

		/// <summary>
		/// The attempt limit is checked only after the base checks pass. Example: with a limit of 2
		/// and two views already recorded this attempt, the ad is restricted until
		/// ResetLevelAttempt.
		/// </summary>
		public override bool IsRestricted(out string restrictionReason)
		{
			if (base.IsRestricted(out restrictionReason))
				return true;
			
			if (viewsOnCurrentLevelAttempt >= The.Config.RewardedVideoWOFViewsPerLevelAttempt)
			{
				restrictionReason = $"Maximum views per level attempt reached ({viewsOnCurrentLevelAttempt}/{The.Config.RewardedVideoWOFViewsPerLevelAttempt})";
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// The base call records the daily count and timestamp; the attempt count is raised only on
		/// views the manager records.
		/// </summary>
		public override void OnAdvertisementViewed()
		{
			base.OnAdvertisementViewed();
			viewsOnCurrentLevelAttempt++;
		}

		/// <summary>
		/// Needs to be called at each new level attempt, or the attempt limit carries over.
		/// </summary>
		public void ResetLevelAttempt()
		{
			viewsOnCurrentLevelAttempt = 0;
		}
	}
}

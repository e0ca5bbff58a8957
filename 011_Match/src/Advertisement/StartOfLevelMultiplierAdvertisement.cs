/*
 * Start-of-level placement, whose static helpers give the bonus amount and its display text. The
 * bonus is a percent when the percentage bonus is enabled, otherwise a fixed coin count. Its level
 * gate, limits and cohort-based enablement come from start-level settings.
 */
namespace Match.Advertisement
{
	public class StartOfLevelMultiplierAdvertisement : Advertisement
	{
		public override AdvertisementLocation Location => AdvertisementLocation.StartOfLevel;
		
		/// <summary>
		/// Returns a percent chosen by payer status when the percentage bonus is on; otherwise it
		/// returns the flat coin reward, the same for all players.
		/// </summary>
		public static int GetRewardAmount()
		{
			if (The.Config.RewardedVideoPercentageBonusEnabled)
			{
				return The.Progress.IsPayer() ? The.Config.PayersRewardedVideoStartLevelRewardPercent : The.Config.NonPayersRewardedVideoStartLevelRewardPercent;
			}
			return The.Config.RewardedVideoStartLevelRewardCoins;
		}
		
		/// <summary>
		/// Example: with the percentage bonus on and an amount of 20 this gives "+20%", or "+20%
		/// &lt;coins/&gt;" with the icon; with it off it gives "+20".
		/// </summary>
		public static string GetRewardText(bool withCoinIcon = false)
		{
			var bonusIcon = withCoinIcon ? " <coins/>" : "";
			if (!The.Config.RewardedVideoPercentageBonusEnabled)
				return $"+{GetRewardAmount()}{bonusIcon}";
			return $"+{GetRewardAmount()}%{bonusIcon}";
		}

		/// <summary>
		/// The level gate is the start-level-specific minimum, not the shared payer or non-payer
		/// one.
		/// </summary>
		protected override AdvertisementConfig GetConfig()
		{
			var config = The.Config;
			var isPayer = The.Progress.IsPayer();
			var viewsPerDay = isPayer ? config.PayersRewardedVideoStartLevelViewsPerDay : config.NonPayersRewardedVideoStartLevelViewsPerDay;
			var cooldown = isPayer ? config.PayersRewardedVideoStartLevelCooldown : config.NonPayersRewardedVideoStartLevelCooldown;  
			
			return new AdvertisementConfig
			{
				MinLevelPlayed = config.RewardedVideoStartLevelMinLevelCompleted,
				Cooldown = cooldown,
				ViewsPerDay = viewsPerDay,
				ShouldLimitNonPayers = config.RewardedVideoStartLevelShouldLimitNonPayers
			};
		}
		
		/// <summary>
		/// Same rule as other cohort placements: active must equal 1, and a non-null cohort list
		/// must also contain the user.
		/// </summary>
		public override bool IsEnabled()
		{
			var payer = The.Progress.IsPayer();
			var activeConfig = payer ? The.Config.PayersRewardedVideoStartLevelActive : The.Config.NonPayersRewardedVideoStartLevelActive;
			var cohorts = payer ? The.Config.PayersRewardedVideoStartLevelCohorts : The.Config.NonPayersRewardedVideoStartLevelCohorts;
 
			var enabledByConfig = activeConfig == 1;
			return cohorts != null ? (enabledByConfig && Toolbox.IsInCohort(Toolbox.GetRaveID(), cohorts)) : enabledByConfig;
		}
	}
}

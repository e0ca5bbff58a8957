/*
 * Quest-wheel placement whose daily cap, cooldown and enablement are picked by payer status. A
 * config flag decides whether non-payers are limited at all.
 */
namespace Match.Advertisement
{
	public class QuestWheelAdvertisement : Advertisement
	{
		public override AdvertisementLocation Location => AdvertisementLocation.QuestWheel;

		protected override AdvertisementConfig GetConfig()
		{
			var payer = The.Progress.IsPayer();
			var config = The.Config;
			var viewsPerDay = payer ? config.PayersRewardedVideoQuestWheelViewsPerDay : config.NonPayersRewardedVideoQuestWheelViewsPerDay;
			var cooldown = payer ? config.PayersRewardedVideoQuestWheelCooldown : config.NonPayersRewardedVideoQuestWheelCooldown;
			return new AdvertisementConfig
			{
				MinLevelPlayed = payer ? config.PayersRewardedVideoMinLevelCompleted : config.NonPayersRewardedVideoMinLevelCompleted,
				ViewsPerDay = viewsPerDay,
				Cooldown = cooldown,
				ShouldLimitNonPayers = config.RewardedVideoQuestWheelShouldLimitNonPayers
			};
		}
		
		/// <summary>
		/// A plain per-payer-group boolean decides, with no cohort filter.
		/// </summary>
		public override bool IsEnabled()
		{
			return The.Progress.IsPayer() ? The.Config.PayersRewardedVideoQuestWheelEnabled : The.Config.NonPayersRewardedVideoQuestWheelEnabled;
		}
	}
}

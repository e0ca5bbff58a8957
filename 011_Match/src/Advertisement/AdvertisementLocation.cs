/*
 * Lists the locations an ad can be requested from. Each member except AfterLevel carries a
 * DataTrackingName string. Values follow declaration order from DefaultRewardedVideo = 0, so
 * AfterLevel is 16.
 */
using System;

namespace Match.Advertisement
{
	public enum AdvertisementLocation
	{
		[DataTrackingName("default_rewarded_video")]
		DefaultRewardedVideo = 0,

		[DataTrackingName("refilllives")]
		RefillLives,

		[DataTrackingName("needlives")]
		NeedLives,

		[DataTrackingName("startoflevel")]
		StartOfLevel,

		[DataTrackingName("lose_level_wheel")]
		WheelOfFortune,

		[DataTrackingName("questwheel")]
		QuestWheel,

		[DataTrackingName("shop")]
		ShopAdCoinPayout,

		[DataTrackingName("rewardscreenresources")]
		RewardScreenResources,

		[DataTrackingName("startoflevel_booster")]
		StartLevelBooster,

		[DataTrackingName("startoflevel_extramoves")]
		StartLevelExtraMoves,

		[DataTrackingName("double_daily_reward")]
		DailyReward,

		[DataTrackingName("bingo")]
		Bingo,

		[DataTrackingName("resource_shipping")]
		ResourceShipping,

		[DataTrackingName("island_exchange_offer")]
		IslandDailyExchangeOffers,

		/// <summary>
		/// Still declared while marked Obsolete, so InLevelPowerUp and AfterLevel keep their values
		/// 15 and 16. Removing it would shift both down by one.
		/// </summary>
		[Obsolete]
		[DataTrackingName("ads_monument")]
		IslandMonumentStatue,

		[DataTrackingName("in_level_powerup")]
		InLevelPowerUp,

		/// <summary>
		/// The only member with no DataTrackingName attribute.
		/// </summary>
		AfterLevel,
	}
}

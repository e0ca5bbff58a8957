/*
 * Lists the two ad formats, each tagged with its data-tracking string.
 */
namespace Match.Advertisement
{
	public enum AdvertisementMode
	{
		[DataTrackingName("rewarded_video")]
		RewardedVideo,

		[DataTrackingName("interstitial")]
		Interstitial,
	}
}

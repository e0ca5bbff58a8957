/*
 * Request kinds numbered from Message = 0 in declaration order, so inserting a member shifts the
 * value of every member after it.
 */
namespace Match.LORVOZAServices
{
	public enum RequestType
	{
		Message,
		Gift,
		Deeplink,
		ExternalUrl,
		FacebookGift,
		FacebookRequest,
		CustomerSupportGift,
		CustomerSupportUnlockCity,
		CustomerSupportProgress,
		CustomerSupportAwardLifeLifter,
		CustomerSupportResources,
		CustomerSupportResetTimers,
		CustomerSupportProgressCity,
		CustomerSupportVipAccount,
		TapJoyReward,
		AvatarElement,		
		FriendInvite,
	}
}

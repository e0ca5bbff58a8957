/*
 * Incoming request kinds: message, gift, deeplink, external URL and two Facebook kinds.
 */
namespace Match.BFGServices
{
	public enum RequestType
	{
		Message,
		Gift,
		Deeplink,
		ExternalUrl,
		FacebookGift,
		FacebookRequest,
	}
}

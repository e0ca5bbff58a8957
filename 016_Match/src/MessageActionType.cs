/*
 * Message action kinds, from impression and open to payload processing; UNKOWN is last.
 */
namespace Match
{
	public enum MessageActionType
	{
		IMPRESSION,
		OPEN,
		OPEN_EXTERNAL_URL,
		OPEN_DEEPLINK,
		PROCESS_PAYLOAD,
		UNKOWN,

	}
}

/*
 * Message action types numbered from IMPRESSION = 0, with UNKOWN last.
 */
namespace Match
{
	public enum MessageActionType
	{
		IMPRESSION = 0,
		OPEN,
		OPEN_EXTERNAL_URL,
		OPEN_DEEPLINK,
		PROCESS_PAYLOAD,
		UNKOWN
	}
}

/*
 * Shifted bit values, HEADS_UP_NOTIFICATION 1 and PROMPT_ASK_FOR_LIFE 2, combinable bitwise.
 */
namespace Match
{
	public enum LocalNoteFlag
	{
		NONE = 0,
		HEADS_UP_NOTIFICATION = 0x1 << 0,
		PROMPT_ASK_FOR_LIFE = 0x1 << 1
	}
}

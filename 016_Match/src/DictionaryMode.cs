/*
 * Two dictionary modes: Default, which is zero, and PC.
 */
namespace Match
{
	public enum DictionaryMode
	{
		Default,
		PC
	}
}

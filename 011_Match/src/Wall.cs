/*
 * Wall kinds: None = 0, three levels, then Unbreakable = 4.
 */
namespace Match
{
	public enum Wall
	{
		None = 0,
		Level1,
		Level2,
		Level3,
		Unbreakable
	}
}

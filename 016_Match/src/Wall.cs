/*
 * Wall strength from None through three numbered levels to Unbreakable.
 */
namespace Match
{
	public enum Wall
	{
		None,
		Level1,
		Level2,
		Level3,
		Unbreakable
	}
}

/*
 * Lists baking mold colors with explicit values 0 to 4.
 */
namespace Match.BoardItems
{
	public enum BakingMoldColor
	{
		Blue = 0,
		Green = 1,
		Pink = 2,
		Red = 3,
		Yellow = 4,
	}
}

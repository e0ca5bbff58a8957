/*
 * Six layer names with implicit values 0 to 5, OverItem first.
 */
namespace Match.GameScreenHighlights
{
	public enum Layer
	{
		OverItem,
		Item,
		Bonus,
		UnderItem,
		Water,
		Carpet,
	}
}

/*
 * Bonus kinds: horizontal and vertical bombs, area bomb and kite; None is zero.
 */
namespace Match
{
	public enum BonusType
	{
		None,
		HorizontalBomb,
		VerticalBomb,
		AreaBomb,
		Kite,
	}
}

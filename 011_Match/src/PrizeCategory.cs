/*
 * Prize categories, numbered from PowerUp = 0.
 */
namespace Match
{
	public enum PrizeCategory
	{
		PowerUp,
		Coins,
		Resources,
		Vouchers,
		Lives,
	}
}

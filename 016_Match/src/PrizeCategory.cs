/*
 * Prize groups for rewards; PowerUp is the zero default.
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

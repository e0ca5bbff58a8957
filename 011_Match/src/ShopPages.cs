/*
 * Shop pages numbered from Coins = 0, with None = -1 meaning no page.
 */
namespace Match
{
	public enum ShopPages
	{
		None = -1,
		Coins = 0,
		Upgrades = 1,
		Resources = 2,
		Vouchers = 3,
		Tickets = 4,
		Pearls = 5,
	}
}

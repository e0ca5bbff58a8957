/*
 * Lists resource types, numbered from Coins = 0 in declaration order.
 */
namespace Match.Components
{
	public enum ResourceType
	{
		Coins = 0,
		Vouchers,
		Gems,
		Tech,
		Science,
		Art,
		Tickets,
		Pearls,
	}
}

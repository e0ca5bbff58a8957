/*
 * Compact slots start a purchase animation and return a WaitPredicate to wait on.
 */
using Lime;

namespace Match.Shop
{
	public interface ICompactShopSlot
	{
		WaitPredicate RunPurchaseAni();
	}
}

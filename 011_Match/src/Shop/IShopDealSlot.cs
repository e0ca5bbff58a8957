/*
 * A scroll-view slot that exposes its ShopDeal through a read-only property.
 */
using Match.BuildYourIsland;

namespace Match.Shop
{
	public interface IShopDealSlot : IScrollViewSlot
	{
		ShopDeal Deal { get; }
	}
}

/*
 * A scroll-view slot that reports its advertisement location.
 */
using Match.Advertisement;
using Match.BuildYourIsland;

namespace Match.Shop
{
	public interface IAdvertisementSlot : IScrollViewSlot
	{
		AdvertisementLocation AdvertisementLocation { get; }
	}
}

/*
 * A show-hide slot that adds purchase and tutorial animations, each returning a WaitPredicate.
 */
using Lime;

namespace Match.Shop.Tickets
{
	public interface IGoldenOfferSlot : IShowHideSlot
	{
		WaitPredicate RunPurchaseAnimation();

		WaitPredicate RunTutorialFreeAnimation();
	}
}

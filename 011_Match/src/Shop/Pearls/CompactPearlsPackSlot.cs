/*
 * Compact pearls pack slot: keeps the pearls pack behaviour on a smaller scene and adds a
 * pearl-effect animation the caller can wait on after a purchase.
 */
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Pearls;

public class CompactPearlsPackSlot : PearlsPackSlot, ICompactShopSlot
{
	protected override string ScenePath => "Shell/UiScenes/Shop/PearlsFrame/SlotPearlsCompact";

	public CompactPearlsPackSlot(int packNumber, EventQueue eventQueue)
		: base(packNumber, eventQueue)
	{
	}

	public WaitPredicate RunPurchaseAni()
	{
		return Task.WaitForAnimation(Root["PearlEffect"].RunAnimation("Start"));
	}
}

/*
 * Compact coins pack slot: keeps the coins pack behaviour on a smaller scene, adds a coin-effect
 * purchase animation the caller can wait on, and shows no attraction badges.
 */
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Coins;

public class CompactCoinsPackSlot : CoinsPackSlot, ICompactShopSlot
{
	protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/SlotCoinsCompact";

	public CompactCoinsPackSlot(int packNumber, EventQueue eventQueue)
		: base(packNumber, eventQueue)
	{
	}

	public WaitPredicate RunPurchaseAni()
	{
		return Task.WaitForAnimation(Root["CoinEffect"].RunAnimation("Start"));
	}

	protected override void UpdateAttractionBadges()
	{
	}
}

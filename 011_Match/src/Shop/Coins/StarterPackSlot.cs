/*
 * Shop slot for the starter pack. After the base hard-purchase setup it renames its root and fills
 * both the portrait and the landscape reward layouts from the starter pack offer. Button clicks
 * are reported to the shared event queue as a SlotClicked event.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.Events;

namespace Match.Shop.Coins;

public class StarterPackSlot : HardPurchaseSlot
{
	private EventQueue eventQueue;

	protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/SlotStarterPack";

	public override string ProductId => Purchases.StarterPackProductId;

	public override OddsInfoDialog.ProductInfo ProductInfo => new OddsInfoDialog.ProductInfo(ProductId, "[24686]Starter pack", "StarterPack");

	public override int InfiniteLivesPromoDurationForPurchase => The.Config.InfiniteLivesDurationForStarterPack;

	public StarterPackSlot(EventQueue eventQueue)
	{
		this.eventQueue = eventQueue;
	}

	protected override IEnumerator<object> InitializeTask()
	{
		yield return base.InitializeTask();
		Root.Id = "StarterPack";
		yield return StarterPackOffer.SetupRewardsTask(Root["RewardsPortrait"]);
		yield return StarterPackOffer.SetupRewardsTask(Root["RewardsLandscape"]);
		// The click only enqueues this slot; the response happens wherever that queue is
		// processed.
		Root["Btn"].Clicked += delegate
		{
			eventQueue.Enqueue(new SlotClicked<StarterPackSlot>
			{
				Value = this
			});
		};
	}

	/// <summary>
	/// Overridden empty, so this slot never shows the infinite-lives promo badge, even though it
	/// reports a promo duration from config.
	/// </summary>
	protected override void SetInfinityLivesPromoBadge()
	{
	}
}

/*
 * Shop slot for one pearls pack. It is selected by a zero-based pack number that indexes both the
 * store product ids and the island event's pearl offer configs, and it reports clicks to the event
 * queue.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Pearls;

public class PearlsPackSlot : HardPurchaseSlot
{
	public readonly int PackNumber;

	private EventQueue eventQueue;

	private PearlOfferConfig config;

	protected override string ScenePath => "Shell/UiScenes/Shop/PearlsFrame/SlotPearls";

	public override string ProductId => Purchases.IslandPearlIds[PackNumber];

	public override string Price => Purchases.GetPrice(ProductId);

	/// <summary>
	/// The display id is one-based and two-digit: pack number 0 gives PearlsPack01.
	/// </summary>
	public override OddsInfoDialog.ProductInfo ProductInfo => new OddsInfoDialog.ProductInfo(ProductId, config.OddsName, $"PearlsPack{PackNumber + 1:00}");

	public override int InfiniteLivesPromoDurationForPurchase => 0;

	public PearlsPackSlot(int packNumber, EventQueue eventQueue)
	{
		PackNumber = packNumber;
		this.eventQueue = eventQueue;
		config = The.EventManager.BuildYourIsland.Config.PearlOffers[packNumber];
	}

	protected override IEnumerator<object> InitializeTask()
	{
		yield return base.InitializeTask();
		// The widget id keeps the zero-based number, so pack 0 becomes SlotPearls00 but plays
		// PackNumber animation 1.
		Root.Id = $"SlotPearls{PackNumber:00}";
		Root["PriceText"].Text = config.Amount.Localize("N0");
		Root.RunAnimation((PackNumber + 1).ToString(), "PackNumber");
		Root["Btn"].Clicked += delegate
		{
			eventQueue.Enqueue(new SlotClicked<PearlsPackSlot>
			{
				Value = this
			});
		};
	}
}

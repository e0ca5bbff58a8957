/*
 * Shop slot for one vouchers pack, indexed by a zero-based pack number into the product ids, pack
 * names and config lookups. InitializeTask builds its id, description text and pack animation, and
 * reports clicks to the event queue. UpdateVisuals adds the best-value and most-popular badges on
 * top of the base refresh.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Vouchers;

public class VouchersSlot : HardPurchaseSlot, IShopDealSlot, IScrollViewSlot
{
	public readonly int PackNumber;

	private EventQueue eventQueue;

	protected override string ScenePath => "Shell/UiScenes/Shop/VouchersFrame/SlotVouchers";

	public override string ProductId => Purchases.VoucherPacksProductIds[PackNumber];

	public override OddsInfoDialog.ProductInfo ProductInfo => new OddsInfoDialog.ProductInfo(ProductId, The.Config.VoucherPacksNames[PackNumber], "Vouchers" + (PackNumber + 1));

	public override int InfiniteLivesPromoDurationForPurchase => The.Config.GetInfiniteLivesDurationForVoucherPack(PackNumber);

	public ShopDeal Deal => The.Config.GetVouchersPackDeal(PackNumber);

	public VouchersSlot(int packNumber, EventQueue eventQueue)
	{
		PackNumber = packNumber;
		this.eventQueue = eventQueue;
	}

	protected override IEnumerator<object> InitializeTask()
	{
		yield return base.InitializeTask();
		// Ids are one-based here: pack 0 gives SlotVouchers01 and plays PackNumber animation 1.
		Root.Id = $"SlotVouchers{PackNumber + 1:00}";
		Root["DescriptionText"].Text = "<name>" + The.Config.VoucherPacksNames[PackNumber].Localize() + "</name>\n" + VouchersPage.GetVouchersPackAmount(PackNumber).Localize("N0");
		Root.RunAnimation((PackNumber + 1).ToString(), "PackNumber");
		Root["Btn"].Clicked += delegate
		{
			eventQueue.Enqueue(new SlotClicked<VouchersSlot>
			{
				Value = this
			});
		};
	}

	public override void UpdateVisuals()
	{
		base.UpdateVisuals();
		UpdateAttractionBadges();
	}

	protected virtual void UpdateAttractionBadges()
	{
		// Config stores badge pack numbers one-based, hence PackNumber + 1. A badge shows only
		// when the pack has no infinite-lives promo and no active deal. For example, pack 1 with
		// ShopBestValueVoucherPack set to 2, a zero promo and an inactive deal shows
		// BestValueGroup.
		Root["BestValueGroup"].Visible = InfiniteLivesPromoDurationForPurchase <= 0 && PackNumber + 1 == The.Config.ShopBestValueVoucherPack && !Deal.IsActive();
		Root["MostPopularGroup"].Visible = InfiniteLivesPromoDurationForPurchase <= 0 && PackNumber + 1 == The.Config.ShopMostPopularVoucherPack && !Deal.IsActive();
	}
}

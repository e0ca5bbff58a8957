/*
 * Hard-currency shop slot for the resource exchange ability, whose product id, odds-dialog info,
 * infinite-lives promo duration and deal all come from Purchases and the config. InitializeTask
 * runs the HardPurchaseSlot setup first, then names the root and makes its button enqueue a
 * SlotClicked event.
 */
using System.Collections;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;

namespace Match.Shop.Resources
{
	public class TradeCenterSlot : HardPurchaseSlot, IShopDealSlot
	{
		protected override string ScenePath => "Shell/UiScenes/Shop/ResourcesFrame/SlotTradeCenter";
		private EventQueue eventQueue;

		public override string ProductId => Purchases.AbilityResourceExchangeProductId;
		public override OddsInfoDialog.ProductInfo ProductInfo => new OddsInfoDialog.ProductInfo(ProductId, "[189]Trade Center", "TradeCenter");
		public override int InfiniteLivesPromoDurationForPurchase => The.Config.InfiniteLivesDurationForResourceExchange;
		public ShopDeal Deal => The.Config.AbilityResourceExchangeDeal;

		public TradeCenterSlot(EventQueue eventQueue)
		{
			this.eventQueue = eventQueue;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			
			Root.Id = "SlotTradeCenter";
			(Root["Btn"] as Widget).Clicked += () => eventQueue.Enqueue(new SlotClicked<TradeCenterSlot> { Value = this });	
		}
	}
}

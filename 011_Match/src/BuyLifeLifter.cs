/*
 * Sells the Life Lifter product through the store. The constructor subscribes to global purchase
 * and network events and starts PriceWatcher; Close unsubscribes both, so the dialog keeps
 * receiving events until Close runs. PriceWatcher looks up the store price until it gets a
 * non-blank value and then keeps calling UpdatePrice, which picks the window state from network
 * status, the price and the deal config. When the purchase event reports this product id as
 * bought, the dialog runs the purchased callback and closes.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class BuyLifeLifter : Dialog
	{
		private bool networkAvailable;
		private readonly Action purchased;
		private readonly string productId;

		public BuyLifeLifter(Action purchased) : base("Shell/BuyLifeLifter", "Show")
		{
			this.purchased = purchased;
			Root["BtnOk"].Clicked = Buy;
			Root["BtnCancel"].Clicked = Close;
			networkAvailable = Toolbox.IsNetworkAvailable();
			var infiniteLivesDuration = The.Config.InfiniteLivesDurationForLifeLifter;
			var isInfiniteLivesPromo = Toolbox.InfiniteLivesPromoEnabled();
			// The free-spin promo shows whenever the infinite-lives promo is off, or during that
			// promo if the config flag is nonzero.
			var isWheelOfFortunePromo = !isInfiniteLivesPromo || The.Config.WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled != 0;
			Root["InfiniteLivesBadge"].Visible = isInfiniteLivesPromo && infiniteLivesDuration > 0;
			Root["InfiniteLivesBadge/EffectTime"].Text = Toolbox.GetFormattedTime(infiniteLivesDuration);
			(Root["InfiniteLivesBadge/EffectTime"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			Root["BtnOddsTip"].Clicked += () => new OddsInfoDialog(new OddsInfoDialog.ProductInfo[]
			{
				new OddsInfoDialog.ProductInfo(Purchases.AbilityLifeProductId, "[14045]Life Lifter", "LifeLifter")
			});
			if (The.Config.NewCiapWoFDialog)
				Root["PromoFreeSpin"].Visible = isWheelOfFortunePromo;
			BFGPurchaseManager.ProductPurchased += BFGPurchaseManager_ProductPurchased;
			NetworkMonitor.NetworkStatusChanged += NetworkMonitor_NetworkStatusChanged;
			productId = Purchases.AbilityLifeProductId;
			// The watcher is added and advanced at once; SetupPrice then does the same lookup
			// directly.
			Root.Tasks.Add(PriceWatcher()).Advance(0);
			SetupPrice();
		}

		private void SetupPrice()
		{
			var price = Purchases.GetPrice(productId);
			// A blank or whitespace price is turned into null, so UpdatePrice shows "TryToConnect"
			// instead of an empty price.
			price = string.IsNullOrWhiteSpace(price) ? null : price;
			UpdatePrice(price);
		}

		private void Buy()
		{
			// Clicks that arrive after closing do not start a purchase.
			if (IsClosed)
				return;
			Purchases.StartPurchase(productId);
		}

		private void BFGPurchaseManager_ProductPurchased(bool success, string productId, string transactionId, bool restoring)
		{
			// The purchase event is global, so the product id is checked; restoring is not
			// checked, so a restored purchase of this product also counts.
			if (success && productId == this.productId)
			{
				purchased.SafeInvoke();
				Close();
			}
		}

		private void NetworkMonitor_NetworkStatusChanged(bool isActive)
		{
			networkAvailable = isActive;
		}

		public override void Close()
		{
			BFGPurchaseManager.ProductPurchased -= BFGPurchaseManager_ProductPurchased;
			NetworkMonitor.NetworkStatusChanged -= NetworkMonitor_NetworkStatusChanged;
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		private IEnumerator<object> PriceWatcher()
		{
			string price = null;
			// Once a non-blank price is found it is kept, but UpdatePrice still runs every
			// iteration so a network change switches the window state.
			while (true)
			{
				if (price == null)
				{
					price = Purchases.GetPrice(productId);
					price = string.IsNullOrWhiteSpace(price) ? null : price;
				}
				UpdatePrice(price);
				yield return null;
			}
		}

		private void UpdatePrice(string price)
		{
			// The network check comes first, so an offline device shows "NotConnected" even when a
			// price is already known.
			if (!networkAvailable)
			{
				Root["WinGroup"].SwitchAnimation("NotConnected");
				return;
			}
			if (price == null)
			{
				Root["WinGroup"].SwitchAnimation("TryToConnect");
				return;
			}
			Root["Price"].Text = price;
			var deal = The.Config.AbilityLifeDeal;
			// The discount text is written only while the deal is active; otherwise the plain
			// "Def" state is used.
			if (deal.IsActive())
			{
				Root["WinGroup"].SwitchAnimation("Deal");
				Root["DealTag/Discount"].Text = "[44]{0} % Off!".Localize(deal.PercentOff);
			}
			else
				Root["WinGroup"].SwitchAnimation("Def");
		}
	}
}

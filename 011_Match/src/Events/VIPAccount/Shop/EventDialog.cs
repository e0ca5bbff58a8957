/*
 * Runs the VIP Account shop dialog. It builds the layout and wires the buttons and slot machine.
 * It subscribes to purchase and network events, and polls the store price so the purchase button
 * shows a no-network, waiting or priced state. Close removes both subscriptions, and a successful
 * VIP purchase closes the dialog.
 */
using Lime;
using Match.Events.VIPAccount.IAP;
using System.Collections.Generic;
using static Match.DataTracking;

namespace Match.Events.VIPAccount.Shop
{
	public class EventDialog : AsyncDialog
	{
		Widget instantRewards;
		public SlotMachine SlotMachine;
		Match.Events.VIPAccount.IAP.Event @event;
		string currentPrice;
		Widget purchaseButton;
		protected override bool DisableBackgroundRendering
		{
			get { return true; }
		}
		/// <summary>
		/// Assumed true until InitializeTask reads the real status. After that, network status
		/// events keep it current.
		/// </summary>
		private bool networkAvailable = true;

		public EventDialog(Match.Events.VIPAccount.IAP.Event @event) : base("Shell/Events/VIPAccount/Shop/Dialog")
		{
			this.@event = @event;
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			instantRewards = Root["InstantRewardInfo"];
			InstantRewardInfo.ApplyToWidget(instantRewards, Root["InstantRewards"], @event.RootEvent.Config.ResourceBoostPercent, @event.RootEvent.Config.ExtraLives);
			networkAvailable = Toolbox.IsNetworkAvailable();
			var infoButton = Root["BtnInfo"];
			infoButton.Clicked += () => new InfographicsDialog(@event.RootEvent);
			purchaseButton = Root["Dialog/BtnPurchase"];
			purchaseButton.Clicked = Purchase;
			Root["Dialog/BtnExit"].Clicked = Close;
			var odds = Root["BtnOdds"];
			odds.Clicked += () => new IAPOddsDialog(@event);
			SlotMachine = new SlotMachine(@event.Rewards, Root.Find<Frame>("SlotMachine/ListView"));
			// These static event subscriptions are removed in Close. Any other way of dismissing
			// the dialog would leave them attached.
			BFGPurchaseManager.ProductPurchased += PurchaseHandler;
			NetworkMonitor.NetworkStatusChanged += NetworkStatusHandler;
			UpdatePrice();
			// Runs the price poller as a task on the root widget, so it stops with the dialog's
			// widget tree.
			Root.Tasks.Add(PriceWatcher(Purchases.VIPAccountProductId)).Advance();
			yield break;
		}

		/// <summary>
		/// While the instant reward info button is visible, back only hides it and plays the Hide
		/// animation, leaving the dialog open. Otherwise back closes the dialog.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (instantRewards["Button"].Visible) {
				instantRewards["Button"].Visible = false;
				instantRewards.RunAnimation("Hide");
				return base.HandleAndroidBackButton();
			}
			Close();
			return base.HandleAndroidBackButton();
		}

		private void NetworkStatusHandler(bool isActive)
		{
			networkAvailable = isActive;
			UpdatePrice();
		}

		/// <summary>
		/// Polls once per task step. Blank prices become null and are ignored, so once a price is
		/// known it is never cleared. UpdatePrice runs only when a different non-blank price
		/// arrives.
		/// </summary>
		private IEnumerator<object> PriceWatcher(string productId)
		{
			while (true) {
				var price = Purchases.GetPrice(productId);
				var validPrice = string.IsNullOrWhiteSpace(price) ? null : price;
				if (validPrice != null && validPrice != currentPrice) {
					currentPrice = validPrice;
					UpdatePrice();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Returns quietly if the button or its PriceGroup child is missing. Network state wins
		/// over price: with no network it shows NotConnected even when a price is cached. With a
		/// network but no price yet it shows TryToConnect. Otherwise it shows Connected and writes
		/// the price into the Price text, shrinking it to fit.
		/// </summary>
		private void UpdatePrice()
		{
			if (purchaseButton == null)
			{
				return;
			}
			var priceGroup = purchaseButton.TryFind<Widget>("PriceGroup");
			if (priceGroup == null)
			{
				return;
			}
			if (!networkAvailable)
			{
				priceGroup.SwitchAnimation("NotConnected");
			}
			else if (currentPrice == null)
			{
				priceGroup.SwitchAnimation("TryToConnect");
			}
			else
			{
				priceGroup.SwitchAnimation("Connected");
				var priceText = priceGroup["Price"] as IText;
				priceText.Text = currentPrice;
				priceText.OverflowMode = TextOverflowMode.Minify;
			}
		}

		public void Purchase()
		{
			Purchases.StartPurchase(Purchases.VIPAccountProductId);
		}

		/// <summary>
		/// Only a successful purchase of the VIP Account product closes the dialog. Failures and
		/// other products are ignored, and the restoring flag is not consulted.
		/// </summary>
		private void PurchaseHandler(bool success, string productId, string transactionId, bool restoring = false)
		{
			if (success && Purchases.VIPAccountProductId == productId)
			{
				Close();
			}
		}

		/// <summary>
		/// Unsubscribing before the base close keeps the static purchase and network events from
		/// calling into a closed dialog.
		/// </summary>
		public override void Close()
		{
			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			NetworkMonitor.NetworkStatusChanged -= NetworkStatusHandler;
			base.Close();
		}
	}
}

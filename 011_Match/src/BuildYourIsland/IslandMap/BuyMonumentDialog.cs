/*
 * Dialog that sells a monument as an in-app product and reports IsPurchased and IsFlowFinished to
 * its caller. While it is open, a per-frame task polls the store price and a static network event
 * drives the price panel between "NotConnected", "TryToConnect" and "Connected". Buying waits for
 * the purchase callback that matches this product id. When isManualClose is set, ending the flow
 * leaves the dialog open, so the caller must close it.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
	public class BuyMonumentDialog : AsyncDialog
	{
		public bool IsPurchased { get; private set; }
		public bool IsFlowFinished { get; private set; }

		private BuildYourIsland @event;
		private EconomyManager.MonumentModel monument;
		private Widget priceGroup;
		private string currentPrice;
		private bool isNetworkAvailiable;
		private readonly string productId;
		private bool isManualClose;

		public BuyMonumentDialog(BuildYourIsland @event, EconomyManager.MonumentModel monument,
			bool isManualClose) : base($"{@event.GetFolderPath()}/BuyMonument", "Show", Layer.Dialog, false,
			DataTracking.PurchaseLocation.BuildYourIsland)
		{
			this.@event = @event;
			this.monument = monument;
			this.isManualClose = isManualClose;
			productId = @event.EconomyManager.GetCurrentMonumentProductId();
			StartLoading();
		}

		/// <summary>
		/// Callers yield on this until Buy succeeds, Cancel is pressed or Back is pressed.
		/// </summary>
		public WaitPredicate WaitFlowFinished() => Task.WaitWhile(() => !IsFlowFinished);

		protected override IEnumerator<object> InitializeTask()
		{
			Root["BtnBuy"].Clicked = () => Root.Tasks.Add(PurchaseTask);
			Root["BtnCancel"].Clicked = FinishFlow;

			priceGroup = Root["PriceGroup"];
			// Applies the current network state once before subscribing, so the panel is correct
			// from the first frame.
			NetworkChanged(NetworkMonitor.Instance.IsAvailable);
			Root.Tasks.Add(PriceWatcher).Advance();

			NetworkMonitor.NetworkStatusChanged += NetworkChanged;
			yield break;
		}

		public override void Close()
		{
			// Unsubscribes from the static event before closing, so status changes stop reaching
			// the panel.
			NetworkMonitor.NetworkStatusChanged -= NetworkChanged;
			base.Close();
		}

		protected override bool HandleAndroidBackButton()
		{
			FinishFlow();
			return base.HandleAndroidBackButton();
		}

		private void FinishFlow()
		{
			IsFlowFinished = true;

			if (!isManualClose)
			{
				Close();
			}
		}

		private IEnumerator<object> PurchaseTask()
		{
			var succed = false;
			var handled = false;
			using (ProductPurchaseHandlerLock.Create((success, id, txId, restoring) =>
			       {
				       if (id == productId)
				       {
					       handled = true;
					       succed = success;
				       }
			       }))
			{
				// If the store refuses to start, the task ends without marking the flow finished,
				// and the dialog waits for another tap.
				if (!Purchases.StartPurchase(productId)) yield break;
				while (!handled) yield return null;
			}

			// Runs whether or not the purchase succeeded.
			yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded();

			if (succed)
			{
				IsPurchased = true;
				FinishFlow();
			}
		}

		private void UpdatePrice()
		{
			// Network state wins over price: a cached price is hidden while offline.
			if (!isNetworkAvailiable)
			{
				priceGroup.SwitchAnimation("NotConnected");
				return;
			}

			if (currentPrice == null)
			{
				priceGroup.SwitchAnimation("TryToConnect");
				return;
			}

			priceGroup.SwitchAnimation("Connected");
			priceGroup["Price"].Text = currentPrice;
		}

		private void NetworkChanged(bool isAwailiable)
		{
			isNetworkAvailiable = isAwailiable;
			UpdatePrice();
		}

		private IEnumerator<object> PriceWatcher()
		{
			while (true)
			{
				var price = Purchases.GetPrice(productId);
				// Blank prices become null and are never stored, so a price shown once is not
				// cleared by a later empty result.
				price = price.IsNullOrWhiteSpace() ? null : price;
				if (price != null && price != currentPrice)
				{
					currentPrice = price;
					UpdatePrice();
				}

				yield return null;
			}
		}
	}
}

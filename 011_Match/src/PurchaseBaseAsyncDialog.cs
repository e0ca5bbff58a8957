/*
 * Base for dialogs that sell one product. Initialization subscribes to network and purchase events
 * and binds the named button to start the purchase. It also keeps the price group showing either
 * the connection state or the price. Subclasses supply the button name, the product id and the
 * success action, and Close removes both event subscriptions.
 */
using System.Collections.Generic;
using Lime;

namespace Match
{
    public abstract class PurchaseBaseAsyncDialog : AsyncDialog
    {
        private bool networkAvailable = true;

        protected abstract string PurchaseButtonName { get; }

        protected abstract string PurchaseId { get; }

        protected abstract void OnPurchased();

        protected PurchaseBaseAsyncDialog(string path, DataTracking.PurchaseLocation purchaseLocation = DataTracking.PurchaseLocation.None)
            : base(path, "Show", Layer.Dialog, false, purchaseLocation)
        {
        }

        protected override IEnumerator<object> InitializeTask()
        {
            // The current network state is read before subscribing, so the first price update
            // already shows the right state.
            networkAvailable = Toolbox.IsNetworkAvailable();
            NetworkMonitor.NetworkStatusChanged += NetworkStatusHandler;
            BFGPurchaseManager.ProductPurchased += PurchaseHandler;

            var slot = Root[PurchaseButtonName];
            slot.Clicked += Purchase;
            UpdateSlotPrice(slot, Purchases.GetPrice(PurchaseId));
            Root.Tasks.Add(PriceWatcher(slot, PurchaseId));

            yield break;
        }

        private void NetworkStatusHandler(bool isActive)
        {
            networkAvailable = isActive;
        }

        private IEnumerator<object> PriceWatcher(Widget slot, string productId)
        {
            var price = Purchases.GetPrice(productId);
            while(true)
            {
                yield return null;
                if (!price.IsNullOrWhiteSpace())
                {
                    price = Purchases.GetPrice(productId);
                    UpdateSlotPrice(slot, price);
                }
            }
        }

        /// <summary>
        /// The network check comes first, so an offline device shows NotConnected even when a price
        /// is known. A null price shows TryToConnect, and missing widgets make the update a no-op.
        /// </summary>
        private void UpdateSlotPrice(Widget slot, string price)
        {
            if (slot == null) { return; }
            var priceField = slot.TryFind<Widget>("PriceGroup");
            if (priceField == null) { return; }

            if (!networkAvailable)
            {
                priceField.SwitchAnimation("NotConnected");
            }
            else if (price == null)
            {
                priceField.SwitchAnimation("TryToConnect");
            }
            else
            {
                priceField.SwitchAnimation("Connected");

                if (priceField["Price"] is not IText priceText)
                {
                    return;
                }

                priceText.Text = price;
                priceText.OverflowMode = TextOverflowMode.Minify;
            }
        }

        private void Purchase()
        {
            Purchases.StartPurchase(PurchaseId);
        }

        private void PurchaseHandler(bool success, string productId, string transactionid, bool restoring)
        {
            // The purchase event covers every product, so only a successful purchase of this
            // dialog's id counts; restored purchases of that id also trigger OnPurchased.
            if (success && productId == PurchaseId)
            {
                OnPurchased();
            }
        }

        public override void Close()
        {
            // Unsubscribes before closing so the handlers stop firing for a dialog that is gone.
            BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
            NetworkMonitor.NetworkStatusChanged -= NetworkStatusHandler;
            base.Close();
        }
    }
}

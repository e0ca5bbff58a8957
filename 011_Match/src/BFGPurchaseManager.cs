/*
 * Wraps the bfgPurchase store service in static events, waiting dialogs and StoreKit transaction
 * handling. Init stores the product ids and subscribes handlers to notifications for product info,
 * purchase results, restore results and placement-started purchases. It then starts the service
 * and requests product info at once and on every window activation. Purchase runs a chain of
 * checks, shows the shared wait box and starts the store purchase; the notification handlers later
 * hide that box, raise ProductPurchased and finish the matching transactions. Purchase returns
 * false until the first product-info notification has been handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvaRio;
using Foundation;
using Lime;
using ObjCRuntime;
using StoreKit;
using UIKit;
using Match.Source.Utility;

namespace Match
{
	public static class BFGPurchaseManager
	{
		/// <summary>
		/// Call sites pass the success flag, the product id, the transaction id (empty when there
		/// is none) and the restore flag.
		/// </summary>
		[Obsolete("Use Purchases.OnProductPurhcased")]
		public static event ProductPurchasedHandler ProductPurchased;

		public static event ProductPriceUpdatedHandler ProductPriceUpdated;
		public static event Action FinishedReceivingPrices;
		public static event Action RestorePurchasesSuccess;
		/// <summary>
		/// When true, Purchase reports success without contacting the store or checking the
		/// network.
		/// </summary>
		public static bool FreePurchases = false;

		/// <summary>
		/// Test hook: reports a successful restore with an empty transaction id.
		/// </summary>
		public static void FireTestEventPurchaseRestored(string productId)
		{
			if (ProductPurchased != null) {
				ProductPurchased(true, productId, "", true);
			}
		}

		private static List<string> productIds;

		private static ConnectingDialog waitBox;
		/// <summary>
		/// Set by the first product-info notification, whatever it contains, and never cleared
		/// here.
		/// </summary>
		private static bool readyForPurchasing;

		/// <summary>
		/// Returns the list passed to Init itself, or null before Init.
		/// </summary>
		public static List<string> GetRegisteredProducts()
		{
			return productIds;
		}

		public static void Init(List<string> products, List<string> nonConsumables)
		{
			productIds = products;
			NSNotificationCenter.DefaultCenter.AddObserver(
				new NSString("NOTIFICATION_PURCHASE_PRODUCTINFORMATION"),
				PurchaseProductInformationReceived);
			NSNotificationCenter.DefaultCenter.AddObserver(
				new NSString("NOTIFICATION_PURCHASE_SUCCEEDED"),
				PurchaseDidSucceed);
			NSNotificationCenter.DefaultCenter.AddObserver(
				new NSString("NOTIFICATION_PURCHASE_FAILED"),
				PurchaseDidFail);
			NSNotificationCenter.DefaultCenter.AddObserver(
				new NSString("NOTIFICATION_RESTORE_SUCCEEDED"),
				RestoreSucceeded);
			NSNotificationCenter.DefaultCenter.AddObserver(
				new NSString("NOTIFICATION_RESTORE_FAILED"),
				RestoreFailed);

			NSNotificationCenter.DefaultCenter.AddObserver(
				new NSString("BFG_NOTIFICATION_PLACEMENT_CONTENT_START_PURCHASE"),
				PlacementStartedPurchase);

			NSError error;

			// The error can be null even when starting fails, hence the "no error" text.
			if (!bfgPurchase.StartService(out error)) {
				Logger.Write("Can't start BigFish purchase service ({0})", error != null ? error.ToString() : "no error");
			} else {
				Logger.Write("BigFish purchase service started");
			}

			// Prices are requested again each time the window activates, not only once at startup.
			The.World.Window.Activated += RequestProductsInfo;

			RequestProductsInfo();

		}

		private static void RestoreSucceeded(NSNotification notification)
		{
			HideWaitBox();
			if (RestorePurchasesSuccess != null) {
				RestorePurchasesSuccess();
			}
		}

		private static void RestoreFailed(NSNotification notification)
		{
			HideWaitBox();
			new AlertDialog("[462]Purchases were not restored");
		}

		/// <summary>
		/// Finishes every queued transaction for the product except those still in Purchasing
		/// state, which cannot be finished yet. A null or empty id does nothing.
		/// </summary>
		private static void FinishPurchase(string productId)
		{
			if (!string.IsNullOrEmpty(productId)) {
				foreach (var transaction in SKPaymentQueue.DefaultQueue.Transactions) {
					if (transaction.Payment.ProductIdentifier == productId) {
						if (transaction.TransactionState == SKPaymentTransactionState.Purchasing) {
							Logger.Write(LogLevel.Warning, "Transaction in state 'SKPaymentTransactionStatePurchasing' cannot be finished. ({0})", productId);
							continue;
						}
						SKPaymentQueue.DefaultQueue.FinishTransaction(transaction);
						Logger.Write("Finished transaction: {0}", productId);
					}
				}
			}
		}

		private static void PurchaseDidSucceed(NSNotification notification)
		{
			var purchase = notification.UserInfo["BFG_PURCHASE_OBJECT_USER_INFO_KEY"] as bfgPurchaseObject;
			Logger.Write("Purchase succeeded for {0}", purchase.ProductId);

			string transactionIdentifier = purchase.PaymentTransaction?.TransactionIdentifier ?? "";

			HideWaitBox();
			if (ProductPurchased != null) {
				ProductPurchased(true, purchase.ProductId, transactionIdentifier, purchase.Restore);
			}
			// The transaction is finished only after subscribers have handled ProductPurchased.
			FinishPurchase(purchase.ProductId);
		}

		private static void PurchaseDidFail(NSNotification notification)
		{
			var purchase = notification.UserInfo["BFG_PURCHASE_OBJECT_USER_INFO_KEY"] as bfgPurchaseObject;
			// With a null ProductId nothing is logged or finished, but the dialog and the failure
			// event still happen.
			if (purchase.ProductId != null) {
				Logger.Write("Purchase failed for {0}", purchase.ProductId);
				FinishPurchase(purchase.ProductId);
			}

			HideWaitBox();
			var dlg = new PurchaseCancelledDialog();
			// The failure event waits until the player closes the cancellation dialog.
			dlg.Closed += () => {
				if (ProductPurchased != null) {
					ProductPurchased(false, purchase.ProductId, "", false);
				}
			};
		}

		private static void PlacementStartedPurchase(NSNotification notification)
		{
			string productId = (string)(notification.UserInfo["purchaseProductID"] as NSString);
			Logger.Write("Placement started purchase for " + productId);
			// Goes through the same checks as a purchase started from the game.
			Purchase(productId);
		}

		public static void RequestProductsInfo()
		{
			var ids = productIds;
			if (ids != null) {
				Logger.Write("Requesting product information ({0} products)", ids.Count);
				bfgPurchase.AcquireProductInformationForProducts(new NSSet(ids.ToArray()));
			}
		}

		private static void PurchaseProductInformationReceived (NSNotification notification)
		{
			var productIdsWithFailures = notification.UserInfo["BFG_ACQUIRE_PRODUCT_INFO_FAILURES_KEY"] as NSArray;
			var productIdsWithSuccess = notification.UserInfo["BFG_ACQUIRE_PRODUCT_INFO_SUCCESSES_KEY"] as NSArray;
			// A missing array counts as zero entries, so the matching loop below is skipped.
			nuint productIdsWithSuccessCount = productIdsWithSuccess == null ? 0 : productIdsWithSuccess.Count; 
			nuint productIdsWithFailuresCount = productIdsWithFailures == null ? 0 : productIdsWithFailures.Count;
			Logger.Write("Received product information ({0} succeeded, {1} failed)", productIdsWithSuccessCount, productIdsWithFailuresCount);
			for (uint i = 0; i < productIdsWithFailuresCount; i++) {
				// ValueAt yields a native handle, which is wrapped as an NSString to read the id.
				var productId = (string)Runtime.GetNSObject<NSString>(productIdsWithFailures.ValueAt(i));
				Logger.Write("Failed to get product info: {0}", productId);
			}
			for (uint i = 0; i < productIdsWithSuccessCount; i++) {
				var productId = (string)Runtime.GetNSObject<NSString>(productIdsWithSuccess.ValueAt(i));
				var dict = bfgPurchase.ProductInformation(productId);
				// Reads the localized price text, the currency code and the numeric price
				// converted to double.
				var loc = (string)(NSString)dict["priceString"];
				var currency = (string)(NSString)dict["currency"];
				var realPrice = ((NSNumber)(NSDecimalNumber)dict["price"]).DoubleValue;
				ProductPriceUpdated(productId, loc, currency, realPrice);
			}
			// Set even when every product failed, so any reply unblocks Purchase.
			readyForPurchasing = true;
			FinishedReceivingPrices.SafeInvoke();
		}

		private static void ShowWaitBox()
		{
			// A non-null waitBox means a dialog is already open, so repeated calls reuse it.
			if (waitBox == null) {
				waitBox = new ConnectingDialog();
			}
		}

		private static void HideWaitBox()
		{
			if (waitBox != null) {
				waitBox.Close();
				waitBox = null;
			}
		}

		public static bool Purchase(string productId)
		{
			// Free mode either plays the simulated delay or reports success at once; both return
			// true.
			if (FreePurchases) {
				if (GlobalCheats.PurchaseAnimationEnabled) {
					SimulatePurchase(productId);
				} else {
					ProductPurchased?.Invoke(true, productId, "", false);
				}

				return true;
			}

			if (!Toolbox.IsNetworkAvailable()) {
				new NoInternetConnectionDialog(Layer.Alert, null, true);
				return false;
			}

			// An empty price means no price info arrived for this product, and is handled like a
			// lost connection.
			var price = Purchases.GetPrice(productId);
			
			if (string.IsNullOrEmpty(price)) {
				new NoInternetConnectionDialog(Layer.Alert, null, true);
				return false;
			}

			if (!bfgPurchase.CanStartPurchase(productId)) {
				new AlertDialog("[702]In-app purchases are not allowed.");
				return false;
			}
			// Checked last and without a dialog, so the player sees no message in this case.
			if (!readyForPurchasing) {
				Logger.Write("Product information is not received");
				return false;
			}
			Logger.Write("Purchasing for {0}", productId);
			// The box stays open until a purchase success or failure notification hides it.
			ShowWaitBox();
			bfgPurchase.StartPurchase(productId);

			return true;
		}

		private static void SimulatePurchase(string productId)
		{
			// The 500 ms sleep runs on a background thread, and the UI calls are sent back to the
			// main thread.
			var thread = new System.Threading.Thread(() => {
				Application.InvokeOnMainThread(() => ShowWaitBox());
				System.Threading.Thread.Sleep(500);
				Application.InvokeOnMainThread(() => {
					HideWaitBox();
					ProductPurchased(true, productId, "", false);
				});
			});
			thread.Start();
		}

		public static void RestorePurchases()
		{
			if (!Toolbox.IsNetworkAvailable()) {
				new NoInternetConnectionDialog(Layer.Alert, null, true);
				return;
			}
			// Closed by RestoreSucceeded or RestoreFailed.
			ShowWaitBox();
			bfgPurchase.RestorePurchases();
		}

	}
}

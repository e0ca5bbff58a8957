/*
 * Wraps the BfgPurchase billing singleton for the game's in-app purchases. Init stores the product
 * lists, subscribes handlers to BFGAndroidNotificationCenter billing notifications and to activity
 * lifecycle events, then asks the service to set up. When billing initialization succeeds, prices
 * are requested and nonconsumables restored; the price callback reports each price, marks the
 * manager ready and consumes leftover consumables. Purchase proceeds only after that point (unless
 * FreePurchases is set) and locks orientation until success or failure arrives. Nonconsumables are
 * reported to ProductPurchased at once, while consumables are reported only when their
 * ConsumeSucceeded notification comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Com.Dalrivel.Belvadex;
using Com.Dalrivel.Belvadex.Bfgpurchase;
using Java.Util;
using Android.App;
using Android.Content;
using Android.OS;
using System.Diagnostics;
using Debug = Lime.Debug;
using Application = Lime.Application;

namespace Match
{
	public static class BFGPurchaseManager
	{
		public static event ProductPurchasedHandler ProductPurchased;
		public static event ProductPriceUpdatedHandler ProductPriceUpdated;
		public static event Action FinishedReceivingPrices;
		public static event Action RestorePurchasesSuccess;

		/// <summary>
		/// Only simulated purchases use this dialog; the null check keeps at most one open at a
		/// time.
		/// </summary>
		private static ConnectingDialog waitBox;
		/// <summary>
		/// Set only by the price callback; until then a real Purchase call returns without doing
		/// anything.
		/// </summary>
		private static bool readyForPurchasing = false;
		/// <summary>
		/// True only after BillingInitializeSucceeded; it gates price requests and the pause and
		/// destroy handlers.
		/// </summary>
		private static bool billingAvailable = false;
		public static bool BillingAvailable
		{
			get
			{
				return billingAvailable;
			}
		}
		private static List<string> nonconsumableIds;
		/// <summary>
		/// When true, Purchase skips billing entirely and reports success after a half-second
		/// delay.
		/// </summary>
		public static bool FreePurchases = false;

		static List<string> productIds;

		/// <summary>
		/// Must run before any other member, because the handlers read productIds and
		/// nonconsumableIds. Each call adds another full set of handlers.
		/// </summary>
		public static void Init(List<string> products, List<string> nonconsumable)
		{
			productIds = products;
			nonconsumableIds = nonconsumable;
			// On success the service is resumed, prices are requested and nonconsumables are
			// restored with no offline alert.
			BFGAndroidNotificationCenter.Instance.BillingInitializeSucceeded += (NSNotification n) =>
			{
				Debug.Write(">>> Start using billing service");
				billingAvailable = true;
				BfgPurchase.SharedInstance().ResumeUsingService();
				RequestProductsInfo();
				RestorePurchases(false);
			};
			BFGAndroidNotificationCenter.Instance.BillingInitializeFailed += (NSNotification n) =>
			{
				Debug.Write("Failed to initialize billing");
				billingAvailable = false;
			};
			BFGAndroidNotificationCenter.Instance.PurchaseProductInformationSucceed += PurchaseProductInformationDidSucceed;
			BFGAndroidNotificationCenter.Instance.PurchaseProductInformationFailed += (NSNotification n) =>
			{
				Debug.Write("Failed to obtain product information");
			};

			BFGAndroidNotificationCenter.Instance.PurchaseAskUser += PurchaseAskUser;
			BFGAndroidNotificationCenter.Instance.PurchaseSucceeded += PurchaseSucceed;
			BFGAndroidNotificationCenter.Instance.PurchaseFailed += PurchaseFailedOrCancelled;
			BFGAndroidNotificationCenter.Instance.PurchaseCancelled += PurchaseFailedOrCancelled;
			BFGAndroidNotificationCenter.Instance.RestoreSucceeded += RestoreSucceeded;
			BFGAndroidNotificationCenter.Instance.RestoreFailed += RestoreFailed;
			BFGAndroidNotificationCenter.Instance.PlacementContentStartPurchase += PlacementStartedPurchase;
			BFGAndroidNotificationCenter.Instance.ConsumeSucceeded += ConsumeSucceeded;
			BFGAndroidNotificationCenter.Instance.ConsumeFailed += ConsumeFailed;

			// StartUsingService is attempted on every resume, but prices are refreshed only once
			// billing has come up.
			ActivityDelegate.Instance.Resumed += (Activity activity) => 
			{
				Debug.Write(">>> Resume billing service");
				if(!BfgPurchase.SharedInstance().StartUsingService())
				{
					Debug.Write("Billing service did not start");
				}
				if(billingAvailable)
				{
					RequestProductsInfo();
				}
			};
			// The stopwatch times StopUsingService for the diagnostic log line below.
			ActivityDelegate.Instance.Paused += (Activity activity) => 
			{
				var sw = new Stopwatch();
				sw.Start();
				if(billingAvailable)
				{
					Debug.Write(">>> Pause billing service");
					BfgPurchase.SharedInstance().StopUsingService();
				}
				sw.Stop();
				Logger.Write("[Diagnostic]: purchases stop using service: {0}ms", sw.ElapsedMilliseconds);
			};
			ActivityDelegate.Instance.Destroying += (Activity activity) => 
			{
				if(billingAvailable)
				{
					Debug.Write(">>> Terminating billing service");
					BfgPurchase.SharedInstance().CleanupService();
				}
			};
			// Every activity result is forwarded to the billing service, whatever its request
			// code.
			ActivityDelegate.Instance.ActivityResult += (int requestCode, Result resultCode, Intent data) => 
			{
				BfgPurchase.SharedInstance().HandleActivityResult(requestCode, (int)resultCode, data);
			};
			// Setup is repeated for each newly created activity, since SetupService takes the
			// current activity.
			ActivityDelegate.Instance.Created += (activity, bundle) => 
			{
				TrySetupService();
			};

			TrySetupService();
		}

		static void ConsumeFailed(NSNotification notification)
		{
			var productId = notification.Object.ToString();
			Debug.Write("Consume failed: {0}", productId);
		}

		/// <summary>
		/// Consumable purchases are reported here, after consumption, with the last argument false.
		/// </summary>
		static void ConsumeSucceeded(NSNotification notification)
		{
			var productId = notification.Object.ToString();
			Debug.Write("Consume succeeded: {0}", productId);
			if (ProductPurchased != null)
			{
				ProductPurchased(true, productId, "", false);
			}
		}

		public static void TrySetupService()
		{
			Debug.Write(">>> Setup billing service");
			BfgPurchase.SharedInstance().SetupService(ActivityDelegate.Instance.Activity);
		}

		/// <summary>
		/// A restored nonconsumable is reported with the last argument true; any other id is
		/// consumed, so it is reported later through ConsumeSucceeded. RestorePurchasesSuccess
		/// fires once per notification.
		/// </summary>
		static void RestoreSucceeded(NSNotification notification)
		{	
			var purchasedProduct = notification.Object.ToString();
			Debug.Write("Restore succeeded: {0}", notification.Object);
			if (purchasedProduct != null)
			{
				if (nonconsumableIds.Contains(purchasedProduct))
				{
					if (ProductPurchased != null)
					{
						ProductPurchased(true, purchasedProduct, "", true);
					}
				}
				else
				{
					ConsumePurchase(purchasedProduct);
				}
			}
			if (RestorePurchasesSuccess != null)
			{
				RestorePurchasesSuccess();
			}
			Kontagent.FireEvent("succeeded", 1, 1, "economy", "android", "restore_purchases");
		}

		static void RestoreFailed(NSNotification notification)
		{
			Debug.Write("Restore failed : {0}", notification.Message);
			Kontagent.FireEvent("failed", 1, 1, "economy", "android", "restore_purchases", notification.Message);
		}

		/// <summary>
		/// Undoes the lock set in Purchase before reporting.
		/// </summary>
		static void PurchaseSucceed(NSNotification notification)
		{
			UnlockOrientation();
			var productId = notification.Object.ToString();
			Logger.Write("Purchase succeeded for {0}", productId);
			Kontagent.FireEvent(productId, 1, 1, "economy", "android", "in-app_purchase_succeeded");
			// Consumables go through ConsumePurchase and are reported only from ConsumeSucceeded.
			if (!nonconsumableIds.Contains(productId))
			{
				// Consume to be able to buy same product another time
				ConsumePurchase(productId);
			}
			else
			{
				if (ProductPurchased != null)
				{
					ProductPurchased(true, productId, "", false);
				}
			}
		}

		/// <summary>
		/// The purchase is completed straight away with no prompt, and the started event fires here
		/// as well.
		/// </summary>
		static void PurchaseAskUser(NSNotification notification)
		{
			Debug.Write(">>> PurchaseAskUser: " + notification.Object.ToString());
			var productId = notification.Object.ToString();
			BfgPurchase.SharedInstance().CompletePurchase (productId);
			Kontagent.FireEvent(productId, 1, 1, "economy", "android", "in-app_purchase_started");
		}

		/// <summary>
		/// Failure and cancellation take the same path; ProductPurchased(false, ...) fires only
		/// after the dialog is closed.
		/// </summary>
		static void PurchaseFailedOrCancelled(NSNotification notification)
		{
			UnlockOrientation();
			var productId = notification.Object.ToString();
			if (productId != null)
			{
				Logger.Write("Purchase failed for {0}", productId);
				Kontagent.FireEvent(productId, 1, 1, "economy", "android", "in-app_purchase_failed");
			}

			var dialog = new PurchaseCancelledDialog();
			dialog.Closed += () => 
			{
				if (ProductPurchased != null)
					ProductPurchased(false, productId, "", false);
			};
		}

		/// <summary>
		/// Does nothing until Init has stored the ids and billing has initialized. A false return
		/// is logged as offline, and exceptions are logged rather than thrown.
		/// </summary>
		public static void RequestProductsInfo()
		{
			if (productIds == null || !billingAvailable)
				return;
			Debug.Write("Requesting product information ({0} products)", productIds.Count);
			try
			{
				if (!BfgPurchase.SharedInstance().AcquireProductInformation(productIds))
				{
					Debug.Write("Error product information loading: Offline");
				}
			}
			catch (Exception e)
			{
				Debug.Write("Error product information loading: " + e.ToString());
			}
		}

		static void PurchaseProductInformationDidSucceed(NSNotification notification)
		{
			// Products with no information are skipped, so no price event is raised for them.
			foreach(var productId in productIds)
			{
				var productInformation = BfgPurchase.SharedInstance().ProductInformation(productId);
				if (productInformation == null)
				{
					Debug.Write("Failed to obtain product information for: {0}", productId);
					continue;
				}
				var priceString = productInformation.Get ((Java.Lang.Object)"price").ToString();
				var currency = productInformation.Get ((Java.Lang.Object)"currency").ToString();
				var priceMicros = productInformation.Get ((Java.Lang.Object)"priceMicros").ToString();
				double price;
				// priceMicros holds millionths, so "1990000" becomes 1.99. If parsing fails, the
				// display string is still sent, with a null currency and price 0.
				if (double.TryParse(priceMicros, out price))
				{
					price /= 1000000.0;
					ProductPriceUpdated(productId, priceString, currency, price);
				}
				else
				{
					Logger.Write("Error: can't parse price ({0})", priceMicros);
					ProductPriceUpdated(productId, priceString, null, 0);
				}
			}
			// Readiness is set first, then pending consumables are consumed, so their rewards
			// arrive through ConsumeSucceeded; finally listeners learn that prices are done.
			readyForPurchasing = true;
			ConsumePurchases();
			FinishedReceivingPrices.SafeInvoke();
		}

		private static void ShowWaitBox()
		{
			if (waitBox == null)
				waitBox = new ConnectingDialog();
		}

		private static void HideWaitBox()
		{
			if (waitBox != null)
			{
				waitBox.Close();
				waitBox = null;
			}
		}

		public static void Purchase(string productId)
		{
			Logger.Write("Purchasing for {0}", productId);
			if (FreePurchases)
			{
				SimulatePurchase(productId);
				return;
			}
			// Before the price callback, a real purchase is dropped silently.
			if (!readyForPurchasing)
				return;
			Debug.Write(">>> BeginPurchase " + productId);
			LockOrientation();
			// When BeginPurchase returns false, the no-connection dialog appears only if the
			// network is down; otherwise nothing is shown.
			bool started = BfgPurchase.SharedInstance().BeginPurchase(productId);
			if(started)
			{
				Debug.Write("ProductId: " + productId);
				Kontagent.FireEvent(productId, 1, 1, "economy", "android", "in-app_purchase_started");
			}
			else
			{
				if (!Toolbox.IsNetworkAvailable())
				{
					new NoInternetConnectionDialog(false, Layer.Alert);
				}
			}
		}

		/// <summary>
		/// Consumes every known product not listed as nonconsumable, whether or not it is owned.
		/// </summary>
		private static void ConsumePurchases()
		{
			foreach (var productId in productIds)
			{
				if (!nonconsumableIds.Contains(productId)) 
				{
					ConsumePurchase (productId);
				}
			}
		}

		private static void ConsumePurchase(string productId)
		{
			Debug.Write(">>> Consuming: " + productId);
			BfgPurchase.SharedInstance().ConsumePurchase(productId);
		}

		private static void SimulatePurchase(string productId)
		{
			// The wait happens on a background thread, while dialog and event work is posted to
			// the main thread.
			new System.Threading.Thread(() =>
			{
				Application.InvokeOnMainThread(ShowWaitBox);
				System.Threading.Thread.Sleep(500);
				Application.InvokeOnMainThread(() =>
				{
					HideWaitBox();
					if (ProductPurchased != null)
						ProductPurchased(true, productId, "", false);
				});
			}).Start();
		}

		// alert is false if making first install request for restoring purchases
		public static void RestorePurchases(bool alertIfNoInternetConnection = true)
		{
			// Only nonconsumables are restored, with one RestorePurchase call per id. When
			// offline, the dialog appears only if the flag is true.
			if (Toolbox.IsNetworkAvailable())
			{				
				foreach(var id in nonconsumableIds)
				{
					Debug.Write("Restore purchase: {0}", id);
					BfgPurchase.SharedInstance().RestorePurchase(id);
				}
			}
			else if (alertIfNoInternetConnection)
			{
				new NoInternetConnectionDialog(false, Layer.Alert);
			}
		}

		private static void PlacementStartedPurchase(NSNotification notification)
		{
			// Parses a map-style string. For example, "{purchaseProductID=coins_1, x=y}" loses its
			// braces, splits on commas, then each part splits on '=', and the value under
			// purchaseProductID, "coins_1", is taken.
			var productId = notification.Object.ToString()
				.Trim(new [] { '{', '}' })
				.Split(',')
				.Select(s => s.Trim().Split('='))
				.ToDictionary(a => a[0], a => a[1])["purchaseProductID"];
			Debug.Write(">>> PlacementStartedPurchase " + productId);
			Purchase(productId);
		}

		/// <summary>
		/// Allows only the two orientations of the current family. For example, a portrait app
		/// keeps Portrait and UpsideDownPortrait.
		/// </summary>
		private static void LockOrientation()
		{
			Application.SupportedDeviceOrientations = The.Application.IsPortraitOrientation ? 
				DeviceOrientation.UpsideDownPortrait | DeviceOrientation.Portrait 
				: DeviceOrientation.LandscapeLeft | DeviceOrientation.LandscapeRight;
		}

		/// <summary>
		/// Called on both success and failure to release the lock set in Purchase.
		/// </summary>
		private static void UnlockOrientation()
		{
			Application.SupportedDeviceOrientations = DeviceOrientation.AllOrientations;
		}
	}
}

/*
 * Relays native notification-center messages to C# events through one shared instance. Initialize
 * registers that instance for a fixed set of notification names, each paired with the name of one
 * exported handler, and Terminate removes those registrations. Each handler only forwards the
 * incoming notification to its matching event, so game code subscribes to the events and never
 * sees the notification names. The branding handler is the exception: it lets only the first
 * completion through.
 */
using System;
using System.Runtime;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Dalrivel.Belvadex;
using Java.Interop;
using Java.Lang;
using Java.Util;
using Org.Json;

namespace Match
{
	/// <summary>
	/// Derives from Java.Lang.Object so the instance can be handed to the Java-side notification
	/// center as an observer.
	/// </summary>
	public class BFGAndroidNotificationCenter : Java.Lang.Object
	{
		/// <summary>
		/// Initialize and Terminate must be called on this instance; a second instance would hold
		/// its own registrations and events.
		/// </summary>
		public static readonly BFGAndroidNotificationCenter Instance = new BFGAndroidNotificationCenter();

		/// <summary>
		/// Startup and branding events, raised from the promo dashboard and branding notifications.
		/// </summary>
		public event Action<NSNotification> ColdStart;
		public event Action<NSNotification> WarmStart;
		public event Action<NSNotification> BrandingComplete;

		/// <summary>
		/// Billing, purchase, restore, consume and advertising-id events, each raised by the
		/// handler of the same base name.
		/// </summary>
		public event Action<NSNotification> BillingInitializeFailed;
		public event Action<NSNotification> BillingInitializeSucceeded;
		public event Action<NSNotification> PurchaseProductInformationSucceed;
		public event Action<NSNotification> PurchaseProductInformationFailed;
		public event Action<NSNotification> PurchaseSucceeded;
		public event Action<NSNotification> PurchaseFailed;
		public event Action<NSNotification> PurchaseCancelled;
		public event Action<NSNotification> PurchaseAskUser;
		public event Action<NSNotification> RestoreFailed;
		public event Action<NSNotification> RestoreSucceeded;
		public event Action<NSNotification> UDIDUpdated;
		public event Action<NSNotification> PlacementContentStartPurchase;
		public event Action<NSNotification> ConsumeSucceeded;
		public event Action<NSNotification> ConsumeFailed;

		/// <summary>
		/// Must run before any notification is expected; until then no handler is registered and no
		/// event fires.
		/// </summary>
		public void Initialize()
		{
			NSNotificationCenter notificationCenter = NSNotificationCenter.DefaultCenter();

			// The second argument is looked up by name, so it must match an [Export]ed method
			// below exactly; renaming a handler without updating its string stops that event from
			// firing.
			notificationCenter.AddObserver(this, "HandleColdStart", "BFGPROMODASHBOARD_NOTIFICATION_CONTINUE", null);
			notificationCenter.AddObserver(this, "HandleWarmStart", "BFGPROMODASHBOARD_NOTIFICATION_APPLICATION_RESUMED", null);
			notificationCenter.AddObserver(this, "HandleBrandingComplete", "BFGBRANDING_NOTIFICATION_COMPLETED", null);

			notificationCenter.AddObserver(this, "HandlePurchaseProductInformationSucceed", "NOTIFICATION_PURCHASE_PRODUCTINFORMATION", null);
			notificationCenter.AddObserver(this, "HandlePurchaseProductInformationFailed", "NOTIFICATION_PURCHASE_PRODUCTINFORMATION_FAILED", null);
			notificationCenter.AddObserver(this, "HandleBillingInitializeFailed", "NOTIFICATION_BILLING_INITIALIZE_FAILED", null);
			notificationCenter.AddObserver(this, "HandleBillingInitializeSucceeded", "NOTIFICATION_BILLING_INITIALIZE_SUCCEEDED", null);
			notificationCenter.AddObserver(this, "HandlePurchaseSucceeded", "NOTIFICATION_PURCHASE_SUCCEEDED", null);
			notificationCenter.AddObserver(this, "HandlePurchaseFailed", "NOTIFICATION_PURCHASE_FAILED", null);
			notificationCenter.AddObserver(this, "HandlePurchaseCancelled", "NOTIFICATION_PURCHASE_CANCELLED", null);
			notificationCenter.AddObserver(this, "HandlePurchaseAskUser", "NOTIFICATION_PURCHASE_ASKUSER", null);
			notificationCenter.AddObserver(this, "HandleRestoreFailed", "NOTIFICATION_RESTORE_FAILED", null);
			notificationCenter.AddObserver(this, "HandleRestoreSucceeded", "NOTIFICATION_RESTORE_SUCCEEDED", null);
			// The advertising-id notification is surfaced as UDIDUpdated.
			notificationCenter.AddObserver(this, "HandleUDIDUpdated", "BFG_NOTIFICATION_ADVERTISING_ID_AVAILABLE", null);
			notificationCenter.AddObserver(this, "HandleConsumeSucceeded", "NOTIFICATION_PURCHASE_CONSUMPTION_SUCCEEDED", null);
			notificationCenter.AddObserver(this, "HandleConsumeFailed", "NOTIFICATION_PURCHASE_CONSUMPTION_FAILED", null);
		}

		/// <summary>
		/// Removes this observer for every notification name it was added for, so no event fires
		/// afterwards until Initialize is called again.
		/// </summary>
		public void Terminate()
		{
			NSNotificationCenter.DefaultCenter().RemoveObserver(this);
		}

		/// <summary>
		/// [Export] publishes the method to Java under its own name, which is how the string passed
		/// to AddObserver reaches it.
		/// </summary>
		[Export]
		public void HandlePurchaseAskUser(NSNotification notification)
		{
			PurchaseAskUser.SafeInvoke(notification);
		}

		[Export]
		public void HandleColdStart(NSNotification notification)
		{
			ColdStart.SafeInvoke(notification);
		}

		[Export]
		public void HandleWarmStart(NSNotification notification)
		{
			WarmStart.SafeInvoke(notification);
		}

		/// <summary>
		/// Shared by every call of HandleBrandingComplete so that repeated or concurrent
		/// completions are recognised.
		/// </summary>
		object brandingLocker = new object();
		bool isBrandingCompletedOnce = false;

		[Export]
		public void HandleBrandingComplete(NSNotification notification)
		{
			// The test and the set happen under one lock, so of two simultaneous notifications
			// exactly one passes; the event is raised after the lock is released so subscribers do
			// not run while holding it.
			lock (brandingLocker) {
				if (isBrandingCompletedOnce) {
					return;
				}
				// The flag is never reset, so BrandingComplete fires at most once for the lifetime
				// of the instance.
				isBrandingCompletedOnce = true;
			}
			BrandingComplete.SafeInvoke(notification);
		}
			
		[Export]
		public void HandleBillingInitializeFailed(NSNotification notification)
		{
			BillingInitializeFailed.SafeInvoke(notification);
		}

		[Export]
		public void HandleBillingInitializeSucceeded(NSNotification notification)
		{
			BillingInitializeSucceeded.SafeInvoke(notification);
		}

		[Export]
		public void HandlePurchaseProductInformationSucceed(NSNotification notification)
		{
			PurchaseProductInformationSucceed.SafeInvoke(notification);
		}

		[Export]
		public void HandlePurchaseProductInformationFailed(NSNotification notification)
		{
			PurchaseProductInformationFailed.SafeInvoke(notification);
		}

		[Export]
		public void HandlePurchaseSucceeded(NSNotification notification)
		{
			PurchaseSucceeded.SafeInvoke(notification);
		}

		[Export]
		public void HandlePurchaseFailed(NSNotification notification)
		{
			PurchaseFailed.SafeInvoke(notification);
		}

		[Export]
		public void HandlePurchaseCancelled(NSNotification notification)
		{
			PurchaseCancelled.SafeInvoke(notification);
		}

		[Export]
		public void HandleRestoreFailed(NSNotification notification)
		{
			RestoreFailed.SafeInvoke(notification);
		}

		[Export]
		public void HandleRestoreSucceeded(NSNotification notification)
		{
			RestoreSucceeded.SafeInvoke(notification);
		}

		[Export]
		public void HandleUDIDUpdated(NSNotification notification)
		{
			UDIDUpdated.SafeInvoke(notification);
		}
		[Export]
		public void HandleConsumeSucceeded(NSNotification notification)
		{
			ConsumeSucceeded.SafeInvoke(notification);
		}
		[Export]
		public void HandleConsumeFailed(NSNotification notification)
		{
			ConsumeFailed.SafeInvoke(notification);
		}
		/// <summary>
		/// Initialize adds no observer for this method, so it runs only if something calls it by
		/// its exported name.
		/// </summary>
		[Export]
		public void HandlePlacementContentStartPurchase(NSNotification notification)
		{
			PlacementContentStartPurchase.SafeInvoke(notification);
		}
	}
}

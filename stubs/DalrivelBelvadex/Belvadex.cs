// Stand-in for the pieces of the publisher SDK binding (Com.Dalrivel.Belvadex, plus one exception of 001's sign-in
// binding) that 001 names but does not hold. Compiled into 001's own project: the implementors implement its listener
// interfaces. No Java VM runs here, so nothing calls the listener methods and they do nothing.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex
{
	public class NSNotification : Java.Lang.Object { }

	// The SDK's notification centre: nothing posts here, so observers are never called.
	public class NSNotificationCenter : Java.Lang.Object
	{
		static readonly NSNotificationCenter center = new NSNotificationCenter ();
		public static NSNotificationCenter DefaultCenter () => center;
		public void AddObserver (Java.Lang.Object observer, string selector, string name, Java.Lang.Object sender) { }
		public void RemoveObserver (Java.Lang.Object observer) { }
	}
	public interface ILorvozaManagerPauseResumeDelegate : IJavaObject { }

	public interface IBfgManagerPauseResumeDelegate : IJavaObject
	{
		void BfgManagerShouldPauseGame ();
		void BfgManagerShouldResumeGame ();
	}

	// The application-not-responding watchdog: no main thread is watched here.
	public class ANRWatchdog : Java.Lang.Object
	{
		public void Start () { }
	}

	// Screen on/off broadcasts: no Android system sends them here.
	// The SDK's rating prompt: nothing is shown.
	public class BfgRating : Java.Lang.Object
	{
		public static void MainMenuRateApp () { }
	}

	public class BfgScreenReceiver : Android.Content.BroadcastReceiver
	{
		public override void OnReceive (Android.Content.Context context, Android.Content.Intent intent) { }
	}
}

namespace Com.Dalrivel.Belvadex.Bfgutils
{
	// The SDK's device id: no device answers here.
	public static class BfgUtils
	{
		public static string BfgUDID () => null;
	}

	public class LorvozaGraphics : Java.Lang.Object
	{
		public class LorvozaAnchorLocation : Java.Lang.Object { }
		public class LorvozaRect : Java.Lang.Object { }
	}
}

namespace Com.Dalrivel.Belvadex.Bfgreporting
{
	// The SDK's sign-in front: nobody is signed in here, and the sign-in screens are not shown.
	public class BfgRave : Java.Lang.Object
	{
		static readonly BfgRave shared = new BfgRave ();
		public static BfgRave SharedInstance () => shared;
		public bool IsRaveInitialized => false;
		public bool IsCurrentAuthenticated => false;
		public bool IsCurrentGuest => false;
		public string CurrentRaveId () => null;
		public void SetDelegate (Java.Lang.Object raveDelegate) { }
		public void SetupLoginStatusCallbackWithExternalCallback (CO.Valmelia.Sdk.Login.IRaveLoginStatusListener listener) { }
		public void PresentSignIn (Android.App.Activity activity, string placement) { }
		public void PresentProfile (Android.App.Activity activity, string placement) { }
		public interface IBfgRaveDelegate : IJavaObject { }
		public class LoginDetails : Java.Lang.Object { }
	}

	// Crash-report keys: no report is sent from here.
	public class BfgCrashlytics : Java.Lang.Object
	{
		static readonly BfgCrashlytics shared = new BfgCrashlytics ();
		public static BfgCrashlytics SharedInstance () => shared;
		public void SetString (string key, string value) { }
	}

	// Attribution tracking: no event is sent from here.
	public class BfgHasOffers : Java.Lang.Object
	{
		static readonly BfgHasOffers shared = new BfgHasOffers ();
		public static BfgHasOffers SharedInstance () => shared;
		public void LogMobileAppTrackingCustomEvent (string name) { }
	}
}

namespace Com.Dalrivel.Belvadex.Bfgpurchase
{
	public class Purchase : Java.Lang.Object { }
	public class SkuDetails : Java.Lang.Object { }

	public abstract class BfgPurchase : Java.Lang.Object
	{
		internal static IntPtr class_ref => IntPtr.Zero;
		protected BfgPurchase (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public abstract string AppstoreName { get; }
		public abstract string CurrentUser { get; set; }
		public abstract IPublicInventory VolatileInventory { get; }
		public abstract bool AcquireProductInformation ();
		public abstract bool AcquireProductInformation (string p0);
		public abstract bool AcquireProductInformation (IList<string> p0);
		public abstract bool BeginPurchase ();
		public abstract bool BeginPurchase (string p0);
		public abstract bool CanStartPurchase ();
		public abstract bool CanStartPurchase (string p0);
		public abstract void CleanupService ();
		public abstract void CompletePurchase (string p0);
		public abstract void ConsumePurchase (string p0);
		public abstract void DefineConsumableSKUs (ICollection<string> p0);
		public abstract void FinishPurchase (string p0);
		public abstract bool PostCurrentInventory ();
		public abstract Java.Util.Hashtable ProductInformation ();
		public abstract Java.Util.Hashtable ProductInformation (string p0);
		public abstract void RestorePurchase ();
		public abstract void RestorePurchase (string p0);
		public abstract void RestorePurchase (IList<string> p0);
		public abstract void ResumeUsingService ();
		public abstract void SetCurrentUserMarketplace (string p0);
		public abstract void SetupService (Android.App.Activity p0);
		public abstract bool StartUsingService ();
		public abstract void StopUsingService ();
	}
}

namespace Com.Dalrivel.Belvadex.Deeplinking
{
	public interface IBfgDeferredDeepLinkListener : IJavaObject { }
	public class BfgDeferredDeepLinkEventArgs : EventArgs { }

	internal sealed class IBfgDeferredDeepLinkListenerImplementor : Java.Lang.Object, IBfgDeferredDeepLinkListener
	{
		public IBfgDeferredDeepLinkListenerImplementor (object sender) { }
		public EventHandler<BfgDeferredDeepLinkEventArgs> Handler;
		internal static bool __IsEmpty (IBfgDeferredDeepLinkListenerImplementor value) => value.Handler == null;
	}
}

namespace Com.Dalrivel.Belvadex.LorvozaGdpr
{
	internal sealed class ILorvozaPolicyListenerImplementor : Java.Lang.Object, ILorvozaPolicyListener
	{
		public ILorvozaPolicyListenerImplementor (object sender) { }
		public EventHandler OnPoliciesCompletedHandler, WillShowPoliciesHandler;
		public void WillShowPolicies () { }
		public void OnPoliciesCompleted () { }
		internal static bool __IsEmpty (ILorvozaPolicyListenerImplementor value) => value.OnPoliciesCompletedHandler == null && value.WillShowPoliciesHandler == null;
	}
}

namespace Xamarin.Facebook
{
	public class FacebookException : Java.Lang.Exception { }
}

// JNI marshal delegates that the parts' own JniMarshalDelegates.cs lacks (P/L = IntPtr, I = int, Z = bool, V = void).
internal delegate void _JniMarshal_PPIIL_V (IntPtr jnienv, IntPtr klass, int p0, int p1, IntPtr p2);
internal delegate IntPtr _JniMarshal_PPII_L (IntPtr jnienv, IntPtr klass, int p0, int p1);
internal delegate IntPtr _JniMarshal_PPLIILIIZ_L (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, IntPtr p3, int p4, int p5, bool p6);
internal delegate void _JniMarshal_PPLILIII_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, IntPtr p2, int p3, int p4, int p5);
internal delegate IntPtr _JniMarshal_PPLI_L (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1);
internal delegate void _JniMarshal_PPLZIL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1, int p2, IntPtr p3);
internal delegate IntPtr _JniMarshal_PPZ_L (IntPtr jnienv, IntPtr klass, bool p0);

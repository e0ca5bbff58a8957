// Stand-in for the publisher SDK classes that 011 calls statically and whose generated code is not in the
// tree (bfgManager, bfgRave, RaveSocial, bfgPushNotificationManager, bfgutils, bfgPurchase, bfgCrashlytics).
// The native SDK is not here: calls are logged and do nothing, callbacks never come (a login answers an error), and reads answer as a
// device with no account, no consent given and no purchase: not signed in, nothing accepted, nothing bought.
using System;
using System.Runtime.CompilerServices;
using CyvaRio;
using Foundation;
using UIKit;

namespace CyvaRio
{
	static class NativeSdk
	{
		public static void Call ([CallerMemberName] string member = null) => Console.WriteLine ("[iOS stand-in] not sent to the native SDK: " + member);
		public static T Call<T> (T answer, [CallerMemberName] string member = null) { Call (member); return answer; }
	}

	public static class bfgManager
	{
		public static bool IsInitialized => false;
		public static bool ATTSelectionRequired => false;
		public static bool InitWithLaunchOptions (NSDictionary launchOptions) => NativeSdk.Call (false);
		public static bool StartWithParentViewController (UIViewController parentViewController) => NativeSdk.Call (false);
		public static bool ApplicationOpenURL (NSUrl url, NSDictionary<NSString, NSObject> options) => NativeSdk.Call (false);
		public static bool ApplicationContinueUserActivity (NSUserActivity userActivity, Action<NSArray> restorationHandler) => NativeSdk.Call (false);
		public static void ApplicationDidReceiveRemoteNotification (NSDictionary userInfo) => NativeSdk.Call ("ApplicationDidReceiveRemoteNotification " + userInfo);
		// No policy dialog shows here: the policies are done at once, with nothing accepted.
		public static void AddPolicyListener (NSObject listener, bfgManagerWillShowPoliciesBlock willShowPolicies, bfgManagerOnPoliciesCompletedBlock onPoliciesCompleted) => onPoliciesCompleted ();
		public static bool DidAcceptPolicyControl (string policyControl) => NativeSdk.Call (false);
		public static void LimitEventAndDataUsage (bool limitData) => NativeSdk.Call ();
		public static void RequestTrackingAuthorization () => NativeSdk.Call ();
		public static void ShowSupport () => NativeSdk.Call ();
		public static void ShowTerms () => NativeSdk.Call ();
		public static void ShowPrivacy () => NativeSdk.Call ();
		public static bool ShowWebBrowser (string startPage) => NativeSdk.Call (false);
	}

	public static class bfgRave
	{
		public static string CurrentRaveId => null;
		public static string LastRaveId => null;
		public static string GetAuthSource => null;
		public static string GetCurrentFacebookPermissions => null;
		public static bool IsCurrentAuthenticated => false;
		// The sign-in SDK is ready at once, with nobody signed in.
		public static bool IsRaveInitialized => true;
		public static bool FacebookClassicLoginModeEnabled => false;
		static bfgRaveDelegate raveDelegate;
		public static void SetDelegate (bfgRaveDelegate @delegate)
		{
			NativeSdk.Call ();
			raveDelegate = @delegate;
		}
		public static void ListenForRaveReady (bfgRaveReadyCompletionBlock completion) => completion (null, null);
		public static void SetupLoginStatusCallbackWithExternalCallback (RaveLoginStatusCallback externalCallback) => NativeSdk.Call ();
		// Nobody signs in here: the sign-in is cancelled at once.
		public static void PresentSignIn ()
		{
			NativeSdk.Call ();
			raveDelegate?.BfgRaveSignInCancelled ();
		}
		public static void PresentProfile () => NativeSdk.Call ();
		public static void SetFacebookReadPermissions (string permissions) => NativeSdk.Call ();
		public static void EnableFBClassicLoginMode (bool isEnabled) => NativeSdk.Call ();
		// Nobody is signed in, so no account waits on the SDK's side: the request succeeds at once.
		public static void RequestAccountDeletion ()
		{
			NativeSdk.Call ();
			NSNotificationCenter.DefaultCenter.PostNotificationName ("BFG_RAVE_ACCOUNT_DELETION_REQUEST_SUCCEEDED", null);
		}
	}

	public class bfgPurchaseObject : NSObject
	{
		public string ProductId => null;
		public bool Restore => false;
		public StoreKit.SKPaymentTransaction PaymentTransaction => null;
	}

	// The users manager is there before any sign-in; the other managers are only reached once
	// IsInitialized, which answers false.
	public static class RaveSocial
	{
		static readonly RaveUsersManager usersManager = new RaveUsersManager ();
		public static RaveUsersManager UsersManager => usersManager;
		public static RaveAuthenticationManager AuthenticationManager => null;
		public static RaveContactsManager ContactsManager => null;
		public static bool IsInitialized => false;
		public static bool IsLoggedIn => false;
		public static bool IsLoggedInAsGuest => false;
		public static bool IsAuthenticated => false;
		public static bool IsProviderReady (string providerName) => NativeSdk.Call (false);
		public static bool HandleURL (NSUrl url, string sourceApplication, NSObject annotation) => NativeSdk.Call (false);
		public static void LogOut (RaveCompletionCallback callback) => NativeSdk.Call ();
		public static void ConnectTo (string pluginKeyName, RaveCompletionCallback callback) => NativeSdk.Call ();
		// A login asked for (Facebook's) answers with an error: the player stays signed out.
		public static void LoginWith (string pluginKeyName, RaveCompletionCallback callback) { NativeSdk.Call (); callback (new NSError ()); }
	}

	[Register ("RaveUsersManager", true)]
	public class RaveUsersManager : RaveObject, IRaveUsersManager
	{
		internal RaveUsersManager () : base (NSObjectFlag.Empty) { }
		public virtual RaveUser Current => null;
		public virtual void AddCurrentUserObserver (RaveCurrentUserObserver observer) => NativeSdk.Call ();
		public virtual void UpdateCurrent (RaveCompletionCallback callback) => NativeSdk.Call ();
		public virtual void FetchAccessToken (RaveAccessTokenCallback callback) => NativeSdk.Call ();
	}

	[Register ("RaveAuthenticationManager", true)]
	public class RaveAuthenticationManager : NSObject, IRaveAuthenticationManager
	{
		public virtual NSObject [] ConnectPlugins => null;
	}

	public static class bfgPushNotificationManager
	{
		public static void RegisterForPushNotifications () => NativeSdk.Call ();
	}

	public static class bfgutils
	{
		// ATT authorization status 0: not determined, no consent given.
		public static NSNumber AttStatus () => NativeSdk.Call (new NSNumber (0));
	}

	public static class bfgPurchase
	{
		public static bool StartService (out NSError error) { error = null; return NativeSdk.Call (false); }
		public static void AcquireProductInformationForProducts (NSSet productIds) => NativeSdk.Call ();
		public static NSDictionary ProductInformation (string productId) => NativeSdk.Call<NSDictionary> (null);
		public static bool CanStartPurchase (string productId) => NativeSdk.Call (false);
		public static void StartPurchase (string productId) => NativeSdk.Call ();
		// Nothing was bought: the store's restore finishes with nothing restored.
		public static void RestorePurchases ()
		{
			NativeSdk.Call ();
			NSNotificationCenter.DefaultCenter.PostNotificationName ("NOTIFICATION_RESTORE_SUCCEEDED", null);
		}
	}
}

namespace AlreTia.Firebase.Crashlytics
{
	[Register ("bfgCrashlytics", true)]
	public class bfgCrashlytics : NSObject
	{
		static readonly bfgCrashlytics instance = new bfgCrashlytics ();
		bfgCrashlytics () { }
		public static bfgCrashlytics GetInstance () => instance;
		public virtual void Start () => NativeSdk.Call ();
		public virtual void Log (string message) => NativeSdk.Call ();
		public virtual void SetCustomKey (string key, NSObject value) => NativeSdk.Call ();
	}
}

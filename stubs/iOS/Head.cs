// Stand-in for the Xamarin.iOS host pieces that the iOS start (the app delegate) and the game's iOS files name:
// the delegate's callbacks are plain virtuals that the start calls, and their bases do nothing; the user is never
// asked, so no authorization is granted; no Game Center player is signed in and the store queue stays empty.
using System;
using Foundation;
using UIKit;

namespace UIKit
{
	public class UIApplicationDelegate : NSObject
	{
		public virtual bool FinishedLaunching (UIApplication application, NSDictionary launchOptions) => false;
		public virtual bool OpenUrl (UIApplication app, NSUrl url, NSDictionary options) => false;
		public virtual bool ContinueUserActivity (UIApplication application, NSUserActivity userActivity, UIApplicationRestorationHandler completionHandler) => false;
		public virtual void OnActivated (UIApplication application) { }
		public virtual void OnResignActivation (UIApplication application) { }
		public virtual void DidEnterBackground (UIApplication application) { }
		public virtual void WillEnterForeground (UIApplication application) { }
		public virtual void ReceiveMemoryWarning (UIApplication application) { }
		public virtual void RegisteredForRemoteNotifications (UIApplication application, NSData deviceToken) { }
		public virtual void FailedToRegisterForRemoteNotifications (UIApplication application, NSError error) { }
		public virtual void ReceivedRemoteNotification (UIApplication application, NSDictionary userInfo) { }
		public virtual void ReceivedLocalNotification (UIApplication application, UILocalNotification notification) { }
		public virtual void DidRegisterUserNotificationSettings (UIApplication application, UIUserNotificationSettings notificationSettings) { }
	}

	public class UITouch : NSObject { }
}

namespace Foundation
{
	public partial class NSSet
	{
		public static NSSet MakeNSObjectSet<T> (T [] objs) where T : NSObject => new NSSet ();
	}
}

namespace ObjCRuntime
{
	public class ObjCException : Exception { }
}

namespace GameKit
{
	public partial class GKLocalPlayer
	{
		public static GKLocalPlayer LocalPlayer { get; } = new GKLocalPlayer ();
		public bool Authenticated => false;
		// Set, it is called at once as GameKit does: no sign-in view to show and nobody signed in.
		Action<UIViewController, NSError> authenticateHandler;
		public Action<UIViewController, NSError> AuthenticateHandler { get => authenticateHandler; set { authenticateHandler = value; value?.Invoke (null, null); } }
		public void Authenticate (Action<NSError> handler) => handler?.Invoke (null);
	}

	public partial class GKAchievement
	{
		public GKAchievement (string identifier) { Identifier = identifier; }
		public string Identifier { get; }
		public double PercentComplete { get; set; }
		public bool ShowsCompletionBanner { get; set; }
		public void ReportAchievement (Action<NSError> completionHandler) { }
		public static void ResetAchivements (Action<NSError> completionHandler) { }
		public static void LoadAchievements (Action<GKAchievement [], NSError> completionHandler) { }
	}
}

namespace StoreKit
{
	public enum SKPaymentTransactionState : long
	{
		Purchasing,
		Purchased,
		Failed,
		Restored,
		Deferred,
	}

	public class SKPayment : NSObject
	{
		public string ProductIdentifier { get; }
	}

	public partial class SKPaymentTransaction
	{
		public SKPayment Payment { get; }
		public SKPaymentTransactionState TransactionState { get; }
	}

	public class SKPaymentQueue : NSObject
	{
		public static SKPaymentQueue DefaultQueue { get; } = new SKPaymentQueue ();
		public SKPaymentTransaction [] Transactions => new SKPaymentTransaction [0];
		public void FinishTransaction (SKPaymentTransaction transaction) { }
	}
}

namespace UserNotifications
{
	[Flags]
	public enum UNAuthorizationOptions : ulong
	{
		Badge = 1,
		Sound = 2,
		Alert = 4,
		ProvidesAppNotificationSettings = 32,
	}

	public partial class UNUserNotificationCenter
	{
		public void RequestAuthorization (UNAuthorizationOptions options, Action<bool, NSError> completionHandler) => completionHandler?.Invoke (false, null);
	}
}

namespace Lime
{
	/// <summary>
	/// The engine's iOS app delegate: the game's window, activated and deactivated with the app, and the memory
	/// warning handed on to the game.
	/// </summary>
	public class AppDelegate : UIApplicationDelegate
	{
		public AppDelegate () { Instance = this; }
		public static AppDelegate Instance { get; private set; }
		public UIWindow Window { get; set; } = new UIWindow ();
		public event Action LowMemory;
		public override void ReceiveMemoryWarning (UIApplication application) => LowMemory?.Invoke ();
		public override void OnActivated (UIApplication application) => (Application.MainWindow as Window)?.Activate ();
		public override void OnResignActivation (UIApplication application) => (Application.MainWindow as Window)?.Deactivate ();
	}
}

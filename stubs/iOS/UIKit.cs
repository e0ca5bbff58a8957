// Stand-in for Xamarin.iOS's UIKit: views and controllers are plain objects; nothing is drawn.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public enum UIInterfaceOrientation : long { }

	public class UIView : NSObject
	{
		protected UIView (NSObjectFlag t) : base (t) { }
		protected internal UIView (NativeHandle handle) : base (handle) { }
		public CGRect Frame { get; set; }
		public CGRect Bounds { get; set; }
		public bool Hidden { get; set; }
		public void AddSubview (UIView view) { }
		public void RemoveFromSuperview () { }

		public class UIViewAppearance : UIAppearance
		{
			protected internal UIViewAppearance (NativeHandle handle) : base (handle) { }
		}
	}

	public class UIButton : UIView
	{
		protected UIButton (NSObjectFlag t) : base (t) { }
		protected internal UIButton (NativeHandle handle) : base (handle) { }

		public class UIButtonAppearance : UIViewAppearance
		{
			protected internal UIButtonAppearance (NativeHandle handle) : base (handle) { }
		}
	}

	public class UIAlertView : UIView
	{
		protected UIAlertView (NSObjectFlag t) : base (t) { }
	}

	public class UIAppearance : NSObject
	{
		protected internal UIAppearance (NativeHandle handle) : base (handle) { }
		public static NativeHandle GetAppearance (NativeHandle class_ptr, params Type [] whenFoundIn) => NativeHandle.Zero;
		public static NativeHandle GetAppearance (NativeHandle class_ptr, UITraitCollection traits) => NativeHandle.Zero;
		public static NativeHandle GetAppearance (NativeHandle class_ptr, UITraitCollection traits, params Type [] whenFoundIn) => NativeHandle.Zero;
	}

	public class UIViewController : NSObject
	{
		protected UIViewController (NSObjectFlag t) : base (t) { }
		protected internal UIViewController (NativeHandle handle) : base (handle) { }
		public void SetNeedsUpdateOfSupportedInterfaceOrientations () { }
	}

	public class UIAlertController : UIViewController
	{
		protected UIAlertController (NSObjectFlag t) : base (t) { }
	}

	public enum UIApplicationState : long
	{
		Active,
		Inactive,
		Background,
	}

	public delegate void UIApplicationRestorationHandler (NSObject [] uiObjects);

	// The app object. Main plays UIKit's part: it makes the delegate registered under the given name, launches and
	// activates it, runs the engine's window for the frames that "--frames N" asks (600 by default), then resigns.
	public class UIApplication : NSObject
	{
		public static void Main (string [] args, string principalClassName, string delegateClassName)
		{
			var frames = Lime.Application.FramesAsked (args);
			// A phone runs the app in its own folder.
			Environment.CurrentDirectory = AppContext.BaseDirectory;
			var type = AppDomain.CurrentDomain.GetAssemblies ().Where (a => !a.IsDynamic).SelectMany (a => a.GetExportedTypes ())
				.First (t => (Attribute.GetCustomAttribute (t, typeof (RegisterAttribute), false) as RegisterAttribute)?.Name == delegateClassName);
			var app = SharedApplication;
			var appDelegate = (UIApplicationDelegate) Activator.CreateInstance (type);
			appDelegate.FinishedLaunching (app, null);
			app.ApplicationState = UIApplicationState.Active;
			appDelegate.OnActivated (app);
			Lime.Application.RunFrames (frames);
			app.ApplicationState = UIApplicationState.Inactive;
			appDelegate.OnResignActivation (app);
			app.ApplicationState = UIApplicationState.Background;
			appDelegate.DidEnterBackground (app);
		}

		public static UIApplication SharedApplication { get; } = new UIApplication ();
		public static readonly NSString LaunchOptionsLocalNotificationKey = new NSString ("UIApplicationLaunchOptionsLocalNotificationKey");
		public const double BackgroundFetchIntervalMinimum = 0;
		public UIWindow KeyWindow => null;
		public UIApplicationState ApplicationState { get; private set; } = UIApplicationState.Background;
		public nint ApplicationIconBadgeNumber { get; set; }
		public bool IdleTimerDisabled { get; set; }
		public UIUserNotificationSettings CurrentUserNotificationSettings { get; private set; } = new UIUserNotificationSettings ();
		public void RegisterUserNotificationSettings (UIUserNotificationSettings settings) { }
		public void RegisterForRemoteNotifications () { }
		public void SetMinimumBackgroundFetchInterval (double minimumBackgroundFetchInterval) { }
		public void CancelAllLocalNotifications () { }
		public void ScheduleLocalNotification (UILocalNotification notification) { }
	}

	public class UIApplicationOpenUrlOptions
	{
		public UIApplicationOpenUrlOptions (NSDictionary dictionary) { SourceApplication = dictionary? ["UIApplicationOpenURLOptionsSourceApplicationKey"] as NSString; Annotation = dictionary? ["UIApplicationOpenURLOptionsAnnotationKey"]; }
		public string SourceApplication { get; }
		public NSObject Annotation { get; }
	}

	public class UIWindow : UIView
	{
		public UIWindow () : base (NSObjectFlag.Empty) { }
		public UIViewController RootViewController { get; set; }
	}

	public class UIDevice : NSObject
	{
		public static UIDevice CurrentDevice { get; } = new UIDevice ();
		public string Name => Environment.MachineName;
		public bool CheckSystemVersion (int major, int minor) => false;
	}

	public enum UIDeviceOrientation : long
	{
		Portrait = 1,
		LandscapeLeft = 3,
	}

	public enum UIBlurEffectStyle : long { ExtraDark }

	public class UIVisualEffect : NSObject { }

	public class UIBlurEffect : UIVisualEffect
	{
		public static UIBlurEffect FromStyle (UIBlurEffectStyle style) => new UIBlurEffect ();
	}

	public class UIVisualEffectView : UIView
	{
		public UIVisualEffectView (UIVisualEffect effect) : base (NSObjectFlag.Empty) { }
	}

	public class UIImagePickerController : UIViewController
	{
		public UIImagePickerController () : base (NSObjectFlag.Empty) { }
	}

	public class UILocalNotification : NSObject
	{
		public NSDate FireDate { get; set; }
		public NSTimeZone TimeZone { get; set; }
		public string AlertBody { get; set; }
		public NSCalendarUnit RepeatInterval { get; set; }
		public nint ApplicationIconBadgeNumber { get; set; }
		public string SoundName { get; set; }
		public NSDictionary UserInfo { get; set; }
	}

	public class UIAlertViewDelegate : NSObject { }
	public class UIImage : NSObject { }
	public class UITraitCollection : NSObject { }
	public class UIUserNotificationCategory : NSObject { }
	[Flags]
	public enum UIUserNotificationType : ulong
	{
		None = 0,
		Badge = 1,
		Sound = 2,
		Alert = 4,
	}

	public class UIUserNotificationSettings : NSObject
	{
		public static UIUserNotificationSettings GetSettingsForTypes (UIUserNotificationType types, NSSet categories) => new UIUserNotificationSettings { Types = types };
		public UIUserNotificationType Types { get; private set; }
	}
}

namespace Lime
{
	// The engine's iOS views: no Metal device here.
	public static class MetalGameView
	{
		public static bool IsMetalSupported () => false;
	}

	public class GameController : UIKit.UIViewController
	{
		GameController () : base (NSObjectFlag.Empty) { }
	}
}

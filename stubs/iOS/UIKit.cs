// Stand-in for Xamarin.iOS's UIKit: views and controllers are plain objects; nothing is drawn.
using System;
using System.Collections.Generic;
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

	// The app object. Main plays UIKit's part: it makes the delegate registered under the given name and launches it
	// ("--notification ID": from a tapped local notification, whose id comes in the launch options and a response to
	// the notification centre's delegate), activates it and runs the engine's window for half the frames that
	// "--frames N" asks (600 by default). Then a memory warning comes, the app goes to the background, where a remote
	// push comes ("--push JSON", its payload), and back to the foreground, opened with a link ("--link URL") from
	// itself; it runs the other half and goes to the background again. Registering for remote notifications answers
	// with a device token; the local notifications that the app schedules are kept and shown (logged) once the run
	// passes their time, or as soon as the app is in the background with "--notifications-now".
	public class UIApplication : NSObject
	{
		UIApplicationDelegate appDelegate;
		readonly List<UILocalNotification> scheduled = new List<UILocalNotification> ();

		public static void Main (string [] args, string principalClassName, string delegateClassName)
		{
			var frames = Lime.Application.FramesAsked (args);
			// A phone runs the app in its own folder.
			Environment.CurrentDirectory = AppContext.BaseDirectory;
			var type = AppDomain.CurrentDomain.GetAssemblies ().Where (a => !a.IsDynamic).SelectMany (a => a.GetExportedTypes ())
				.First (t => (Attribute.GetCustomAttribute (t, typeof (RegisterAttribute), false) as RegisterAttribute)?.Name == delegateClassName);
			var app = SharedApplication;
			var appDelegate = app.appDelegate = (UIApplicationDelegate) Activator.CreateInstance (type);
			var notification = Option (args, "--notification");
			// The user info that the game writes into its notifications (LocalNotifications.PostNotification).
			var tapped = notification == null ? null : new UILocalNotification { UserInfo = new NSDictionary (new [] { new NSString ("notificaion_id") }, new [] { new NSString (notification) }) };
			appDelegate.FinishedLaunching (app, tapped == null ? null : new NSDictionary (new [] { LaunchOptionsLocalNotificationKey }, new [] { tapped }));
			if (tapped != null)
				(UserNotifications.UNUserNotificationCenter.Current.Delegate as UserNotifications.UNUserNotificationCenterDelegate)?.DidReceiveNotificationResponse (UserNotifications.UNUserNotificationCenter.Current, new UserNotifications.UNNotificationResponse (), () => { });
			app.Activate (appDelegate);
			Lime.Application.RunFrames (frames / 2);
			appDelegate.ReceiveMemoryWarning (app);
			app.EnterBackground (appDelegate, args);
			if (Option (args, "--push") is string push)
				appDelegate.ReceivedRemoteNotification (app, (NSDictionary) FromJson (System.Text.Json.JsonDocument.Parse (push).RootElement));
			app.ApplicationState = UIApplicationState.Inactive;
			appDelegate.WillEnterForeground (app);
			if (Option (args, "--link") is string link)
				appDelegate.OpenUrl (app, new NSUrl (link), new NSDictionary (new [] { new NSString ("UIApplicationOpenURLOptionsSourceApplicationKey"), new NSString ("UIApplicationOpenURLOptionsAnnotationKey") }, new NSObject [] { new NSString (NSBundle.MainBundle.BundleIdentifier), new NSObject () }));
			app.Activate (appDelegate);
			Lime.Application.RunFrames (frames - frames / 2);
			app.EnterBackground (appDelegate, args);
		}

		static string Option (string [] args, string name) => Array.IndexOf (args, name) is var i && i >= 0 ? args [i + 1] : null;

		static NSObject FromJson (System.Text.Json.JsonElement e) => e.ValueKind switch {
			System.Text.Json.JsonValueKind.Object => new NSDictionary (e.EnumerateObject ().Select (p => (NSObject) new NSString (p.Name)).ToArray (), e.EnumerateObject ().Select (p => FromJson (p.Value)).ToArray ()),
			System.Text.Json.JsonValueKind.Number => new NSNumber (e.GetDouble ()),
			_ => new NSString (e.ToString ()),
		};

		void Activate (UIApplicationDelegate appDelegate)
		{
			ApplicationState = UIApplicationState.Active;
			appDelegate.OnActivated (this);
			ShowDue (false);
		}

		void EnterBackground (UIApplicationDelegate appDelegate, string [] args)
		{
			ApplicationState = UIApplicationState.Inactive;
			appDelegate.OnResignActivation (this);
			ApplicationState = UIApplicationState.Background;
			appDelegate.DidEnterBackground (this);
			ShowDue (args.Contains ("--notifications-now"));
		}

		// A notification due while the app is active goes to its delegate instead of the screen.
		void ShowDue (bool all)
		{
			foreach (var n in scheduled.Where (n => all || (DateTime) n.FireDate <= DateTime.UtcNow).ToArray ()) {
				scheduled.Remove (n);
				if (ApplicationState == UIApplicationState.Active)
					appDelegate.ReceivedLocalNotification (this, n);
				else
					Console.WriteLine ("[iOS stand-in] notification shown: " + n.AlertBody);
			}
		}

		public static UIApplication SharedApplication { get; } = new UIApplication ();
		public static readonly NSString LaunchOptionsLocalNotificationKey = new NSString ("UIApplicationLaunchOptionsLocalNotificationKey");
		public const double BackgroundFetchIntervalMinimum = 0;
		public UIWindow KeyWindow => null;
		public UIApplicationState ApplicationState { get; private set; } = UIApplicationState.Background;
		// The icon's badge, shown (logged) as the app changes it.
		public nint ApplicationIconBadgeNumber { get => badge; set { if (value != badge) Console.WriteLine ("[iOS stand-in] icon badge: " + value); badge = value; } }
		nint badge;
		public bool IdleTimerDisabled { get; set; }
		public UIUserNotificationSettings CurrentUserNotificationSettings { get; private set; } = new UIUserNotificationSettings ();
		public void RegisterUserNotificationSettings (UIUserNotificationSettings settings) { }
		// Not launched by Main (the Android start), no delegate answers.
		public void RegisterForRemoteNotifications () => appDelegate?.RegisteredForRemoteNotifications (this, new NSData (System.Security.Cryptography.RandomNumberGenerator.GetBytes (32)));
		public void SetMinimumBackgroundFetchInterval (double minimumBackgroundFetchInterval) { }
		public void CancelAllLocalNotifications () => scheduled.Clear ();
		public void ScheduleLocalNotification (UILocalNotification notification) => scheduled.Add (notification);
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

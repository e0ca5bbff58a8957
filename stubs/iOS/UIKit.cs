// Stand-in for Xamarin.iOS's UIKit: views and controllers are plain objects; nothing is drawn.
using System;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public enum UIInterfaceOrientation : long { }

	public class UIView : NSObject
	{
		protected UIView (NSObjectFlag t) : base (t) { }
		protected internal UIView (NativeHandle handle) : base (handle) { }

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

	// The app object: with no UIKit here, Main returns at once and no delegate is made.
	public class UIApplication : NSObject
	{
		public static void Main (string [] args, string principalClassName, string delegateClassName) => Handles.Log ("no UIKit to run " + delegateClassName);
	}

	public class UIImagePickerController : UIViewController
	{
		public UIImagePickerController () : base (NSObjectFlag.Empty) { }
	}

	public class UILocalNotification : NSObject { }
	public class UIAlertViewDelegate : NSObject { }
	public class UIImage : NSObject { }
	public class UITraitCollection : NSObject { }
	public class UIUserNotificationCategory : NSObject { }
	public class UIUserNotificationSettings : NSObject { }
}

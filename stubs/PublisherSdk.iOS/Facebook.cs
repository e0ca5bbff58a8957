// Stand-in for the Facebook SDK binding's generated types that are not in the tree (namespaces
// Facebook.CoreKit, Facebook.LoginKit, Facebook.ShareKit): the ones that 005's generated classes and
// definitions name, and those that 011 calls. No native SDK runs: there is no token (not signed in), a graph
// request is sent nowhere and its callback never comes, a login answers with no result.
using CyvaRio;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace Facebook.CoreKit
{
	public delegate void FBSDKAppLinkBlock ();
	public delegate void FBSDKAppLinkNavigationBlock ();
	public delegate void FBSDKProfileBlock ();

	public enum FBSDKAppLinkNavigationType : long { }
	public enum FBSDKProfilePictureMode : ulong { }

	public interface IFBSDKCopying : INativeObject, System.IDisposable { }
	public interface IFBSDKMutableCopying : INativeObject, System.IDisposable { }

	public delegate void FBSDKGraphRequestBlock (FBSDKGraphRequestConnection connection, NSObject result, NSError error);

	[Register ("FBSDKAccessToken", true)]
	public class FBSDKAccessToken : NSObject
	{
		public static FBSDKAccessToken CurrentAccessToken => null;
		/// <summary>
		/// The completion never runs and CurrentAccessToken stays null; the SDK refreshes the token
		/// and then calls the completion.
		/// </summary>
		public static void RefreshCurrentAccessToken (FBSDKGraphRequestBlock completion) => NativeSdk.Call ();
		public string TokenString { get; }
		public NSSet<NSString> Permissions { get; }
		public bool HasGranted (string permission) => false;
	}

	[Register ("FBSDKAuthenticationToken", true)]
	public class FBSDKAuthenticationToken : NSObject
	{
		public static FBSDKAuthenticationToken CurrentAuthenticationToken => null;
		public string TokenString { get; }
	}

	public class FBSDKGraphRequestConnection : NSObject { }

	public class FBSDKGraphRequest : NSObject
	{
		public FBSDKGraphRequest (string graphPath, NSDictionary parameters, string tokenString, string version, string method) { }
		public void Start (FBSDKGraphRequestBlock completion) => NativeSdk.Call ();
	}
	[Register ("FBSDKAppLinkResolving", true)]
	public abstract class FBSDKAppLinkResolving : NSObject { }
	[Register ("FBSDKAppLinkTarget", true)]
	public class FBSDKAppLinkTarget : NSObject { }
	[Register ("FBSDKUserAgeRange", true)]
	public class FBSDKUserAgeRange : NSObject { }

	[Register ("FBSDKButton", true)]
	public class FBSDKButton : UIButton
	{
		protected FBSDKButton (NSObjectFlag t) : base (t) { }
		protected internal FBSDKButton (NativeHandle handle) : base (handle) { }

		public class FBSDKButtonAppearance : UIButtonAppearance
		{
			protected internal FBSDKButtonAppearance (NativeHandle handle) : base (handle) { }
		}
	}
}

namespace Facebook.LoginKit
{
	public enum FBSDKDefaultAudience : ulong { }
	public enum FBSDKLoginButtonTooltipBehavior : ulong { }
	public enum FBSDKLoginTracking : ulong { }
	public enum FBSDKTooltipColorStyle : ulong { }

	public interface IFBSDKLoginTooltipViewDelegate : INativeObject, System.IDisposable { }

	public delegate void FBSDKLoginManagerLoginResultBlock (FBSDKLoginManagerLoginResult result, NSError error);

	public class FBSDKLoginManager : NSObject
	{
		/// <summary>
		/// The handler runs before this returns, with neither a result nor an error. The SDK calls
		/// it only after the login ends, with one of the two set.
		/// </summary>
		public void LogInWithPermissions (string [] permissions, UIViewController fromViewController, FBSDKLoginManagerLoginResultBlock handler) { NativeSdk.Call (); handler (null, null); }
	}

	[Register ("FBSDKTooltipView", true)]
	public class FBSDKTooltipView : UIView
	{
		protected FBSDKTooltipView (NSObjectFlag t) : base (t) { }
		protected internal FBSDKTooltipView (NativeHandle handle) : base (handle) { }

		public class FBSDKTooltipViewAppearance : UIViewAppearance
		{
			protected internal FBSDKTooltipViewAppearance (NativeHandle handle) : base (handle) { }
		}
	}
}

namespace Facebook.ShareKit
{
	public enum FBSDKAppInviteDestination : ulong { }
	public enum FBSDKLikeObjectType : ulong { }
	public enum FBSDKShareBridgeOptions : ulong { }
	/// <summary>
	/// Only two modes are declared here. The SDK's enum also has others, such as native and share
	/// sheet.
	/// </summary>
	public enum FBSDKShareDialogMode : ulong
	{
		Automatic = 0,
		Web = 4,
	}

	public interface IFBSDKShareMedia : INativeObject, System.IDisposable { }
	public interface IFBSDKSharing : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingButton : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingContent : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingDelegate : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingDialog : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingValidation : INativeObject, System.IDisposable { }

	public abstract class FBSDKSharingDelegate : NSObject, IFBSDKSharingDelegate
	{
		public abstract void DidComplete (IFBSDKSharing sharer, NSDictionary<NSString, NSObject> results);
		public abstract void DidFail (IFBSDKSharing sharer, NSError error);
		public abstract void DidCancel (IFBSDKSharing sharer);
	}

	public class FBSDKShareLinkContent : NSObject, IFBSDKSharingContent
	{
		public NSUrl ContentURL { get; set; }
		public string [] PeopleIDs { get; set; }
	}

	[Register ("FBSDKHashtag", true)]
	public class FBSDKHashtag : NSObject { }
	[Register ("FBSDKSharePhoto", true)]
	public class FBSDKSharePhoto : NSObject { }
}

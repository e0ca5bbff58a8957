// Stand-in for the Facebook SDK binding's generated types that are not in the tree (namespaces
// Facebook.CoreKit, Facebook.LoginKit, Facebook.ShareKit): the ones that 005's generated classes and
// definitions name.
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

	[Register ("FBSDKAccessToken", true)]
	public class FBSDKAccessToken : NSObject { }
	[Register ("FBSDKAuthenticationToken", true)]
	public class FBSDKAuthenticationToken : NSObject { }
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
	public enum FBSDKShareDialogMode : ulong { }

	public interface IFBSDKShareMedia : INativeObject, System.IDisposable { }
	public interface IFBSDKSharing : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingButton : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingContent : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingDelegate : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingDialog : INativeObject, System.IDisposable { }
	public interface IFBSDKSharingValidation : INativeObject, System.IDisposable { }

	[Register ("FBSDKHashtag", true)]
	public class FBSDKHashtag : NSObject { }
	[Register ("FBSDKSharePhoto", true)]
	public class FBSDKSharePhoto : NSObject { }
}

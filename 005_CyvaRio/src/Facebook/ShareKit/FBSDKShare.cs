/*
 * Exposes the native FBSDKShareErrorDomain string constant, read from the app's own statically
 * linked image (__Internal) on first access and cached in a static field afterward.
 */
using ObjCRuntime;
using Foundation;
using UIKit;

namespace Facebook.ShareKit {
	/// <summary>Objective-C constants found in binding.</summary>
	public static class FBSDKShare {

		[BindingImpl (BindingImplOptions.Optimizable)]
		static NSString? _FBSDKShareErrorDomain;

		[Field ("FBSDKShareErrorDomain", "__Internal")]
		public static NSString FBSDKShareErrorDomain {
			get {
				if (_FBSDKShareErrorDomain is null) {
					_FBSDKShareErrorDomain = Dlfcn.GetStringConstant (Libraries.__Internal.Handle, "FBSDKShareErrorDomain")!;
				}
				return _FBSDKShareErrorDomain;
			}
		}
	}
}

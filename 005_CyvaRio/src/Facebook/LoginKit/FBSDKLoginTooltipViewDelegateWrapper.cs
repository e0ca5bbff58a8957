/*
 * Lets a native object that conforms to the tooltip delegate protocol be typed as the managed
 * interface, using just its handle and ownership flag.
 */
using Foundation;
using ObjCRuntime;
using UIKit;

#nullable enable

namespace Facebook.LoginKit {
	internal sealed class FBSDKLoginTooltipViewDelegateWrapper : BaseWrapper, IFBSDKLoginTooltipViewDelegate {
		[Preserve (Conditional = true)]
		public FBSDKLoginTooltipViewDelegateWrapper (NativeHandle handle, bool owns)
			: base (handle, owns)
		{
		}
	}
}

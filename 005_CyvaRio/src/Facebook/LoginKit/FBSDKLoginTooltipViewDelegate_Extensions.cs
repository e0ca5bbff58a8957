/*
 * Lets managed code invoke the three delegate selectors on any IFBSDKLoginTooltipViewDelegate by
 * sending them to its Handle with objc_msgSend. This works whether the target is a managed
 * subclass or a native object.
 */
using Foundation;
using ObjCRuntime;
using UIKit;

using ApiDefinition;

#nullable enable

namespace Facebook.LoginKit {
	public static class FBSDKLoginTooltipViewDelegate_Extensions {
		// -(BOOL)loginTooltipView:(FBSDKLoginTooltipView * _Nonnull)view shouldAppear:(BOOL)appIsEligible;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static bool ShouldAppear (this IFBSDKLoginTooltipViewDelegate This, FBSDKLoginTooltipView view, bool appIsEligible)
		{
			// GetNonNullHandle throws for a null view, naming "view". The bool is sent as byte 1
			// or 0, and any non-zero reply reads as true.
			var nsview = view.GetNonNullHandle ("view");
			return Messaging.bool_objc_msgSend_NativeHandle_bool (This.Handle, Selector.GetHandle ("loginTooltipView:shouldAppear:"), nsview, appIsEligible ? (byte) 1 : (byte) 0) != 0;
		}

		// -(void)loginTooltipViewWillAppear:(FBSDKLoginTooltipView * _Nonnull)view;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void WillAppear (this IFBSDKLoginTooltipViewDelegate This, FBSDKLoginTooltipView view)
		{
			var nsview = view.GetNonNullHandle ("view");
			// Sent straight to the target's handle and never to super, because the target can be
			// any conforming object.
			Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("loginTooltipViewWillAppear:"), nsview);
		}

		// -(void)loginTooltipViewWillNotAppear:(FBSDKLoginTooltipView * _Nonnull)view;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void WillNotAppear (this IFBSDKLoginTooltipViewDelegate This, FBSDKLoginTooltipView view)
		{
			var nsview = view.GetNonNullHandle ("view");
			Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("loginTooltipViewWillNotAppear:"), nsview);
		}
	}
}

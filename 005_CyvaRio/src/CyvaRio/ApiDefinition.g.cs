using System;
using System.ComponentModel;
using System.Diagnostics;
using ObjCRuntime;
using Foundation;
using UIKit;
using CoreFoundation;
using CoreGraphics;

namespace CyvaRio {
	// @protocol bfgDeepLinkListener
	[Protocol]
	[Register ("ApiDefinition__CyvaRio_bfgDeepLinkListener", false)]
	[Model]
	public class bfgDeepLinkListener : NSObject, IbfgDeepLinkListener {
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public bfgDeepLinkListener () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = false;
			InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected bfgDeepLinkListener (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}


		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal bfgDeepLinkListener (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}
		
		[Export ("onDeepLinkReceived:conversionData:error:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void OnDeepLinkReceived (string deepLinkString, NSDictionary<NSString, NSString> conversionData, NSError error)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

	}

	// @protocol bfgDeferredDeepLinkDelegate
	public static class bfgDeferredDeepLinkDelegate_Extensions {

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void DidReceiveDeferredDeepLink (this IbfgDeferredDeepLinkDelegate This, string deepLinkString, NSError error, bfgUATrackerId provider, double timeSinceLaunch)
		{
			if (deepLinkString is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (deepLinkString));
			var errorHandle = error.GetNonNullHandle (nameof (error));
			var nsDeepLinkString = CFString.CreateNative (deepLinkString);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle_IntPtr_Double (This.Handle, Selector.GetHandle ("didReceiveDeferredDeepLink:error:provider:timeSinceLaunch:"), nsDeepLinkString, errorHandle, (nint) (long) provider, timeSinceLaunch);
			CFString.ReleaseNative (nsDeepLinkString);
		}
	}

	// @interface bfgDeferredDeepLinkDelegateWrapper : NSObject <bfgDeferredDeepLinkDelegate>
	internal sealed class bfgDeferredDeepLinkDelegateWrapper : BaseWrapper, IbfgDeferredDeepLinkDelegate {
		[Preserve (Conditional = true)]
		public bfgDeferredDeepLinkDelegateWrapper (NativeHandle handle, bool owns)
			: base (handle, owns)
		{
		}
	}

	// @interface bfgDeferredDeepLinkDelegate : NSObject<bfgDeferredDeepLinkDelegate>
	[Protocol]
	[Register ("ApiDefinition__CyvaRio_bfgDeferredDeepLinkDelegate", false)]
	[Model]
	public class bfgDeferredDeepLinkDelegate : NSObject, IbfgDeferredDeepLinkDelegate {
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public bfgDeferredDeepLinkDelegate () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = false;
			InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected bfgDeferredDeepLinkDelegate (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}


		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal bfgDeferredDeepLinkDelegate (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}
		
		[Export ("didReceiveDeferredDeepLink:error:provider:timeSinceLaunch:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void DidReceiveDeferredDeepLink (string deepLinkString, NSError error, bfgUATrackerId provider, double timeSinceLaunch)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
	}
}

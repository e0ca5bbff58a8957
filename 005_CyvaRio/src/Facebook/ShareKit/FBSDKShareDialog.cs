/*
 * Lets C# code create, configure, validate and present a native Objective-C share dialog object.
 * Every instance member sends an Objective-C message to the native object, either directly or
 * through objc_msgSendSuper, depending on IsDirectBinding, which each constructor sets. Callers
 * either build a dialog and set its content, delegate and presenting view controller before
 * calling Show, or use one of the two static factories that do this in one native call. The
 * FromViewController property caches the view controller in a private field, and Dispose releases
 * that field once the native handle is gone.
 */
using System;
using System.ComponentModel;
using ObjCRuntime;
using Foundation;
using UIKit;
using CoreGraphics;
using Facebook.CoreKit;
using Facebook.LoginKit;

namespace Facebook.ShareKit {
	[Register ("FBSDKShareDialog", true)]
	public class FBSDKShareDialog : NSObject, IFBSDKSharing, INativeObject, IDisposable, IFBSDKSharingDialog {
		/// <summary>
		/// Holds a managed reference to the view controller last read or assigned through
		/// FromViewController, so the wrapper stays reachable while the native dialog refers to it.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		object __mt_FromViewController_var;

		/// <summary>
		/// The native class is looked up by name once. The static factories use it as their
		/// receiver, and ClassHandle returns it.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKShareDialog");

		public override NativeHandle ClassHandle { get { return class_ptr; } }

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public FBSDKShareDialog () : base (NSObjectFlag.Empty)
		{
			// True only when the runtime type lives in the same assembly as the messaging helpers.
			// A subclass declared elsewhere gets false, and its calls go through objc_msgSendSuper
			// so they reach the bound native implementation rather than the subclass's own
			// registered override.
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				// The base constructor skipped native initialization, so InitializeHandle stores
				// the pointer that native init returns; the "init" string names the selector it
				// reports on.
				InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected FBSDKShareDialog (NSObjectFlag t) : base (t)
		{
			// Only decides the dispatch mode; a derived constructor is left to set up the native
			// object itself.
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal FBSDKShareDialog (NativeHandle handle) : base (handle)
		{
			// Wraps an existing native pointer, such as one returned by the factories through
			// Runtime.GetNSObject.
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
		}

		[Export ("canShow")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool CanShow ()
		{
			// Objective-C BOOL comes back as a byte, and any nonzero value is read as true.
			byte ret;
			if (IsDirectBinding) {
				ret = ApiDefinition.Messaging.bool_objc_msgSend (this.Handle, Selector.GetHandle ("canShow"));
			} else {
				ret = ApiDefinition.Messaging.bool_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("canShow"));
			}
			return ret != 0;
		}

		[Export ("dialogWithViewController:withContent:delegate:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static FBSDKShareDialog DialogWithViewController (UIViewController viewController, IFBSDKSharingContent content, IFBSDKSharingDelegate @delegate)
		{
			// Only content must be non-null, since GetNonNullHandle throws naming the parameter. A
			// null viewController or delegate is passed on as a zero handle.
			var viewController__handle__ = viewController.GetHandle ();
			var content__handle__ = content.GetNonNullHandle (nameof (content));
			var delegate__handle__ = @delegate.GetHandle ();
			// The message goes to the class handle, not an instance. Runtime.GetNSObject returns
			// the existing wrapper for the resulting pointer or builds one through the
			// NativeHandle constructor.
			return Runtime.GetNSObject<FBSDKShareDialog> (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("dialogWithViewController:withContent:delegate:"), viewController__handle__, content__handle__, delegate__handle__));
		}

		[Export ("delegate")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual IFBSDKSharingDelegate GetDelegate ()
		{
			if (IsDirectBinding) {
				// Passing false means the returned wrapper does not claim ownership of the native
				// reference.
				return Runtime.GetINativeObject<IFBSDKSharingDelegate> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("delegate")), false);
			} else {
				return Runtime.GetINativeObject<IFBSDKSharingDelegate> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("delegate")), false);
			}
		}

		[Export ("shareContent")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual IFBSDKSharingContent GetShareContent ()
		{
			if (IsDirectBinding) {
				return Runtime.GetINativeObject<IFBSDKSharingContent> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("shareContent")), false);
			} else {
				return Runtime.GetINativeObject<IFBSDKSharingContent> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("shareContent")), false);
			}
		}

		[Export ("shouldFailOnDataError")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool GetShouldFailOnDataError ()
		{
			// The byte-to-bool conversion follows CanShow: any nonzero byte means true.
			byte ret;
			if (IsDirectBinding) {
				ret = ApiDefinition.Messaging.bool_objc_msgSend (this.Handle, Selector.GetHandle ("shouldFailOnDataError"));
			} else {
				ret = ApiDefinition.Messaging.bool_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("shouldFailOnDataError"));
			}
			return ret != 0;
		}

		[Export ("setDelegate:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void SetDelegate (IFBSDKSharingDelegate aDelegate)
		{
			// A null delegate becomes a zero handle, which clears the native delegate.
			var aDelegate__handle__ = aDelegate.GetHandle ();
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setDelegate:"), aDelegate__handle__);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setDelegate:"), aDelegate__handle__);
			}
		}

		[Export ("setShareContent:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void SetShareContent (IFBSDKSharingContent shareContent)
		{
			// Null is allowed here too and sends a zero handle.
			var shareContent__handle__ = shareContent.GetHandle ();
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setShareContent:"), shareContent__handle__);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setShareContent:"), shareContent__handle__);
			}
		}

		[Export ("setShouldFailOnDataError:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void SetShouldFailOnDataError (bool shouldFail)
		{
			if (IsDirectBinding) {
				// The bool is narrowed to 1 or 0 to match the native BOOL argument.
				ApiDefinition.Messaging.void_objc_msgSend_bool (this.Handle, Selector.GetHandle ("setShouldFailOnDataError:"), shouldFail ? (byte) 1 : (byte) 0);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, Selector.GetHandle ("setShouldFailOnDataError:"), shouldFail ? (byte) 1 : (byte) 0);
			}
		}

		[Export ("show")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool Show ()
		{
			byte ret;
			if (IsDirectBinding) {
				ret = ApiDefinition.Messaging.bool_objc_msgSend (this.Handle, Selector.GetHandle ("show"));
			} else {
				ret = ApiDefinition.Messaging.bool_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("show"));
			}
			// The native result of presenting is returned as is. Nothing here tracks whether the
			// dialog is showing.
			return ret != 0;
		}

		[Export ("showFromViewController:withContent:delegate:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static FBSDKShareDialog ShowFromViewController (UIViewController viewController, IFBSDKSharingContent content, IFBSDKSharingDelegate @delegate)
		{
			// Unlike DialogWithViewController, this also requires a non-null view controller, so a
			// null one throws before any native call.
			var viewController__handle__ = viewController.GetNonNullHandle (nameof (viewController));
			var content__handle__ = content.GetNonNullHandle (nameof (content));
			var delegate__handle__ = @delegate.GetHandle ();
			return Runtime.GetNSObject<FBSDKShareDialog> (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("showFromViewController:withContent:delegate:"), viewController__handle__, content__handle__, delegate__handle__));
		}

		[Export ("validateWithError:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public unsafe virtual bool ValidateWithError (out NSError errorRef)
		{
			// Starts at zero so that errorRef comes out null when the native side writes no error.
			// Its address is passed so native code can fill it in.
			NativeHandle errorRefValue = NativeHandle.Zero;
			byte ret;
			if (IsDirectBinding) {
				ret = ApiDefinition.Messaging.bool_objc_msgSend_ref_NativeHandle (this.Handle, Selector.GetHandle ("validateWithError:"), &errorRefValue);
			} else {
				ret = ApiDefinition.Messaging.bool_objc_msgSendSuper_ref_NativeHandle (this.SuperHandle, Selector.GetHandle ("validateWithError:"), &errorRefValue);
			}
			// errorRef is assigned whether validation passed or failed. A zero pointer yields
			// null.
			errorRef = Runtime.GetNSObject<NSError> (errorRefValue);
			return ret != 0;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual UIViewController FromViewController {
			[Export ("fromViewController", ArgumentSemantic.Copy)]
			get {
				UIViewController ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<UIViewController> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("fromViewController")));
				} else {
					ret = Runtime.GetNSObject<UIViewController> (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("fromViewController")));
				}
				// MarkDirty records that the wrapper now carries managed state, and the cached
				// field below keeps the returned controller referenced.
				MarkDirty ();
				__mt_FromViewController_var = ret;
				return ret;
			}
			[Export ("setFromViewController:", ArgumentSemantic.Copy)]
			set {
				// A null value sends a zero handle and clears the native property, while the cache
				// below still takes the null.
				var value__handle__ = value.GetHandle ();
				if (IsDirectBinding) {
					ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setFromViewController:"), value__handle__);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setFromViewController:"), value__handle__);
				}
				// The same bookkeeping as in the getter runs after the native set, so the cache
				// matches what was just assigned.
				MarkDirty ();
				__mt_FromViewController_var = value;
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual FBSDKShareDialogMode Mode {
			[Export ("mode", ArgumentSemantic.Assign)]
			get {
				FBSDKShareDialogMode ret;
				if (IsDirectBinding) {
					// The native unsigned value is widened to ulong and cast to the enum without
					// any range check, so a value outside the defined members is returned
					// unchanged.
					ret = (FBSDKShareDialogMode) (ulong) ApiDefinition.Messaging.UIntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("mode"));
				} else {
					ret = (FBSDKShareDialogMode) (ulong) ApiDefinition.Messaging.UIntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("mode"));
				}
				return ret;
			}
			[Export ("setMode:", ArgumentSemantic.Assign)]
			set {
				if (IsDirectBinding) {
					// The enum goes back through ulong to nuint, the reverse of the getter's
					// conversion.
					ApiDefinition.Messaging.void_objc_msgSend_UIntPtr (this.Handle, Selector.GetHandle ("setMode:"), (nuint) (ulong) value);
				} else {
					ApiDefinition.Messaging.void_objc_msgSendSuper_UIntPtr (this.SuperHandle, Selector.GetHandle ("setMode:"), (nuint) (ulong) value);
				}
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			// The cached view controller is dropped only once the base dispose has cleared the
			// native handle.
			if (Handle == IntPtr.Zero) {
				__mt_FromViewController_var = null;
			}
		}
	}
}

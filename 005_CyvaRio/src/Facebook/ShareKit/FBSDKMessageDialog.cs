/*
 * Wraps the native FBSDKMessageDialog class so managed code can build, configure, validate and
 * show a message share dialog. Every instance method picks one of two native dispatch paths from
 * IsDirectBinding, which each constructor sets before any message is sent. A dialog comes from the
 * static DialogWithContent or ShowWithContent factories, or from the parameterless constructor
 * followed by SetShareContent and SetDelegate; CanShow and ValidateWithError can then be checked
 * before Show. Content, delegate and the fail-on-data-error flag live on the native object, so the
 * getters read back whatever was last set there.
 */
using ObjCRuntime;
using System;
using Foundation;
using UIKit;
using System.ComponentModel;
using Facebook.CoreKit;
using Facebook.ShareKit;
using Messaging = ApiDefinition.Messaging;

namespace Facebook.ShareKit {
	[Register ("FBSDKMessageDialog", true)]
	public unsafe class FBSDKMessageDialog : NSObject, IFBSDKSharing, INativeObject, IDisposable, IFBSDKSharingDialog {

		/// <summary>
		/// Native class pointer looked up by name once, at type initialization; ClassHandle returns
		/// it and both static factories send their class messages to it.
		/// </summary>
		[ObjCRuntime.BindingImpl (BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKMessageDialog");

		public override NativeHandle ClassHandle {
			get { return class_ptr; }
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("init")]
		public FBSDKMessageDialog () : base (NSObjectFlag.Empty)
		{
			// True when the runtime type lives in the binding assembly. A subclass declared in
			// another assembly gets false, and its messages then go to SuperHandle through
			// objc_msgSendSuper, so the native implementation runs instead of any override that
			// subclass registered for the same selector.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				// InitializeHandle takes the pointer returned by native init; the selector name is
				// passed along for reporting if native init fails.
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}


		/// <summary>
		/// Creates the managed wrapper without sending any native init, for subclasses that perform
		/// their own initialization.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.Optimizable)]
		protected FBSDKMessageDialog (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an already existing native object handle; no init message is sent.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.Optimizable)]
		protected internal FBSDKMessageDialog (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("canShow")]
		public virtual bool CanShow ()
		{
			bool retval;
			if (IsDirectBinding) {
				// The native BOOL comes back as a byte, so any nonzero value maps to true.
				retval = Messaging.bool_objc_msgSend (this.Handle, Selector.GetHandle ("canShow")) != 0;
			} else {
				retval = Messaging.bool_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("canShow")) != 0;
			}
			return retval;
		}


		/// <summary>
		/// Class method sent to class_ptr. A null content throws before any native call because
		/// GetNonNullHandle checks it and names the parameter; the delegate may be null and is then
		/// passed as a zero handle. Runtime.GetNSObject reuses or creates the managed wrapper for
		/// the returned handle and yields null for a zero handle.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("dialogWithContent:delegate:")]
		public static FBSDKMessageDialog? DialogWithContent (IFBSDKSharingContent content, IFBSDKSharingDelegate @delegate)
		{
			var nonNullContent = content.GetNonNullHandle (nameof (content));
			var nonNullDelegate = @delegate.GetHandle ();
			return Runtime.GetNSObject<FBSDKMessageDialog> (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("dialogWithContent:delegate:"), nonNullContent, nonNullDelegate));
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("delegate")]
		public virtual IFBSDKSharingDelegate? GetDelegate ()
		{
			if (IsDirectBinding) {
				// The false argument means the wrapper does not take ownership of an extra native
				// reference; a zero handle gives null.
				return Runtime.GetINativeObject<IFBSDKSharingDelegate> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("delegate")), false);
			} else {
				return Runtime.GetINativeObject<IFBSDKSharingDelegate> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("delegate")), false);
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("shareContent")]
		public virtual IFBSDKSharingContent? GetShareContent ()
		{
			if (IsDirectBinding) {
				return Runtime.GetINativeObject<IFBSDKSharingContent> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("shareContent")), false);
			} else {
				return Runtime.GetINativeObject<IFBSDKSharingContent> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("shareContent")), false);
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("shouldFailOnDataError")]
		public virtual bool GetShouldFailOnDataError ()
		{
			bool retval;
			if (IsDirectBinding) {
				retval = Messaging.bool_objc_msgSend (this.Handle, Selector.GetHandle ("shouldFailOnDataError")) != 0;
			} else {
				retval = Messaging.bool_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("shouldFailOnDataError")) != 0;
			}
			return retval;
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("setDelegate:")]
		public virtual void SetDelegate (IFBSDKSharingDelegate? aDelegate)
		{
			// A null delegate is sent as a zero handle.
			var nonNullaDelegate = aDelegate.GetHandle ();
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setDelegate:"), nonNullaDelegate);
			} else {
				Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setDelegate:"), nonNullaDelegate);
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("setShareContent:")]
		public virtual void SetShareContent (IFBSDKSharingContent? shareContent)
		{
			// A null value is sent as a zero handle, unlike DialogWithContent, which rejects null
			// content.
			var nonNullshareContent = shareContent.GetHandle ();
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setShareContent:"), nonNullshareContent);
			} else {
				Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setShareContent:"), nonNullshareContent);
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("setShouldFailOnDataError:")]
		public virtual void SetShouldFailOnDataError (bool shouldFail)
		{
			if (IsDirectBinding) {
				// Converts the flag to the byte form of a native BOOL: true becomes 1, false
				// becomes 0.
				Messaging.void_objc_msgSend_bool (this.Handle, Selector.GetHandle ("setShouldFailOnDataError:"), shouldFail ? (byte) 1 : (byte) 0);
			} else {
				Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, Selector.GetHandle ("setShouldFailOnDataError:"), shouldFail ? (byte) 1 : (byte) 0);
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("show")]
		public virtual bool Show ()
		{
			bool retval;
			if (IsDirectBinding) {
				// Acts on the content and delegate currently set on the native object; the byte
				// result maps to bool as in CanShow.
				retval = Messaging.bool_objc_msgSend (this.Handle, Selector.GetHandle ("show")) != 0;
			} else {
				retval = Messaging.bool_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("show")) != 0;
			}
			return retval;
		}

		/// <summary>
		/// Same argument checks and wrapping as DialogWithContent, but through the
		/// showWithContent:delegate: class method.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("showWithContent:delegate:")]
		public static FBSDKMessageDialog? ShowWithContent (IFBSDKSharingContent content, IFBSDKSharingDelegate @delegate)
		{
			var nonNullContent = content.GetNonNullHandle (nameof (content));
			var nonNullDelegate = @delegate.GetHandle ();
			return Runtime.GetNSObject<FBSDKMessageDialog> (Messaging.NativeHandle_objc_msgSend_NativeHandle_NativeHandle (class_ptr, Selector.GetHandle ("showWithContent:delegate:"), nonNullContent, nonNullDelegate));
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("validateWithError:")]
		public virtual bool ValidateWithError (out NSError? errorRef)
		{
			// Starts as a zero handle; the native method receives its address and may store an
			// NSError there. If nothing is stored, GetNSObject gives null, so errorRef is null
			// whenever no error was reported.
			NativeHandle errorRefValue = default;
			bool retval;
			if (IsDirectBinding) {
				retval = Messaging.bool_objc_msgSend_ref_NativeHandle (this.Handle, Selector.GetHandle ("validateWithError:"), &errorRefValue) != 0;
			} else {
				retval = Messaging.bool_objc_msgSendSuper_ref_NativeHandle (this.SuperHandle, Selector.GetHandle ("validateWithError:"), &errorRefValue) != 0;
			}
			errorRef = Runtime.GetNSObject<NSError> (errorRefValue);
			return retval;
		}
	}
}

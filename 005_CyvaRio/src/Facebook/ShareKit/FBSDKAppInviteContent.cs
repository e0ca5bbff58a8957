/*
 * Wraps a native app-invite content object so managed code can set and read its app link URL,
 * preview image URL, destination and promotion code and text, and can copy, archive, validate and
 * compare it. Every member forwards to the native object by sending an Objective-C selector. Each
 * member picks between a plain send on Handle and a send to the superclass through SuperHandle,
 * according to IsDirectBinding, which every constructor sets first. Native results come back as
 * handles and are turned into managed objects, strings, enum values or bools before they are
 * returned.
 */
using System;
using System.ComponentModel;
using ObjCRuntime;
using Foundation;
using CoreFoundation;
using CoreGraphics;
using Facebook.CoreKit;
using UIKit;
using ApiDefinition;

namespace Facebook.ShareKit {
	/// <summary>
	/// The true argument marks this type as a wrapper over the existing native class named here, so
	/// no new native class is created for it.
	/// </summary>
	[Register ("FBSDKAppInviteContent", true)]
	public class FBSDKAppInviteContent : NSObject, IFBSDKSharingValidation, INSCoding, INSCopying, INSSecureCoding, IFBSDKCopying {

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export ("init")]
		public FBSDKAppInviteContent () : base (NSObjectFlag.Empty)
		{
			// IsDirectBinding is true only when the runtime type is this class itself; for a
			// managed subclass in another assembly, messages go to the superclass so that they
			// reach the native implementation and are not sent back into the subclass's own
			// exported overrides.
			IsDirectBinding = GetType ().Assembly == typeof (Messaging).Assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// coder is not checked for null here, so a null coder fails when coder.Handle is read,
		/// before any message is sent.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[DesignatedInitializer]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public FBSDKAppInviteContent (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == typeof (Messaging).Assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// This constructor skips the native init, so the caller must set up the handle itself;
		/// only the dispatch mode is decided here.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected FBSDKAppInviteContent (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == typeof (Messaging).Assembly;
		}

		/// <summary>
		/// This constructor wraps a native instance that already exists, such as one returned from
		/// a message, and sends no init.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal FBSDKAppInviteContent (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == typeof (Messaging).Assembly;
		}

		/// <summary>
		/// The native class is looked up by name once per type, and ClassHandle hands it to the
		/// runtime.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKAppInviteContent");

		public override NativeHandle ClassHandle => class_ptr;

		/// <summary>
		/// The returned object is whatever managed wrapper the runtime finds or creates for the
		/// copy's handle, typed only as NSObject.
		/// </summary>
		[Export ("copy")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSObject Copy ()
		{
			if (IsDirectBinding) {
				return Runtime.GetNSObject(Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("copy")));
			} else {
				return Runtime.GetNSObject(Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("copy")));
			}
		}

		[Preserve (Conditional = true)]
		[Export ("copyWithZone:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSObject Copy (NSZone zone)
		{
			if (zone == null)
				throw new ArgumentNullException ("zone");
			if (IsDirectBinding) {
				return Runtime.GetNSObject(Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
			} else {
				return Runtime.GetNSObject(Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
			}
		}

		[Preserve (Conditional = true)]
		[Export ("encodeWithCoder:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void EncodeTo (NSCoder encoder)
		{
			if (encoder == null)
				throw new ArgumentNullException ("encoder");
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("encodeWithCoder:"), encoder.Handle);
			} else {
				Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("encodeWithCoder:"), encoder.Handle);
			}
		}

		/// <summary>
		/// This runs the native validateWithOptions:error:, passing the option flags widened
		/// through ulong to a native unsigned integer and letting the native side write an NSError
		/// handle through &amp;err.
		/// </summary>
		[Export ("validateWithOptions:error:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool Error (FBSDKShareBridgeOptions bridgeOptions, out NSError errorRef)
		{
			// err starts at zero, so if the native side writes no error, errorRef comes out null.
			NativeHandle err = IntPtr.Zero;
			byte ret;
			unsafe {
				if (IsDirectBinding) {
					ret = Messaging.bool_objc_msgSend_UIntPtr_ref_NativeHandle (this.Handle, Selector.GetHandle ("validateWithOptions:error:"), (nuint) (ulong) bridgeOptions, &err);
				} else {
					ret = Messaging.bool_objc_msgSendSuper_UIntPtr_ref_NativeHandle (this.SuperHandle, Selector.GetHandle ("validateWithOptions:error:"), (nuint) (ulong) bridgeOptions, &err);
				}
			}
			errorRef = Runtime.GetNSObject<NSError>(err);
			// The native BOOL arrives as a byte, and any nonzero value counts as valid.
			return ret != 0;
		}

		[Export ("isEqualToAppInviteContent:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool IsEqualToAppInviteContent (FBSDKAppInviteContent content)
		{
			if (content == null)
				throw new ArgumentNullException ("content");
			byte ret;
			if (IsDirectBinding) {
				ret = Messaging.bool_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("isEqualToAppInviteContent:"), content.Handle);
			} else {
				ret = Messaging.bool_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("isEqualToAppInviteContent:"), content.Handle);
			}
			return ret != 0;
		}

		[Export ("appInvitePreviewImageURL", ArgumentSemantic.Copy)]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSUrl AppInvitePreviewImageURL {
			get {
				if (IsDirectBinding) {
					return Runtime.GetNSObject<NSUrl> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("appInvitePreviewImageURL")));
				} else {
					return Runtime.GetNSObject<NSUrl> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("appInvitePreviewImageURL")));
				}
			}
			// This setter accepts null, because GetHandle on a null URL yields a zero handle that
			// clears the native property, whereas AppLinkURL below rejects null.
			[Export ("setAppInvitePreviewImageURL:", ArgumentSemantic.Copy)]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setAppInvitePreviewImageURL:"), value.GetHandle ());
				} else {
					Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setAppInvitePreviewImageURL:"), value.GetHandle ());
				}
			}
		}

		[Export ("appLinkURL", ArgumentSemantic.Copy)]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSUrl AppLinkURL {
			get {
				if (IsDirectBinding) {
					return Runtime.GetNSObject<NSUrl> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("appLinkURL")));
				} else {
					return Runtime.GetNSObject<NSUrl> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("appLinkURL")));
				}
			}
			[Export ("setAppLinkURL:", ArgumentSemantic.Copy)]
			set {
				// AppLinkURL must not be null; the guard throws before any message is sent.
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setAppLinkURL:"), value.Handle);
				} else {
					Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setAppLinkURL:"), value.Handle);
				}
			}
		}

		[Export ("destination", ArgumentSemantic.Assign)]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual FBSDKAppInviteDestination Destination {
			get {
				if (IsDirectBinding) {
					// The native unsigned value is cast through ulong to the enum, so an unknown
					// native value becomes an unnamed enum value and does not raise an error.
					return (FBSDKAppInviteDestination) (ulong) Messaging.UIntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("destination"));
				} else {
					return (FBSDKAppInviteDestination) (ulong) Messaging.UIntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("destination"));
				}
			}
			[Export ("setDestination:", ArgumentSemantic.Assign)]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_UIntPtr (this.Handle, Selector.GetHandle ("setDestination:"), (nuint) (ulong) value);
				} else {
					Messaging.void_objc_msgSendSuper_UIntPtr (this.SuperHandle, Selector.GetHandle ("setDestination:"), (nuint) (ulong) value);
				}
			}
		}

		[Export ("promotionCode")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string? PromotionCode {
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("promotionCode")));
				} else {
					return CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("promotionCode")));
				}
			}
			[Export ("setPromotionCode:")]
			set {
				// CreateNative makes a native string for the duration of the call, and
				// ReleaseNative afterwards balances it; the native setter keeps its own reference
				// if it needs one.
				var value_ptr = CFString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setPromotionCode:"), value_ptr);
				} else {
					Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setPromotionCode:"), value_ptr);
				}
				CFString.ReleaseNative (value_ptr);
			}
		}

		[Export ("promotionText")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string? PromotionText {
			get {
				if (IsDirectBinding) {
					return CFString.FromHandle (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("promotionText")));
				} else {
					return CFString.FromHandle (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("promotionText")));
				}
			}
			[Export ("setPromotionText:")]
			set {
				var value_ptr = CFString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setPromotionText:"), value_ptr);
				} else {
					Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setPromotionText:"), value_ptr);
				}
				CFString.ReleaseNative (value_ptr);
			}
		}
	}
}

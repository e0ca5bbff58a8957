/*
 * Binds the native FBSDKShareButton, an FBSDKButton subclass that carries share content through
 * the ShareContent property. Constructors choose between direct and super dispatch through
 * IsDirectBinding before any native message is sent. The static appearance members hand back
 * UIAppearance proxies wrapped in the nested FBSDKShareButtonAppearance type, scoped to the class,
 * to a subclass T, to container types or to trait collections.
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
	[Register ("FBSDKShareButton", true)]
	public unsafe class FBSDKShareButton : FBSDKButton, IFBSDKSharingButton {

		/// <summary>
		/// Resolved once by name at type initialization and returned by ClassHandle.
		/// </summary>
		[ObjCRuntime.BindingImpl (BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKShareButton");

		public override NativeHandle ClassHandle {
			get { return class_ptr; }
		}

		/// <summary>
		/// The native object retains assigned content; reading it back wraps the handle without
		/// taking ownership, and a zero handle gives null.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		public virtual IFBSDKSharingContent? ShareContent {
			[Export ("shareContent", ArgumentSemantic.Retain)]
			get {
				IFBSDKSharingContent retval;
				if (IsDirectBinding) {
					retval = Runtime.GetINativeObject<IFBSDKSharingContent> (Messaging.NativeHandle_objc_msgSend (this.Handle, Selector.GetHandle ("shareContent")), false)!;
				} else {
					retval = Runtime.GetINativeObject<IFBSDKSharingContent> (Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("shareContent")), false)!;
				}
				return retval;
			}
			[Export ("setShareContent:", ArgumentSemantic.Retain)]
			set {
				// GetHandle turns a null value into a zero handle, so assigning null sends nil to
				// setShareContent:.
				var nonNullvalue = value.GetHandle ();
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("setShareContent:"), nonNullvalue);
				} else {
					Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("setShareContent:"), nonNullvalue);
				}
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("init")]
		public FBSDKShareButton () : base (NSObjectFlag.Empty)
		{
			// For a subclass from another assembly this is false, and init is sent to SuperHandle
			// so the native initializer runs instead of any override that subclass exports for
			// init.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Used when the button is loaded from an archive such as a storyboard; the coder's Handle
		/// is read directly, so coder must be non-null.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[DesignatedInitializer]
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("initWithCoder:")]
		public FBSDKShareButton (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}


		/// <summary>
		/// Leaves native initialization to a subclass.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected FBSDKShareButton (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps a native button that already exists.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal FBSDKShareButton (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		static public FBSDKShareButtonAppearance Appearance {
			get {
				// Proxy for every share button, obtained by sending appearance to the class.
				return new FBSDKShareButtonAppearance (Messaging.IntPtr_objc_msgSend (class_ptr, Selector.GetHandle ("appearance")));
			}
		}

		static public FBSDKShareButtonAppearance GetAppearance<T> () where T: FBSDKShareButton {
			// Proxy for subclass T only, through the native class registered for T.
			return new FBSDKShareButtonAppearance (Messaging.IntPtr_objc_msgSend (Class.GetHandle (typeof(T)), Selector.GetHandle ("appearance")));
		}

		/// <summary>
		/// Limits styling to buttons inside the listed container view types.
		/// </summary>
		static public FBSDKShareButtonAppearance AppearanceWhenContainedIn (params Type[] containers)
		{
			return new FBSDKShareButtonAppearance (UIAppearance.GetAppearance (class_ptr, containers));
		}

		/// <summary>
		/// Trait-scoped proxy; the next overloads add containers, a subclass T, or both.
		/// </summary>
		static public FBSDKShareButtonAppearance GetAppearance (UITraitCollection traits)
		{
			return new FBSDKShareButtonAppearance (UIAppearance.GetAppearance (class_ptr, traits));
		}

		static public FBSDKShareButtonAppearance GetAppearance (UITraitCollection traits, params Type[]containers)
		{
			return new FBSDKShareButtonAppearance (UIAppearance.GetAppearance (class_ptr, traits, containers));
		}

		static public FBSDKShareButtonAppearance GetAppearance<T> (UITraitCollection traits) where T: FBSDKShareButton {
			return new FBSDKShareButtonAppearance (UIAppearance.GetAppearance (Class.GetHandle (typeof(T)), traits));
		}

		static public FBSDKShareButtonAppearance GetAppearance<T> (UITraitCollection traits, params Type[]containers) where T: FBSDKShareButton {
			return new FBSDKShareButtonAppearance (UIAppearance.GetAppearance (Class.GetHandle (typeof(T)), traits, containers));
		}

		/// <summary>
		/// Wraps the proxy handle so FBSDKButton appearance settings can be applied to share
		/// buttons.
		/// </summary>
		public class FBSDKShareButtonAppearance : FBSDKButtonAppearance {
			protected internal FBSDKShareButtonAppearance (IntPtr handle) : base (handle) {}
		}
	}
}

/*
 * Wraps the native FBSDKSendButton, a subclass of FBSDKButton whose share content is held by the
 * native object through the ShareContent property. Each constructor sets IsDirectBinding, which
 * decides whether messages go to Handle or SuperHandle. A set of static members returns
 * UIAppearance proxies wrapped in the nested FBSDKSendButtonAppearance type, for styling every
 * send button, a subclass's buttons, or only those inside given containers or matching given
 * traits.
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
	[Register ("FBSDKSendButton", true)]
	public unsafe class FBSDKSendButton : FBSDKButton, IFBSDKSharingButton {

		/// <summary>
		/// Looked up once by name; the non-generic appearance members target this class, so their
		/// styling applies to it and its subclasses.
		/// </summary>
		[ObjCRuntime.BindingImpl (BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKSendButton");

		public override NativeHandle ClassHandle {
			get { return class_ptr; }
		}

		/// <summary>
		/// Retain semantics: the native button keeps a strong reference to the assigned content.
		/// The getter wraps the current native value without taking ownership of it.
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
				// A null value is sent as a zero handle.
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
		public FBSDKSendButton () : base (NSObjectFlag.Empty)
		{
			// Sends to Handle directly for types in the binding assembly, and through SuperHandle
			// for subclasses from other assemblies.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Designated initializer used when the button is decoded from an archive such as a
		/// storyboard; coder must not be null, since its Handle is read directly.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[DesignatedInitializer]
		[Export ("initWithCoder:")]
		public FBSDKSendButton (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// Skips native init so a subclass can run its own.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected FBSDKSendButton (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an existing native button handle without sending init.
		/// </summary>
		[BindingImpl (BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal FBSDKSendButton (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		static public FBSDKSendButtonAppearance Appearance {
			get {
				// Sends appearance to the native class, returning the proxy for all send buttons.
				return new FBSDKSendButtonAppearance (Messaging.IntPtr_objc_msgSend (class_ptr, Selector.GetHandle ("appearance")));
			}
		}

		static public FBSDKSendButtonAppearance GetAppearance<T> () where T: FBSDKSendButton {
			// Uses the native class registered for T, so only buttons of that subclass are styled.
			return new FBSDKSendButtonAppearance (Messaging.IntPtr_objc_msgSend (Class.GetHandle (typeof(T)), Selector.GetHandle ("appearance")));
		}

		static public FBSDKSendButtonAppearance AppearanceWhenContainedIn (params Type[] containers)
		{
			// Proxy whose settings apply only inside the given container types.
			return new FBSDKSendButtonAppearance (UIAppearance.GetAppearance (class_ptr, containers));
		}

		/// <summary>
		/// Proxy limited to views whose trait collection matches traits; the overload below also
		/// requires the containers.
		/// </summary>
		static public FBSDKSendButtonAppearance GetAppearance (UITraitCollection traits)
		{
			return new FBSDKSendButtonAppearance (UIAppearance.GetAppearance (class_ptr, traits));
		}

		static public FBSDKSendButtonAppearance GetAppearance (UITraitCollection traits, params Type[]containers)
		{
			return new FBSDKSendButtonAppearance (UIAppearance.GetAppearance (class_ptr, traits, containers));
		}

		static public FBSDKSendButtonAppearance GetAppearance<T> (UITraitCollection traits) where T: FBSDKSendButton {
			return new FBSDKSendButtonAppearance (UIAppearance.GetAppearance (Class.GetHandle (typeof(T)), traits));
		}

		static public FBSDKSendButtonAppearance GetAppearance<T> (UITraitCollection traits, params Type[]containers) where T: FBSDKSendButton {
			return new FBSDKSendButtonAppearance (UIAppearance.GetAppearance (Class.GetHandle (typeof(T)), traits, containers));
		}

		/// <summary>
		/// Wraps an appearance proxy handle so FBSDKButton appearance members can be set on it; its
		/// constructor is protected internal, so outside code gets instances from the factories
		/// above.
		/// </summary>
		public class FBSDKSendButtonAppearance : FBSDKButtonAppearance {
			protected internal FBSDKSendButtonAppearance (IntPtr handle) : base (handle) {}
		}
	}
}

/*
 * Wraps a native FBSDKProfilePictureView so managed code can create one, change which picture it
 * shows and style it through UIKit appearance proxies. Every instance member sends an Objective-C
 * message through the ApiDefinition.Messaging helpers. It sends either a plain message to Handle
 * or a message to SuperHandle, depending on IsDirectBinding, which each constructor sets before
 * any message goes out. The class handle is looked up once by class name and backs ClassHandle and
 * every appearance lookup. String arguments become native strings only for the length of one call.
 */
namespace Facebook.CoreKit {
	[global::Foundation.Register ("FBSDKProfilePictureView", true)]
	public class FBSDKProfilePictureView : global::UIKit.UIView {
		/// <summary>
		/// Returns the handle stored in class_ptr, so the runtime maps instances of this type to
		/// the native FBSDKProfilePictureView class.
		/// </summary>
		public override global::ObjCRuntime.NativeHandle ClassHandle {
			get {return class_ptr;}
		}

		/// <summary>
		/// Passing NSObjectFlag.Empty to the base stops the base from creating a native object, so
		/// the only native object is the one returned by the init sent below, which
		/// InitializeHandle then stores.
		/// </summary>
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)][global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			[global::Foundation.Export ("init")]
			public FBSDKProfilePictureView () : base (global::Foundation.NSObjectFlag.Empty)
		{
			// IsDirectBinding is true only when the runtime type is in the same assembly as the
			// messaging helpers. Any other type takes the else branch, which sends init to the
			// superclass implementation through SuperHandle instead of dispatching on Handle. It
			// must be set before the branch reads it.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Rebuilds the view from an archive by passing the coder's handle as the only argument.
		/// coder must not be null, because coder.Handle is read before the send.
		/// </summary>
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::ObjCRuntime.DesignatedInitializer]
		[global::Foundation.Export ("initWithCoder:")]
		public FBSDKProfilePictureView (global::Foundation.NSCoder coder) : base (global::Foundation.NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, global::ObjCRuntime.Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// Lets subclasses run their own native initialization: only IsDirectBinding is set, and no
		/// native object is created here.
		/// </summary>
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected FBSDKProfilePictureView (global::Foundation.NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps a native object that already exists, without sending any init message.
		/// </summary>
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected internal FBSDKProfilePictureView (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[global::Foundation.Export ("initWithFrame:profile:")]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public FBSDKProfilePictureView (global::CoreGraphics.CGRect frame, global::Facebook.CoreKit.FBSDKProfile profile) : base (global::Foundation.NSObjectFlag.Empty)
		{
			// GetHandle on a null profile gives a zero handle, so the native initializer receives
			// nil instead of the call failing in managed code. The frame is passed by value as a
			// CGRect.
			global::ObjCRuntime.NativeHandle native_profile = global::ObjCRuntime.NativeObjectExtensions.GetHandle (profile);
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend_CGRect_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("initWithFrame:profile:"), frame, native_profile), "initWithFrame:profile:");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_CGRect_NativeHandle (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("initWithFrame:profile:"), frame, native_profile), "initWithFrame:profile:");
			}
		}

		[global::Foundation.Export ("initWithProfile:")]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public FBSDKProfilePictureView (global::Facebook.CoreKit.FBSDKProfile profile) : base (global::Foundation.NSObjectFlag.Empty)
		{
			// Handles a null profile the same way as the frame overload; only the selector
			// differs, and no frame is sent.
			global::ObjCRuntime.NativeHandle native_profile = global::ObjCRuntime.NativeObjectExtensions.GetHandle (profile);
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("initWithProfile:"), native_profile), "initWithProfile:");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper_NativeHandle (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("initWithProfile:"), native_profile), "initWithProfile:");
			}
		}

		/// <summary>
		/// Sends a message with no arguments and no return value; any refresh that follows happens
		/// on the native side.
		/// </summary>
		[global::Foundation.Export ("setNeedsImageUpdate")]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public virtual void SetNeedsImageUpdate ()
		{
			if (IsDirectBinding) {
				global::ApiDefinition.Messaging.void_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("setNeedsImageUpdate"));
			} else {
				global::ApiDefinition.Messaging.void_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("setNeedsImageUpdate"));
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public virtual global::Facebook.CoreKit.FBSDKProfilePictureMode PictureMode {
			[global::Foundation.Export ("pictureMode", global::ObjCRuntime.ArgumentSemantic.Assign)]
			get {
				global::Facebook.CoreKit.FBSDKProfilePictureMode _ret;
				if (IsDirectBinding) {
					// The enum crosses as a native unsigned integer. The getter casts the returned
					// nuint through ulong to the enum, and the setter casts the enum through ulong
					// to nuint, so the numeric value is unchanged in both directions.
					_ret = (global::Facebook.CoreKit.FBSDKProfilePictureMode) (ulong) global::ApiDefinition.Messaging.UIntPtr_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("pictureMode"));
				} else {
					_ret = (global::Facebook.CoreKit.FBSDKProfilePictureMode) (ulong) global::ApiDefinition.Messaging.UIntPtr_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("pictureMode"));
				}
				return _ret;
			}
			[global::Foundation.Export ("setPictureMode:", global::ObjCRuntime.ArgumentSemantic.Assign)]
			set {
				if (IsDirectBinding) {
					global::ApiDefinition.Messaging.void_objc_msgSend_UIntPtr (this.Handle, global::ObjCRuntime.Selector.GetHandle ("setPictureMode:"), (nuint) ((ulong) value));
				} else {
					global::ApiDefinition.Messaging.void_objc_msgSendSuper_UIntPtr (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("setPictureMode:"), (nuint) ((ulong) value));
				}
			}
		}

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public virtual string ProfileID {
			[global::Foundation.Export ("profileID")]
			get {
				if (IsDirectBinding) {
					return global::CoreFoundation.CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("profileID")));
				} else {
					return global::CoreFoundation.CFString.FromHandle (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("profileID")));
				}
			}
			[global::Foundation.Export ("setProfileID:")]
			set {
				// Null is rejected before any native string is created, so a null id never reaches
				// the native setter.
				if (value == null)
					global::ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (value));
				// The native string exists only for this call: it is created here and released
				// after the send.
				var arg_ptr_value = global::CoreFoundation.CFString.CreateNative (value);
				if (IsDirectBinding) {
					global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("setProfileID:"), arg_ptr_value);
				} else {
					global::ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("setProfileID:"), arg_ptr_value);
				}
				global::CoreFoundation.CFString.ReleaseNative (arg_ptr_value);
			}
		}

		/// <summary>
		/// Resolved once, when the type is initialized, from the Objective-C class name;
		/// ClassHandle and all the appearance members reuse it.
		/// </summary>
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable)]
		static readonly global::ObjCRuntime.NativeHandle class_ptr = global::ObjCRuntime.Class.GetHandle ("FBSDKProfilePictureView");

		public static FBSDKProfilePictureViewAppearance Appearance {
			// Each read sends appearance to the class object and wraps the returned proxy in a new
			// managed object. Under UIKit's appearance rules, values set through it apply to every
			// instance of this class.
			get { return new FBSDKProfilePictureViewAppearance (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (class_ptr, global::ObjCRuntime.Selector.GetHandle ("appearance"))); }
		}

		public static new FBSDKProfilePictureViewAppearance GetAppearance<T> () where T: FBSDKProfilePictureView
		{
			// Uses the registered native class of T instead of class_ptr, so the proxy targets T.
			// The new modifier hides the UIView version so the result is typed as this class's
			// proxy.
			return new FBSDKProfilePictureViewAppearance (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (global::ObjCRuntime.Class.GetHandle (typeof (T)), global::ObjCRuntime.Selector.GetHandle ("appearance")));
		}

		public static new FBSDKProfilePictureViewAppearance AppearanceWhenContainedIn (params global::System.Type[] containers)
		{
			// containers limits the proxy to views placed inside instances of those types.
			return new FBSDKProfilePictureViewAppearance (global::UIKit.UIAppearance.GetAppearance (class_ptr, containers));
		}

		public static new FBSDKProfilePictureViewAppearance GetAppearance (global::UIKit.UITraitCollection traits)
		{
			// Limits the proxy to the given trait collection. The overloads below combine traits
			// with containers, with a subclass T, or with both.
			return new FBSDKProfilePictureViewAppearance (global::UIKit.UIAppearance.GetAppearance (class_ptr, traits));
		}

		public static new FBSDKProfilePictureViewAppearance GetAppearance (global::UIKit.UITraitCollection traits, params global::System.Type[] containers)
		{
			return new FBSDKProfilePictureViewAppearance (global::UIKit.UIAppearance.GetAppearance (class_ptr, traits, containers));
		}

		public static new FBSDKProfilePictureViewAppearance GetAppearance<T> (global::UIKit.UITraitCollection traits) where T: FBSDKProfilePictureView
		{
			return new FBSDKProfilePictureViewAppearance (global::UIKit.UIAppearance.GetAppearance (global::ObjCRuntime.Class.GetHandle (typeof (T)), traits));
		}

		public static new FBSDKProfilePictureViewAppearance GetAppearance<T> (global::UIKit.UITraitCollection traits, params global::System.Type[] containers) where T: FBSDKProfilePictureView
		{
			return new FBSDKProfilePictureViewAppearance (global::UIKit.UIAppearance.GetAppearance (global::ObjCRuntime.Class.GetHandle (typeof (T)), traits, containers));
		}

		/// <summary>
		/// A typed proxy wrapper that only passes the handle to UIViewAppearance, so it offers
		/// exactly the UIView styling members.
		/// </summary>
		public class FBSDKProfilePictureViewAppearance : global::UIKit.UIView.UIViewAppearance {
			protected internal FBSDKProfilePictureViewAppearance (global::System.IntPtr handle) : base (handle) {}
		}
	}
}

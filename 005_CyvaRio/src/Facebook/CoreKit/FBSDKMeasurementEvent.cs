/*
 * Exposes the native FBSDKMeasurementEvent class to managed code and publishes five native string
 * constants, the four app-link event names and the measurement-event notification name, as static
 * NSString properties. Each property reads its constant from the app's own linked image on first
 * use and keeps it in a matching static field. The constructors either create and init a new
 * native instance or adopt an existing handle. Each constructor also records whether messages can
 * go straight to this class or must go through the superclass.
 */
namespace Facebook.CoreKit {
	[Foundation.Register("FBSDKMeasurementEvent", true)]
	public class FBSDKMeasurementEvent : global::Foundation.NSObject {
		/// <summary>
		/// This and the four fields below hold the fetched native string constants, and each stays
		/// null until its property getter first runs.
		/// </summary>
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.GeneratedCode | global::ObjCRuntime.BindingImplOptions.Optimizable)]
		static global::Foundation.NSString _FBSDKAppLinkNavigateBackToReferrerEventName;

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.GeneratedCode | global::ObjCRuntime.BindingImplOptions.Optimizable)]
		static global::Foundation.NSString _FBSDKAppLinkNavigateInEventName;

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.GeneratedCode | global::ObjCRuntime.BindingImplOptions.Optimizable)]
		static global::Foundation.NSString _FBSDKAppLinkNavigateOutEventName;

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.GeneratedCode | global::ObjCRuntime.BindingImplOptions.Optimizable)]
		static global::Foundation.NSString _FBSDKAppLinkParseEventName;

		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.GeneratedCode | global::ObjCRuntime.BindingImplOptions.Optimizable)]
		static global::Foundation.NSString _FBSDKMeasurementEventNotification;

		/// <summary>
		/// Looked up once, when the type is first initialized, by the native class name;
		/// ClassHandle returns it so the runtime binds instances to that native class.
		/// </summary>
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.GeneratedCode | global::ObjCRuntime.BindingImplOptions.Optimizable)]
		static readonly global::ObjCRuntime.NativeHandle class_ptr = global::ObjCRuntime.Class.GetHandle ("FBSDKMeasurementEvent");
		public override global::ObjCRuntime.NativeHandle ClassHandle {
			get { return class_ptr; }
		}
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::Foundation.Export ("init")]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.GeneratedCode | global::ObjCRuntime.BindingImplOptions.Optimizable)]
		public FBSDKMeasurementEvent () : base (global::Foundation.NSObjectFlag.Empty)
		{
			// True only when the runtime type is declared in the binding assembly itself; a
			// managed subclass from another assembly gets false, so the init below goes through
			// objc_msgSendSuper on SuperHandle instead of straight to Handle.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {;
				// The pointer that init returns becomes this object's handle.
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
			} else {;
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
			};
		}
		/// <summary>
		/// For subclasses that send their own init: no message reaches the native side here, and
		/// only the binding mode is recorded.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.GeneratedCode | global::ObjCRuntime.BindingImplOptions.Optimizable)]
		protected FBSDKMeasurementEvent (global::Foundation.NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}
		/// <summary>
		/// Wraps an already existing native object given by handle; no init is sent.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[global::ObjCRuntime.BindingImpl (global::ObjCRuntime.BindingImplOptions.GeneratedCode | global::ObjCRuntime.BindingImplOptions.Optimizable)]
		protected internal FBSDKMeasurementEvent (global::ObjCRuntime.NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[global::Foundation.Field ("FBSDKAppLinkNavigateBackToReferrerEventName", "__Internal")]
		public static global::Foundation.NSString FBSDKAppLinkNavigateBackToReferrerEventName {
			get {
				// Fetched through Dlfcn from the __Internal library, meaning symbols linked into
				// the app itself, on the first read; later reads return the same stored NSString.
				// A null result is stored as null, so the lookup runs again on the next read.
				if (_FBSDKAppLinkNavigateBackToReferrerEventName == null)
					_FBSDKAppLinkNavigateBackToReferrerEventName = ObjCRuntime.Dlfcn.GetStringConstant (global::ObjCRuntime.Libraries.__Internal.Handle,"FBSDKAppLinkNavigateBackToReferrerEventName");
				return _FBSDKAppLinkNavigateBackToReferrerEventName;
			}
		}

		[global::Foundation.Field ("FBSDKAppLinkNavigateInEventName", "__Internal")]
		public static global::Foundation.NSString FBSDKAppLinkNavigateInEventName {
			get {
				if (_FBSDKAppLinkNavigateInEventName == null)
					_FBSDKAppLinkNavigateInEventName = ObjCRuntime.Dlfcn.GetStringConstant (global::ObjCRuntime.Libraries.__Internal.Handle,"FBSDKAppLinkNavigateInEventName");
				return _FBSDKAppLinkNavigateInEventName;
			}
		}

		[global::Foundation.Field ("FBSDKAppLinkNavigateOutEventName", "__Internal")]
		public static global::Foundation.NSString FBSDKAppLinkNavigateOutEventName {
			get {
				if (_FBSDKAppLinkNavigateOutEventName == null)
					_FBSDKAppLinkNavigateOutEventName = ObjCRuntime.Dlfcn.GetStringConstant (global::ObjCRuntime.Libraries.__Internal.Handle,"FBSDKAppLinkNavigateOutEventName");
				return _FBSDKAppLinkNavigateOutEventName;
			}
		}

		[global::Foundation.Field ("FBSDKAppLinkParseEventName", "__Internal")]
		public static global::Foundation.NSString FBSDKAppLinkParseEventName {
			get {
				if (_FBSDKAppLinkParseEventName == null)
					_FBSDKAppLinkParseEventName = ObjCRuntime.Dlfcn.GetStringConstant (global::ObjCRuntime.Libraries.__Internal.Handle,"FBSDKAppLinkParseEventName");
				return _FBSDKAppLinkParseEventName;
			}
		}

		/// <summary>
		/// Uses the same first-read lookup and storage as the four app-link name properties above.
		/// </summary>
		[global::Foundation.Field ("FBSDKMeasurementEventNotification", "__Internal")]
		public static global::Foundation.NSString FBSDKMeasurementEventNotification {
			get {
				if (_FBSDKMeasurementEventNotification == null)
					_FBSDKMeasurementEventNotification = ObjCRuntime.Dlfcn.GetStringConstant (global::ObjCRuntime.Libraries.__Internal.Handle,"FBSDKMeasurementEventNotification");
				return _FBSDKMeasurementEventNotification;
			}
		}
	}
}

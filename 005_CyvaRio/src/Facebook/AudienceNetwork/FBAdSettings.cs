/*
 * Exposes the native FBAdSettings class to managed code as an NSObject subclass whose members
 * forward to the Objective-C runtime through objc_msgSend helpers. The static setters message the
 * class object directly, after converting managed arguments into native forms. The constructors
 * decide once per instance whether messages go to the object itself or through its superclass,
 * based on whether the runtime type is declared in the same assembly as the messaging helpers.
 */
using System;
using System.ComponentModel;

using Foundation;
using ObjCRuntime;

namespace Facebook.AudienceNetwork {
	[Register("FBAdSettings", true)]
	public class FBAdSettings : NSObject {
		[BindingImpl (BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBAdSettings");

		public override NativeHandle ClassHandle {
			get { return class_ptr; }
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public FBAdSettings () : base (NSObjectFlag.Empty)
		{
			// A runtime type from another assembly is a managed subclass, so init is sent with
			// objc_msgSendSuper on SuperHandle and reaches the FBAdSettings initializer rather
			// than the subclass's own.
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected FBAdSettings (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal FBAdSettings (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly;
		}
		[BindingImpl (BindingImplOptions.Optimizable)]
		[Export ("setAdvertiserTrackingEnabled:")]
		public static void SetAdvertiserTrackingEnabled (bool advertiserTrackingEnabled)
		{
			// Objective-C BOOL is one byte, so the managed flag becomes 1 or 0 before it is sent
			// to the class object.
			global::ApiDefinition.Messaging.void_objc_msgSend_bool (Class.GetHandle ("FBAdSettings"), Selector.GetHandle ("setAdvertiserTrackingEnabled:"), advertiserTrackingEnabled ? (byte) 1 : (byte) 0);
		}

		[Export ("setDataProcessingOptions:country:state:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		public static void SetDataProcessingOptions (string[] options, nint country, nint state)
		{
			// A null array throws before anything is sent to native code.
			if (options == null)
				throw new ArgumentNullException (nameof (options));
			// The strings are copied into a temporary NSArray, its handle is passed to the call,
			// and it is disposed once the call returns.
			var nsa_options = NSArray.FromStrings (options);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_IntPtr_IntPtr (Class.GetHandle ("FBAdSettings"), Selector.GetHandle ("setDataProcessingOptions:country:state:"), nsa_options.Handle, country, state);
			nsa_options.Dispose ();
		}
		[Export ("setDataProcessingOptions:")]
		[BindingImpl (BindingImplOptions.Optimizable)]
		public static void SetDataProcessingOptions (string[] options)
		{
			if (options == null)
				throw new ArgumentNullException (nameof (options));
			var nsa_options = NSArray.FromStrings (options);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (Class.GetHandle ("FBAdSettings"), Selector.GetHandle ("setDataProcessingOptions:"), nsa_options.Handle);
			nsa_options.Dispose ();
		}

	}
}

/*
 * Binds the native CSSEngine class. An instance is created with init, given input through LoadFile
 * or LoadText, and ApplyToRoot then hands it a root view. Static members message the class object
 * directly, for the logging switch and for the shared assets provider. Each constructor sets
 * IsDirectBinding from the assembly of the runtime type. Every instance method uses that flag to
 * choose between a send to the object itself and a send to its native superclass.
 */
using System.ComponentModel;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio
{
	// @interface CSSEngine : NSObject <NSCopying>
	[Register ("CSSEngine", true)]
	public class CSSEngine : NSObject, INSCopying {

		/// <summary>
		/// Returns the native class resolved once in class_ptr, which the runtime uses to map this
		/// managed type.
		/// </summary>
		public override NativeHandle ClassHandle {
			get {
				return class_ptr;
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public CSSEngine () : base (NSObjectFlag.Empty)
		{
			// True only when the runtime type is defined in this binding assembly. A subclass from
			// another assembly gets false, so its sends reach the native superclass instead of
			// looping back into its own managed overrides.
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
			if (IsDirectBinding) {
				// The NSObjectFlag.Empty base call left no native object. The handle returned by
				// init replaces that empty one.
				InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected CSSEngine (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps an existing native object; no init is sent, only the direct-binding flag is
		/// computed.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal CSSEngine (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == ApiDefinition.Messaging.this_assembly;
		}

		// -(void)applyToRoot:(UIView *)rootView;
		[Export ("applyToRoot:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ApplyToRoot (UIView rootView)
		{
			// A null view throws here, before any message is sent.
			var rootView__handle__ = rootView.GetNonNullHandle (nameof (rootView));
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("applyToRoot:"), rootView__handle__);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("applyToRoot:"), rootView__handle__);
			}
		}

		/// <summary>
		/// Implements NSCopying. The zone handle must be non-null, and Runtime.GetNSObject wraps
		/// the native copy as a managed NSObject.
		/// </summary>
		[Export ("copyWithZone:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Preserve (Conditional = true)]
		public virtual NSObject Copy (NSZone zone)
		{
			var zone__handle__ = zone.GetNonNullHandle (nameof (zone));
			if (IsDirectBinding) {
				return Runtime.GetNSObject (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("copyWithZone:"), zone__handle__))!;
			} else {
				return Runtime.GetNSObject (ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("copyWithZone:"), zone__handle__))!;
			}
		}

		// -(void)loadFile:(NSString *)filename;
		[Export ("loadFile:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void LoadFile (string filename)
		{
			if (filename is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (filename));
			// The native string exists only around the send and is released right after it, on
			// either branch.
			var nsfilename = CFString.CreateNative (filename);
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("loadFile:"), nsfilename);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("loadFile:"), nsfilename);
			}
			CFString.ReleaseNative (nsfilename);
		}

		// -(void)loadText:(NSString *)filename;
		[Export ("loadText:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void LoadText (string filename)
		{
			// Same null check, native string lifetime and branch choice as LoadFile, sent with
			// loadText:.
			if (filename is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (filename));
			var nsfilename = CFString.CreateNative (filename);
			if (IsDirectBinding) {
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, Selector.GetHandle ("loadText:"), nsfilename);
			} else {
				ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, Selector.GetHandle ("loadText:"), nsfilename);
			}
			CFString.ReleaseNative (nsfilename);
		}

		// +(void)setLoggingEnabled:(BOOL)aLoggingEnabled;
		[Export ("setLoggingEnabled:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void SetLoggingEnabled (bool aLoggingEnabled)
		{
			// A class method, so it goes to class_ptr and needs no instance. The bool travels as a
			// byte, 1 for true and 0 for false, for the BOOL argument.
			ApiDefinition.Messaging.void_objc_msgSend_bool (class_ptr, Selector.GetHandle ("setLoggingEnabled:"), aLoggingEnabled ? (byte) 1 : (byte) 0);
		}

		/// <summary>
		/// Static property backed by class methods. The getter wraps the provider the native class
		/// currently holds as a CSSAssetsProvider, and the setter passes the handle of a non-null
		/// provider.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static CSSAssetsProvider AssetsProvider {
			[Export ("assetsProvider")]
			get {
				return Runtime.GetNSObject<CSSAssetsProvider> (ApiDefinition.Messaging.NativeHandle_objc_msgSend (class_ptr, Selector.GetHandle ("assetsProvider")))!;
			}
			[Export ("setAssetsProvider:")]
			set {
				// A null provider throws here instead of reaching setAssetsProvider:.
				var value__handle__ = value.GetNonNullHandle (nameof (value));
				ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (class_ptr, Selector.GetHandle ("setAssetsProvider:"), value__handle__);
			}
		}

		/// <summary>
		/// Resolved once when the type is initialized; ClassHandle and both static members use it.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("CSSEngine");
	}
}

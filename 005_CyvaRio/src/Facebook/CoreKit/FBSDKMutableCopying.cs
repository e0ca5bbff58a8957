/*
 * Binds the Objective-C protocol for mutable copying in two forms. The internal sealed wrapper
 * presents a native object as IFBSDKMutableCopying and sends each of its four copy calls as the
 * matching Objective-C message, turning the returned pointer back into a managed NSObject. The
 * abstract model class is the base for managed implementations, and its exported methods must be
 * overridden because the base versions only throw.
 */
using System.ComponentModel;
using Foundation;
using ObjCRuntime;

namespace Facebook.CoreKit {
	internal sealed class FBSDKMutableCopyingWrapper : BaseWrapper, IFBSDKMutableCopying {
		/// <summary>
		/// handle and owns go unchanged to BaseWrapper, and no message is sent to the native object
		/// here.
		/// </summary>
		[Preserve (Conditional = true)]
		public FBSDKMutableCopyingWrapper (NativeHandle handle, bool owns) : base (handle, owns)
		{
		}

		[Export ("mutableCopy")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public NSObject MutableCopy ()
		{
			// Runtime.GetNSObject returns the managed object already bound to the returned pointer
			// or creates one for it; a zero pointer yields null.
			return Runtime.GetNSObject (ApiDefinition.Messaging.NativeHandle_objc_msgSend (Handle, Selector.GetHandle ("mutableCopy")));
		}

		[Export ("copy")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public NSObject Copy ()
		{
			return Runtime.GetNSObject (ApiDefinition.Messaging.NativeHandle_objc_msgSend (Handle, Selector.GetHandle ("copy")));
		}

		[Export ("copyWithZone:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Preserve (Conditional = true)]
		public NSObject Copy (NSZone zone)
		{
			// Rejects a null zone before any message is sent; the returned handle is discarded and
			// zone.Handle is read again for the call.
			zone.GetNonNullHandle ("zone");
			return Runtime.GetNSObject (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (Handle, Selector.GetHandle ("copyWithZone:"), zone.Handle));
		}

		[Export ("mutableCopyWithZone:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Preserve (Conditional = true)]
		public NSObject MutableCopy (NSZone zone)
		{
			zone.GetNonNullHandle ("zone");
			return Runtime.GetNSObject (ApiDefinition.Messaging.NativeHandle_objc_msgSend_NativeHandle (Handle, Selector.GetHandle ("mutableCopyWithZone:"), zone.Handle));
		}
	}

	/// <summary>Protocol that indicates an object is mutable copyable.</summary>
	[Model]
	[Protocol]
	[Register ("ApiDefinition__Facebook_CoreKit_FBSDKMutableCopying", false)]
	public abstract class FBSDKMutableCopying : NSObject, IFBSDKMutableCopying {
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		protected FBSDKMutableCopying () : base (NSObjectFlag.Empty)
		{
			// Always false here, so init goes to the superclass through objc_msgSendSuper.
			IsDirectBinding = false;
			InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
		}

		/// <summary>
		/// Leaves init to the subclass and only fixes the binding mode; the handle-taking
		/// constructor below does the same for an existing native object.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		protected FBSDKMutableCopying (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		/// <param name="handle">The pointer to the unmanaged object.</param>
		/// <summary>Constructor to call on an already-allocated object.</summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		protected internal FBSDKMutableCopying (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}

		[Export ("copy")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSObject Copy ()
		{
			// Each exported method in this base class throws, so an override that calls base fails
			// with this exception and must supply the whole behaviour itself.
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("copyWithZone:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Preserve (Conditional = true)]
		public virtual NSObject Copy (NSZone zone)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("mutableCopy")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSObject MutableCopy ()
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("mutableCopyWithZone:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Preserve (Conditional = true)]
		public virtual NSObject MutableCopy (NSZone zone)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
	}
}

/*
 * Abstract managed base classes for two Objective-C protocols, a busy indicator and a
 * conflict-resolution policy, registered with the runtime under the names given so native code can
 * send protocol messages to C# subclasses. A subclass overrides the exported members, and the base
 * bodies throw, so an override must not call base. Each class has three constructors that differ
 * in how the native object comes to exist. All three set IsDirectBinding to false, so that the
 * instance is handled as a managed subclass rather than as the native class itself.
 */
using System.ComponentModel;
using ObjCRuntime;
using Foundation;
using UIKit;

namespace CyvaRio {
#pragma warning disable CS0618 // Type or member is obsolete
	// @protocol RaveBusyDelegate <NSObject>
	[Register ("ApiDefinition__CyvaRio_RaveBusyDelegate", false)]
	[Model]
	[Protocol]
	public abstract class RaveBusyDelegate : NSObject, IRaveBusyDelegate {
		/// <summary>
		/// Creates a new native instance for a managed subclass.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		protected RaveBusyDelegate () : base (NSObjectFlag.Empty)
		{
			// This must be set before InitializeHandle, so the new object is already treated as a
			// subclass when its handle is adopted.
			IsDirectBinding = false;
			// Sends init to the superclass implementation, not to this class, and adopts the
			// returned handle; "init" names the step in the error raised if that handle is zero.
			InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
		}

		/// <summary>
		/// For subclasses that set up the native object themselves: this constructor sends no init.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected RaveBusyDelegate (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		/// <summary>
		/// Binds to a native object that already exists, using the handle that is passed in.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal RaveBusyDelegate (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("startBusy")]
		public virtual void StartBusy()
		{
			// Calling base throws, so an override must supply the whole behaviour.
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("stopBusy")]
		public virtual void StopBusy()
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool IsBusy {
			[Export ("isBusy")]
			get {
				// A subclass that does not override IsBusy fails here when native code reads
				// isBusy.
				throw new ModelNotImplementedException ();
			}
		}
	}

	// @protocol RaveConflictResolutionPolicy <NSObject>
	[Register ("ApiDefinition__CyvaRio_RaveConflictResolutionPolicy", false)]
	[Model]
	[Protocol]
	public abstract class RaveConflictResolutionPolicy : NSObject, IRaveConflictResolutionPolicy {
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		protected RaveConflictResolutionPolicy () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = false;
			InitializeHandle (ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected RaveConflictResolutionPolicy (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal RaveConflictResolutionPolicy (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}

		/// <summary>
		/// Bound to the three-part selector; the callback arrives from native code as a block and
		/// is turned into a delegate through the NIDRaveConflictResolvedCallback proxy.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[Export ("conflictOccurred:plugin:resolutionCallback:")]
		public virtual void Plugin(RaveConflictType conflictType, RaveConnectPlugin plugin, [BlockProxy (typeof (Trampolines.NIDRaveConflictResolvedCallback))] RaveConflictResolvedCallback resolutionCallback)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}
	}
}

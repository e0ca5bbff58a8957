/*
 * Lets managed code receive a native delegate's callbacks about profile, sign-in, login, logout
 * and display-name changes. A subclass overrides only the callbacks it needs, and each base method
 * throws, so an override must not call base. The class is registered under its own native name
 * rather than bound to an existing native class. The wrapper type lets a native object that
 * conforms to IbfgRaveDelegate be passed around as that interface without any managed subclass.
 */
using System.ComponentModel;
using ApiDefinition;
using Foundation;
using ObjCRuntime;

using CoreGraphics;

namespace CyvaRio {
	/// <summary>
	/// Model and Protocol mark this as the base class for managed implementations of the protocol.
	/// The false in Register means the name registers a new native class for this type rather than
	/// binding an existing one.
	/// </summary>
	[Model]
	[Protocol]
	[Register ("ApiDefinition__CyvaRio_bfgRaveDelegate", false)]
	public class bfgRaveDelegate : NSObject, IbfgRaveDelegate {

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public bfgRaveDelegate () : base (NSObjectFlag.Empty)
		{
			// The class is not a direct binding of a native class, so init is sent to the
			// superclass with objc_msgSendSuper. The handle that comes back becomes this object's
			// native handle.
			IsDirectBinding = false;
			InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		protected bfgRaveDelegate (NSObjectFlag t) : base (t)
		{
			// Used by subclasses that run their own native initializer instead of init. Only the
			// binding mode is set here; no native object is created.
			IsDirectBinding = false;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		protected internal bfgRaveDelegate (NativeHandle handle) : base (handle)
		{
			// Wraps a native object that already exists, as when the runtime surfaces one to
			// managed code; no init message is sent.
			IsDirectBinding = false;
		}

		[Export ("bfgRaveProfileFailedWithError:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveProfileFailedWithError (NSError error)
		{
			// Each callback body throws, so an override that calls base fails at run time.
			// Overriding a method is how a subclass handles the selector named in its Export.
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveProfileSucceeded")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveProfileSucceeded ()
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveProfileCancelled")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveProfileCancelled ()
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveSignInCOPPAResult:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveSignInCOPPAResult (bool passedCOPPA)
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveSignInSucceeded")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveSignInSucceeded ()
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveSignInCancelled")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveSignInCancelled ()
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveSignInFailedWithError:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveSignInFailedWithError (NSError error)
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveUserDidLogin")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveUserDidLogin ()
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveUserDidLogout")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveUserDidLogout ()
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveUserLoginError:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveUserLoginError (NSError loginError)
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveChangeDisplayNameDidFailWithError:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveChangeDisplayNameDidFailWithError (NSError error)
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("bfgRaveChangeDisplayNameDidSucceed")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BfgRaveChangeDisplayNameDidSucceed ()
		{
			throw new Foundation.You_Should_Not_Call_base_In_This_Method ();
		}
	}

	internal sealed class bfgRaveDelegateWrapper : BaseWrapper, IbfgRaveDelegate {
		/// <summary>
		/// Preserve with Conditional keeps this constructor whenever the wrapper type itself is
		/// kept, because the runtime creates wrappers through it rather than by a visible call.
		/// owns tells the base wrapper whether it takes over the caller's reference to the native
		/// object.
		/// </summary>
		[Preserve (Conditional = true)]
		public bfgRaveDelegateWrapper (NativeHandle handle, bool owns) : base (handle, owns)
		{
		}
	}
}

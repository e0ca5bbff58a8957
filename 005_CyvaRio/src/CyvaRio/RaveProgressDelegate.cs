/*
 * Provides the managed base for the native progress-delegate protocol. A subclass overrides
 * Dismiss, the two show methods and IsShowing, and the native side reaches those overrides through
 * the exported selectors. Every base body throws, so an override must not call it.
 */
using System.ComponentModel;

using Foundation;
using ObjCRuntime;

namespace CyvaRio {
	/// <summary>
	/// Protocol, Model and Register together register a managed subclass as a native class that
	/// adopts the protocol under the given native name. The false flag marks that class as one
	/// defined here rather than an existing native class.
	/// </summary>
	[Protocol]
	[Register ("ApiDefinition__CyvaRio_RaveProgressDelegate", false)]
	[Model]
	public abstract class RaveProgressDelegate : NSObject, IRaveProgressDelegate {
		[Export ("init")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected RaveProgressDelegate () : base(NSObjectFlag.Empty)
		{
			// Direct binding is off because every instance is a managed subclass. The init message
			// goes to the native superclass through SuperHandle; sending it to the object itself
			// would dispatch back into this exported init.
			IsDirectBinding = false;
			InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected RaveProgressDelegate (NSObjectFlag t) : base(t)
		{
			IsDirectBinding = false;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal RaveProgressDelegate (NativeHandle handle) : base(handle)
		{
			IsDirectBinding = false;
		}

		[Export ("dismiss")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void Dismiss ()
		{
			// Throws so that a subclass forwarding to base fails at once; only the override does
			// anything.
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("showInView:withMessage:andCancelCallback:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ShowInView (UIKit.UIView view, string message, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDNSDispatchHandlerT))] NSDispatchHandlerT callback)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[Export ("showWithMessage:andCancelCallback:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void ShowWithMessage (string message, [BlockProxy (typeof (ObjCRuntime.Trampolines.NIDNSDispatchHandlerT))] NSDispatchHandlerT callback)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool IsShowing {
			[Export ("isShowing")]
			get { throw new ModelNotImplementedException (); }
		}
	}
}

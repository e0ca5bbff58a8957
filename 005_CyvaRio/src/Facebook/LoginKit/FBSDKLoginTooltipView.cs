/*
 * Exposes a native tooltip view so that .NET can reach its delegate, its force-display flag and
 * its appearance proxies by sending Objective-C selectors. Each call picks objc_msgSend or
 * objc_msgSendSuper according to the IsDirectBinding value set by the constructors. The native
 * delegate property is weak, so the managed object last read or written is also kept in a field,
 * with MarkDirty called each time, which gives the delegate a strong managed reference; Dispose
 * drops that field once the native handle is gone. The typed Delegate property checks protocol
 * conformance on top of WeakDelegate. The static appearance members wrap UIAppearance proxies in a
 * nested subclass of the base tooltip's appearance type.
 */
using ApiDefinition;
using ObjCRuntime;
using Foundation;
using System;
using System.ComponentModel;
using UIKit;

#nullable enable

namespace Facebook.LoginKit {

	// @interface FBSDKLoginTooltipView : FBSDKTooltipView
	[Register ("FBSDKLoginTooltipView", true)]
	public class FBSDKLoginTooltipView : FBSDKTooltipView {
		/// <summary>
		/// Strong managed reference to the current delegate, because the native property holds it
		/// only weakly.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		object? __mt_WeakDelegate_var;

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		static readonly NativeHandle class_ptr = Class.GetHandle ("FBSDKLoginTooltipView");

		public override NativeHandle ClassHandle {
			get { return class_ptr; }
		}

		// @property (nonatomic, weak) id<FBSDKLoginTooltipViewDelegate> _Nullable delegate __attribute__((iboutlet));
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual NSObject? WeakDelegate {
			[Export ("delegate", ArgumentSemantic.Weak)]
			get {
				NSObject? result;
				if (IsDirectBinding)
					result = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSend (Handle, Selector.GetHandle ("delegate")));
				else
					result = Runtime.GetNSObject (Messaging.NativeHandle_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("delegate")));
				// MarkDirty tells the runtime that this wrapper now holds managed state, so the
				// wrapper and its cached delegate stay alive together with the native view.
				MarkDirty ();
				// The getter refreshes the cache too, so a delegate that was set from native code
				// is also held once it has been read.
				__mt_WeakDelegate_var = result;
				return result;
			}
			[Export ("setDelegate:", ArgumentSemantic.Weak)]
			set {
				// Null becomes a zero handle, which clears the native delegate.
				var nsvalue = value.GetHandle ();
				if (IsDirectBinding)
					Messaging.void_objc_msgSend_NativeHandle (Handle, Selector.GetHandle ("setDelegate:"), nsvalue);
				else
					Messaging.void_objc_msgSendSuper_NativeHandle (SuperHandle, Selector.GetHandle ("setDelegate:"), nsvalue);
				MarkDirty ();
				__mt_WeakDelegate_var = value;
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public IFBSDKLoginTooltipViewDelegate? Delegate {
			// The as cast gives null when the current delegate does not implement the interface,
			// for example some other NSObject set through WeakDelegate.
			get {
				return WeakDelegate as IFBSDKLoginTooltipViewDelegate;
			}
			set {
				var nsobject = value as NSObject;
				// Only an NSObject has a native handle that can be sent, so other implementations
				// are rejected; null passes through and clears the delegate.
				if (value is not null && nsobject is null)
					throw new ArgumentException ("The object passed of type " + value.GetType () + " does not derive from NSObject");
				WeakDelegate = nsobject;
			}
		}

		// @property (assign, readwrite, getter = shouldForceDisplay, nonatomic) BOOL forceDisplay;
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool ForceDisplay {
			[Export ("shouldForceDisplay")]
			get {
				// The native BOOL arrives as a byte, and any non-zero value reads as true.
				byte result;
				if (IsDirectBinding)
					result = Messaging.bool_objc_msgSend (Handle, Selector.GetHandle ("shouldForceDisplay"));
				else
					result = Messaging.bool_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("shouldForceDisplay"));
				return result != 0;
			}
			[Export ("setForceDisplay:")]
			set {
				// Passed as byte 1 or 0 to match the native BOOL parameter.
				byte nsvalue = value ? (byte) 1 : (byte) 0;
				if (IsDirectBinding)
					Messaging.void_objc_msgSend_bool (Handle, Selector.GetHandle ("setForceDisplay:"), nsvalue);
				else
					Messaging.void_objc_msgSendSuper_bool (SuperHandle, Selector.GetHandle ("setForceDisplay:"), nsvalue);
			}
		}

		// -(instancetype _Nonnull)init;
		[Export ("init")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public FBSDKLoginTooltipView () : base (NSObjectFlag.Empty)
		{
			// IsDirectBinding must be known before choosing whether init is sent directly or to
			// super.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding)
				InitializeHandle (Messaging.IntPtr_objc_msgSend (Handle, Selector.GetHandle ("init")), "init");
			else
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
		}

		// -(instancetype _Nonnull)initWithCoder:(NSCoder * _Nonnull)coder;
		[Export ("initWithCoder:")]
		[DesignatedInitializer]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public FBSDKLoginTooltipView (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// coder.Handle is read directly, so a null coder throws NullReferenceException instead
			// of an argument exception.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding)
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			else
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
		}

		/// <summary>
		/// For subclasses that initialize the native object themselves; no init selector is sent.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected FBSDKLoginTooltipView (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps a native view that already exists, without sending an initializer.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		protected internal FBSDKLoginTooltipView (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		protected override void Dispose (bool disposing)
		{
			// The cached delegate is cleared only after base.Dispose has zeroed Handle, so it is
			// kept while a native handle still exists.
			base.Dispose (disposing);
			if (Handle == NativeHandle.Zero)
				__mt_WeakDelegate_var = null;
		}

		public static FBSDKLoginTooltipViewAppearance Appearance {
			get {
				// appearance is sent to this type's native class object, so the returned proxy
				// targets every instance of that class.
				return new FBSDKLoginTooltipViewAppearance (Messaging.IntPtr_objc_msgSend (class_ptr, Selector.GetHandle ("appearance")));
			}
		}

		public static FBSDKLoginTooltipViewAppearance GetAppearance<T> () where T : FBSDKLoginTooltipView
		{
			// Uses the native class registered for T, so the proxy applies to that subclass
			// instead of to every tooltip view.
			return new FBSDKLoginTooltipViewAppearance (Messaging.IntPtr_objc_msgSend (Class.GetHandle (typeof (T)), Selector.GetHandle ("appearance")));
		}

		public static FBSDKLoginTooltipViewAppearance AppearanceWhenContainedIn (params Type[] containers)
		{
			// Gives a proxy that applies only while the view sits inside the given container
			// types.
			return new FBSDKLoginTooltipViewAppearance (UIAppearance.GetAppearance (class_ptr, containers));
		}

		public static FBSDKLoginTooltipViewAppearance GetAppearance (UITraitCollection traits)
		{
			return new FBSDKLoginTooltipViewAppearance (UIAppearance.GetAppearance (class_ptr, traits));
		}

		public static FBSDKLoginTooltipViewAppearance GetAppearance (UITraitCollection traits, params Type[] containers)
		{
			// Combines the trait filter with the container filter for this class.
			return new FBSDKLoginTooltipViewAppearance (UIAppearance.GetAppearance (class_ptr, traits, containers));
		}

		public static FBSDKLoginTooltipViewAppearance GetAppearance<T> (UITraitCollection traits) where T : FBSDKLoginTooltipView
		{
			return new FBSDKLoginTooltipViewAppearance (UIAppearance.GetAppearance (Class.GetHandle (typeof (T)), traits));
		}

		public static FBSDKLoginTooltipViewAppearance GetAppearance<T> (UITraitCollection traits, params Type[] containers) where T : FBSDKLoginTooltipView
		{
			return new FBSDKLoginTooltipViewAppearance (UIAppearance.GetAppearance (Class.GetHandle (typeof (T)), traits, containers));
		}

		/// <summary>
		/// Typed wrapper over a proxy handle that inherits the base tooltip's appearance members.
		/// </summary>
		public class FBSDKLoginTooltipViewAppearance : FBSDKTooltipView.FBSDKTooltipViewAppearance {
			protected internal FBSDKLoginTooltipViewAppearance (nint handle) : base (handle)
			{
			}
		}
	}
}

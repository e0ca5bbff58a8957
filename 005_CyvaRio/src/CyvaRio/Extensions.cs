/*
 * Exposes a native contacts-manager object and two native callback protocols to managed code by
 * turning each managed call into an Objective-C message send. The extension class and
 * RaveContactsManager issue the same selectors: the extensions send to any IRaveContactsManager
 * handle, while the class picks between a direct send and a send to its superclass. Each delegate
 * argument is wrapped in a block literal and each string argument in a native CFString, both
 * released once the send returns. The wrapper classes stand in for native objects that have no
 * managed class. The abstract protocol classes are meant to be subclassed, and their base methods
 * throw.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using CyvaRio;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	/// <summary>
	/// Extension methods that send each contacts-manager selector straight to This.Handle with no
	/// superclass path, so they work on any IRaveContactsManager, including a
	/// RaveContactsManagerWrapper around a bare native object.
	/// </summary>
	public static class RaveContactsManager_Extensions {
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public static void UpdateAll (this IRaveContactsManager This, [BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			// The null check runs before any native resource is made, so a null callback leaves
			// nothing to release.
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			// Wraps the managed delegate in a block literal held in this stack local. The native
			// callee sees it only through the pointer passed below, so it must copy the block to
			// keep it beyond this call.
			global::ObjCRuntime.BlockLiteral arg0 = global::ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				// Taking the address of a local needs the unsafe context but no pinning, because
				// the struct lives on the stack. The pointer is valid only until this method
				// returns.
				global::ObjCRuntime.BlockLiteral *block_ptr_arg0 = &arg0;
				// The block pointer is cast to NativeHandle so it fits the one-argument send
				// signature that updateAll: needs.
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("updateAll:"), (global::ObjCRuntime.NativeHandle) block_ptr_arg0);
			} finally {
				// Disposing in finally releases the block's hold on the delegate even if the send
				// throws.
				arg0.Dispose ();
			}
		}

		/// <summary>
		/// Same pattern as UpdateAll; only the selector differs, updateAllUsingThisApplication:.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public static void UpdateAllUsingThisApplication (this IRaveContactsManager This, [BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			global::ObjCRuntime.BlockLiteral arg0 = global::ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg0 = &arg0;
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("updateAllUsingThisApplication:"), (global::ObjCRuntime.NativeHandle) block_ptr_arg0);
			} finally {
				arg0.Dispose ();
			}
		}

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public static void UpdateFacebook (this IRaveContactsManager This, [BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			global::ObjCRuntime.BlockLiteral arg0 = global::ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg0 = &arg0;
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("updateFacebook:"), (global::ObjCRuntime.NativeHandle) block_ptr_arg0);
			} finally {
				arg0.Dispose ();
			}
		}

		/// <summary>
		/// Takes two arguments: a key string and a completion callback, converted in that order to
		/// match startFriendsSyncFor:callback:.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public static void StartFriendsSyncFor (this IRaveContactsManager This, string pluginKeyName, [BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (pluginKeyName is null)
				throw new ArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			// Creates a native string that the caller owns. It is released right after the send,
			// so native code that keeps it must retain or copy it.
			global::ObjCRuntime.NativeHandle arg0 = CoreFoundation.CFString.CreateNative (pluginKeyName);
			global::ObjCRuntime.BlockLiteral arg1 = global::ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg1 = &arg1;
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("startFriendsSyncFor:callback:"), arg0, (global::ObjCRuntime.NativeHandle) block_ptr_arg1);
				// Runs only when the send returns normally; the finally block below covers only
				// the block literal.
				CoreFoundation.CFString.ReleaseNative (arg0);
			} finally {
				arg1.Dispose ();
			}
		}

		/// <summary>
		/// Has no callback, so there is no block literal and no try/finally; the native string is
		/// created, sent and released in sequence.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public static void StopFriendsSyncFor (this IRaveContactsManager This, string pluginKeyName)
		{
			if (pluginKeyName is null)
				throw new ArgumentNullException (nameof (pluginKeyName));
			global::ObjCRuntime.NativeHandle arg0 = CoreFoundation.CFString.CreateNative (pluginKeyName);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("stopFriendsSyncFor:"), arg0);
			CoreFoundation.CFString.ReleaseNative (arg0);
		}

		/// <summary>
		/// The filter enum travels as a native integer between the key string and the callback,
		/// matching the three colons of fetchExternalFrom:filter:withCallback:.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public static void FetchExternalFrom (this IRaveContactsManager This, string pluginKeyName, RaveContactsFilter filter, [BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveContactsCallback))] RaveContactsCallback callback)
		{
			if (pluginKeyName is null)
				throw new ArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			global::ObjCRuntime.NativeHandle arg0 = CoreFoundation.CFString.CreateNative (pluginKeyName);
			global::ObjCRuntime.BlockLiteral arg2 = global::ObjCRuntime.Trampolines.SDRaveContactsCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg2 = &arg2;
				// The filter is widened to long and then narrowed to nint, so an enum value of,
				// say, 2 reaches native code as the integer 2 on both 32-bit and 64-bit targets.
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_IntPtr_NativeHandle (This.Handle, global::ObjCRuntime.Selector.GetHandle ("fetchExternalFrom:filter:withCallback:"), arg0, (nint) ((long)filter), (global::ObjCRuntime.NativeHandle) block_ptr_arg2);
				CoreFoundation.CFString.ReleaseNative (arg0);
			} finally {
				arg2.Dispose ();
			}
		}

		/// <summary>
		/// Getter-style selectors take no arguments and return an object handle, which GetNSObject
		/// turns into a managed NSOrderedSet.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public static NSOrderedSet GetAll (this IRaveContactsManager This)
		{
			// GetNSObject returns null for a zero handle, so callers must expect null when the
			// native side returns nil.
			return global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSOrderedSet> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (This.Handle, global::ObjCRuntime.Selector.GetHandle ("all")));
		}

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public static NSOrderedSet GetAllUsingThisApplication (this IRaveContactsManager This)
		{
			return global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSOrderedSet> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (This.Handle, global::ObjCRuntime.Selector.GetHandle ("allUsingThisApplication")));
		}

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public static NSOrderedSet GetFacebook (this IRaveContactsManager This)
		{
			return global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSOrderedSet> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (This.Handle, global::ObjCRuntime.Selector.GetHandle ("facebook")));
		}
	}

	/// <summary>
	/// Used when native code hands back an object that implements the contacts-manager protocol but
	/// has no managed class. Calls reach it only through the extension methods above.
	/// </summary>
	internal sealed class RaveContactsManagerWrapper : global::ObjCRuntime.BaseWrapper, global::CyvaRio.IRaveContactsManager {

		/// <summary>
		/// The owns flag tells the base wrapper whether it already holds a reference to the handle.
		/// Preserve keeps this constructor when the type itself is kept, so the runtime can still
		/// create wrappers.
		/// </summary>
		[global::Foundation.PreserveAttribute (Conditional = true)]
		public RaveContactsManagerWrapper (global::ObjCRuntime.NativeHandle handle, bool owns) : 
			base (handle, owns)
		{
		}

	}

	/// <summary>
	/// Managed class bound to the native class RaveContactsManager; the true in Register marks it
	/// as a binding of an existing native class.
	/// </summary>
	[global::Foundation.Protocol]
	[global::Foundation.Register ("RaveContactsManager", true)]
	unsafe public class RaveContactsManager : global::CyvaRio.RaveObject, global::CyvaRio.IRaveContactsManager {
		/// <summary>
		/// The native class is looked up once, when the type is initialised. ClassHandle hands it
		/// back so the base machinery allocates the right native class.
		/// </summary>
		static readonly NativeHandle class_ptr = Class.GetHandle ("RaveContactsManager");
		public override global::ObjCRuntime.NativeHandle ClassHandle { get {return class_ptr;} }

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		[EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[Export ("init")]
		public RaveContactsManager ()
			: base (global::Foundation.NSObjectFlag.Empty)
		{
			// IsDirectBinding is true only when the runtime type comes from this binding's own
			// assembly. A subclass declared in another assembly gets false.
			IsDirectBinding = (GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly);
			// The base constructor with NSObjectFlag.Empty has already allocated the object
			// without init; init is sent here, and InitializeHandle records the handle it returns.
			if (IsDirectBinding) {
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
			} else {
				// For a subclass, init goes to the native superclass so the subclass's own
				// exported init is not entered again.
				InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Lets subclasses take over handle creation themselves; only the direct-binding flag is
		/// set here.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		[EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected RaveContactsManager (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = (GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly);
		}

		/// <summary>
		/// Wraps an existing native handle; the runtime uses it when it meets a native
		/// RaveContactsManager that has no managed peer yet.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		[EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected internal RaveContactsManager (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = (GetType ().Assembly == global::ApiDefinition.Messaging.this_assembly);
		}

		/// <summary>
		/// Same argument conversion as the FetchExternalFrom extension; the send then branches on
		/// IsDirectBinding.
		/// </summary>
		[Export ("fetchExternalFrom:filter:withCallback:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public virtual void FetchExternalFrom (string pluginKeyName, RaveContactsFilter filter, [BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveContactsCallback))] global::CyvaRio.RaveContactsCallback callback)
		{
			if (pluginKeyName is null)
				throw new ArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			global::ObjCRuntime.NativeHandle arg0 = CoreFoundation.CFString.CreateNative (pluginKeyName);
			global::ObjCRuntime.BlockLiteral arg2 = global::ObjCRuntime.Trampolines.SDRaveContactsCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg2 = &arg2;
				// A direct instance sends to its own handle. A managed subclass that overrides
				// this method would otherwise have its override called again by the native
				// dispatch.
				if (IsDirectBinding) {
					global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_IntPtr_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("fetchExternalFrom:filter:withCallback:"), arg0, (nint) ((long)filter), (global::ObjCRuntime.NativeHandle) block_ptr_arg2);
				} else {
					// Sends to the superclass implementation, so a managed override that calls
					// base reaches the native code rather than looping.
					global::ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle_IntPtr_NativeHandle (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("fetchExternalFrom:filter:withCallback:"), arg0, (nint) ((long)filter), (global::ObjCRuntime.NativeHandle) block_ptr_arg2);
				}
				CoreFoundation.CFString.ReleaseNative (arg0);
			} finally {
				arg2.Dispose ();
			}
		}

		/// <summary>
		/// The key string is converted before the block, and the string is released only after a
		/// normal return.
		/// </summary>
		[Export ("startFriendsSyncFor:callback:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public virtual void StartFriendsSyncFor (string pluginKeyName, [BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] global::CyvaRio.RaveCompletionCallback callback)
		{
			if (pluginKeyName is null)
				throw new ArgumentNullException (nameof (pluginKeyName));
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			global::ObjCRuntime.NativeHandle arg0 = CoreFoundation.CFString.CreateNative (pluginKeyName);
			global::ObjCRuntime.BlockLiteral arg1 = global::ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg1 = &arg1;
				if (IsDirectBinding) {
					global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("startFriendsSyncFor:callback:"), arg0, (global::ObjCRuntime.NativeHandle) block_ptr_arg1);
				} else {
					global::ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle_NativeHandle (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("startFriendsSyncFor:callback:"), arg0, (global::ObjCRuntime.NativeHandle) block_ptr_arg1);
				}
				CoreFoundation.CFString.ReleaseNative (arg0);
			} finally {
				arg1.Dispose ();
			}
		}

		/// <summary>
		/// Synchronous: no block literal is made, so the only native resource is the key string,
		/// released after either branch.
		/// </summary>
		[Export ("stopFriendsSyncFor:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public virtual void StopFriendsSyncFor (string pluginKeyName)
		{
			if (pluginKeyName is null)
				throw new ArgumentNullException (nameof (pluginKeyName));
			global::ObjCRuntime.NativeHandle arg0 = CoreFoundation.CFString.CreateNative (pluginKeyName);
			if (IsDirectBinding) {
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("stopFriendsSyncFor:"), arg0);
			} else {
				global::ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("stopFriendsSyncFor:"), arg0);
			}
			CoreFoundation.CFString.ReleaseNative (arg0);
		}

		/// <summary>
		/// The block literal is freed in finally on both the direct path and the superclass path.
		/// </summary>
		[Export ("updateAll:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public virtual void UpdateAll ([BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] global::CyvaRio.RaveCompletionCallback callback)
		{
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			global::ObjCRuntime.BlockLiteral arg0 = global::ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg0 = &arg0;
				if (IsDirectBinding) {
					global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("updateAll:"), (global::ObjCRuntime.NativeHandle) block_ptr_arg0);
				} else {
					global::ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("updateAll:"), (global::ObjCRuntime.NativeHandle) block_ptr_arg0);
				}
			} finally {
				arg0.Dispose ();
			}
		}

		/// <summary>
		/// Same structure as UpdateAll, sending updateAllUsingThisApplication: instead.
		/// </summary>
		[Export ("updateAllUsingThisApplication:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public virtual void UpdateAllUsingThisApplication ([BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] global::CyvaRio.RaveCompletionCallback callback)
		{
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			global::ObjCRuntime.BlockLiteral arg0 = global::ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg0 = &arg0;
				if (IsDirectBinding) {
					global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("updateAllUsingThisApplication:"), (global::ObjCRuntime.NativeHandle) block_ptr_arg0);
				} else {
					global::ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("updateAllUsingThisApplication:"), (global::ObjCRuntime.NativeHandle) block_ptr_arg0);
				}
			} finally {
				arg0.Dispose ();
			}
		}

		/// <summary>
		/// Same structure as UpdateAll, sending updateFacebook: instead.
		/// </summary>
		[Export ("updateFacebook:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public virtual void UpdateFacebook ([BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCompletionCallback))] global::CyvaRio.RaveCompletionCallback callback)
		{
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			global::ObjCRuntime.BlockLiteral arg0 = global::ObjCRuntime.Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg0 = &arg0;
				if (IsDirectBinding) {
					global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("updateFacebook:"), (global::ObjCRuntime.NativeHandle) block_ptr_arg0);
				} else {
					global::ApiDefinition.Messaging.void_objc_msgSendSuper_NativeHandle (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("updateFacebook:"), (global::ObjCRuntime.NativeHandle) block_ptr_arg0);
				}
			} finally {
				arg0.Dispose ();
			}
		}

		/// <summary>
		/// Read-only property whose getter is exported as the selector all. Each read sends the
		/// message again; nothing is cached on the managed side.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public virtual NSOrderedSet All {
			[Export ("all")]
			get {
				global::Foundation.NSOrderedSet ret;
				if (IsDirectBinding) {
					ret = global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSOrderedSet> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("all")));
				} else {
					// The superclass path still yields a managed NSOrderedSet, or null when native
					// code returns nil.
					ret = global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSOrderedSet> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("all")));
				}
				return ret;
			}
		}

		/// <summary>
		/// Same read pattern as All, using the selector allUsingThisApplication.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public virtual NSOrderedSet AllUsingThisApplication {
			[Export ("allUsingThisApplication")]
			get {
				global::Foundation.NSOrderedSet ret;
				if (IsDirectBinding) {
					ret = global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSOrderedSet> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("allUsingThisApplication")));
				} else {
					ret = global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSOrderedSet> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("allUsingThisApplication")));
				}
				return ret;
			}
		}

		/// <summary>
		/// Same read pattern as All, using the selector facebook.
		/// </summary>
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public virtual NSOrderedSet Facebook {
			[Export ("facebook")]
			get {
				global::Foundation.NSOrderedSet ret;
				if (IsDirectBinding) {
					ret = global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSOrderedSet> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSend (this.Handle, global::ObjCRuntime.Selector.GetHandle ("facebook")));
				} else {
					ret = global::ObjCRuntime.Runtime.GetNSObject<global::Foundation.NSOrderedSet> (global::ApiDefinition.Messaging.NativeHandle_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("facebook")));
				}
				return ret;
			}
		}
	} /* class RaveContactsManager */

	/// <summary>
	/// Stands in for a native object that implements the current-user observer protocol, letting
	/// managed code send userChanged: to it.
	/// </summary>
	internal sealed class RaveCurrentUserObserverWrapper : global::ObjCRuntime.BaseWrapper, global::CyvaRio.IRaveCurrentUserObserver {

		[global::Foundation.PreserveAttribute (Conditional = true)]
		public RaveCurrentUserObserverWrapper (global::ObjCRuntime.NativeHandle handle, bool owns) : 
			base (handle, owns)
		{
		}

		/// <summary>
		/// Converts the managed array into a new NSArray just for this send.
		/// </summary>
		[Export ("userChanged:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public void UserChanged (global::Foundation.NSObject [] changedKeys)
		{
			if (changedKeys is null)
				throw new ArgumentNullException (nameof (changedKeys));
			// The null check above runs first, so only a non-null array is converted here.
			var nsa_changedKeys = global::Foundation.NSArray.FromNSObjects (changedKeys);
			global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("userChanged:"), nsa_changedKeys.Handle);
			// Disposes the temporary NSArray wrapper as soon as the send returns. The native
			// receiver must retain the array if it keeps it.
			nsa_changedKeys.Dispose ();
		}

	}

	/// <summary>
	/// Abstract base for managed observers. The false in Register means the native class is created
	/// from this managed type, and Model marks it as a protocol implementation that subclasses fill
	/// in.
	/// </summary>
	[global::Foundation.Protocol]
	[global::Foundation.Register ("ApiDefinition__CyvaRio_RaveCurrentUserObserver", false)]
	[global::Foundation.Model]
	public abstract class RaveCurrentUserObserver : global::Foundation.NSObject, global::CyvaRio.IRaveCurrentUserObserver {

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		[EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[Export ("init")]
		protected RaveCurrentUserObserver ()
			: base (global::Foundation.NSObjectFlag.Empty)
		{
			// Always false, because every instance is a managed subclass. Init is therefore sent
			// only to the superclass.
			IsDirectBinding = false;
			InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
		}

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		[EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected RaveCurrentUserObserver (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		[EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected internal RaveCurrentUserObserver (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}

		[Export ("userChanged:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public virtual void UserChanged (global::Foundation.NSObject [] changedKeys)
		{
			// Throws on purpose: a subclass that overrides userChanged: must not call base.
			throw new global::Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

	} /* protocol RaveCurrentUserObserver */

	/// <summary>
	/// Stands in for a native object that implements the disconnect-policy protocol; Callback sends
	/// canDisconnect:callback: with a plugin string and a block.
	/// </summary>
	internal sealed class RaveDisconnectPolicyWrapper : global::ObjCRuntime.BaseWrapper, global::CyvaRio.IRaveDisconnectPolicy {

		[global::Foundation.PreserveAttribute (Conditional = true)]
		public RaveDisconnectPolicyWrapper (global::ObjCRuntime.NativeHandle handle, bool owns) : 
			base (handle, owns)
		{
		}

		/// <summary>
		/// Follows the same order as StartFriendsSyncFor: check both arguments, make the string,
		/// then the block. Send, release the string on success, and free the block in finally.
		/// </summary>
		[Export ("canDisconnect:callback:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		unsafe public void Callback (string plugin, [BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCanDisconnectCallback))] global::CyvaRio.RaveCanDisconnectCallback callback)
		{
			if (plugin is null)
				throw new ArgumentNullException (nameof (plugin));
			if (callback is null)
				throw new ArgumentNullException (nameof (callback));
			global::ObjCRuntime.NativeHandle arg0 = CoreFoundation.CFString.CreateNative (plugin);
			global::ObjCRuntime.BlockLiteral arg1 = global::ObjCRuntime.Trampolines.SDRaveCanDisconnectCallback.CreateBlock (callback);
			try {
				global::ObjCRuntime.BlockLiteral *block_ptr_arg1 = &arg1;
				global::ApiDefinition.Messaging.void_objc_msgSend_NativeHandle_NativeHandle (this.Handle, global::ObjCRuntime.Selector.GetHandle ("canDisconnect:callback:"), arg0, (global::ObjCRuntime.NativeHandle) block_ptr_arg1);
				CoreFoundation.CFString.ReleaseNative (arg0);
			} finally {
				arg1.Dispose ();
			}
		}

	}

	/// <summary>
	/// Abstract base for managed disconnect policies, registered under its own native class name.
	/// Subclasses override Callback to answer canDisconnect:callback:.
	/// </summary>
	[global::Foundation.Protocol]
	[global::Foundation.Register ("ApiDefinition__CyvaRio_RaveDisconnectPolicy", false)]
	[global::Foundation.Model]
	public abstract class RaveDisconnectPolicy : global::Foundation.NSObject, global::CyvaRio.IRaveDisconnectPolicy {

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		[EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[Export ("init")]
		protected RaveDisconnectPolicy ()
			: base (global::Foundation.NSObjectFlag.Empty)
		{
			// As in the observer, a direct binding is impossible here, so init always goes to the
			// native superclass.
			IsDirectBinding = false;
			InitializeHandle (global::ApiDefinition.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, global::ObjCRuntime.Selector.GetHandle ("init")), "init");
		}

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		[EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected RaveDisconnectPolicy (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = false;
		}

		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		[EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected internal RaveDisconnectPolicy (NativeHandle handle) : base (handle)
		{
			IsDirectBinding = false;
		}

		/// <summary>
		/// Native code calls this with a plugin name and a block. The override is expected to
		/// invoke the callback with its answer.
		/// </summary>
		[Export ("canDisconnect:callback:")]
		[BindingImpl (global::ObjCRuntime.BindingImplOptions.Optimizable | global::ObjCRuntime.BindingImplOptions.GeneratedCode)]
		public virtual void Callback (string plugin, [BlockProxy (typeof (global::ObjCRuntime.Trampolines.NIDRaveCanDisconnectCallback))] global::CyvaRio.RaveCanDisconnectCallback callback)
		{
			// Throws so that an override calling base fails at once instead of silently not
			// answering.
			throw new global::Foundation.You_Should_Not_Call_base_In_This_Method ();
		}

	} /* protocol RaveDisconnectPolicy */
}

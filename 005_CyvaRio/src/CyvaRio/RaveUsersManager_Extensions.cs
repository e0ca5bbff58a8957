/*
 * Exposes the users manager's Objective-C methods as C# extension methods on IRaveUsersManager,
 * and each method sends exactly one selector to This.Handle. Arguments are checked for null first.
 * Strings become temporary native strings, and delegates are wrapped in block literals built by
 * the Trampolines helpers. After the send, the native strings are released and the block is
 * disposed. Results come back in one of two ways: as a direct return wrapped by
 * Runtime.GetNSObject, or later through the delegate that native code invokes.
 */
using ApiDefinition;
using CoreFoundation;
using Foundation;
using ObjCRuntime;
using System;

namespace CyvaRio {
	/// <summary>
	/// Holds no fields; every method works only from its arguments and This.Handle.
	/// </summary>
	public static class RaveUsersManager_Extensions {
		/// <summary>
		/// Synchronous lookup that sends getUserById: with the id as a native string and wraps the
		/// returned handle. GetNSObject turns a zero handle into null rather than throwing.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static RaveUser GetUserById (this IRaveUsersManager This, string raveId)
		{
			// This check runs before any native allocation, so a null id throws without leaving a
			// native string to release.
			if (raveId is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (raveId));
			// nativeTimeout holds a native string made from raveId, and this method owns it until
			// ReleaseNative below.
			var nativeTimeout = CFString.CreateNative (raveId);
			// GetNSObject returns an existing managed peer for the handle or creates one. The
			// native string is still alive during the send because it is released only after the
			// send returns.
			var __ret = ObjCRuntime.Runtime.GetNSObject<CyvaRio.RaveUser> (Messaging.NativeHandle_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("getUserById:"), nativeTimeout));
			CFString.ReleaseNative (nativeTimeout);
			return __ret;
		}

		/// <summary>
		/// The method returns nothing; the fetched user is delivered only through callback, which
		/// native code invokes by way of the SDRaveUserCallback trampoline.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void FetchUser (this IRaveUsersManager This, RaveUserReference reference, [BlockProxy (typeof (Trampolines.NIDRaveUserCallback))] RaveUserCallback callback)
		{
			// GetNonNullHandle throws for a null reference before callback is checked, so a call
			// with both arguments null reports reference.
			var referenceNonNull = reference.GetNonNullHandle (nameof (reference));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			// CreateBlock wraps the delegate in a block literal stored in this stack frame. Under
			// the Objective-C block convention, native code that keeps a block copies it, so
			// disposing this one after the send does not drop a pending callback.
			var callbackBlock = Trampolines.SDRaveUserCallback.CreateBlock (callback);
			try {
				unsafe {
					// The pointer is only valid while callbackBlock lives in this frame, which is
					// why the send happens here, before the finally disposes it.
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("fetchUser:callback:"), referenceNonNull, (IntPtr) callbackPtr);
				}
			} finally {
				// Runs even if the send throws, so the managed side of the block is always
				// released.
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Follows the same block pattern as FetchUser, but the first argument is a native string
		/// made from raveId and completion is reported through RaveCompletionCallback.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void UpdateUserById (this IRaveUsersManager This, string raveId, [BlockProxy (typeof (Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			// Both null checks come before CreateNative and CreateBlock, so a failed check
			// allocates nothing.
			if (raveId is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (raveId));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nativeTimeout = CFString.CreateNative (raveId);
			var callbackBlock = Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("updateUserById:withCallback:"), nativeTimeout, (IntPtr) callbackPtr);
				}
				// This release sits inside the try after the send, so it runs only when the send
				// returns normally. The block is disposed either way.
				CFString.ReleaseNative (nativeTimeout);
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Sends the observer's own handle, with no block or native string to clean up. Passing the
		/// same instance here and to RemoveCurrentUserObserver sends the same handle both times.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void AddCurrentUserObserver (this IRaveUsersManager This, RaveCurrentUserObserver observer)
		{
			var observerNonNull = observer.GetNonNullHandle (nameof (observer));

			Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("addCurrentUserObserver:"), observerNonNull);
		}

		/// <summary>
		/// Mirrors AddCurrentUserObserver. A null observer throws from GetNonNullHandle before
		/// anything is sent.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void RemoveCurrentUserObserver (this IRaveUsersManager This, RaveCurrentUserObserver observer)
		{
			var observerNonNull = observer.GetNonNullHandle (nameof (observer));

			Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("removeCurrentUserObserver:"), observerNonNull);
		}

		/// <summary>
		/// Takes no data argument, so it uses the single-argument send with only the block pointer.
		/// Completion arrives through callback.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void UpdateCurrent (this IRaveUsersManager This, [BlockProxy (typeof (Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var callbackBlock = Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("updateCurrent:"), (IntPtr) callbackPtr);
				}
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// userChanges is sent as its own handle without conversion, so only the callback needs
		/// wrapping and nothing needs releasing apart from the block.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void PushUserChanges (this IRaveUsersManager This, CyvaRio.RaveUserChanges userChanges, [BlockProxy (typeof (Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			var userChangesNonNull = userChanges.GetNonNullHandle (nameof (userChanges));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var callbackBlock = Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("pushUserChanges:callback:"), userChangesNonNull, (IntPtr) callbackPtr);
				}
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Overload for data already held in an NSObject. It sends pushProfilePicture:callback:, a
		/// different selector from the string overload's pushProfilePicture:withCallback:, and C#
		/// chooses between the two by the static type of the second argument.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void PushProfilePicture (this IRaveUsersManager This, Foundation.NSObject data, [BlockProxy (typeof (Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			var dataNonNull = data.GetNonNullHandle (nameof (data));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var callbackBlock = Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("pushProfilePicture:callback:"), dataNonNull, (IntPtr) callbackPtr);
				}
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// url is converted to a native string that is held only for the duration of the send. A
		/// null url throws before the conversion.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void PushProfilePicture (this IRaveUsersManager This, string url, [BlockProxy (typeof (Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (url is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (url));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nativeUrl = CFString.CreateNative (url);
			var callbackBlock = Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("pushProfilePicture:withCallback:"), nativeUrl, (IntPtr) callbackPtr);
				}
				CFString.ReleaseNative (nativeUrl);
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Sends the email as a native string. The answer comes back only through
		/// RaveAccountExistsCallback by way of the SDRaveAccountExistsCallback trampoline.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void CheckAccountExists (this IRaveUsersManager This, string email, [BlockProxy (typeof (Trampolines.NIDRaveAccountExistsCallback))] RaveAccountExistsCallback callback)
		{
			if (email is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (email));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nativeEmail = CFString.CreateNative (email);
			var callbackBlock = Trampolines.SDRaveAccountExistsCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("checkAccountExists:withCallback:"), nativeEmail, (IntPtr) callbackPtr);
				}
				CFString.ReleaseNative (nativeEmail);
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Identical to CheckAccountExists except for the selector,
		/// checkThirdPartyAccountExists:withCallback:.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void CheckThirdPartyAccountExists (this IRaveUsersManager This, string email, [BlockProxy (typeof (Trampolines.NIDRaveAccountExistsCallback))] RaveAccountExistsCallback callback)
		{
			if (email is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (email));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nativeEmail = CFString.CreateNative (email);
			var callbackBlock = Trampolines.SDRaveAccountExistsCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("checkThirdPartyAccountExists:withCallback:"), nativeEmail, (IntPtr) callbackPtr);
				}
				CFString.ReleaseNative (nativeEmail);
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// The token is delivered only through callback; nothing is returned directly.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void FetchAccessToken (this IRaveUsersManager This, [BlockProxy (typeof (Trampolines.NIDRaveAccessTokenCallback))] RaveAccessTokenCallback callback)
		{
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var callbackBlock = Trampolines.SDRaveAccessTokenCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("fetchAccessToken:"), (IntPtr) callbackPtr);
				}
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Three overloads share one callback type and differ only in the selector and the
		/// arguments they send. This overload sends just the block pointer.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void FetchRandomUsersForApplication (this IRaveUsersManager This, [BlockProxy (typeof (Trampolines.NIDRaveUsersCallback))] RaveUsersCallback callback)
		{
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var callbackBlock = Trampolines.SDRaveUsersCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("fetchRandomUsersForApplication:"), (IntPtr) callbackPtr);
				}
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Adds an app id, sent as a native string, under the selector
		/// fetchRandomUsersForApplication:callback:.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void FetchRandomUsersForApplication (this IRaveUsersManager This, string appUuid, [BlockProxy (typeof (Trampolines.NIDRaveUsersCallback))] RaveUsersCallback callback)
		{
			if (appUuid is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (appUuid));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var nativeAppUuid = CFString.CreateNative (appUuid);
			var callbackBlock = Trampolines.SDRaveUsersCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("fetchRandomUsersForApplication:callback:"), nativeAppUuid, (IntPtr) callbackPtr);
				}
				CFString.ReleaseNative (nativeAppUuid);
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// excludeContacts and limit are NSNumber objects passed by handle, so plain values must be
		/// boxed first, for example NSNumber.FromBoolean(true) and NSNumber.FromInt32(10).
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void FetchRandomUsersForApplication (this IRaveUsersManager This, string appUuid, Foundation.NSNumber excludeContacts, Foundation.NSNumber limit, [BlockProxy (typeof (Trampolines.NIDRaveUsersCallback))] RaveUsersCallback callback)
		{
			if (appUuid is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (appUuid));

			// All four arguments are checked in declaration order before the native string is
			// created, so a throw here leaves nothing to release.
			var excludeContactsNonNull = excludeContacts.GetNonNullHandle (nameof (excludeContacts));
			var limitNonNull = limit.GetNonNullHandle (nameof (limit));
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));

			var nativeAppUuid = CFString.CreateNative (appUuid);
			var callbackBlock = Trampolines.SDRaveUsersCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					// The four-handle send passes the app id, excludeContacts, limit and the block
					// pointer in the order that the selector's parts name them.
					Messaging.void_objc_msgSend_NativeHandle_NativeHandle_NativeHandle_NativeHandle (This.Handle, Selector.GetHandle ("fetchRandomUsersForApplication:excludeContacts:withLimit:callback:"), nativeAppUuid, excludeContactsNonNull, limitNonNull, (IntPtr) callbackPtr);
				}
				CFString.ReleaseNative (nativeAppUuid);
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Only the selector, fetchAllIdentities:, distinguishes this method from
		/// FetchIdentitiesForApplication; both deliver results through RaveIdentitiesCallback.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void FetchAllIdentities (this IRaveUsersManager This, [BlockProxy (typeof (Trampolines.NIDRaveIdentitiesCallback))] RaveIdentitiesCallback callback)
		{
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var callbackBlock = Trampolines.SDRaveIdentitiesCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("fetchAllIdentities:"), (IntPtr) callbackPtr);
				}
			} finally {
				callbackBlock.Dispose ();
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void FetchIdentitiesForApplication (this IRaveUsersManager This, [BlockProxy (typeof (Trampolines.NIDRaveIdentitiesCallback))] RaveIdentitiesCallback callback)
		{
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var callbackBlock = Trampolines.SDRaveIdentitiesCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("fetchIdentitiesForApplication:"), (IntPtr) callbackPtr);
				}
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Same shape as UpdateCurrent: one block argument and a completion callback, sent with the
		/// selector pushCurrent:.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static void PushCurrent (this IRaveUsersManager This, [BlockProxy (typeof (Trampolines.NIDRaveCompletionCallback))] RaveCompletionCallback callback)
		{
			if (callback is null)
				ObjCRuntime.ThrowHelper.ThrowArgumentNullException (nameof (callback));
			var callbackBlock = Trampolines.SDRaveCompletionCallback.CreateBlock (callback);
			try {
				unsafe {
					BlockLiteral* callbackPtr = &callbackBlock;
					Messaging.void_objc_msgSend_NativeHandle (This.Handle, Selector.GetHandle ("pushCurrent:"), (IntPtr) callbackPtr);
				}
			} finally {
				callbackBlock.Dispose ();
			}
		}

		/// <summary>
		/// Synchronous read through the current selector. It takes no callback and allocates
		/// nothing, and a zero handle comes back as null.
		/// </summary>
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static RaveUser GetCurrent (this IRaveUsersManager This)
		{
			var __ret = ObjCRuntime.Runtime.GetNSObject<CyvaRio.RaveUser> (Messaging.NativeHandle_objc_msgSend (This.Handle, Selector.GetHandle ("current")));
			return __ret;
		}
	}
}

/*
 * Sends each delegate callback straight to a native object that conforms to IbfgRaveDelegate,
 * whether that object is a managed subclass or a wrapped native one. Every method reads the
 * receiver's handle, looks up its selector by name and passes the arguments to objc_msgSend, so
 * the call lands on whatever the receiver implements for that selector. A managed override is
 * reached the same way. These methods do not ask whether the receiver responds to the selector
 * before sending it.
 */
using ApiDefinition;
using Foundation;
using ObjCRuntime;

using CoreGraphics;

namespace CyvaRio {
	public static class bfgRaveDelegate_Extensions {

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveProfileFailedWithError (this IbfgRaveDelegate This, NSError error)
		{
			// The handle is read through the interface, so this works on wrappers and on managed
			// subclasses alike. A null This fails here, before any message is sent.
			var @this = This.Handle;
			const string sel = "bfgRaveProfileFailedWithError:";
			// Selector.GetHandle maps the name to the runtime's selector. The trailing colon is
			// part of the name and must match the native declaration exactly, or a different
			// selector is sent.
			Messaging.void_objc_msgSend_NativeHandle (@this, Selector.GetHandle (sel), error.GetHandle ());
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveProfileSucceeded (this IbfgRaveDelegate This)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveProfileSucceeded";
			// Callbacks without arguments use the plain void send. Nothing is returned to the
			// caller.
			Messaging.void_objc_msgSend (@this, Selector.GetHandle (sel));
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveProfileCancelled (this IbfgRaveDelegate This)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveProfileCancelled";
			Messaging.void_objc_msgSend (@this, Selector.GetHandle (sel));
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveSignInCOPPAResult (this IbfgRaveDelegate This, bool passedCOPPA)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveSignInCOPPAResult:";
			// The bool is narrowed to a byte to match the one-byte BOOL the native method takes:
			// true becomes 1 and false becomes 0.
			Messaging.void_objc_msgSend_bool (@this, Selector.GetHandle (sel), passedCOPPA ? (byte) 1 : (byte) 0);
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveSignInSucceeded (this IbfgRaveDelegate This)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveSignInSucceeded";
			Messaging.void_objc_msgSend (@this, Selector.GetHandle (sel));
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveSignInCancelled (this IbfgRaveDelegate This)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveSignInCancelled";
			Messaging.void_objc_msgSend (@this, Selector.GetHandle (sel));
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveSignInFailedWithError (this IbfgRaveDelegate This, NSError error)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveSignInFailedWithError:";
			Messaging.void_objc_msgSend_NativeHandle (@this, Selector.GetHandle (sel), error.GetHandle ());
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveUserDidLogin (this IbfgRaveDelegate This)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveUserDidLogin";
			Messaging.void_objc_msgSend (@this, Selector.GetHandle (sel));
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveUserDidLogout (this IbfgRaveDelegate This)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveUserDidLogout";
			Messaging.void_objc_msgSend (@this, Selector.GetHandle (sel));
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveUserLoginError (this IbfgRaveDelegate This, NSError loginError)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveUserLoginError:";
			// Only the error object's handle crosses over, so the receiver gets the same native
			// NSError rather than a copy.
			Messaging.void_objc_msgSend_NativeHandle (@this, Selector.GetHandle (sel), loginError.GetHandle ());
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveChangeDisplayNameDidSucceed (this IbfgRaveDelegate This)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveChangeDisplayNameDidSucceed";
			Messaging.void_objc_msgSend (@this, Selector.GetHandle (sel));
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static unsafe void BfgRaveChangeDisplayNameDidFailWithError (this IbfgRaveDelegate This, NSError error)
		{
			var @this = This.Handle;
			const string sel = "bfgRaveChangeDisplayNameDidFailWithError:";
			Messaging.void_objc_msgSend_NativeHandle (@this, Selector.GetHandle (sel), error.GetHandle ());
		}
	}
}

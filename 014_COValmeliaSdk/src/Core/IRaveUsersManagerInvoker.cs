/*
 * Lets managed code call methods on a Java object that implements the Java interface
 * co/valmelia/sdk/core/RaveUsersManager, and lets Java calls on that interface reach a managed
 * implementation. Each Java method has two paths through this class. On the outbound path, a
 * public instance method looks up a JNI method ID against class_ref and caches it, packs its
 * arguments into a stack array of JValue, and invokes the Java method on Handle. On the inbound
 * path, a static n_ callback is handed to the runtime as a lazily built delegate; it turns raw JNI
 * handles back into managed objects and calls the matching IRaveUsersManager member on the
 * resolved instance. The constructor validates the handle and obtains class_ref before any
 * outbound call can happen, and Dispose releases that class reference.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core {
	// Metadata.xml XPath interface reference: path="/api/package[@name='co.valmelia.sdk.core']/interface[@name='RaveUsersManager']"
	[Register ("co/valmelia/sdk/core/RaveUsersManager", DoNotGenerateAcw=true)]
	internal class IRaveUsersManagerInvoker : Java.Lang.Object, global::CO.Valmelia.Sdk.Core.IRaveUsersManager {
		/// <summary>
		/// Global JNI reference to the runtime class of the wrapped Java object, set by the
		/// constructor and released in Dispose. Every GetMethodID lookup in this class resolves
		/// against it, so method IDs come from the object's concrete class rather than from the
		/// interface held in java_class_ref.
		/// </summary>
		nint class_ref;

		/// <summary>
		/// Marshaling delegate for the Java-to-managed path of addCurrentUserObserver. It is
		/// static, so once created, one delegate is shared by all instances.
		/// </summary>
		static Delegate cb_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_;
#pragma warning disable 0169
		/// <summary>
		/// Returns the delegate through which Java calls of addCurrentUserObserver reach
		/// n_AddCurrentUserObserver; every Java method below repeats this pattern with its own
		/// cache field.
		/// </summary>
		static Delegate GetAddCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_Handler ()
		{
			// The delegate is built only on the first request and reused afterward. The cast must
			// name a delegate type whose parameter list matches n_AddCurrentUserObserver exactly
			// (environment, receiver, one object reference, void result), or the method group
			// conversion does not compile.
			if (cb_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ == null)
				cb_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_AddCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_);
			return cb_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_;
		}

		/// <summary>
		/// Entry point for a Java call: jnienv and native__this identify the calling environment
		/// and the receiving Java object, and native_p0 is the observer argument as a raw JNI
		/// reference.
		/// </summary>
		static void n_AddCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Finds or creates the managed IRaveUsersManager for the receiving Java object.
			// DoNotTransfer is used because the arguments of a native callback are local
			// references owned by the calling frame, so the wrapper must not take them over or
			// delete them.
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The observer argument gets the same conversion, again without taking ownership of
			// the caller's reference.
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Dispatches through the interface, so the call lands on whatever managed
			// implementation __this resolved to.
			__this.AddCurrentUserObserver (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached JNI method ID for addCurrentUserObserver, kept per instance; IntPtr.Zero means it
		/// has not been looked up yet.
		/// </summary>
		IntPtr id_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_;
		/// <summary>
		/// Calls addCurrentUserObserver on the wrapped Java object, passing the observer's Java
		/// peer, and returns when the Java method returns.
		/// </summary>
		public unsafe void AddCurrentUserObserver (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver p0)
		{
			// The lookup happens on first use only. The descriptor must match the Java method's
			// parameter and return types exactly (here one
			// RaveUsersManager$RaveCurrentUserObserver argument and a void return, V), or the
			// lookup fails.
			if (id_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ == IntPtr.Zero)
				id_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ = JNIEnv.GetMethodID (class_ref, "addCurrentUserObserver", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCurrentUserObserver;)V");
			// One JValue per Java parameter, allocated on the stack for the duration of the call;
			// the pointer and stackalloc are why the method is marked unsafe.
			JValue* __args = stackalloc JValue [1];
			// Wraps the observer as a JNI object reference taken from its Java peer.
			__args [0] = new JValue (p0);
			// Invokes the Java method on Handle, the wrapped object's reference, using the cached
			// ID and the packed arguments.
			JNIEnv.CallVoidMethod  (Handle, id_addCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_, __args);
		}

		/// <summary>
		/// Delegate cache for checkAccountExists, which takes a string and an account-exists
		/// listener.
		/// </summary>
		static Delegate cb_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_;
#pragma warning disable 0169
		/// <summary>
		/// Lazily creates the delegate that routes Java calls of checkAccountExists to
		/// n_CheckAccountExists; its delegate type takes two object references after the
		/// environment and receiver.
		/// </summary>
		static Delegate GetCheckAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_Handler ()
		{
			if (cb_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ == null)
				cb_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_CheckAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_);
			return cb_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_;
		}

		/// <summary>
		/// Java-to-managed entry for checkAccountExists: native_p0 is a java.lang.String reference
		/// and native_p1 is the listener reference.
		/// </summary>
		static void n_CheckAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the Java string into a managed string; the caller's reference stays owned by
			// the caller.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener p1 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			// Forwards both converted arguments to the managed implementation.
			__this.CheckAccountExists (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached per-instance method ID for checkAccountExists.
		/// </summary>
		IntPtr id_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_;
		/// <summary>
		/// Calls checkAccountExists on the Java object with a string and an account-exists
		/// listener.
		/// </summary>
		public unsafe void CheckAccountExists (string p0, global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener p1)
		{
			if (id_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ == IntPtr.Zero)
				id_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ = JNIEnv.GetMethodID (class_ref, "checkAccountExists", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveAccountExistsListener;)V");
			// A managed string cannot be passed to JNI directly, so a new Java string is created
			// as a local reference that this method owns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			// The Java string must stay alive until the Java method returns, so it is deleted only
			// after CallVoidMethod.
			JNIEnv.CallVoidMethod  (Handle, id_checkAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_, __args);
			// Releasing the local reference here keeps repeated calls from accumulating local
			// references in the current JNI frame.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Delegate cache for checkThirdPartyAccountExists. Its shape (a string plus an
		/// account-exists listener) matches checkAccountExists, but it has its own fields because
		/// it is a distinct Java method.
		/// </summary>
		static Delegate cb_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_;
#pragma warning disable 0169
		static Delegate GetCheckThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_Handler ()
		{
			if (cb_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ == null)
				cb_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_CheckThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_);
			return cb_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_;
		}

		/// <summary>
		/// Converts the string and listener references and forwards them to
		/// CheckThirdPartyAccountExists on the resolved implementation.
		/// </summary>
		static void n_CheckThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener p1 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.CheckThirdPartyAccountExists (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for checkThirdPartyAccountExists.
		/// </summary>
		IntPtr id_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_;
		/// <summary>
		/// Follows the same steps as CheckAccountExists (create a Java string, call, then delete
		/// that string's local reference); only the Java method name in the lookup differs.
		/// </summary>
		public unsafe void CheckThirdPartyAccountExists (string p0, global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveAccountExistsListener p1)
		{
			if (id_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ == IntPtr.Zero)
				id_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_ = JNIEnv.GetMethodID (class_ref, "checkThirdPartyAccountExists", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveAccountExistsListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_checkThirdPartyAccountExists_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveAccountExistsListener_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Delegate cache for fetchAccessToken, whose only argument is an AccessTokenListener.
		/// </summary>
		static Delegate cb_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_;
#pragma warning disable 0169
		static Delegate GetFetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_Handler ()
		{
			if (cb_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_ == null)
				cb_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_FetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_);
			return cb_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_;
		}

		/// <summary>
		/// Java-to-managed entry for fetchAccessToken: wraps the listener reference without taking
		/// ownership and calls FetchAccessToken.
		/// </summary>
		static void n_FetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IAccessTokenListener p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IAccessTokenListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.FetchAccessToken (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for fetchAccessToken.
		/// </summary>
		IntPtr id_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_;
		/// <summary>
		/// Calls fetchAccessToken on the Java object. No string is created, so there is no local
		/// reference to delete afterward.
		/// </summary>
		public unsafe void FetchAccessToken (global::CO.Valmelia.Sdk.Core.IAccessTokenListener p0)
		{
			if (id_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_ == IntPtr.Zero)
				id_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_ = JNIEnv.GetMethodID (class_ref, "fetchAccessToken", "(Lco/valmelia/sdk/core/AccessTokenListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_fetchAccessToken_Lco_valmelia_sdk_core_AccessTokenListener_, __args);
		}

		/// <summary>
		/// Delegate cache for fetchCustomMetadata, which takes a
		/// RaveUsersManager$RaveCustomMetadataListener.
		/// </summary>
		static Delegate cb_fetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_;
#pragma warning disable 0169
		static Delegate GetFetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_Handler ()
		{
			if (cb_fetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_ == null)
				cb_fetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_FetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_);
			return cb_fetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_;
		}

		/// <summary>
		/// Wraps the custom-metadata listener and forwards it to FetchCustomMetadata on the
		/// resolved implementation.
		/// </summary>
		static void n_FetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCustomMetadataListener p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCustomMetadataListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.FetchCustomMetadata (p0);
		}
#pragma warning restore 0169

		IntPtr id_fetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_;
		/// <summary>
		/// Calls fetchCustomMetadata on the Java object with the listener as its single argument.
		/// </summary>
		public unsafe void FetchCustomMetadata (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCustomMetadataListener p0)
		{
			if (id_fetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_ == IntPtr.Zero)
				id_fetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_ = JNIEnv.GetMethodID (class_ref, "fetchCustomMetadata", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCustomMetadataListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_fetchCustomMetadata_Lco_valmelia_sdk_core_RaveUsersManager_RaveCustomMetadataListener_, __args);
		}

		/// <summary>
		/// Delegate cache for fetchIdentities. fetchIdentitiesForApplication below takes the same
		/// listener type but is a separate Java method with its own fields.
		/// </summary>
		static Delegate cb_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_;
#pragma warning disable 0169
		static Delegate GetFetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_Handler ()
		{
			if (cb_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ == null)
				cb_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_FetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_);
			return cb_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_;
		}

		/// <summary>
		/// Wraps the identities listener and calls FetchIdentities.
		/// </summary>
		static void n_FetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.FetchIdentities (p0);
		}
#pragma warning restore 0169

		IntPtr id_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_;
		/// <summary>
		/// Calls fetchIdentities on the Java object with an identities listener.
		/// </summary>
		public unsafe void FetchIdentities (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener p0)
		{
			if (id_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ == IntPtr.Zero)
				id_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ = JNIEnv.GetMethodID (class_ref, "fetchIdentities", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveIdentitiesListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_fetchIdentities_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_, __args);
		}

		/// <summary>
		/// Delegate cache for fetchIdentitiesForApplication.
		/// </summary>
		static Delegate cb_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_;
#pragma warning disable 0169
		static Delegate GetFetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_Handler ()
		{
			if (cb_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ == null)
				cb_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_FetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_);
			return cb_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_;
		}

		/// <summary>
		/// Performs the same conversion as n_FetchIdentities but forwards to
		/// FetchIdentitiesForApplication.
		/// </summary>
		static void n_FetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.FetchIdentitiesForApplication (p0);
		}
#pragma warning restore 0169

		IntPtr id_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_;
		/// <summary>
		/// Calls fetchIdentitiesForApplication. Its ID is cached separately from fetchIdentities
		/// because the method names differ, even though the descriptors match.
		/// </summary>
		public unsafe void FetchIdentitiesForApplication (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveIdentitiesListener p0)
		{
			if (id_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ == IntPtr.Zero)
				id_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_ = JNIEnv.GetMethodID (class_ref, "fetchIdentitiesForApplication", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveIdentitiesListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_fetchIdentitiesForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveIdentitiesListener_, __args);
		}

		/// <summary>
		/// First of three overloads of fetchRandomUsersForApplication. Each overload has its own
		/// delegate and method-ID fields because JNI tells overloads apart only by their signature
		/// descriptor.
		/// </summary>
		static Delegate cb_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
#pragma warning disable 0169
		static Delegate GetFetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_Handler ()
		{
			if (cb_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ == null)
				cb_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_FetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_);
			return cb_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
		}

		/// <summary>
		/// Entry for the listener-only overload; the managed call resolves to the one-argument
		/// FetchRandomUsersForApplication.
		/// </summary>
		static void n_FetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.FetchRandomUsersForApplication (p0);
		}
#pragma warning restore 0169

		IntPtr id_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
		/// <summary>
		/// Calls the listener-only overload; the descriptor passed to GetMethodID is what selects
		/// it among the Java overloads.
		/// </summary>
		public unsafe void FetchRandomUsersForApplication (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener p0)
		{
			if (id_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ == IntPtr.Zero)
				id_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ = JNIEnv.GetMethodID (class_ref, "fetchRandomUsersForApplication", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_fetchRandomUsersForApplication_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_, __args);
		}

		/// <summary>
		/// Delegate cache for the overload taking a string, a boolean, an int and a listener.
		/// </summary>
		static Delegate cb_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
#pragma warning disable 0169
		/// <summary>
		/// This delegate type carries a bool and an int between the two reference arguments, so its
		/// parameter list must line up with the n_ method below in that order.
		/// </summary>
		static Delegate GetFetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_Handler ()
		{
			if (cb_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ == null)
				cb_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZIL_V) n_FetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_);
			return cb_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
		}

		/// <summary>
		/// The primitive arguments arrive as bool p1 and int p2 already in managed form, so only
		/// the string and the listener need conversion.
		/// </summary>
		static void n_FetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1, int p2, IntPtr native_p3)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener p3 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener> (native_p3, JniHandleOwnership.DoNotTransfer);
			// Forwards all four values, in their Java order, to the four-argument overload.
			__this.FetchRandomUsersForApplication (p0, p1, p2, p3);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for the four-argument overload.
		/// </summary>
		IntPtr id_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
		/// <summary>
		/// Calls the four-argument overload on the Java object.
		/// </summary>
		public unsafe void FetchRandomUsersForApplication (string p0, bool p1, int p2, global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener p3)
		{
			// The descriptor lists the parameters as String, boolean (Z), int (I), then the
			// listener, and the JValue slots below must follow that same order.
			if (id_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ == IntPtr.Zero)
				id_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ = JNIEnv.GetMethodID (class_ref, "fetchRandomUsersForApplication", "(Ljava/lang/String;ZILco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Four slots, one per Java parameter: index 0 holds the string, 1 the boolean, 2 the
			// int and 3 the listener.
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (native_p0);
			// p1 and p2 are stored by value as JNI primitives; unlike the string, they need no
			// reference and no cleanup.
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			JNIEnv.CallVoidMethod  (Handle, id_fetchRandomUsersForApplication_Ljava_lang_String_ZILco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_, __args);
			// The string created above is the only local reference owned here, so it is the only
			// one deleted.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Delegate cache for the overload taking a string and a listener.
		/// </summary>
		static Delegate cb_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
#pragma warning disable 0169
		static Delegate GetFetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_Handler ()
		{
			if (cb_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ == null)
				cb_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_FetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_);
			return cb_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
		}

		/// <summary>
		/// Entry for the two-argument overload: converts the string and listener and calls
		/// FetchRandomUsersForApplication(string, listener).
		/// </summary>
		static void n_FetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener p1 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.FetchRandomUsersForApplication (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_;
		/// <summary>
		/// Calls the two-argument overload; like the other string-taking methods, it creates,
		/// passes and then deletes one Java string.
		/// </summary>
		public unsafe void FetchRandomUsersForApplication (string p0, global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveUsersListener p1)
		{
			if (id_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ == IntPtr.Zero)
				id_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_ = JNIEnv.GetMethodID (class_ref, "fetchRandomUsersForApplication", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveUsersManager$RaveUsersListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_fetchRandomUsersForApplication_Ljava_lang_String_Lco_valmelia_sdk_core_RaveUsersManager_RaveUsersListener_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Delegate cache for getUserById, the only method in this class that returns a value.
		/// </summary>
		static Delegate cb_getUserById_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// This delegate type ends in an object return rather than void, matching the IntPtr result
		/// of n_GetUserById.
		/// </summary>
		static Delegate GetGetUserById_Ljava_lang_String_Handler ()
		{
			if (cb_getUserById_Ljava_lang_String_ == null)
				cb_getUserById_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetUserById_Ljava_lang_String_);
			return cb_getUserById_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry for a Java call of getUserById; it returns a JNI reference to the user object
		/// produced by the managed implementation.
		/// </summary>
		static IntPtr n_GetUserById_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// The managed result is turned into a new local reference for the Java caller to
			// receive.
			return JNIEnv.ToLocalJniHandle (__this.GetUserById (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for getUserById.
		/// </summary>
		IntPtr id_getUserById_Ljava_lang_String_;
		/// <summary>
		/// Calls getUserById with a string and returns the Java result wrapped as Java.Lang.Object,
		/// although the descriptor declares the Java return type as co/valmelia/sdk/core/RaveUser.
		/// </summary>
		public unsafe global::Java.Lang.Object GetUserById (string p0)
		{
			if (id_getUserById_Ljava_lang_String_ == IntPtr.Zero)
				id_getUserById_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getUserById", "(Ljava/lang/String;)Lco/valmelia/sdk/core/RaveUser;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// CallObjectMethod returns a local reference. TransferLocalRef hands ownership of it
			// to the wrapper, so the wrapper, not this method, releases it.
			global::Java.Lang.Object __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallObjectMethod (Handle, id_getUserById_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			// The argument string is deleted only after the call has returned and the result has
			// been wrapped.
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for pushCurrent, which takes only a RaveCompletionListener from the
		/// co.valmelia.sdk package rather than the core package.
		/// </summary>
		static Delegate cb_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		static Delegate GetPushCurrent_Lco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_PushCurrent_Lco_valmelia_sdk_RaveCompletionListener_);
			return cb_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Wraps the completion listener and calls PushCurrent.
		/// </summary>
		static void n_PushCurrent_Lco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.IRaveCompletionListener p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.IRaveCompletionListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PushCurrent (p0);
		}
#pragma warning restore 0169

		IntPtr id_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Calls pushCurrent on the Java object with a completion listener.
		/// </summary>
		public unsafe void PushCurrent (global::CO.Valmelia.Sdk.IRaveCompletionListener p0)
		{
			if (id_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "pushCurrent", "(Lco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_pushCurrent_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// Delegate cache for pushProfilePicture, which takes a string and a completion listener.
		/// </summary>
		static Delegate cb_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		static Delegate GetPushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_PushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_);
			return cb_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Converts the string and completion listener and forwards them to PushProfilePicture.
		/// </summary>
		static void n_PushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.PushProfilePicture (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Calls pushProfilePicture; the string goes through a temporary Java string that is
		/// deleted once the call returns.
		/// </summary>
		public unsafe void PushProfilePicture (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "pushProfilePicture", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_pushProfilePicture_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Delegate cache for pushUserChanges, whose first argument is the class
		/// RaveUsersManager$RaveUserChanges rather than an interface.
		/// </summary>
		static Delegate cb_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		static Delegate GetPushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_PushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_);
			return cb_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_;
		}

		static void n_PushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The changes argument is wrapped as the concrete RaveUsersManagerRaveUserChanges
			// class, not as an interface type.
			global::CO.Valmelia.Sdk.Core.RaveUsersManagerRaveUserChanges p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.RaveUsersManagerRaveUserChanges> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.PushUserChanges (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Calls pushUserChanges with a changes object and a completion listener. Both are passed
		/// as references to their existing Java peers, so nothing is created or deleted here.
		/// </summary>
		public unsafe void PushUserChanges (global::CO.Valmelia.Sdk.Core.RaveUsersManagerRaveUserChanges p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "pushUserChanges", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveUserChanges;Lco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_pushUserChanges_Lco_valmelia_sdk_core_RaveUsersManager_RaveUserChanges_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// Delegate cache for removeCurrentUserObserver, which takes the same observer type as
		/// addCurrentUserObserver.
		/// </summary>
		static Delegate cb_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_;
#pragma warning disable 0169
		static Delegate GetRemoveCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_Handler ()
		{
			if (cb_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ == null)
				cb_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RemoveCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_);
			return cb_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_;
		}

		/// <summary>
		/// Wraps the observer reference and calls RemoveCurrentUserObserver.
		/// </summary>
		static void n_RemoveCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RemoveCurrentUserObserver (p0);
		}
#pragma warning restore 0169

		IntPtr id_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_;
		/// <summary>
		/// Calls removeCurrentUserObserver on the Java object, passing the observer's Java peer.
		/// </summary>
		public unsafe void RemoveCurrentUserObserver (global::CO.Valmelia.Sdk.Core.IRaveUsersManagerRaveCurrentUserObserver p0)
		{
			if (id_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ == IntPtr.Zero)
				id_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_ = JNIEnv.GetMethodID (class_ref, "removeCurrentUserObserver", "(Lco/valmelia/sdk/core/RaveUsersManager$RaveCurrentUserObserver;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_removeCurrentUserObserver_Lco_valmelia_sdk_core_RaveUsersManager_RaveCurrentUserObserver_, __args);
		}

		/// <summary>
		/// Delegate cache for the two-argument reportUser overload, which takes a string and a
		/// completion listener.
		/// </summary>
		static Delegate cb_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		static Delegate GetReportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_ReportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_);
			return cb_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Entry for the two-argument reportUser: converts the string and listener and calls
		/// ReportUser(string, listener).
		/// </summary>
		static void n_ReportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ReportUser (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Calls the two-argument reportUser; the descriptor with a single String selects this
		/// overload.
		/// </summary>
		public unsafe void ReportUser (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "reportUser", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_reportUser_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Delegate cache for the three-argument reportUser overload, which takes two strings
		/// before the listener.
		/// </summary>
		static Delegate cb_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		static Delegate GetReportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_ReportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_);
			return cb_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Both string references are copied into managed strings, in order, before the listener is
		/// wrapped.
		/// </summary>
		static void n_ReportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.IRaveCompletionListener p2 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.IRaveCompletionListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.ReportUser (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Calls the three-argument reportUser; each string gets its own temporary Java string.
		/// </summary>
		public unsafe void ReportUser (string p0, string p1, global::CO.Valmelia.Sdk.IRaveCompletionListener p2)
		{
			if (id_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "reportUser", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			// Two local references are created here, and both must be deleted after the call;
			// dropping either delete would leave that reference in the JNI frame.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_reportUser_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			// The two strings only need to outlive CallVoidMethod, so the order in which they are
			// deleted does not matter.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Delegate cache for setCustomMetadata, which takes a string-to-string map and a
		/// completion listener.
		/// </summary>
		static Delegate cb_setCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		static Delegate GetSetCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_setCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_setCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_);
			return cb_setCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Entry for setCustomMetadata: the Java map reference is presented to managed code as an
		/// IDictionary&lt;string, string&gt;.
		/// </summary>
		static void n_SetCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// FromJniHandle wraps the caller's map without taking ownership of its reference, as
			// the other callbacks do.
			global::System.Collections.Generic.IDictionary<string, string> p0 = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetCustomMetadata (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_setCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Calls setCustomMetadata with a managed dictionary; the Java side declares
		/// java.util.HashMap, so the descriptor names HashMap.
		/// </summary>
		public unsafe void SetCustomMetadata (global::System.Collections.Generic.IDictionary<string, string> p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_setCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_setCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "setCustomMetadata", "(Ljava/util/HashMap;Lco/valmelia/sdk/RaveCompletionListener;)V");
			// Converts the dictionary to a Java map held as a local reference owned by this
			// method, the map counterpart of NewString for strings.
			IntPtr native_p0 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_setCustomMetadata_Ljava_util_HashMap_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			// The map reference is released after the call, following the same lifetime rule as
			// the temporary strings.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Delegate cache for updateCurrent, which takes a completion listener.
		/// </summary>
		static Delegate cb_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		static Delegate GetUpdateCurrent_Lco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_UpdateCurrent_Lco_valmelia_sdk_RaveCompletionListener_);
			return cb_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Wraps the completion listener and calls UpdateCurrent.
		/// </summary>
		static void n_UpdateCurrent_Lco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.IRaveCompletionListener p0 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.IRaveCompletionListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UpdateCurrent (p0);
		}
#pragma warning restore 0169

		IntPtr id_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Calls updateCurrent on the Java object with a completion listener.
		/// </summary>
		public unsafe void UpdateCurrent (global::CO.Valmelia.Sdk.IRaveCompletionListener p0)
		{
			if (id_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "updateCurrent", "(Lco/valmelia/sdk/RaveCompletionListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_updateCurrent_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// Delegate cache for updateUserById, which takes a string and a completion listener.
		/// </summary>
		static Delegate cb_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
#pragma warning disable 0169
		static Delegate GetUpdateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_Handler ()
		{
			if (cb_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == null)
				cb_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_UpdateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_);
			return cb_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		}

		/// <summary>
		/// Converts the string and listener and forwards them to UpdateUserById.
		/// </summary>
		static void n_UpdateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::CO.Valmelia.Sdk.Core.IRaveUsersManager __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUsersManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.IRaveCompletionListener p1 = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.IRaveCompletionListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.UpdateUserById (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		/// <summary>
		/// Calls updateUserById; like the other string methods, it creates a Java string, calls,
		/// then deletes it.
		/// </summary>
		public unsafe void UpdateUserById (string p0, global::CO.Valmelia.Sdk.IRaveCompletionListener p1)
		{
			if (id_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetMethodID (class_ref, "updateUserById", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_updateUserById_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Class reference to the Java interface itself, looked up once when the type is
		/// initialized. Validate uses it to check that a handle's object implements the interface.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("co/valmelia/sdk/core/RaveUsersManager");

		/// <summary>
		/// Reports class_ref to the Java.Lang.Object base as the Java class this wrapper is bound
		/// to.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports this invoker as the managed type paired with class_ref.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (IRaveUsersManagerInvoker); }
		}

		/// <summary>
		/// Returns the managed IRaveUsersManager for a raw handle; transfer tells the runtime
		/// whether the wrapper takes over the handle's reference. It hides the base GetObject so
		/// callers get the interface type directly.
		/// </summary>
		public static new IRaveUsersManager GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IRaveUsersManager> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor stores the handle. A handle whose object does not
		/// implement RaveUsersManager is rejected with an InvalidCastException that names both the
		/// object's actual Java class and the expected interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
						JNIEnv.GetClassNameFromInstance (handle), "co.valmelia.sdk.core.RaveUsersManager"));
			// Returning the handle unchanged lets the check sit inline in the base constructor
			// call.
			return handle;
		}

		/// <summary>
		/// Releases the global class reference this instance owns, then lets the base class release
		/// the object reference.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// Checking for zero and then resetting to zero means a second Dispose does not delete
			// the same global reference twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs on the handle before the base constructor, so an invalid handle fails
		/// before any wrapper state is set up.
		/// </summary>
		public IRaveUsersManagerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Uses Handle, which the base constructor has just set, to get the object's runtime
			// class as a local reference.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// Promotes the class to a global reference so class_ref stays valid after the
			// constructor returns and across later method calls.
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is no longer needed once the global one exists.
			JNIEnv.DeleteLocalRef (local_ref);
		}

	}
}

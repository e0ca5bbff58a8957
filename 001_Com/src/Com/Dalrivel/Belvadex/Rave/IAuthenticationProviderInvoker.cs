/*
 * Connects a Java object that implements the AuthenticationProvider interface with .NET in both
 * directions. For calls from .NET, the constructor checks the handle against the interface class
 * and keeps a global reference to the object's concrete class in class_ref. Each property or
 * method then looks up its method ID on that class once, caches it per instance, and calls through
 * JNI. For calls from Java, each Get...Handler builds and caches a delegate around an n_ method.
 * That method wraps the Java receiver without taking ownership and forwards to the managed
 * implementation. Dispose releases the global class reference before the base releases the object
 * itself.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Dalrivel.Belvadex.Rave {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.dalrivel.belvadex.rave']/interface[@name='AuthenticationProvider']"
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/rave/AuthenticationProvider", DoNotGenerateAcw=true)]
	internal class IAuthenticationProviderInvoker : global::Java.Lang.Object, global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider {

		/// <summary>
		/// Resolved once, when the type is initialized. Validate tests each incoming handle against
		/// this interface class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/dalrivel/belvadex/rave/AuthenticationProvider");

		/// <summary>
		/// A global reference to the wrapped object's own runtime class, not to the interface.
		/// Method IDs are looked up on it, which is why they are cached in instance fields rather
		/// than static ones.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IAuthenticationProviderInvoker); }
		}

		/// <summary>
		/// Hides the base GetObject so that callers receive the result typed as the interface.
		/// </summary>
		public static new global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Runs inside the base-constructor call expression, so a handle whose class does not
			// implement the interface is rejected before the base takes it. The exception message
			// names the actual Java class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dalrivel.belvadex.rave.AuthenticationProvider"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// A global reference lives until it is deleted explicitly. Zeroing the field
			// afterwards keeps a second Dispose from deleting it again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IAuthenticationProviderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current native
			// frame. It is promoted to a global reference for later calls, and the local one is
			// deleted at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getCachedCurrentUser;
#pragma warning disable 0169
		/// <summary>
		/// The interface's Register attribute names this method, and the runtime calls it when it
		/// binds the Java native method. Holding the delegate in a static field keeps it reachable
		/// while Java may still call through it.
		/// </summary>
		static Delegate GetGetCachedCurrentUserHandler ()
		{
			if (cb_getCachedCurrentUser == null)
				cb_getCachedCurrentUser = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetCachedCurrentUser);
			return cb_getCachedCurrentUser;
		}

		static IntPtr n_GetCachedCurrentUser (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because native__this belongs to the Java caller, and the wrapper must
			// not free it.
			global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives back a new local reference to the user object, which Java
			// receives as the method's return value.
			return JNIEnv.ToLocalJniHandle (__this.CachedCurrentUser);
		}
#pragma warning restore 0169

		/// <summary>
		/// An instance field rather than a static one, because the ID comes from class_ref, the
		/// concrete class of this particular object.
		/// </summary>
		IntPtr id_getCachedCurrentUser;
		public unsafe global::CO.Valmelia.Sdk.Core.IRaveUser CachedCurrentUser {
			get {
				if (id_getCachedCurrentUser == IntPtr.Zero)
					id_getCachedCurrentUser = JNIEnv.GetMethodID (class_ref, "getCachedCurrentUser", "()Lco/ravesocial/sdk/core/RaveUser;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUser> (JNIEnv.CallObjectMethod (Handle, id_getCachedCurrentUser), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getCurrentUser;
#pragma warning disable 0169
		static Delegate GetGetCurrentUserHandler ()
		{
			if (cb_getCurrentUser == null)
				cb_getCurrentUser = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetCurrentUser);
			return cb_getCurrentUser;
		}

		static IntPtr n_GetCurrentUser (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CurrentUser);
		}
#pragma warning restore 0169

		IntPtr id_getCurrentUser;
		public unsafe global::CO.Valmelia.Sdk.Core.IRaveUser CurrentUser {
			get {
				if (id_getCurrentUser == IntPtr.Zero)
					id_getCurrentUser = JNIEnv.GetMethodID (class_ref, "getCurrentUser", "()Lco/ravesocial/sdk/core/RaveUser;");
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.IRaveUser> (JNIEnv.CallObjectMethod (Handle, id_getCurrentUser), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_isAuthenticated;
#pragma warning disable 0169
		static Delegate GetIsAuthenticatedHandler ()
		{
			if (cb_isAuthenticated == null)
				cb_isAuthenticated = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsAuthenticated);
			return cb_isAuthenticated;
		}

		static bool n_IsAuthenticated (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsAuthenticated;
		}
#pragma warning restore 0169

		IntPtr id_isAuthenticated;
		public unsafe bool IsAuthenticated {
			get {
				if (id_isAuthenticated == IntPtr.Zero)
					id_isAuthenticated = JNIEnv.GetMethodID (class_ref, "isAuthenticated", "()Z");
				// A jboolean comes back directly, so there is no reference to release.
				return JNIEnv.CallBooleanMethod (Handle, id_isAuthenticated);
			}
		}

		static Delegate cb_isInitialized;
#pragma warning disable 0169
		static Delegate GetIsInitializedHandler ()
		{
			if (cb_isInitialized == null)
				cb_isInitialized = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsInitialized);
			return cb_isInitialized;
		}

		static bool n_IsInitialized (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsInitialized;
		}
#pragma warning restore 0169

		IntPtr id_isInitialized;
		public unsafe bool IsInitialized {
			get {
				if (id_isInitialized == IntPtr.Zero)
					id_isInitialized = JNIEnv.GetMethodID (class_ref, "isInitialized", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_isInitialized);
			}
		}

		static Delegate cb_isPersonalized;
#pragma warning disable 0169
		static Delegate GetIsPersonalizedHandler ()
		{
			if (cb_isPersonalized == null)
				cb_isPersonalized = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsPersonalized);
			return cb_isPersonalized;
		}

		static bool n_IsPersonalized (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsPersonalized;
		}
#pragma warning restore 0169

		IntPtr id_isPersonalized;
		public unsafe bool IsPersonalized {
			get {
				if (id_isPersonalized == IntPtr.Zero)
					id_isPersonalized = JNIEnv.GetMethodID (class_ref, "isPersonalized", "()Z");
				return JNIEnv.CallBooleanMethod (Handle, id_isPersonalized);
			}
		}
	
		static Delegate cb_getCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_;
#pragma warning disable 0169
		static Delegate GetGetCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_Handler ()
		{
			if (cb_getCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_ == null)
				cb_getCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_GetCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_);
			return cb_getCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_;
		}

		static IntPtr n_GetCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_str, IntPtr native_type)
		{
			// Both arguments are owned by the Java caller, so they are wrapped with DoNotTransfer
			// and never deleted here.
			global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Rave.IAuthenticationProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string str = JNIEnv.GetString (native_str, JniHandleOwnership.DoNotTransfer);
			global::CO.Valmelia.Sdk.Connect.RaveConnectPluginRaveTokenType type = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Connect.RaveConnectPluginRaveTokenType> (native_type, JniHandleOwnership.DoNotTransfer);
			// The managed result is turned into a new local jstring, which Java takes as the
			// return value.
			IntPtr __ret = JNIEnv.NewString (__this.GetCurrentTokenFromPlugin (str, type));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_;
		public unsafe string GetCurrentTokenFromPlugin (string str, global::CO.Valmelia.Sdk.Connect.RaveConnectPluginRaveTokenType type)
		{
			if (id_getCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_ == IntPtr.Zero)
				id_getCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_ = JNIEnv.GetMethodID (class_ref, "getCurrentTokenFromPlugin", "(Ljava/lang/String;Lco/ravesocial/sdk/connect/RaveConnectPlugin$RaveTokenType;)Ljava/lang/String;");
			IntPtr native_str = JNIEnv.NewString (str);
			// Two slots, in the order of the Java parameters: the string first, then the token
			// type.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_str);
			// JValue takes the handle of the existing token-type wrapper, so no new local
			// reference is made for it. Only native_str needs deleting after the call.
			__args [1] = new JValue (type);
			string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getCurrentTokenFromPlugin_Ljava_lang_String_Lco_ravesocial_sdk_connect_RaveConnectPlugin_RaveTokenType_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_str);
			return __ret;
		}

	}
}

/*
 * Exposes the static operations of a Java authentication class to C# through JNI. Each member
 * looks up its Java method ID the first time it runs, stores it in its own static field, and then
 * calls the static Java method on the class reference that class_ref finds and keeps. Arguments go
 * into a stack-allocated JValue array in the order the JNI signature lists them. Managed strings
 * become Java local references, which are deleted in a finally block once the call returns. Most
 * operations return void and report through the listener passed to Java; the few that return
 * values wrap or convert the returned reference and take ownership of it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Interop;

namespace CO.Valmelia.Sdk.Core {
	/// <summary>
	/// Binds this managed type to the named Java class. DoNotGenerateAcw=true stops an Android
	/// callable wrapper from being produced for it, because the Java class already exists on the
	/// Java side.
	/// </summary>
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAuthentication", DoNotGenerateAcw=true)]
	public class RaveAuthentication : global::Java.Lang.Object {
		/// <summary>
		/// Holds the Java class reference once FindClass has resolved it. It stays zero until the
		/// first member of this class needs it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// Looks the class up only while java_class_handle is zero, stores the result
				// through the ref parameter, and returns the stored handle on later calls. Every
				// method ID lookup and every static call below goes through this property, so the
				// class is resolved at most once per lookup that succeeds.
				return JNIEnv.FindClass ("co/valmelia/sdk/core/RaveAuthentication", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class this binding stands for. ThresholdType
		/// below gives the matching managed type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RaveAuthentication); }
		}

		/// <summary>
		/// Wraps a Java object that already exists, such as one returned from Java. transfer states
		/// whether the wrapper takes over javaReference or leaves its lifetime to the caller.
		/// </summary>
		protected RaveAuthentication (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Caches the method ID of the Java no-argument constructor. The constructor below fills it
		/// only when it builds an instance of exactly this type.
		/// </summary>
		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public RaveAuthentication () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the runtime already bound this wrapper to a Java object, for
			// example when Java created the object and the managed side was activated for it.
			// Allocating a second Java object here would leave the wrapper pointing at the wrong
			// one.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass needs a Java object of its own Java type so that Java can reach
			// its overrides. Creating the instance from GetType() with the "()V" signature
			// resolves the no-argument constructor of that subclass type rather than of this
			// class.
			if (GetType () != typeof (RaveAuthentication)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				// Allocation and construction are split into two steps. SetHandle binds the
				// wrapper to the allocated object before the Java constructor runs here.
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// Resolves the constructor ID only on the first direct construction, then reuses it.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// TransferLocalRef hands the local reference from allocation over to the wrapper, so
			// no separate DeleteLocalRef is needed here.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// Caches the method ID of the static getCALState getter.
		/// </summary>
		static IntPtr id_getCALState;
		public static unsafe global::CO.Valmelia.Sdk.Core.RaveAuthenticationManagerRaveCALState CALState {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/class[@name='RaveAuthentication']/method[@name='getCALState' and count(parameter)=0]"
			[Register ("getCALState", "()Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveCALState;", "")]
			get {
				// A zero ID means the getter has never been resolved, so the lookup runs once and
				// later reads reuse the stored ID.
				if (id_getCALState == IntPtr.Zero)
					id_getCALState = JNIEnv.GetStaticMethodID (class_ref, "getCALState", "()Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveCALState;");
				// The Java call returns a local reference. GetObject wraps it in the managed
				// RaveAuthenticationManagerRaveCALState type, and TransferLocalRef makes that
				// wrapper responsible for releasing the reference.
				return global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.RaveAuthenticationManagerRaveCALState> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCALState), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Caches the method ID of the static getConnectPlugins getter, whose JNI signature returns
		/// java.util.Collection.
		/// </summary>
		static IntPtr id_getConnectPlugins;
		public static unsafe global::System.Collections.Generic.ICollection<object> ConnectPlugins {
			// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/class[@name='RaveAuthentication']/method[@name='getConnectPlugins' and count(parameter)=0]"
			[Register ("getConnectPlugins", "()Ljava/util/Collection;", "")]
			get {
				if (id_getConnectPlugins == IntPtr.Zero)
					id_getConnectPlugins = JNIEnv.GetStaticMethodID (class_ref, "getConnectPlugins", "()Ljava/util/Collection;");
				// Wraps the returned Java Collection as an ICollection<object> and takes over its
				// local reference. Each read of this property makes a fresh Java call and builds a
				// new wrapper.
				return global::Android.Runtime.JavaCollection<object>.FromJniHandle (JNIEnv.CallStaticObjectMethod  (class_ref, id_getConnectPlugins), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Caches the method ID for checkCrossAppLogin. The long field name encodes the JNI
		/// parameter types, so overloads never share a cache slot.
		/// </summary>
		static IntPtr id_checkCrossAppLogin_Lco_valmelia_sdk_RaveCompletionListener_;
		[Register ("checkCrossAppLogin", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void CheckCrossAppLogin (global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_checkCrossAppLogin_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_checkCrossAppLogin_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "checkCrossAppLogin", "(Lco/valmelia/sdk/RaveCompletionListener;)V");
			// One slot on the stack for the single argument. The array lives only for this call
			// and needs no heap allocation or cleanup.
			JValue* __args = stackalloc JValue [1];
			// A JValue built from a Java-backed object carries that object's handle. The listener
			// therefore has to be a Java peer, such as a class that derives from Java.Lang.Object
			// and implements the interface.
			__args [0] = new JValue (listener);
			// Returns as soon as the Java method returns. Any result reaches the caller through
			// the listener.
			JNIEnv.CallStaticVoidMethod (class_ref, id_checkCrossAppLogin_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// Caches the method ID for checkReadinessOf(String, RaveReadinessListener).
		/// </summary>
		static IntPtr id_checkReadinessOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveReadinessListener_;
		[Register ("checkReadinessOf", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveReadinessListener;)V", "")]
		public static unsafe void CheckReadinessOf (string pluginName, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveReadinessListener listener)
		{
			if (id_checkReadinessOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveReadinessListener_ == IntPtr.Zero)
				id_checkReadinessOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveReadinessListener_ = JNIEnv.GetStaticMethodID (class_ref, "checkReadinessOf", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveReadinessListener;)V");
			// Creates a Java string as a local reference. It is valid only on this thread and has
			// to be deleted explicitly.
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			// The try block makes sure the finally below frees native_pluginName even when the
			// Java call surfaces as a managed exception.
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginName);
				// Slot order must match the JNI signature, with the string first and the listener
				// second. Swapping them would pass a listener handle where Java expects a String.
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod (class_ref, id_checkReadinessOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveReadinessListener_, __args);
			} finally {
				// Frees the local reference created above. Without this, each call on a long-lived
				// thread would leave one more entry in the JNI local reference table.
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the ID for the three-argument connectTo overload, which also takes a conflict
		/// resolution policy.
		/// </summary>
		static IntPtr id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_Lco_valmelia_sdk_RaveCompletionListener_;
		[Register ("connectTo", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void ConnectTo (string pluginName, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConflictResolutionPolicy policy, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "connectTo", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				// Three slots follow the signature order of plugin name, policy and listener.
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (native_pluginName);
				// The policy travels as a Java object handle, so it has to be a Java-backed
				// instance like the listener.
				__args [1] = new JValue (policy);
				__args [2] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod (class_ref, id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// The two-argument connectTo has a different JNI signature and therefore a different
		/// method ID, so it gets its own cache field separate from the three-argument overload's.
		/// </summary>
		static IntPtr id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[Register ("connectTo", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void ConnectTo (string pluginName, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "connectTo", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginName);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod (class_ref, id_connectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the method ID for disconnectFrom. It follows the same string-plus-listener
		/// pattern as connectTo.
		/// </summary>
		static IntPtr id_disconnectFrom_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[Register ("disconnectFrom", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void DisconnectFrom (string pluginName, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_disconnectFrom_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_disconnectFrom_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "disconnectFrom", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginName);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod (class_ref, id_disconnectFrom_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the method ID for fetchConnectStateOf. The result arrives through a
		/// RaveConnectStateListener rather than a return value.
		/// </summary>
		static IntPtr id_fetchConnectStateOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_;
		[Register ("fetchConnectStateOf", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConnectStateListener;)V", "")]
		public static unsafe void FetchConnectStateOf (string pluginName, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConnectStateListener listener)
		{
			if (id_fetchConnectStateOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_ == IntPtr.Zero)
				id_fetchConnectStateOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchConnectStateOf", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConnectStateListener;)V");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginName);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod (class_ref, id_fetchConnectStateOf_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the method ID for fetchThirdPartyInfo. It takes the same listener type as
		/// fetchConnectStateOf but is keyed by a third-party key instead of a plugin name.
		/// </summary>
		static IntPtr id_fetchThirdPartyInfo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_;
		[Register ("fetchThirdPartyInfo", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConnectStateListener;)V", "")]
		public static unsafe void FetchThirdPartyInfo (string thirdPartyKey, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConnectStateListener listener)
		{
			if (id_fetchThirdPartyInfo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_ == IntPtr.Zero)
				id_fetchThirdPartyInfo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_ = JNIEnv.GetStaticMethodID (class_ref, "fetchThirdPartyInfo", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConnectStateListener;)V");
			// The key is converted to a Java string local reference, which the finally block
			// releases.
			IntPtr native_thirdPartyKey = JNIEnv.NewString (thirdPartyKey);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_thirdPartyKey);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod (class_ref, id_fetchThirdPartyInfo_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConnectStateListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_thirdPartyKey);
			}
		}

		/// <summary>
		/// Caches the method ID for forceConnectTo. Apart from the Java method it calls, it has the
		/// same shape and argument order as the two-argument ConnectTo.
		/// </summary>
		static IntPtr id_forceConnectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[Register ("forceConnectTo", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void ForceConnectTo (string pluginName, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_forceConnectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_forceConnectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "forceConnectTo", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginName);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod (class_ref, id_forceConnectTo_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the method ID for getConnectPlugin. Its JNI signature returns a plain
		/// java.lang.Object.
		/// </summary>
		static IntPtr id_getConnectPlugin_Ljava_lang_String_;
		[Register ("getConnectPlugin", "(Ljava/lang/String;)Ljava/lang/Object;", "")]
		public static unsafe global::Java.Lang.Object GetConnectPlugin (string pluginName)
		{
			if (id_getConnectPlugin_Ljava_lang_String_ == IntPtr.Zero)
				id_getConnectPlugin_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getConnectPlugin", "(Ljava/lang/String;)Ljava/lang/Object;");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_pluginName);
				// The result is wrapped only as Java.Lang.Object, so a caller that needs a
				// specific plugin interface must convert it, for example with JavaCast. The
				// wrapper takes ownership of the returned reference.
				global::Java.Lang.Object __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getConnectPlugin_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				// The return value is computed before the finally runs, so deleting
				// native_pluginName afterwards does not affect the returned wrapper.
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the method ID for the one-argument getCurrentTokenFrom, which returns a Java
		/// String.
		/// </summary>
		static IntPtr id_getCurrentTokenFrom_Ljava_lang_String_;
		[Register ("getCurrentTokenFrom", "(Ljava/lang/String;)Ljava/lang/String;", "")]
		public static unsafe string GetCurrentTokenFrom (string pluginName)
		{
			if (id_getCurrentTokenFrom_Ljava_lang_String_ == IntPtr.Zero)
				id_getCurrentTokenFrom_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getCurrentTokenFrom", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_pluginName);
				// GetString turns the returned Java string into a managed string. TransferLocalRef
				// lets it release the returned local reference, so only native_pluginName is left
				// for the finally block.
				string __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCurrentTokenFrom_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// The overload that also takes a token type uses its own signature and ID. The token type
		/// is a Java object, not a primitive.
		/// </summary>
		static IntPtr id_getCurrentTokenFrom_Ljava_lang_String_Lco_valmelia_sdk_connect_RaveConnectPlugin_RaveTokenType_;
		[Register ("getCurrentTokenFrom", "(Ljava/lang/String;Lco/valmelia/sdk/connect/RaveConnectPlugin$RaveTokenType;)Ljava/lang/String;", "")]
		public static unsafe string GetCurrentTokenFrom (string pluginName, global::CO.Valmelia.Sdk.Connect.RaveConnectPluginRaveTokenType tokenType)
		{
			if (id_getCurrentTokenFrom_Ljava_lang_String_Lco_valmelia_sdk_connect_RaveConnectPlugin_RaveTokenType_ == IntPtr.Zero)
				id_getCurrentTokenFrom_Ljava_lang_String_Lco_valmelia_sdk_connect_RaveConnectPlugin_RaveTokenType_ = JNIEnv.GetStaticMethodID (class_ref, "getCurrentTokenFrom", "(Ljava/lang/String;Lco/valmelia/sdk/connect/RaveConnectPlugin$RaveTokenType;)Ljava/lang/String;");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginName);
				// tokenType goes across as a Java object handle in the second slot, after the
				// plugin name.
				__args [1] = new JValue (tokenType);
				string __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getCurrentTokenFrom_Ljava_lang_String_Lco_valmelia_sdk_connect_RaveConnectPlugin_RaveTokenType_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the method ID for lastKnownReadinessOf. Its JNI return type Z is a boolean, so it
		/// answers synchronously, unlike CheckReadinessOf, which answers through a listener.
		/// </summary>
		static IntPtr id_lastKnownReadinessOf_Ljava_lang_String_;
		[Register ("lastKnownReadinessOf", "(Ljava/lang/String;)Z", "")]
		public static unsafe bool LastKnownReadinessOf (string pluginName)
		{
			if (id_lastKnownReadinessOf_Ljava_lang_String_ == IntPtr.Zero)
				id_lastKnownReadinessOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "lastKnownReadinessOf", "(Ljava/lang/String;)Z");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_pluginName);
				// A primitive boolean result carries no reference, so the only cleanup needed is
				// the argument string.
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_lastKnownReadinessOf_Ljava_lang_String_, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the method ID for logOut, which takes only a completion listener.
		/// </summary>
		static IntPtr id_logOut_Lco_valmelia_sdk_RaveCompletionListener_;
		[Register ("logOut", "(Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void LogOut (global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_logOut_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_logOut_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "logOut", "(Lco/valmelia/sdk/RaveCompletionListener;)V");
			// No string arguments are involved, so no local references are created and no
			// try/finally is needed.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (listener);
			JNIEnv.CallStaticVoidMethod (class_ref, id_logOut_Lco_valmelia_sdk_RaveCompletionListener_, __args);
		}

		/// <summary>
		/// Caches the method ID for loginAsGuest, which takes an ID string and a completion
		/// listener.
		/// </summary>
		static IntPtr id_loginAsGuest_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[Register ("loginAsGuest", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void LoginAsGuest (string raveId, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_loginAsGuest_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_loginAsGuest_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "loginAsGuest", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			// raveId becomes a Java local reference that the finally block deletes.
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_raveId);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod (class_ref, id_loginAsGuest_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_raveId);
			}
		}

		/// <summary>
		/// Caches the method ID for loginWith. The plugin name selects the login route on the Java
		/// side.
		/// </summary>
		static IntPtr id_loginWith_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_;
		[Register ("loginWith", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V", "")]
		public static unsafe void LoginWith (string pluginName, global::CO.Valmelia.Sdk.IRaveCompletionListener listener)
		{
			if (id_loginWith_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ == IntPtr.Zero)
				id_loginWith_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_ = JNIEnv.GetStaticMethodID (class_ref, "loginWith", "(Ljava/lang/String;Lco/valmelia/sdk/RaveCompletionListener;)V");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginName);
				__args [1] = new JValue (listener);
				JNIEnv.CallStaticVoidMethod (class_ref, id_loginWith_Ljava_lang_String_Lco_valmelia_sdk_RaveCompletionListener_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// This overload registers a plugin object. The overload after it registers one by name,
		/// and each has its own cached ID because the signatures differ.
		/// </summary>
		static IntPtr id_registerConnectPlugin_Lco_valmelia_sdk_connect_RaveConnectPlugin_;
		[Register ("registerConnectPlugin", "(Lco/valmelia/sdk/connect/RaveConnectPlugin;)V", "")]
		public static unsafe void RegisterConnectPlugin (global::CO.Valmelia.Sdk.Connect.IRaveConnectPlugin plugin)
		{
			if (id_registerConnectPlugin_Lco_valmelia_sdk_connect_RaveConnectPlugin_ == IntPtr.Zero)
				id_registerConnectPlugin_Lco_valmelia_sdk_connect_RaveConnectPlugin_ = JNIEnv.GetStaticMethodID (class_ref, "registerConnectPlugin", "(Lco/valmelia/sdk/connect/RaveConnectPlugin;)V");
			JValue* __args = stackalloc JValue [1];
			// The plugin has to be a Java-backed object, because JValue passes its handle to Java.
			__args [0] = new JValue (plugin);
			JNIEnv.CallStaticVoidMethod (class_ref, id_registerConnectPlugin_Lco_valmelia_sdk_connect_RaveConnectPlugin_, __args);
		}

		/// <summary>
		/// Caches the method ID for the name-based registerConnectPlugin overload.
		/// </summary>
		static IntPtr id_registerConnectPlugin_Ljava_lang_String_;
		[Register ("registerConnectPlugin", "(Ljava/lang/String;)V", "")]
		public static unsafe void RegisterConnectPlugin (string pluginName)
		{
			if (id_registerConnectPlugin_Ljava_lang_String_ == IntPtr.Zero)
				id_registerConnectPlugin_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "registerConnectPlugin", "(Ljava/lang/String;)V");
			// The name is converted to a Java string local reference, which the finally block
			// deletes.
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_pluginName);
				JNIEnv.CallStaticVoidMethod (class_ref, id_registerConnectPlugin_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the method ID for setCALOptOut, whose single parameter is a JNI boolean (Z).
		/// </summary>
		static IntPtr id_setCALOptOut_Z;
		[Register ("setCALOptOut", "(Z)V", "")]
		public static unsafe void SetCALOptOut (bool optOut)
		{
			if (id_setCALOptOut_Z == IntPtr.Zero)
				id_setCALOptOut_Z = JNIEnv.GetStaticMethodID (class_ref, "setCALOptOut", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			// JValue holds the bool as a JNI boolean primitive, so nothing needs to be released
			// afterwards.
			__args [0] = new JValue (optOut);
			JNIEnv.CallStaticVoidMethod (class_ref, id_setCALOptOut_Z, __args);
		}

		/// <summary>
		/// Caches the method ID for setting the conflict policy of a single named plugin.
		/// </summary>
		static IntPtr id_setConflictResolutionPolicyFor_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_;
		[Register ("setConflictResolutionPolicyFor", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;)V", "")]
		public static unsafe void SetConflictResolutionPolicyFor (string pluginName, global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConflictResolutionPolicy policy)
		{
			if (id_setConflictResolutionPolicyFor_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_ == IntPtr.Zero)
				id_setConflictResolutionPolicyFor_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_ = JNIEnv.GetStaticMethodID (class_ref, "setConflictResolutionPolicyFor", "(Ljava/lang/String;Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;)V");
			IntPtr native_pluginName = JNIEnv.NewString (pluginName);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginName);
				// The policy follows the plugin name, matching the order of the JNI signature.
				__args [1] = new JValue (policy);
				JNIEnv.CallStaticVoidMethod (class_ref, id_setConflictResolutionPolicyFor_Ljava_lang_String_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_pluginName);
			}
		}

		/// <summary>
		/// Caches the method ID for setDefaultConflictResolutionPolicy, which takes only a policy
		/// and no plugin name.
		/// </summary>
		static IntPtr id_setDefaultConflictResolutionPolicy_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_;
		[Register ("setDefaultConflictResolutionPolicy", "(Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;)V", "")]
		public static unsafe void SetDefaultConflictResolutionPolicy (global::CO.Valmelia.Sdk.Core.IRaveAuthenticationManagerRaveConflictResolutionPolicy policy)
		{
			if (id_setDefaultConflictResolutionPolicy_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_ == IntPtr.Zero)
				id_setDefaultConflictResolutionPolicy_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_ = JNIEnv.GetStaticMethodID (class_ref, "setDefaultConflictResolutionPolicy", "(Lco/valmelia/sdk/core/RaveAuthenticationManager$RaveConflictResolutionPolicy;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (policy);
			JNIEnv.CallStaticVoidMethod (class_ref, id_setDefaultConflictResolutionPolicy_Lco_valmelia_sdk_core_RaveAuthenticationManager_RaveConflictResolutionPolicy_, __args);
		}

		/// <summary>
		/// Caches the method ID for useTokenForRaveUpgradeWith, which takes two Java strings.
		/// </summary>
		static IntPtr id_useTokenForRaveUpgradeWith_Ljava_lang_String_Ljava_lang_String_;
		[Register ("useTokenForRaveUpgradeWith", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public static unsafe void UseTokenForRaveUpgradeWith (string pluginKeyName, string token)
		{
			if (id_useTokenForRaveUpgradeWith_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_useTokenForRaveUpgradeWith_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "useTokenForRaveUpgradeWith", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Both strings are converted before the try block, so the finally block can release
			// both after the call.
			IntPtr native_pluginKeyName = JNIEnv.NewString (pluginKeyName);
			IntPtr native_token = JNIEnv.NewString (token);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_pluginKeyName);
				// The token goes in the second slot after the plugin key name, matching the
				// (String, String) signature order.
				__args [1] = new JValue (native_token);
				JNIEnv.CallStaticVoidMethod (class_ref, id_useTokenForRaveUpgradeWith_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				// Deletes both string local references whether the call returns normally or
				// throws.
				JNIEnv.DeleteLocalRef (native_pluginKeyName);
				JNIEnv.DeleteLocalRef (native_token);
			}
		}

	}
}

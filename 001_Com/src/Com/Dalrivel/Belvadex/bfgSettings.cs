/*
 * Exposes a Java settings class to C# through JNI. Most members are static: each one resolves its
 * Java method ID on first use and caches it in a static field. It then turns string arguments into
 * Java local string references, calls the method, wraps the result and frees those references in a
 * finally block. The class handle is looked up lazily through class_ref and reused by every call.
 * LoadDefaults, NotificationResignation and SaveToFile are virtual instance methods registered
 * with handler getters. Java can call a C# override through the matching n_ method, and the C#
 * side reaches the Java implementation either virtually or non-virtually, depending on the runtime
 * type.
 */
using System;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex {
	/// <remarks>
	///  This class manages the settings for the frameworks.  The methods
	///  on this class are mostly static, you can just call the API directly, you don't
	///  need to access an instance of this class.
	/// </remarks>
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/bfgSettings", DoNotGenerateAcw=true)]
	public class BfgSettings : global::Java.Lang.Object {
		/// <summary>
		/// Starts as zero; the FindClass overload that takes this field by reference fills it on
		/// the first lookup, so later reads of class_ref reuse the stored handle.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every static call and every method-ID lookup in the class goes through this property.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/dalrivel/belvadex/bfgSettings", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType, used by the virtual methods to tell an exact BfgSettings
		/// instance apart from a C# subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (BfgSettings); }
		}

		/// <summary>
		/// Wraps a Java object that already exists instead of creating a new one; the transfer
		/// value says who releases the handle.
		/// </summary>
		protected BfgSettings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor;
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public BfgSettings () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a Java peer is already attached, construction stops here so no second Java object
			// is created.
			if (Handle != IntPtr.Zero)
				return;

			// A C# subclass is created through its own type, so the Java object made is that
			// subclass's peer class and Java calls can reach its overrides; start and finish are
			// split so the handle is set in between.
			if (GetType () != typeof (BfgSettings)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]),
							JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
				return;
			}
			// Only for exactly BfgSettings: the no-argument constructor ID is resolved once and
			// reused by later instances.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// TransferLocalRef hands the new local reference to the wrapper, which then owns and
			// manages it.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static IntPtr id_isInitialized;
		/// <summary>
		///  Indicates whether the BfgSettings have been initialized.
		/// </summary>
		/// <returns> True if BfgSettings have been initialized.</returns>
		public unsafe static bool IsInitialized {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='isInitialized' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isInitialized", "()Z", "GetIsInitializedHandler")]
			get {
				// Static method with signature "()Z": no arguments, Java boolean result.
				if (id_isInitialized == IntPtr.Zero)
					id_isInitialized = JNIEnv.GetStaticMethodID (class_ref, "isInitialized", "()Z");
				return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isInitialized);
			}
		}

		static IntPtr id_get_Ljava_lang_String_;
		/// <summary>
		///  Returns an Object representing the setting referred to by the given key.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='get' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("get", "(Ljava/lang/String;)Ljava/lang/Object;", "")]
		public unsafe static global::Java.Lang.Object Get (string p0)
		{
			// The static method ID is cached on the first call, so later calls skip the lookup.
			if (id_get_Ljava_lang_String_ == IntPtr.Zero)
				id_get_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "get", "(Ljava/lang/String;)Ljava/lang/Object;");
			// Creates a Java string as a local reference; the finally block deletes it whether the
			// call returns or throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// The returned local reference is handed to the wrapper via TransferLocalRef, so
				// the caller gets a managed object and no separate delete is needed.
				global::Java.Lang.Object __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallStaticObjectMethod  (class_ref, id_get_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_get_Ljava_lang_String_Ljava_lang_Object_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='get' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Object']]"
		[global::Android.Runtime.Register ("get", "(Ljava/lang/String;Ljava/lang/Object;)Ljava/lang/Object;", "")]
		public unsafe static global::Java.Lang.Object Get (string p0, global::Java.Lang.Object p1)
		{
			if (id_get_Ljava_lang_String_Ljava_lang_Object_ == IntPtr.Zero)
				id_get_Ljava_lang_String_Ljava_lang_Object_ = JNIEnv.GetStaticMethodID (class_ref, "get", "(Ljava/lang/String;Ljava/lang/Object;)Ljava/lang/Object;");
			// Only the key needs converting and freeing; the second argument is already a Java
			// object and is passed by its handle.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				global::Java.Lang.Object __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallStaticObjectMethod  (class_ref, id_get_Ljava_lang_String_Ljava_lang_Object_, new JValue (native_p0), new JValue (p1)), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_getBoolean_Ljava_lang_String_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='getBoolean' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("getBoolean", "(Ljava/lang/String;Z)Z", "")]
		public unsafe static bool GetBoolean (string p0, bool p1)
		{
			if (id_getBoolean_Ljava_lang_String_Z == IntPtr.Zero)
				id_getBoolean_Ljava_lang_String_Z = JNIEnv.GetStaticMethodID (class_ref, "getBoolean", "(Ljava/lang/String;Z)Z");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// The second argument is a primitive passed by value, and the boolean result needs
				// no wrapping or cleanup.
				bool __ret = JNIEnv.CallStaticBooleanMethod  (class_ref, id_getBoolean_Ljava_lang_String_Z, new JValue (native_p0), new JValue (p1));
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_getDictionaryArray_Ljava_lang_String_Ljava_util_Vector_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='getDictionaryArray' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.Vector']]"
		[global::Android.Runtime.Register ("getDictionaryArray", "(Ljava/lang/String;Ljava/util/Vector;)Ljava/util/Vector;", "")]
		public unsafe static global::Java.Util.Vector GetDictionaryArray (string p0, global::Java.Util.Vector p1)
		{
			if (id_getDictionaryArray_Ljava_lang_String_Ljava_util_Vector_ == IntPtr.Zero)
				id_getDictionaryArray_Ljava_lang_String_Ljava_util_Vector_ = JNIEnv.GetStaticMethodID (class_ref, "getDictionaryArray", "(Ljava/lang/String;Ljava/util/Vector;)Ljava/util/Vector;");
			// The Vector argument is passed by its handle; only the key string is a local
			// reference owned here.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// The resulting Vector's local reference is moved into a managed wrapper.
				global::Java.Util.Vector __ret = global::Java.Lang.Object.GetObject<global::Java.Util.Vector> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getDictionaryArray_Ljava_lang_String_Ljava_util_Vector_, new JValue (native_p0), new JValue (p1)), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_getDouble_Ljava_lang_String_D;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='getDouble' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double']]"
		[global::Android.Runtime.Register ("getDouble", "(Ljava/lang/String;D)D", "")]
		public unsafe static double GetDouble (string p0, double p1)
		{
			// Signature "(Ljava/lang/String;D)D": a string and a double in, a double out.
			if (id_getDouble_Ljava_lang_String_D == IntPtr.Zero)
				id_getDouble_Ljava_lang_String_D = JNIEnv.GetStaticMethodID (class_ref, "getDouble", "(Ljava/lang/String;D)D");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				double __ret = JNIEnv.CallStaticDoubleMethod  (class_ref, id_getDouble_Ljava_lang_String_D, new JValue (native_p0), new JValue (p1));
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_getInteger_Ljava_lang_String_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='getInteger' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("getInteger", "(Ljava/lang/String;I)I", "")]
		public unsafe static int GetInteger (string p0, int p1)
		{
			// Same shape as GetDouble with Java int, "I", in place of double.
			if (id_getInteger_Ljava_lang_String_I == IntPtr.Zero)
				id_getInteger_Ljava_lang_String_I = JNIEnv.GetStaticMethodID (class_ref, "getInteger", "(Ljava/lang/String;I)I");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				int __ret = JNIEnv.CallStaticIntMethod  (class_ref, id_getInteger_Ljava_lang_String_I, new JValue (native_p0), new JValue (p1));
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_getLong_Ljava_lang_String_J;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='getLong' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='long']]"
		[global::Android.Runtime.Register ("getLong", "(Ljava/lang/String;J)J", "")]
		public unsafe static long GetLong (string p0, long p1)
		{
			// "J" is the JNI code for a Java long, so both the second argument and the result are
			// 64-bit.
			if (id_getLong_Ljava_lang_String_J == IntPtr.Zero)
				id_getLong_Ljava_lang_String_J = JNIEnv.GetStaticMethodID (class_ref, "getLong", "(Ljava/lang/String;J)J");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				long __ret = JNIEnv.CallStaticLongMethod  (class_ref, id_getLong_Ljava_lang_String_J, new JValue (native_p0), new JValue (p1));
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_getString_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='getString' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("getString", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;", "")]
		public unsafe static string GetString (string p0, string p1)
		{
			if (id_getString_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_getString_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "getString", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
			// Both arguments are strings, so two local references are made here and both are
			// deleted in the finally block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				// GetString with TransferLocalRef reads the Java result into a C# string and
				// releases the result's local reference.
				string __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_getString_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1)), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static IntPtr id_getStringVector_Ljava_lang_String_Ljava_util_Vector_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='getStringVector' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.Vector']]"
		[global::Android.Runtime.Register ("getStringVector", "(Ljava/lang/String;Ljava/util/Vector;)Ljava/util/Vector;", "")]
		public unsafe static global::Java.Util.Vector GetStringVector (string p0, global::Java.Util.Vector p1)
		{
			// Same pattern as GetDictionaryArray under a different Java method name.
			if (id_getStringVector_Ljava_lang_String_Ljava_util_Vector_ == IntPtr.Zero)
				id_getStringVector_Ljava_lang_String_Ljava_util_Vector_ = JNIEnv.GetStaticMethodID (class_ref, "getStringVector", "(Ljava/lang/String;Ljava/util/Vector;)Ljava/util/Vector;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				global::Java.Util.Vector __ret = global::Java.Lang.Object.GetObject<global::Java.Util.Vector> (JNIEnv.CallStaticObjectMethod  (class_ref, id_getStringVector_Ljava_lang_String_Ljava_util_Vector_, new JValue (native_p0), new JValue (p1)), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_initialize;
		/// <summary>Initialize the settings.</summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='initialize' and count(parameter)=0]"
		[global::Android.Runtime.Register ("initialize", "()V", "")]
		public unsafe static void Initialize ()
		{
			if (id_initialize == IntPtr.Zero)
				id_initialize = JNIEnv.GetStaticMethodID (class_ref, "initialize", "()V");
			// Plain static void call with no arguments to convert or release.
			JNIEnv.CallStaticVoidMethod  (class_ref, id_initialize);
		}

		static IntPtr id_initializeWithContext_Landroid_content_Context_;
		/// <summary>Initialize the settings with the given context.</summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='initializeWithContext' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register ("initializeWithContext", "(Landroid/content/Context;)V", "")]
		public unsafe static void InitializeWithContext (global::Android.Content.Context p0)
		{
			if (id_initializeWithContext_Landroid_content_Context_ == IntPtr.Zero)
				id_initializeWithContext_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "initializeWithContext", "(Landroid/content/Context;)V");
			// The Context is passed by its existing handle, so nothing is created here and nothing
			// needs freeing.
			JNIEnv.CallStaticVoidMethod  (class_ref, id_initializeWithContext_Landroid_content_Context_, new JValue (p0));
		}

#pragma warning disable 0169
		/// <summary>
		/// The handler getter named in LoadDefaults' Register attribute returns this delegate,
		/// creating it on first request.
		/// </summary>
		static Delegate cb_loadDefaults_Ljava_lang_String_;
		static Delegate GetLoadDefaults_Ljava_lang_String_Handler ()
		{
			if (cb_loadDefaults_Ljava_lang_String_ == null)
				cb_loadDefaults_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LoadDefaults_Ljava_lang_String_);
			return cb_loadDefaults_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-C# path: finds the managed peer for the Java `this`, copies the Java string
		/// without taking ownership, and calls the virtual LoadDefaults, so a C# override runs.
		/// </summary>
		static void n_LoadDefaults_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BfgSettings __this = global::Java.Lang.Object.GetObject<BfgSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LoadDefaults (p0);
		}
#pragma warning restore 0169

		static IntPtr id_loadDefaults_Ljava_lang_String_;
		/// <summary>Loads the framework default settings.</summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='loadDefaults' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("loadDefaults", "(Ljava/lang/String;)V", "GetLoadDefaults_Ljava_lang_String_Handler")]
		public virtual unsafe void LoadDefaults (string p0)
		{
			// Looked up with GetMethodID rather than the static form, since loadDefaults is an
			// instance method called on Handle.
			if (id_loadDefaults_Ljava_lang_String_ == IntPtr.Zero)
				id_loadDefaults_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "loadDefaults", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// On an exact BfgSettings a normal virtual Java call is made. For a subclass the
				// Java implementation is called non-virtually, so that an override calling
				// base.LoadDefaults runs the Java code instead of being sent back through Java
				// dispatch into the same override.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_loadDefaults_Ljava_lang_String_, new JValue (native_p0));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "loadDefaults", "(Ljava/lang/String;)V"), new JValue (native_p0));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_loadSettingsFromFile_Ljava_lang_String_;
		/// <summary>Loads the given settings file over the existing settings.</summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='loadSettingsFromFile' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("loadSettingsFromFile", "(Ljava/lang/String;)V", "")]
		public unsafe static void LoadSettingsFromFile (string p0)
		{
			if (id_loadSettingsFromFile_Ljava_lang_String_ == IntPtr.Zero)
				id_loadSettingsFromFile_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "loadSettingsFromFile", "(Ljava/lang/String;)V");
			// The file name becomes a local Java string that is freed after the static call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_loadSettingsFromFile_Ljava_lang_String_, new JValue (native_p0));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

#pragma warning disable 0169
		static Delegate cb_notificationResignation_Lcom_dalrivel_belvadex_NSNotification_;
		static Delegate GetNotificationResignation_Lcom_dalrivel_belvadex_NSNotification_Handler ()
		{
			// Created once and reused; the Register attribute on NotificationResignation names
			// this getter.
			if (cb_notificationResignation_Lcom_dalrivel_belvadex_NSNotification_ == null)
				cb_notificationResignation_Lcom_dalrivel_belvadex_NSNotification_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_NotificationResignation_Lcom_dalrivel_belvadex_NSNotification_);
			return cb_notificationResignation_Lcom_dalrivel_belvadex_NSNotification_;
		}

		static void n_NotificationResignation_Lcom_dalrivel_belvadex_NSNotification_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			BfgSettings __this = global::Java.Lang.Object.GetObject<BfgSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument is wrapped without taking ownership, because the reference belongs to
			// the Java caller.
			NSNotification p0 = global::Java.Lang.Object.GetObject<NSNotification> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.NotificationResignation (p0);
		}
#pragma warning restore 0169

		static IntPtr id_notificationResignation_Lcom_dalrivel_belvadex_NSNotification_;
		/// <summary>
		///  Called when the application is suspended.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='notificationResignation' and count(parameter)=1 and parameter[1][@type='com.dalrivel.belvadex.NSNotification']]"
		[global::Android.Runtime.Register ("notificationResignation", "(Lcom/dalrivel/belvadex/NSNotification;)V", "GetNotificationResignation_Lcom_dalrivel_belvadex_NSNotification_Handler")]
		public virtual unsafe void NotificationResignation (global::Com.Dalrivel.Belvadex.NSNotification p0)
		{
			// Instance method ID resolved against class_ref and cached in a static field.
			if (id_notificationResignation_Lcom_dalrivel_belvadex_NSNotification_ == IntPtr.Zero)
				id_notificationResignation_Lcom_dalrivel_belvadex_NSNotification_ = JNIEnv.GetMethodID (class_ref, "notificationResignation", "(Lcom/dalrivel/belvadex/NSNotification;)V");
			// Same dispatch rule as LoadDefaults: a virtual call for exact BfgSettings, a
			// non-virtual call to the ThresholdClass implementation for subclasses.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_notificationResignation_Lcom_dalrivel_belvadex_NSNotification_, new JValue (p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "notificationResignation", "(Lcom/dalrivel/belvadex/NSNotification;)V"), new JValue (p0));
		}

		static IntPtr id_readFromJSON_Ljava_lang_String_Ljava_util_Hashtable_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='readFromJSON' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.Hashtable']]"
		[global::Android.Runtime.Register ("readFromJSON", "(Ljava/lang/String;Ljava/util/Hashtable;)Ljava/util/Hashtable;", "")]
		public unsafe static global::Java.Util.Hashtable ReadFromJSON (string p0, global::Java.Util.Hashtable p1)
		{
			if (id_readFromJSON_Ljava_lang_String_Ljava_util_Hashtable_ == IntPtr.Zero)
				id_readFromJSON_Ljava_lang_String_Ljava_util_Hashtable_ = JNIEnv.GetStaticMethodID (class_ref, "readFromJSON", "(Ljava/lang/String;Ljava/util/Hashtable;)Ljava/util/Hashtable;");
			// Only the string argument is converted; the Hashtable is passed by its handle.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// The Hashtable result's local reference is transferred into a managed wrapper.
				global::Java.Util.Hashtable __ret = global::Java.Lang.Object.GetObject<global::Java.Util.Hashtable> (JNIEnv.CallStaticObjectMethod  (class_ref, id_readFromJSON_Ljava_lang_String_Ljava_util_Hashtable_, new JValue (native_p0), new JValue (p1)), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

#pragma warning disable 0169
		static Delegate cb_saveToFile;
		static Delegate GetSaveToFileHandler ()
		{
			// Lazily created callback delegate for saveToFile, named by the handler getter in
			// SaveToFile's Register attribute.
			if (cb_saveToFile == null)
				cb_saveToFile = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SaveToFile);
			return cb_saveToFile;
		}

		static void n_SaveToFile (IntPtr jnienv, IntPtr native__this)
		{
			// Java-to-C# entry: finds the peer without owning the reference and calls the virtual
			// SaveToFile.
			BfgSettings __this = global::Java.Lang.Object.GetObject<BfgSettings> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SaveToFile ();
		}
#pragma warning restore 0169

		static IntPtr id_saveToFile;
		/// <summary>
		///  Writes the current settings to the prefs file.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='saveToFile' and count(parameter)=0]"
		[global::Android.Runtime.Register ("saveToFile", "()V", "GetSaveToFileHandler")]
		public virtual unsafe void SaveToFile ()
		{
			if (id_saveToFile == IntPtr.Zero)
				id_saveToFile = JNIEnv.GetMethodID (class_ref, "saveToFile", "()V");
			// Subclass instances reach Java's saveToFile non-virtually, so base calls from an
			// override do not loop back into it.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_saveToFile);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "saveToFile", "()V"));
		}

		static IntPtr id_set_Ljava_lang_String_Ljava_lang_Object_;
		/// <summary>
		///  Sets a key-value pair in the settings.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='set' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Object']]"
		[global::Android.Runtime.Register ("set", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
		public unsafe static void Set (string p0, global::Java.Lang.Object p1)
		{
			if (id_set_Ljava_lang_String_Ljava_lang_Object_ == IntPtr.Zero)
				id_set_Ljava_lang_String_Ljava_lang_Object_ = JNIEnv.GetStaticMethodID (class_ref, "set", "(Ljava/lang/String;Ljava/lang/Object;)V");
			// Key converted to a local string; the value object goes across by its handle.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_set_Ljava_lang_String_Ljava_lang_Object_, new JValue (native_p0), new JValue (p1));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_setTestOverrideSettings_Ljava_lang_String_;
		/// <summary>
		///  Sets the test override settings file.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='setTestOverrideSettings' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("setTestOverrideSettings", "(Ljava/lang/String;)V", "")]
		public unsafe static void SetTestOverrideSettings (string p0)
		{
			if (id_setTestOverrideSettings_Ljava_lang_String_ == IntPtr.Zero)
				id_setTestOverrideSettings_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "setTestOverrideSettings", "(Ljava/lang/String;)V");
			// The string is freed in finally after the static call, even if the call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JNIEnv.CallStaticVoidMethod  (class_ref, id_setTestOverrideSettings_Ljava_lang_String_, new JValue (native_p0));
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_write;
		/// <summary>
		///  Saves current settings to the prefs file.
		/// </summary>
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='write' and count(parameter)=0]"
		[global::Android.Runtime.Register ("write", "()V", "")]
		public unsafe static void Write ()
		{
			// Static no-argument call, unlike the instance method SaveToFile.
			if (id_write == IntPtr.Zero)
				id_write = JNIEnv.GetStaticMethodID (class_ref, "write", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_write);
		}

		static IntPtr id_writeToJSON_Ljava_util_Hashtable_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex']/class[@name='bfgSettings']/method[@name='writeToJSON' and count(parameter)=1 and parameter[1][@type='java.util.Hashtable']]"
		[global::Android.Runtime.Register ("writeToJSON", "(Ljava/util/Hashtable;)Ljava/lang/String;", "")]
		public unsafe static string WriteToJSON (global::Java.Util.Hashtable p0)
		{
			if (id_writeToJSON_Ljava_util_Hashtable_ == IntPtr.Zero)
				id_writeToJSON_Ljava_util_Hashtable_ = JNIEnv.GetStaticMethodID (class_ref, "writeToJSON", "(Ljava/util/Hashtable;)Ljava/lang/String;");
			// No string arguments are created here, so no try/finally is needed; GetString takes
			// over the returned local reference and releases it.
			string __ret = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_writeToJSON_Ljava_util_Hashtable_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

	}
}

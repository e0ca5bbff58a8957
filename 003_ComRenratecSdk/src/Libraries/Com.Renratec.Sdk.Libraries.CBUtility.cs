/*
 * Exposes static methods of the Java class com/renratec/sdk/Libraries/CBUtility to .NET code
 * through JNI. Every wrapper follows the same path: it resolves the Java class through class_ref,
 * looks up its own method ID once and keeps it in a static field, packs its arguments into a
 * stack-allocated JValue array, makes the static call and converts the result into a managed
 * value. The wrappers share only the cached class handle and their own method IDs, so no call
 * order between them is needed.
 */
using System;
using Android.Runtime;

namespace Com.Renratec.Sdk.Libraries {
	/// <summary>
	/// DoNotGenerateAcw=true means no Java wrapper class is generated for this type, so the named
	/// Java class must already exist in the app at run time.
	/// </summary>
	[global::Android.Runtime.Register ("com/renratec/sdk/Libraries/CBUtility", DoNotGenerateAcw=true)]
	public sealed class CBUtility : global::Java.Lang.Object {
		/// <summary>
		/// Stays zero until the first FindClass call fills it; after that it is reused by every
		/// wrapper.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass takes the handle by ref, so only the first access looks up the class
				// and later accesses return the stored handle.
				return JNIEnv.FindClass ("com/renratec/sdk/Libraries/CBUtility", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the Java.Lang.Object base which Java class and
		/// which managed type this binding stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CBUtility); }
		}

		/// <summary>
		/// Used when an existing Java reference is wrapped; transfer says whether the new wrapper
		/// takes over that handle. The constructor is internal and every method is static, so
		/// callers use the static methods rather than create instances.
		/// </summary>
		internal CBUtility (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Each id_ field follows the same rule: zero means the method ID has not been looked up
		/// yet, and it is filled on the first call.
		/// </summary>
		static IntPtr id_a;
		[global::Android.Runtime.Register ("a", "()Landroid/content/SharedPreferences;", "")]
		public static unsafe global::Android.Content.ISharedPreferences A ()
		{
			if (id_a == IntPtr.Zero)
				id_a = JNIEnv.GetStaticMethodID (class_ref, "a", "()Landroid/content/SharedPreferences;");
			// With TransferLocalRef the returned local reference is handed to the wrapper and
			// released from the local frame; a null Java result gives null.
			return global::Java.Lang.Object.GetObject<global::Android.Content.ISharedPreferences> (JNIEnv.CallStaticObjectMethod  (class_ref, id_a), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_a_Landroid_content_Context_;
		/// <summary>
		/// Several Java methods share the name a, and each overload is told apart only by the JNI
		/// signature passed to GetStaticMethodID. For example, (Landroid/content/Context;)Z takes
		/// one Context and returns a boolean.
		/// </summary>
		[global::Android.Runtime.Register ("a", "(Landroid/content/Context;)Z", "")]
		public static unsafe bool A (global::Android.Content.Context p0)
		{
			if (id_a_Landroid_content_Context_ == IntPtr.Zero)
				id_a_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(Landroid/content/Context;)Z");
			// The arguments live on the stack only for the length of the call, so nothing has to
			// be freed afterward.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			bool __rm = JNIEnv.CallStaticBooleanMethod  (class_ref, id_a_Landroid_content_Context_, __args);
			return __rm;
		}

		static IntPtr id_a_Landroid_os_Handler_;
		[global::Android.Runtime.Register ("a", "(Landroid/os/Handler;)V", "")]
		public static unsafe void A (global::Android.OS.Handler p0)
		{
			if (id_a_Landroid_os_Handler_ == IntPtr.Zero)
				id_a_Landroid_os_Handler_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(Landroid/os/Handler;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_a_Landroid_os_Handler_, __args);
		}

		static IntPtr id_a_FLandroid_content_Context_;
		/// <summary>
		/// In this signature F is a Java float, so p0 is passed as the first JValue and the Context
		/// as the second, matching the signature's order.
		/// </summary>
		[global::Android.Runtime.Register ("a", "(FLandroid/content/Context;)F", "")]
		public static unsafe float A (float p0, global::Android.Content.Context p1)
		{
			if (id_a_FLandroid_content_Context_ == IntPtr.Zero)
				id_a_FLandroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(FLandroid/content/Context;)F");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			float __rm = JNIEnv.CallStaticFloatMethod  (class_ref, id_a_FLandroid_content_Context_, __args);
			return __rm;
		}

		static IntPtr id_a_ILandroid_content_Context_;
		[global::Android.Runtime.Register ("a", "(ILandroid/content/Context;)I", "")]
		public static unsafe int A (int p0, global::Android.Content.Context p1)
		{
			if (id_a_ILandroid_content_Context_ == IntPtr.Zero)
				id_a_ILandroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(ILandroid/content/Context;)I");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			int __rm = JNIEnv.CallStaticIntMethod  (class_ref, id_a_ILandroid_content_Context_, __args);
			return __rm;
		}

		static IntPtr id_a_Ljava_util_Map_;
		[global::Android.Runtime.Register ("a", "(Ljava/util/Map;)Ljava/lang/String;", "")]
		public static unsafe string A (global::System.Collections.Generic.IDictionary<string, Java.Lang.Object> p0)
		{
			if (id_a_Ljava_util_Map_ == IntPtr.Zero)
				id_a_Ljava_util_Map_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(Ljava/util/Map;)Ljava/lang/String;");
			// The managed dictionary becomes a new local Java Map reference that this method owns.
			IntPtr native_p0 = global::Android.Runtime.JavaDictionary<string, Java.Lang.Object>.ToLocalJniHandle (p0);
			try {

				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// GetString copies the returned Java string into a .NET string and releases the
				// local reference; a null result becomes null.
				string __rm = JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_a_Ljava_util_Map_, __args), JniHandleOwnership.TransferLocalRef);
				return __rm;
			} finally {
				// Runs even if the call throws, so the local reference made for the map is always
				// deleted. This keeps repeated calls from filling the JNI local reference table.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_a_Lorg_apache_http_HttpEntity_;
		[global::Android.Runtime.Register ("a", "(Lorg/apache/http/HttpEntity;)V", "")]
		public static unsafe void A (global::Org.Apache.Http.IHttpEntity p0)
		{
			if (id_a_Lorg_apache_http_HttpEntity_ == IntPtr.Zero)
				id_a_Lorg_apache_http_HttpEntity_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(Lorg/apache/http/HttpEntity;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_a_Lorg_apache_http_HttpEntity_, __args);
		}

		static IntPtr id_a_Lorg_apache_http_HttpResponse_;
		[global::Android.Runtime.Register ("a", "(Lorg/apache/http/HttpResponse;)V", "")]
		public static unsafe void A (global::Org.Apache.Http.IHttpResponse p0)
		{
			if (id_a_Lorg_apache_http_HttpResponse_ == IntPtr.Zero)
				id_a_Lorg_apache_http_HttpResponse_ = JNIEnv.GetStaticMethodID (class_ref, "a", "(Lorg/apache/http/HttpResponse;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_a_Lorg_apache_http_HttpResponse_, __args);
		}

		static IntPtr id_b;
		/// <summary>
		/// B and F share the signature ()Z but call different Java methods, named b and f.
		/// </summary>
		[global::Android.Runtime.Register ("b", "()Z", "")]
		public static unsafe bool B ()
		{
			if (id_b == IntPtr.Zero)
				id_b = JNIEnv.GetStaticMethodID (class_ref, "b", "()Z");
			return JNIEnv.CallStaticBooleanMethod  (class_ref, id_b);
		}

		static IntPtr id_b_Landroid_content_Context_;
		[global::Android.Runtime.Register ("b", "(Landroid/content/Context;)F", "")]
		public static unsafe float B (global::Android.Content.Context p0)
		{
			if (id_b_Landroid_content_Context_ == IntPtr.Zero)
				id_b_Landroid_content_Context_ = JNIEnv.GetStaticMethodID (class_ref, "b", "(Landroid/content/Context;)F");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			float __rm = JNIEnv.CallStaticFloatMethod  (class_ref, id_b_Landroid_content_Context_, __args);
			return __rm;
		}

		static IntPtr id_d;
		[global::Android.Runtime.Register ("d", "()Ljava/lang/String;", "")]
		public static unsafe string D ()
		{
			if (id_d == IntPtr.Zero)
				id_d = JNIEnv.GetStaticMethodID (class_ref, "d", "()Ljava/lang/String;");
			// The string result is converted the same way as in the map overload of A.
			return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_d), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_e;
		[global::Android.Runtime.Register ("e", "()Landroid/os/Handler;", "")]
		public static unsafe global::Android.OS.Handler E ()
		{
			if (id_e == IntPtr.Zero)
				id_e = JNIEnv.GetStaticMethodID (class_ref, "e", "()Landroid/os/Handler;");
			// Returns a managed wrapper around the Java Handler, or null if the Java method
			// returns null.
			return global::Java.Lang.Object.GetObject<global::Android.OS.Handler> (JNIEnv.CallStaticObjectMethod  (class_ref, id_e), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_f;
		[global::Android.Runtime.Register ("f", "()Z", "")]
		public static unsafe bool F ()
		{
			if (id_f == IntPtr.Zero)
				id_f = JNIEnv.GetStaticMethodID (class_ref, "f", "()Z");
			return JNIEnv.CallStaticBooleanMethod  (class_ref, id_f);
		}

		static IntPtr id_g;
		[global::Android.Runtime.Register ("g", "()Ljava/lang/String;", "")]
		public static unsafe string G ()
		{
			if (id_g == IntPtr.Zero)
				id_g = JNIEnv.GetStaticMethodID (class_ref, "g", "()Ljava/lang/String;");
			return JNIEnv.GetString (JNIEnv.CallStaticObjectMethod  (class_ref, id_g), JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_h;
		[global::Android.Runtime.Register ("h", "()V", "")]
		public static unsafe void H ()
		{
			if (id_h == IntPtr.Zero)
				id_h = JNIEnv.GetStaticMethodID (class_ref, "h", "()V");
			// The call has no arguments, so no JValue array is built.
			JNIEnv.CallStaticVoidMethod  (class_ref, id_h);
		}

		static IntPtr id_throwProguardError_Ljava_lang_Exception_;
		/// <summary>
		/// Passes the given Java exception object to the Java static method of the same name; what
		/// that method does with it is decided on the Java side.
		/// </summary>
		[global::Android.Runtime.Register ("throwProguardError", "(Ljava/lang/Exception;)V", "")]
		public static unsafe void ThrowProguardError (global::Java.Lang.Exception p0)
		{
			if (id_throwProguardError_Ljava_lang_Exception_ == IntPtr.Zero)
				id_throwProguardError_Ljava_lang_Exception_ = JNIEnv.GetStaticMethodID (class_ref, "throwProguardError", "(Ljava/lang/Exception;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallStaticVoidMethod  (class_ref, id_throwProguardError_Ljava_lang_Exception_, __args);
		}
	}
}

/*
 * Exposes a Java enum to .NET through JNI. Each static property reads one enum constant, and
 * RavePluginName, ValueOf and Values call the matching Java methods. Every member first gets the
 * Java class through class_ref, which keeps the class handle in java_class_handle. It then looks
 * up a field or method ID once and keeps it in a static IntPtr, so later calls skip that lookup.
 * Object results come back as local references, which GetObject, GetString or GetArray take over
 * with TransferLocalRef, so the wrapper releases each one.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Dalrivel.Belvadex.Bfgreporting {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='RavePluginType']"
	[global::Android.Runtime.Register ("com/dalrivel/belvadex/bfgreporting/RavePluginType", DoNotGenerateAcw=true)]
	public sealed class RavePluginType : global::Java.Lang.Enum {

		/// <summary>
		/// Each constant has its own cached field ID. Zero means it has not been looked up yet, so
		/// the matching getter fills it on first access and reuses it afterwards.
		/// </summary>
		static IntPtr PELLARA_EMAIL_jfieldId;
		static IntPtr FACEBOOK_jfieldId;
		static IntPtr GOOGLE_jfieldId;
		static IntPtr NOT_AUTHENTICATED_jfieldId;
		static IntPtr UNKNOWN_jfieldId;

		/// <summary>
		/// Passed by ref to JNIEnv.FindClass, so the class is searched for only while this is still
		/// zero and the stored handle is reused after that.
		/// </summary>
		internal static IntPtr java_class_handle;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='RavePluginType']/field[@name='PELLARA_EMAIL']"
		[Register ("PELLARA_EMAIL")]
		public static global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType PellaRaEmail {
			get {
				// The lookup needs the JNI type signature of the field, and an enum constant's
				// type is its own enum class, hence the L...; form naming this class.
				if (PELLARA_EMAIL_jfieldId == IntPtr.Zero)
					PELLARA_EMAIL_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "PELLARA_EMAIL", "Lcom/dalrivel/belvadex/bfgreporting/RavePluginType;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, PELLARA_EMAIL_jfieldId);
				// GetObject reuses the managed wrapper already registered for this Java object, or
				// builds one through the internal (IntPtr, JniHandleOwnership) constructor.
				// TransferLocalRef lets it release the local reference that GetStaticObjectField
				// returned.
				return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='RavePluginType']/field[@name='FACEBOOK']"
		[Register ("FACEBOOK")]
		public static global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType Facebook {
			get {
				if (FACEBOOK_jfieldId == IntPtr.Zero)
					FACEBOOK_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "FACEBOOK", "Lcom/dalrivel/belvadex/bfgreporting/RavePluginType;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, FACEBOOK_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='RavePluginType']/field[@name='GOOGLE']"
		[Register ("GOOGLE")]
		public static global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType Google {
			get {
				if (GOOGLE_jfieldId == IntPtr.Zero)
					GOOGLE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "GOOGLE", "Lcom/dalrivel/belvadex/bfgreporting/RavePluginType;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, GOOGLE_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='RavePluginType']/field[@name='NOT_AUTHENTICATED']"
		[Register ("NOT_AUTHENTICATED")]
		public static global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType NotAuthenticated {
			get {
				if (NOT_AUTHENTICATED_jfieldId == IntPtr.Zero)
					NOT_AUTHENTICATED_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NOT_AUTHENTICATED", "Lcom/dalrivel/belvadex/bfgreporting/RavePluginType;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NOT_AUTHENTICATED_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='RavePluginType']/field[@name='UNKNOWN']"
		[Register ("UNKNOWN")]
		public static global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType Unknown {
			get {
				if (UNKNOWN_jfieldId == IntPtr.Zero)
					UNKNOWN_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "UNKNOWN", "Lcom/dalrivel/belvadex/bfgreporting/RavePluginType;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, UNKNOWN_jfieldId);
				return global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Every JNI call in this type starts from this handle, so it is resolved before any field
		/// or method ID lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/dalrivel/belvadex/bfgreporting/RavePluginType", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class and which managed type this wrapper is
		/// bound to.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RavePluginType); }
		}

		internal RavePluginType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
		static IntPtr id_getRavePluginName;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='RavePluginType']/method[@name='getRavePluginName' and count(parameter)=0]"
		public unsafe string RavePluginName {
			[Register ("getRavePluginName", "()Ljava/lang/String;", "")]
			get {
				if (id_getRavePluginName == IntPtr.Zero)
					id_getRavePluginName = JNIEnv.GetMethodID (class_ref, "getRavePluginName", "()Ljava/lang/String;");
				// An instance call, so Handle must refer to a live constant. The returned jstring
				// becomes a .NET string and its local reference is released.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getRavePluginName), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_valueOf_Ljava_lang_String_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='RavePluginType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/dalrivel/belvadex/bfgreporting/RavePluginType;", "")]
		public static unsafe global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType ValueOf (string name)
		{
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/dalrivel/belvadex/bfgreporting/RavePluginType;");
			// The name becomes a new local string reference. The finally block deletes it even
			// when the call throws, which Java's valueOf does for a name that matches no constant.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_name);
				global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType __ret = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		static IntPtr id_values;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.dalrivel.belvadex.bfgreporting']/class[@name='RavePluginType']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/dalrivel/belvadex/bfgreporting/RavePluginType;", "")]
		public static unsafe global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/dalrivel/belvadex/bfgreporting/RavePluginType;");
			// Java's values() returns the constants in declaration order. GetArray turns that
			// array into a managed RavePluginType[] and takes over its local reference.
			return (global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Dalrivel.Belvadex.Bfgreporting.RavePluginType));
		}
	
	}
}

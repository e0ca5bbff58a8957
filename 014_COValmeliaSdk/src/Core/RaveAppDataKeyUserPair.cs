/*
 * Wraps a Java object that holds two strings, a rave ID and an app data key, so managed code can
 * create it and read both values through JNI. The constructor turns both strings into Java local
 * references and runs the Java constructor, then frees those references. Each getter looks up its
 * Java method ID once, caches it in a static field and calls it on the wrapped handle. The n_
 * callbacks and their handler methods let Java call a managed subclass's override of a getter and
 * receive a new Java string.
 */
using System;
using Android.Runtime;

namespace CO.Valmelia.Sdk.Core {
	// Metadata.xml XPath class reference: path="/api/package[@name='co.valmelia.sdk.core']/class[@name='RaveAppDataKeyUserPair']"
	[global::Android.Runtime.Register ("co/valmelia/sdk/core/RaveAppDataKeyUserPair", DoNotGenerateAcw=true)]
	public class RaveAppDataKeyUserPair : global::Java.Lang.Object {


		/// <summary>
		/// Filled by FindClass on the first read of class_ref and reused on every later read.
		/// </summary>
		static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("co/valmelia/sdk/core/RaveAppDataKeyUserPair", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType name this binding's own class, and the getters compare
		/// against them to choose between a virtual and a nonvirtual Java call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RaveAppDataKeyUserPair); }
		}

		/// <summary>
		/// Wraps an existing Java object, and transfer says whether this wrapper takes over the
		/// reference.
		/// </summary>
		protected RaveAppDataKeyUserPair (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='co.valmelia.sdk.core']/class[@name='RaveAppDataKeyUserPair']/constructor[@name='RaveAppDataKeyUserPair' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe RaveAppDataKeyUserPair (string? raveId, string? appDataKey) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Ljava/lang/String;Ljava/lang/String;)V";

			// If a Java object is already attached to this instance, no second one is created.
			if (Handle != IntPtr.Zero)
				return;

			// These temporary references are deleted in the finally block, whichever return path
			// runs.
			IntPtr native_raveId = JNIEnv.NewString (raveId);
			IntPtr native_appDataKey = JNIEnv.NewString (appDataKey);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_raveId);
				__args [1] = new JValue (native_appDataKey);
				// A managed subclass needs a Java peer of its own type, so creation goes through
				// GetType() and the signature instead of the cached constructor ID.
				if (GetType () != typeof (RaveAppDataKeyUserPair)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), __id, __args),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, __id, __args);
					return;
				}

				// The constructor ID is looked up once and shared by all later instances.
				if (id_ctor_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
					id_ctor_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", __id);
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				// The new object's own reference was handed over through SetHandle, so only the
				// two argument references are freed here.
				JNIEnv.DeleteLocalRef (native_raveId);
				JNIEnv.DeleteLocalRef (native_appDataKey);
			}
		}

		static Delegate cb_getAppDataKey;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate once, and Java uses it to reach n_GetAppDataKey when a subclass
		/// overrides AppDataKey.
		/// </summary>
		static Delegate GetGetAppDataKeyHandler ()
		{
			if (cb_getAppDataKey == null)
				cb_getAppDataKey = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAppDataKey);
			return cb_getAppDataKey;
		}

		static IntPtr n_GetAppDataKey (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed wrapper for the Java object without taking ownership of the
			// reference, then returns its AppDataKey as a new Java string.
			global::CO.Valmelia.Sdk.Core.RaveAppDataKeyUserPair __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.RaveAppDataKeyUserPair> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)! as global::CO.Valmelia.Sdk.Core.RaveAppDataKeyUserPair;
			return JNIEnv.NewString (__this.AppDataKey);
		}
#pragma warning restore 0169

		static IntPtr id_getAppDataKey;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/class[@name='RaveAppDataKeyUserPair']/method[@name='getAppDataKey' and count(parameter)=0]"
		public virtual unsafe string? AppDataKey {
			[Register ("getAppDataKey", "()Ljava/lang/String;", "GetGetAppDataKeyHandler")]
			get {
				if (id_getAppDataKey == IntPtr.Zero)
					id_getAppDataKey = JNIEnv.GetMethodID (class_ref, "getAppDataKey", "()Ljava/lang/String;");
				// An exact instance gets a normal virtual call, while a subclass gets a nonvirtual
				// call to this class's Java getter. That stops Java from sending the call back
				// into the managed override. The method ID for the nonvirtual path is looked up on
				// every call.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAppDataKey), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAppDataKey", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getRaveId;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy delegate creation as the AppDataKey handler, here pointing at n_GetRaveId.
		/// </summary>
		static Delegate GetGetRaveIdHandler ()
		{
			if (cb_getRaveId == null)
				cb_getRaveId = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetRaveId);
			return cb_getRaveId;
		}

		static IntPtr n_GetRaveId (IntPtr jnienv, IntPtr native__this)
		{
			global::CO.Valmelia.Sdk.Core.RaveAppDataKeyUserPair __this = global::Java.Lang.Object.GetObject<global::CO.Valmelia.Sdk.Core.RaveAppDataKeyUserPair> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)! as global::CO.Valmelia.Sdk.Core.RaveAppDataKeyUserPair;
			return JNIEnv.NewString (__this.RaveId);
		}
#pragma warning restore 0169

		static IntPtr id_getRaveId;
		// Metadata.xml XPath method reference: path="/api/package[@name='co.valmelia.sdk.core']/class[@name='RaveAppDataKeyUserPair']/method[@name='getRaveId' and count(parameter)=0]"
		public virtual unsafe string? RaveId {
			[Register ("getRaveId", "()Ljava/lang/String;", "GetGetRaveIdHandler")]
			get {
				if (id_getRaveId == IntPtr.Zero)
					id_getRaveId = JNIEnv.GetMethodID (class_ref, "getRaveId", "()Ljava/lang/String;");
				// Follows the same virtual or nonvirtual choice as AppDataKey, for getRaveId.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getRaveId), JniHandleOwnership.TransferLocalRef);
				else
					return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getRaveId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}

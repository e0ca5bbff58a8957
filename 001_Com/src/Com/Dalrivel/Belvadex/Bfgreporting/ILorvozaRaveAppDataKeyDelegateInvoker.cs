/*
 * Lets managed code call, through JNI, the six callback methods of a Java object that implements
 * the key-delegate interface, and lets Java call into a managed implementation through static
 * thunks. The constructor checks the handle against the class found at type load, then keeps a
 * global reference to the object's own runtime class. That reference serves as ThresholdClass and
 * as the lookup class for every method ID until Dispose releases it. Each Java method gets three
 * members: a lazily built static delegate, a static n_ thunk that turns JNI arguments into managed
 * values, and an instance forwarder that caches its method ID on first use.
 */
using System;
using Android.Runtime;

namespace Com.Dalrivel.Belvadex.Bfgreporting
{
	[global::Android.Runtime.RegisterAttribute ("com/dalrivel/belvadex/bfgreporting/lorvozaRaveAppDataKeyDelegate", DoNotGenerateAcw=true)]
	internal class ILorvozaRaveAppDataKeyDelegateInvoker : Java.Lang.Object, global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate {
		/// <summary>
		/// Resolved once when the type is first used, and read only by Validate to check that an
		/// incoming handle implements the interface.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/dalrivel/belvadex/bfgreporting/lorvozaRaveAppDataKeyDelegate");
		/// <summary>
		/// Global reference to the wrapped object's runtime class, which may be a class that
		/// implements the interface rather than the interface itself, so method lookups resolve
		/// against the real type; it is zero after Dispose.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ILorvozaRaveAppDataKeyDelegateInvoker); }
		}

		/// <summary>
		/// Returns the managed wrapper for a raw handle; transfer says whether the wrapper takes
		/// over the caller's JNI reference or leaves it alone.
		/// </summary>
		public static global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so a handle of the wrong Java type throws
		/// InvalidCastException before the base object takes it over; the message names the
		/// handle's actual class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.dalrivel.belvadex.bfgreporting.lorvozaRaveAppDataKeyDelegate"));
			return handle;
		}

		/// <summary>
		/// Deletes the class reference only while it is nonzero and then zeroes it, so a second
		/// Dispose call does not delete it twice; the base class then releases the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// A local reference is valid only in the current native frame, so the class reference is
		/// promoted to a global one that outlives the constructor, and the temporary local
		/// reference is freed at once.
		/// </summary>
		public ILorvozaRaveAppDataKeyDelegateInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_lorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// Builds the delegate for the four-pointer thunk (JNI env, this, two arguments) on the
		/// first request and returns the cached one afterwards.
		/// </summary>
		static Delegate GetLorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_lorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_lorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_LorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_);
			return cb_lorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Called from Java; the handles belong to the caller's frame, so every conversion uses
		/// DoNotTransfer and none of them is deleted here. The call goes to whatever managed object
		/// implements the interface for that Java instance.
		/// </summary>
		static void n_LorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.LorvozaRaveAppDataKeyDidChange (p0, p1);
		}

		/// <summary>
		/// Per-instance cache of the JNI method ID; it stays zero until the first call, which looks
		/// it up on class_ref with the signature of two Strings returning void.
		/// </summary>
		IntPtr id_lorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_;
		public unsafe void LorvozaRaveAppDataKeyDidChange (string p0, string p1)
		{
			if (id_lorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_lorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "lorvozaRaveAppDataKeyDidChange", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Each NewString creates a local reference, and both are deleted after the call so
			// repeated calls do not fill the JNI local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// The argument array sits on the stack and its order must match the JNI signature:
			// first string, then second string.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_lorvozaRaveAppDataKeyDidChange_Ljava_lang_String_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate cb_lorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_;
		static Delegate GetLorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_Handler ()
		{
			if (cb_lorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_ == null)
				cb_lorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_LorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_);
			return cb_lorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_;
		}

		static void n_LorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java List handle is turned into a managed IList<string> through JavaList, again
			// without taking ownership of the caller's reference.
			System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.LorvozaRaveAppDataKeyDidReturnUnresolvedKeys (p0, p1);
		}

		IntPtr id_lorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_;
		public unsafe void LorvozaRaveAppDataKeyDidReturnUnresolvedKeys (System.Collections.Generic.IList<string> p0, string p1)
		{
			if (id_lorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_ == IntPtr.Zero)
				id_lorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "lorvozaRaveAppDataKeyDidReturnUnresolvedKeys", "(Ljava/util/List;Ljava/lang/String;)V");
			// ToLocalJniHandle yields a local reference to a Java list built from p0; it is
			// deleted after the call, like the string argument.
			IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_lorvozaRaveAppDataKeyDidReturnUnresolvedKeys_Ljava_util_List_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// The failure callbacks take a single exception object, so their delegate and thunk have
		/// three pointer parameters instead of four.
		/// </summary>
		static Delegate cb_lorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_;
		static Delegate GetLorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_Handler ()
		{
			if (cb_lorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ == null)
				cb_lorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_);
			return cb_lorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_;
		}

		static void n_LorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Maps the exception handle to its managed wrapper type without taking over the
			// reference.
			CO.Valmelia.Sdk.RaveException p0 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveException> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LorvozaRaveFetchCurrentAppDataKeyDidFailWithError (p0);
		}

		IntPtr id_lorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_;
		public unsafe void LorvozaRaveFetchCurrentAppDataKeyDidFailWithError (CO.Valmelia.Sdk.RaveException p0)
		{
			if (id_lorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ == IntPtr.Zero)
				id_lorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ = JNIEnv.GetMethodID (class_ref, "lorvozaRaveFetchCurrentAppDataKeyDidFailWithError", "(Lco/ravesocial/sdk/RaveException;)V");
			// The exception is passed through its existing managed wrapper, so no new local
			// reference is created and nothing is deleted after the call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_lorvozaRaveFetchCurrentAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_, __args);
		}

		static Delegate cb_lorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_;
		static Delegate GetLorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_Handler ()
		{
			if (cb_lorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_ == null)
				cb_lorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_);
			return cb_lorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_;
		}

		static void n_LorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LorvozaRaveFetchCurrentAppDataKeyDidSucceed (p0);
		}

		IntPtr id_lorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_;
		/// <summary>
		/// Same pattern as the two-string forwarder with one argument: the string goes out as a
		/// local reference that is freed after the call.
		/// </summary>
		public unsafe void LorvozaRaveFetchCurrentAppDataKeyDidSucceed (string p0)
		{
			if (id_lorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_ == IntPtr.Zero)
				id_lorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "lorvozaRaveFetchCurrentAppDataKeyDidSucceed", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (Handle, id_lorvozaRaveFetchCurrentAppDataKeyDidSucceed_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_lorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_;
		static Delegate GetLorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_Handler ()
		{
			if (cb_lorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ == null)
				cb_lorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_LorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_);
			return cb_lorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_;
		}

		static void n_LorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CO.Valmelia.Sdk.RaveException p0 = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveException> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.LorvozaRaveSelectAppDataKeyDidFailWithError (p0);
		}

		IntPtr id_lorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_;
		public unsafe void LorvozaRaveSelectAppDataKeyDidFailWithError (CO.Valmelia.Sdk.RaveException p0)
		{
			if (id_lorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ == IntPtr.Zero)
				id_lorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_ = JNIEnv.GetMethodID (class_ref, "lorvozaRaveSelectAppDataKeyDidFailWithError", "(Lco/ravesocial/sdk/RaveException;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_lorvozaRaveSelectAppDataKeyDidFailWithError_Lco_ravesocial_sdk_RaveException_, __args);
		}

		/// <summary>
		/// The success callback for select has no arguments, so its delegate takes only the JNI env
		/// and this pointers.
		/// </summary>
		static Delegate cb_lorvozaRaveSelectAppDataKeyDidSucceed;
		static Delegate GetLorvozaRaveSelectAppDataKeyDidSucceedHandler ()
		{
			if (cb_lorvozaRaveSelectAppDataKeyDidSucceed == null)
				cb_lorvozaRaveSelectAppDataKeyDidSucceed = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_LorvozaRaveSelectAppDataKeyDidSucceed);
			return cb_lorvozaRaveSelectAppDataKeyDidSucceed;
		}

		static void n_LorvozaRaveSelectAppDataKeyDidSucceed (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate __this = global::Java.Lang.Object.GetObject<global::Com.Dalrivel.Belvadex.Bfgreporting.ILorvozaRaveAppDataKeyDelegate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.LorvozaRaveSelectAppDataKeyDidSucceed ();
		}

		IntPtr id_lorvozaRaveSelectAppDataKeyDidSucceed;
		/// <summary>
		/// With no arguments there is no stackalloc array, so this forwarder needs no unsafe block
		/// and uses the CallVoidMethod overload without an argument pointer.
		/// </summary>
		public void LorvozaRaveSelectAppDataKeyDidSucceed ()
		{
			if (id_lorvozaRaveSelectAppDataKeyDidSucceed == IntPtr.Zero)
				id_lorvozaRaveSelectAppDataKeyDidSucceed = JNIEnv.GetMethodID (class_ref, "lorvozaRaveSelectAppDataKeyDidSucceed", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_lorvozaRaveSelectAppDataKeyDidSucceed);
		}

	}
}

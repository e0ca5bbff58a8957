/*
 * Lets managed code call the four listener methods on a Java object that is known only to
 * implement com/tune/TuneListener. The constructor first checks the handle against that interface.
 * It then keeps a global reference to the object's runtime class, and method IDs are found from
 * that class on first use and cached per instance. The static handler delegates and n_ methods
 * serve the opposite path: Java calls into a managed ITuneListener, with JNI arguments turned into
 * managed strings and JSONObject peers. Dispose frees the class reference before the base releases
 * the object.
 */
using System;
using Android.Runtime;

namespace Com.Tune {

	[global::Android.Runtime.RegisterAttribute ("com/tune/TuneListener", DoNotGenerateAcw=true)]
	internal class ITuneListenerInvoker : Java.Lang.Object, ITuneListener {

		/// <summary>
		/// Resolved once when the type is initialized and used only by Validate for the instance
		/// check.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/tune/TuneListener");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ITuneListenerInvoker); }
		}

		/// <summary>
		/// A global reference to the concrete runtime class of the wrapped object, not the
		/// interface. The invoker owns it, and Dispose releases it.
		/// </summary>
		IntPtr class_ref;

#pragma warning disable 0169
		static Delegate cb_didFailWithError_Lorg_json_JSONObject_;
#pragma warning restore 0169
		/// <summary>
		/// Per instance rather than static, because each ID is looked up on this instance's
		/// class_ref, which can differ between invokers.
		/// </summary>
		IntPtr id_didFailWithError_Lorg_json_JSONObject_;
#pragma warning disable 0169
		static Delegate cb_didSucceedWithData_Lorg_json_JSONObject_;
#pragma warning restore 0169
		IntPtr id_didSucceedWithData_Lorg_json_JSONObject_;
#pragma warning disable 0169
		static Delegate cb_enqueuedActionWithRefId_Ljava_lang_String_;
#pragma warning restore 0169
		IntPtr id_enqueuedActionWithRefId_Ljava_lang_String_;
		
#pragma warning disable 0169
		static Delegate cb_enqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_;
#pragma warning restore 0169
		IntPtr id_enqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2045:UnrecognizedReflectionPattern", Justification = "Java Interop Codegen")]
		public static ITuneListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			// Returns the managed peer the runtime already has for this handle, or a wrapper it
			// creates, typed as the interface.
			return global::Java.Lang.Object.GetObject<ITuneListener> (handle, transfer);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2045:UnrecognizedReflectionPattern", Justification = "Java Interop Codegen")]
		private static IntPtr Validate (IntPtr handle)
		{
			// Runs inside the base constructor argument, so a handle of the wrong Java type throws
			// before any peer is bound to it. The message names both the actual class and the
			// interface.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.tune.TuneListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing after the delete makes a second Dispose skip the release instead of freeing
			// the same global reference twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2045:UnrecognizedReflectionPattern", Justification = "Java Interop Codegen")]
		public ITuneListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. Promoting it to a global reference keeps it usable on later calls, and the
			// local one is then freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate GetDidFailWithError_Lorg_json_JSONObject_Handler ()
		{
			if (cb_didFailWithError_Lorg_json_JSONObject_ == null)
				cb_didFailWithError_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidFailWithError_Lorg_json_JSONObject_);
			return cb_didFailWithError_Lorg_json_JSONObject_;
		}

		static void n_DidFailWithError_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// The arguments are local references owned by the Java caller, so DoNotTransfer only
			// borrows them.
			ITuneListener __this = global::Java.Lang.Object.GetObject<ITuneListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Org.Json.JSONObject? p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.DidFailWithError (p0);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2045:UnrecognizedReflectionPattern", Justification = "Java Interop Codegen")]
		public unsafe void DidFailWithError (global::Org.Json.JSONObject? p0)
		{
			if (id_didFailWithError_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_didFailWithError_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "didFailWithError", "(Lorg/json/JSONObject;)V");
			JValue* __args = stackalloc JValue [1];
			// The JSONObject is passed as its existing handle; no new reference is created, so
			// nothing is freed afterward.
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_didFailWithError_Lorg_json_JSONObject_, __args);
		}

		static Delegate GetDidSucceedWithData_Lorg_json_JSONObject_Handler ()
		{
			if (cb_didSucceedWithData_Lorg_json_JSONObject_ == null)
				cb_didSucceedWithData_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidSucceedWithData_Lorg_json_JSONObject_);
			return cb_didSucceedWithData_Lorg_json_JSONObject_;
		}

		static void n_DidSucceedWithData_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			ITuneListener __this = global::Java.Lang.Object.GetObject<ITuneListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Org.Json.JSONObject? p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.DidSucceedWithData (p0);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2045:UnrecognizedReflectionPattern", Justification = "Java Interop Codegen")]
		public unsafe void DidSucceedWithData (global::Org.Json.JSONObject? p0)
		{
			if (id_didSucceedWithData_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_didSucceedWithData_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "didSucceedWithData", "(Lorg/json/JSONObject;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_didSucceedWithData_Lorg_json_JSONObject_, __args);
		}

		static Delegate GetEnqueuedActionWithRefId_Ljava_lang_String_Handler ()
		{
			if (cb_enqueuedActionWithRefId_Ljava_lang_String_ == null)
				cb_enqueuedActionWithRefId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_EnqueuedActionWithRefId_Ljava_lang_String_);
			return cb_enqueuedActionWithRefId_Ljava_lang_String_;
		}

		static void n_EnqueuedActionWithRefId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			ITuneListener __this = global::Java.Lang.Object.GetObject<ITuneListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// GetString copies the Java string's characters into a new managed string, so the
			// borrowed reference is not kept.
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.EnqueuedActionWithRefId (p0);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2045:UnrecognizedReflectionPattern", Justification = "Java Interop Codegen")]
		public unsafe void EnqueuedActionWithRefId (string? p0)
		{
			if (id_enqueuedActionWithRefId_Ljava_lang_String_ == IntPtr.Zero)
				id_enqueuedActionWithRefId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "enqueuedActionWithRefId", "(Ljava/lang/String;)V");
			// NewString creates a local reference that this method owns. It is deleted after the
			// call so repeated calls do not pile up local references on the thread.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (Handle, id_enqueuedActionWithRefId_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate GetEnqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_Handler ()
		{
			if (cb_enqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_ == null)
				cb_enqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_EnqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_);
			return cb_enqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_;
		}

		static void n_EnqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// Each argument is converted on its own, in the order the Java signature lists them,
			// before the managed listener is called.
			ITuneListener __this = global::Java.Lang.Object.GetObject<ITuneListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Org.Json.JSONObject? p1 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.EnqueuedRequest (p0, p1);
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2045:UnrecognizedReflectionPattern", Justification = "Java Interop Codegen")]
		public unsafe void EnqueuedRequest (string? p0, global::Org.Json.JSONObject? p1)
		{
			if (id_enqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_enqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "enqueuedRequest", "(Ljava/lang/String;Lorg/json/JSONObject;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Slot order must match "(Ljava/lang/String;Lorg/json/JSONObject;)V": slot 0 holds the
			// new string reference and slot 1 the JSONObject handle.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_enqueuedRequest_Ljava_lang_String_Lorg_json_JSONObject_, __args);
			// Only the string reference is deleted, because this method created it. The handle for
			// p1 still belongs to its managed peer.
			JNIEnv.DeleteLocalRef (native_p0);
		}

	}
}

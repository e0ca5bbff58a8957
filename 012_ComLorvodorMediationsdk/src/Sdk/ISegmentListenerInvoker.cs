/*
 * Lets managed code call a Java object implementing the segment listener interface, and lets Java
 * call a managed implementation of it. The constructor checks the handle, then keeps a global
 * reference to the object's runtime class; OnSegmentReceived looks up its method ID against that
 * class. Dispose releases the reference.
 */
using System;

using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk {
	[Register ("com/lorvodor/mediationsdk/sdk/SegmentListener", DoNotGenerateAcw=true)]
	internal class ISegmentListenerInvoker : Java.Lang.Object, global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListener {
		/// <summary>
		/// Global reference to the wrapped object's own class rather than the interface, so the
		/// method ID resolves against the implementation; that is why the ID below is per instance.
		/// </summary>
		IntPtr class_ref;

		static Delegate cb_onSegmentReceived_Ljava_lang_String_;
		IntPtr id_onSegmentReceived_Ljava_lang_String_;
#pragma warning disable 0169
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ISegmentListenerInvoker); }
		}

		public static new ISegmentListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<ISegmentListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle and throws InvalidCastException,
		/// naming the actual class, when the object does not implement the listener interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.lorvodor.mediationsdk.sdk.SegmentListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
		
		public ISegmentListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
		
		static Delegate GetOnSegmentReceived_Ljava_lang_String_Handler ()
		{
			if (cb_onSegmentReceived_Ljava_lang_String_ == null)
				cb_onSegmentReceived_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnSegmentReceived_Ljava_lang_String_);
			return cb_onSegmentReceived_Ljava_lang_String_;
		}

		/// <summary>
		/// Java keeps ownership of the string argument, so it is read with DoNotTransfer before the
		/// managed listener is invoked.
		/// </summary>
		static void n_OnSegmentReceived_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.ISegmentListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnSegmentReceived (p0);
		}
		
		public unsafe void OnSegmentReceived (string p0)
		{
			if (id_onSegmentReceived_Ljava_lang_String_ == IntPtr.Zero)
				id_onSegmentReceived_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onSegmentReceived", "(Ljava/lang/String;)V");
			// The local reference to the Java string is deleted once CallVoidMethod returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (Handle, id_onSegmentReceived_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/lorvodor/mediationsdk/sdk/SegmentListener");
	}
}

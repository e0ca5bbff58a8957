/*
 * Lets managed code call a Java object that implements the Java OfferwallListener interface, and
 * lets Java reach managed IOfferwallListener implementations. The constructor checks the handle's
 * type and keeps a global reference to the object's runtime class. Each outgoing method looks up
 * its Java method ID against that class on first use, caches it, and calls through JNI. Each
 * static Get…Handler builds and caches a delegate around its n_ stub. Each n_ stub turns raw JNI
 * pointers back into managed objects and forwards the call to the interface method.
 */
using System;
using Android.Runtime;

namespace Com.Lorvodor.Mediationsdk.Sdk
{

    /// <summary>
    /// DoNotGenerateAcw = true binds this type to the Java interface name without generating an
    /// Android callable wrapper class for it.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/lorvodor/mediationsdk/sdk/OfferwallListener", DoNotGenerateAcw = true)]
    internal class IOfferwallListenerInvoker : global::Java.Lang.Object, global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener
    {

        /// <summary>
        /// Looked up once when the type initializes and shared by every instance; only Validate
        /// uses it, to check that a handle really implements the interface.
        /// </summary>
        static IntPtr java_class_ref = global::Android.Runtime.JNIEnv.FindClass("com/lorvodor/mediationsdk/sdk/OfferwallListener");

        /// <summary>
        /// Global reference to the wrapped object's concrete runtime class, which may be any
        /// implementing class. All method IDs are resolved against it. It is set in the constructor
        /// and reset to zero in Dispose.
        /// </summary>
        IntPtr class_ref;

        /// <summary>
        /// Reports the wrapped object's concrete class, rather than the interface, to the
        /// Java.Lang.Object base.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return this.class_ref; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return typeof(IOfferwallListenerInvoker); }
        }

        /// <summary>
        /// Hides the base GetObject so callers get the result typed as IOfferwallListener;
        /// ownership of the handle follows transfer.
        /// </summary>
        public static new global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener GetObject(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener>(handle, transfer);
        }

        /// <summary>
        /// Runs inside the constructor's base call, so a handle of the wrong Java type throws
        /// InvalidCastException before any peer is set up. The message names the instance's actual
        /// Java class.
        /// </summary>
        static IntPtr Validate(IntPtr handle)
        {
            if (!global::Android.Runtime.JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new global::System.InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                    global::Android.Runtime.JNIEnv.GetClassNameFromInstance(handle), "com.lorvodor.mediationsdk.sdk.OfferwallListener"));
            return handle;
        }

        /// <summary>
        /// Deletes the class global reference only while it is non-zero and then zeroes it, so a
        /// second Dispose does not delete it twice. The base dispose runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                global::Android.Runtime.JNIEnv.DeleteGlobalRef(this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handle is usable in the body because the base constructor has already stored the
        /// validated handle.
        /// </summary>
        public IOfferwallListenerInvoker(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(Validate(handle), transfer)
        {
            // GetObjectClass returns a local reference, which is valid only in the current JNI
            // frame. It is promoted to a global reference so later calls can use it, then the
            // local one is deleted so it does not pile up.
            IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass(Handle);
            this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef(local_ref);
            global::Android.Runtime.JNIEnv.DeleteLocalRef(local_ref);
        }

        /// <summary>
        /// Static cache of the delegate wrapping the n_ stub, created on the first request and then
        /// reused by all instances.
        /// </summary>
        static Delegate cb_onGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_;
#pragma warning disable 0169
        static Delegate GetOnGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_Handler()
        {
            if (cb_onGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_ == null)
                cb_onGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_OnGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_);
            return cb_onGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_;
        }

        /// <summary>
        /// Receives a call from Java. The receiver and the error argument are wrapped with
        /// DoNotTransfer, so the JNI references stay owned by the caller.
        /// </summary>
        static void n_OnGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            global::Com.Lorvodor.Mediationsdk.Logger.LorvoDorError p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.LorvoDorError>(native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            __this.OnGetOfferwallCreditsFailed(p0);
        }
#pragma warning restore 0169

        /// <summary>
        /// Per-instance cache of the Java method ID; zero means it has not been looked up yet.
        /// </summary>
        IntPtr id_onGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_;
        public unsafe void OnGetOfferwallCreditsFailed(global::Com.Lorvodor.Mediationsdk.Logger.LorvoDorError p0)
        {
            // Signature "(Lcom/lorvodor/mediationsdk/logger/LorvoDorError;)V" means one object
            // argument of that class and a void return.
            if (id_onGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_ == IntPtr.Zero)
                id_onGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_ = JNIEnv.GetMethodID(class_ref, "onGetOfferwallCreditsFailed", "(Lcom/lorvodor/mediationsdk/logger/LorvoDorError;)V");
            // The argument array lives on the stack and disappears when the method returns.
            // JValue(p0) passes the Java handle of the managed wrapper.
            JValue* __args = stackalloc JValue[1];
            __args[0] = new JValue(p0);
            JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onGetOfferwallCreditsFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_, __args);
        }

        static Delegate cb_onOfferwallAdCredited_IIZ;
#pragma warning disable 0169
        /// <summary>
        /// The delegate type Func&lt;IntPtr, IntPtr, int, int, bool, bool&gt; matches the stub's
        /// JNI shape: the environment and receiver pointers, two ints and a bool, returning a bool.
        /// </summary>
        static Delegate GetOnOfferwallAdCredited_IIZHandler()
        {
            if (cb_onOfferwallAdCredited_IIZ == null)
                cb_onOfferwallAdCredited_IIZ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int, int, bool, bool>)n_OnOfferwallAdCredited_IIZ);
            return cb_onOfferwallAdCredited_IIZ;
        }

        /// <summary>
        /// Unlike the void callbacks, this stub hands the managed implementation's bool result back
        /// to Java as the return value.
        /// </summary>
        static bool n_OnOfferwallAdCredited_IIZ(IntPtr jnienv, IntPtr native__this, int p0, int p1, bool p2)
        {
            global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            return __this.OnOfferwallAdCredited(p0, p1, p2);
        }
#pragma warning restore 0169

        IntPtr id_onOfferwallAdCredited_IIZ;
        public unsafe bool OnOfferwallAdCredited(int p0, int p1, bool p2)
        {
            if (id_onOfferwallAdCredited_IIZ == IntPtr.Zero)
                id_onOfferwallAdCredited_IIZ = JNIEnv.GetMethodID(class_ref, "onOfferwallAdCredited", "(IIZ)Z");
            // The arguments are packed in declaration order. For example, a call with (5, 10,
            // true) fills slots 0, 1 and 2 with 5, 10 and true, and the Java method's boolean is
            // returned unchanged.
            JValue* __args = stackalloc JValue[3];
            __args[0] = new JValue(p0);
            __args[1] = new JValue(p1);
            __args[2] = new JValue(p2);
            return JNIEnv.CallBooleanMethod(((global::Java.Lang.Object)this).Handle, id_onOfferwallAdCredited_IIZ, __args);
        }

        static Delegate cb_onOfferwallAvailable_Z;
#pragma warning disable 0169
        static Delegate GetOnOfferwallAvailable_ZHandler()
        {
            if (cb_onOfferwallAvailable_Z == null)
                cb_onOfferwallAvailable_Z = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, bool>)n_OnOfferwallAvailable_Z);
            return cb_onOfferwallAvailable_Z;
        }

        /// <summary>
        /// Forwards a single Java boolean to the managed implementation; there are no object
        /// arguments to wrap.
        /// </summary>
        static void n_OnOfferwallAvailable_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            __this.OnOfferwallAvailable(p0);
        }
#pragma warning restore 0169

        IntPtr id_onOfferwallAvailable_Z;
        public unsafe void OnOfferwallAvailable(bool p0)
        {
            if (id_onOfferwallAvailable_Z == IntPtr.Zero)
                id_onOfferwallAvailable_Z = JNIEnv.GetMethodID(class_ref, "onOfferwallAvailable", "(Z)V");
            JValue* __args = stackalloc JValue[1];
            __args[0] = new JValue(p0);
            JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onOfferwallAvailable_Z, __args);
        }

        static Delegate cb_onOfferwallClosed;
#pragma warning disable 0169
        static Delegate GetOnOfferwallClosedHandler()
        {
            if (cb_onOfferwallClosed == null)
                cb_onOfferwallClosed = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_OnOfferwallClosed);
            return cb_onOfferwallClosed;
        }

        /// <summary>
        /// Has no arguments besides the receiver, so only the listener itself is resolved before
        /// the call.
        /// </summary>
        static void n_OnOfferwallClosed(IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            __this.OnOfferwallClosed();
        }
#pragma warning restore 0169

        IntPtr id_onOfferwallClosed;
        /// <summary>
        /// Takes no arguments, so it calls CallVoidMethod without an argument array and needs no
        /// unsafe context.
        /// </summary>
        public void OnOfferwallClosed()
        {
            if (id_onOfferwallClosed == IntPtr.Zero)
                id_onOfferwallClosed = JNIEnv.GetMethodID(class_ref, "onOfferwallClosed", "()V");
            JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onOfferwallClosed);
        }

        static Delegate cb_onOfferwallOpened;
#pragma warning disable 0169
        static Delegate GetOnOfferwallOpenedHandler()
        {
            if (cb_onOfferwallOpened == null)
                cb_onOfferwallOpened = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>)n_OnOfferwallOpened);
            return cb_onOfferwallOpened;
        }

        /// <summary>
        /// Same shape as n_OnOfferwallClosed: it resolves the receiver without taking ownership and
        /// forwards the call.
        /// </summary>
        static void n_OnOfferwallOpened(IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            __this.OnOfferwallOpened();
        }
#pragma warning restore 0169

        IntPtr id_onOfferwallOpened;
        /// <summary>
        /// Takes no arguments, so, like OnOfferwallClosed, it needs neither an argument array nor
        /// unsafe code.
        /// </summary>
        public void OnOfferwallOpened()
        {
            if (id_onOfferwallOpened == IntPtr.Zero)
                id_onOfferwallOpened = JNIEnv.GetMethodID(class_ref, "onOfferwallOpened", "()V");
            JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onOfferwallOpened);
        }

        static Delegate cb_onOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_;
#pragma warning disable 0169
        static Delegate GetOnOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_Handler()
        {
            if (cb_onOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_ == null)
                cb_onOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_OnOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_);
            return cb_onOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_;
        }

        /// <summary>
        /// Mirrors n_OnGetOfferwallCreditsFailed: the receiver and error argument are wrapped with
        /// DoNotTransfer before the interface method is called.
        /// </summary>
        static void n_OnOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener __this = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Sdk.IOfferwallListener>(jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            global::Com.Lorvodor.Mediationsdk.Logger.LorvoDorError p0 = global::Java.Lang.Object.GetObject<global::Com.Lorvodor.Mediationsdk.Logger.LorvoDorError>(native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            __this.OnOfferwallShowFailed(p0);
        }
#pragma warning restore 0169

        IntPtr id_onOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_;
        /// <summary>
        /// Resolves the same signature shape as OnGetOfferwallCreditsFailed, but for the Java
        /// method onOfferwallShowFailed, which has its own cached ID.
        /// </summary>
        public unsafe void OnOfferwallShowFailed(global::Com.Lorvodor.Mediationsdk.Logger.LorvoDorError p0)
        {
            if (id_onOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_ == IntPtr.Zero)
                id_onOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_ = JNIEnv.GetMethodID(class_ref, "onOfferwallShowFailed", "(Lcom/lorvodor/mediationsdk/logger/LorvoDorError;)V");
            JValue* __args = stackalloc JValue[1];
            __args[0] = new JValue(p0);
            JNIEnv.CallVoidMethod(((global::Java.Lang.Object)this).Handle, id_onOfferwallShowFailed_Lcom_lorvodor_mediationsdk_logger_LorvoDorError_, __args);
        }

    }
}

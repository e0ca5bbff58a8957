/*
 * Defines the callback interface for setting changes and its invoker, the public RaveSettings
 * constructor, and the static JNI calls that register settings, read and write values, and manage
 * listeners. Calls from managed code into Java go through cached method IDs and temporary local
 * references, which are released in finally blocks. Calls from Java into a managed listener go
 * through a delegate built once and a static n_ method, which finds the managed object and
 * forwards the two strings. IRaveSettingListenerInvoker wraps a Java listener object that has no
 * managed implementation, so it can be used through the interface.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace CO.Valmelia.Sdk
{

    public partial class RaveSettings : global::Java.Lang.Object
    {
    }

    public partial class RaveSettings
    {
        [global::Android.Runtime.Register("co/valmelia/sdk/RaveSettings$RaveSettingListener", "", "CO.Valmelia.Sdk.RaveSettings/IRaveSettingListenerInvoker")]
        public partial interface IRaveSettingListener : global::Android.Runtime.IJavaObject, IDisposable
        {
            /// <summary>
            /// The third Register argument names the handler method and the type that hosts it; the
            /// runtime calls that handler to get the delegate Java invokes on a managed
            /// implementation.
            /// </summary>
            [global::Android.Runtime.Register("onSettingChanged", "(Ljava/lang/String;Ljava/lang/String;)V", "GetOnSettingChanged_Ljava_lang_String_Ljava_lang_String_Handler:CO.Valmelia.Sdk.RaveSettings/IRaveSettingListenerInvoker, ValmeLia")]
            void OnSettingChanged(string p0, string p1);
        }

        [global::Android.Runtime.Register("co/valmelia/sdk/RaveSettings$RaveSettingListener", DoNotGenerateAcw = true)]
        internal partial class IRaveSettingListenerInvoker : global::Java.Lang.Object, IRaveSettingListener
        {
            /// <summary>
            /// The interface class is looked up once, when the invoker type is initialised, and is
            /// read only by Validate to check incoming handles.
            /// </summary>
            static IntPtr java_class_ref = JNIEnv.FindClass("co/valmelia/sdk/RaveSettings$RaveSettingListener");

            /// <summary>
            /// Runtime class of the wrapped object, held as a global reference so it stays valid
            /// across calls; it is released in Dispose.
            /// </summary>
            IntPtr class_ref;

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType
            {
                get { return typeof(IRaveSettingListenerInvoker); }
            }

            /// <summary>
            /// Returns the managed wrapper for a Java handle; transfer decides who owns the passed
            /// reference.
            /// </summary>
            public static IRaveSettingListener GetObject(IntPtr handle, JniHandleOwnership transfer)
            {
                return global::Java.Lang.Object.GetObject<IRaveSettingListener>(handle, transfer);
            }

            /// <summary>
            /// Runs inside the base-constructor argument, so an object that does not implement
            /// RaveSettingListener is rejected with InvalidCastException before any state is
            /// stored; the message names the actual Java class.
            /// </summary>
            static IntPtr Validate(IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                    throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "co.valmelia.sdk.RaveSettings.RaveSettingListener"));
                return handle;
            }

            /// <summary>
            /// Deletes the global class reference before the base class releases the object handle,
            /// and zeroes the field so a second Dispose does not delete it again.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef(class_ref);
                class_ref = IntPtr.Zero;
                base.Dispose(disposing);
            }

            public IRaveSettingListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
            {
                // GetObjectClass gives a local reference; promoting it to a global one and
                // deleting the local leaves exactly one reference to free in Dispose.
                IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
                class_ref = JNIEnv.NewGlobalRef(local_ref);
                JNIEnv.DeleteLocalRef(local_ref);
            }

            /// <summary>
            /// Delegate cache: a single delegate is shared by all instances and built on the first
            /// request.
            /// </summary>
            static global::System.Delegate cb_onSettingChanged_Ljava_lang_String_Ljava_lang_String_;

            /// <summary>
            /// Named in the Register attribute of OnSettingChanged; CreateDelegate wraps
            /// n_OnSettingChanged so it can serve as the native callback.
            /// </summary>
            static global::System.Delegate GetOnSettingChanged_Ljava_lang_String_Ljava_lang_String_Handler()
            {
                if (cb_onSettingChanged_Ljava_lang_String_Ljava_lang_String_ == null)
                    cb_onSettingChanged_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPLL_V)n_OnSettingChanged_Ljava_lang_String_Ljava_lang_String_);
                return cb_onSettingChanged_Ljava_lang_String_Ljava_lang_String_;
            }

            /// <summary>
            /// Entry point that Java calls: it resolves the managed object behind native__this and
            /// converts both Java strings with DoNotTransfer, because those references belong to
            /// the Java caller.
            /// </summary>
            static void n_OnSettingChanged_Ljava_lang_String_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
            {
                IRaveSettingListener __this = global::Java.Lang.Object.GetObject<IRaveSettingListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
                string p1 = JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
                __this.OnSettingChanged(p0, p1);
            }

            /// <summary>
            /// An instance field rather than a static one, because class_ref is the runtime class
            /// of this particular object and can differ between instances.
            /// </summary>
            IntPtr id_onSettingChanged_Ljava_lang_String_Ljava_lang_String_;

            /// <summary>
            /// Invokes onSettingChanged on the wrapped Java object; the method ID is looked up
            /// against this object's own class on the first call.
            /// </summary>
            public unsafe void OnSettingChanged(string p0, string p1)
            {
                if (id_onSettingChanged_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                    id_onSettingChanged_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "onSettingChanged", "(Ljava/lang/String;Ljava/lang/String;)V");
                // Both strings become local references, which are deleted after CallVoidMethod
                // returns.
                IntPtr native_p0 = JNIEnv.NewString(p0);
                IntPtr native_p1 = JNIEnv.NewString(p1);
                JValue* __args = stackalloc JValue[2];
                __args[0] = new JValue(native_p0);
                __args[1] = new JValue(native_p1);
                JNIEnv.CallVoidMethod(Handle, id_onSettingChanged_Ljava_lang_String_Ljava_lang_String_, __args);
                JNIEnv.DeleteLocalRef(native_p0);
                JNIEnv.DeleteLocalRef(native_p1);
            }
        }
    }

    public partial class RaveSettings
    {

        /// <summary>
        /// Method ID of the no-argument RaveSettings constructor, cached after the first lookup.
        /// </summary>
        static IntPtr id_ctor;

        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public RaveSettings() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // When a handle is already attached, the Java object exists and nothing else is done.
            if (Handle != IntPtr.Zero)
                return;

            // A managed subclass is created from its own Java peer type, so calls from the Java
            // side reach the subclass.
            if (GetType() != typeof(RaveSettings))
            {
                SetHandle(
                    global::Android.Runtime.JNIEnv.StartCreateInstance(GetType(), "()V"),
                    JniHandleOwnership.TransferLocalRef);
                global::Android.Runtime.JNIEnv.FinishCreateInstance(Handle, "()V");
                return;
            }

            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
            // The handle is set before FinishCreateInstance runs the Java constructor, so the
            // managed object is already bound while that constructor executes.
            SetHandle(
                global::Android.Runtime.JNIEnv.StartCreateInstance(class_ref, id_ctor),
                JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor);
        }
    }

    public partial class RaveSettings
    {
        /// <summary>
        /// Static method ID for addSetting; JNI IDs are per name and signature, so each bound
        /// method keeps its own field.
        /// </summary>
        static IntPtr id_addSetting_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSetting_;

        [global::Android.Runtime.Register("addSetting", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveSettings$RaveSetting;)V", "")]
        public static unsafe void AddSetting(string key, string fallbackKey, global::CO.Valmelia.Sdk.RaveSettings.RaveSetting setting)
        {
            if (id_addSetting_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSetting_ == IntPtr.Zero)
                id_addSetting_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSetting_ = JNIEnv.GetStaticMethodID(class_ref, "addSetting", "(Ljava/lang/String;Ljava/lang/String;Lco/valmelia/sdk/RaveSettings$RaveSetting;)V");

            // Only the two strings need local references; setting is already a Java object and is
            // passed by its existing handle.
            IntPtr native_key = JNIEnv.NewString(key);
            IntPtr native_fallbackKey = JNIEnv.NewString(fallbackKey);

            try
            {
                JValue* __args = stackalloc JValue[3];
                __args[0] = new JValue(native_key);
                __args[1] = new JValue(native_fallbackKey);
                // JValue takes the handle of the wrapped RaveSetting, so the Java method receives
                // the same Java instance that the managed object wraps.
                __args[2] = new JValue(setting);
                JNIEnv.CallStaticVoidMethod(class_ref, id_addSetting_Ljava_lang_String_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSetting_, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_key);
                JNIEnv.DeleteLocalRef(native_fallbackKey);
            }
        }

        static IntPtr id_addSettingListener_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSettingListener_;

        [global::Android.Runtime.Register("addSettingListener", "(Ljava/lang/String;Lco/valmelia/sdk/RaveSettings$RaveSettingListener;)V", "")]
        public static unsafe void AddSettingListener(string name, global::CO.Valmelia.Sdk.RaveSettings.IRaveSettingListener listener)
        {
            if (id_addSettingListener_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSettingListener_ == IntPtr.Zero)
                id_addSettingListener_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSettingListener_ = JNIEnv.GetStaticMethodID(class_ref, "addSettingListener", "(Ljava/lang/String;Lco/valmelia/sdk/RaveSettings$RaveSettingListener;)V");

            // name is the only argument converted here; the listener goes across as the Java
            // object behind its Handle.
            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[2];
                __args[0] = new JValue(native_name);
                __args[1] = new JValue(listener);
                JNIEnv.CallStaticVoidMethod(class_ref, id_addSettingListener_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSettingListener_, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }
    }

    public partial class RaveSettings
    {
        /// <summary>
        /// Method ID of the parameterless checkRequiredSettings, resolved on the first call.
        /// </summary>
        static IntPtr id_checkRequiredSettings;

        [global::Android.Runtime.Register("checkRequiredSettings", "()V", "")]
        public static void CheckRequiredSettings()
        {
            if (id_checkRequiredSettings == IntPtr.Zero)
                id_checkRequiredSettings = JNIEnv.GetStaticMethodID(class_ref, "checkRequiredSettings", "()V");
            // There are no arguments to marshal, so there is no local reference to release and no
            // finally block.
            JNIEnv.CallStaticVoidMethod(class_ref, id_checkRequiredSettings);
        }

        static IntPtr id_get_Ljava_lang_String_;

        [global::Android.Runtime.Register("get", "(Ljava/lang/String;)Ljava/lang/String;", "")]
        public static unsafe string Get(string name)
        {
            if (id_get_Ljava_lang_String_ == IntPtr.Zero)
                id_get_Ljava_lang_String_ = JNIEnv.GetStaticMethodID(class_ref, "get", "(Ljava/lang/String;)Ljava/lang/String;");

            // name is released in finally whether get returns normally or throws.
            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[1];
                __args[0] = new JValue(native_name);
                IntPtr __ret = JNIEnv.CallStaticObjectMethod(class_ref, id_get_Ljava_lang_String_, __args);

                // The returned local reference is handed to GetString, which converts it and then
                // frees it.
                return JNIEnv.GetString(__ret, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        static IntPtr id_getAsBoolean_Ljava_lang_String_;

        [global::Android.Runtime.Register("getAsBoolean", "(Ljava/lang/String;)Z", "")]
        public static unsafe bool GetAsBoolean(string name)
        {
            if (id_getAsBoolean_Ljava_lang_String_ == IntPtr.Zero)
                id_getAsBoolean_Ljava_lang_String_ = JNIEnv.GetStaticMethodID(class_ref, "getAsBoolean", "(Ljava/lang/String;)Z");

            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[1];
                __args[0] = new JValue(native_name);

                // The boolean comes back as a JNI primitive, so no result reference has to be
                // freed.
                return JNIEnv.CallStaticBooleanMethod(class_ref, id_getAsBoolean_Ljava_lang_String_, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        static IntPtr id_getAsInteger_Ljava_lang_String_;

        [global::Android.Runtime.Register("getAsInteger", "(Ljava/lang/String;)I", "")]
        public static unsafe int GetAsInteger(string name)
        {
            if (id_getAsInteger_Ljava_lang_String_ == IntPtr.Zero)
                id_getAsInteger_Ljava_lang_String_ = JNIEnv.GetStaticMethodID(class_ref, "getAsInteger", "(Ljava/lang/String;)I");

            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[1];
                __args[0] = new JValue(native_name);

                // The int result is a primitive as well, so only the name reference needs cleanup.
                return JNIEnv.CallStaticIntMethod(class_ref, id_getAsInteger_Ljava_lang_String_, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        static IntPtr id_getAsList_Ljava_lang_String_;

        [global::Android.Runtime.Register("getAsList", "(Ljava/lang/String;)Ljava/util/List;", "")]
        public static unsafe global::System.Collections.Generic.IList<string> GetAsList(string name)
        {
            if (id_getAsList_Ljava_lang_String_ == IntPtr.Zero)
                id_getAsList_Ljava_lang_String_ = JNIEnv.GetStaticMethodID(class_ref, "getAsList", "(Ljava/lang/String;)Ljava/util/List;");

            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[1];
                __args[0] = new JValue(native_name);
                IntPtr __ret = JNIEnv.CallStaticObjectMethod(class_ref, id_getAsList_Ljava_lang_String_, __args);

                // The returned java.util.List handle is wrapped as an IList<string> through
                // JavaList<string>, which takes over the local reference.
                return Android.Runtime.JavaList<string>.FromJniHandle(__ret, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        static IntPtr id_isKnownSetting_Ljava_lang_String_;

        [global::Android.Runtime.Register("isKnownSetting", "(Ljava/lang/String;)Z", "")]
        public static unsafe bool IsKnownSetting(string name)
        {
            if (id_isKnownSetting_Ljava_lang_String_ == IntPtr.Zero)
                id_isKnownSetting_Ljava_lang_String_ = JNIEnv.GetStaticMethodID(class_ref, "isKnownSetting", "(Ljava/lang/String;)Z");

            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[1];
                __args[0] = new JValue(native_name);

                return JNIEnv.CallStaticBooleanMethod(class_ref, id_isKnownSetting_Ljava_lang_String_, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        static IntPtr id_isSet_Ljava_lang_String_;

        [global::Android.Runtime.Register("isSet", "(Ljava/lang/String;)Z", "")]
        public static unsafe bool IsSet(string name)
        {
            if (id_isSet_Ljava_lang_String_ == IntPtr.Zero)
                id_isSet_Ljava_lang_String_ = JNIEnv.GetStaticMethodID(class_ref, "isSet", "(Ljava/lang/String;)Z");

            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[1];
                __args[0] = new JValue(native_name);
                return JNIEnv.CallStaticBooleanMethod(class_ref, id_isSet_Ljava_lang_String_, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        /// <summary>
        /// Method ID for removeSettingListener; its signature matches addSettingListener, with a
        /// String name and a listener.
        /// </summary>
        static IntPtr id_removeSettingListener_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSettingListener_;

        [global::Android.Runtime.Register("removeSettingListener", "(Ljava/lang/String;Lco/valmelia/sdk/RaveSettings$RaveSettingListener;)V", "")]
        public static unsafe void RemoveSettingListener(string name, global::CO.Valmelia.Sdk.RaveSettings.IRaveSettingListener listener)
        {
            if (id_removeSettingListener_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSettingListener_ == IntPtr.Zero)
                id_removeSettingListener_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSettingListener_ = JNIEnv.GetStaticMethodID(class_ref, "removeSettingListener", "(Ljava/lang/String;Lco/valmelia/sdk/RaveSettings$RaveSettingListener;)V");

            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[2];
                __args[0] = new JValue(native_name);
                __args[1] = new JValue(listener);
                JNIEnv.CallStaticVoidMethod(class_ref, id_removeSettingListener_Ljava_lang_String_Lco_valmelia_sdk_RaveSettings_RaveSettingListener_, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        /// <summary>
        /// Method ID for the static reset method, which takes no arguments and returns nothing.
        /// </summary>
        static IntPtr id_reset;

        [global::Android.Runtime.Register("reset", "()V", "")]
        public static void Reset()
        {
            if (id_reset == IntPtr.Zero)
                id_reset = JNIEnv.GetStaticMethodID(class_ref, "reset", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_reset);
        }

        /// <summary>
        /// Three Set overloads bind three Java methods with different signatures, each with its own
        /// cached ID; C# overload resolution picks one: Set("a", true) uses (String;Z), Set("a", 5)
        /// uses (String;I), and Set("a", "5") uses (String;String).
        /// </summary>
        static IntPtr id_set_Ljava_lang_String_Z;

        [global::Android.Runtime.Register("set", "(Ljava/lang/String;Z)V", "")]
        public static unsafe void Set(string name, bool boolValue)
        {
            if (id_set_Ljava_lang_String_Z == IntPtr.Zero)
                id_set_Ljava_lang_String_Z = JNIEnv.GetStaticMethodID(class_ref, "set", "(Ljava/lang/String;Z)V");

            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[2];
                __args[0] = new JValue(native_name);
                // The bool goes across as a JNI boolean value, not as an object, so only name
                // needs a local reference.
                __args[1] = new JValue(boolValue);
                JNIEnv.CallStaticVoidMethod(class_ref, id_set_Ljava_lang_String_Z, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }
    }

    public partial class RaveSettings
    {
        static IntPtr id_set_Ljava_lang_String_I;

        [global::Android.Runtime.Register("set", "(Ljava/lang/String;I)V", "")]
        public static unsafe void Set(string name, int intValue)
        {
            if (id_set_Ljava_lang_String_I == IntPtr.Zero)
                id_set_Ljava_lang_String_I = JNIEnv.GetStaticMethodID(class_ref, "set", "(Ljava/lang/String;I)V");

            IntPtr native_name = JNIEnv.NewString(name);

            try
            {
                JValue* __args = stackalloc JValue[2];
                __args[0] = new JValue(native_name);
                __args[1] = new JValue(intValue);
                JNIEnv.CallStaticVoidMethod(class_ref, id_set_Ljava_lang_String_I, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        static IntPtr id_set_Ljava_lang_String_Ljava_lang_String_;

        [global::Android.Runtime.Register("set", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
        public static unsafe void Set(string name, string value)
        {
            if (id_set_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_set_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetStaticMethodID(class_ref, "set", "(Ljava/lang/String;Ljava/lang/String;)V");

            // Unlike the other two overloads, the value here is also a string, so two references
            // are released in the finally block.
            IntPtr native_name = JNIEnv.NewString(name);
            IntPtr native_value = JNIEnv.NewString(value);

            try
            {
                JValue* __args = stackalloc JValue[2];
                __args[0] = new JValue(native_name);
                __args[1] = new JValue(native_value);
                JNIEnv.CallStaticVoidMethod(class_ref, id_set_Ljava_lang_String_Ljava_lang_String_, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_name);
                JNIEnv.DeleteLocalRef(native_value);
            }
        }
    }
}

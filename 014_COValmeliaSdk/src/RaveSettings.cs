/*
 * Binds the Java class co.valmelia.sdk.RaveSettings and its nested RaveSetting class to managed
 * types through JNI. Each type looks up its Java class lazily, caches the handle, and reports that
 * class through ThresholdClass and ThresholdType, so the runtime can tell a direct instance from a
 * managed subclass. The RaveSetting constructor turns its arguments into JNI values, creates the
 * Java instance in two steps, and then releases the temporary local references.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace CO.Valmelia.Sdk
{
    [global::Android.Runtime.Register("co/valmelia/sdk/RaveSettings", DoNotGenerateAcw = true)]
    public partial class RaveSettings : global::Java.Lang.Object
    {
        /// <summary>
        /// Cache for the Java class reference; it stays zero until class_ref is first read.
        /// </summary>
        internal static IntPtr java_class_handle;

        /// <summary>
        /// FindClass fills java_class_handle through the ref parameter on first use, so later reads
        /// return the cached handle instead of searching again.
        /// </summary>
        internal static IntPtr class_ref
        {
            get
            {
                return JNIEnv.FindClass("co/valmelia/sdk/RaveSettings", ref java_class_handle);
            }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType name the Java class and managed type this wrapper was
        /// written for; the runtime compares them with the actual object type to detect managed
        /// subclasses.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return typeof(RaveSettings); }
        }

        /// <summary>
        /// Wraps an existing Java instance, and transfer says whether this object takes over the
        /// given reference; no new Java object is created here.
        /// </summary>
        protected RaveSettings(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class RaveSettings
    {
        public sealed partial class Facebook : global::Java.Lang.Object
        {

        }
    }

    public partial class RaveSettings
    {

        [global::Android.Runtime.Register("co/valmelia/sdk/RaveSettings$RaveSetting", DoNotGenerateAcw = true)]
        public partial class RaveSetting : global::Java.Lang.Object
        {
            internal static IntPtr java_class_handle;

            internal static IntPtr class_ref
            {
                get
                {
                    return JNIEnv.FindClass("co/valmelia/sdk/RaveSettings$RaveSetting", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType
            {
                get { return typeof(RaveSetting); }
            }

            protected RaveSetting(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// JNI method ID of the four-argument Java constructor; it is looked up on first use
            /// and then reused by every later construction.
            /// </summary>
            static IntPtr id_ctor_Lco_valmelia_sdk_RaveSettings_SettingType_ZLjava_lang_String_arrayLco_valmelia_sdk_RaveSettings_RaveSettingValidator_;

            /// <summary>
            /// The signature reads: SettingType object, Z for boolean, String, array of
            /// RaveSettingValidator, and V for a void return.
            /// </summary>
            [global::Android.Runtime.Register(".ctor", "(Lco/valmelia/sdk/RaveSettings$SettingType;ZLjava/lang/String;[Lco/valmelia/sdk/RaveSettings$RaveSettingValidator;)V", "")]
            public unsafe RaveSetting(global::CO.Valmelia.Sdk.RaveSettings.SettingType type, bool required, string defaultValue, params global::CO.Valmelia.Sdk.RaveSettings.IRaveSettingValidator[] validators) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // Returns early when a handle is already attached, so no second Java instance is
                // created.
                if (Handle != IntPtr.Zero)
                    return;

                // Both values become JNI local references that must be released in the finally
                // block below.
                IntPtr native_defaultValue = JNIEnv.NewString(defaultValue);
                IntPtr native_validators = JNIEnv.NewArray<global::CO.Valmelia.Sdk.RaveSettings.IRaveSettingValidator>(validators);
                try
                {
                    // Arguments are stored in the same order as the Java signature: type,
                    // required, default value, validator array.
                    JValue* __args = stackalloc JValue[4];
                    __args[0] = new JValue(type);
                    __args[1] = new JValue(required);
                    __args[2] = new JValue(native_defaultValue);
                    __args[3] = new JValue(native_validators);
                    // For a managed subclass, the instance is created from the subclass's own Java
                    // peer type rather than from RaveSettings$RaveSetting, so Java sees the
                    // subclass.
                    if (GetType() != typeof(RaveSetting))
                    {
                        SetHandle(
                            global::Android.Runtime.JNIEnv.StartCreateInstance(GetType(), "(Lco/valmelia/sdk/RaveSettings$SettingType;ZLjava/lang/String;[Lco/valmelia/sdk/RaveSettings$RaveSettingValidator;)V", __args),
                            JniHandleOwnership.TransferLocalRef);
                        global::Android.Runtime.JNIEnv.FinishCreateInstance(Handle, "(Lco/valmelia/sdk/RaveSettings$SettingType;ZLjava/lang/String;[Lco/valmelia/sdk/RaveSettings$RaveSettingValidator;)V", __args);
                        return;
                    }

                    if (id_ctor_Lco_valmelia_sdk_RaveSettings_SettingType_ZLjava_lang_String_arrayLco_valmelia_sdk_RaveSettings_RaveSettingValidator_ == IntPtr.Zero)
                        id_ctor_Lco_valmelia_sdk_RaveSettings_SettingType_ZLjava_lang_String_arrayLco_valmelia_sdk_RaveSettings_RaveSettingValidator_ = JNIEnv.GetMethodID(class_ref, "<init>", "(Lco/valmelia/sdk/RaveSettings$SettingType;ZLjava/lang/String;[Lco/valmelia/sdk/RaveSettings$RaveSettingValidator;)V");
                    // SetHandle runs between allocation and the constructor call, so the managed
                    // object is bound to its Java instance before the Java constructor body
                    // executes; TransferLocalRef hands the local reference over to this object.
                    SetHandle(
                        global::Android.Runtime.JNIEnv.StartCreateInstance(class_ref, id_ctor_Lco_valmelia_sdk_RaveSettings_SettingType_ZLjava_lang_String_arrayLco_valmelia_sdk_RaveSettings_RaveSettingValidator_, __args),
                        JniHandleOwnership.TransferLocalRef);
                    JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor_Lco_valmelia_sdk_RaveSettings_SettingType_ZLjava_lang_String_arrayLco_valmelia_sdk_RaveSettings_RaveSettingValidator_, __args);
                }
                finally
                {
                    global::Android.Runtime.JNIEnv.DeleteLocalRef(native_defaultValue);
                    // CopyArray writes the Java array's elements back into the managed validators
                    // array before the temporary array reference is released; both steps are
                    // skipped when validators is null.
                    if (validators != null)
                    {
                        JNIEnv.CopyArray(native_validators, validators);
                        global::Android.Runtime.JNIEnv.DeleteLocalRef(native_validators);
                    }
                }
            }
        }
    }
}

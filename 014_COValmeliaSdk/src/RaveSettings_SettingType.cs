/*
 * Binds the Java enum RaveSettings$SettingType, exposing its BOOLEAN, INTEGER, LIST and STRING
 * constants as static properties, along with valueOf and values. Each constant property looks up
 * its field ID once. On every read it then fetches the static field and wraps the Java enum object
 * as a SettingType. The enum's class reference is resolved lazily through class_ref, which every
 * member uses, and these values are what the RaveSetting constructor takes as its type argument.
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

        [global::Android.Runtime.Register("co/valmelia/sdk/RaveSettings$SettingType", DoNotGenerateAcw = true)]
        public sealed partial class SettingType : global::Java.Lang.Enum
        {
            /// <summary>
            /// Field ID for the BOOLEAN constant; it stays zero until Boolean is first read.
            /// </summary>
            static IntPtr BOOLEAN_jfieldId;

            [global::Android.Runtime.Register("BOOLEAN")]
            public static global::CO.Valmelia.Sdk.RaveSettings.SettingType Boolean
            {
                get
                {
                    if (BOOLEAN_jfieldId == IntPtr.Zero)
                        BOOLEAN_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "BOOLEAN", "Lco/valmelia/sdk/RaveSettings$SettingType;");
                    // Each read wraps the Java constant through GetObject, and TransferLocalRef
                    // hands the returned local reference to that wrapper.
                    return global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.SettingType>(JNIEnv.GetStaticObjectField(class_ref, BOOLEAN_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            static IntPtr INTEGER_jfieldId;

            [global::Android.Runtime.Register("INTEGER")]
            public static global::CO.Valmelia.Sdk.RaveSettings.SettingType Integer
            {
                get
                {
                    if (INTEGER_jfieldId == IntPtr.Zero)
                        INTEGER_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "INTEGER", "Lco/valmelia/sdk/RaveSettings$SettingType;");
                    return global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.SettingType>(JNIEnv.GetStaticObjectField(class_ref, INTEGER_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            /// <summary>
            /// The descriptor names the enum type itself, so the lookup finds LIST only if the
            /// field is declared with that type.
            /// </summary>
            static IntPtr LIST_jfieldId;

            [global::Android.Runtime.Register("LIST")]
            public static global::CO.Valmelia.Sdk.RaveSettings.SettingType List
            {
                get
                {
                    if (LIST_jfieldId == IntPtr.Zero)
                        LIST_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "LIST", "Lco/valmelia/sdk/RaveSettings$SettingType;");
                    return global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.SettingType>(JNIEnv.GetStaticObjectField(class_ref, LIST_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }

            static IntPtr STRING_jfieldId;

            [global::Android.Runtime.Register("STRING")]
            public static global::CO.Valmelia.Sdk.RaveSettings.SettingType String
            {
                get
                {
                    if (STRING_jfieldId == IntPtr.Zero)
                        STRING_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "STRING", "Lco/valmelia/sdk/RaveSettings$SettingType;");
                    return global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.SettingType>(JNIEnv.GetStaticObjectField(class_ref, STRING_jfieldId), JniHandleOwnership.TransferLocalRef);
                }
            }
        }
    }

    public partial class RaveSettings
    {

        public sealed partial class SettingType : global::Java.Lang.Enum
        {
            /// <summary>
            /// Cached class handle, filled by FindClass on the first read of class_ref.
            /// </summary>
            internal static IntPtr java_class_handle;

            internal static IntPtr class_ref
            {
                get
                {
                    return JNIEnv.FindClass("co/valmelia/sdk/RaveSettings$SettingType", ref java_class_handle);
                }
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override global::System.Type ThresholdType
            {
                get { return typeof(global::CO.Valmelia.Sdk.RaveSettings.SettingType); }
            }

            /// <summary>
            /// Internal wrapping constructor; in the members shown, SettingType values are obtained
            /// only from Java, through GetObject.
            /// </summary>
            internal SettingType(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Method ID of the static valueOf(String), resolved on the first call.
            /// </summary>
            static IntPtr id_valueOf_Ljava_lang_String_;

            [global::Android.Runtime.Register("valueOf", "(Ljava/lang/String;)Lco/valmelia/sdk/RaveSettings$SettingType;", "")]
            public static unsafe global::CO.Valmelia.Sdk.RaveSettings.SettingType ValueOf(global::System.String name)
            {
                if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
                    id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID(class_ref, "valueOf", "(Ljava/lang/String;)Lco/valmelia/sdk/RaveSettings$SettingType;");
                // name is released in finally even if valueOf throws.
                IntPtr native_name = JNIEnv.NewString(name);
                try
                {
                    JValue* __args = stackalloc JValue[1];
                    __args[0] = new JValue(native_name);
                    // Names must match a Java constant exactly: ValueOf("LIST") yields the same
                    // Java constant as the List property, while a name with no matching constant
                    // makes Java's valueOf throw, and that exception surfaces from this call.
                    global::CO.Valmelia.Sdk.RaveSettings.SettingType __ret = global::Java.Lang.Object.GetObject<CO.Valmelia.Sdk.RaveSettings.SettingType>(JNIEnv.CallStaticObjectMethod(class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
                    return __ret;
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_name);
                }
            }

            /// <summary>
            /// Method ID of the static values(), resolved on the first call.
            /// </summary>
            static IntPtr id_values;

            [global::Android.Runtime.Register("values", "()[Lco/valmelia/sdk/RaveSettings$SettingType;", "")]
            public static global::CO.Valmelia.Sdk.RaveSettings.SettingType[] Values()
            {
                if (id_values == IntPtr.Zero)
                    id_values = JNIEnv.GetStaticMethodID(class_ref, "values", "()[Lco/valmelia/sdk/RaveSettings$SettingType;");
                // values() returns a Java array of the constants; GetArray converts it into a
                // managed SettingType array and frees the array reference.
                return (global::CO.Valmelia.Sdk.RaveSettings.SettingType[])JNIEnv.GetArray(JNIEnv.CallStaticObjectMethod(class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof(global::CO.Valmelia.Sdk.RaveSettings.SettingType));
            }
        }
    }
}
